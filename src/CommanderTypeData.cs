/*
 * Holds the settings for each commander type: city map scouting and deployment ranges, store
 * rarity quotas, loot and sale multipliers, and mission perks, plus a localized name, description
 * and two portraits. Initialize builds one instance for each type from Axis up to Length and
 * stores it in both Lookup, indexed by enum value, and List, in enum order. Either collection must
 * be filled before it is read. GetRarityOfNextStoreItem compares the quotas against
 * World.Instance.BuyableParts to pick the rarity the store still lacks.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using CustomLogic;

public class CommanderTypeData
{
	public CommanderType Type;
	public string Name;
	public string Description;
	public GameImage Portrait = null;
	public GameImage PortraitSmall = null;

	/// <summary>
	/// The base of 2 becomes 3 for Axis. GetEffectiveCityMapScoutingRangeBeyondDirect adds one more
	/// under the ShorterCampaign conduct.
	/// </summary>
	private int CityMapScoutingRangeBeyondDirect = 2;
	private int CityMapDeploymentRange = 1;
	public float LootQualityMultiplier = 1f;
	public float ExpeditionaryForceMultiplier = 1f;
	/// <summary>
	/// Per-rarity store quotas. Their sum, from GetMaxNumberOfStoreParts, is 12 by default and 36
	/// for Emma.
	/// </summary>
	private int StoreUncommonItemCount = 0;
	private int StoreRareItemCount = 5;
	private int StoreEpicItemCount = 7;
	private int StoreLegendaryItemCount = 0;

	public bool GetsBetterVarietyFromStore = false;
	public float SellingThingsToStorePriceMultiplier = 0.75f;
	public bool CanSeeGoalsAndThroughAllDoorsInMissions = false;
	public int FreeRespawnsPerMission = 0;

	/// <summary>
	/// Indexed by (int)CommanderType. Initialize never fills the slots for values below Axis, so
	/// they stay null.
	/// </summary>
	public static CommanderTypeData[] Lookup = new CommanderTypeData[(int)CommanderType.Length];
	public static readonly List<CommanderTypeData> List = new List<CommanderTypeData>();

	public CommanderTypeData(CommanderType Type)
	{
		this.Type = Type;

		// Each case only adjusts the defaults above, and Genji keeps all of them.
		switch (this.Type)
		{
			case CommanderType.None:
			case CommanderType.Length:
				// Returning here skips the name, description and portrait loading, so those stay
				// null for None and Length.
				return; //We're done
			case CommanderType.Axis:
				CityMapScoutingRangeBeyondDirect += 1;
				CityMapDeploymentRange += 1;
				break;
			case CommanderType.Emma:
				StoreUncommonItemCount = 9;
				StoreRareItemCount = 9;
				StoreEpicItemCount = 9;
				StoreLegendaryItemCount = 9;
				GetsBetterVarietyFromStore = true;
				SellingThingsToStorePriceMultiplier = 1f;
				break;
			case CommanderType.Meg:
				LootQualityMultiplier *= 1.5f;
				break;
			case CommanderType.Tuck:
				CanSeeGoalsAndThroughAllDoorsInMissions = true;
				break;
			case CommanderType.Genji:
				break;
			case CommanderType.Rey:
				FreeRespawnsPerMission = 2;
				break;
			default:
				// A commander type added without a case fails here, when Initialize constructs it.
				throw new System.Exception("CommanderTypeData.ctor: no switch case defined for CommanderType '" + this.Type + "'!");
		}

		//set info
		Name = Language.Current.GetValue("Commander_Name_" + this.Type);
		Description = Language.Current.GetValue("Commander_Desc_" + this.Type);

		//load images
		Portrait = Game.Instance.LoadImage("Portraits/" + this.Type, 256, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
		PortraitSmall = Game.Instance.LoadImage("Portraits/" + this.Type + "_Small", 64, CompressionType.None, TextureWrapMode.Clamp);
	}

	private static bool HasInitialized = false;
	public static void Initialize()
	{
		// The guard makes repeated calls do nothing, so List never receives duplicates.
		if (HasInitialized)
			return;
		HasInitialized = true;
		for (CommanderType CurType=CommanderType.Axis; CurType < CommanderType.Length; ++CurType)
		{
			Lookup[(int)CurType] = new CommanderTypeData(CurType);
			List.Add(Lookup[(int)CurType]);
		}
	}

	public void PreloadAllImages()
	{
		if (Portrait != null)
			Portrait.CheckIfNeedsToLoad();
		if (PortraitSmall != null)
			PortraitSmall.CheckIfNeedsToLoad();
	}

	public int GetMaxNumberOfStoreParts()
	{
		return StoreUncommonItemCount + StoreRareItemCount + StoreEpicItemCount + StoreLegendaryItemCount;
	}

	/// <summary>
	/// Counts the current store stock by rarity, then returns the highest rarity whose quota is not
	/// yet met, or None when every quota is full. With the default quotas (Legendary 0, Epic 7,
	/// Rare 5, Uncommon 0) and a stock of 7 epics and 2 rares, Legendary is skipped because 0 &lt;
	/// 0 is false, Epic is skipped because 7 &lt; 7 is false, and Rare is returned.
	/// </summary>
	public SystemModuleRarity GetRarityOfNextStoreItem()
	{
		int NumLegendarySoFar = 0;
		int NumEpicSoFar = 0;
		int NumRareSoFar = 0;
		int NumUncommonSoFar = 0;
		for (int i=0; i < World.Instance.BuyableParts.Count; ++i)
		{
			SystemModule StoreSys = World.Instance.BuyableParts[i];
			// Parts of any other rarity are not counted toward a quota.
			switch (StoreSys.RarityData.Type)
			{
				case SystemModuleRarity.Uncommon: ++NumUncommonSoFar; break;
				case SystemModuleRarity.Rare: ++NumRareSoFar; break;
				case SystemModuleRarity.Epic: ++NumEpicSoFar; break;
				case SystemModuleRarity.Legendary: ++NumLegendarySoFar; break;
			}
		}

		if (NumLegendarySoFar < StoreLegendaryItemCount)
			return SystemModuleRarity.Legendary;
		
		if (NumEpicSoFar < StoreEpicItemCount)
			return SystemModuleRarity.Epic;
		
		if (NumRareSoFar < StoreRareItemCount)
			return SystemModuleRarity.Rare;
		
		if (NumUncommonSoFar < StoreUncommonItemCount)
			return SystemModuleRarity.Uncommon;
		
		return SystemModuleRarity.None;
	}

	public int GetEffectiveCityMapScoutingRangeBeyondDirect()
	{
		int Result = CityMapScoutingRangeBeyondDirect;
		// The ShorterCampaign conduct adds one, so Axis's 3 becomes 4.
		if (World.Instance.EnabledConducts.Contains(ConductType.ShorterCampaign)) ++Result;
		return Result;
	}

	public int GetEffectiveCityMapDeploymentRange()
	{
		int Result = CityMapDeploymentRange;
		// The same conduct bonus applies here, so Axis's deployment range of 2 becomes 3.
		if (World.Instance.EnabledConducts.Contains(ConductType.ShorterCampaign)) ++Result;
		return Result;
	}
}
