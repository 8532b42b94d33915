/*
 * Boots a World and checks the first screens through the screen dump and the save. A fresh save
 * lands on the mode panel with its texts, guide overlays and a single granted shield. On the main
 * menu, the rotator turns between panels before a difficulty button starts the story.
 */
using UnityEngine;
using Xunit;
using static World;

/// <summary>Boot and menu, the main menu panel.</summary>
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
        Assert.True(Shown("Canvas/StageUI/Mode/guide1mask"));
        Assert.True(Shown("Canvas/StageUI/Mode/zhuazi"));
        // Single rather than Contains: the grant's log line must appear exactly once during boot,
        // which is the "once" the test name checks.
        Assert.Single(w.Log, l => l.Contains("Enhancemeny Once"));

        GameSaveData save = w.Save;
        // Boot clears the fresh-save flag. The shield is the only enhancement listed, and it sits
        // at level 1 in the dictionary keyed by the enum's int value.
        Assert.False(save.IsFirstEnterGame);
        EnhancementSave shield = Assert.Single(save.EnhancementsList);
        Assert.Equal("ShieldEnhancement", shield.EnhancementType);
        Assert.Equal(1, save.EnhancementLevelDict[(int)EnhancementSettingConfig.EEnhancementType.Shield]);
    }

    [Fact]
    public void MainMenuTurnsToTheModePanelAndStartsAStory()
    {
        World w = new World();
        Transform rotator = w.Find<Transform>("Canvas/MainMenuUI/rotator");
        w.Do("click Canvas/MainMenuUI/rotator/mainPanel/btnContent/newGameBtn");
        w.Do("wait 1");
        // newGameBtn turns the rotator to -90 about x and backBtn returns it to identity. Each
        // one-second wait lets the turn finish before the check.
        Assert.True(rotator.localRotation == Quaternion.Euler(-90, 0, 0));
        w.Do("click Canvas/MainMenuUI/rotator/modePanel/btnContent/backBtn");
        w.Do("wait 1");
        Assert.True(rotator.localRotation == Quaternion.identity);

        w.Do("click Canvas/MainMenuUI/rotator/modePanel/btnContent/easyBtn");
        // In the same click, easyBtn sets GameDifficulty to 2, hides the main menu and shows the
        // stage's Score panel instead of Mode.
        Assert.Equal(2, Singleton<Difficulty>.Instance.GameDifficulty);
        Assert.False(w.Find<MainMenuUI>("Canvas/MainMenuUI").gameObject.activeSelf);
        Assert.True(Shown("Canvas/StageUI/Score"));
        Assert.False(Shown("Canvas/StageUI/Mode"));
    }
}
