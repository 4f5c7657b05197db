// Stand-in for 2D Toolkit (tk2d, global namespace): tk2dSpriteAnimator, tk2dSystem,
// tk2dSpriteCollectionData. Animators play nothing (there are no frames here); collections are blank.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteAnimator : Behaviour
{
    public void Play(string name) { }
    public void Play() { }
    public void StopAndResetFrame() { }
}

public class tk2dSpriteCollectionData : Object
{
    readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

    /// <summary>Every name has an id here (the order in which names were first asked for).</summary>
    public int GetSpriteIdByName(string name)
    {
        if (!_ids.TryGetValue(name, out var id)) _ids[name] = id = _ids.Count;
        return id;
    }
}

public static class tk2dSystem
{
    /// <summary>A blank resource of the type asked (a sprite collection with no sprites drawn).</summary>
    public static T LoadResourceByName<T>(string name) where T : Object
    {
        var resource = (T)System.Activator.CreateInstance(typeof(T), true);
        resource.name = name;
        return resource;
    }
}
