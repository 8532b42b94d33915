using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>J1 boot and menu, J17 the main menu panel, and the save kept across boots (J18).</summary>
public class BootTests
{
    [Fact]
    public void FreshSaveShowsTheModeScreenAndGrantsTheShieldOnce()
    {
        World w = new World();
        string screen = w.Screen();
        Assert.Contains("text Canvas/StageUI/Mode/btnContent/storyBtn/text = \"New Journey\"", screen);
        Assert.Contains("text Canvas/StageUI/Mode/btnContent/survivalBtn/text = \"New Journey\"", screen);
        Assert.Contains("text Canvas/StageUI/Mode/highest/score = \"0\"", screen);
        Assert.Contains("text Canvas/StageUI/Mode/money/text = \"600\"", screen);
        Assert.True(w.Find<Transform>("Canvas/StageUI/Mode/guide1mask").gameObject.activeInHierarchy);
        Assert.True(w.Find<Transform>("Canvas/StageUI/Mode/zhuazi").gameObject.activeInHierarchy);
        Assert.Single(w.Log, l => l.Contains("Enhancemeny Once"));

        GameSaveData save = w.Save;
        Assert.False(save.IsFirstEnterGame);
        EnhancementSave shield = Assert.Single(save.EnhancementsList);
        Assert.Equal("ShieldEnhancement", shield.EnhancementType);
        Assert.Equal(1, save.EnhancementLevelDict[(int)EnhancementSettingConfig.EEnhancementType.Shield]);
    }

    [Fact]
    public void SecondBootContinuesFromTheSaveFile()
    {
        World first = new World();
        Assert.True(File.Exists(Path.Combine(first.SaveDir, "TestPlayer020.es3")));

        World second = new World(first.SaveDir);
        Assert.DoesNotContain(second.Log, l => l.Contains("Enhancemeny Once"));
        Assert.Contains("text Canvas/StageUI/Mode/money/text = \"600\"", second.Screen());
        Assert.Equal("ShieldEnhancement", Assert.Single(second.Save.EnhancementsList).EnhancementType);
    }

    [Fact]
    public void MainMenuTurnsToTheModePanelAndStartsAStory()
    {
        World w = new World();
        Transform rotator = w.Find<Transform>("Canvas/MainMenuUI/rotator");
        w.Do("click Canvas/MainMenuUI/rotator/mainPanel/btnContent/newGameBtn");
        w.Do("wait 1");
        Assert.True(rotator.localRotation == Quaternion.Euler(-90, 0, 0));
        w.Do("click Canvas/MainMenuUI/rotator/modePanel/btnContent/backBtn");
        w.Do("wait 1");
        Assert.True(rotator.localRotation == Quaternion.identity);

        w.Do("click Canvas/MainMenuUI/rotator/modePanel/btnContent/easyBtn");
        Assert.Equal(2, Singleton<Difficulty>.Instance.GameDifficulty);
        Assert.False(w.Find<MainMenuUI>("Canvas/MainMenuUI").gameObject.activeSelf);
        Assert.True(w.Find<Transform>("Canvas/StageUI/Score").gameObject.activeSelf);
        Assert.False(w.Find<Transform>("Canvas/StageUI/Mode").gameObject.activeSelf);
    }
}
