/*
 * Plays music, effects and UI button sounds through a pool of AudioSource components added to one
 * GameObject. A single static instance is set by Init and used by every static method, so Init
 * must run before any play, stop, release or volume call. Each play takes an idle pooled source,
 * or adds a new one, and resets it. It then scales the source's volume by the master and category
 * levels and records it in one of three active lists by kind. Stop and release methods remove
 * sources from those lists, fading with DOTween when asked, and the volume setters rewrite the
 * volume of every source still listed.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Set by the first successful Init; later Init calls leave it as it is.
    /// </summary>
    private static AudioController audioController;

    public static bool InitCheck => initCheck;
    public static Sounds Sounds => sounds;

    #region PROPERTIES

    /// <summary>
    /// Number of sources Init creates up front; GetAudioSource adds more only when every pooled
    /// source is playing.
    /// </summary>
    private const int AUDIO_SOURCES_AMOUNT = 4;

    /// <summary>
    /// audioSources is the whole pool; the three lists below hold the sources currently assigned to
    /// effects, buttons and music, and are what stop, release and volume calls act on.
    /// </summary>
    private List<AudioSource> audioSources = new List<AudioSource>();
    private List<AudioSource> activeSounds = new List<AudioSource>();
    private List<AudioSource> activeButtonSounds = new List<AudioSource>();
    private List<AudioSource> activeMusic = new List<AudioSource>();
    private GameObject targetGameObject;
    private static Sounds sounds;
    private static Music music;
    /// <summary>
    /// Volume levels are static, so they outlive the instance. Each source starts at master ×
    /// category × the per-call percentage.
    /// </summary>
    private static float volume = 1f;
    private static float backgroundVolume = 1f;
    private static float effectVolume = 1f;
    private static float buttonVolume = 1f;
    private static bool initCheck = false;

    /// <summary>
    /// All is used only to select every list when volumes are recomputed; SetSourceDefaultSettings
    /// leaves loop unchanged for it.
    /// </summary>
    public enum EAudioType
    {
        All = 0,
        Music,
        Sound,
        Button
    }

    #endregion

    #region INIT

    public void Init(AudioSettings settings, GameObject targetGameObject)
    {
        // A second controller logs and returns before touching any state, so the first one stays
        // in charge.
        if (audioController != null)
        {
            Debug.Log("[Audio Controller]: Module already exists!");
            return;
        }

        if (settings == null)
        {
            Debug.LogError("[AudioController]: Audio Settings is NULL! Please assign audio settings scriptable on Audio Controller script.");
            return;
        }
        
        this.targetGameObject = targetGameObject;
        audioController = this;

        music = settings.Music;
        sounds = settings.Sounds;

        audioSources.Clear();
        // CreateAudioSourceObject adds components to targetGameObject, which is why that field is
        // assigned before this loop.
        for (int i = 0; i < AUDIO_SOURCES_AMOUNT; i++)
        {
            audioSources.Add(CreateAudioSourceObject(false));
        }

        initCheck = true;
    }

    private AudioSource CreateAudioSourceObject(bool isCustom)
    {
        var sourceObject = targetGameObject.AddComponent<AudioSource>(); ;
        SetSourceDefaultSettings(sourceObject);
        return sourceObject;
    }

#endregion

#region CONTROLS

    public static Music Music => music;
    public static AudioController AudioControllerTemp => audioController;


    public static void ReleaseMusic()
    {
        // Each music source fades over 0.8 seconds and leaves activeMusic only when its fade
        // completes.
        for(int i = audioController.activeMusic.Count - 1; i >= 0; i--)
        {
            audioController.StopMusic(audioController.activeMusic[i], 0.8f);
        }
    }
    public static void ReleaseSounds()
    {
        // Walking backward keeps the remaining indices valid while RemoveAt shrinks the list.
        for (int i = audioController.activeSounds.Count - 1; i >= 0; i--)
        {
            // DOKill stops any fade still running on the source, so that fade's completion
            // callback won't later remove or stop it.
            audioController.activeSounds[i].DOKill();
            audioController.activeSounds[i].Stop();
            audioController.activeSounds[i].clip = null;
            audioController.activeSounds.RemoveAt(i);
        }
    }

    public static void ReleaseButtonSounds()
    {
        for(int i = audioController.activeButtonSounds.Count - 1; i >= 0; i--)
        {
            audioController.activeButtonSounds[i].Stop();
            audioController.activeButtonSounds[i].clip = null;
            audioController.activeButtonSounds.RemoveAt(i);
        }
    }

    private void StopSound(AudioSource source, float fadeTime = 0f)
    {
        // Only sources still listed as active effects are stopped; a source that is not in the
        // list is ignored.
        var sourceIndex = activeSounds.FindIndex(x => x == source);
        if (sourceIndex == -1) return;

        if (fadeTime == 0f)
        {
            activeSounds[sourceIndex].Stop();
            activeSounds[sourceIndex].clip = null;
            activeSounds.RemoveAt(sourceIndex);
        }
        else
        {
            // The fade lowers volume to zero over fadeTime. The source keeps playing until the
            // callback stops it, so GetAudioSource won't reuse it mid-fade.
            activeSounds[sourceIndex].DOFade(0f, fadeTime).OnComplete(()=>
            {
                activeSounds.Remove(source);
                source.Stop();
            });
        }
    }

    private void StopButtonSound(AudioSource source, float fadeTime = 0f)
    {
        var sourceIndex = activeButtonSounds.FindIndex(x => x == source);
        if (sourceIndex == -1) return;

        if (fadeTime == 0f)
        {
            activeButtonSounds[sourceIndex].Stop();
            activeButtonSounds[sourceIndex].clip = null;
            activeButtonSounds.RemoveAt(sourceIndex);
        }
        else
        {
            activeButtonSounds[sourceIndex].DOFade(0f, fadeTime).OnComplete(() =>
            {
                activeButtonSounds.Remove(source);
                source.Stop();
            });
        }
    }

    private void StopMusic(AudioSource source, float fadeTime = 0f)
    {
        var sourceIndex = activeMusic.FindIndex(x => x == source);
        if (sourceIndex == -1) return;

        if (fadeTime == 0f)
        {
            activeMusic[sourceIndex].Stop();
            activeMusic[sourceIndex].clip = null;
            activeMusic.RemoveAt(sourceIndex);
        }
        else
        {
            activeMusic[sourceIndex].DOFade(0f, fadeTime).OnComplete(() =>
            {
                activeMusic.Remove(source);
                source.Stop();
            });
        }
    }

    private static void AddMusic(AudioSource source)
    {
        if (!audioController.activeMusic.Contains(source))
        {
            audioController.activeMusic.Add(source);
        }
    }

    private static void AddSound(AudioSource source)
    {
        if (!audioController.activeSounds.Contains(source))
        {
            audioController.activeSounds.Add(source);
        }
    }

    private static void AddUISound(AudioSource source)
    {
        if (!audioController.activeButtonSounds.Contains(source))
        {
            audioController.activeButtonSounds.Add(source);
        }
    }

    public static void PlayMusic(AudioClip clip, float volumePercentage = 1f)
    {
        if (clip == null)
        {
            Debug.LogWarning("[AudioController]: Audio clip is null");
            return;
        }

        AudioSource audioSource = audioController.GetAudioSource();

        SetSourceDefaultSettings(audioSource, EAudioType.Music);
        
        audioSource.clip = clip;
        // SetSourceDefaultSettings has just set volume to the master level, so this multiplies in
        // the category and call levels: master 0.8, background 0.5 and percentage 1 give 0.4.
        audioSource.volume *= backgroundVolume * volumePercentage;
        audioSource.Play();

        AddMusic(audioSource);
    }

    public static void PlayButtonSound(AudioClip clip, float volumePercentage = 1f, float pitch = 1f)
    {
        if (clip == null)
        {
            Debug.LogWarning("[AudioController]: Audio clip is null");
            return;
        }

        AudioSource audioSource = audioController.GetAudioSource();

        SetSourceDefaultSettings(audioSource, EAudioType.Button);

        audioSource.clip = clip;
        audioSource.volume *= buttonVolume * volumePercentage;
        // Pitch is set after the reset, and the next reset puts it back to 1 for whichever use
        // takes this source next.
        audioSource.pitch = pitch;
        audioSource.Play();

        AddUISound(audioSource);
    }

    public static void PlaySound(AudioClip clip, float volumePercentage = 1f, float time = 0f, float pitch = 1f)
    {
        // A positive time starts a fade-out right after playback begins, so time 0.5 takes the
        // clip from its starting volume to silent over half a second, then stops it.
        var source = ReturnPlaySound(clip, volumePercentage, pitch);
        
        if (source != null && time > 0)
        {
            audioController.StopSound(source, time);
        }
    }

    /// <summary>
    /// Returns the playing source so a caller can stop or adjust it, or null when the clip is null.
    /// </summary>
    public static AudioSource ReturnPlaySound(AudioClip clip, float volumePercentage = 1f, float pitch = 1f)
    {
        if (clip == null)
        {
            Debug.LogWarning("[AudioController]: Audio clip is null");
            return null;
        }

        AudioSource audioSource = audioController.GetAudioSource();

        SetSourceDefaultSettings(audioSource);

        audioSource.clip = clip;
        audioSource.volume *= effectVolume * volumePercentage;
        audioSource.pitch = pitch;
        audioSource.Play();

        AddSound(audioSource);
        return audioSource;
    }

    public static void PlayRandomSound(AudioClip[] clips, float volumePercentage = 1f, float time = 0f, float pitch = 1f)
    {
        if (clips == null || clips.Length == 0)
        {
            Debug.LogWarning("[AudioController]: Audio clip is null");
            return;
        }

        PlaySound(GetRandomClip(clips), volumePercentage, time, pitch);
    }

    public static AudioClip GetRandomClip(AudioClip[] clips)
    {
        if (clips == null || clips.Length == 0)
        {
            Debug.LogWarning("[AudioController]: Audio clip is null");
            return null;
        }

        // Integer Random.Range excludes the upper bound, so the index runs from 0 to Length - 1.
        var randomValue = UnityEngine.Random.Range(0, clips.Length);

        return clips[randomValue];
    }

    private AudioSource GetAudioSource()
    {
        var count = audioSources.Count;

        for (int i = 0; i < count; i++)
        {
            // Playing sources, including ones still fading out, are skipped.
            if (audioSources[i].isPlaying) continue;

            // An idle source may still be listed from its last use; it is taken out of that list
            // so the caller can add it under its new kind.
            if (activeSounds.Contains(audioSources[i]))
            {
                activeSounds.Remove(audioSources[i]);
            }
            else if (activeButtonSounds.Contains(audioSources[i]))
            {
                activeButtonSounds.Remove(audioSources[i]);
            }
            else if (activeMusic.Contains(audioSources[i]))
            {
                activeMusic.Remove(audioSources[i]);
            }

            return audioSources[i];
        }

        // Every pooled source is busy, so the pool grows by one; nothing here removes pooled
        // sources after Init.
        var newSource = CreateAudioSourceObject(false);

        audioSources.Add(newSource);

        return newSource;
    }

    /// <summary>
    /// Sets each listed source to master × category, so a volumePercentage given at play time is
    /// not kept; sources in no active list are left unchanged.
    /// </summary>
    private void SetVolumeForAudioSources(EAudioType type)
    {
        int count;
        
        if (type == EAudioType.All || type == EAudioType.Sound)
        {
            count = activeSounds.Count;
            for (int i = 0; i < count; i++)
            {
                activeSounds[i].volume = volume * effectVolume;
            }
        }
        
        if (type == EAudioType.All || type == EAudioType.Button)
        {
            count = activeButtonSounds.Count;
            for (int i = 0; i < count; i++)
            {
                activeButtonSounds[i].volume = volume * buttonVolume;
            }
        }

        if (type == EAudioType.All || type == EAudioType.Music)
        {
            count = activeMusic.Count;
            for (int i = 0; i < count; i++)
            {
                activeMusic[i].volume = volume * backgroundVolume;
            }
        }
    }

    /// <summary>
    /// Master volume is part of every product, so all three kinds are refreshed.
    /// </summary>
    public static void SetVolume(float volume)
    {
        AudioController.volume = volume;

        audioController.SetVolumeForAudioSources(EAudioType.All);
    }

    public static void SetBackgroundVolume(float volume)
    {
        backgroundVolume = volume;

        audioController.SetVolumeForAudioSources(EAudioType.Music);
    }

    public static void SetEffectVolume(float volume)
    {
        effectVolume = volume;

        audioController.SetVolumeForAudioSources(EAudioType.Sound);
    }

    public static void SetButtonVolume(float volume)
    {
        buttonVolume = volume;

        audioController.SetVolumeForAudioSources(EAudioType.Button);
    }

    public static float GetVolume()
    {
        return volume;
    }

    /// <summary>
    /// Resets a source before reuse: loop is on for music only, the clip is cleared, and volume is
    /// set to the master level for callers to multiply into. Pitch goes back to 1 and output is
    /// fully 2D, unmuted and sent to no mixer group.
    /// </summary>
    public static void SetSourceDefaultSettings(AudioSource source, EAudioType type = EAudioType.Sound)
    {
        if(type == EAudioType.Sound || type == EAudioType.Button)
        {
            source.loop = false;
        }
        else if (type == EAudioType.Music)
        {
            source.loop = true;
        }
        source.clip = null;
        source.volume = volume;
        source.pitch = 1f;
        source.spatialBlend = 0f;
        source.mute = false;
        source.playOnAwake = false;
        source.outputAudioMixerGroup = null;
    }

    #endregion

}
