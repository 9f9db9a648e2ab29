using UnityEngine;

/// <summary>
/// One entry per city map node type, built once by Initialize and reached through Lookup by the
/// enum's integer value; the None slot stays null.
/// </summary>
public class CityMapNodeTypeData
{
    public CityMapNodeType Type;
    public string Name;
    public string Description;
    public GameImage Icon = null;
    /// <summary>
    /// Shown while the node lies beyond the deployment range.
    /// </summary>
    public GameImage IconPotential = null;

    /// <summary>
    /// None means the node launches no mission.
    /// </summary>
    public MissionMapType MissionMapType = MissionMapType.Standard;
    /// <summary>
    /// What wins the mission. None: an exo reaching an ExoExit tile is the only way.
    /// </summary>
    public MissionVictoryConditionType MissionVictoryConditionType = MissionVictoryConditionType.AllEnemiesDestroyed;
    public bool IsHQNode = false;
    public bool IsLargeNode = false;
    /// <summary>
    /// A lost mission leaves the node attemptable.
    /// </summary>
    public bool NeverMarkLost = false;
    public int DaysToElapseOnEnd = 1;
    public int MissionScoreFromWinning = 100;
    public int MissionScoreFromLosing = 0;

    /// <summary>
    /// On a win, PartsRewardMagnitude parts per remaining tile of this type; with None, per
    /// surviving exo instead.
    /// </summary>
    public WorldMapTileType PartsRewardBasedOnRemainingNumberOfTile = WorldMapTileType.None;
    public int PartsRewardMagnitude = 1;
    public SystemModuleRarity MinimumRarityToGrant = SystemModuleRarity.Uncommon;
    /// <summary>
    /// False means a win here keeps the robots from gaining levels as the days pass.
    /// </summary>
    public bool AreLevelsGrantedAfterThisMission = true;
    /// <summary>
    /// Either flag fills the mission from the final battle's bot list (World.LastMissionBots), so
    /// the bots killed here are no longer there at the end.
    /// </summary>
    public bool KilledNormalEnemiesAreDeductedFromFinalBattle = false;
    public bool KilledBossEnemiesAreDeductedFromFinalBattle = false;

    public static CityMapNodeTypeData[] Lookup = new CityMapNodeTypeData[(int)CityMapNodeType.Length];

    public CityMapNodeTypeData( CityMapNodeType Type )
    {
        this.Type = Type;

        switch ( this.Type )
        {
            case CityMapNodeType.HomeCommand:
                // The HQ itself launches nothing until the days run out and it becomes HomeCommandDefense.
                this.MissionMapType = MissionMapType.None;
                this.IsHQNode = true;
                this.IsLargeNode = true;
                this.NeverMarkLost = true;
                break;
            case CityMapNodeType.HomeCommandDefense:
                // The final battle: the robots that are left attack the HQ.
                this.IsHQNode = true;
                this.IsLargeNode = true;
                this.NeverMarkLost = true;
                this.MissionScoreFromWinning = 500;
                this.KilledNormalEnemiesAreDeductedFromFinalBattle = true;
                this.KilledBossEnemiesAreDeductedFromFinalBattle = true;
                break;
            case CityMapNodeType.RobotCommandCenter:
                this.MissionVictoryConditionType = MissionVictoryConditionType.RobotCommandComputerDestroyed;
                this.IsLargeNode = true;
                this.MissionScoreFromWinning = 250;
                this.MinimumRarityToGrant = SystemModuleRarity.Rare;
                break;
            case CityMapNodeType.Assassination:
                this.MissionVictoryConditionType = MissionVictoryConditionType.AllBossesDestroyed;
                this.KilledBossEnemiesAreDeductedFromFinalBattle = true;
                break;
            case CityMapNodeType.HostageRescue:
                this.MissionVictoryConditionType = MissionVictoryConditionType.HostagesSaved;
                this.PartsRewardBasedOnRemainingNumberOfTile = WorldMapTileType.HumanCryopod;
                break;
            case CityMapNodeType.Factory:
                this.MissionVictoryConditionType = MissionVictoryConditionType.RobotFabricationMachineDestroyed;
                this.AreLevelsGrantedAfterThisMission = false;
                break;
            case CityMapNodeType.Hacker:
                this.MissionVictoryConditionType = MissionVictoryConditionType.InvincibleRobotControlComputerDestroyed;
                break;
            case CityMapNodeType.Destruction:
                this.MissionVictoryConditionType = MissionVictoryConditionType.ReactorDestroyed;
                break;
            case CityMapNodeType.Outrun:
            case CityMapNodeType.Blockade:
                this.MissionVictoryConditionType = MissionVictoryConditionType.None;
                break;
            case CityMapNodeType.Armory:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToArmory;
                break;
            case CityMapNodeType.ScienceStation:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToScienceStation;
                break;
            case CityMapNodeType.PartsFab:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToPartsFabricator;
                break;
            case CityMapNodeType.Shieldworks:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToShieldworks;
                break;
            case CityMapNodeType.ReactorFab:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToReactorFabricator;
                break;
            case CityMapNodeType.PropulsionLab:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToPropulsionLab;
                break;
            case CityMapNodeType.Salvage:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToConstructionVehicle;
                break;
            case CityMapNodeType.FuelDepot:
                this.MissionVictoryConditionType = MissionVictoryConditionType.LargeFuelDepotTankDestroyed;
                break;
            case CityMapNodeType.Bahamut:
                this.MissionVictoryConditionType = MissionVictoryConditionType.StandingNextToBahamutDevice;
                break;
            case CityMapNodeType.OfficeBuilding:
            case CityMapNodeType.Firefight:
            case CityMapNodeType.Overdrive:
            case CityMapNodeType.TrainingGround:
                break;
            default:
                throw new System.Exception( "CityMapNodeTypeData.ctor: no switch case defined for CityMapNodeType '" + this.Type + "'!" );
        }

        this.Name = Language.Current.GetValue( "CityMapNode_Name_" + this.Type );
        this.Description = Language.Current.GetValue( "CityMapNode_Desc_" + this.Type );
        this.Icon = Game.Instance.LoadImage( "CityMap/" + this.Type, 128, CompressionType.None, TextureWrapMode.Clamp );
        this.IconPotential = Game.Instance.LoadImage( "CityMap/" + this.Type + "_Potential", 128, CompressionType.None, TextureWrapMode.Clamp );
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( CityMapNodeType Type = CityMapNodeType.None + 1; Type < CityMapNodeType.Length; Type++ )
            Lookup[(int)Type] = new CityMapNodeTypeData( Type );
    }

    public void PreloadAllImages()
    {
        if ( this.Icon != null )
            this.Icon.CheckIfNeedsToLoad();
        if ( this.IconPotential != null )
            this.IconPotential.CheckIfNeedsToLoad();
    }
}
