/*
 * Drives one area marker on the map: its Toggle selects the area, and the confirm button, price
 * and area-name texts follow whichever toggle in the group is on. On Start it caches its Image and
 * Toggle, then marks the area as suppressed if the save data says so. Suppression and IsCheck use
 * the cached Image, so they need Start to have run first.
 */
using System.Collections.Generic;
using System.Linq;
using Util.Sounds;
using UnityEngine;
using UnityEngine.UI;

public class Choice : MonoBehaviour
{
    [SerializeField] public int money = 0;
    public int Money { get { return money; } }

    [SerializeField] private Color color;
    [SerializeField] private Color color2;

    private bool on = false;

    private Image image;

    public Image flagImage;
    public Button button;
    public ToggleGroup Tgl;

    public Suppression sup;

    public Text priceText;
    public Text AreaText;

    public int Index;

    public AreaInfo areaInfo;

    public GameObject[] NextButton;
    public GameObject[] BackButton;

    public AreaText Data;

    public Toggle Toggle { get; private set; }

    public GameObject EDButton;
    void Start()
    {
        image = GetComponent<Image>();
        Toggle = GetComponent<Toggle>();
        SetInfo();
    }

    public void SetInfo()
    {
        // The saved bool arrays line up by position with each stage's area list, so flag j belongs
        // to AreaDatas[key][j].
        Dictionary<int, bool[]> dic = AppData.Instance.SaveData.SaveSuppression;

        foreach (var save in dic)
        {
            for (int j = 0; j < AppData.Instance.AreaDatas[save.Key].Count; j++)
            {
                if (Index == AppData.Instance.AreaDatas[save.Key][j].AreaId - 1 && dic[save.Key][j])
                {
                    Suppression();
                }
            }
        }
    }

    /// <summary>
    /// Tints the marker with the Suppression component's color, locks and clears its toggle, and
    /// shows the flag. If this area is the first boss entry of a stage before key 4, that stage's
    /// Next and Back buttons appear; the loop stops at key 4.
    /// </summary>
    public void Suppression()
    {
        image.color = sup.color;
        Toggle.interactable = false;
        Toggle.isOn = false;
        flagImage.enabled = true;

        foreach (var area in AppData.Instance.AreaDatas)
        {
            if (area.Key == 4)
            {
                break;
            }
            else
            {
                if (Index == AppData.Instance.BossDatas[area.Key][0].AreaId - 1)
                {
                    NextButton[area.Key - 1].SetActive(true);
                    BackButton[area.Key - 1].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Write-only. The texts and button follow whether any toggle in the group is on, while value
    /// alone picks the tint, e.g. money 30 shows "-30 SP".
    /// </summary>
    public bool IsCheck
    {
        set
        {
            if (Tgl.AnyTogglesOn())
            {
                button.interactable = true;
                sup.Target = Tgl.ActiveToggles().First().image;
                priceText.text = "-" + money + " SP";

                foreach (var area in AppData.Instance.AreaDatas)
                {
                    for (int i = 0; i < AppData.Instance.AreaDatas[area.Key].Count; i++)
                    {
                        if (AppData.Instance.AreaDatas[area.Key][i].AreaId == Index + 1)
                        {
                            AreaText.text = AppData.Instance.AreaDatas[area.Key][i].AreaName;
                        }
                    }
                }
            }
            else
            {
                button.interactable = false;
                priceText.text = string.Empty;
                AreaText.text = string.Empty;
            }

            if (value)
            {
                image.color = color;
            }
            else
            {
                image.color = color2;
            }
        }
    }
}
