/*
 * A scene component holding a relic's data asset and exposing it read-only.
 */
using UnityEngine;

public class Relic : MonoBehaviour
{
    [SerializeField] private RelicSO relicData;
    public RelicSO Data => relicData;
}
