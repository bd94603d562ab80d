/*
 * Keeps two name-to-clip caches, one for battle effect sounds and one for battle background music,
 * filled by asynchronous Resources loads wrapped in tasks. UI sounds are instead loaded straight
 * from Resources on demand. Each generate method creates its pool on first call and returns the
 * task list. The getters return null until a pool exists and its clip has loaded, and
 * clearBattleSoundAsset empties both pools but keeps them allocated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ObriTro;
using UnityExtensions;

public class SoundAssetService : CSingleton<SoundAssetService>
{
    private Dictionary<string, AudioClip> m_battleSoundPool;
    private Dictionary<string, AudioClip> m_terrainSoundPool;

    /// <summary>
    /// Handed with the task list to GameUtility.generateParallelTaskList; the value is 5 unless it
    /// is set in the inspector.
    /// </summary>
    [SerializeField]
    private int m_parallelLoadingCnt = 5;

    public void clearBattleSoundAsset()
    {
        if (null != m_battleSoundPool)
        {
            m_battleSoundPool.Clear();
        }

        if (null != m_terrainSoundPool)
        {
            m_terrainSoundPool.Clear();
        }
    }

    public List<Task> generatePVEBGMLoadingTask()
    {
        if (null == m_terrainSoundPool)
        {
            m_terrainSoundPool = new Dictionary<string, AudioClip>();
        }

        var clipNameList = new Dictionary<string, string>();
        return generateMultiSoundLoadingFLow(clipNameList, m_terrainSoundPool);
    }

    // battle
    public AudioClip getBattleSound(string soundName)
    {
        if (null != m_battleSoundPool && null != soundName && m_battleSoundPool.ContainsKey(soundName))
            return m_battleSoundPool[soundName];

        return null;
    }

    public AudioClip getBattleBGMSound(string soundName)
    {
        if (null != m_terrainSoundPool && null != soundName && m_terrainSoundPool.ContainsKey(soundName))
            return m_terrainSoundPool[soundName];

        return null;
    }

    public AudioClip getUISound(string soundName)
    {
        // Loads synchronously on every call with no caching; returns null if the path is missing
        // or the asset is not an AudioClip.
        UnityEngine.Object audioObject = Resources.Load("Sounds/" + soundName);
        if (audioObject != null)
            return audioObject as AudioClip;

        return null;
    }

    public List<Task> generateBattleEffectSoundTasks()
    {
        if (null == m_battleSoundPool)
        {
            m_battleSoundPool = new Dictionary<string, AudioClip>();
        }

        string soundURL = "/Sounds/";
        var clipNameList = new Dictionary<string, string>();
        return generateMultiSoundLoadingFLow(clipNameList, m_battleSoundPool);
    }

    private string getDefaultUrl(string soundName)
    {
        return "/Sounds/" + soundName;
    }

    private IEnumerator loadSoundFlow(KeyValuePair<string, string> nameURLPair, Dictionary<string, AudioClip> pool)
    {
        ResourceRequest request = Resources.LoadAsync(nameURLPair.Value);
        yield return request;

        // The first load for a name wins, and later loads of the same name are discarded. An asset
        // that is not a clip is stored as null.
        if (!pool.ContainsKey(nameURLPair.Key))
            pool.Add(nameURLPair.Key, request.asset as AudioClip);

        yield return null;
    }

    private List<Task> generateMultiSoundLoadingFLow(Dictionary<string, string> nameUrlMap, Dictionary<string, AudioClip> pool)
    {
        var tasks = new List<Task>();
        // Creates one task per name-to-path entry, each running loadSoundFlow into the given pool;
        // an empty map gives no load tasks.
        foreach (var item in nameUrlMap)
        {
            tasks.Add(new Task(this, loadSoundFlow(item, pool), false));
        }

        return GameUtility.generateParallelTaskList(this, tasks, m_parallelLoadingCnt);
    }
}
