using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;
using Xunit;

public class FeverTests : GameTest
{
    [Fact]
    public void TheMovieStartsTwelveSecondsOfFastPopsThenTheCountdownAgain()
    {
        StartGame();
        Load("map");
        Assert.StartsWith("09:5", TextOf("FeverTime"));
        Assert.False(Find<Button>("FEVER").interactable);
        Load("others");

        Click("DEBUG_FEVER");
        Engine.Frame();
        Assert.True(Find<Button>("FEVER").interactable);
        Assert.Null(Engine.Click("FEVER"));
        Assert.Contains("[ad] reward movie played", Engine.Log);
        Assert.False(SoundManager.Instance.IsPlayBgm);
        Engine.Frame();
        Assert.NotNull(Engine.Find("Fever2"));
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map1));

        Click("FEVER_OK");
        Assert.Contains("[sound] play fever", Engine.Log);
        Assert.Null(Engine.Find("Fever2"));
        RunUntil(() => Engine.ActiveScene.name == "harvest");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(0.075f, AppearScript.Instance.appearNextTime);
        Assert.Matches("^フィーバー中\nあと1[0-2]$", TextOf("FeverText"));
        Assert.False(Find<Button>("FEVER").interactable);

        Transform items = Engine.Find("Items").transform;
        foreach (Transform item in items.Cast<Transform>().Take(5).ToList()) Engine.Touch(item.gameObject);
        Assert.Equal(5, AppData.Instance.SaveData.IsPop.Count(p => !p));
        RunUntil(() => AppData.Instance.SaveData.IsPop.All(p => p), 1.5f);

        RunUntil(() => AppearScript.Instance.appearNextTime == 15f, 13f);
        Engine.Frame();
        Assert.False(Find<Text>("FeverText").enabled);
        Assert.Null(AppData.Instance.SaveData.FeverStartTime);
        Assert.StartsWith("09:4", TextOf("FeverTime"));
        Assert.False(Find<Button>("FEVER").interactable);
        AssertNoException();
    }
}
