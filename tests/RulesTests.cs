/*
 * Checks game rules at their edges: star limits, buying a locked item or earning coins for it, a
 * failed ad, the close button after a failure, the last level, counting each fairy and each death
 * once, state animator ranges, and the stop, destroy and mute rules of the sound helpers. Each
 * test sets Setting.Inst data or engine state first, then acts through Run or direct calls and
 * reads the outcome.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RulesTests : Play
{
    [Fact]
    public void StarsCountTheLimitsPassedAndNoTimeShowsNone()
    {
        var times = new[] { -1f, 70, 50, 40, 25 };
        // Select is lazy, so the taps for each time run in order while Assert.Equal enumerates the
        // results.
        var stars = times.Select(t =>
        {
            Setting.Inst.ds.levelDataList[0].time = t;
            Run("tap play", "wait 1");
            string sprite = Get<Image>("stars").sprite.name;
            Run("tap back_choose", "wait 1");
            return sprite;
        });
        // A time of -1 means no time is recorded and shows star0. Times of 70, 50, 40 and 25 earn
        // 0, 1, 2 and 3 stars.
        Assert.Equal(new[] { "star0", "star0", "star1", "star2", "star3" }, stars);
    }

    [Fact]
    public void ACoinLockedItemIsBoughtWithEnoughCoinsElseTheAdGivesCoinsAndNoChangesNothing()
    {
        Setting.Inst.ds.levelDataList[2].isLock = false;
        Setting.Inst.COIN.Value = 10;
        Run("tap play", "wait 1", "tap choose 2");
        Assert.Equal("Not enough <b>90</b> coins.\nView ads and get <b>50</b> coins?", Get<Text>("message").text);
        Run("tap yes");
        // 10 coins plus the 50 from the ad gives 60, and the item still stays locked.
        Assert.Equal(60, Saved().coin);
        Assert.True(Setting.Inst.GetSaveLockValue("choose2"));

        Run("tap choose 2", "tap no");
        // No closes the popup and changes neither coins nor the lock.
        Assert.Null(Obj("ads_popup"));
        Assert.Equal(60, Setting.Inst.COIN.Value);
        Assert.True(Setting.Inst.GetSaveLockValue("choose2"));

        Setting.Inst.COIN.Value = 150;
        Run("tap choose 2");
        Assert.Equal("Buy the selected item for <b>100</b> coins?", Get<Text>("message").text);
        Run("tap yes");
        // With 150 coins the purchase costs 100 and leaves 50. It saves the item as open and
        // removes the coin mark, so choosing loads level 2.
        Assert.Equal(50, Setting.Inst.COIN.Value);
        Assert.False(Saved().itemLockList.Single(x => x.nameObjId == "choose2").isLock);
        Assert.Null(Obj("coin"));
        Run("tap choose 2", "wait 1");
        Assert.True(Obj("level2").activeInHierarchy);
    }

    [Fact]
    public void AFailedAdShowsTheToastConfirmsNothingAndLeavesThePopupOpen()
    {
        Ads.AdmobController.rewardResult = Ads.ShowResult.Failed;
        Run("tap coins", "tap yes", "wait 0.5");
        // A failed ad shows the failure toast. The popup stays open, no coins are added and time
        // stays paused.
        Assert.Equal("Failed to load the video. Check internet connection", Get<Text>("toast_text").text);
        Assert.Equal(1, Get<CanvasGroup>("toast").alpha);
        Assert.NotNull(Obj("ads_popup"));
        Assert.Equal(0, Setting.Inst.COIN.Value);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void CloseIsIgnoredOnTheFailurePanel()
    {
        StartLevel(0);
        Run("touch enemy", "wait 1");
        Assert.Null(Obj("close_pause"));
        // The close button is hidden on the failure panel. Even a click published straight to the
        // shared stream leaves the panel up, time paused and play stopped.
        VButton.onClick.OnNext(VButton.GetButton("close_pause"));
        Assert.NotNull(Obj("pause_panel"));
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameMode.Inst.isPlay.Value);
    }

    [Fact]
    public void OnTheLastLevelNextIsHiddenAndASlowerWinKeepsTheBestTime()
    {
        Setting.Inst.ds.levelDataList[2].time = 0.5f;
        StartLevel(2);
        Run("touch fairy1", "touch fairy2", "touch portal", "wait 2");
        Assert.Equal("LEVEL COMPLETED!", Title());
        Assert.Null(Obj("next"));
        // The stored best of 0.5 is faster than this run, so it is kept. On the last level the
        // next button is gone.
        Assert.Equal(0.5f, Saved().levelDataList[2].time);
    }

    [Fact]
    public void AFairyCountsOnceAndADeadHeroDiesOnce()
    {
        StartLevel(0);
        Run("touch fairy1", "touch fairy1");
        // Touching the same fairy twice counts once, leaving needCollect at 1.
        Assert.Equal(1, GameMode.Inst.currentLevel.needCollect.Value);
        Run("touch enemy", "move hero 0 -600", "wait 1");
        // A hit followed by a fall plays the hit and fail sounds only once each.
        Assert.Equal(1, Count("sound: fx_hit"));
        Assert.Equal(1, Count("sound: ui_fail"));
    }

    [Fact]
    public void AStateAnimatorReachesItsLastStateAndIgnoresValuesOutside()
    {
        var go = new GameObject("three");
        var animator = go.AddComponent<VStateAnimator>();
        // The three states sit at y 0, 10 and 20.
        for (int i = 0; i < 3; i++) animator.stateList.Add(new VStateAnimator.State(Vector3.up * i * 10, Vector3.zero, Vector3.one));
        animator.stateValue.Value = 2;
        Assert.Equal(new Vector3(0, 20, 0), go.transform.localPosition);
        animator.stateValue.Value = 2.5f;
        animator.stateValue.Value = -1;
        // Values outside 0 to 2 are ignored, so the object stays at the last state, y 20.
        Assert.Equal(new Vector3(0, 20, 0), go.transform.localPosition);
        animator.stateValue.Value = 1.5f;
        // A value of 1.5 blends halfway from 10 to 20, giving y 15.
        Assert.Equal(new Vector3(0, 15, 0), go.transform.localPosition);
    }

    [Fact]
    public void StopAllKeepsTheTapDestroyAllKeepsTheKeptAndSettingsMute()
    {
        VSound.Play("click");
        VSound.Play("back");
        VSound.StopAllSounds();
        // StopAllSounds leaves click playing while stopping back.
        Assert.True(VSound.IsPlaying("click"));
        Assert.False(VSound.IsPlaying("back"));

        VSound.Play("new/ui_win", false, true, false);
        VSound.DestroyAllSounds();
        Assert.Null(VSound.FindVAudioSource("back"));
        // DestroyAllSounds removes back but keeps ui_win, which was played with the last argument
        // false, and the music.
        Assert.NotNull(VSound.FindVAudioSource("new/ui_win"));
        Assert.NotNull(VSound.FindVAudioSource("new/play_music"));

        Run("wait 0.1");
        try
        {
            VPreferences.soundEnabled.Value = false;
            // Turning sound off mutes effects but not the music. Only turning music off mutes the
            // music.
            Assert.True(VSound.FindVAudioSource("new/ui_win").source.mute);
            Assert.False(VSound.FindVAudioSource("new/play_music").source.mute);
            VPreferences.musicEnabled.Value = false;
            Assert.True(VSound.FindVAudioSource("new/play_music").source.mute);
        }
        finally
        {
            VPreferences.soundEnabled.Value = true;
            VPreferences.musicEnabled.Value = true;
        }
    }
}
