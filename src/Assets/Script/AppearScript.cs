/*
 * Keeps a fixed set of spawn slots filled with tappable money items over time, including time that
 * passed while the app was closed or paused. Slot state lives in the save data: IsPop marks which
 * slots are showing an item, PopItem records which prefab each slot uses, and PopLastTime is when
 * the last spawn or first disappearance happened. Start loads item data, rebuilds the slots from
 * that saved state, then fills the level labels. After that, Update spawns one item into a random
 * empty slot each time elapsedTime reaches appearNextTime. Touch reports each collected item back
 * through Set, and Count recomputes the number of empty slots from IsPop before each decision.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util;
using Util.Sounds;

/// <summary>
/// ポッと紅茶にお金を出現させるスクリプト
/// </summary>
public class AppearScript : SingletonMonoBehaviour<AppearScript>
{
    /// <summary>
    /// お金が出現する間隔
    /// </summary>
    public float appearNextTime;

    /// <summary>
    /// 出現したお金の親オブジェクト
    /// </summary>
    [SerializeField]
    private GameObject itemparent;

    /// <summary>
    /// この場所に出現する
    /// </summary>
    [SerializeField]
    private PopTouch[] popArray;

    /// <summary>
    /// どのお金が出現するかをリストで管理している
    /// </summary>
    private static int[] ItemChoiceArray;

    /// <summary>
    /// 出現してから何秒経っているか
    /// </summary>
    private float elapsedTime;

    /// <summary>
    /// 出現する画像
    /// </summary>
    public GameObject[] prefab;

    public Text[] LevelText;
    /// <summary>
    /// 消えている個数
    /// </summary>
    private int count;

    /// <summary>
    /// アイテムデータ
    /// </summary>
    private int itemChoice;

    private int item1Level;
    private int item2Level;
    private int item3Level;
    
    /// <summary>
    /// アプリを切り替えた時間指定
    /// </summary>
    private DateTime? PauseTime;


    // Use this for initialization
    void Start()
    {
        // Init runs first so item data is loaded once per session, and InitPop rebuilds the slots
        // from save data before the first Update counts time.
        Init();
        InitPop();
        LevelTextUpdate();
    }

    private void Init()
    {
        //Summaryを何度呼んでも1度しか呼ばれない
        if(AppData.Instance.ItemDatas == null)
        {

            AppData.Instance.LoadItemData();
        }
    }


    private void InitPop()
    {
        //最後にどの値を取得した時間
        DateTime lastGetTime = AppData.Instance.SaveData.PopLastTime;
        // Count also sets count to the number of empty slots, which caps popNumber below.
        bool[] popChoice = Count();

        int[] popItem = AppData.Instance.SaveData.PopItem;

        //最後にpopランダムが呼ばれた時間
        if(lastGetTime != DateTime.MinValue)
        {
            // With a saved time, elapsedTime becomes the seconds since the last spawn or first
            // disappearance; without one it keeps its current value.
            elapsedTime = (float)(DateTime.Now - lastGetTime).TotalSeconds;
        }

        // Whole intervals become catch-up spawns and the remainder carries over: with
        // appearNextTime 10 and 35 seconds passed, popNumber is 3 and elapsedTime is 5; if only 2
        // slots are empty, popNumber is cut to 2.
        int popNumber = (int)(elapsedTime / appearNextTime);
        elapsedTime = elapsedTime - popNumber * appearNextTime;

        if(popNumber > count)
        {
            popNumber = count;
        }

        //何回Popが呼ばれているか

        //出現するアイテム
        //保存されたデータを使用する為生成するとずれる
        if (ItemChoiceArray == null)
        {
            // ItemChoiceArray is static, so it keeps its contents across scene reloads in the same
            // run and is allocated only the first time; the loop below overwrites every entry from
            // save data anyway.
            ItemChoiceArray = new int[popArray.Length];
        }

        for (int i = 0; i < popArray.Length; i++)
        {
            //出現するアイテムのリスト
            ItemChoiceArray[i] = popItem[i];
            // A saved value of 3 is replaced by a random prefab index, so that slot gets a newly
            // drawn item.
            if (ItemChoiceArray[i] == 3)
            {
                ItemChoiceArray[i] = UnityEngine.Random.Range(0, prefab.Length);
            }
            itemChoice = ItemChoiceArray[i];
            //レンジ0~3(最大範囲 + 1)

            //データが存在しない
            if (lastGetTime == DateTime.MinValue)
            {
                // With no saved time, every slot gets an item; this Init overload also calls Set,
                // which stamps PopLastTime if Count finds no empty slot.
                popArray[i].Init(this,appearNextTime, prefab[itemChoice], itemparent);
            }
            //popが存在する時
            else if (popChoice[i])
            {

                // A slot saved as showing is recreated with its recorded item, because the item
                // objects are created fresh on each Start.
                popArray[i].UpdataValue(prefab[itemChoice], itemparent);

            }
            //popが存在しないときかつ
            else if (popNumber > 0)
            {
                // An empty slot is filled only while catch-up spawns remain, and slots are visited
                // in array order, so lower slots fill first.
                popArray[i].UpdataValue(prefab[itemChoice], itemparent);
                popNumber--;

                popChoice[i] = true;
                AppData.Instance.SaveData.IsPop = popChoice;
                //判定を出したら時間を保存
                lastGetTime = DateTime.Now;
                // Each catch-up spawn marks its slot shown and moves PopLastTime to now, so the
                // next run measures from this spawn.
                AppData.Instance.SaveData.PopLastTime = lastGetTime;

                PlayerPrefs.Save();
            }



        }
        //選ばれているアイテムの保存
        AppData.Instance.SaveData.PopItem = ItemChoiceArray;

        // PopItem is saved after the loop so any random replacements for 3 are kept.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// お金が消えた時に呼ばれるメソッド
    /// </summary>
    /// <param name="popTouch"></param>
    /// <param name="saveTime"></param>
    public void Set(PopTouch popTouch, DateTime saveTime)
    {
        // Touch calls Set before clearing its own slot, so count is zero here only when every slot
        // was showing until this collection.
        Count();

        //どのお金も最初に消えた時点
        if (count == 0)
        {
            //判定を出したら時間を保存
            AppData.Instance.SaveData.PopLastTime = DateTime.Now;
            // That first disappearance starts the timer that InitPop later measures offline time
            // from.
            PlayerPrefs.Save();
        }
    }

    void Update()
    {
        bool[] popChoice = Count();
        // Time is only accumulated while some slot is empty, so a full board does not bank spawns.
        if (count > 0)
        {
            // Only one item spawns per frame, and the interval is subtracted rather than zeroed,
            // so surplus time from a long pause spawns further items on later frames.
            elapsedTime += Time.deltaTime;

            //appearNextTime以上経ったら実行
            if (appearNextTime <= elapsedTime)
            {
                // Retries random slots until it hits an empty one; count above zero means IsPop
                // holds at least one false entry to find.
                while (true)
                {
                    //あるpopを選択
                    int i = UnityEngine.Random.Range(0, popArray.Length);
                    //現在のpopがtrueのときそのループをスルー
                    if (!popChoice[i])
                    {
                        //falseのとき
                        PopTouch popTouch = popArray[i];

                        //何のアイテムを出すか
                        //レンジ0~3(最大範囲 + 1)
                        itemChoice = UnityEngine.Random.Range(0, prefab.Length);
                        // The chosen prefab is recorded under the slot's own index so InitPop can
                        // restore it.
                        ItemChoiceArray[popTouch.index] = itemChoice;
                        //アイテムを表示
                        popTouch.UpdataValue(prefab[itemChoice], itemparent);
                        popChoice[i] = true;
                        AppData.Instance.SaveData.IsPop = popChoice;
                        //判定を出したら時間を保存
                        AppData.Instance.SaveData.PopLastTime = DateTime.Now;
                        AppData.Instance.SaveData.PopItem = ItemChoiceArray;
                        // Shown flags, spawn time and item choices are saved together so a restart
                        // reproduces this state.
                        PlayerPrefs.Save();

                        break;
                    }
                }
                //時間リセット
                elapsedTime -= appearNextTime;
            }
        }
        
    }

    /// <summary>
    /// popが消えているものをカウント
    /// </summary>
    /// <returns></returns>
    private bool[] Count()
    {
        //出現した紅茶の数
        count = 0;
        // Count resets count and recomputes it from the saved IsPop flags, then returns that array
        // so callers index the same flags they counted.
        bool[] popChoice = AppData.Instance.SaveData.IsPop;
        //カウント
        for (int i = 0; i < popChoice.Length; i++)
        {
            if (popChoice[i] == false)
            {
                count++;
            }
        }
        return popChoice;
    }

    /// <summary>
    /// Shows the saved levels of items 1 to 3 in the three labels; ItemLevel calls this after a
    /// level up.
    /// </summary>
    public void LevelTextUpdate()
    {
        //アイテムのレベル情報を取得していく
        Dictionary<int, int> ItemLevel = AppData.Instance.SaveData.ItemLevel;
        item1Level = ItemLevel[1];
        item2Level = ItemLevel[2];
        item3Level = ItemLevel[3];

        LevelText[0].text = "レベル"+item1Level;
        LevelText[1].text = "レベル" + item2Level;
        LevelText[2].text = "レベル" + item3Level;
    }

    /// <summary>
    /// ボタンクリック時の処理
    /// </summary>
    public void ButtonClick()
    {
        SoundManager.Instance.PlaySE(SE.ok, false, 0, true);
    }

    /// <summary>
    /// アプリ中断中の経過時間を出現時間に反映する
    /// </summary>
    /// <param name="pause"></param>
    void OnApplicationPause(bool pause)
    {
        
        //最後の判定を出してからどれくらいの時間が経っているか
        if (pause)
        {
            //中断した時間を保存しておく
            PauseTime = DateTime.Now;
        }
        else
        {
            // On resume, the paused seconds are added to elapsedTime only if some slot is empty,
            // and they are capped at one interval per empty slot: with 2 empty slots, interval 10
            // and 50 seconds paused, elapsedTime becomes 20, and Update then fills one slot on
            // each of the next two frames.
            if (PauseTime != null)
            {
                //消えているpopの数を数える
                Count();
                if (0 < count)
                {
                    //複数回出現することはない
                    if ((float)(DateTime.Now - PauseTime.Value).TotalSeconds > count * appearNextTime)
                    {
                        //出現した時間を最大値に,
                        elapsedTime = count * appearNextTime;
                    }
                    else
                    {
                        //elapsedTimeに経過した時間を足す
                        elapsedTime += (float)(DateTime.Now - PauseTime.Value).TotalSeconds;
                    }
                }
                //初期化
                PauseTime = null;
            }
        }
    }
}
