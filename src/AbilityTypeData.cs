using System.Collections.Generic;

/// <summary>
/// One per AbilityType; the deprecated ones have no entry, so a use of one is dropped.
/// </summary>
public class AbilityTypeData
{
    public readonly AbilityType Type;
    public string Name = "";
    public string Description = "";
    public readonly AbilityMultiplayerModelType MultiplayerModelType = AbilityMultiplayerModelType.HostGeneratesResultForAll;
    /// <summary>
    /// The ability acts on the tile the exo faces (Game.Helper_DoActualLocalSecondBarAbilityLogic).
    /// </summary>
    public readonly bool TargetsTileDirectlyInFrontOfUser = false;
    public readonly bool RequiresOpenTerrainIfTargetingDirectlyInFront = false;
    /// <summary>
    /// Results a client may reach on its own when it replays an order the host already checked:
    /// its copy of the mission lags behind the host's until the replays arrive.
    /// </summary>
    public readonly List<AbilityUseResultType> ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned = new List<AbilityUseResultType>();

    public static readonly AbilityTypeData[] Lookup = new AbilityTypeData[(int)AbilityType.Length];

    private static readonly AbilityUseResultType[] missionStateResultTypes = {
        AbilityUseResultType.EntityNotFound, AbilityUseResultType.EntityHasNoTile, AbilityUseResultType.EntityCannotEnterTile,
        AbilityUseResultType.EntityCannotPathThere, AbilityUseResultType.WorldMapTileNotFound, AbilityUseResultType.WorldMapTileIsNotDoor,
        AbilityUseResultType.SystemNotFound
    };

    private AbilityTypeData(AbilityType Type)
    {
        this.Type = Type;
        switch (Type)
        {
            case AbilityType.PlayExitCrossChunkEffectFromMainMenu:
            case AbilityType.QuitGame:
            case AbilityType.QuitGameAndExitToOS:
                this.MultiplayerModelType = AbilityMultiplayerModelType.LocalOnly;
                break;
            case AbilityType.DeploySentryTurret:
            case AbilityType.DeployMine:
                this.RequiresOpenTerrainIfTargetingDirectlyInFront = true;
                this.TargetsTileDirectlyInFrontOfUser = true;
                break;
            case AbilityType.DoHacking:
            case AbilityType.Virus:
                this.TargetsTileDirectlyInFrontOfUser = true;
                break;
        }
        switch (Type)
        {
            case AbilityType.KeySingleTileMovementOrderFromPlayer:
            case AbilityType.WaitOrderFromPlayer:
            case AbilityType.DirectAttackOrderFromPlayer_GroundShot:
            case AbilityType.DirectAttackOrderFromPlayer_DirectShot:
            case AbilityType.DirectHackOrderFromPlayer:
            case AbilityType.StartSwitchToExo:
            case AbilityType.Whistle:
            case AbilityType.ToggleStealth:
            case AbilityType.DoHacking:
            case AbilityType.Virus:
            case AbilityType.SelfDestruct:
            case AbilityType.DeploySentryTurret:
            case AbilityType.DeployMine:
            case AbilityType.RemoveGameEntityFromAI:
                this.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.AddRange(missionStateResultTypes);
                break;
        }
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;
        for (AbilityType t = AbilityType.None + 1; t < AbilityType.Length; t++)
        {
            if (!t.ToString().EndsWith("_Deprecated"))
                Lookup[(int)t] = new AbilityTypeData(t);
        }
    }

    /// <summary>
    /// Fills in the texts once every table and the language are in.
    /// </summary>
    public static void PostInitializeAll()
    {
        for (int i = 0; i < Lookup.Length; i++)
        {
            if (Lookup[i] == null) continue;
            Lookup[i].Name = Language.Current.GetValue("AbilityType_Name_" + Lookup[i].Type);
            Lookup[i].Description = Language.Current.GetValue("AbilityType_Desc_" + Lookup[i].Type);
        }
    }
}
