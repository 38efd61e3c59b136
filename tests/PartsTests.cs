/*
 * Tests single components directly rather than through full scenarios: the ads popup, the toast,
 * the VSound pool, saved preferences, VButton states, state animators, language strings, saved
 * progress, account and sprite lookup, the drag threshold and the reset of world objects. Most
 * tests call static entry points or set reactive values and read the result at once. Run is used
 * only where a tween or timer has to elapse. Subscriptions are added to the popup or object, so
 * they end with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests : Play
{
    [Fact]
    public void TheAdsPopupConfirmsAPurchaseAtOnceAndAnAdOnceItHasFinished()
    {
        int ok = 0;
        // A plain purchase of 100 coins pauses time, and yes confirms at once, with no ad, then
        // restores timeScale to 1.
        VAdsPopup.Init(2, 0, 100, 0);
        // The subscription is tied to disPopup, so it is made again for the second popup below.
        VAdsPopup.eventOk.Subscribe(_ => ok++).AddTo(VAdsPopup.disPopup);
        Assert.Equal("Buy the selected item for <b>100</b> coins?", Get<Text>("message").text);
        Assert.Equal(0, Time.timeScale);
        Run("tap yes");
        Assert.Equal(1, ok);
        Assert.DoesNotContain(printed, x => x.StartsWith("ads: rewarded"));
        Assert.Null(Obj("ads_popup"));
        Assert.Equal(1, Time.timeScale);

        VAdsPopup.Init(1, 50, 100, 10);
        VAdsPopup.eventOk.Subscribe(_ => ok++).AddTo(VAdsPopup.disPopup);
        // With 10 coins against a price of 100, the message shows 100 − 10 = 90 missing and offers
        // 50 from an ad. eventOk fires after the ad is logged as Finished.
        Assert.Equal("Not enough <b>90</b> coins.\nView ads and get <b>50</b> coins?", Get<Text>("message").text);
        Run("tap yes");
        Assert.Contains("ads: rewarded video, Finished", printed);
        Assert.Equal(2, ok);
    }

    [Fact]
    public void AToastFadesInStaysAndFadesOutAndANewerMessageRestartsTheWait()
    {
        // The toast is fully shown within 0.8 seconds. The second message, at 0.8 s, restarts the
        // wait, so at 1.4 s it is still fully shown. By 2.4 s it has faded out.
        VToast.showEvent.OnNext("one");
        Run("wait 0.8");
        Assert.Equal(1, Get<CanvasGroup>("toast").alpha);
        VToast.showEvent.OnNext("two");
        Run("wait 0.6");
        Assert.Equal("two", Get<Text>("toast_text").text);
        Assert.Equal(1, Get<CanvasGroup>("toast").alpha);
        Run("wait 1");
        Assert.Equal(0, Get<CanvasGroup>("toast").alpha);
    }

    [Fact]
    public void VSoundPlaysReusesStopsPausesAndFades()
    {
        // A repeated Play returns the same source. With false, false, a source that is still
        // playing is not handed out again, so a second one is made. Once the first has finished,
        // it is reused.
        var first = VSound.Play("click");
        Assert.Same(first, VSound.Play("click"));
        var second = VSound.Play("click", false, false);
        Assert.NotSame(first, second);
        Assert.Same(first, VSound.FindVAudioSource("click"));
        Run("wait 1");
        Assert.False(VSound.IsPlaying("click"));
        Assert.Same(first, VSound.Play("click", false, false));

        VSound.Play("new/fx_hit", true);
        Run("wait 1");
        // A looping sound still plays after a second. Pause and Stop both make IsPlaying false.
        Assert.True(VSound.IsPlaying("new/fx_hit"));
        VSound.Pause("new/fx_hit");
        Assert.False(VSound.IsPlaying("new/fx_hit"));
        VSound.Play("new/fx_hit");
        VSound.Stop("new/fx_hit");
        Assert.False(VSound.IsPlaying("new/fx_hit"));
        VSound.VolumeFade("new/fx_hit", 1, 1, 0.2f);
        Run("wait 1.1");
        // After the fade, the volume ends at 0.2 within three decimals.
        Assert.Equal(0.2f, VSound.FindVAudioSource("new/fx_hit").source.volume, 3);
    }

    [Fact]
    public void SettingsPersistAndCameraAndLightExcludeEachOther()
    {
        try
        {
            // Each preference is written to PlayerPrefs as 0 or 1, and turning camera or light on
            // turns the other off and saves that.
            VPreferences.soundEnabled.Value = false;
            Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled"));
            VPreferences.cameraEnabled.Value = true;
            Assert.False(VPreferences.lightEnabled.Value);
            Assert.Equal(0, PlayerPrefs.GetInt("LightEnabled"));
            VPreferences.lightEnabled.Value = true;
            Assert.False(VPreferences.cameraEnabled.Value);
            Assert.Equal(0, PlayerPrefs.GetInt("CameraEnabled"));
        }
        finally
        {
            // Sound is turned back on in finally, so a failed assertion cannot leave it off for
            // later tests.
            VPreferences.soundEnabled.Value = true;
        }
    }

    [Fact]
    public void AVButtonShowsASpriteAndPlaysASoundPerStateAndIsFoundByName()
    {
        // The object stays inactive while the button's fields are filled, so they are in place
        // when it is activated.
        var go = new GameObject("toggle");
        go.SetActive(false);
        var image = go.AddComponent<Image>();
        var btn = go.AddComponent<VButton>();
        btn.nameObject = "toggle";
        btn.id = 2;
        btn.isAutoChangeState = true;
        btn.sprites = new List<Sprite> { new Sprite { name = "s0" }, new Sprite { name = "s1" }, new Sprite { name = "s2" } };
        // Each tap plays the sound of the state being left and shows the sprite of the new one.
        // From state 0, "back" plays and s1 shows; from state 1, "-" plays nothing and s2 shows;
        // from state 2, "" falls back to click and s0 shows.
        btn.soundNames = new List<string> { "back", "-", "" };
        go.SetActive(true);
        int clicks = 0;
        VButton.onClick.Subscribe(_ => clicks++).AddTo(go);

        Run("tap toggle 2");
        Assert.Equal("sound: back", printed.Last());
        Assert.Equal("s1", image.sprite.name);
        int lines = printed.Count;
        Run("tap toggle 2");
        Assert.Equal(lines, printed.Count);
        Assert.Equal("s2", image.sprite.name);
        Run("tap toggle 2");
        Assert.Equal("sound: click", printed.Last());
        Assert.Equal("s0", image.sprite.name);
        // In this setup, the taps on the toggle do not reach the shared onClick stream.
        Assert.Equal(0, clicks);

        Assert.Same(btn, VButton.GetButton("toggle", 2));
        // Looking up the name without id 2 finds nothing and prints an error.
        Assert.Null(VButton.GetButton("toggle"));
        Assert.StartsWith("error:", printed.Last());
    }

    [Fact]
    public void StateAnimatorsBlendTwoStatesAndAreSetOrTweenedByName()
    {
        var panel = Obj("setting_panel").transform;
        panel.GetComponent<VStateAnimator>().stateValue.Value = 0.25f;
        // A value of 0.25 blends state 0 at y -1500 with state 1 at 0: -1500 + 0.25 × 1500 =
        // -1125.
        Assert.Equal(new Vector3(0, -1125, 0), panel.localPosition);
        VUIAnimator.SetState("setting", 1);
        Run("wait 0.5");
        Assert.Equal(Vector3.zero, panel.localPosition);
        VUIAnimator.SetDefault("setting");
        // SetState reaches state 1 within half a second, while SetDefault puts the panel back at
        // -1500 immediately.
        Assert.Equal(-1500, panel.localPosition.y);

        var prefab = new GameObject("prefab").AddComponent<VStateAnimator>();
        prefab.nameObj = "setting";
        Engine.Asset(prefab.gameObject);
        Engine.Load(0);
        // After scene 0 is loaded again, with another animator of the same name registered as an
        // asset, FindAnimator still returns the panel's animator.
        Assert.Same(Get<VStateAnimator>("setting_panel"), VStateAnimator.FindAnimator("setting"));
    }

    [Fact]
    public void TextsFollowTheSystemLanguage()
    {
        Assert.Equal("Failed to load the video. Check internet connection", LanguageController.GetString("unity_failed"));
        Environment.SetEnvironmentVariable("LC_ALL", "ru_RU.UTF-8");
        Restart();
        // After LC_ALL is switched to Russian and the game restarts, the title and the strings
        // come out in Russian. An unknown key comes back unchanged.
        Assert.Equal("Собери\nвсех фей", Title());
        Assert.Equal("Да", LanguageController.GetString("yes"));
        Assert.Equal("nope", LanguageController.GetString("nope"));
        StartLevel(0);
        Run("tap pause");
        Assert.Equal("ПАУЗА", Title());
    }

    [Fact]
    public void ProgressSurvivesARestartAndItemsUnlockOneOrAll()
    {
        Setting.Inst.COIN.Value = 120;
        Setting.Inst.ds.levelDataList[2].time = 33;
        Setting.Inst.OnLockSaveItem("choose2");
        Setting.Inst.OnLockSaveItem("nope");
        Restart();
        Assert.Equal(120, Setting.Inst.COIN.Value);
        Assert.Equal(33, Setting.Inst.ds.levelDataList[2].time);
        Assert.False(Setting.Inst.GetSaveLockValue("choose2"));
        Assert.True(Setting.Inst.GetSaveLockValue("choose1"));
        // An unknown item name adds no entry, so the list still holds two items after the restart.
        Assert.Equal(2, Setting.Inst.ds.itemLockList.Count);
        Assert.Equal(100, Setting.Inst.GetCostValue("choose", 2));
        Assert.Equal(0, Setting.Inst.GetCostValue("nope"));
        // Asking the cost of an unknown item gives 0 and prints a warning.
        Assert.StartsWith("warning:", printed.Last());
        Setting.Inst.OnLockAllItem();
        Assert.DoesNotContain(Saved().itemLockList, x => x.isLock);
    }

    [Fact]
    public void AccountsFallBackToTheFirstAndMissingSpritesAreReported()
    {
        Scenes.ab.accountName = "Other";
        // An unknown account name falls back to the first account and logs an error.
        Assert.Same(Scenes.ab.accounts[0], Scenes.ab.GetAccounts());
        Assert.StartsWith("error:", printed.Last());
        Assert.Equal("star3", Scenes.db.GetSprite("star", 3).name);
        Assert.Null(Scenes.db.GetSprite("moon", 0));
        // An unknown sprite group gives null and names the group in the error. An index past the
        // group's last sprite gives null with the index in bold.
        Assert.Contains("moon", printed.Last());
        Assert.Null(Scenes.db.GetSprite("star", 4));
        Assert.Contains("<b>4</b>", printed.Last());
    }

    [Fact]
    public void TheDragThresholdFollowsTheScreenDpi()
    {
        // The scene's EventSystem is expected at 12 rather than its default of 10.
        Assert.Equal(12, Get<EventSystem>("EventSystem").pixelDragThreshold);
    }

    [Fact]
    public void WorldObjectsResetToTheirStartPoseAndEnemiesCanBeKept()
    {
        StartLevel(0);
        Run("touch fairy1");
        var fairy = Get<CollectObject>("fairy1");
        fairy.mainRect.localPosition = Vector3.zero;
        // ResetObject shows the image and sets isActive at once. The position moves back to the
        // start pose of (-200, 100) within 1.1 seconds, and the fairy can be collected again.
        fairy.ResetObject();
        Assert.True(fairy.image.gameObject.activeSelf);
        Assert.True(fairy.isActive.Value);
        Run("wait 1.1");
        Assert.Equal(new Vector3(-200, 100, 0), fairy.mainRect.localPosition);
        Run("touch fairy1");
        Assert.False(fairy.isActive.Value);

        var enemy = Get<EnemyObject>("enemy");
        enemy.isNotDestroy = true;
        // With isNotDestroy set, DestroyObject leaves the enemy in the scene. Once it is cleared,
        // the enemy is removed.
        enemy.DestroyObject();
        Run("wait 0.1");
        Assert.NotNull(Obj("enemy"));
        enemy.isNotDestroy = false;
        enemy.DestroyObject();
        Run("wait 0.1");
        Assert.Null(Obj("enemy"));
    }
}
