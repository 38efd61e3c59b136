/*
 * Static reactive flags for sound, music, vibration, camera and light, each persisted in
 * PlayerPrefs as 1 or 0. The static constructor subscribes to each flag, which loads the stored
 * value into it and then writes each value it emits back. Camera and light exclude each other, so
 * turning one on turns the other off.
 */
using System;
using UnityEngine;
using UniRx;

/// <summary>
/// Класс отвечает за сохранение настроек
/// </summary>
public class VPreferences
{
    public static BoolReactiveProperty soundEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty musicEnabled = new BoolReactiveProperty(true);
    public static BoolReactiveProperty vibrationEnabled = new BoolReactiveProperty(true);

    static VPreferences()
    {
        soundEnabled
            .DoOnSubscribe(() =>
            {
                // A missing key gives 1, so sound starts on; of the five flags only camera
                // defaults to 0.
                soundEnabled.Value = PlayerPrefs.GetInt("SoundEnabled", 1) > 0;
            })
            .Select(b => b ? 1 : 0)
            .Subscribe(i =>
            {
                PlayerPrefs.SetInt("SoundEnabled", i);
            });

        musicEnabled
            .DoOnSubscribe(() =>
            {
                musicEnabled.Value = PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
            })
            .Select(b => b ? 1 : 0)
            .Subscribe(i =>
            {
                PlayerPrefs.SetInt("MusicEnabled", i);
            });

        vibrationEnabled
            .DoOnSubscribe(() =>
            {
                vibrationEnabled.Value = PlayerPrefs.GetInt("VibrationEnabled", 1) > 0;
            })
            .Select(b => b ? 1 : 0)
            .Subscribe(i =>
            {
                PlayerPrefs.SetInt("VibrationEnabled", i);
            });

        cameraEnabled
            .DoOnSubscribe(() =>
            {
                cameraEnabled.Value = PlayerPrefs.GetInt("CameraEnabled", 0) > 0;
            })
            .Select(b => b ? 1 : 0)
            .Subscribe(i =>
            {
                PlayerPrefs.SetInt("CameraEnabled", i);
                // Turns light off when camera is on and leaves it unchanged when camera is off.
                lightEnabled.Value = lightEnabled.Value & !cameraEnabled.Value;
            });

        lightEnabled
        .DoOnSubscribe(() =>
        {
            lightEnabled.Value = PlayerPrefs.GetInt("LightEnabled", 1) > 0;
        })
        .Select(b => b ? 1 : 0)
        .Subscribe(i =>
        {
            PlayerPrefs.SetInt("LightEnabled", i);
            // The mirror rule: with light true, camera becomes camera & false, which is false.
            cameraEnabled.Value = cameraEnabled.Value & !lightEnabled.Value;
        });
    }

    /// <summary>
    /// These initializers run before the static constructor body even though they stand below it,
    /// because static field initializers always precede that body.
    /// </summary>
    public static BoolReactiveProperty cameraEnabled = new BoolReactiveProperty(false);
    public static BoolReactiveProperty lightEnabled = new BoolReactiveProperty(true);
}
