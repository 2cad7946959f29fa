/*
 * Holds the player's gold total: Start loads it from save data and shows it, and ChangeMoney adds
 * a signed amount, caps the sum at limit, refreshes countText and writes the total back.
 */
using UnityEngine;
using UnityEngine.UI;
using Util;
using Util.Sounds;

public class MoneyController : MonoBehaviour
{
    public int Money { get; private set; } = 0;
    
    public Text countText;

    private int limit = 1000000000;

    void Start()
    {
        Money = AppData.Instance.SaveData.Moneykey;
        SetCountText();
    }

    /// <summary>
    /// ゴールドを変化させる
    /// </summary>
    /// <param name="value"></param>
    public void ChangeMoney(int value)
	{
        Money += value;
        if (Money > limit)
        {
            Money = limit;
        }
        SetCountText();
        AppData.Instance.SaveData.Moneykey = Money;
    }

    /// <summary>
    /// 所持金の表示を更新する
    /// </summary>
    public void SetCountText()
	{
        countText.text = Money + " SP";
    }
}
