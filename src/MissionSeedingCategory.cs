/*
 * Seeding frequency tiers from CommonFrequent down to Rare; Length is 5.
 */
using UnityEngine;

public enum MissionSeedingCategory {
	None,
	CommonFrequent,
	CommonInfrequent,
	Uncommon,
	Rare,

	Length
}
