/*
 * Buys control of an area. OnClick reads the price and global index from the Choice on Target. If
 * the MoneyController holds enough, it charges the price, sets that area's flag, releases matching
 * list entries and archives, raises land counters and saves. Areas are numbered across all groups
 * in dictionary order, so a running offset locates the group and slot of choice.Index. CheckBoss
 * then shows or hides each group's boss images from the stored flags; Start runs it once so the
 * images match the save on load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Util.Sounds;
using Util.UI.Text.TextController;

public class Suppression : MonoBehaviour
{
    /// <summary>
    /// Hidden from serialization, so code must set it to an image carrying a Choice before OnClick
    /// runs.
    /// </summary>
    [System.NonSerialized]
    public Image Target;
    public GameObject error;
    public GameObject TextBackGround;
    public AreaInfo areaInfo;
    private Choice choice;
    private Toggle toggle;
    private int price;

    public Color color = Color.red;

    void Start()
    {
        CheckBoss();
    }

    /// <summary>
    /// 制圧ボタンのクリックイベント
    /// </summary>
    public void OnClick()
    {
        // Counts the areas in groups already passed; slot i of the current group has global index
        // count + i. For example, with groups of 5 and 4 areas, index 7 misses the first group,
        // count becomes 5, and it matches i = 2 in the second.
        int count = 0;
        choice = Target.GetComponent<Choice>();
        toggle = choice.Toggle;
        // The check below uses <=, so an exact balance is enough to buy.
        price = choice.Money;

        //お金が足りているかどうか
        if (price <= MenuController.Instance.MoneyController.Money)
        {
            choice.Suppression();
            TextBackGround.SetActive(true);

            MenuController.Instance.MoneyController.ChangeMoney(-price);

            //セーブデータの取得
            Dictionary<int, bool[]> oldSaveSuppression = AppData.Instance.SaveData.SaveSuppression;
            // A list entry is released when its first row's ReleaseID minus one equals the chosen
            // index, so ReleaseID counts from 1; the archive keyed by the area's AreaId is also
            // released.
            Dictionary<int, bool> oldCharaRelease = AppData.Instance.SaveData.CharaRelease;
            Dictionary<int, bool> oldArchiveRelease = AppData.Instance.SaveData.ArchiveRelease;
            Dictionary<int, int> oldLand = AppData.Instance.SaveData.LandData;

            //飼い慣らしフラグ処理-----------------------------------------
            //街とボスの数繰り返し
            foreach (KeyValuePair<int, bool[]> dic in oldSaveSuppression)
            {
                //エリアの数繰り返し
                for (int i = 0; i < AppData.Instance.AreaDatas[dic.Key].Count; i++)
                {
                    //インデックス検索
                    if (choice.Index == count + i)
                    {
                        //下から調和したエリアをtrueに
                        oldSaveSuppression[dic.Key][i] = true;

                        //項目解放処理-------------------------------------------
                        //項目の数繰り返し
                        foreach (KeyValuePair<int, List<ListInfo>> list in AppData.Instance.ListDatas)
                        {
                            //リリースIDと調和したエリアのリリースIDを検索
                            if (choice.Index == AppData.Instance.ListDatas[list.Key][0].ReleaseID - 1)
                            {
                                //一致した項目をtrueに
                                oldCharaRelease[list.Key] = true;
                            }
                        }

                        //アーカイブ解放処理-----------------------------------------
                        oldArchiveRelease[AppData.Instance.AreaDatas[dic.Key][i].AreaId] = true;

                        //WORLD2のボス調和
                        if (AppData.Instance.AreaDatas[dic.Key][i].AreaId == AppData.Instance.AreaDatas[AppData.Instance.AreaDatas.Count][AppData.Instance.AreaDatas[AppData.Instance.AreaDatas.Count].Count - 1].AreaId)
                        {
                            // When the area is the last one in the group whose key equals the
                            // group count, the archive at that AreaId + 1 is released as well.
                            oldArchiveRelease[AppData.Instance.AreaDatas[AppData.Instance.AreaDatas.Count][AppData.Instance.AreaDatas[AppData.Instance.AreaDatas.Count].Count - 1].AreaId + 1] = true;
                        }

                        //パーセント増加処理
                        foreach (KeyValuePair<int, List<LandInfo>> landinfo in AppData.Instance.LandDatas)
                        {
                            // Each land whose key equals the area's PowerID gains one, and land 1
                            // gains one per match; if PowerID is 1 itself, land 1 gains two.
                            if (AppData.Instance.AreaDatas[dic.Key][i].PowerID == landinfo.Key)
                            {
                                oldLand[landinfo.Key]++;
                                oldLand[1]++;
                            }
                        }

                        // Stops scanning this group once the area is found; later groups give
                        // count + i above the index, so they cannot match.
                        break;
                    }
                }
                // Moves the offset past this group whether or not it held the area.
                count += AppData.Instance.AreaDatas[dic.Key].Count;
            }
            // Written back to SaveData before PlayerPrefs.Save is called.
            AppData.Instance.SaveData.SaveSuppression = oldSaveSuppression;
            AppData.Instance.SaveData.CharaRelease = oldCharaRelease;
            AppData.Instance.SaveData.ArchiveRelease = oldArchiveRelease;
            AppData.Instance.SaveData.LandData = oldLand;

            PlayerPrefs.Save();
            // Re-checks the boss images so a group that just became complete shows its bosses at
            // once.
            CheckBoss();
        }
        else
        {
            // When money is short, only the error object is shown, and nothing is charged or
            // saved.
            error.SetActive(true);
        }
    }

    /// <summary>
    /// ボスを倒したかリストパネルのチェック
    /// </summary>
    public void CheckBoss()
    {
        // The group whose key equals the group count is handled on its own terms. Its flags up to
        // Count - 3 gate its boss images, and the flag at Count - 2 chooses between showing only
        // the second-to-last image or all of them.
        Dictionary<int, bool[]> save = AppData.Instance.SaveData.SaveSuppression;
        foreach (KeyValuePair<int, bool[]> dic in save)
        {
            //エリアとボス調和していたらbossImageを表示
            if(dic.Key == save.Count)
            {
                // Stays true only while flags 0 to Count - 3 are all set; the first unset flag
                // hides every boss image of the group.
                bool check = true;
                //調和する前にボスパネルを表示
                for (int i = 0; i < AppData.Instance.AreaDatas[dic.Key].Count - 2; i++)
                {
                    if (!save[dic.Key][i])
                    {
                        for (int j = 0; j < AppData.Instance.BossDatas[dic.Key].Count; j++)
                        {
                            areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][j].ImageId].SetActive(false);
                        }
                        check = false;
                        break;
                    }
                }
                if (check)
                {
                    //最終節の調和フラグがtrueならWORLD後の節を表示
                    if(!save[dic.Key][AppData.Instance.AreaDatas[dic.Key].Count - 2])
                    {
                        // Once those flags are set but the flag at Count - 2 is not, the
                        // second-to-last boss image is shown and the last one is hidden.
                        areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][AppData.Instance.BossDatas[dic.Key].Count-2].ImageId].SetActive(true);
                        areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][AppData.Instance.BossDatas[dic.Key].Count - 1].ImageId].SetActive(false);
                        // This break leaves the foreach over groups, so groups enumerated after
                        // this one are not updated in this call.
                        break;
                    }   
                    // When the flag at Count - 2 is also set, every boss image of the group is
                    // shown.
                    for (int i = 0; i < AppData.Instance.BossDatas[dic.Key].Count; i++)
                    {
                        areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][i].ImageId].SetActive(true);
                    }
                }
            }
            else
            {
                // In every other group, the images end up shown only when flags 0 to Count - 2 are
                // all true: each true flag shows them, and the first false flag hides them and
                // stops. For example, flags true, true, false with Count 4 give show, show, then
                // hide.
                for (int i = 0; i < AppData.Instance.AreaDatas[dic.Key].Count - 1; i++)
                {
                    if (!save[dic.Key][i])
                    {
                        for (int j = 0; j < AppData.Instance.BossDatas[dic.Key].Count; j++)
                        {
                            areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][j].ImageId].SetActive(false);
                        }
                        break;
                    }
                    for (int j = 0; j < AppData.Instance.BossDatas[dic.Key].Count; j++)
                    {
                        areaInfo.BossImage[AppData.Instance.BossDatas[dic.Key][j].ImageId].SetActive(true);
                    }
                }
            }
        }
    }
}
