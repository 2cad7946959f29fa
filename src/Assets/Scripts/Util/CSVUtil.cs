/*
 * Loads CSV text assets from Resources and turns them into rows of column strings. LoadCSV or the
 * LoadCSVAsync coroutine reads the asset and drops one trailing line break. LoadCSVData then feeds
 * that text to SplitRow and each resulting row to SplitColumn. Both splitters first cut on every
 * separator, then glue pieces back together while the running double-quote count is odd, so line
 * breaks and commas inside quoted fields survive. SplitColumn also strips the outer quotes and
 * turns doubled quotes into one.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Util {
    /// <summary> CSVのロードや処理をフォローするユーティリティクラス </summary>
    public static class CSVUtil {
        /// <summary> Resources下のcsvファイルを文字列として取得するメソッド ※末尾に改行が無いようにしているらしい </summary>
        /// <param name="path"> Resources直下からの相対パス </param>
        public static string LoadCSV(string path) {
            // Resourcesからファイルを取得して文字列に変換する
            string csv = Resources.Load<TextAsset>(path).text;
            // 最後の占領コードを削除する
            if (csv.EndsWith("\r\n")) {
                // Only one trailing break is removed: "a,b\r\n" gives "a,b", but "a,b\n\n" keeps
                // one "\n" and later splits into an extra empty row.
                return csv.Substring(0, csv.Length - "\r\n".Length);
            } else if (csv.EndsWith("\n")) {
                return csv.Substring(0, csv.Length - "\n".Length);
            } else {
                return csv;
            }
        }

        /// <summary> Resources下のcsvファイルを文字列として非同期で取得するコルーチン </summary>
        /// <param name="path"> Resources直下からの相対パス </param>
        public static IEnumerator LoadCSVAsync(string path) {
            // Resourcesからファイルを非同期取得して文字列に変換する
            IEnumerator loader = ResourcesUtil.LoadAsync<TextAsset>(path);
            // Yielding the inner enumerator lets the caller's coroutine runner drive LoadAsync
            // until the request finishes.
            yield return loader;
            // Relies on loader.Current still holding the asset that LoadAsync yielded last, before
            // its yield break.
            string csv = ((TextAsset)loader.Current).text;
            // 最後の占領コードを削除する
            if (csv.EndsWith("\r\n")) {
                // The trimmed string is handed back as this coroutine's own last yielded value, so
                // a caller reads it from Current the same way.
                yield return csv.Substring(0, csv.Length - "\r\n".Length);
            } else if (csv.EndsWith("\n")) {
                yield return csv.Substring(0, csv.Length - "\n".Length);
            } else {
                yield return csv;
            }
            yield break;
        }

        /// <summary> Resources下のcsvファイルを情報をリストに格納してデータ化するメソッド </summary>
        /// <param name="path"> Resources直下からの相対パス </param>
        public static List<List<string>> LoadCSVData(string path, bool isCheckLineFeed = true, bool isCheckData = true) {
            // Each row becomes one inner list, and nothing pads them, so rows may have different
            // column counts.
            List<List<string>> dataList = new List<List<string>>();
            // 行を分割して列を分割し、リストとして返す
            foreach (string row in SplitRow(LoadCSV(path), isCheckLineFeed)) {
                dataList.Add(SplitColumn(row, isCheckData));
            }
            return dataList;
        }

        /// <summary> 行の改行を考慮して分割するメソッド </summary>
        public static List<string> SplitRow(string csv, bool isCheckLineFeed = true) {
            List<string> rowList = new List<string>();
            // 行を分割する
            string[] rowArray = csv.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
            // 行の改行を考慮するか
            if (isCheckLineFeed) {
                // 行を再結合して改行を考慮して分割し直す
                string rowWork = string.Empty;
                for (int i = 0; i < rowArray.Length; i++) {
                    // Joined pieces get "\n" between them, so a "\r\n" inside a quoted field comes
                    // back as a plain "\n".
                    rowWork += rowArray[i];
                    // ダブルクォーテーションの数(除算して割りきれない場合は改行されている)
                    if (rowWork.CountChar('\"') % 2 == 0) {
                        // An even quote count means every quote opened in this row is closed, so
                        // the gathered text is a complete row. Example: pieces 'a,"x' and 'y",b'
                        // join as 'a,"x\ny",b'.
                        rowList.Add(rowWork);
                        rowWork = string.Empty;
                    } else {
                        // 行が分割される間に改行があった場合は、そのまま残して再度結合するように繰り返す
                        rowWork += "\n";
                    }
                }
                // 列データが溜まっていたらリストに追加する
                if (!string.IsNullOrEmpty(rowWork)) {
                    // A row whose quotes never balance is still kept here, including the "\n"
                    // added after its last piece.
                    rowList.Add(rowWork);
                }
            } else {
                // 行が改行されていない場合はそのまま列に格納する
                rowList = rowArray.ToList();
            }
            return rowList;
        }

        /// <summary> 列の改行を考慮して分割するメソッド </summary>
        public static List<string> SplitColumn(string row, bool isCheckData = true) {
            List<string> columnList = new List<string>();
            // 列を分割する
            string[] columnArray = row.Split(',');
            // 列の改行を考慮するか
            if (isCheckData) {
                // 列を再結合して改行を考慮して分割し直す
                string columnWork = string.Empty;
                for (int i = 0; i < columnArray.Length; i++) {
                    // Pieces come from splitting on every comma, quoted or not, so a comma is put
                    // back between joined pieces.
                    columnWork += columnArray[i];
                    // ダブルクォーテーションの数(除算して割りきれない場合は改行されている)
                    if (columnWork.CountChar('\"') % 2 == 0) {
                        // 前後がダブルクォーテーションだった場合は削除する
                        if (columnWork.StartsWith("\"") && columnWork.EndsWith("\"")) {
                            // Example: the row 'a,"b,c",""""' splits into a | "b | c" | """"; the
                            // second and third pieces join to "b,c" and lose their outer quotes to
                            // become b,c.
                            columnWork = columnWork.Substring(1, columnWork.Length - 2);
                        }
                        // Doubled quotes collapse to one, so """" becomes "" after stripping and
                        // then a single quote. This replacement also applies to unquoted fields.
                        columnList.Add(columnWork.Replace("\"\"", "\""));
                        columnWork = string.Empty;
                    } else {
                        // 列が分割される間に改行があった場合はそのまま残して再度結合するように繰り返す
                        columnWork += ",";
                    }
                }
                // 列データが溜まっていたら最後ンい追加する
                if (!string.IsNullOrEmpty(columnWork)) {
                    // An unbalanced field is added raw: its outer quote stays, doubled quotes are
                    // not collapsed, and the comma from the last join remains, so 'a,"b' gives a
                    // and "b,.
                    columnList.Add(columnWork);
                }
            } else {
                // 列が改行されていない場合はそのまま列に格納する
                columnList = columnArray.ToList();
            }
            return columnList;
        }
    }
}
