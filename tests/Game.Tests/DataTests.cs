using System.Linq;
using Util.Sounds;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void TablesLoadWithTheirCountsAndSaveDataDefaultsHold()
    {
        StartGame();
        AppData data = AppData.Instance;
        data.LoadStoryData();
        data.LoadAreaData();
        data.LoadLandInfoData();
        data.LoadBossData();
        data.LoadItemData();
        data.LoadListData();

        Assert.Equal(new[] { 13, 13, 13, 14 }, data.AreaDatas.Values.Select(a => a.Count));
        Assert.Equal(Enumerable.Range(1, 53), data.AreaDatas.Values.SelectMany(a => a).Select(a => a.AreaId));
        Assert.Equal(5, data.BossDatas.Values.Sum(b => b.Count));
        Assert.Equal(10, data.LandDatas.Count);
        Assert.Equal(new[] { 99, 99, 99 }, data.ItemDatas.Values.Select(i => i.Count));
        Assert.Equal(Enumerable.Range(0, 55), data.StoryDatas.Keys);
        Assert.Equal("商人「りんご, パン, 水。なんでもそろうよ!」", data.StoryDatas[17][0].story);
        Assert.Contains("<color=#ff0000>魔王</color>", data.StoryDatas[0][0].story);
        Assert.NotNull(data.StoryDatas[0][0].Sprite);

        foreach (BGM bgm in System.Enum.GetValues(typeof(BGM))) Assert.True(SoundManager.Instance.IsContainsBGM(bgm));
        foreach (SE se in System.Enum.GetValues(typeof(SE))) SoundManager.Instance.PlaySE(se);

        SaveData save = data.SaveData;
        Assert.All(save.IsPop, Assert.True);
        Assert.All(save.ItemLevel.Values, level => Assert.Equal(1, level));
        Assert.Equal(new[] { 0, 1, 1, 1 }, save.MapPos.Values);
        Assert.Equal(new[] { 1 }, save.CharaRelease.Where(p => p.Value).Select(p => p.Key));
        Assert.Equal(new[] { 0 }, save.ArchiveRelease.Where(p => p.Value).Select(p => p.Key));
        Assert.Equal(100, save.Moneykey);
        AssertNoException();
    }
}
