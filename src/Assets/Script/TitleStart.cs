/*
 * Handles the title screen. On a first play (FirstPlay 0) the start button shows the tutorial
 * cover; otherwise it fades to black and loads scene index 2. The scene change in WaitFade waits
 * both for the 0.3-second fade and for the startup BGM and sound effects to finish loading.
 * OtherStoryController calls TutorialFinish when the opening story ends, which takes the same
 * fade-and-load path. Other handlers play the confirm sound once sounds are loaded and open one of
 * three external pages by index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
using Util.Sounds;

public class TitleStart : MonoBehaviour
{
    public GameObject tutorialBackGround;

    public GameObject Cover;

    public GameObject image;

    public GameObject tap;

    public Image fade;

    // Use this for initialization
    void Start()
    {
        // The fade image starts hidden so it does not cover the title until a transition begins.
        fade.enabled = false;
    }

    /// <summary>
    /// onClickで呼ばれるメソッド、遷移調整をする
    /// チュートリアルを終えていた場合はシーンを切り替えるだけ
    /// </summary>
    public void Tutorial()
    {
        if (AppData.Instance.SaveData.FirstPlay == 0)
        {
            Cover.SetActive(true);
            image.SetActive(true);
            tap.SetActive(false);
        }
        else
        {
            StartCoroutine(WaitFade(2));
        }
    }

    IEnumerator WaitFade(int i)
    {
        StartFadeIn();
       
        yield return new WaitForSeconds(0.3f);
        // Scene loading is held until both startup sound sets report loaded, even if that takes
        // longer than the fade.
        yield return new WaitUntil(() => SoundManager.Instance.IsCompleteLoadStartBGM && SoundManager.Instance.IsCompleteLoadStartSE);
        SceneManager.LoadScene(i);
    }

    private void StartFadeIn()
    {
        fade.enabled = true;
        iTween.ValueTo(fade.gameObject, iTween.Hash(
        "from", 0f,
        "to", 1f,
        "time", 0.3f,
        "onupdate", "SetValue",
        "onUpdateTarget", gameObject
        )
        );
    }

    private void StartFadeOut()
    {
        iTween.ValueTo(fade.gameObject, iTween.Hash(
        "from", 1f,
        "to", 0f,
        "time", 0.3f,
        "onupdate", "SetValue",
        "onUpdateTarget", gameObject,
        "oncomplete", "CompleteFade",
        "oncompletetarget", gameObject
        )
        );
    }

    private void CompleteFade()
    {
        fade.enabled = false;
    }

    private void SetValue(float alpha)
    {
        fade.color = new Color(0f, 0f, 0f, alpha);
    }

    public void ButtonClick()
    {
        // Until the startup sound effects are loaded, the click is silent.
        if (SoundManager.Instance.IsCompleteLoadStartSE)
        {
            SoundManager.Instance.PlaySE(SE.ok, false, 0, true);
        }
    }

    public void OnClickURL(int i)
    {
        // Indices outside 0 to 2 open nothing.
        switch (i)
        {
            case 0:
                Application.OpenURL("http://www.studio.example/products/games/TermsOfService.html");
                break;
            case 1:
                Application.OpenURL("http://www.studio.example/products/games/yabous/SpecifiedCommercialTransactions_yabous.html");
                break;
            case 2:
                Application.OpenURL("http://www.company.example/personal-information/");
                break;
        }
    }


    /// <summary>
    /// 「次のページに」へのボタンを押したときに呼ばれるメソッド
    /// </summary>
    public void TutorialFinish()
    {
        StartCoroutine(WaitFade(2));
    }
}
