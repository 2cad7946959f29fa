/*
 * While a fever start time is saved, each frame speeds AppearScript's interval to 0.075 and shows
 * the seconds left. After 12 seconds it restores 15, hides the text, saves the end time and stops.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public class FeverTimer : MonoBehaviour
{
	private const int FeverTime = 12;

	public Text timerText;

	public AppearScript appear;
	public Timer timer;

	private DateTime? starttime;
	private DateTime nowtime;
	private TimeSpan time;

	void Start()
	{
		starttime = AppData.Instance.SaveData.FeverStartTime;
	}

	void Update()
	{
		if (starttime.HasValue)
		{
			appear = AppearScript.Instance;

			appear.appearNextTime = 0.075f;

			nowtime = DateTime.Now;

			time = nowtime - starttime.Value;

			if (FeverTime <= time.TotalSeconds)
			{
				appear.appearNextTime = 15.0f;
				timerText.enabled = false;
				// If DateTime.MinValue is stored, the next Start still gets a value, and the first
				// Update ends at once because the elapsed time far exceeds 12 s.
				AppData.Instance.SaveData.FeverStartTime = DateTime.MinValue;
				AppData.Instance.SaveData.FeverTime = DateTime.Now;
				PlayerPrefs.Save();
				starttime = null;
			}
			else
			{
				// The "ss" format prints two-digit seconds: 4.3 s elapsed leaves 7.7 s, shown as
				// "07".
				timerText.text = "フィーバー中\nあと" + (new TimeSpan(0, 0, FeverTime) - time).ToString("ss");
			}
		}
	}
}
