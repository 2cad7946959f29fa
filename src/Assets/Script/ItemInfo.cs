using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Itemに関するクラス
/// </summary>
public class ItemInfo
{
    #region メンバ変数

    /// <summary>
    /// アイテムID
    /// </summary>
    public int ItemId;

    /// <summary>
    /// アイテム名
    /// </summary>
    public string ItemName;

    /// <summary>
    /// Levelupするための値段
    /// </summary>
    public int LevelUPpt;

    /// <summary>
    /// 手に入るお金
    /// </summary>
    public int Getpt;

    public int ItemLevel;

    public string ImageID;

    #endregion メンバ変数

    #region コンストラクタ

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="row"></param>
    public ItemInfo(List<string> row) {
        ItemId = Int32.Parse(row[0]);
        ItemName = row[1];
        ItemLevel = Int32.Parse(row[2]);
        LevelUPpt = Int32.Parse(row[3]);
        Getpt = Int32.Parse(row[4]);
        ImageID = row[5];
    }
    #endregion コンストラクタ

}
