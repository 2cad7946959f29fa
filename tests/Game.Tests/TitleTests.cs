using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void FirstStartReadsTheOpeningAndGoesToTheMap()
    {
        StartGame();
        Click("START");
        // The opening needs a moment to start before its page is read.
        Engine.Run(0.2f);

        Assert.Equal("1 / 4", TextOf("Page"));
        Assert.Equal("序章 旅立ち", TextOf("EventName"));
        Assert.False(Find<Button>("BACK").interactable);
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.op));

        // The first NEXT completes the typing and the second turns the page.
        Click("NEXT");
        Click("NEXT");
        Assert.Equal("2 / 4", TextOf("Page"));
        Assert.True(Find<Image>("LeftFace").enabled);
        Click("BACK");
        Assert.Equal("1 / 4", TextOf("Page"));
        Assert.False(Find<Button>("BACK").interactable);
        // On page 1 BACK is disabled. Clicking it anyway leaves the page unchanged.
        Engine.Click("BACK");
        Assert.Equal("1 / 4", TextOf("Page"));

        ReadToEnd();
        Assert.Equal("はじめる", TextOf("LastText"));
        RunUntil(() => Engine.ActiveScene.name == "map");
        Engine.Frame();
        Assert.False(SoundManager.Instance.IsPlayBGM(BGM.op));
        // FirstPlay is set only after the opening has been read.
        Assert.Equal(1, AppData.Instance.SaveData.FirstPlay);
        AssertNoException();
    }

    [Fact]
    public void LaterStartsGoStraightToTheMap()
    {
        StartGame();
        // With FirstPlay at 1 the opening is skipped.
        AppData.Instance.SaveData.FirstPlay = 1;
        Click("START");
        Assert.Null(Engine.Find("Opening"));
        RunUntil(() => Engine.ActiveScene.name == "map");
        AssertNoException();
    }

    [Fact]
    public void TakingTheLastAreaEndsTheGameAndReturnsToTitle()
    {
        StartGame();
        Load("others");
        // Max SP and all areas freed leave area 53, the last one, open and affordable.
        Click("DEBUG_SP");
        Click("DEBUG_FREE");
        Load("map");

        Click("53");
        Click("SUPPRESS");
        Click("YES");
        ReadToEnd();
        RunUntil(() => Engine.Find("POPUP_OK") != null && Engine.Find("StoryPopUp").transform.localScale.x == 1f);
        Click("POPUP_OK");
        RunUntil(() => Engine.Find("Ending") != null);
        Engine.Frame();

        Assert.Equal("1 / 3", TextOf("Page"));
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.ed));
        // The bottom banner is hidden during the ending, which has its own next and last buttons.
        Assert.False(ADGBottom.IsShown);
        ReadToEnd("ED_NEXT", "ED_LAST");
        Assert.Equal("おわり", TextOf("LastText"));
        RunUntil(() => Engine.ActiveScene.name == "title", 8f);
        Engine.Frame();
        // Back on the title, the menu controller and its menu are gone.
        Assert.Null(MenuController.Instance);
        Assert.Null(Engine.Find("Menu"));
        AssertNoException();
    }
}
