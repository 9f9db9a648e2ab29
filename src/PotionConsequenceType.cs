namespace CustomLogic
{
	/// <summary>
	/// None first, then every real type in PotionConsequenceTypeData's switch order, then Length:
	/// its Initialize runs from OpenAllDoorsInLevel up to Length.
	/// </summary>
	public enum PotionConsequenceType
	{
		None,
		OpenAllDoorsInLevel,
		AddLotsOfStealthToExo,
		AddLotsOfAttackPowerToExo,
		AddLotsOfHealthToExo,
		AddLotsOfDamageResistanceToExo,
		AddLotsOfAttackRangeToExo,
		AddLotsOfSensorRangeToExo,
		HealExo,
		ResupplyExo,
		RestoreHackingPointsToExo,
		RepairSystemDamageOnExo,
		DisableMovementOfBotsInSensorRange,
		DisableAttackOfBotsInSensorRange,
		DestroyAllTrapsInSensorRange,
		BerserkAllBotsInSensorRange,
		RemoveAllAmmoFromRandomExoWeapon,
		DisableRandomExoSystem,
		DrainAllHackingPointsFromExo,
		DrainAllStealthPointsFromExo,
		AllBotsInSensorRangeGainExtraActionPerTurn,
		AllFlavorObjejctsInSensorRangeExplode,
		Explode,
		MakeAllBotsInSensorRangeInvisible,
		KillExo,
		AlertAllBotsInLevel,
		AddLotsOfAttackPowerToAllBotsInLevel,
		AddLotsOfAttackRangeToAllBotsInLevel,
		Length
	}
}
