/*
 * Builds the area-selection map when the scene starts. It may show an interstitial ad, loads any
 * missing data tables and shows the tutorial on first play. It then spawns one marker per area
 * entry, tallies areas per PowerID, writes a name and count row per land, and places each stage
 * panel and picks its music. The order in Start matters: the tables must be loaded before the area
 * count sizes Countrys, and CountPower must fill PowerDict before TextUpdate reads it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;

public class AreaInfo : MonoBehaviour
{
    /// <summary>
    /// Added to the count shown for lands whose key is not in PowerDict; not serialized, so it
    /// starts at 0 unless code sets it.
    /// </summary>
    [System.NonSerialized]
    public int SuppressedLandOffset;

    public Dictionary<int, int> PowerDict;

    /// <summary>
    /// Markers that hold a boss, indexed by the boss's ImageId; Start sizes it BossDatas.Count + 1,
    /// so ImageId may run from 0 to that count.
    /// </summary>
    [System.NonSerialized]
    public GameObject[] BossImage;
    
    /// <summary>
    /// Every spawned marker, indexed by AreaId - 1, so AreaIds are expected to run from 1 to the
    /// total area count with no gaps or repeats.
    /// </summary>
    [System.NonSerialized]
    public GameObject[] Countrys;

    [SerializeField] private GameObject LandSpaceTextPrefab;

    [SerializeField] private GameObject LandSpaceCountTextPrefab;

    [SerializeField] private Transform LandSpaceParent;

    [SerializeField] private Transform LandCountSpaceParent;

    [SerializeField] private GameObject CountryPrefab;

    [SerializeField] private Transform[] CountryParent;
    public Choice choice;

    public Image Boss;

    public RectTransform canvas;

    public Image fade;

    public GameObject tutorial;

    Vector2 popcountry;

    float posx;

    float posy;

    int countrysCount;

    private void Start()
    {
        Interstitial();
        fade.enabled = false;
        Init();
        Tutorial();
        foreach (var Area in AppData.Instance.AreaDatas)
        {
            countrysCount += AppData.Instance.AreaDatas[Area.Key].Count;
        }
        BossImage = new GameObject[AppData.Instance.BossDatas.Count + 1];
        Countrys = new GameObject[countrysCount];
        Country();
        CountPower();
        TextUpdate();
        SetMap();
    }

    /// <summary>
    /// Loads each table only while it is still null, so tables already loaded elsewhere are reused.
    /// </summary>
    public void Init()
    {
        if (AppData.Instance.AreaDatas == null) { AppData.Instance.LoadAreaData(); }
        if (AppData.Instance.LandDatas == null) { AppData.Instance.LoadLandInfoData(); }
        if (AppData.Instance.BossDatas == null) { AppData.Instance.LoadBossData(); }
        if (AppData.Instance.ListDatas == null) { AppData.Instance.LoadListData(); }
    }

    /// <summary>
    /// Shows the tutorial only when FirstPlay is 0, then sets FirstPlay to 1 so later visits skip
    /// it.
    /// </summary>
    public void Tutorial()
    {
        int number = AppData.Instance.SaveData.FirstPlay;

        if (number == 0)
        {
            tutorial.SetActive(true);
            iTween.ScaleTo(tutorial, iTween.Hash("x", 1, "y", 1));

            AppData.Instance.SaveData.FirstPlay = 1;
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Shrinks the tutorial to zero; iTween then calls Complete on this object, which deactivates
    /// it.
    /// </summary>
    public void OKOnClick()
    {
        iTween.ScaleTo(tutorial, iTween.Hash("x", 0, "y", 0, "onCompleteTarget", this.gameObject, "onComplete", "Complete"));
    }

    void Complete()
    {
        tutorial.SetActive(false);
    }

    /// <summary>
    /// Spawns a marker for every area entry under CountryParent[key - 1], so stage keys start at 1
    /// and each needs a parent. Each marker's Choice gets the entry's NeedPoint as its price and
    /// AreaId - 1 as its index.
    /// </summary>
    void Country()
    {
        foreach (var area in AppData.Instance.AreaDatas)
        {
            for (int i = 0; i < AppData.Instance.AreaDatas[area.Key].Count; i++)
            {
                int Width = Screen.width;
                int Height = Screen.height;
                
                // Positions are given for a 750 x 1334 reference screen and scaled to the real
                // one, e.g. Posx 100 on a 1500-pixel-wide screen gives x = 1500 / 750 * 100 = 200.
                posx = Width / 750f * AppData.Instance.AreaDatas[area.Key][i].Posx;
                posy = Height / 1334f * AppData.Instance.AreaDatas[area.Key][i].Posy;

                popcountry = new Vector2(posx, posy);

                GameObject Country = Instantiate(CountryPrefab, popcountry, Quaternion.identity, CountryParent[area.Key - 1]);
                Country.transform.position = popcountry;

                Country.name = AppData.Instance.AreaDatas[area.Key][i].AreaId.ToString();

                Choice choiceScript = Country.GetComponent<Choice>();
                choiceScript.money = AppData.Instance.AreaDatas[area.Key][i].NeedPoint;
                choiceScript.Index = AppData.Instance.AreaDatas[area.Key][i].AreaId - 1;
                // Hidden right after spawning; the Choice's own Start runs later and shows it
                // again for areas already suppressed.
                choiceScript.flagImage.enabled = false;

                Countrys[AppData.Instance.AreaDatas[area.Key][i].AreaId - 1] = Country;

                // Records the marker under the ImageId of the first boss in the same stage whose
                // AreaId matches this entry.
                for (int j = 0; j < AppData.Instance.BossDatas[area.Key].Count; j++)
                {
                    if (AppData.Instance.AreaDatas[area.Key][i].AreaId == AppData.Instance.BossDatas[area.Key][j].AreaId)
                    {
                        BossImage[AppData.Instance.BossDatas[area.Key][j].ImageId] = Country;
                        break;
                    }
                }
            }
        }
    }

    void CountPower()
    {
        PowerDict = new Dictionary<int, int>();
        foreach (var Area in AppData.Instance.AreaDatas)
        {
            for (int i = 0; i < Area.Value.Count; i++)
            {
                if (PowerDict.ContainsKey(Area.Value[i].PowerID))
                {
                    PowerDict[Area.Value[i].PowerID]++;
                }
                else
                {
                    PowerDict.Add(Area.Value[i].PowerID, 1);
                }
            }
        }
    }

    /// <summary>
    /// Adds a new name row and count row for every land on each call, so a second call duplicates
    /// the rows. A land whose key is in PowerDict shows its area count minus the saved LandData
    /// value, e.g. 5 areas and LandData[3] = 2 show 3. Any other land shows SuppressedLandOffset
    /// plus LandData[1]. LandData must hold key 1 and every such land key, or the dictionary lookup
    /// throws.
    /// </summary>
    public void TextUpdate()
    {
        Dictionary<int, int> data = AppData.Instance.SaveData.LandData;

        foreach (var land in AppData.Instance.LandDatas)
        {
            if (!PowerDict.ContainsKey(land.Key))
            {
                GameObject text = Instantiate(LandSpaceTextPrefab, LandSpaceParent);
                GameObject countText = Instantiate(LandSpaceCountTextPrefab, LandCountSpaceParent);

                text.GetComponent<Text>().text = land.Value[0].LandName;
                countText.GetComponent<Text>().text = "" + (SuppressedLandOffset + data[1]);
            }
            else
            {
                GameObject text = Instantiate(LandSpaceTextPrefab, LandSpaceParent);
                GameObject countText = Instantiate(LandSpaceCountTextPrefab, LandCountSpaceParent);

                text.GetComponent<Text>().text = land.Value[0].LandName;
                countText.GetComponent<Text>().text = "" + (PowerDict[land.Key] - data[land.Key]);
            }
        }
    }

    /// <summary>
    /// Places each stage panel by its saved MapPos. A value of 0 anchors the panel across the
    /// parent's width (x 0 to 1). Any other value moves it one width to the right (x 1 to 2). Only
    /// stages at MapPos 0 touch the music: they pick a track when SEPlay is on and stop the BGM
    /// when it is off.
    /// </summary>
    void SetMap()
    {
        StageChange stageChange = GetComponent<StageChange>();
        Dictionary<int, int> mapPos = AppData.Instance.SaveData.MapPos;
        
        foreach(var stage in AppData.Instance.AreaDatas)
        {
            RectTransform rectTransform = stageChange.stage[stage.Key - 1];

            if(mapPos[stage.Key] == 0)
            {
                rectTransform.anchorMin = new Vector2(0, rectTransform.anchorMin.y);
                rectTransform.anchorMax = new Vector2(1, rectTransform.anchorMax.y);

                bool se = AppData.Instance.SaveData.SEPlay;

                if (se)
                {
                    // Each stage skips its own track while a higher-numbered map track is reported
                    // playing, so a lower stage never replaces a higher stage's music in whatever
                    // order the stages arrive; stage 4 always starts map4.
                    switch (stage.Key)
                    {
                        case 1:
                            if (!SoundManager.Instance.IsPlayBGM(BGM.map2) && !SoundManager.Instance.IsPlayBGM(BGM.map3) && !SoundManager.Instance.IsPlayBGM(BGM.map4))
                            {
                                SoundManager.Instance.PlayBGM(BGM.map1);
                            }                                
                            break;

                        case 2:
                            if (!SoundManager.Instance.IsPlayBGM(BGM.map3) && !SoundManager.Instance.IsPlayBGM(BGM.map4))
                            {
                                SoundManager.Instance.PlayBGM(BGM.map2);
                            }                                
                            break;

                        case 3:
                            if (!SoundManager.Instance.IsPlayBGM(BGM.map4))
                            {
                                SoundManager.Instance.PlayBGM(BGM.map3);
                            }
                            break;

                        case 4:
                            SoundManager.Instance.PlayBGM(BGM.map4);
                            break;
                    }
                }
                else
                {
                    SoundManager.Instance.StopBGM();
                }
            }
            else
            {
                rectTransform.anchorMin = new Vector2(1, rectTransform.anchorMin.y);
                rectTransform.anchorMax = new Vector2(2, rectTransform.anchorMax.y);
            }
        }
    }
    
    public void ButtonClick()
    {
        SoundManager.Instance.PlaySE(SE.ok);
    }

    /// <summary>
    /// Counts visits in the save data and shows an interstitial ad on every tenth one: a stored 9
    /// becomes 10, 10 % 10 == 0 shows the ad, and 0 is saved.
    /// </summary>
    void Interstitial()
    {
        int count = AppData.Instance.SaveData.BannerCount;
        count++;

        if (count % 10 == 0)
        {
            AdManager.ShowInterAd();
            count = 0;
        }

        AppData.Instance.SaveData.BannerCount = count;
    }
}
