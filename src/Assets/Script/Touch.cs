/*
 * A collectable item object: PopTouch creates it and sets popTouch, and a touch sliding onto it
 * collects it once. Collecting plays a sound, flies target to item's position over 0.7 seconds and
 * then destroys this object. It also adds the item's payout for its saved level to the money,
 * tells AppearScript, and marks the slot empty in the saved IsPop flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Util.Sounds;

public class Touch : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// popTouchというの型のデータを受け取る
    /// </summary>
    [NonSerialized]
    public PopTouch popTouch;

    /// <summary>
    /// 紅茶が動く場所
    /// </summary>
    public GameObject target;

    /// <summary>
    /// 情報をしているかの変数
    /// </summary>
    public int ItemNumber;

    public AppearScript app;

    public Transform item;

    private int itemLevel;

    private int limit = 1000000000;

    private bool isTouched;

    // Use this for initialization
    void Start()
    {
        Init();
        LoadLevel();
    }

    private void Init()
    {
        //Summaryを何度呼んでも1度しか呼ばれない
        if (AppData.Instance.ItemDatas == null)
        {
            AppData.Instance.LoadItemData();
        }
    }

    private void LoadLevel()
    {
        //レベル情報を取得
        Dictionary<int, int> ItemLevel = AppData.Instance.SaveData.ItemLevel;
        //アイテムidを指定する
        itemLevel = ItemLevel[ItemNumber];
    }

    void Destroy()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Reacts only while a finger is on the screen, and isTouched stops a second enter during
        // the flight from collecting again.
        if (Input.touches.Length > 0 && !isTouched)
        {
            isTouched = true;

            SoundManager.Instance.PlaySE(SE.item, false, 0, true);
            iTween.MoveTo(target, iTween.Hash(
                "position", item.position,
                "IsLocal", false,
                "time", 0.7f,
                "onCompleteTarget", gameObject,
                "onComplete", "Destroy")
                );
            if (AppData.Instance.SaveData.Moneykey < limit)
            {
                // The payout for level L is at entry L - 1, so level 1 reads entry 0; nothing is
                // added once Moneykey reaches limit.
                MenuController.Instance.MoneyController.ChangeMoney(AppData.Instance.ItemDatas[ItemNumber][itemLevel - 1].Getpt);
            }
            // Set runs before the slot is cleared, so AppearScript still counts this slot as
            // showing.
            app.Set(popTouch, DateTime.Now);
            bool[] popChoice = AppData.Instance.SaveData.IsPop;
            popChoice[popTouch.index] = false;
            AppData.Instance.SaveData.IsPop = popChoice;
            PlayerPrefs.Save();
        }
    }
}
