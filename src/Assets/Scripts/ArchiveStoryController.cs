/*
 * Plays one archived story as a paged text view. SetNumber stores the story index and picks its
 * music, and it must run before the object is enabled, because OnEnable reads textNumber to build
 * a TextController from that story's rows in AppData.Instance.StoryDatas. OnEnable also hides the
 * menu and shows the first page. OnClick and BackOnClick step the controller forward and back, and
 * each step is followed by SetFace and TextUpdate so the portrait and the page label follow the
 * page index. Update copies the controller's text into storyText every frame, and DeleteOnClick
 * closes the view and brings the menu back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;
using Util.UI.Text.TextController;

/// <summary>
/// アーカイブ内のストーリーを管理するスクリプト
/// </summary>
public class ArchiveStoryController : MonoBehaviour
{
    public Text storyText;    //表示するテキスト
    public Text pageText;     //ページ数テキスト
    public GameObject LastButton; //やめるボタン
    public Button backButton;
    /// <summary>
    /// Key into AppData.Instance.StoryDatas; every other method reads it, so SetNumber has to set
    /// it before OnEnable runs.
    /// </summary>
    int textNumber;                  //ストーリーのナンバー
    public Image LeftFace;
    public Image RightFace;
    public Text EventName;
    public Image CenterImage;

    /// <summary>
    /// A new controller is built on each OnEnable; every method here treats its DisplayData.Index
    /// as the current page, counted from 0.
    /// </summary>
    private TextController textController;

    /// <summary>
    /// 初期化
    /// </summary>
    void Init()
    {
        // Story rows are loaded only when missing; all later StoryDatas lookups depend on this
        // having filled the dictionary.
        if (AppData.Instance.StoryDatas == null)
        {
            AppData.Instance.LoadStoryData();
        }
    }

    /// <summary>
    /// アクティブになったときに表示をリセットする
    /// </summary>
    void OnEnable()
    {
        Init();
        MenuController.Instance.gameObject.SetActive(false);
        // The title comes from the story's first row, so every story needs at least one row.
        EventName.text = AppData.Instance.StoryDatas[textNumber][0].EventName;
        List<TextRowData> rowDatas = new List<TextRowData>();
        foreach (StoryText row in AppData.Instance.StoryDatas[textNumber])
        {
            rowDatas.Add(new TextRowData(row.story, row.Sprite));
        }
        List<TextSentencesData> sentencesDatas = new List<TextSentencesData>();
        sentencesDatas.Add(new TextSentencesData(rowDatas, DeleteOnClick));
        // All rows go into one sentence group, with DeleteOnClick passed as that group's callback.
        textController = new TextController(sentencesDatas, 50, null, false, false, false);
        // Called once by hand so storyText and LastButton match the new controller before the next
        // frame.
        Update();

        //ページ数表示更新
        TextUpdate();

        SetFace();
    }

    /// <summary>
    /// ストーリーの番号を変更
    /// </summary>
    public void SetNumber(int index)
    {
        textNumber = index;
        bool SE = AppData.Instance.SaveData.SEPlay;
        // Music changes only while SEPlay is on. Indices map as 0 → op, 1–13 → map1, 14–26 → map2,
        // 27–39 → map3, 40–53 → map4, and 54 → ed; for example, 30 fails the first three tests and
        // plays map3. Negative indices fall into the map1 branch, and indices above 54 leave the
        // music unchanged.
        if (SE)
        {
            if (textNumber == 0)
            {
                SoundManager.Instance.PlayBGM(BGM.op);
            }
            else if (textNumber < 14)
            {
                SoundManager.Instance.PlayBGM(BGM.map1);
            }
            else if (textNumber < 27)
            {
                SoundManager.Instance.PlayBGM(BGM.map2);
            }
            else if (textNumber < 40)
            {
                SoundManager.Instance.PlayBGM(BGM.map3);
            }
            else if (textNumber < 54)
            {
                SoundManager.Instance.PlayBGM(BGM.map4);
            }
            else if (textNumber == 54)
            {
                SoundManager.Instance.PlayBGM(BGM.ed);
            }
        }
    }

    /// <summary>
    /// 次ページにいくボタン
    /// </summary>
    public void OnClick()
    {
        // The index before the step is kept so the sound plays only when the step moved to a later
        // page.
        int count = textController.DisplayData.Index;
        textController.OnClick_NextButton();
        SetFace();
        TextUpdate();
        // Index + 1 > 1 means the index is at least 1, so the view is past the first page and
        // going back becomes possible.
        if (textController.DisplayData.Index + 1 > 1)
        {
            backButton.interactable = true;
        }
        //ページが進んだら効果音
        if (count < textController.DisplayData.Index)
        {
            SoundManager.Instance.PlaySE(SE.ok);
        }
    }

    /// <summary>
    /// 前ページに戻るボタン
    /// </summary>
    public void BackOnClick()
    {

        // Steps back only from the second page on; on the first page the sound still plays but the
        // page does not move.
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
        // Leaving the last page hides LastButton; Update shows it again when the last page is
        // reached.
        if (textController.DisplayData.Index + 1 < AppData.Instance.StoryDatas[textNumber].Count)
        {
            LastButton.SetActive(false);
        }
        SoundManager.Instance.PlaySE(SE.ok);
    }

    /// <summary>
    /// やめるボタン
    /// </summary>
    public void DeleteOnClick()
    {
        textController.End();
        LastButton.SetActive(false);
        MenuController.Instance.gameObject.SetActive(true);
        // Selects a map whose MapPos value is 0. If several match, the last one enumerated wins;
        // if none match, MapID stays 0 and no track is started.
        int MapID = 0;
        var map = AppData.Instance.SaveData.MapPos;
        foreach (var dic in map)
        {
            if (map[dic.Key] == 0)
            {
                MapID = dic.Key;
            }
        }
        // Only ids 1–4 start a track; any other id leaves the music as it is.
        switch (MapID)
        {
            case 1:
                SoundManager.Instance.PlayBGM(BGM.map1);
                break;
            case 2:
                SoundManager.Instance.PlayBGM(BGM.map2);
                break;
            case 3:
                SoundManager.Instance.PlayBGM(BGM.map3);
                break;
            case 4:
                SoundManager.Instance.PlayBGM(BGM.map4);
                break;
            default:
                break;
        }
        // Back starts disabled for the next showing, which opens on the first page.
        backButton.interactable = false;
    }

    //テキストのページを表示
    void TextUpdate()
    {
        // Shows the 1-based page against the story's row count; for example, index 2 of 7 rows
        // displays "3 / 7".
        pageText.text = string.Format("{0} / {1}", textController.DisplayData.Index + 1, AppData.Instance.StoryDatas[textNumber].Count);
    }

    /// <summary>
    /// 更新
    /// </summary>
    void Update()
    {
        string text = textController.DisplayText();
        // The Text is assigned only when the string changed, not on every frame.
        if (!text.Equals(storyText.text))
        {
            storyText.text = text;
        }
        // LastButton appears only on the last row, and only once the shown text equals that row's
        // story string exactly.
        if (textController.DisplayData.Index + 1 == AppData.Instance.StoryDatas[textNumber].Count)
        {
            if (AppData.Instance.StoryDatas[textNumber][AppData.Instance.StoryDatas[textNumber].Count - 1].story.Equals(storyText.text))
            {
                LastButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Places the current row's sprite by its FacePos: 1 shows it on the left, 0 in the centre, and
    /// any other value on the right, and the other two images are turned off. The sprite comes from
    /// the first entry of the controller's current display data, not from the story row.
    /// </summary>
    void SetFace()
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
}
