// Small replacement for the audio toolkit (AudioController, AudioCategory, AudioItem, AudioSubItem,
// AudioObject): the scene's items in their categories; a played item picks its sub-item by its
// pick mode and becomes an AudioObject that is kept while it plays. Volume is object x item x
// category x global; a paused category pauses its objects. No sound device: nothing is heard.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioSubItem
{
    public AudioSubItemType SubItemType;
    public string Clip;
    public string ItemModeAudioID;
    public float Volume = 1f;
}

[Serializable]
public class AudioItem
{
    public string Name;
    public float Volume = 1f;
    public bool Loop;
    /// <summary>Seconds a clip of this item plays when it does not loop.</summary>
    public float ClipLength = 1f;
    public AudioPickSubItemMode SubItemPickMode = AudioPickSubItemMode.RandomNotSameTwice;
    public AudioSubItem[] subItems = new AudioSubItem[0];
    public int _lastChosen = -1;
    [NonSerialized] internal AudioCategory category;
}

[Serializable]
public class AudioCategory
{
    public string Name;
    public float Volume = 1f;
    public AudioItem[] AudioItems = new AudioItem[0];
    [NonSerialized] internal bool paused;
}

public class AudioObject : MonoBehaviour
{
    public float volume = 1f, pitch = 1f;
    public AudioItem item;
    public AudioSubItem subItem;
    float played;

    /// <summary>The volume heard: the object's, the item's, its category's and the global one.</summary>
    public float VolumeTotal
    {
        get { return volume * item.Volume * subItem.Volume * item.category.Volume * AudioController.Instance.globalVolume; }
    }

    public bool IsPaused { get { return item.category.paused; } }

    void Update()
    {
        if (IsPaused || item.Loop) return;
        played += Time.deltaTime;
        if (played >= item.ClipLength) Stop();
    }

    public void Stop()
    {
        AudioController.Instance.playing.Remove(this);
        Destroy(gameObject);
    }
}

public class AudioController : MonoBehaviour
{
    public AudioCategory[] AudioCategories = new AudioCategory[0];
    internal float globalVolume = 1f;
    internal readonly List<AudioObject> playing = new List<AudioObject>();

    static AudioController _instance;
    public static AudioController Instance { get { return _instance ? _instance : _instance = FindObjectOfType<AudioController>(); } }

    /// <summary>The objects playing now, for the start's output.</summary>
    public static IEnumerable<AudioObject> Playing { get { return Instance ? Instance.playing.ToArray() : new AudioObject[0]; } }

    public static AudioObject Play(string audioID) { return Play(audioID, Vector3.zero, null); }
    public static AudioObject Play(string audioID, Transform parent) { return Play(audioID, parent ? parent.position : Vector3.zero, parent); }
    public static AudioObject Play(string audioID, Vector3 worldPosition) { return Play(audioID, worldPosition, null); }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parent)
    {
        AudioItem item = GetAudioItem(audioID);
        if (item == null || item.subItems.Length == 0) return null;
        AudioObject first = null;
        foreach (AudioSubItem sub in Pick(item))
        {
            AudioObject o = sub.SubItemType == AudioSubItemType.Item ? Play(sub.ItemModeAudioID, worldPosition, parent) : Create(item, sub, worldPosition, parent);
            if (first == null) first = o;
        }
        return first;
    }

    static AudioObject Create(AudioItem item, AudioSubItem sub, Vector3 worldPosition, Transform parent)
    {
        GameObject go = new GameObject("AudioObject " + item.Name);
        go.transform.position = worldPosition;
        go.transform.SetParent(parent ? parent : Instance.transform, true);
        AudioObject o = go.AddComponent<AudioObject>();
        o.item = item;
        o.subItem = sub;
        Instance.playing.Add(o);
        return o;
    }

    static IEnumerable<AudioSubItem> Pick(AudioItem item)
    {
        int n = item.subItems.Length, last = item._lastChosen, i;
        switch (item.SubItemPickMode)
        {
            case AudioPickSubItemMode.AllSimultaneously:
                return item.subItems;
            case AudioPickSubItemMode.TwoSimultaneously:
                i = UnityEngine.Random.Range(0, n);
                return n < 2 ? item.subItems : new[] { item.subItems[i], item.subItems[(i + 1 + UnityEngine.Random.Range(0, n - 1)) % n] };
            case AudioPickSubItemMode.Disabled:
                i = 0;
                break;
            case AudioPickSubItemMode.Random:
                i = UnityEngine.Random.Range(0, n);
                break;
            case AudioPickSubItemMode.Sequence:
            case AudioPickSubItemMode.StartLoopSequenceWithFirst:
                i = (last + 1) % n;
                break;
            case AudioPickSubItemMode.SequenceWithRandomStart:
                i = last < 0 ? UnityEngine.Random.Range(0, n) : (last + 1) % n;
                break;
            case AudioPickSubItemMode.RandomNotSameTwiceOddsEvens:
                i = last < 0 ? UnityEngine.Random.Range(0, n) : (UnityEngine.Random.Range(0, (n + 1 - (last + 1) % 2) / 2) * 2 + (last + 1) % 2) % n;
                break;
            default:
                i = n < 2 || last < 0 ? UnityEngine.Random.Range(0, n) : (last + 1 + UnityEngine.Random.Range(0, n - 1)) % n;
                break;
        }
        item._lastChosen = i;
        return new[] { item.subItems[i] };
    }

    public static AudioItem GetAudioItem(string audioID)
    {
        if (!Instance) return null;
        foreach (AudioCategory c in Instance.AudioCategories)
            foreach (AudioItem item in c.AudioItems)
                if (item.Name == audioID) { item.category = c; return item; }
        Debug.LogError("Audio item with name '" + audioID + "' does not exist");
        return null;
    }

    public static void Stop(string audioID)
    {
        foreach (AudioObject o in Playing) if (o.item.Name == audioID) o.Stop();
    }

    static AudioCategory Category(string name)
    {
        foreach (AudioCategory c in Instance.AudioCategories) if (c.Name == name) return c;
        return null;
    }

    public static void SetCategoryVolume(string name, float volume)
    {
        AudioCategory c = Instance ? Category(name) : null;
        if (c != null) c.Volume = volume;
    }

    public static void SetGlobalVolume(float volume)
    {
        if (Instance) Instance.globalVolume = volume;
    }

    /// <summary>
    /// fadeOut is ignored here and the category pauses at once, whereas the audio toolkit's
    /// PauseCategory first fades the category out over that many seconds.
    /// </summary>
    public static void PauseCategory(string name, float fadeOut = 0f)
    {
        AudioCategory c = Instance ? Category(name) : null;
        if (c != null) c.paused = true;
    }

    /// <summary>
    /// fadeIn is ignored here and the category resumes at full volume at once, whereas the audio
    /// toolkit fades it back in over that many seconds.
    /// </summary>
    public static void UnpauseCategory(string name, float fadeIn = 0f)
    {
        AudioCategory c = Instance ? Category(name) : null;
        if (c != null) c.paused = false;
    }
}
