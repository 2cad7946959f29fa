namespace Util.Sounds {
    /// <summary> ゲーム内で使用するSE </summary>
    public enum SE {
        /// <summary> フィーバー待機開始時に使うSE </summary>
        fever,
        /// <summary> 次の街でブロックを削る描画の時に使うSE </summary>
        flag,
        /// <summary> アイテムの使用に使うUI共通buttonが押された時のSE </summary>
        item,
        /// <summary> 決定に使うUI共通buttonが押された時のSE </summary>
        ok
    }
}
