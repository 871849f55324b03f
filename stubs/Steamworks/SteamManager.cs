// Stand-in for Steamworks.NET's SteamManager script: starts the Steam API on Awake; with no client it stays uninitialized.
using System;
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    public static bool Initialized { get; private set; }

    /// Raised once the Steam API has started.
    public static event Action OnInitialized;

    private void Awake()
    {
        Initialized = SteamAPI.Init();
        if (Initialized) OnInitialized?.Invoke();
    }
}
