/*
 * Holds the rows of one conversation and a cursor into them. DisplayData reads the row at Index.
 * NextRow moves Index forward until the last row, then runs the optional close action and reports
 * the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Util.UI.Image;

namespace Util.UI.Text.TextController {
    /// <summary> 一会話全体のデータを持つクラス ※テキスト画面での制御をするため戻り値はnullだったら制御が無く、有れば戻り値に応じて制御が起こると思われる※(メソッドの説明を御覧ください) </summary>
    public class TextSentencesData {
        /// <summary> 表示するテキストリスト </param>
        public List<TextRowData> TextRowDataList { get; set; }

        /// <summary> 表示するテキストウィンドウを閉じるメソッド </param>
        public Action TextWindowCloseAction { get; set; }

        /// <summary> 現在表示しているテキストのインデックス </param>
        public int Index { get; set; }

        /// <summary> 現在の表示要素 </param>
        public TextRowData DisplayData {
            // Index starts at 0 and can be set from outside. Reading DisplayData throws if Index
            // is out of range, which includes an empty list.
            get { return TextRowDataList[Index]; }
        }

        /// <summary> コンストラクタ </param>
        public TextSentencesData(string[] textRowArray, SpriteColor[] spriteColorArray = null, Action textWindowCloseAction = null) {
            // TextRowDataListを初期化する
            TextRowDataList = new List<TextRowData>();
            // TextWindowCloseActionを代入する
            TextWindowCloseAction = textWindowCloseAction;

            // textRowArrayは必ず指定し、spriteColorArrayがnullならばtextRowArrayのみ格納する
            for (int i = 0; i < textRowArray.Length; i++) {
                // textRowArrayだけ格納する
                if (spriteColorArray == null) {
                    TextRowDataList.Add(new TextRowData(textRowArray[i]));
                    continue;
                }
                // spriteColorArray is read at the same index as textRowArray, so it must have at
                // least as many entries. Each row gets a single SpriteColor.
                TextRowDataList.Add(new TextRowData(textRowArray[i], spriteColorArray[i]));
            }
        }

        /// <summary> コンストラクタ </param>
        public TextSentencesData(List<TextRowData> textRowDataList, Action textWindowCloseAction = null) {
            // TextRowDataListを代入する
            TextRowDataList = textRowDataList;
            // TextWindowCloseActionを代入する
            TextWindowCloseAction = textWindowCloseAction;
        }

        /// <summary> 次の文章へ移動させるメソッド(trueならば返却された場合は最後の文章であることを表す) </param>
        public bool NextRow() {
            // 次の行があるか判定する
            if (Index + 1 < TextRowDataList.Count) {
                // With three rows, the first two calls return false and leave Index at 1, then 2.
                // The third call keeps Index at 2, runs the close action if one is set, and
                // returns true, as does every later call.
                Index++;
                return false;
            }
            // ウィンドウを閉じるアクションが設定されている場合はウィンドウを閉じる
            if (TextWindowCloseAction != null) {
                TextWindowCloseAction();
            }
            return true;
        }
    }
}
