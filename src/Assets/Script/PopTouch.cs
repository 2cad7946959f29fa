using System;
using UnityEngine;

[Serializable]
public class PopTouch
{
    public Vector3 PopPos;

    public float FirstElapsedTime;

    /// <summary>
    /// 出現したら時間を計測
    /// </summary>
    private float elapsedTime;

    /// <summary>
    /// 何円かデータを状態表現（消えているか、消えていないか）
    /// </summary>
    public int index;

    /// <summary>
    /// 判定がクリックされていたら消す
    /// </summary>
    public bool IsArive
    {
        get;
        set;
    }

    private int count;

    /// <summary>
    /// お金の出現
    /// </summary>
    /// <param name="lastGetTime"></param>
    /// <param name="appearNextTime"></param>
    /// <param name="prefab"></param>
    /// <param name="itemparent"></param>
    public void Init(DateTime lastGetTime, float appearNextTime, GameObject prefab, GameObject itemparent)
    {
        GameObject go = GameObject.Instantiate(prefab, this.PopPos, Quaternion.identity);
        go.transform.SetParent(itemparent.transform, false);
        go.transform.localPosition = this.PopPos;
        Touch touch = go.GetComponent<Touch>();
        touch.popTouch = this;
    }

    /// <summary>
    /// AppearSctiptで使用
    /// </summary>
    /// <param name="apper"></param>
    /// <param name="appearNextTime"></param>
    /// <param name="prefab"></param>
    /// <param name="itemparent"></param>
    public void Init(AppearScript apper, float appearNextTime, GameObject prefab, GameObject itemparent)
    {
        //開いた時点での時間はいるので-つける
        this.Init(DateTime.Now.AddSeconds(-FirstElapsedTime), appearNextTime, prefab, itemparent);
        apper.Set(this, DateTime.Now.AddSeconds(-FirstElapsedTime));
    }

    /// <summary>
    /// 経過時間を引数にして消えた間隔分を計算する(生成処理)
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="itemparent"></param>
    public void UpdataValue(GameObject prefab, GameObject itemparent)
    {
        GameObject go = GameObject.Instantiate(prefab, this.PopPos, Quaternion.identity);
        go.transform.SetParent(itemparent.transform, false);
        go.transform.localPosition = this.PopPos;
        Touch touch = go.GetComponent<Touch>();
        touch.popTouch = this;
    }
}
