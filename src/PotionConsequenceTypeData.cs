/*
 * Sorts each potion consequence into one of four categories, VeryNice, Nice, Mean or VeryMean,
 * which grade its effect on the exo and the level. Initialize builds one instance for each type
 * from OpenAllDoorsInLevel up to Length into Lookup, indexed by enum value, and ignores any later
 * call. Lookup must be filled before it is read, and it is the only collection of these instances.
 */
using UnityEngine;
using CustomLogic;

public class PotionConsequenceTypeData
{
	public PotionConsequenceType Type;
	public PotionConsequenceCategory Category = PotionConsequenceCategory.None;

	/// <summary>
	/// Slots for values below OpenAllDoorsInLevel are never filled and stay null.
	/// </summary>
	public static PotionConsequenceTypeData[] Lookup = new PotionConsequenceTypeData[(int) PotionConsequenceType.Length];

	public PotionConsequenceTypeData(PotionConsequenceType Type)
	{
		this.Type = Type;

		switch (this.Type)
		{
			// None and Length keep the None category instead of throwing, so constructing them
			// succeeds even though Initialize never does so.
			case PotionConsequenceType.None:
			case PotionConsequenceType.Length:
				break;
			case PotionConsequenceType.OpenAllDoorsInLevel:
			case PotionConsequenceType.AddLotsOfStealthToExo:
			case PotionConsequenceType.AddLotsOfAttackPowerToExo:
			case PotionConsequenceType.AddLotsOfHealthToExo:
			case PotionConsequenceType.AddLotsOfDamageResistanceToExo:
			case PotionConsequenceType.AddLotsOfAttackRangeToExo:
			case PotionConsequenceType.AddLotsOfSensorRangeToExo:
				this.Category = PotionConsequenceCategory.VeryNice;
				break;
			case PotionConsequenceType.HealExo:
			case PotionConsequenceType.ResupplyExo:
			case PotionConsequenceType.RestoreHackingPointsToExo:
			case PotionConsequenceType.RepairSystemDamageOnExo:
			case PotionConsequenceType.DisableMovementOfBotsInSensorRange:
			case PotionConsequenceType.DisableAttackOfBotsInSensorRange:
			case PotionConsequenceType.DestroyAllTrapsInSensorRange:
			case PotionConsequenceType.BerserkAllBotsInSensorRange:
				this.Category = PotionConsequenceCategory.Nice;
				break;
			case PotionConsequenceType.RemoveAllAmmoFromRandomExoWeapon:
			case PotionConsequenceType.DisableRandomExoSystem:
			case PotionConsequenceType.DrainAllHackingPointsFromExo:
			case PotionConsequenceType.DrainAllStealthPointsFromExo:
			case PotionConsequenceType.AllBotsInSensorRangeGainExtraActionPerTurn:
			case PotionConsequenceType.AllFlavorObjejctsInSensorRangeExplode:
			case PotionConsequenceType.Explode:
				this.Category = PotionConsequenceCategory.Mean;
				break;
			case PotionConsequenceType.MakeAllBotsInSensorRangeInvisible:
			case PotionConsequenceType.KillExo:
			case PotionConsequenceType.AlertAllBotsInLevel:
			case PotionConsequenceType.AddLotsOfAttackPowerToAllBotsInLevel:
			case PotionConsequenceType.AddLotsOfAttackRangeToAllBotsInLevel:
				this.Category = PotionConsequenceCategory.VeryMean;
				break;
			// Any consequence type added without a case throws here while Initialize runs.
			default:
				throw new System.Exception("PotionConsequenceTypeData.ctor: no switch case defined for PotionConsequenceType '" + this.Type + "'!");
		}
	}

	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if (HasInitialized)
			return;
		// Setting the flag before the loop means a second call returns at once and keeps the
		// existing entries.
		HasInitialized = true;
		for (PotionConsequenceType CurType=PotionConsequenceType.OpenAllDoorsInLevel; CurType < PotionConsequenceType.Length; ++CurType)
			Lookup[(int)CurType] = new PotionConsequenceTypeData(CurType);
	}

	/// <summary>
	/// The body is empty, so calling this loads nothing.
	/// </summary>
	public void PreloadAllImages()
	{
	}
}
