/*
 * Static entry point for saving, loading and deleting keyed data. Before the first scene loads it
 * creates a persistent object carrying a CoroutineRunner and selects Steam Cloud storage;
 * IsReadySteamCloud swaps to PlayerPrefs storage when that storage is not ready, so it must run
 * before saves that should fall back. Each call starts the storage's coroutine on the runner, and
 * results arrive through the callbacks.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public static class SaveService
{
    private static ISaveStorage storage;
    private static CoroutineRunner runner;

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void Bootstrap()
    {
        var go = new GameObject("[Save Coroutine Runner]");
        // Keeps the runner alive across scene loads so coroutines started here are not cut off.
        UnityEngine.Object.DontDestroyOnLoad(go);
        runner = go.AddComponent<CoroutineRunner>();

        storage = new SteamCloudStorage();
        

        Debug.Log($"SaveService :: Use {storage.GetType()}");
    }

    public static bool IsReady() => storage != null && storage.IsReady();

    public static void IsReadySteamCloud()
    {
        if(!IsReady())
        {
            storage = new PlayerPrefsStorage();
        }
    }

    public static void Save(string key, object data, JsonSerializerSettings settings = null, Action<bool> done = null) => 
        runner.StartCoroutine(storage.Save(key, data, settings, done));

    public static void Load<T>(string key, Action<bool, T> done) =>
       runner.StartCoroutine(storage.Load(key, done));

    public static void Delete(string key, Action<bool> done = null) =>
        runner.StartCoroutine(storage.Delete(key, done));

    private static string[] ParseArray(string raw)
    {
        try
        {
            return JsonUtility.FromJson<StringArrayWrapper>(Wrap(raw)).items
                   ?? Array.Empty<string>();
        }
        catch { return Array.Empty<string>(); }
    }
    private static string Wrap(string json) =>
        json.StartsWith("{") ? json : $"{{\"items\":{json}}}";

    [Serializable] private class StringArrayWrapper { public string[] items; }
}
