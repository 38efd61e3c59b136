/*
 * Checks the start screen, the level chooser, the ad and coin popups, the settings panel and back
 * and Escape handling. Each test taps named buttons, waits out the fades and then reads scene
 * objects, the saved data and the printed log. Several tests change Setting.Inst.ds before the
 * first tap so that the chooser shows the changed data. Restart is used to show what survives a
 * fresh start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void StartShowsTheStartScreenMakesTheFirstSaveAndKeepsTheMusic()
    {
        Assert.True(Obj("start").activeInHierarchy);
        Assert.Null(Obj("choose"));
        var saved = Saved();
        // The first save locks levels 1 and 2 but not level 0, and it locks the items choose1 and
        // choose2.
        Assert.Equal(new[] { false, true, true }, saved.levelDataList.Select(x => x.isLock));
        Assert.Equal(new[] { "choose1", "choose2" }, saved.itemLockList.Where(x => x.isLock).Select(x => x.nameObjId));
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);

        StartLevel(0);
        Run("tap pause", "tap menu", "wait 1");
        Assert.NotNull(Obj("Game"));
        // Going to the menu and back does not restart the music: play_music is printed only once
        // and is still playing.
        Assert.Equal(1, Count("sound: play_music"));
        Assert.True(VSound.IsPlaying("new/play_music"));
    }

    [Fact]
    public void PlayFadesToTheChooserOrLoadsTheGameWithIsNotChoose()
    {
        Run("tap play", "wait 1");
        Assert.Null(Obj("start"));
        // The chooser's canvas group has fully faded in after one second.
        Assert.Equal(1, Get<CanvasGroup>("choose").alpha);

        Run("tap back_choose", "wait 1");
        // With isNotChoose set, Play skips the chooser and GameMode exists within 0.1 seconds.
        Get<Game>("Game").isNotChoose = true;
        Run("tap play", "wait 0.1");
        Assert.NotNull(Obj("GameMode"));
    }

    [Fact]
    public void TheChooserShowsOpenLevelsWithStarsAndLockedOnesWithoutANumber()
    {
        // A best time of 40 earns two stars. RulesTests traces the other limits.
        Setting.Inst.ds.levelDataList[0].time = 40;
        Run("tap play", "wait 1");
        Assert.Equal("1", Get<Text>("number").text);
        Assert.Equal("star2", Get<Image>("stars").sprite.name);
        var level1 = Obj("level1");
        // A locked level shows no number text and does not catch raycasts, so it cannot be tapped
        // through the image.
        Assert.Null(level1.GetComponentInChildren<Text>());
        Assert.False(level1.GetComponent<Image>().raycastTarget);

        // Tapping locked level 1 opens neither the ad popup nor the game.
        Run("tap choose 1", "wait 1");
        Assert.Null(Obj("ads_popup"));
        Assert.Null(Obj("GameMode"));
    }

    [Fact]
    public void TheArrowsMoveOnePageStopAtTheEndsAndThePageSurvivesARestart()
    {
        Run("tap play", "wait 1", "tap page_right", "wait 1");
        // One page is 720 units. At the last page the right arrow is disabled, and a further tap
        // leaves the position at -720.
        Assert.Equal(-720, Obj("levels").transform.localPosition.x);
        Assert.False(Get<Button>("page_right").interactable);
        Run("tap page_right", "wait 1");
        Assert.Equal(-720, Obj("levels").transform.localPosition.x);

        // The chooser page is kept across a Restart, and two left taps return it to 0 with the
        // left arrow disabled.
        Restart();
        Run("tap play", "wait 1");
        Assert.Equal(-720, Obj("levels").transform.localPosition.x);
        Run("tap page_left", "wait 1", "tap page_left", "wait 1");
        Assert.Equal(0, Obj("levels").transform.localPosition.x);
        Assert.False(Get<Button>("page_left").interactable);
    }

    [Fact]
    public void ChoosingAnOpenLevelStoresItAndLoadsTheGameOrShowsTheThirdScreen()
    {
        Setting.Inst.ds.levelDataList[1].isLock = false;
        // OnLockSaveItem clears choose1's item lock, so choosing level 1 loads the game straight
        // away and stores index 1 in Scenes.gb.choose.
        Setting.Inst.OnLockSaveItem("choose1");
        Run("tap play", "wait 1", "tap choose 1", "wait 1");
        Assert.Equal(1, Scenes.gb.choose);
        Assert.True(Obj("level1").activeInHierarchy);
        Assert.Null(Obj("level0"));

        Restart();
        // With isGameScene false, choosing a level shows play_screen instead of creating GameMode.
        Get<Game>("Game").isGameScene = false;
        Run("tap play", "wait 1", "tap choose 0", "wait 1");
        Assert.NotNull(Obj("play_screen"));
        Assert.Null(Obj("GameMode"));
    }

    [Fact]
    public void AnAdLockedLevelOpensAfterTheAd()
    {
        Setting.Inst.ds.levelDataList[1].isLock = false;
        Run("tap play", "wait 1", "tap choose 1");
        Assert.Equal("Open next level for viewing ads?", Get<Text>("message").text);
        Run("tap yes");
        // The rewarded ad is logged as Finished before the popup closes and the choose1 lock is
        // saved as open.
        Assert.Contains("ads: rewarded video, Finished", printed);
        Assert.Null(Obj("ads_popup"));
        Assert.False(Saved().itemLockList.Single(x => x.nameObjId == "choose1").isLock);
        Assert.Null(Obj("lock"));
    }

    [Fact]
    public void CoinsForAnAdAreAddedAndSaved()
    {
        Run("tap coins");
        // The coins button offers 50 coins for an ad, and after yes the coins are both in COIN and
        // in the save.
        Assert.Equal("View ads and get <b>50</b> coins?", Get<Text>("message").text);
        Run("tap yes");
        Assert.Equal(50, Setting.Inst.COIN.Value);
        Assert.Equal(50, Saved().coin);
    }

    [Fact]
    public void MoreGamesAndPolicyOpenTheirAddresses()
    {
        Run("tap more", "tap policy");
        Assert.Contains("analytics: more_games", printed);
        // More games also logs an analytics event. Both buttons open their addresses, which the
        // printed log records.
        Assert.Contains("open url: market://search?q=pub:LanreNor", printed);
        Assert.Contains("open url: https://example.com/privacy-policy", printed);
    }

    [Fact]
    public void TheSettingButtonOpensAndClosesThePanelAndTheChooserClosesIt()
    {
        var panel = Obj("setting_panel").transform;
        Run("tap setting", "wait 1");
        // The panel sits at 0 when open and at y -1500 when closed. Opening plays click and
        // closing plays back.
        Assert.Equal(Vector3.zero, panel.localPosition);
        Assert.Equal("sound: click", printed.Last());
        Run("tap setting", "wait 1");
        Assert.Equal(-1500, panel.localPosition.y);
        Assert.Equal("sound: back", printed.Last());

        Run("tap setting", "wait 1", "tap play", "wait 1");
        // Opening the chooser while the panel is open closes it and clears isSetting.
        Assert.False(Get<Game>("Game").isSetting.Value);
        Assert.Equal(-1500, panel.localPosition.y);
    }

    [Fact]
    public void BackAndEscapeReturnToTheStartScreenAndEscapeThereQuits()
    {
        Run("tap play", "wait 1", "tap back_choose", "wait 1");
        Assert.NotNull(Obj("start"));
        Get<Game>("Game").isGameScene = false;
        // After choosing, play_screen is up and the chooser is gone. One more Escape goes back to
        // the start screen without quitting.
        Run("tap play", "wait 1", "tap choose 0", "key Escape", "wait 1");
        Assert.NotNull(Obj("play_screen"));
        Assert.Null(Obj("choose"));
        Run("key Escape", "wait 1");
        Assert.NotNull(Obj("start"));
        Assert.DoesNotContain("application: quit", printed);

        // Escape with the coin popup open only closes it and restores timeScale to 1. Escape on
        // the bare start screen quits.
        Run("tap coins", "key Escape");
        Assert.Null(Obj("ads_popup"));
        Assert.Equal(1, Time.timeScale);
        Run("key Escape");
        Assert.Contains("application: quit", printed);
    }

    [Fact]
    public void HoldingTheCheatButtonFiveSecondsOpensEveryItem()
    {
        // A 4 second hold followed by a wait leaves the items locked. After a Restart, a 5.5
        // second hold unlocks all of them.
        Run("hold cheatBtn 4", "wait 1.5");
        Assert.Contains(Saved().itemLockList, x => x.isLock);
        Restart();
        Run("hold cheatBtn 5.5");
        Assert.DoesNotContain(Saved().itemLockList, x => x.isLock);
    }
}
