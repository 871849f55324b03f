/*
 * Holds one phase's optional prefab and sounds. It picks a random clip to play or to return, and
 * spawns a pooled effect on the Entity sorting layer that despawns after a wait.
 */
using Lean.Pool;
using UnityEngine;
using UnityEngine.Rendering;
using Sirenix.Serialization;

[System.Serializable]
public class PhaseEffect
{
    public eEffectPhase phase;
    [OdinSerialize] public GameObject prefab;
    [OdinSerialize] public AudioClip[] audioClips;
    [OdinSerialize] public float lifeTime;
    private string sortingLayer = "Entity";

    public bool HasAudioClips => audioClips != null && audioClips.Length > 0;

    /// <summary>
    /// When there are no clips, the clip passed in is left unchanged, so the caller's default is
    /// returned.
    /// </summary>
    public AudioClip OverlapAudioClip(ref AudioClip clip)
    {
        if (HasAudioClips)
        {
            clip = audioClips[Random.Range(0, audioClips.Length)];
        }

        return clip;
    }

    public bool PlayAudioClip()
    {
        if (HasAudioClips)
        {
            int index = Random.Range(0, audioClips.Length);
            AudioController.PlaySound(audioClips[index]);
            return true;
        }

        return false;
    }

    public bool SpawnEffect(Vector3 spawnPoint, ref float waitTime)
    {
        // The Projectile phase never spawns an effect here.
        if (prefab == null || phase == eEffectPhase.Projectile)
            return false;

        var effect = LeanPool.Spawn(prefab, spawnPoint, Quaternion.identity);

        if (!effect.TryGetComponent<SortingGroup>(out var sortingGroup))
            sortingGroup = effect.AddComponent<SortingGroup>();

        sortingGroup.sortingLayerID = SortingLayer.NameToID(sortingLayer);

        // A positive lifeTime overrides the caller's wait and writes it back through ref; e.g.
        // lifeTime 2 sets waitTime to 2 and despawns the effect after 2 seconds.
        if (lifeTime > 0f)
            waitTime = lifeTime;

        LeanPool.Despawn(effect, waitTime);

        return true;
    }
}
