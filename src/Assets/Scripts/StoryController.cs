/*
 * Plays the story for the area picked on the map, then closes it. When enabled, it reads the
 * Choice on suppression.Target and uses Index + 1 as the story key. It wraps that story's pages in
 * a TextController and shows the first page. Update copies the displayed text and reveals
 * LastButton on the final page, while the next and back handlers page through. Confirming at the
 * end either plays the ending or returns to the map scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Util.UI.Text.TextController;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Util.Sounds;

public class StoryController : MonoBehaviour
{
    [NonSerialized]
    public Choice choice;

    public Text storyText;
    public Text pageText;

    public GameObject LastButton;
    public GameObject PopUp;

    public Button backButton;

    /// <summary>
    /// Story key into StoryDatas: the chosen area's Index + 1, which equals its AreaId.
    /// </summary>
    int textNumber;

    public Image LeftFace;
    public Image RightFace;
    public Image CenterImage;

    public Suppression suppression;

    public Text EventName;
    public GameObject ED;

    TextController textController;
    public Image fade;

    /// <summary>
    /// Set when the story ends so Update stops rewriting the text.
    /// </summary>
    bool isEnd;

    Vector3 pos;

    private string checkStory;

    void Init()
    {
        if (AppData.Instance.StoryDatas == null) { AppData.Instance.LoadStoryData(); }
    }

    private void OnEnable()
    {
        Init();
        SetNumber();
        EventName.text = AppData.Instance.StoryDatas[textNumber][0].EventName;

        List<TextRowData> datas = new List<TextRowData>();

        foreach (StoryText cell in AppData.Instance.StoryDatas[textNumber])
        {
            datas.Add(new TextRowData(cell.story, cell.Sprite));
        }

        textController = new TextController(new List<TextSentencesData>() { new TextSentencesData(datas, LastOnClick) }, 50);

        // Called directly so the first page appears before the first frame.
        Update();
        TextUpdate();
        SetFace();
    }

    public void SetNumber()
    {
        choice = suppression.Target.GetComponent<Choice>();
        textNumber = choice.Index + 1;
    }

    /// <summary>
    /// Reads the page index before advancing and plays the sound only when it grew, so a click that
    /// leaves the page unchanged is silent.
    /// </summary>
    public void OnClick()
    {
        int num = textController.DisplayData.Index;

        textController.OnClick_NextButton();
        SetFace();
        TextUpdate();

        if (textController.DisplayData.Index + 1 > 1)
        {
            backButton.interactable = true;
        }

        if (num < textController.DisplayData.Index) { SoundManager.Instance.PlaySE(SE.ok); }
    }

    public void BackOnClick()
    {
        if (textController.DisplayData.Index + 1 > 1)
        {
            textController.OnClick_BackButton();
            SetFace();
            TextUpdate();
        }

        if (textController.DisplayData.Index + 1 <= 1)
        {
            backButton.interactable = false;
        }

        // Hides LastButton whenever this step leaves the final page.
        if (textController.DisplayData.Index + 1 < AppData.Instance.StoryDatas[textNumber].Count)
        {
            LastButton.SetActive(false);
        }

        SoundManager.Instance.PlaySE(SE.ok);
    }

    public void LastOnClick()
    {
        PopUp.SetActive(true);
        iTween.ScaleTo(PopUp, iTween.Hash("x", 1, "y", 1, "time", 0.5, "onCompleteTarget", this.gameObject, "onComplete", "CompletePopUpWindow"));
    }

    void CompletePopUpWindow()
    {
        AdManager.ShowCustomSizeAd();
    }

    /// <summary>
    /// Story 53 fades the screen in and out over 4 seconds and shows ED after 2, about when the
    /// fade reaches full black. Any other story hides the panel by scaling it to zero instead of
    /// deactivating it, because a coroutine stops when its GameObject goes inactive.
    /// </summary>
    public void DeleteOnClick()
    {
        AdManager.HideCustomSizeAd();

        textController.End();
        LastButton.SetActive(false);
        PopUp.transform.localScale = Vector3.zero;
           
        SoundManager.Instance.PlaySE(SE.flag, false, 0, false);

        if(textNumber == 53)
        {
            isEnd = true;
            StartFadeIn();
            StartCoroutine(WaitFade());
        }
        else
        {
            isEnd = true;
            pos = gameObject.transform.localScale;
            this.gameObject.transform.localScale = Vector3.zero;
            fade.enabled = true;

            StartCoroutine(FlagFinish());
        }
    }

    /// <summary>
    /// Restores the saved scale before deactivating so the panel opens at its normal size next
    /// time, then loads the map scene.
    /// </summary>
    IEnumerator FlagFinish()
    {
        yield return new WaitForSeconds(1f);
        this.gameObject.transform.localScale = pos;
        isEnd = false;
        this.gameObject.SetActive(false);
        fade.enabled = false;
        SceneManager.LoadScene("map");
    }

    private void TextUpdate()
    {
        // Shows a one-based page counter, e.g. index 2 of 10 pages gives "3 / 10".
        pageText.text = string.Format("{0} / {1}", textController.DisplayData.Index + 1, AppData.Instance.StoryDatas[textNumber].Count);
    }

    private void Update()
    {
        if (isEnd == false)
        {
            string text = textController.DisplayText();

            if (!text.Equals(storyText.text))
            {
                storyText.text = text;
            }

            // On the final page, LastButton appears only once the shown text equals that page's
            // full story string.
            if (textController.DisplayData.Index + 1 == AppData.Instance.StoryDatas[textNumber].Count)
            {
                if (AppData.Instance.StoryDatas[textNumber][AppData.Instance.StoryDatas[textNumber].Count -1].story.Equals(storyText.text))
                {
                    LastButton.SetActive(true);
                }                    
            }
        }
    }

    /// <summary>
    /// FacePos 1 shows the page's first sprite on the left and 0 shows it in the center; any other
    /// value shows it on the right. The other two images are hidden in each case.
    /// </summary>
    private void SetFace()
    {
        if (AppData.Instance.StoryDatas[textNumber][textController.DisplayData.Index].FacePos == 1)
        {
            LeftFace.enabled = true;
            LeftFace.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            RightFace.enabled = false;
            CenterImage.enabled = false;
        }
        else if (AppData.Instance.StoryDatas[textNumber][textController.DisplayData.Index].FacePos == 0)
        {
            CenterImage.enabled = true;
            CenterImage.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            LeftFace.enabled = false;
            RightFace.enabled = false;
        }
        else
        {
            RightFace.enabled = true;
            RightFace.sprite = textController.DisplayData.DisplayData.SpriteColorArray[0].Sprite;
            LeftFace.enabled = false;
            CenterImage.enabled = false;
        }
    }

    void StartFadeIn()
    {
        fade.enabled = true;
        // iTween calls SetValue with each new alpha and calls StartFadeOut when done; the fade-out
        // ends in CompleteFade, which hides the image.
        iTween.ValueTo(fade.gameObject, iTween.Hash("from", 0f, "to", 1f, "time", 2f, "onupdate", "SetValue", "onUpdateTarget", this.gameObject, "oncomplete", "StartFadeOut", "oncompletetarget", this.gameObject));
    }

    void StartFadeOut()
    {
        iTween.ValueTo(fade.gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 2f, "onupdate", "SetValue", "onUpdateTarget", this.gameObject, "oncomplete", "CompleteFade", "oncompletetarget", this.gameObject));
    }

    void CompleteFade()
    {
        fade.enabled = false;
    }

    void SetValue(float alpha)
    {
        fade.color = new Color(0, 0, 0, alpha);
    }

    IEnumerator WaitFade()
    {
        yield return new WaitForSeconds(2f);
        ED.SetActive(true);
    }
}
