/*
 * Builds one list entry from five string columns: id, name, a sprite label loaded from Resources
 * under Common/Chara, release id and comment. int.Parse throws when an id column isn't numeric.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListInfo
{
    public int SerialId;
    public string CharaName;
    public Sprite Sprite;
    public int ReleaseID;
    public string Comment;
    public ListInfo(List<string> row)
    {
        //テキストコード取得
        SerialId = int.Parse(row[0]);

        //キャラ名取得
        CharaName = row[1];

        //キャラの画像をラベルから取得
        Sprite = Resources.Load<Sprite>(string.Format("Common/Chara/{0}", row[2]));

        //スライダーのリリースIDを取得
        ReleaseID = int.Parse(row[3]);

        //コメント取得
        Comment = row[4];
    }
}
