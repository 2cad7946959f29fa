using System;
using UnityEngine;
using UnityEngine.UI;

namespace Util.UI.Image {
    /// <summary> SpriteとColorをセットで扱うための構造体 </summary>
    [Serializable]
    public struct SpriteColor {
        /// <summary> Prite </summary>
        public Sprite Sprite;
        /// <summary> Color </summary>
        public Color Color;

        /// <summary> コンストラクタ </summary>
        public SpriteColor(Sprite sprite, Color color) {
            Sprite = sprite;
            Color = color;
        }
        /// <summary> コンストラクタ </summary>
        public SpriteColor(UnityEngine.UI.Image image) {
            Sprite = image.sprite;
            Color = image.color;
        }
    }
}
