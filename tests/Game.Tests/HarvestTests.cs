using System.Linq;
using UnityEngine;
using Xunit;

public class HarvestTests : GameTest
{
    private static int Items { get { return Engine.Find("Items").transform.childCount; } }

    /// <summary>
    /// ItemLevel is 1-based and ItemDatas is 0-based, so level 1 pays ItemDatas[item][0].
    /// </summary>
    private static int Getpt(int item) { return AppData.Instance.ItemDatas[item][Save.ItemLevel[item] - 1].Getpt; }

    [Fact]
    public void ATouchPaysAndFreesItsSpotUntilTheNextPop()
    {
        StartGame();
        Load("harvest");
        Assert.Equal(20, Items);
        Assert.Equal("レベル1", TextOf("Level1"));

        GameObject item = Engine.Find("Items").transform.GetChild(0).gameObject;
        int kind = item.GetComponent<Touch>().ItemNumber;
        int spot = item.GetComponent<Touch>().popTouch.index;
        // A touch returns null. The payment is checked against the 100 SP a new game starts with.
        Assert.Null(Engine.Touch(item));
        Assert.Contains("[sound] play item", Engine.Log);
        Assert.Equal(100 + Getpt(kind), Save.Moneykey);
        Assert.False(Save.IsPop[spot]);
        // A second touch on the same item pays nothing. The spot is already freed and the item is
        // still fading out.
        Engine.Touch(item);
        Assert.Equal(100 + Getpt(kind), Save.Moneykey);
        // The touched item leaves the scene within 2 s, dropping from 20 to 19.
        RunUntil(() => Items == 19, 2f);

        // The next pop is brought forward so it lands inside the 3 s wait and refills the one free
        // spot.
        AppearScript.Instance.appearNextTime = 1f;
        RunUntil(() => Items == 20, 3f);
        Assert.All(Save.IsPop, Assert.True);
        AssertNoException();
    }

    [Fact]
    public void TimeAwayBringsPopsForTheSpotsLeftFree()
    {
        StartGame();
        Load("harvest");
        for (int i = 0; i < 3; i++) Engine.Touch(Engine.Find("Items").transform.GetChild(i).gameObject);
        Assert.Equal(3, Save.IsPop.Count(p => !p));
        // Three spots are free and 31 s pass away from the game. Two of them are filled on the
        // next load, so one stays free.
        Save.PopLastTime = System.DateTime.Now.AddSeconds(-31);
        Engine.Quit();

        Engine.Reset();
        StartGame();
        Load("harvest");
        Assert.Equal(1, Save.IsPop.Count(p => !p));
        Assert.Equal(19, Items);

        AppearScript.Instance.appearNextTime = 1f;
        Engine.Touch(Engine.Find("Items").transform.GetChild(0).gameObject);
        // The 2.5 s of real time slept while paused still counts. Both free spots are filled
        // within 0.2 s of resuming.
        Engine.Pause(true);
        System.Threading.Thread.Sleep(2500);
        Engine.Pause(false);
        Engine.Run(0.2f);
        Assert.Equal(0, Save.IsPop.Count(p => !p));
        AssertNoException();
    }

    [Fact]
    public void LevelUpPaysSavesAndRaisesWhatATouchPays()
    {
        StartGame();
        Save.Moneykey = 1000;
        Load("harvest");

        Click("ITEM1");
        Assert.Equal("-50SP", TextOf("Cost"));
        Assert.Equal("レベル1", TextOf("NowLevel"));
        Assert.Equal("レベル2", TextOf("NextLevel"));
        Click("LEVELUP1");
        Engine.Frame();
        Assert.Equal(950, Save.Moneykey);
        Assert.Equal(2, Save.ItemLevel[1]);
        Assert.Equal("レベル2", TextOf("Level1"));

        Engine.Frame();
        // The item is picked by its ItemNumber, not by its child position.
        GameObject item = Engine.Find("Items").transform.Cast<Transform>().First(t => t.GetComponent<Touch>().ItemNumber == 1).gameObject;
        Engine.Touch(item);
        // Level 2 pays from index 1.
        Assert.Equal(950 + AppData.Instance.ItemDatas[1][1].Getpt, Save.Moneykey);
        AssertNoException();
    }

    [Fact]
    public void TooLittleSpOrTheTopLevelShowsItsPopupAndChangesNothing()
    {
        StartGame();
        Load("harvest");

        // The starting 100 SP is not enough to raise item 3, so nothing is spent or changed.
        Click("ITEM3");
        Click("LEVELUP3");
        Assert.NotNull(Engine.Find("LevelError"));
        Assert.Equal(100, Save.Moneykey);
        Assert.Equal(1, Save.ItemLevel[3]);

        // 99 is treated as the top level. The level dialog never opens for it.
        Save.ItemLevel[2] = 99;
        Click("ITEM2");
        Assert.NotNull(Engine.Find("MaxError"));
        Assert.Null(Engine.Find("LevelDialog2"));
        AssertNoException();
    }
}
