using System;
using UnityEngine;
using Util;
using Util.Sounds;
using Xunit;

public class ContinueTests : GameTest
{
    [Fact]
    public void ASecondStartContinuesTheSave()
    {
        StartGame();
        Save.Moneykey = 5000;
        Load("map");
        Click("2");
        Click("SUPPRESS");
        Click("YES");
        Click("TUTORIAL_OK");
        Load("harvest");
        Click("ITEM1");
        Click("LEVELUP1");
        Engine.Frame();
        Engine.Frame();
        Engine.Touch(Engine.Find("Items").transform.GetChild(0).gameObject);
        int sp = Save.Moneykey;
        Load("others");
        Click("BGM");
        var map = Save.MapPos;
        map[2] = 0;
        Save.MapPos = map;
        Engine.Quit();

        Engine.Reset();
        StartGame();
        Click("START");
        Assert.Null(Engine.Find("Opening"));
        RunUntil(() => Engine.ActiveScene.name == "map");
        Engine.Frame();
        Engine.Frame();
        Assert.Equal(sp + " SP", TextOf("SP"));
        Assert.False(Find<UnityEngine.UI.Toggle>("2").interactable);
        Assert.True(Save.CharaRelease[2]);
        Assert.True(Save.ArchiveRelease[2]);
        Assert.Equal(2, Save.ItemLevel[1]);
        Assert.Equal(1, Save.LandData[1]);
        Assert.False(Save.SEPlay);
        Assert.False(SoundManager.Instance.IsPlayBgm);
        Assert.Null(Engine.Find("Tutorial"));
        Assert.Equal(0f, ((RectTransform)Engine.Find("Stage2").transform).anchorMin.x);
        Assert.Equal(1f, ((RectTransform)Engine.Find("Stage3").transform).anchorMin.x);
        AssertNoException();
    }

    [Fact]
    public void ASaveFromFewerAreasAndItemsLoadsTheNewOnesAsNew()
    {
        PlayerPrefs.SetString("SaveSuppression", "01");
        PlayerPrefs.SetString("ItemLevel", "0502");
        PlayerPrefs.Save();
        StartGame();
        Load("map");
        Assert.True(Save.SaveSuppression[1][1]);
        Assert.False(Save.SaveSuppression[4][13]);
        Load("harvest");
        Assert.Equal("レベル2", TextOf("Level2"));
        Assert.Equal("レベル1", TextOf("Level3"));
        AssertNoException();
    }

    [Fact]
    public void SumplePingPongsItsTargetsPositionRotationAndScale()
    {
        var target = new GameObject("target");
        new GameObject("sample").AddComponent<Sumple>().target = target;

        bool reached = false, back = false;
        DateTime end = DateTime.Now.AddSeconds(2.5);
        while (DateTime.Now < end && !back)
        {
            Engine.Run(0.01f);
            Transform t = target.transform;
            if (t.position == new Vector3(100, 100, 0) && t.localEulerAngles.z == 90f && t.localScale == new Vector3(3, 3, 1))
                reached = true;
            else if (reached && t.position == Vector3.zero && t.localEulerAngles.z == 0f && t.localScale == Vector3.one)
                back = true;
        }
        Assert.True(reached);
        Assert.True(back);
        Assert.Equal(3, iTween.Count(target));
    }

    [Fact]
    public void StringUtilSnakeCasesAndCountsCharacters()
    {
        Assert.Equal("item_level", "ItemLevel".ConvertToLowerCaseAndUnderscores());
        Assert.Equal("pop_last_time2", "PopLastTime2".ConvertToLowerCaseAndUnderscores());
        Assert.Equal(4, "\"a\",\"b\"".CountChar('"'));
        Assert.Equal(0, "abc".CountChar(','));
    }
}
