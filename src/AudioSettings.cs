/*
 * ScriptableObject asset, made from the Settings menu, holding the music and sound clip sets that
 * AudioController.Init reads.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Audio Settings", menuName = "Settings/Audio Settings")]
public class AudioSettings : ScriptableObject
{
    [SerializeField] private Music music;
    [SerializeField] private Sounds sounds;

    public Music Music => music;
    public Sounds Sounds => sounds;
}
