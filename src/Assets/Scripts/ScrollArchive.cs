/*
 * Fills the archive scroll view with one prefab per story in StoryDatas, in dictionary order.
 * Every story gets a prefab, but only released stories get a title, an index and a click handler.
 * A click passes the story index to archiveStoryController and then activates Story.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using Util.Sounds;

public class ScrollArchive : MonoBehaviour
{
    public GameObject Archiveprefab;
    public Transform ScrollTarget;
    public GameObject Story;
    public ArchiveStoryController archiveStoryController;

    void Start()
    {
        Init();
        SetStoryInfo();
    }
    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        //CSVのキャラクターデータが無かったら読み込み直す
        if (AppData.Instance.StoryDatas == null)
        {
            // Loads story data only when it is missing, so SetStoryInfo has entries to enumerate.
            AppData.Instance.LoadStoryData();
        }
    }

    /// <summary>
    /// 項目の表記
    /// </summary>
    void SetStoryInfo()
    {
        //セーブデータの取得
        var oldArchiveRelease = AppData.Instance.SaveData.ArchiveRelease;

        //項目と座標表示

        foreach (KeyValuePair<int, List<StoryText>> dic in AppData.Instance.StoryDatas)
        {
            // The title is the first row's event name, with each space replaced by a CRLF line
            // break.
            string name = AppData.Instance.StoryDatas[dic.Key][0].EventName.Replace(" ", "\r\n");
            //プレハブのインスタンス化
            GameObject obj = Instantiate(Archiveprefab, ScrollTarget);

            //リリースチェック
            if (oldArchiveRelease[dic.Key])
            {
                // Locked stories keep a blank prefab with no listener. ArchiveRelease must hold
                // every story key, or the dictionary lookup above throws.
                var archiveText = obj.GetComponent<ListArchiveController>().ArchiveText;
                archiveText.text = name;
                obj.GetComponent<ListArchiveController>().Index = dic.Key;
                AddListener(obj.GetComponent<Button>(), dic.Key);
            }
        }
    }

    private void AddListener(Button button, int index)
    {
        // The index is a method parameter, so each lambda keeps its own value. SetNumber runs
        // before Story is activated.
        button.onClick.AddListener(() =>
        {
            archiveStoryController.SetNumber(index);
            Story.SetActive(true);
        });
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySE(SE.ok);
    }
}
