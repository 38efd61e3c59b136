/*
 * Plays whole gameplay scenarios through the helpers of Play. Each test starts a level or taps
 * through the menus, then advances the game with scripted steps such as holding a direction,
 * touching an object or waiting a number of seconds. It then checks scene objects, the printed log
 * of sounds and titles, and the saved progress. Steps run in order, and later assertions read
 * state that earlier steps left behind.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Play
{
    [Fact]
    public void TheChosenLevelStartsWithTheHeroSpawningAndItsObjectsAnimating()
    {
        StartLevel(1);
        // Only the chosen level is active: with three levels and index 1, the pattern is false,
        // true, false.
        Assert.Equal(new[] { false, true, false }, GameMode.Inst.levelList.Select(x => x.gameObject.activeSelf));
        Assert.Same(GameMode.Inst.levelList[1], GameMode.Inst.currentLevel);
        Assert.True(Obj("eyes").GetComponent<Image>().enabled);
        var spawn = Object.FindObjectOfType<HeroObject>().startAnimationImageList;
        // Both spawn images are expected hidden again by the time StartLevel returns, so the
        // hero's start sequence has already played.
        Assert.False(spawn[0].gameObject.activeSelf || spawn[1].gameObject.activeSelf);
        // Angles and a scale away from their rest values show that the enemy, wing and portal idle
        // animations are already running.
        Assert.NotEqual(0, Obj("enemy").transform.GetChild(0).localEulerAngles.z);
        Assert.NotEqual(0, Obj("wingR").transform.localEulerAngles.z);
        Assert.NotEqual(0, Obj("ring0").transform.localEulerAngles.z);
        Assert.NotEqual(Vector3.one, Obj("ring").transform.localScale);
        // The level clock has run for a little under a second by the time play begins.
        Assert.InRange(GameMode.Inst.time, 0.8f, 1);
    }

    [Fact]
    public void HoldingLeftOrRightTurnsTheLevelAndHidesTheHint()
    {
        StartLevel(0);
        var level = Obj("level0").transform;
        // A short hold to the left leaves z between 1 and 90 degrees. The later, longer hold to
        // the right wraps past zero, so a small negative turn reads as 270 to 359.
        Run("hold left 0.2");
        Assert.InRange(level.localEulerAngles.z, 1, 90);
        Assert.NotNull(Obj("tutorial"));
        Run("hold right 0.5", "wait 1");
        Assert.InRange(level.localEulerAngles.z, 270, 359);
        // The tutorial hint is still there after the first hold and is gone only after the later
        // hold and wait.
        Assert.Null(Obj("tutorial"));
    }

    [Fact]
    public void CollectingEveryFairyOpensThePortal()
    {
        StartLevel(0);
        Run("touch fairy1");
        // Collecting one of the two fairies plays the pickup sound, shows the fairy's second child
        // and leaves needCollect at 1 with the portal still closed.
        Assert.Equal("sound: fx_pickup", printed.Last());
        Assert.True(Obj("fairy1").transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(1, GameMode.Inst.currentLevel.needCollect.Value);
        Assert.False(GameMode.Inst.currentLevel.portal.isOpen.Value);
        Run("touch fairy2", "wait 2");
        Assert.Contains("sound: fx_portal", printed);
        // Once both fairies are in, the portal opens: the first ring shows the open sprite at full
        // scale and ring3 is fully opaque.
        Assert.Equal("portal_a1", Get<Image>("ring0").sprite.name);
        Assert.Equal(Vector3.one, Obj("ring0").transform.localScale);
        Assert.Equal(1, Get<Image>("ring3").color.a);
    }

    [Fact]
    public void EnteringTheOpenPortalWinsKeepsTheTimeAndOpensTheNextLevel()
    {
        StartLevel(0);
        // Touching the portal before it opens leaves the game running.
        Run("touch portal");
        Assert.True(GameMode.Inst.isPlay.Value);
        Run("touch fairy1", "touch fairy2", "touch portal", "wait 2");
        Assert.Equal("LEVEL COMPLETED!", Title());
        Assert.Contains("sound: ui_win", printed);
        // On a win the hero is reparented under the portal.
        Assert.Same(Obj("portal").transform, Obj("hero").transform.parent);
        var saved = Saved();
        // The saved time is this run's play time, and winning level 0 unlocks level 1.
        Assert.InRange(saved.levelDataList[0].time, 0.5f, 1.2f);
        Assert.False(saved.levelDataList[1].isLock);
    }

    [Fact]
    public void AnEnemyOrAFallKillsTheHero()
    {
        StartLevel(0);
        Run("touch enemy", "wait 1");
        Assert.Contains("sound: fx_hit", printed);
        Assert.Equal("FAILED!", Title());
        Assert.Contains("sound: ui_fail", printed);

        Run("tap menu", "wait 1");
        StartLevel(0);
        // Moving the hero 600 units down counts as a fall and fails the level like an enemy does.
        Run("move hero 0 -600", "wait 1");
        Assert.Equal("FAILED!", Title());
    }

    [Fact]
    public void PauseFreezesTheGameAndCloseResumesIt()
    {
        StartLevel(0);
        Run("tap pause");
        Assert.Equal("PAUSE", Title());
        // Pause sets timeScale to 0, so the later hold neither advances the level clock nor turns
        // the level.
        Assert.Equal(0, Time.timeScale);
        float time = GameMode.Inst.time;
        Run("hold left 0.5");
        Assert.Equal(time, GameMode.Inst.time);
        Assert.Equal(0, Obj("level0").transform.localEulerAngles.z);
        Run("tap close_pause");
        Assert.Null(Obj("pause_panel"));
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameMode.Inst.isPlay.Value);
    }

    [Fact]
    public void MenuLoadsTheMenuAndNextStartsTheNextLevelOrAsksForAnAd()
    {
        // Level 1's data is unlocked while its choose1 item lock stays set, so Next asks for an ad
        // first.
        Setting.Inst.ds.levelDataList[1].isLock = false;
        Run("tap play", "wait 1", "tap choose 0", "wait 1", "tap pause", "tap next");
        Assert.Equal("Open next level for viewing ads?", Get<Text>("message").text);
        Run("tap yes");
        // After the ad, the item lock and the level lock are both saved as open, and the next
        // button loses its lock image.
        Assert.False(Setting.Inst.GetSaveLockValue("choose1"));
        Assert.False(Saved().levelDataList[1].isLock);
        Assert.NotNull(Get<Image>("next_image"));
        Assert.Null(Obj("lock_next"));
        Run("tap next", "wait 1");
        Assert.True(Obj("level1").activeInHierarchy);

        Run("tap pause", "tap menu", "wait 1");
        Assert.NotNull(Obj("Game"));
    }

    [Fact]
    public void LandingSoundsWithTheImpulseAndTheEyesChangeNearAnEnemy()
    {
        StartLevel(0);
        // A landing with impulse 5 plays one of ground1 to ground6, and for this impulse the test
        // expects a volume of 0.5.
        Run("touch ground 5");
        string sound = printed.Last();
        Assert.Matches("sound: ground[1-6]", sound);
        // Substring(7) strips the "sound: " prefix to get the clip name for the lookup.
        Assert.Equal(0.5f, VSound.FindVAudioSource(sound.Substring(7)).source.volume);

        Run("wait 5");
        // Away from the enemy the eyes show sprite 0 or 1. After moving 100 units right, toward
        // it, they show 2 or 3.
        Assert.Matches("eyes[01]", Get<Image>("eyes").sprite.name);
        Run("move hero 100 0", "wait 5");
        Assert.Matches("eyes[23]", Get<Image>("eyes").sprite.name);
    }
}
