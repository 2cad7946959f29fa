using UnityEngine;
using UnityEngine.UI;
using Util.Sounds;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void FooterButtonsFadeToTheirScenesAndSpShowsOnMapAndHarvestOnly()
    {
        StartGame();
        Load("map");
        Assert.NotNull(Engine.Find("SP"));
        Assert.True(ADGBottom.IsShown);
        AdGenerationBannerManager.Instance.ChangeBottomPosition(0);
        // Moving the bottom banner to position 0 gives it a positive X.
        Assert.True(ADGBottom.X > 0);

        Click("MAP");
        // The button for the current scene does not start a fade.
        Assert.False(Find<Image>("MenuFade").enabled);
        Click("OTHERS");
        Assert.True(Find<Image>("MenuFade").enabled);
        // The SP display exists on map and harvest only.
        RunUntil(() => Engine.ActiveScene.name == "others");
        Assert.Null(Engine.Find("SP"));
        RunUntil(() => !Find<Image>("MenuFade").enabled);

        Click("LIST");
        RunUntil(() => Engine.ActiveScene.name == "List");
        Click("HARVEST");
        RunUntil(() => Engine.ActiveScene.name == "harvest");
        Assert.NotNull(Engine.Find("SP"));
        AssertNoException();
    }

    [Fact]
    public void TheListShowsTheCharactersFreedByTakenAreas()
    {
        StartGame();
        Load("map");
        Click("2");
        Click("SUPPRESS");
        Click("YES");
        Load("List");

        Transform content = Engine.Find("Content").transform;
        // Entry 1 is the character freed by taking area 2.
        Assert.Equal(10, content.childCount);
        Transform garudo = content.GetChild(1);
        Assert.Equal("ガルド", garudo.Find("Name").GetComponent<Text>().text);
        Assert.True(garudo.Find("faceBack").gameObject.activeSelf);
        Assert.NotNull(garudo.Find("face").GetComponent<Image>().sprite);
        Transform locked = content.GetChild(2);
        // A locked entry shows an empty name and hides its face back.
        Assert.Equal("", locked.Find("Name").GetComponent<Text>().text);
        Assert.False(locked.Find("faceBack").gameObject.activeSelf);
        AssertNoException();
    }

    [Fact]
    public void AnArchiveEntryIsReadToItsEndAndTheMenuComesBack()
    {
        StartGame();
        Load("map");
        Load("archive");
        Assert.Equal(55, Engine.Find("Content").transform.childCount);
        Assert.Equal("序章\r\n旅立ち", TextOf("Label"));

        // Entry 2 is still locked, so clicking it opens no story.
        Click("Entry(Clone)", 2);
        Assert.Null(Engine.Find("ArchiveStory"));
        Click("Entry(Clone)", 1);
        // The menu is hidden while an archive story is read. The opening BGM plays, and map1
        // returns after the end.
        Assert.Null(Engine.Find("Menu"));
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.op));
        Assert.Equal("1 / 4", TextOf("Page"));

        ReadToEnd();
        Assert.Null(Engine.Find("ArchiveStory"));
        Assert.NotNull(Engine.Find("Menu"));
        Assert.True(SoundManager.Instance.IsPlayBGM(BGM.map1));
        Engine.Run(0.3f);
        AssertNoException();
    }
}
