/*
 * Debug buttons that push the save data toward a finished state: adding money, unlocking areas,
 * list entries and archives, starting fever, and setting three item levels to maxItemLevel. They
 * change the dictionaries held by AppData.Instance.SaveData in place and make no save call of
 * their own.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMoney : MonoBehaviour
{
    int limit = 1000000000;
    int maxItemLevel = 99;
    public void Onclick()
    {
        // Adds the fixed amount only while SaveData.Moneykey is below limit, so further presses do
        // nothing once that value reaches one billion.
        if (AppData.Instance.SaveData.Moneykey < limit)
        {
            MenuController.Instance.MoneyController.ChangeMoney(999999899);
        }
    }

    /// <summary>
    /// デバッグ用にエリア・項目・アーカイブを解放するクリックイベント
    /// </summary>
    public void SupOnclick()
    {
        //セーブデータの取得
        Dictionary<int, bool[]> oldSaveSuppression = AppData.Instance.SaveData.SaveSuppression;
        Dictionary<int, bool> oldCharaRelease = AppData.Instance.SaveData.CharaRelease;
        Dictionary<int, bool> oldArchiveRelease = AppData.Instance.SaveData.ArchiveRelease;

        foreach (KeyValuePair<int, List<AreaText>> dic in AppData.Instance.AreaDatas)
        {
            // Sets the first 13 flags of each area group, so each group's bool[] must hold at
            // least 13 entries.
            for (int i = 0; i < 13; i++)
            {
                oldSaveSuppression[dic.Key][i] = true;
            }
        }
        foreach (KeyValuePair<int, List<ListInfo>> dic in AppData.Instance.ListDatas)
        {
            // List key 51 stays locked here, and the story loop below leaves keys 53 and above
            // locked.
            if (dic.Key == 51)
            {
                continue;
            }
            oldCharaRelease[dic.Key] = true;
        }
        foreach (KeyValuePair<int, List<StoryText>> dic in AppData.Instance.StoryDatas)
        {
            if (dic.Key >= 53)
            {
                continue;
            }
            oldArchiveRelease[dic.Key] = true;

        }
    }

    public void Fever()
    {
        MenuController.Instance.Fever();
    }

    public void aaa()
    {
        AppData.Instance.SaveData.ItemLevel[3] = maxItemLevel;
        AppData.Instance.SaveData.ItemLevel[1] = maxItemLevel;
        AppData.Instance.SaveData.ItemLevel[2] = maxItemLevel;
    }
}
