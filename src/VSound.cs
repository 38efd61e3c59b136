/*
 * Keeps a static registry of sound entries, each wrapping its own GameObject that carries an
 * AudioSource and a VSound. Play reuses a registered entry with the same clip name or asks
 * AddSound to load the clip from Resources under "sound/" and register a new entry. Each VSound's
 * Start ties its entry's mute state to the sound or music preference and keeps the object across
 * scene loads. Stop, Pause, VolumeFade and FindVAudioSource look entries up by clip name, and
 * DestroyAllSounds removes entries flagged destroy together with their objects.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using UniRx;

public class VSound : MonoBehaviour
{
    public static string RESOURCES_SOUND_PATH = "sound";
    public static string TAP_CLIP_NAME = "click";

    public int ID;

    private static List<VAudioSource> clips = new List<VAudioSource>();

    public static void Click()
    {
        Play(TAP_CLIP_NAME);
    }

    private static VAudioSource AddSound(string clipName, bool destroy)
    {
        AudioClip clip = Resources.Load<AudioClip>(RESOURCES_SOUND_PATH + "/" + clipName);
        GameObject goSound = new GameObject();
        AudioSource source = goSound.AddComponent<AudioSource>();
        VSound vSound = goSound.AddComponent<VSound>();
        source.clip = clip;
        source.playOnAwake = false;
        // If the resource is missing, clip is null: the object takes the clip name and the entry is
        // still added, so DestroyAllSounds can remove it.
        goSound.name = clip != null ? clip.name : clipName;
        // Picks the smallest id in 1..Count that no entry uses. With ids {0, 1, 2} and then 0
        // removed, Count is 2 and both 1 and 2 are taken, so ID stays 0. The first entry gets 0
        // because the loop runs zero times.
        for (int i = 1; i <= clips.Count; i++)
        {
            if (clips.Any(x => { return x.id == i; }))
            {
                continue;
            }
            else
            {
                vSound.ID = i; 
                break;
            }
        }
        // Entries are created with isMusic false, so soundEnabled mutes them; a caller marks music
        // (as Game does) before Start subscribes, and musicEnabled then mutes that entry.
        VAudioSource vAudioSource = new VAudioSource(clipName, clip, source, destroy, vSound.ID, false);
        clips.Add(vAudioSource);
        return vAudioSource;
    }

    void Start()
    {
        VPreferences.soundEnabled.Subscribe(b =>
        {
            // Each component finds its own entry by the ID shared with AddSound.
            VAudioSource vAudioSource = clips.FirstOrDefault(x => x.id == ID && !x.isMusic); 
            if (vAudioSource != null) {
                vAudioSource.source.mute = !b;
            }
        }).AddTo(this);

        VPreferences.musicEnabled.Subscribe(b =>
        {
            VAudioSource vAudioSource = clips.FirstOrDefault(x => x.id == ID && x.isMusic);
            if (vAudioSource != null)
            {
                vAudioSource.source.mute = !b;
            }
        }).AddTo(this);

        // Sound objects survive scene loads; DestroyAllSounds removes them explicitly.
        DontDestroyOnLoad(gameObject);
    }

    public static VAudioSource Play(string clipName, bool isLoop = false, bool isUnique = true, bool destroy = true)
    {
        // With isUnique true the first entry of that name is restarted even while playing; with
        // false only an idle entry is reused, otherwise a new one is made so sounds overlap.
        VAudioSource vAudioSource = clips.FirstOrDefault(x => x.clipName == clipName && (!x.source.isPlaying || isUnique));
        if (vAudioSource != null)
        {
            vAudioSource.source.Play();
            // A reused entry returns here, before the loop flag below, so it keeps its earlier
            // loop setting.
            return vAudioSource;
        }
        else
        {
            vAudioSource = AddSound(clipName, destroy);
        }

        // The |= only ever turns looping on; it never turns it off.
        vAudioSource.source.loop |= isLoop;
        vAudioSource.source.Play();
        return vAudioSource;
    }

    public static bool IsPlaying(string clipName)
    {
        return clips.Any(x => x.clipName == clipName && x.source.isPlaying);
    }

    public static void Stop(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            List<VAudioSource> vAudioSources = clips.FindAll(x => x.clipName == clipName);
            foreach (VAudioSource vAudioSource in vAudioSources)
            {
                vAudioSource.source.Stop();
            }
        }
        else
        {
            // Only the first entry with that name is stopped, which need not be the one that is
            // playing.
            VAudioSource vAudioSource = clips.FirstOrDefault(x => x.clipName == clipName);
            if (vAudioSource != null)
            {
                vAudioSource.source.Stop();
            }
        }
    }

    public static void VolumeFade(string clipName, float time, float start, float end)
    {
        VAudioSource clip = clips.FirstOrDefault(x => x.clipName == clipName);
        if (clip != null)
        {
            // Drives the first matching entry's volume from start to end linearly over time
            // seconds.
            DOVirtual.Float(start, end, time, x => {
                clip.source.volume = x;
            }).SetEase(Ease.Linear);
        }
    }

    public static void Pause(string clipName, bool isAll = true)
    {
        if (isAll)
        {
            List<VAudioSource> vAudioSources = clips.FindAll(x => x.clipName == clipName);
            foreach (VAudioSource vAudioSource in vAudioSources)
            {
                vAudioSource.source.Pause();
            }
        }
        else
        {
            VAudioSource vAudioSource = clips.FirstOrDefault(x => x.clipName == clipName);
            if (vAudioSource != null)
            {
                vAudioSource.source.Pause();
            }
        }
    }
    public static void StopAllSounds()
    {
        foreach (VAudioSource vAudioSource in clips)
        {
            // The tap clip is skipped, so clicks keep playing.
            if (vAudioSource.clipName != TAP_CLIP_NAME && vAudioSource != null && vAudioSource.source != null)
            {
                vAudioSource.source.Stop();
            }
        }
    }

    public static void DestroyAllSounds()
    {
        // FindAll works on a copy, so entries can be removed from clips during the loop.
        List<VAudioSource> vAudioSources = clips.FindAll(x => x.destroy);
        for (int i = 0; i < vAudioSources.Count; i++)
        {
            clips.Remove(vAudioSources[i]);
            if (vAudioSources[i] != null && vAudioSources[i].source != null)
            {
                Destroy(vAudioSources[i].source.gameObject);
            }
        }
    }


    /// <summary>
    /// Находит сфорсированный AudioSource по названию аудиоклипа
    /// </summary>
    public static VAudioSource FindVAudioSource(string clipName)
    {
        return clips.FirstOrDefault(x => x.clipName == clipName);
    }

    public class VAudioSource
    {
        public int id;
        public string clipName;
        public AudioClip clip;
        public AudioSource source;
        public bool destroy;
        public bool isMusic;

        public VAudioSource(string clipName, AudioClip clip, AudioSource source, bool destroy, int id, bool isMusic)
        {
            this.clipName = clipName;
            this.clip = clip;
            this.source = source;
            this.destroy = destroy;
            this.id = id;
            this.isMusic = isMusic;
        }
    }
}
