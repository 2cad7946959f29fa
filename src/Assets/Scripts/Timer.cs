/*
 * Runs the cooldown between fever activations, starting from the time kept in save data. Each
 * frame, Update either counts down the time left or, when there is no cooldown, enables
 * feverbutton once an ad movie is ready. ShowMovie pauses BGM and hooks CloseMovie to the
 * ADF_NOTPLAY status. CloseMovie unhooks itself, shows Fever2 and resumes BGM, and OnCloseMovie
 * plays the fever sound, loads the harvest scene and restarts the cooldown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Util;
using Util.Sounds;

public class Timer : MonoBehaviour
{
    private const int recoverySeconds = 600; // 10分=600
    public Text timertext;
    public Button feverbutton;

    [SerializeField] private GameObject Fever2;

    /// <summary>
    /// 回復までの時間計測スタート時間
    /// </summary>
    public System.DateTime? starttime;

    /// <summary>
    /// 現在時間
    /// </summary>
    private System.DateTime nowtime;

    /// <summary>
    /// 経過時間
    /// </summary>
    private System.TimeSpan time;

    // Start is called before the first frame update
    void Start()
    {
        starttime = AppData.Instance.SaveData.FeverTime;
        AppData.Instance.SaveData.FeverTime = starttime.Value;
    }

    // Update is called once per frame
    void Update()
    {
        if(starttime != null)
        {
            //残り時間=１０分 - 経過時間
            nowtime = System.DateTime.Now;
            time = nowtime - starttime.Value;

            // The +1 ends the wait a second early: with 599.2 seconds elapsed, 600.2 reaches 600
            // and the countdown stops instead of showing 00:00.
            if(recoverySeconds <= time.TotalSeconds +1) {

                starttime = null;

                timertext.text = string.Empty;

                feverbutton.interactable = AdManager.IsPreparedMovie;
            }
            else
            {
                // 回復までの残り時間表示
                timertext.text = (new System.TimeSpan(0, 0, recoverySeconds) - time).ToString(@"mm\:ss");
            }

        }else
        {
            if(!feverbutton.interactable)
            {
                if(AdManager.IsPreparedMovie)
                {
                    feverbutton.interactable = true;
                }
            }
        }
    }

    public void ShowMovie()
    {
        SoundManager.Instance.PauseBGM();
        AdManager.SetDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_NOTPLAY, CloseMovie);
        AdManager.ShowMovie();
    }

    public void CloseMovie()
    {
        AdManager.RemoveDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_NOTPLAY, CloseMovie);
        Fever2.SetActive(true);
        SoundManager.Instance.ResumBGM();
    }

    public void OnCloseMovie()
	{
        SoundManager.Instance.PlaySE(SE.fever, false, 0f);
        SceneManager.LoadScene("harvest");
        starttime = System.DateTime.Now;
        AppData.Instance.SaveData.FeverTime = starttime.Value;
        AppData.Instance.SaveData.FeverStartTime = starttime.Value;
        PlayerPrefs.Save();

            feverbutton.interactable = false;

    }

    public void Fever()
	{
        // MinValue makes the elapsed time huge, so the next Update ends the cooldown at once.
        starttime = System.DateTime.MinValue;
	}
}
