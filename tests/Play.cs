/*
 * Sets up an isolated run for each game test. The constructor fixes the locale, turns off real
 * time, points PlayerPrefs at a new temporary file and resets the ad result before Restart loads
 * the menu. Commands then drive play, engine output collects in printed, and Dispose returns
 * output to the console and deletes the file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: a fresh engine, empty PlayerPrefs, the example's scenes with the menu loaded, the
/// player's commands, and what the engine printed.
/// </summary>
public abstract class Play : IDisposable
{
    protected readonly List<string> printed = new List<string>();

    protected Play()
    {
        // Application.systemLanguage reads LC_ALL first, so titles come out in English whatever
        // the machine's locale.
        Environment.SetEnvironmentVariable("LC_ALL", "en_US.UTF-8");
        Engine.realTime = false;
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        Ads.AdmobController.rewardResult = Ads.ShowResult.Finished;
        Restart();
    }

    /// <summary>Quits and starts the game again; PlayerPrefs stay.</summary>
    protected void Restart()
    {
        Engine.Reset();
        Engine.output = printed.Add;
        ((IList)typeof(VSound).GetField("clips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        VButton.listObject.Clear();
        Screen.dpi = 420;
        Scenes.Register();
        Engine.Load(0);
        Engine.Frame();
    }

    public void Dispose()
    {
        Engine.Reset();
        Engine.output = Console.WriteLine;
        File.Delete(PlayerPrefs.path);
    }

    protected void Run(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    /// <summary>From the menu into level n, through the chooser.</summary>
    protected void StartLevel(int n)
    {
        // Levels 1 to n are unlocked first so that choosing n is possible.
        for (int i = 1; i <= n; i++) Setting.Inst.ds.levelDataList[i].isLock = false;
        Setting.Inst.OnLockAllItem();
        Run("tap play", "wait 1", "tap choose " + n, "wait 1");
    }

    protected static GameObject Obj(string name) { return GameObject.Find(name); }
    protected static T Get<T>(string name) { return Obj(name).GetComponent<T>(); }
    protected static string Title() { return Get<Text>("title").text; }
    protected int Count(string line) { return printed.Count(x => x == line); }
    protected static DataSave Saved() { return (DataSave)PlayerPrefsSerializer.Load("data"); }
}
