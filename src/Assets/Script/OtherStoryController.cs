/*
 * Shows one story from the loaded story data as a paged sequence with typed-out text. Number 0
 * picks the opening story, with a start button and the op BGM; any other value picks the ending,
 * with an end button, the ed BGM and the bottom banner hidden. Start builds a single
 * TextController from the story rows, and Update copies its growing text into storyText each
 * frame, revealing LastButton once the final page is fully shown. Next and Back move the page,
 * refresh the portrait and page counter, and keep the back button's state in step. LastOnClick,
 * also the controller's end callback, hands the opening to TitleStart or fades the ending to black
 * and returns to the title scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util;
using Util.Sounds;
using Util.UI.Text.TextController;

public class OtherStoryController : MonoBehaviour
{
    private int textNumber;

    public Text storyText;     //ストーリーテキストの表示

    public Text pageText;      //ページ表記の表示

    public GameObject LastButton;

    public Button backButton;

    public Image LeftFace;

    public Image RightFace;

    public Image EventImage;

    public Text EventName;

    public Text LastButtonText;

    public int Number;

    public GameObject story;

    public TitleStart title;

    public Image fade;
    //UIText: UIテキストを制御するクラス.
    private TextController textController;

    private bool isEnd;

    /// <summary>
    /// 初期化
    /// </summary>
    private void Init()
    {
        if (AppData.Instance.StoryDatas == null)
        {
            AppData.Instance.LoadStoryData();
        }
    }

    // Use this for initialization
    void Start()
    {

        // StoryDatas is loaded lazily, so Init must run before anything indexes it.
        Init();
        SetNumber();
        EventName.text = AppData.Instance.StoryDatas[textNumber][0].EventName;

        //テキストデータ
        List<TextRowData> textList = new List<TextRowData>();
        foreach (StoryText story in AppData.Instance.StoryDatas[textNumber])
        {
            // Each story row becomes one page of text paired with its sprite, and SetFace later
            // reads that sprite back from the current page.
            textList.Add(new TextRowData(story.story, story.Sprite));
        }

        textController = new TextController(
            new List<TextSentencesData> {
                new TextSentencesData (textList,(() => LastOnClick())),
            },
            50
        );

        //テキストを頭から表示します.
        Update();

        TextUpdate();
        SetFace();

        if (Number == 0)
        {
            // The BGM may still be loading; in that case WaitInit waits frame by frame until it is
            // available and then starts it.
            if (SoundManager.Instance.IsContainsBGM(BGM.op))
            {
                SoundManager.Instance.PlayBGM(BGM.op, false);
            }
            else
            {
                StartCoroutine(WaitInit());
            }
        }
        else
        {
            if (SoundManager.Instance.IsContainsBGM(BGM.ed))
            {
                SoundManager.Instance.PlayBGM(BGM.ed, false);
            }
            else
            {
                StartCoroutine(WaitInit());
            }
        }

    }

    IEnumerator WaitInit()
    {
        if (Number == 0)
        {
            yield return new WaitUntil(() => SoundManager.Instance.IsContainsBGM(BGM.op));
            SoundManager.Instance.PlayBGM(BGM.op, false);
        }
        else
        {
            yield return new WaitUntil(() => SoundManager.Instance.IsContainsBGM(BGM.ed));
            SoundManager.Instance.PlayBGM(BGM.ed, false);
        }
    }


    /// <summary>
    /// どちらの説明を表示するかの判定
    /// 
    /// </summary>
    public void SetNumber()
    {
        // textNumber equals Number in both branches, so Number directly selects the StoryDatas
        // entry.
        if (Number == 0)
        {
            textNumber = Number;
            LastButtonText.text = "はじめる";
        }
        else
        {
            textNumber = Number;
            LastButtonText.text = "おわり";
            AdManager.HideBanner(AdManager.BannerPosition.Bottom);
        }
    }

    /// <summary>
    /// Nextボタン押下時の処理
    /// </summary>
    public void OnClick()
    {
        // The index from before advancing is kept so the sound plays only when the page actually
        // moved forward.
        int index = textController.DisplayData.Index;
        //方向
        textController.OnClick_NextButton();

        SetFace();
        TextUpdate();
        // Index + 1 > 1 means any page after the first, so the back button becomes usable.
        if (textController.DisplayData.Index + 1 > 1)
        {
            backButton.interactable = true;
        }
        if (index < textController.DisplayData.Index)
        {
            SoundManager.Instance.PlaySE(SE.ok, false, 0, true);
        }

    }

    /// <summary>
    /// Backボタン押下時の処理
    /// </summary>
    public void BackOnClick()
    {
        // Back only moves when past the first page, but the sound below plays either way.
        if (textController.DisplayData.Index + 1 > 1)
        {
            //方向
            textController.OnClick_BackButton();

            SetFace();
            TextUpdate();
        }

        if (textController.DisplayData.Index + 1 <= 1)
        {
            backButton.interactable = false;
        }
        // Leaving the final page hides LastButton again, and Update shows it once the final page
        // is fully typed.
        if (textController.DisplayData.Index + 1 < AppData.Instance.StoryDatas[textNumber].Count)
        {
            LastButton.SetActive(false);
        }

        SoundManager.Instance.PlaySE(SE.ok, false, 0, true);
    }

    /// <summary>
    /// 最後のページを押したときの処理
    /// </summary>
    public void LastOnClick()
    {
        // Setting isEnd stops Update from touching the text after the sequence has ended.
        textController.End();
        if (Number == 0)
        {
            isEnd = true;
            SoundManager.Instance.StopBGM(BGM.op, false);

            title.TutorialFinish();
        }
        else
        {
            isEnd = true;
            // The ending fades to black over 2 seconds while WaitFade waits 5 seconds before
            // stopping the BGM and loading the title scene.
            StartFadeIn();

            StartCoroutine(WaitFade());
        }
    }

    private void TextUpdate()
    {
        // The page counter is 1-based: Index 0 of 12 pages shows 1 / 12.
        pageText.text = string.Format("{0} / {1}", textController.DisplayData.Index + 1, AppData.Instance.StoryDatas[textNumber].Count);
    }

    /// <summary>
    /// フレーム毎に実行する
    /// </summary>
    private void Update()
    {
        if (!isEnd)
        {
            string displayText = textController.DisplayText();
            // The label is only reassigned when the text has changed.
            if (!displayText.Equals(storyText.text))
            {
                storyText.text = displayText;
            }
            // The last button appears when the final page is current and the label equals the full
            // text of the final row, meaning typing has finished.
            if (textController.DisplayData.Index + 1 == AppData.Instance.StoryDatas[textNumber].Count && AppData.Instance.StoryDatas[textNumber][AppData.Instance.StoryDatas[textNumber].Count - 1].story.Equals(storyText.text))
            {
                LastButton.SetActive(true);
            }
        }
    }

    private void SetFace()
    {
        // FacePos 1 shows the left portrait, 0 shows the event image, and any other value shows
        // the right portrait; the portrait branches leave the event image as it was.
        if (AppData.Instance.StoryDatas[textNumber][textController.DisplayData.Index].FacePos == 1)
        {
            LeftFace.enabled = true;
            LeftFace.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            RightFace.enabled = false;
        }
        else if (AppData.Instance.StoryDatas[textNumber][textController.DisplayData.Index].FacePos == 0)
        {
            EventImage.enabled = true;
            EventImage.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            LeftFace.enabled = false;
            RightFace.enabled = false;
        }
        else
        {
            RightFace.enabled = true;
            RightFace.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            LeftFace.enabled = false;
        }
    }

    private void StartFadeIn()
    {
        fade.enabled = true;
        // iTween drives a value from 0 to 1 over 2 seconds and calls SetValue on this object at
        // each step, turning the fade image from clear to black.
        iTween.ValueTo(fade.gameObject, iTween.Hash(
        "from", 0f,
        "to", 1f,
        "time", 2f,
        "onupdate", "SetValue",
        "onUpdateTarget", gameObject
        )
        );
    }

    private void StartFadeOut()
    {
        // The reverse fade calls CompleteFade at the end, which disables the fade image again.
        iTween.ValueTo(fade.gameObject, iTween.Hash(
        "from", 1f,
        "to", 0f,
        "time", 2f,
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

    private IEnumerator WaitFade()
    {
        // Five seconds covers the 2-second fade started just before.
        yield return new WaitForSeconds(5f);

        SoundManager.Instance.StopBGM(BGM.ed, false);
        story.gameObject.SetActive(false);

        SceneManager.LoadScene("title");


    }
}
