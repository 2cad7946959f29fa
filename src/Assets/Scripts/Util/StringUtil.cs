/*
 * Extension methods for strings: one lowercases each uppercase letter and puts an underscore
 * before it unless it is the first character, and the other counts a character by comparing
 * lengths before and after removing it.
 */
using System.Text;

namespace Util {
    /// <summary> 文字列を扱うユーティリティ </summary>
    public static class StringUtil {
        /// <summary> スネークケースへ変換する拡張メソッド(基本的に変数で使われる際の変換に向けているため、数値と数値の連続や数値に続けられる大文字アルファベットは考慮していません※大文字は小文字に変換されます) </param>
        public static string ConvertToLowerCaseAndUnderscores(this string str) {
            StringBuilder builder = new StringBuilder();
            char[] charArray = str.ToCharArray();
            for (int i = 0; i < charArray.Length; i++) {
                // 現在の文字が大文字な場合は小文字化してアンダーバーを追加する(※ただし、先頭の場合はアンダーバーを追加する必要ないので無視する)
                if (char.IsUpper(charArray[i])) {
                    // Only index 0 skips the underscore, so "PlayerHp" becomes "player_hp".
                    // Capitals in a row are split one by one, so "MaxHP" becomes "max_h_p".
                    if (0 < i) {
                        builder.Append("_");
                    }
                    builder.Append(char.ToLower(charArray[i]));
                } else {
                    builder.Append(charArray[i]);
                }
            }
            return builder.ToString();
        }

        /// <summary> 文字列内で指定された文字が何文字含まれているか取得する拡張メソッド </param>
        public static int CountChar(this string str, char c) {
            // Removing every c and subtracting the shorter length gives the count; for "a,b,c" and
            // ',' that is 5 - 3 = 2.
            return str.Length - str.Replace(c.ToString(), string.Empty).Length;
        }
    }
}
