/*
 * Pairs one line of text with the sprites and colors shown alongside it. The constructors either
 * wrap a single sprite or SpriteColor in a one-element array or store the given array as is, which
 * may be null.
 */
using Util.UI.Image;
using UnityEngine;

namespace Util.UI.Text.TextController {
    /// <summary> テキスト文字列と画像情報を格納する構造体 </summary>
    public struct TextRowData {
        /// <summary> テキスト文字列 </summary>
        public string TextData;

        /// <summary> SpriteとColorの配列 </summary>
        public SpriteColor[] SpriteColorArray;

        /// <summary> コンストラクタ </summary>
        public TextRowData(string textData, Sprite sprite) {
            TextData = textData;
            // A null sprite gets a fully transparent white, so nothing is visible. A non-null
            // sprite is drawn in plain white.
            SpriteColorArray = new SpriteColor[] { new SpriteColor() { Sprite = sprite, Color = sprite == null ? new Color(1, 1, 1, 0) : Color.white } };
        }

        /// <summary> コンストラクタ </summary>
        public TextRowData(string textData, SpriteColor spriteColor) {
            TextData = textData;
            SpriteColorArray = new SpriteColor[] { spriteColor };
        }

        /// <summary> コンストラクタ </summary>
        public TextRowData(string textData, SpriteColor[] spriteColorArray = null) {
            TextData = textData;
            SpriteColorArray = spriteColorArray;
        }
    }
}
