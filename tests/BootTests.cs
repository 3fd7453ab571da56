using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BootTests
{
    [Fact]
    public void ModeSettingAwakeSavesAFreshBattleData()
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        var battle = new BattleData();
        battle.Init();
        battle.currentRound = 3;
        SaveManager.BattleData = battle;

        var holder = new GameObject("ModeSetting");
        holder.SetActive(false);
        var mode = holder.AddComponent<ModeSetting>();
        typeof(ModeSetting).GetField("bgmVolume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(mode, 0.25f);
        holder.SetActive(true);

        Assert.Equal(1, SaveManager.BattleData.currentRound);
        Assert.Equal(500, SaveManager.BattleData.characters[1].hp);
        Assert.Equal(0.25f, SaveManager.BgmVolume);
        Assert.Equal(1, SaveManager.Played);
    }
}
