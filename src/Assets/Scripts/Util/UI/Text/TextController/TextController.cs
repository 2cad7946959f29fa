/*
 * Runs typewriter-style display over a queue of TextSentencesData whose front item is the one
 * shown. The caller polls DisplayText, which adds one visible character each time DisplayTextTimer
 * reports elapsed. Once the whole text is out, it drops that timer and may start AutoNextTimer,
 * whose expiry acts like the next button. OnClick_NextButton either reveals the rest at once or,
 * when no character timer runs, calls NextRow on the front item and removes the item when that
 * returns true and looping is off. Visible text passes through getRepairText, which trims or
 * closes a half-shown <color=> tag, and optionally through insertSpaceText padding.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Util.UI.Text.TextController {
    /// <summary> ゲームにおけるテキスト制御を行うユーティリティクラス * Update内で呼び出すトリガー処理の時点で1フレーム遅れが原因になる可能性あり * </summary>
    public class TextController {
        /// <summary> 表示する文章リスト </param>
        public List<TextSentencesData> TextDataList;

        /// <summary> 表示要素 </param>
        public TextSentencesData DisplayData {
            // Callers must check IsDisplay first: the List indexer throws on an empty queue, and
            // DisplayText, both buttons and getDisplayText all read this.
            get { return TextDataList[0]; }
        }

        /// <summary> テキスト送りの速さを1文字表示毎の間隔/ミリ秒で設定する(0以下で即時表示)(結果的な反映は1文字目が出た後に間隔を待ってから2文字目以降の表示になるため、本番での速度は設定時間+1文字分となってしまう) </param>
        public int? TextSpeed { get; set; }

        /// <summary> 自動で次のテキスト送りをする時間がミリ秒で設定する(引数無しで無効) </param>
        public float? AutoNextTime { get; set; }

        /// <summary> テキスト送りの速さをスペースを文字数換算して自動表示するか設定する </param>
        public bool IsInsertSpace { get; set; }

        /// <summary> テキストの自動ループをするか設定する </param>
        public bool IsLoop { get; set; }

        /// <summary> ポーズ(中断)しているか保持するフィールド(テキスト内を表示してから処理するため、即時反映はされないことを注意) </param>
        public bool IsPause { get; set; }

        /// <summary> 表示するテキストを表示している最中かのフラグ </param>
        public bool IsDisplay {
            get { return 0 < TextDataList.Count; }
        }

        /// <summary> 次へのボタン入力を検出後に次のデータまで待つかのフラグ </param>
        public bool IsWaitNext { get; set; }

        /// <summary> 次へのボタン入力を検出後に次のデータを待っているかのフラグ </param>
        public bool IsWaitingNext { get; set; }

        /// <summary> 表示する文字数 </param>
        public int DisplayCharacterCount { get; set; }

        /// <summary> テキスト送りの速さを計算するタイマー </param>
        public Timer DisplayTextTimer { get; set; }

        /// <summary> 自動で次のテキスト送りをする時間を計算するタイマー </param>
        public Timer AutoNextTimer { get; set; }

        /// <summary> コンストラクタ </param>
        public TextController(List<TextSentencesData> textDataList = null, int? textSpeed = null, float? autoNextTime = null, bool isInsertSpace = false, bool isLoop = false, bool isWaitNext = false) {
            // Zero or negative speeds become null, which means no character timer and the full
            // text at once; textSpeed 0 behaves like leaving it out.
            TextSpeed = textSpeed != null && 0 < textSpeed ? textSpeed : null;
            AutoNextTime = autoNextTime;
            IsInsertSpace = isInsertSpace;
            IsLoop = isLoop;
            IsWaitNext = isWaitNext;
            // Counting starts at 1, so the first character shows before any interval has passed.
            DisplayCharacterCount = 1;
            if (textDataList == null) {
                TextDataList = new List<TextSentencesData>();
            } else {
                TextDataList = textDataList;
                if (IsDisplay) {
                    // Only a non-empty list gets a timer here; an empty one waits for AddTextData
                    // or InsertTextData to start it.
                    setDisplayTimer();
                }
            }
        }

        /// <summary> 最後にテキストと痛いメージの追加をするメソッド(正しい順番にTextSentencesDataが追加してある状態で使用する) </param>
        public void AddTextData(TextSentencesData textSentencesData) {
            // Items queue behind the one on screen; only an item that lands in an empty list
            // starts a character timer here.
            TextDataList.Add(textSentencesData);
            // リストに要素が1つしかなかった場合は受けれに応じたTimerを設定する
            if (1.Equals(TextDataList.Count)) {
                setDisplayTimer();
            }
        }

        /// <summary> 指定した位置にテキストと痛いメージの追加をするメソッド </param>
        public void InsertTextData(TextSentencesData textSentencesData, int index) {
            // Inserting at index 0 of a non-empty list puts a new item in front without resetting
            // DisplayCharacterCount or the timer, since those are only set when the list had been
            // empty.
            TextDataList.Insert(index, textSentencesData);
            // リストに要素が1つしかなかった場合は受けれに応じたTimerを設定する
            if (1.Equals(TextDataList.Count)) {
                setDisplayTimer();
            }
        }

        /// <summary> 表示テキストの速さと設定とスペース挿入の設定に応じてタイマーのインスタンスを作成する </param>
        private void setDisplayTimer() {
            // テキスト速度が設定されていなければタイマーは作成しない
            if (TextSpeed != null) {
                // テキストが1文字以下であればタイマーは作成しない
                if (1 < DisplayData.DisplayData.TextData.Length) {
                    // タイマーを作成する
                    DisplayTextTimer = new Timer(DateTime.Now, (float)TextSpeed);
                }
            }
        }

        /// <summary> テキストの経過に応じて現在表示するテキストを更新して返却するメソッド </summary>
        public string DisplayText() {
            // 待機中のテキスト経過に対応する
            if (IsWaitingNext) {
                // The wait flag is cleared here rather than in OnClick_NextButton, so the
                // character timer for the new front item starts on the first poll after the
                // wait-next null was returned.
                IsWaitingNext = false;
                setDisplayTimer();
            }
            // テキスト速度が設定されていなければテキストをそのまま返却する
            if (DisplayTextTimer == null) {
                // With no character timer the text is already fully shown; only a running
                // AutoNextTimer can move things on.
                if (AutoNextTimer != null) {
                    if (AutoNextTimer.CheckElapd()) {
                        // Cleared before the simulated click so the same expiry cannot fire twice;
                        // the click's result is returned instead of the old text.
                        AutoNextTimer = null;
                        // 次のテキストを表示するボタンを押す挙動をする
                        return OnClick_NextButton();
                    }
                }
                // Returns TextData as stored, without going through getDisplayText.
                return DisplayData.DisplayData.TextData;
            }
            // Pauseされていなければ指定時間経過した時点で表示する文字を更新する
            if (!IsPause) {
                // While paused the count does not move, though the current prefix is still
                // returned below.
                if (DisplayTextTimer.CheckElapd()) {
                    // Example: for "abc" the count goes from 1 to 2 to 3 on successive elapsed
                    // checks, and at 3 the timer is dropped.
                    DisplayCharacterCount++;
                    // 表示する文字数を最後の文字まで送り切ったら表示を止めるようにするためにタイマーを無効化する
                    if (DisplayCharacterCount.Equals(DisplayData.DisplayData.TextData.Length)) {
                        // Dropping the timer marks the text as fully shown, which is what
                        // OnClick_NextButton tests to choose between advancing and skipping ahead.
                        DisplayTextTimer = null;
                        if (AutoNextTime != null) {
                            // AutoNextTime is handed to Timer as it is, counted from the moment
                            // the last character appeared.
                            AutoNextTimer = new Timer(DateTime.Now, (float)AutoNextTime);
                        }
                    }
                }
            }
            return getDisplayText();
        }

        /// <summary> 次のテキストの表示や表示位置へ進めるボタンが押された時の挙動を行い、テキストを返却するメソッド </summary>
        public string OnClick_NextButton() {
            // まだ送り切っていない場合は出し切るところまで一気に送る
            if (DisplayTextTimer == null) {
                // 次の行が無かった場合はリストから先頭のデータを削除して、有効なデータがあるか判定してから表示位置を初期化する
                if (DisplayData.NextRow()) {
                    // With IsLoop set the front item is kept, so NextRow is called on it again on
                    // the next press.
                    if (!IsLoop) {
                        TextDataList.RemoveAt(0);
                    }
                    // Checked again because the removal may have emptied the queue.
                    if (0 < TextDataList.Count) {
                        DisplayCharacterCount = 1;
                        // テキスト送りの速さが指定されているか判定してテキスト送りの速さに応じてTimerを作成する
                        if (IsWaitNext) {
                            // The new item's timer is not created here; DisplayText does that on
                            // its next call, and this null lets a caller tell a wait-next press
                            // apart from shown text.
                            IsWaitingNext = true;
                            // 次のテキストを表示するボタンが押されたか制御を分岐するためにnullを返す
                            return null;
                        } else {
                            setDisplayTimer();
                            return getDisplayText();
                        }
                    } else {
                        // Null here means the queue ran out; IsDisplay is now false and
                        // DisplayData must not be read.
                        return null;
                    }
                } else {
                    // NextRow returned false, so the same item stays in front and its display
                    // restarts from one character.
                    DisplayCharacterCount = 1;
                    setDisplayTimer();
                    return getDisplayText();
                }
            } else {
                // A running timer means the text is mid-reveal, so this press shows all of it; the
                // next press then takes the advance branch.
                DisplayCharacterCount = DisplayData.DisplayData.TextData.Length;
                DisplayTextTimer = null;
                if (AutoNextTime != null) {
                    AutoNextTimer = new Timer(DateTime.Now, (float)AutoNextTime);
                }
                return getDisplayText();
            }
        }

        /// <summary> 前のテキストの表示や表示位置へ戻れるボタンが押された時の挙動を行い、テキストを返却するメソッド </summary>
        public string OnClick_BackButton() {
            // 前の行がある場合は表示位置を1つ戻して初期化する
            if (0 < DisplayData.Index) {
                // Only moves back within the front item; at Index 0 nothing changes and the
                // current text is returned again. AutoNextTimer is left as it was.
                DisplayCharacterCount = 1;
                DisplayData.Index--;
                // The old timer is dropped first because setDisplayTimer creates none for text of
                // one character or with no speed, and a leftover timer would keep counting.
                DisplayTextTimer = null;
                // テキスト送りの速さが指定されているか判定してテキスト送りの速さに応じてTimerを作成する
                setDisplayTimer();
            }
            return getDisplayText();
        }

        /// <summary> テキスト送りを中断する関数(中断中は文字の送りや表示を停止する)(テキスト内を表示してから処理するため、即時反映はされないことを注意) </summary>
        public void Pause() {
            // テキスト送りを中断するにフラグを立て、テキスト表示タイマーを休止する
            if (DisplayTextTimer != null) {
                // IsPause is only set when a character timer exists, so pausing a fully shown text
                // only pauses AutoNextTimer.
                IsPause = true;
                DisplayTextTimer.Pause();
            }
            // 次のテキスト表示タイマーを休止する
            if (AutoNextTimer != null) {
                AutoNextTimer.Pause();
            }
        }

        /// <summary> テキスト送りの中断を解除する関数(テキスト送りの休止を中断したら前の状態に戻す)(テキスト内を表示してから処理するため、即時反映はされないことを注意) </summary>
        public void Restart() {
            // 中断中の表示時間分経過を開始する
            if (IsPause && DisplayTextTimer != null) {
                // Requiring IsPause means a Restart without an earlier Pause leaves the character
                // timer alone; AutoNextTimer is restarted whenever it exists.
                IsPause = false;
                DisplayTextTimer.Restart();
            }
            // 次のテキスト表示タイマーの休止を解除する
            if (AutoNextTimer != null) {
                AutoNextTimer.Restart();
            }
        }

        /// <summary> テキスト送りを終了する様に全てのフラグやタイマー情報等を初期化する関数 </summary>
        public void End() {
            // Only the timers and the queue are reset; IsPause, IsWaitingNext,
            // DisplayCharacterCount and the settings keep their values.
            DisplayTextTimer = null;
            AutoNextTimer = null;
            // A fresh list is assigned, so a list passed to the constructor is no longer
            // referenced.
            TextDataList = new List<TextSentencesData>();
        }

        #region それぞれのファイルから切り分けて改良が必要な処理達
        private string getDisplayText() {
            // 指定されたテキストスピードに応じて表示する文字数分に加工したものを返却する
            // タイマーが止まっていたり、表示するテキストに文字が無かった場合は何もせず返却する
            if (string.IsNullOrEmpty(DisplayData.DisplayData.TextData)) {
                // Empty or null text gives an empty string, which also keeps the Substring below
                // from running on it.
                return string.Empty;
            }
            // テキストスピードが指定されていなければそのまま返却
            if (TextSpeed != null) {
                // Example: text "Hello" with count 2 gives "He"; after repair, insertSpaceText may
                // pad it to the full length.
                return insertSpaceText(getRepairText(DisplayData.DisplayData.TextData.Substring(0, DisplayCharacterCount)));
            } else {
                // Without a speed the whole text is repaired, which turns "<br>" into "\r\n" and
                // trims or closes colour tags.
                return getRepairText(DisplayData.DisplayData.TextData);
            }
        }

        /// <summary> 表示テキストの速さをスペースを文字数換算して自動表示するか </summary>
        private string insertSpaceText(string text) {
            // 表示文字をスペース換算して末尾にスペースを加算して全文が表示されている様に見せる
            if (IsInsertSpace) {
                // Pads with full-width spaces up to the unrepaired text length, so "He" from
                // "Hello" gets three; if repair made the text longer than the original, no padding
                // is added.
                StringBuilder insertText = new StringBuilder(DisplayData.DisplayData.TextData.Length);
                insertText.Append(text);
                for (int i = 0; i < DisplayData.DisplayData.TextData.Length - text.Length; i++) {
                    insertText.Append("　");
                }
                return insertText.ToString();
            }
            return text;
        }

        /// <summary> テキストの色指定が途中で切れており、表示がおかしくなるのを修復する(ここでは強調表示しか想定していないため、classや背景色指定等は考慮していない) </summary>
        private string getRepairText(string value) {
            // 処理短縮の為に、空文字判定をしておく
            if (string.IsNullOrEmpty(value)) {
                return value;
            }
            // 改行文字を置き換える1(コードより、\n)
            value = value.Replace("<br>", "\r\n");
            // 最低文字数判定
            // ※ 色指定は最低文字数８で壊れているか判定できるが、次の指定が開始のみだった場合に「<color=>」の指定が可能なため、最低文字数9で判定
            if (8 < value.Length) {
                // 末尾判定※色指定文字数は10文字で終了判定できる
                if ("</color>".Equals(value.Substring(value.Length - 8))) {
                    // Text ending in a full closing tag is returned unchanged, without counting
                    // tags.
                    return value;
                }
                // 色指定化の前後の文字数をカウントする
                int startCount = getWordCount(value, "<color=");
                // Equal counts of openings and closings take the trimming branch below; unequal
                // counts take the branch that closes an opened tag.
                int endCount = getWordCount(value, "</color>");
                // 色指定化数が同じ場合
                if (startCount == endCount) {
                    // 色指定の終了の気配が見えたら表示から消し、色指定の開始の気配や終了の気配が見えて無い場合は表示内容をそのまま返却
                    string marchStartWord = compareLastWord(value, "<color=");
                    // compareLastWord returns the shortest end of the text that begins "<color=":
                    // "Hello wor<" yields "<" and "Hello <co" yields "<co", which is then cut off.
                    if (!string.IsNullOrEmpty(marchStartWord)) {
                        return value.Substring(0, value.Length - marchStartWord.Length);
                    } else if (7 < value.Length) {
				        // 色指定の開始後に文字が続く可能性があるので色指定前の文字数を再取得して、値がなければそのまま返却しておく
                        int colorConcreteIndex = value.IndexOf("<color=", value.Length - (19 < value.Length ? 19 : value.Length));
                        if (0 < colorConcreteIndex) {
                            // 色指定の具体的な値が出現している場合は色指定部分を削除したものを返却する
                            return value.Substring(0, colorConcreteIndex);
                        } else {
                            // 何も起こっていない場合は表示を続けさせるため、そのまま返却
                            return value;
                        }
                    } else {
                        // 何も起こっていない場合は表示を続けさせるため、そのまま返却
                        return value;
                    }
                } else {
                    // 色指定の具体的な値の途中で終わっていないか判定する
                    int colorConcreteIndex = value.IndexOf("<color=", value.Length - (0 < value.Length - 19 ? 19 : value.Length));
                    // Example: "ab<color=red>xy</c" has one opening and no closing tag; the
                    // opening is found at 2 and a ">" follows it.
                    if (0 < colorConcreteIndex) {
                        // 「＞」が含まれているか判定して、含まれていない場合はテキスト開始までの具体的指定した所をで削除する
                        if (0 < value.IndexOf(">", colorConcreteIndex)) {
                            // 色指定終了済みもしくはので終了根性足りないものを判定して、足りない場合は補った文字列を返却する(※開始タグは必ず、キー名=値となり、全体で19文字より少くなることは無いので19文字の判定を行なわず処理して問題ない)
                            string marchEndWord = compareLastWord(value, "</color>");
                            // compareLastWord finds the part of the closing tag already shown,
                            // "</c" here, and only the rest, "olor>", is appended, giving
                            // "ab<color=red>xy</color>".
                            return value + "</color>".Substring(marchEndWord.Length);
                        } else {
                            // No ">" yet, so the opening tag is still being revealed:
                            // "ab<color=re" becomes "ab".
                            return value.Substring(0, colorConcreteIndex);
                        }
                    } else if(colorConcreteIndex == 0 && value.IndexOf(">", 7) < 0) {
                        // An opening tag at index 0 with no ">" from index 7 on, such as
                        // "<color=#ff00", hides the whole text.
                        return string.Empty;
                    } else {
                        // 色指定終了済みもしくはので終了根性足りないものを判定して、足りない場合は補った文字列を返却する
                        string marchEndWord = compareLastWord(value, "</color>");
                        // Reached when no opening tag is in the search window, or one sits at 0
                        // with its ">" shown: "<color=red>hi" gets "</color>" appended.
                        return value + "</color>".Substring(marchEndWord.Length);
                    }
                }
            } else {
                // 7文字以下になることは色指定の開始タグが存在することはないので以下の判定を行う
                // 色指定の具体的な値の途中で終わっていないか判定する
                string marchStartWord = compareTopWord(value, "<color=");
                if (!string.IsNullOrEmpty(marchStartWord)) {
                    // Short text of at most 8 characters is hidden entirely when it contains a
                    // start of "<color=", so "hi<co" returns empty, not "hi".
                    return string.Empty;
                } else {
                    return value;
                }
            }
        }

        /// <summary> 指定された文字が何回使われているか判定して返却するメソッド </summary>
        private int getWordCount(string value, string word) {
            int count = 0;
            // Each search restarts one past the last hit; "<color=a>x</color><color=b>" counts 2
            // openings and 1 closing.
            int fineIndex = value.IndexOf(word);
            while(-1 < fineIndex) {
                count++;
                fineIndex = value.IndexOf(word, fineIndex + 1);
            }
            return count;
        }

        /// <summary> 文章の先頭付近から指定の単語が出現していないか判定して文字列を返す </summary>
        private string compareTopWord(string value, string word) {
            // Tries start positions 0 up to word.Length-1 and compares up to word.Length
            // characters from there with the same-length start of word, so a window cut short by
            // the end of value only needs to match a prefix. The first hit wins: "hi<co" returns
            // "<co" at position 2.
            for (int i = 0; i < word.Length && i < value.Length; i++) {
                string marchword = value.Substring(i, value.Length - i < word.Length ? value.Length - i : word.Length);
                if (marchword.Equals(word.Substring(0, marchword.Length))) {
                    return marchword;
                }
            }
            return string.Empty;
        }

        /// <summary> 文章の末尾付近から指定の単語が出現していないか判定して文字列を返す </summary>
        private string compareLastWord(string value, string word) {
            // Tries suffixes of length 1 up to word.Length and returns the shortest that equals
            // the same-length start of word, or empty when none does; callers use its length to
            // tell how much of a tag is already shown.
            for (int i = 0; i < word.Length && i < value.Length; i++) {
                string marchword = value.Substring(value.Length - i - 1);
                if (marchword.Equals(word.Substring(0, i + 1))) {
                    return marchword;
                }
            }
            return string.Empty;
        }
        #endregion
    }
}
