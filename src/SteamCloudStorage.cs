/*
 * Save storage backed by Steam Cloud remote files, using each key as the file name and writing
 * data as UTF-8 indented JSON. It is usable only when Steam is initialized and cloud saving is
 * enabled for both the account and the app; Save, Load, Delete, HasFile and ListFiles check this
 * first, and the first three report false through their callback when it fails. Operations run
 * synchronously inside coroutines that end in one step, and the class also offers quota, existence
 * and file-listing helpers.
 */
using Steamworks;
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;
using System.Text;

public class SteamCloudStorage : ISaveStorage
{
    public bool IsReady()
    {
        // The checks short-circuit, so a false earlier condition skips the later cloud queries
        // here.
        bool canUse = SteamManager.Initialized
               && SteamRemoteStorage.IsCloudEnabledForAccount()
               && SteamRemoteStorage.IsCloudEnabledForApp();

        if(!canUse)
        {
            Debug.LogWarning($"SteamCloudStorage :: Steam Cloud not ready. " +
                $"IsCloudEnabledForAccount = {SteamRemoteStorage.IsCloudEnabledForAccount()}, " +
                $"IsCloudEnabledForApp = {SteamRemoteStorage.IsCloudEnabledForApp()}");
        }

        return canUse;
    }

    public IEnumerator Save(string key, object data, JsonSerializerSettings settings = null, Action<bool> done = null)
    {
        if (!IsReady())
        {
            done?.Invoke(false);
            yield break;
        }

        string json = JsonConvert.SerializeObject(data, Formatting.Indented, settings);
        byte[] bytes = Encoding.UTF8.GetBytes(json);

        // The byte length, not the string length, is passed, since UTF-8 characters can take
        // several bytes.
        bool ok = SteamRemoteStorage.FileWrite(key, bytes, bytes.Length);

        if (!ok)
            Debug.LogWarning($"{key} :: FileWrite failed");

        done?.Invoke(ok);
    }

    public IEnumerator Load<T>(string key, Action<bool, T> done)
    {
        if (!IsReady())
        {
            // Unlike Save and Delete, done is called without a null check here, so callers must
            // pass a callback.
            done(false, default);
            yield break;
        }
        if (!SteamRemoteStorage.FileExists(key))
        {
            Debug.LogWarning($"{key} :: NotFound");
            done(false, default);
            yield break;
        }

        int size = SteamRemoteStorage.GetFileSize(key);
        // A zero or negative size is treated as a failed load, not as an empty object.
        if (size <= 0)
        {
            Debug.LogWarning($"{key} :: InvalidSize");
            done(false, default);
            yield break;
        }

        byte[] buf = new byte[size];
        int read = SteamRemoteStorage.FileRead(key, buf, size);
        if (read <= 0)
        {
            Debug.LogWarning($"{key} :: FileRead failed");
            done(false, default);
            yield break;
        }

        // Only the bytes actually read are decoded, in case fewer than size arrive.
        string json = Encoding.UTF8.GetString(buf, 0, read);
        T obj = default;
        try { obj = JsonConvert.DeserializeObject<T>(json); }
        catch(Exception e)
        {
            Debug.LogWarning($"{typeof(T)} :: Json parse error:  + {e.Message}");
            done(false, default);
            yield break;
        }

        done(true, obj);
    }

    public IEnumerator Delete(string key, Action<bool> done = null)
    {
        if (!IsReady())
        {
            done?.Invoke(false);
            yield break;
        }

        if (SteamRemoteStorage.FileExists(key))
        {
            bool ok = SteamRemoteStorage.FileDelete(key);
            if (!ok)
                Debug.LogWarning($"key {key} :: FileDelete failed");

            done?.Invoke(ok);
        }
        else
        {
            // A missing file counts as already deleted.
            done?.Invoke(true);
        }
    }

    public (ulong totalBytes, ulong availableBytes) GetQuota()
    {
        SteamRemoteStorage.GetQuota(out var totalBytes, out var availableBytes);
        return (totalBytes, availableBytes);

    }

    public bool HasFile(string fileName) => IsReady() && SteamRemoteStorage.FileExists(fileName);
    public string[] ListFiles()
    {
        if (!IsReady()) return Array.Empty<string>();

        // Lists every file Steam reports in its own index order; each size is read but dropped.
        int count = SteamRemoteStorage.GetFileCount();
        string[] list = new string[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = SteamRemoteStorage.GetFileNameAndSize(i, out int size);
        }
        return list;
    }
}
