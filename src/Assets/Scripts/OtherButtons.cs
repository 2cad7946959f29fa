/*
 * Settings-screen buttons that wipe all save data, return to the title scene, toggle background
 * music, open external pages and start the single in-app purchase. While enabled, the component
 * listens for the success and failure events of product 0. On success it unlocks every area, list
 * entry and archive, writes fixed land values, disables the purchase button and saves. On failure
 * it only hides the ChargeBack panel that ChargeButton showed. Start disables the purchase button
 * if the purchase is already recorded, and sets the music label from SEPlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Util.Sounds;
using Util.UI.Text.TextController;


public class OtherButtons : MonoBehaviour
{
    /// <summary>
    /// Pending-purchase panel: ChargeButton shows it, and OnPurchaseFailed hides it.
    /// </summary>
    public GameObject ChargeBack;

    public GameObject image;
    public Button button;
    public Text SEText;
    void Start()
    {
        // A recorded purchase keeps the button disabled in later sessions.
        bool check = AppData.Instance.SaveData.IsCharge;
        if (check)
        {
            button.interactable = false;
        }
        bool SE = AppData.Instance.SaveData.SEPlay;
        if (SE)
        {
            SEText.text = "BGM:ON";
        }
        else
        {
            SEText.text = "BGM:OFF";
        }
    }
    /// <summary>
    /// すべてのデータをデリートするボタンのクリックイベント
    /// </summary>
    public void OnClick()
    {
        PlayerPrefs.DeleteAll();
        // Collections are set to null, and the two flags go back to their defaults: not purchased
        // and music on.
        AppData.Instance.SaveData.SaveSuppression = null;
        AppData.Instance.SaveData.ItemLevel = null;
        AppData.Instance.SaveData.CharaRelease = null;
        AppData.Instance.SaveData.ArchiveRelease = null;
        AppData.Instance.SaveData.MapPos = null;
        AppData.Instance.SaveData.LandData = null;
        AppData.Instance.SaveData.IsCharge = false;
        AppData.Instance.SaveData.SEPlay = true;
        AppData.Instance.SaveData.IsPop = null;
        // Writes the now empty PlayerPrefs store to disk.
        PlayerPrefs.Save();
        AdManager.HideBanner(AdManager.BannerPosition.Bottom);
        SoundManager.Instance.StopBGM();
    }
    /// <summary>
    /// タイトルに戻るときのクリックイベント
    /// </summary>
    public void TitleOnClick()
    {
        SceneManager.LoadScene("title");
    }
    /// <summary>
    /// 効果音の切り替え
    /// </summary>
    public void SETransition()
    {
        // Flips SEPlay and pauses or resumes the track to match; the new value is stored only at
        // the end.
        bool SE = AppData.Instance.SaveData.SEPlay;
        if (SE)
        {
            SE = false;
            SoundManager.Instance.PauseBGM();
            SEText.text = "BGM:OFF";
        }
        else
        {
            SE = true;
            SoundManager.Instance.ResumBGM();
            SEText.text = "BGM:ON";
        }
        AppData.Instance.SaveData.SEPlay = SE;
    }

    /// <summary>
    /// URL移動
    /// </summary>
    public void OpenURL(int i)
    {
        // The index selects one of four fixed pages; any other value does nothing.
        switch (i)
        {
            case 0:
                Application.OpenURL("http://www.studio.example/products/games/products.html");
                break;
            case 1:
                Application.OpenURL("https://goo.gl/forms/FORM_ID");
                break;
            case 2:
                Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID");
                break;
            case 3:
                Application.OpenURL("http://www.studio.example/products/games/yabous/SpecifiedCommercialTransactions_yabous.html");
                break;
            default:
                break;
        }
    }

    public void ButtonClick()
    {
        SoundManager.Instance.PlaySE(SE.ok);
    }

    private void OnEnable()
    {
        // Handlers are added on enable and removed on disable in matching pairs, so a disabled
        // panel gets no purchase callbacks and re-enabling does not add a second copy.
        UnityIAPManager.Instance.PurchaseProductArray[0].OnPurchaseComplete += OnPurchaseComplete;
        UnityIAPManager.Instance.OnPurchaseFailedDelegate += OnPurchaseFailed;
    }

    private void OnDisable()
    {
        UnityIAPManager.Instance.PurchaseProductArray[0].OnPurchaseComplete -= OnPurchaseComplete;
        UnityIAPManager.Instance.OnPurchaseFailedDelegate -= OnPurchaseFailed;
    }

    /// <summary>
    /// 課金成功
    /// </summary>
    void OnPurchaseComplete()
    {
        Debug.LogError("課金完了");
        image.SetActive(true);
        //セーブデータの取得
        Dictionary<int, bool[]> oldSaveSuppression = AppData.Instance.SaveData.SaveSuppression;
        Dictionary<int, bool> oldCharaRelease = AppData.Instance.SaveData.CharaRelease;
        Dictionary<int, bool> oldArchiveRelease = AppData.Instance.SaveData.ArchiveRelease;
        Dictionary<int, int> oldLand = AppData.Instance.SaveData.LandData;

        // Each area's flags are set for the full length of its AreaDatas list, not just the first
        // 13 as in the debug unlock.
        foreach (KeyValuePair<int, List<AreaText>> dic in AppData.Instance.AreaDatas)
        {
            for (int i = 0; i < AppData.Instance.AreaDatas[dic.Key].Count; i++)
            {
                oldSaveSuppression[dic.Key][i] = true;
            }
        }
        // Every list key and every story key is released, with no keys skipped.
        foreach (KeyValuePair<int, List<ListInfo>> dic in AppData.Instance.ListDatas)
        {
            oldCharaRelease[dic.Key] = true;
        }
        foreach (KeyValuePair<int, List<StoryText>> dic in AppData.Instance.StoryDatas)
        {
            oldArchiveRelease[dic.Key] = true;
        }

        //パーセント
        foreach (KeyValuePair<int, List<LandInfo>> dic in AppData.Instance.LandDatas)
        {
            switch (dic.Key)
            {
                case 1:
                    oldLand[dic.Key] = 53;
                    break;
                case 2:
                    oldLand[dic.Key] = 3;
                    break;
                case 3:
                    oldLand[dic.Key] = 2;
                    break;
                case 4:
                    oldLand[dic.Key] = 1;
                    break;
                case 5:
                    oldLand[dic.Key] = 1;
                    break;
                case 6:
                    oldLand[dic.Key] = 1;
                    break;
                case 7:
                    oldLand[dic.Key] = 2;
                    break;
                case 8:
                    oldLand[dic.Key] = 8;
                    break;
                case 9:
                    oldLand[dic.Key] = 10;
                    break;
                case 10:
                    oldLand[dic.Key] = 25;
                    break;
                default:
                    break;
            }
        }

        // The same dictionary objects are assigned back; LandData is changed in place and not
        // reassigned.
        AppData.Instance.SaveData.SaveSuppression = oldSaveSuppression;
        AppData.Instance.SaveData.CharaRelease = oldCharaRelease;
        AppData.Instance.SaveData.ArchiveRelease = oldArchiveRelease;

        bool check = AppData.Instance.SaveData.IsCharge;
        // Records the purchase and saves it, so Start disables the button on later runs.
        button.interactable = false;
        check = true;
        AppData.Instance.SaveData.IsCharge = check;
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 課金失敗
    /// </summary>
    void OnPurchaseFailed()
    {
        // Only hides the pending panel; the save data is left untouched.
        ChargeBack.SetActive(false);
        Debug.LogError("課金キャンセル");
    }

    public void ChargeButton()
    {
        // The panel is shown before product 0 is requested, and the result arrives through the
        // handlers bound in OnEnable.
        ChargeBack.SetActive(true);
        UnityIAPManager.Instance.Purchase(0);
    }
}
