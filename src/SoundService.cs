using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

/// <summary>
/// Sound services, handling the loading of all sound assets and playing/stoping sound
/// </summary>
/// 
public class SoundService : CSingleton<SoundService>
{
    private AudioSource m_BGMSource;
    private AudioSource m_LoopSource;

    Dictionary<string, Queue<AudioSource>> m_battleAudioQueue = new Dictionary<string, Queue<AudioSource>>();
    Dictionary<string, AudioSource> m_uiAudioDictionary = new Dictionary<string, AudioSource>();

    private float m_effectSoundVolume = 1f;
    private float m_bgmSoundVolume = 1f;

    [SerializeField]
    private int m_maxNumOfSameSoundCanPlayAtTheSameTime = 3;

    public float effectSoundVolume
    {
        set
        {
            m_effectSoundVolume = value;
        }
    }

    public float bgmSoundVolume
    {
        set
        {
            m_bgmSoundVolume = value;
        }
    }

    void Awake()
    {
        m_battleAudioQueue = new Dictionary<string, Queue<AudioSource>>();
        m_uiAudioDictionary = new Dictionary<string, AudioSource>();
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    public float GetBgSoundVolume
    {
        get
        {
            return m_bgmSoundVolume;
        }
    }

    public float GetSoundEffectsVolume
    {
        get
        {
            return m_effectSoundVolume;
        }
    }

    public void LoadSoundSettings()
    {
        int sfxValue = 1;
        int musicValue = 1;

        m_effectSoundVolume = sfxValue == 10 ? sfxValue / 10f : sfxValue / 100f;
        m_bgmSoundVolume = musicValue == 10 ? musicValue / 10f : musicValue / 100f;
    }

    /// <summary>
    /// clear cache, used when exiting the battle scene. It will clear all IMPORTANT sounds
    /// </summary>
    public void clear()
    {
        if (GetComponents<AudioSource>() == null) return;

        foreach (var soundQueuePair in m_battleAudioQueue.Values)
        {
            foreach (var audioSource in soundQueuePair)
            {
                Destroy(audioSource);
            }
        }

        m_battleAudioQueue.Clear();

        clearUISound();
    }

    /// <summary>
    /// clear UI Sound dictionary, used when exiting the city scene and entering the battle scene
    /// especially when repeatly entering battle and exiting battle, this cache can go wrong.
    /// </summary>
    public void clearUISound()
    {
        if (GetComponents<AudioSource>() == null) return;

        m_uiAudioDictionary.Clear();
    }

    /// <summary>
    /// to query if the given sound is playing
    /// </summary>
    /// <param name="soundName"> input sound name </param>
    public bool isUISoundPlaying(string soundName)
    {
        return m_uiAudioDictionary.ContainsKey(soundName);
    }

    /// <summary>
    /// get the audio clip in the sound directory
    /// </summary>
    /// <param name="soundName">input sound name</param>
    /// <returns>audio clip</returns>
    public AudioClip getUIClip(string soundName)
    {
        return Service.Get<SoundAssetService>().getUISound(soundName);
    }

    /// <summary>
    /// Get the audio clip in the battle sound directory. Do not support calling outside battle, since the battle directory is set to empty outside battle 
    /// </summary>
    /// <param name="soundName">input sound name</param>
    /// <returns>AudioClip</returns>
    public AudioClip getBattleClip(string soundName)
    {
        return Service.Get<SoundAssetService>().getBattleSound(soundName);
    }

    /// <summary>
    /// Get the battle BGM clip. does not support calling this one outside the battle
    /// </summary>
    /// <param name="soundName">input sound name</param>
    /// <returns>AudioClip</returns>
    public AudioClip getBattleBGMClip(string soundName)
    {
        return Service.Get<SoundAssetService>().getBattleBGMSound(soundName);
    }

    /// <summary>
    /// Loop one sound. One object only can have one looping sound
    /// </summary>
    /// <param name="soundName">input sound name</param>
    /// <param name="volume">output volume</param>
    /// <param name="pitch">pitch of the sound</param>
    /// <param name="priority">output priority</param>
    /// <returns>the looping sound</returns>
    public AudioSource playLoopingSound(string soundName, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        GameObject go = getAudioPool();
        AudioClip clip = getUIClip(soundName);

        if (clip != null)
        {
            if (m_LoopSource == null)
            {
                m_LoopSource = go.AddComponent<AudioSource>();
            }

            SoundOpt soundOpt = SoundOpt.Loop;

            m_effectSoundVolume = PlayerPrefs.GetFloat("SoundVolume", m_effectSoundVolume);

            volume *= m_effectSoundVolume;

            configureAudioSource(m_LoopSource, soundOpt, volume, pitch, priority);

            if (m_LoopSource.clip == null || clip.name != m_LoopSource.clip.name)
            {
                m_LoopSource.clip = clip;
                m_LoopSource.Play();
            }
           
            return m_LoopSource;
        }
        else
        {
            D.Warn("[Warning]PriritraSundService->playLoopingSound: can't find sound " + soundName + " from asset");
        }
       
        return null;
    }

    public void stopLoopingSound()
    {
        if (m_LoopSource != null)
        {
            m_LoopSource.Stop();
        }
    }

    public void PlayOneShot(string soundName, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        GameObject go = getAudioPool();
        AudioClip clip = getUIClip(soundName);         
        volume *= PlayerPrefs.GetInt("AudioSetting", 1);     
        playUISound(clip, SoundOpt.None, volume, pitch, priority, true);      
    }

    public void playBGM(string soundName, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        GameObject go = getAudioPool();
        AudioClip clip = getUIClip(soundName);

        if (clip != null)
        {
            if (m_BGMSource == null)
            {
                m_BGMSource = go.AddComponent<AudioSource>();
            }

            SoundOpt soundOpt = SoundOpt.Loop | SoundOpt.FadeOut;
            m_bgmSoundVolume = PlayerPrefs.GetFloat("BGMVolume", m_bgmSoundVolume);

            volume *= m_bgmSoundVolume;

            configureAudioSource(m_BGMSource, soundOpt, volume, pitch, priority);

            if (m_BGMSource.clip == null || clip.name != m_BGMSource.clip.name)
            {
                m_BGMSource.clip = clip;
                m_BGMSource.Play();
            }
        }
        else
        {
            D.Warn("[Warning]PriritraSundService->playBGM: can't find sound " + soundName + " from asset");
        }

    }

    public void stopBGM()
    {
        if (m_BGMSource != null)
        {
            m_BGMSource.Stop();
        }
    }

    public void playBattleBGM(string soundName, float volume = .6f, float pitch = 1.0f, int priority = 128)
    {
        GameObject go = getAudioPool();
        AudioClip clip = getBattleBGMClip(soundName);
        if (clip != null)
        {
            if (m_BGMSource == null)
            {
                m_BGMSource = go.AddComponent<AudioSource>();
            }

            SoundOpt soundOpt = SoundOpt.Loop | SoundOpt.FadeOut;

            volume *= m_bgmSoundVolume;

            configureAudioSource(m_BGMSource, soundOpt, volume, pitch, priority);

            if (m_BGMSource.clip == null || clip.name != m_BGMSource.clip.name)
            {
                m_BGMSource.clip = clip;
                m_BGMSource.Play();
            } 
        }
        else
        {
            D.Warn("[Warning]PriritraSundService->playBattleBGM: can't find sound " + soundName + " from asset");
        }
    }

    /// <summary>
    /// this method allow you to directly give an AudioClip. Normally used when you want to get battle bgm from the battle scene resource 
    /// </summary>
    public void playBattleBGM(AudioClip clip, float volume = .6f, float pitch = 1.0f, int priority = 128)
    {
        if (clip != null)
        {
            GameObject go = getAudioPool();
            if (m_BGMSource == null)
            {
                m_BGMSource = go.AddComponent<AudioSource>();
            }

            SoundOpt soundOpt = SoundOpt.Loop | SoundOpt.FadeOut;

            volume *= m_bgmSoundVolume;

            configureAudioSource(m_BGMSource, soundOpt, volume, pitch, priority);

            if (m_BGMSource.clip == null || clip.name != m_BGMSource.clip.name)
            {
                m_BGMSource.clip = clip;
                m_BGMSource.Play();
            }               
        }
        else
        {
            D.Warn("[Warning]PriritraSundService->playBattleBGM: can't play null clip");
        }
    }

    public void stopBattleBGM()
    {
        if (m_BGMSource != null)
        {
            m_BGMSource.Stop();
        }
    }

    public void playBattleSound(string soundName, SoundOpt soundOpt = SoundOpt.None, bool restart = true, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        AudioClip clip = getBattleClip(soundName);
        if (clip == null)
        {
            D.Warn("[Warning]PriritraSundService->playBattleSound: can't find sound " + soundName + " from asset");
        }

        playBattleSound(clip, soundOpt, volume, pitch, priority);       
    }

    public IEnumerator playBattleSoundFlow(string soundName, SoundOpt soundOpt = SoundOpt.None, bool restart = true, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        playBattleSound(soundName,soundOpt,restart ,volume, pitch, priority);
        yield return null;
    }

    public IEnumerator playBattleSoundFlow(AudioClip clip, SoundOpt soundOpt = SoundOpt.None, float volume = 1.0f, float pitch = 1.0f, int priority = 12)
    {
        playBattleSound(clip, soundOpt, volume, pitch, priority);
        yield return null;
    }

    public IEnumerator playVOSoundFlow(AudioClip clip, SoundOpt soundOpt = SoundOpt.None, float volume = 1.0f, float pitch = 1.0f, int priority = 12)
    {
        if (clip != null)
        {
            GameObject soundObject = getAudioPool();

            string soundName = clip.name;

            // the sound name does not exist yet
            if (!m_battleAudioQueue.ContainsKey(soundName))
            {
                m_battleAudioQueue.Add(soundName, new Queue<AudioSource>());
            }

            Queue<AudioSource> playingQueue = m_battleAudioQueue[soundName];
            AudioSource audioSource;
            if (playingQueue.Count == m_maxNumOfSameSoundCanPlayAtTheSameTime)
            {
                audioSource = playingQueue.Dequeue();
            }
            else
            {
                audioSource = soundObject.AddComponent<AudioSource>();
            }

            volume *= m_effectSoundVolume;

            configureAudioSource(audioSource, soundOpt, volume, pitch, priority);
            audioSource.clip = clip;
            playingQueue.Enqueue(audioSource);
            audioSource.Play();

            if ((soundOpt & SoundOpt.FadeOut) != 0)
            {
                yield return CoroutineExtensions.StartTask(this,
                    fadeOutFlow(audioSource)
                ).UntilDone;
            }
            else
            {
                yield return CoroutineExtensions.StartTask(this,
                    checkingFlow(audioSource)
                ).UntilDone;
            }
        }
        else
        {
            D.Warn("[WARNING]PriritraSoundService->playVOSoundFlow: input clip is null");
        }

        yield break;
    }

    public void playBattleSound(AudioClip clip, SoundOpt soundOpt = SoundOpt.None, float volume = 1.0f, float pitch = 1.0f, int priority = 12)
    {
        if (clip != null)
        {
            GameObject soundObject = getAudioPool();

            string soundName = clip.name;

            // the sound name does not exist yet
            if (!m_battleAudioQueue.ContainsKey(soundName))
            {
                m_battleAudioQueue.Add(soundName, new Queue<AudioSource>());
            }

            Queue<AudioSource> playingQueue = m_battleAudioQueue[soundName];
            AudioSource audioSource;
            if (playingQueue.Count == m_maxNumOfSameSoundCanPlayAtTheSameTime)
            {
                audioSource = playingQueue.Dequeue();
            }
            else
            {
                audioSource = soundObject.AddComponent<AudioSource>();
            }

            volume *= m_effectSoundVolume;

            configureAudioSource(audioSource, soundOpt, volume, pitch,priority);
            audioSource.clip = clip;
            playingQueue.Enqueue(audioSource);
            audioSource.Play();

            if ((soundOpt & SoundOpt.FadeOut) != 0)
            {
                StartCoroutine(fadeOutFlow(audioSource));
            }
            else
            {
                StartCoroutine(checkingFlow(audioSource));
            }
        }
        else
        {
            D.Warn("[WARNING]PriritraSoundService->playBattleSound: input clip is null");
        }
    }

    // apis
    /// <summary>
    /// This is a group of APIs specifically designed for UI sound. All UI sound is being managed by a dictionary.
    /// the variable m_uiAudioDictionary. Each new sound has one audio source and will be stored in the dictionary
    /// until it is playing done. clear in 2 cases, play done and level change
    /// </summary>
    /// <param name="soundName">input sound name</param>
    /// <param name="soundOpt">sound option [Loop,FadeIn,FadeOut,None]</param>
    /// <param name="restart">UNUSED whether to restart the sound after it has started </param>
    /// <param name="volume">the volume during playing the sound</param>
    /// <param name="pitch">the pitch for the sound</param>
    /// <param name="priority">the priority of the sound, 0-255. lower number means higher priority</param>
    public void playUISound(string soundName, SoundOpt soundOpt = SoundOpt.None, bool restart = true, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        AudioClip clip = getUIClip(soundName);
        if (clip == null)
        {
            D.Warn("[Warning]PriritraSundService->generateUITask: can't find sound " + soundName + " from asset");
        }

        playUISound(clip, soundOpt, volume, pitch, priority, true);
    }

    public void playUISoundNonConcurrently(string soundName, SoundOpt soundOpt = SoundOpt.None, bool restart = true, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        AudioClip clip = getUIClip(soundName);
        if (clip == null)
        {
            D.Warn("[Warning]PriritraSundService->generateUITask: can't find sound " + soundName + " from asset");
        }

        playUISound(clip, soundOpt, volume, pitch, priority, false);
    }

    private void configureAudioSource(AudioSource audioSource, SoundOpt soundOpt = SoundOpt.None, float volume = 1.0f, float pitch = 1.0f, int priority = 128)
    {
        if (null != audioSource)
        {
            audioSource.volume = volume;
            audioSource.pitch = pitch;
            audioSource.loop = (soundOpt & SoundOpt.Loop) != 0;
            audioSource.priority = priority;
        }
    }

    private GameObject getAudioPool()
    {
        return gameObject;
    }

    /// <summary>
    /// the bottom level API. This method encapsulates all configuring logic
    /// </summary>
    protected void playUISound(AudioClip clip, SoundOpt soundOpt = SoundOpt.None, float volume = 1.0f, float pitch = 1.0f, int priority = 12, bool playConcurrently = true)
    {
        if (clip != null)
        {
            GameObject soundObject = getAudioPool();

            string soundName = clip.name;

            // this sound is already playing, return
            if (!playConcurrently && m_uiAudioDictionary.ContainsKey(soundName))
            {
                return;
            }

            AudioSource audioSource = soundObject.AddComponent<AudioSource>();

            volume *= m_effectSoundVolume;

            configureAudioSource(audioSource, soundOpt, volume, pitch,priority);
            audioSource.clip = clip;

            if (!m_uiAudioDictionary.ContainsKey(soundName))
            {
                m_uiAudioDictionary.Add(audioSource.clip.name, audioSource);
            }           

            audioSource.Play();

            // all ui sound is checked against their live time
            if ((soundOpt & SoundOpt.FadeOut) != 0)
            {
                StartCoroutine(fadeOutFlow(audioSource, true));
            }
            else
            {
                StartCoroutine(checkingFlow(audioSource, true));
            }
        }
    }

    /// <summary>
    /// This coroutine is auto started whenever the sound has been played. it is a live time checker for ui sound
    /// it clears the necessary audio source list
    /// </summary>
    /// <param name="audioSource">the audio source(owner) that is responsible for the sound</param>
    /// <returns></returns>
    private IEnumerator checkingFlow(AudioSource audioSource, bool destroySource = false)
    {
        if (audioSource == null)
        {
            D.Warn("[Warning]PriritraSundService->playFlow: audio source is null");
            yield break;
        }

        while (audioSource != null && audioSource.isPlaying)
        {
            yield return null;
        }

        // the source was destroyed by clear() while playing
        if (audioSource == null) yield break;

        // done playing, remove it from the record
        string clipName = audioSource.clip.name;
        if (m_uiAudioDictionary.ContainsKey(clipName))
        {
            m_uiAudioDictionary.Remove(clipName);
        }

        if (destroySource)
        {
            Destroy(audioSource);
        }
    }

    /// <summary>
    /// This coroutine specifically handles the fading out of sound
    /// </summary>
    /// <param name="audioSource">the audio source that is responsible for this sound</param>
    /// <returns></returns>
    private IEnumerator fadeOutFlow(AudioSource audioSource, bool destroySource = false)
    {
        if (audioSource == null)
        {
            D.Warn("[Warning]PriritraSundService->playAndFadeOut: audio source is null");
            yield break;
        }

        float length = audioSource.clip.length;
        float time = 0f;
        float startVolume = audioSource.volume;

        while (time < length)
        {
            float volume = 0;

            time += Time.deltaTime;

            volume = startVolume * Mathf.Cos(Mathf.PI / (2 * length) * time);


            if (audioSource != null)
            {
                audioSource.volume = volume >= 0 ? volume : 0;
            }

            yield return null;
        }

        // the source was destroyed by clear() while fading
        if (audioSource == null) yield break;

        // remove it from the record
        string clipName = audioSource.clip.name;
        if (m_uiAudioDictionary.ContainsKey(clipName))
        {
            m_uiAudioDictionary.Remove(clipName);
        }


        if (destroySource)
        {
            Destroy(audioSource);
        }
    }

    void OnPreSceneLoaded(System.Object[] param)
    {

    }

    public void OnMusicVolumeChanged(float param)
    {
        m_bgmSoundVolume = param;
        if (null != m_BGMSource)
        {
            m_BGMSource.volume = m_bgmSoundVolume;
        }
    }

    public void OnSFXVolumeChanged(float param)
    {
        m_effectSoundVolume = param;
        foreach (AudioSource source in GetComponents<AudioSource>())
        {
            if (source != m_BGMSource)
            {
                source.volume = m_effectSoundVolume;
            }
        }
    }
}
