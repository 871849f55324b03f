/*
 * Serializable set of background tracks, one per screen or room type, filled in the AudioSettings
 * asset for AudioController.PlayMusic, which loops them.
 */
using UnityEngine;

[System.Serializable]
public class Music
{
    public AudioClip titleMusic;
    public AudioClip mapMusic;
    public AudioClip battleMusic;
    public AudioClip bossMusic;
    public AudioClip medicalCenterMusic;
    public AudioClip treasureRoomMusic;
    public AudioClip schoolShopMusic;
    public AudioClip upgradeRoomMusic;
    public AudioClip mysteryEventMusic;
    public AudioClip tutorialMusic;
}
