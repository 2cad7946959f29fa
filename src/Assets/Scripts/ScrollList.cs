/*
 * Fills the character list scroll view with one prefab per ListDatas key, in dictionary order.
 * Released entries show the icon background plus the sprite, name and comment of their first
 * ListInfo. Locked entries keep the background hidden and their text fields unset.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScrollList : MonoBehaviour
{
    public GameObject Listprefab;
    public Transform ScrollTarget;

    void Start()
    {
        Init();
        // Init runs first because SetListInfo enumerates ListDatas directly.
        SetListInfo();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        //CSVのキャラクターデータが無かったら読み込み直す
        if (AppData.Instance.ListDatas == null)
        {
            // Reloads list data only when it is missing, so the enumeration below has entries.
            AppData.Instance.LoadListData();
        }
    }

    /// <summary>
    /// 項目の表記
    /// </summary>
    void SetListInfo()
    {
        //セーブデータの取得
        var oldCharaRelease = AppData.Instance.SaveData.CharaRelease;

        //項目と座標表示

        foreach (KeyValuePair<int, List<ListInfo>> dic in AppData.Instance.ListDatas)
        {
            //プレハブのインスタンス化
            GameObject obj = Instantiate(Listprefab, ScrollTarget);

            //キャラクターアイコンの背景の取得
            GameObject faceBack = obj.transform.Find("faceBack").gameObject;

            //アイコンの背景を非表示
            faceBack.SetActive(false);

            //リリースチェック
            if (oldCharaRelease[dic.Key])
            {
                //アイコンの背景を表示
                faceBack.SetActive(true);

                //キャラクターアイコンの取得
                GameObject face = obj.transform.Find("face").gameObject;

                //アイコン変更
                face.GetComponent<Image>().sprite = dic.Value[0].Sprite;
                //名前
                var Name = obj.GetComponent<ListArchiveController>().Name;
                // Only the first ListInfo under each key is shown, and the rest are not read.
                // CharaRelease must hold every list key, or the release lookup throws.
                Name.text = dic.Value[0].CharaName;

                //コメント
                var commentText = obj.GetComponent<ListArchiveController>().Comment;
                commentText.text = dic.Value[0].Comment;
            }
        }
    }
}
