namespace Util.Sounds {
    /// <summary> ゲーム内で使用するBGM </summary>
    public enum BGM {
        /// <summary> エンドロールのBGM </summary>
        ed,
        /// <summary> 地図画面のBGM </summary>
        map1,
        /// <summary> 地図画面のBGM </summary>
        map2,
        /// <summary> 地図画面のBGM </summary>
        map3,
        /// <summary> 地図画面のBGM </summary>
        map4,
        /// <summary> タイトル画面のBGM </summary>
        op
    }
}
