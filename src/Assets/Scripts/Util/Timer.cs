/*
 * Counts how many fixed millisecond intervals have passed since a start time, using either a given
 * time or DateTime.Now. LastTime marks the end of the last counted interval. CheckElapd moves it
 * forward by one interval per call, and ResetCount moves it forward by every whole interval that
 * has passed. Pause stores the moment of pausing, and Restart moves LastTime later by the paused
 * span so that span is not counted. While paused, checks return false, ResetCount returns 0 and
 * ChangeElap does nothing.
 */
using System;

namespace Util {
    /// <summary> 現在時刻から何ミリ秒後かをチェックするタイマー </summary>
    public class Timer {
        /// <summary> 開始時刻 </param>
        public DateTime StartTime { get; private set; }

        /// <summary> 指定時間後かチェックする時 </param>
        public float ElapMilliseconds { get; private set; }

        /// <summary> 前回指定時間後を経過した時刻 </param>
        public DateTime LastTime { get; private set; }

        /// <summary> ポーズしているか保持するフィールド </param>
        private DateTime? pauseTime;

        /// <summary> 指定時間をカウントするフィールド </param>
        private long count;

        /// <summary> コンストラクタ </param>
        public Timer(DateTime startTime, float elapMilliseconds) {
            StartTime = startTime;
            LastTime = startTime;
            ElapMilliseconds = elapMilliseconds;
            count = 0;
        }

        /// <summary> nowTime以降に指定時間経過したのならば、trueを返却し、未経過ならばfalseを返却するメソッド(true時はnowTimeを基準に指定時間分保持) </param>
        /// <param name="nowTime"> 現在時刻(引数を省略又はnullだとDateTime.Nowの値を利用する) </param>
        public bool CheckElapd(DateTime? nowTime = null) {
            // Pauseされていない場合に指定時間後かチェックする
            if (pauseTime == null) {
                // LastTime moves by exactly one interval, not to nowTime, so late checks catch up
                // instead of drifting. With a 100 ms interval and 250 ms elapsed, a call returns
                // true. A second call with the same time also returns true, since 150 ms is still
                // at least 100. A third returns false.
                if (ElapMilliseconds <= ((nowTime == null ? DateTime.Now : (DateTime)nowTime) - LastTime).TotalMilliseconds) {
                    // 指定時間分カウントをインクリメントと前回経過時間を指定時間分加算する
                    count++;
                    LastTime = LastTime.AddMilliseconds(ElapMilliseconds);
                    return true;
                }
            }
            return false;
        }

        /// <summary> 現在の経過回数を取得するメソッド </param>
        public long Count {
            get { return count; }
        }

        /// <summary> 現在時刻を記憶して、タイマー動作を止めるメソッド(これを使わずにnull代入してもいい) </param>
        /// <param name="nowTime"> 現在時刻(引数を省略又はnullだとDateTime.Nowの値を利用する) </param>
        public void Pause(DateTime? nowTime = null) {
            // Pause中でなければPauseする
            if (pauseTime == null) {
                pauseTime = nowTime == null ? DateTime.Now : (DateTime)nowTime;
            }
        }

        /// <summary> nowTimeまで休止していた時間分経過時刻を加算し、休止を解除して、Pause前の状態に復帰させます </param>
        /// <param name="nowTime"> 現在時刻(引数を省略又はnullだとDateTime.Nowの値を利用する) </param>
        public void Restart(DateTime? nowTime = null) {
            // Pause中であれば再開する
            if (pauseTime != null) {
                // For example, if paused at 1.0 s and restarted at 1.5 s, LastTime moves 500 ms
                // later, so the paused time does not count toward the next interval.
                LastTime += (nowTime == null ? DateTime.Now : (DateTime)nowTime) - (DateTime)pauseTime;
                pauseTime = null;
            }
        }

        /// <summary> nowTimeまで継続した間に指定時間経過していた回数を加算してリセットし、その値を返却するメソッド </param>
        /// <param name="nowTime"> 現在時刻(引数を省略又はnullだとDateTime.Nowの値を利用する) </param>
        public long ResetCount(DateTime? nowTime = null) {
            // Pauseされていないか判定する(Pause中には経過回数をカウントしない)
            if (pauseTime != null) {
                return 0;
            }
            // 指定時間経過していた回数を求める(float同士の計算はfloat型の結果になるらしく小数点以下が切り捨てられずに出てきたのでlong型で受ける)
            long resetCount = (long)(((nowTime == null ? DateTime.Now : (DateTime)nowTime) - LastTime).TotalMilliseconds / ElapMilliseconds);
            // 指定時間経過していた回数を加算する
            count += resetCount;
            // 指定時間分をLastTimeに再加算する(指定時間経過していた回数と指定時間を掛け算を行い、前回経過時間を指定時間分加算する)
            LastTime = LastTime.AddMilliseconds(resetCount * ElapMilliseconds);
            return resetCount;
        }

        /// <summary> 現在や指定の開始時刻を基準に、指定時刻もたった状態にリセットするメソッド </param>
        /// <param name="startTime"> 開始時刻 </param>
        public void Reset(DateTime startTime) {
            StartTime = startTime;
            LastTime = startTime;
            count = 0;
            pauseTime = null;
        }

        /// <summary> 指定時間を変更するメソッド </param>
        public void ChangeElap(float elapMilliseconds) {
            if (pauseTime == null) {
                ElapMilliseconds = elapMilliseconds;
            }
        }
    }
}
