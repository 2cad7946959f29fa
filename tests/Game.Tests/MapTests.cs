using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;
using Xunit;

public class MapTests : GameTest
{
    [Fact]
    public void FirstVisitShowsTheTutorialAndEveryTenthVisitAnInterstitial()
    {
        StartGame();
        // A BannerCount of 9 makes this the tenth visit. The interstitial shows and the count
        // returns to 0.
        Save.BannerCount = 9;
        // With a 600 s interval, the next tenth visit in this test must not show a second
        // interstitial.
        AdGenerationBannerManager.Instance.InterstitialBanner[0].IntervalSeconds = 600;
        Load("map");

        Assert.NotNull(Engine.Find("Tutorial"));
        Assert.Equal(1, Save.FirstPlay);
        Assert.Contains("[ad] ADGInterstitial1 shown", Engine.Log);
        Assert.Equal(0, Save.BannerCount);
        Engine.Run(1.1f);
        Click("TUTORIAL_OK");
        RunUntil(() => Engine.Find("Tutorial") == null);

        Load("map");
        Assert.Null(Engine.Find("Tutorial"));
        // A visit with no interstitial only counts up.
        Assert.Equal(1, Save.BannerCount);

        Save.BannerCount = 9;
        Load("map");
        Assert.Single(Engine.Log, line => line == "[ad] ADGInterstitial1 shown");
        AssertNoException();
    }

    [Fact]
    public void TakingAnAreaPaysFlagsFreesAndOpensItsStory()
    {
        StartGame();
        Load("map");
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map1));

        Click("2");
        Assert.Equal("風見の丘", TextOf("AreaName"));
        // 100 SP - 62 = 38 SP.
        Assert.Equal("-62 SP", TextOf("Price"));
        Click("SUPPRESS");
        Click("YES");

        Assert.Equal("38 SP", TextOf("SP"));
        Assert.Equal(38, Save.Moneykey);
        Assert.True(Engine.Find("2").transform.Find("Flag").GetComponent<Image>().enabled);
        Assert.False(Find<Toggle>("2").interactable);
        Assert.False(Find<Button>("SUPPRESS").interactable);
        // Area "2" is stage 1, index 1. Area n maps to index n - 1, as with area 12 and index 11
        // below.
        Assert.True(Save.SaveSuppression[1][1]);
        Assert.True(Save.CharaRelease[2]);
        Assert.True(Save.ArchiveRelease[2]);
        Assert.Equal(1, Save.LandData[1]);
        Assert.Equal("第2話 風見の丘", TextOf("EventName"));

        GameObject map = Engine.Find("Map");
        ReadToEnd();
        RunUntil(() => Engine.Find("StoryPopUp")?.transform.localScale.x == 1f);
        Click("POPUP_OK");
        Assert.Contains("[sound] play flag", Engine.Log);
        // After the story the map is rebuilt, so the test waits for a new Map object before
        // reading the land counts.
        RunUntil(() => Engine.Find("Map") != map);
        Engine.Frame();
        Engine.Frame();
        Assert.Equal("1", TextOf("LandCount(Clone)"));
        Assert.Equal("2", TextOf("LandCount(Clone)", 2));
        Assert.False(Find<Toggle>("2").interactable);
        AssertNoException();
    }

    [Fact]
    public void TooLittleSpShowsTheErrorAndPaysNothing()
    {
        StartGame();
        Load("map");

        // Area 12 costs more than the starting 100 SP.
        Click("12");
        Click("SUPPRESS");
        Click("YES");

        Assert.NotNull(Engine.Find("Error"));
        Assert.Null(Engine.Find("Story"));
        Assert.Equal("100 SP", TextOf("SP"));
        Assert.False(Save.SaveSuppression[1][11]);
        Click("ERROR_OK");
        Assert.Null(Engine.Find("Error"));
        AssertNoException();
    }

    [Fact]
    public void ABossShowsOnlyAfterItsStageAndOpensTheNextStage()
    {
        StartGame();
        // Areas 1–11 are marked taken and written back through the setter, leaving only area 12
        // open.
        Dictionary<int, bool[]> taken = Save.SaveSuppression;
        for (int i = 0; i < 11; i++) taken[1][i] = true;
        Save.SaveSuppression = taken;
        Save.Moneykey = 100000;
        Load("map");
        // Boss area 13 stays hidden until area 12 is taken.
        Assert.Null(Engine.Find("13"));

        Click("12");
        Click("SUPPRESS");
        Click("YES");
        Assert.NotNull(Engine.Find("13"));
        Assert.Null(Engine.Find("26"));
        Assert.Null(Engine.Find("NEXT1"));

        Click("13");
        Click("SUPPRESS");
        Click("YES");
        Assert.NotNull(Engine.Find("BACK2"));
        Click("NEXT1");
        // NEXT1 is disabled for the 0.7 s slide to stage 2.
        Assert.False(Find<Button>("NEXT1").interactable);
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map2));
        // MapPos[2] is 0 while stage 2 is in view and 1 after going back. A reload restores that
        // view and its BGM.
        Assert.Equal(0, Save.MapPos[2]);
        Engine.Run(0.7f);
        Assert.True(Find<Button>("NEXT1").interactable);
        Assert.Equal(0f, ((RectTransform)Engine.Find("Stage2").transform).anchorMin.x);

        Load("map");
        Assert.Equal(0f, ((RectTransform)Engine.Find("Stage2").transform).anchorMin.x);
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map2));
        Click("BACK2");
        Engine.Run(0.7f);
        Assert.Equal(1f, ((RectTransform)Engine.Find("Stage2").transform).anchorMin.x);
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map1));
        Assert.Equal(1, Save.MapPos[2]);
        AssertNoException();
    }
}
