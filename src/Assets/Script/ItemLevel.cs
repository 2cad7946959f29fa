/*
 * Drives the item upgrade panels. Tapping item id index (1 to 3, with the UI arrays at index - 1)
 * shows its current and next level and the upgrade cost, or shows the max-level message once the
 * level reaches 99. LevelUP pays the cost through MenuController's money, stores the raised level
 * in the save data, refreshes AppearScript's labels and reloads scene 1; when money is short it
 * shows the error object instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ItemLevel : MonoBehaviour
{
    /// <summary>
    /// 現在のアイテムレベル
    /// </summary>
    private int nowLevel;
    public GameObject[] BackGround;
    public Text[] LevelText;
    public Text[] AfterLevelText;
    public Text[] Cost;
    public AppearScript app;
    public GameObject error;

    public GameObject MaxError;

    // Use this for initialization
    void Start()
    {
        Init();
    }

    private void Init()
    {
        //Summaryを何度呼んでも1度しか呼ばれない
        if (AppData.Instance.ItemDatas == null)
        {
            AppData.Instance.LoadItemData();
        }
    }

    /// <summary>
    /// アイテムが押された時の処理
    /// </summary>
    /// <param name="index"></param>
    public void OnClickItem(int index)
    {
        //レベル情報を取得
        Dictionary<int, int> ItemLevel = AppData.Instance.SaveData.ItemLevel;
        //アイテムidを指定する
        nowLevel = ItemLevel[index];
        if (nowLevel < 99)
        {
            // The cost of leaving level L is read at ItemDatas[index][L]; at level 5 that is entry
            // 5, one past the entry Touch reads for that level's payout.
            Cost[index - 1].text = "-" + AppData.Instance.ItemDatas[index][nowLevel].LevelUPpt + "SP";
            BackGround[index - 1].SetActive(true);
            LevelText[index - 1].text = "レベル"+nowLevel;
            AfterLevelText[index - 1].text = "レベル" + (nowLevel + 1);
        }
        else
        {
            MaxError.SetActive(true);
        }
    }

    /// <summary>
    /// レベルアップボタン
    /// </summary>
    /// <param name="index"></param>

    //各アイテム100種類のみ管理
    public void LevelUP(int index)
    {
        Dictionary<int, int> ItemLevel = AppData.Instance.SaveData.ItemLevel;
        nowLevel = ItemLevel[index];
        if (AppData.Instance.ItemDatas[index][nowLevel].LevelUPpt <= MenuController.Instance.MoneyController.Money)
        {
            MenuController.Instance.MoneyController.ChangeMoney(-AppData.Instance.ItemDatas[index][nowLevel].LevelUPpt);
            nowLevel++;
            ItemLevel[index] = nowLevel;
            AppData.Instance.SaveData.ItemLevel = ItemLevel;
            PlayerPrefs.Save();
            app.LevelTextUpdate();
            BackGround[index-1].SetActive(false);

            // Touch objects read their level only in Start, so reloading the scene makes the new
            // items pay at the raised level.
            SceneManager.LoadScene(1);
        }
        else
        {
            error.SetActive(true);
            
        }

    }
}
