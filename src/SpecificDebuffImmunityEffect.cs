/*
 * Only exposes which debuff type this relic blocks.
 */
using UnityEngine;

public class SpecificDebuffImmunityEffect : BaseRelicEffect
{
	[SerializeField] private eDebuffType debuffToBlock;

	public eDebuffType DebuffToBlock => debuffToBlock;
}
