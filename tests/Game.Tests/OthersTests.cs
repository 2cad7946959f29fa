using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Util.Sounds;
using Xunit;

public class OthersTests : GameTest
{
    private static void Purchase(bool paid)
    {
        StartGame();
        Load("map");
        Load("others");
        // The next purchase succeeds only when paid. Otherwise it comes back cancelled.
        if (paid) UnityPurchasing.PayNextPurchase();
        Assert.Null(Engine.Click("UNLOCK_ALL"));
        Assert.NotNull(Engine.Find("ChargeBack"));
        // The overlay stays up until the purchase result arrives within 0.2 s.
        Engine.Run(0.2f);
    }

    [Fact]
    public void AnUnpaidPurchaseHidesTheOverlayAndFreesNothing()
    {
        Purchase(false);
        Assert.Null(Engine.Find("ChargeBack"));
        Assert.Contains("ERROR: 課金キャンセル", Engine.Log);
        // At the start only one character is freed.
        Assert.Equal(1, Save.CharaRelease.Count(p => p.Value));
        Assert.False(Save.IsCharge);
        Assert.True(Find<Button>("UNLOCK_ALL").interactable);
        AssertNoException();
    }

    [Fact]
    public void APaidPurchaseFreesEverythingAndDisablesTheButton()
    {
        Purchase(true);
        Assert.NotNull(Engine.Find("Bought"));
        Assert.All(Save.SaveSuppression.Values.SelectMany(a => a), Assert.True);
        Assert.All(Save.CharaRelease.Values, Assert.True);
        Assert.All(Save.ArchiveRelease.Values, Assert.True);
        Assert.Equal(53, Save.LandData[1]);
        Assert.Equal(25, Save.LandData[10]);
        Assert.False(Find<Button>("UNLOCK_ALL").interactable);
        // The bought flag is kept in PlayerPrefs, so the button stays disabled after a reload.
        Assert.Equal(1, PlayerPrefs.GetInt("IsCharge"));

        Load("others");
        Assert.False(Find<Button>("UNLOCK_ALL").interactable);
        AssertNoException();
    }

    [Fact]
    public void TheBgmSwitchPausesResumesAndIsSaved()
    {
        StartGame();
        Load("map");
        Load("others");
        Assert.Equal("BGM:ON", TextOf("BGMLabel"));
        Click("BGM");
        Assert.Equal("BGM:OFF", TextOf("BGMLabel"));
        Assert.False(SoundManager.Instance.IsPlayBgm);
        // Switching BGM off stores 0 under the "SEPlay" key. The setting holds across scenes.
        Assert.Equal(0, PlayerPrefs.GetInt("SEPlay"));

        Load("map");
        Assert.False(SoundManager.Instance.IsPlayBgm);
        Load("others");
        Assert.Equal("BGM:OFF", TextOf("BGMLabel"));
        Click("BGM");
        Assert.Equal("BGM:ON", TextOf("BGMLabel"));
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map1));
        AssertNoException();
    }

    [Fact]
    public void DeletingAllDataBringsBackAFirstPlay()
    {
        StartGame();
        Load("map");
        Click("2");
        Click("SUPPRESS");
        Click("YES");
        Load("others");

        Click("DELETE");
        // Deleting all data hides the bottom banner and stops the BGM before going to the title.
        Assert.False(ADGBottom.IsShown);
        Assert.False(SoundManager.Instance.IsPlayBgm);
        Click("TITLE");
        Engine.Frame();
        Assert.Null(Engine.Find("Menu"));
        Click("START");
        // After the delete, FirstPlay is reset, so START shows the opening again. SP is back to
        // 100 and only one character is freed.
        Assert.NotNull(Engine.Find("Opening"));
        Assert.Equal(100, Save.Moneykey);
        Assert.False(Save.SaveSuppression[1][1]);
        Assert.Equal(1, Save.CharaRelease.Count(p => p.Value));
        AssertNoException();
    }

    [Fact]
    public void DebugButtonsAddSpAndFreeAreasCharactersArchivesAndLevels()
    {
        StartGame();
        Load("map");
        Load("others");
        Click("DEBUG_SP");
        // From 100 SP one press gives 999999999. Two more presses reach exactly 1000000000.
        Assert.Equal(999999999, Save.Moneykey);
        Click("DEBUG_SP");
        Click("DEBUG_SP");
        Assert.Equal(1000000000, Save.Moneykey);

        Click("DEBUG_FREE");
        // Four stages of 13 areas are all taken, and archives 0–52 are freed.
        Assert.Equal(new[] { 13, 13, 13, 13 }, Save.SaveSuppression.Values.Select(a => a.Count(t => t)));
        Assert.All(Save.CharaRelease.Values, Assert.True);
        Assert.Equal(Enumerable.Range(0, 53), Save.ArchiveRelease.Where(p => p.Value).Select(p => p.Key));

        Click("DEBUG_LV99");
        Assert.All(Save.ItemLevel.Values, level => Assert.Equal(99, level));
        Load("harvest");
        Assert.Equal("レベル99", TextOf("Level3"));
        // Level 99 is the top level, so the item shows the max popup instead of a dialog.
        Click("ITEM3");
        Assert.NotNull(Engine.Find("MaxError"));
        AssertNoException();
    }
}
