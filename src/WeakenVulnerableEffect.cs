/*
 * Relic effect type with no members beyond those of BaseRelicEffect.
 */
using UnityEngine;

public class WeakenVulnerableEffect : BaseRelicEffect
{
}
