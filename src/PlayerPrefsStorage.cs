/*
 * Save storage that keeps each entry as indented JSON text under its key in PlayerPrefs and always
 * reports itself ready. Each operation is a coroutine that finishes in its first step and answers
 * through the optional callback: true on success, or false with a logged warning on a
 * serialization error, a missing or empty key, or a parse failure.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using UnityEngine;

public class PlayerPrefsStorage : ISaveStorage
{
    public bool IsReady() => true;

    public IEnumerator Save(string key, object data, JsonSerializerSettings settings = null, Action<bool> done = null)
    {
        try
        {
            string json = JsonConvert.SerializeObject(data, Formatting.Indented, settings);

            PlayerPrefs.SetString(key, json);
            // Writes to disk now instead of waiting for the application to quit.
            PlayerPrefs.Save();

            done?.Invoke(true);
        }
        catch (Exception e)
        {
            Debug.LogWarning($"{data.GetType()} :: {e.Message}");
            done?.Invoke(false);
        }
        yield break;
    }

    public IEnumerator Load<T>(string key, Action<bool, T> done)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            Debug.LogWarning($"{typeof(T)} :: NotFound");
            done?.Invoke(false, default);
            yield break;
        }

        string json = PlayerPrefs.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            Debug.LogWarning($"{typeof(T)} :: Empty");
            done?.Invoke(false, default);
            yield break;
        }

        try
        {
            T result = JsonConvert.DeserializeObject<T>(json);
            done?.Invoke(true, result);
        }
        catch (Exception e)
        {
            Debug.LogWarning($"{typeof(T)} :: Json parse error: {e.Message}");
            done?.Invoke(false, default);
        }
    }

    public IEnumerator Delete(string key, Action<bool> done = null)
    {
        if (PlayerPrefs.HasKey(key))
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }

        // Deleting a key that is absent still reports success.
        done?.Invoke(true);
        yield break;
    }
}
