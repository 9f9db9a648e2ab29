using System;
using System.Collections.Generic;
using CustomLogic;

/// <summary>
/// The state of one campaign and, while one runs, of its mission, with the lookups into it. The
/// behaviour that starts, saves and plays them lives in the other World.*.cs files.
/// </summary>
public partial class World
{
    public static readonly World Instance = new World();

    #region Campaign
    public CityMapType CityMapType;
    /// <summary>Null while no campaign exists.</summary>
    public GeneralDifficultyData Difficulty;
    /// <summary>Null while no campaign exists.</summary>
    public CommanderTypeData CommanderData;
    public readonly List<ConductType> EnabledConducts = new List<ConductType>();
    public bool IsIronman = false;
    public bool IsMultiplayer = false;
    /// <summary>The save name an ironman campaign always saves to.</summary>
    public string AutosaveName = "";
    public int Credits = 0;
    public int DaysLeft = 0;
    public int HQHealth = 0;
    public int ManufacturingLevel = 0;
    public int TotalScore = 0;
    public float WorldSecondActuallyPlayed = 0;
    public DateTime StartedPlayingAt = DateTime.Now;
    public GameEndType DetectedCampaignEnd = GameEndType.None;
    /// <summary>Zero-based level per rated robot type; sized once at startup by GameEntityTypeData.Initialize.</summary>
    public int[] CurrentLevelByRobotIndex = new int[0];
    /// <summary>The hidden consequence of each potion index, and which of them the player has already seen.</summary>
    public PotionConsequenceType[] PotionConsequencesByPotionIndex = new PotionConsequenceType[0];
    public bool[] PotionIndexesKnown = new bool[0];
    /// <summary>Opt-outs chosen for this run of the program only; not cleared with the campaign.</summary>
    public readonly bool[] ThisSessionOptOutStatuses = new bool[(int)OptOutType.Length];
    public LastMissionBot[] LastMissionBots = new LastMissionBot[0];
    public CampaignAchievementData CampaignAchievementData = new CampaignAchievementData();

    public readonly List<CityMapNode> AllCityMapNodes = new List<CityMapNode>();
    public readonly List<ExoPod> AllExoPods = new List<ExoPod>();
    public readonly List<PlayerAccount> AllPlayerAccounts = new List<PlayerAccount>();
    public readonly List<SystemModule> InventoryParts = new List<SystemModule>();
    public readonly List<SystemModule> ArchivedParts = new List<SystemModule>();
    public readonly List<SystemModule> BuyableParts = new List<SystemModule>();
    public readonly List<SystemModule> BuybackableParts = new List<SystemModule>();
    #endregion

    #region Mission
    /// <summary>-1 while no mission is in progress.</summary>
    public int MissionFromCityMapNodeID = -1;
    public int MapRandomSeed = 0;
    public int RobotPopulation = 0;
    public GameEndType DetectedMissionEnd = GameEndType.None;
    /// <summary>Of the commander's FreeRespawnsPerMission.</summary>
    public int FreeRespawnsUsedThisMission = 0;
    /// <summary>The layout the mission was generated from; null when none is kept.</summary>
    public MissionMapDefinition CurrentMissionMapDefinition = null;
    public readonly List<WorldMapTile> AllMapTilesAbsolutelyEverything = new List<WorldMapTile>();
    /// <summary>Every tile except the out-of-bounds ones.</summary>
    public readonly List<WorldMapTile> AllMapTilesInPlay = new List<WorldMapTile>();
    private readonly Dictionary<long, WorldMapTile> mapTilesByLocation = new Dictionary<long, WorldMapTile>();
    private readonly Dictionary<int, WorldMapTile> mapTilesByID = new Dictionary<int, WorldMapTile>();
    /// <summary>The units standing on tiles; an exo waiting off the map is held by its pod only.</summary>
    public readonly List<GameEntity> AllGameEntities = new List<GameEntity>();
    /// <summary>-1 when nothing is selected.</summary>
    public int LocalSelectedEntityID = -1;
    /// <summary>Element 0 is the replay being played back.</summary>
    public readonly List<ActionReplay> OfficialActionReplaysToPlay = new List<ActionReplay>();
    public GameEntity PlaybackActionReplayCurrentEntity = null;
    public float PlaybackActionReplayPauseTimeAtEnd = 0;
    public bool SkipNextFrame = false;
    public MissionAchievementData MissionAchievementData = new MissionAchievementData();
    #endregion

    #region Primary keys
    public int GlobalLastCityMapNodePrimaryKeyID = 0;
    public int GlobalLastEntitySystemPrimaryKeyID = 0;
    public int GlobalLastExoPodPrimaryKeyID = 0;
    public int GlobalLastGameEntityPrimaryKeyID = 0;
    public int GlobalLastMapTilePrimaryKeyID = 0;

    public int GetNextCityMapNodePrimaryKeyID() { return ++this.GlobalLastCityMapNodePrimaryKeyID; }
    public int GetNextEntitySystemPrimaryKeyID() { return ++this.GlobalLastEntitySystemPrimaryKeyID; }
    public int GetNextExoPodPrimaryKeyID() { return ++this.GlobalLastExoPodPrimaryKeyID; }
    public int GetNextGameEntityPrimaryKeyID() { return ++this.GlobalLastGameEntityPrimaryKeyID; }
    public int GetNextMapTilePrimaryKeyID() { return ++this.GlobalLastMapTilePrimaryKeyID; }
    #endregion

    #region Clearing
    /// <summary>
    /// Forgets the campaign, its mission and the player accounts; the robot-level array keeps its
    /// size and the session opt-outs stay.
    /// </summary>
    public void ClearAllState()
    {
        this.ClearAllMissionLevelData();
        this.CityMapType = default( CityMapType );
        this.Difficulty = null;
        this.CommanderData = null;
        this.EnabledConducts.Clear();
        this.IsIronman = false;
        this.IsMultiplayer = false;
        this.AutosaveName = "";
        this.Credits = this.DaysLeft = this.HQHealth = this.ManufacturingLevel = this.TotalScore = 0;
        this.WorldSecondActuallyPlayed = 0;
        this.StartedPlayingAt = DateTime.Now;
        this.DetectedCampaignEnd = GameEndType.None;
        Array.Clear( this.CurrentLevelByRobotIndex, 0, this.CurrentLevelByRobotIndex.Length );
        this.PotionConsequencesByPotionIndex = new PotionConsequenceType[0];
        this.PotionIndexesKnown = new bool[0];
        this.LastMissionBots = new LastMissionBot[0];
        this.CampaignAchievementData = new CampaignAchievementData();
        this.AllCityMapNodes.Clear();
        this.AllExoPods.Clear();
        this.AllPlayerAccounts.Clear();
        this.InventoryParts.Clear();
        this.ArchivedParts.Clear();
        this.BuyableParts.Clear();
        this.BuybackableParts.Clear();
        this.GlobalLastCityMapNodePrimaryKeyID = this.GlobalLastEntitySystemPrimaryKeyID = this.GlobalLastExoPodPrimaryKeyID = 0;
        this.GlobalLastGameEntityPrimaryKeyID = this.GlobalLastMapTilePrimaryKeyID = 0;
        this.SkipNextFrame = false;
    }

    /// <summary>
    /// Forgets the mission: its tiles, units, selection, replays and end state. The pods lose their
    /// incarnations that were off the map. The next draws centre the view anew, on the map's bounds.
    /// </summary>
    public void ClearAllMissionLevelData()
    {
        this.MissionFromCityMapNodeID = -1;
        this.MapRandomSeed = 0;
        this.RobotPopulation = 0;
        this.DetectedMissionEnd = GameEndType.None;
        this.FreeRespawnsUsedThisMission = 0;
        this.CurrentMissionMapDefinition = null;
        this.AllMapTilesAbsolutelyEverything.Clear();
        this.AllMapTilesInPlay.Clear();
        this.mapTilesByLocation.Clear();
        this.mapTilesByID.Clear();
        this.AllGameEntities.Clear();
        this.LocalSelectedEntityID = -1;
        this.OfficialActionReplaysToPlay.Clear();
        this.PlaybackActionReplayCurrentEntity = null;
        this.PlaybackActionReplayPauseTimeAtEnd = 0;
        Game.Instance.HasCenteredViewportAccumulatedTime = 0;
        this.MissionAchievementData = new MissionAchievementData();
        this.robotTurnIsDue = false;
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
            this.AllExoPods[i].CurrentMissionIncarnationNotOnTheMap = null;
    }
    #endregion

    #region Lookups
    public bool GetIsInMission()
    {
        return this.MissionFromCityMapNodeID != -1;
    }

    /// <summary>True once a campaign exists to join.</summary>
    public bool GetIsLoaded()
    {
        return this.AllCityMapNodes.Count > 0;
    }

    /// <summary>
    /// Registers a new tile. With CalculateAdjacencyNow the tile and its four neighbours are linked
    /// at once; otherwise the caller links them when the map is complete.
    /// </summary>
    public void AddMapTile( WorldMapTile Tile, bool CalculateAdjacencyNow )
    {
        this.AllMapTilesAbsolutelyEverything.Add( Tile );
        if ( Tile.MutableOfficial.TypeData.SpecialFunction != WorldMapTileSpecialFunction.OutOfBounds )
            this.AllMapTilesInPlay.Add( Tile );
        this.mapTilesByLocation[GetLocationKey( Tile.WorldMapCoordinateCol, Tile.WorldMapCoordinateRow )] = Tile;
        this.mapTilesByID[Tile.MapTilePrimaryKeyID] = Tile;
        if ( !CalculateAdjacencyNow )
            return;
        Tile.CalculateAdjacentMapTilesOnceOnly();
        for ( int i = 0; i < 4; i++ )
        {
            WorldMapTile Neighbor = Tile.GetAdjacentTileByIndex( i );
            if ( Neighbor != null )
                Neighbor.CalculateAdjacentMapTilesOnceOnly();
        }
    }

    private static long GetLocationKey( int Col, int Row )
    {
        return ( (long)Col << 32 ) | (uint)Row;
    }

    public WorldMapTile FindMapTileAtWorldMapLocationInWorldMapCoordinates( int Col, int Row )
    {
        WorldMapTile Tile;
        this.mapTilesByLocation.TryGetValue( GetLocationKey( Col, Row ), out Tile );
        return Tile;
    }

    public WorldMapTile FindMapTileAtWorldMapLocationInWorldMapCoordinates( ZenmevelPoint Location )
    {
        return this.FindMapTileAtWorldMapLocationInWorldMapCoordinates( Location.X, Location.Y );
    }

    public WorldMapTile FindMapTileByPrimaryKeyID( int MapTileID )
    {
        WorldMapTile Tile;
        this.mapTilesByID.TryGetValue( MapTileID, out Tile );
        return Tile;
    }

    public int GetCountOfMapTilesThatMeet( WorldMapTile.MapTileEvaluatorDelegate Evaluator )
    {
        int Count = 0;
        for ( int i = 0; i < this.AllMapTilesInPlay.Count; i++ )
        {
            if ( Evaluator( this.AllMapTilesInPlay[i] ) )
                Count++;
        }
        return Count;
    }

    public CityMapNode FindCityMapNodeByID( int NodeID )
    {
        for ( int i = 0; i < this.AllCityMapNodes.Count; i++ )
        {
            if ( this.AllCityMapNodes[i].PrimaryKeyID == NodeID )
                return this.AllCityMapNodes[i];
        }
        return null;
    }

    public ExoPod FindExoPodByID( int ExoPodID )
    {
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            if ( this.AllExoPods[i].PrimaryKeyID == ExoPodID )
                return this.AllExoPods[i];
        }
        return null;
    }

    /// <summary>Units are shared by the official and the AI state, so IsForAI finds the same unit.</summary>
    public GameEntity FindGameEntityByID( int EntityID, bool IsForAI = false )
    {
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            if ( this.AllGameEntities[i].PrimaryKeyID == EntityID )
                return this.AllGameEntities[i];
        }
        return null;
    }

    /// <summary>The pod's unit on the map, or null (also outside a mission).</summary>
    public GameEntity GetEntityInMissionByExoPodID( int ExoPodID )
    {
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            GameEntity Entity = this.AllGameEntities[i];
            if ( Entity.TypeData.Category == GameEntityCategory.Exo && Entity.ExoPodID == ExoPodID )
                return Entity;
        }
        return null;
    }

    /// <summary>Index of the pod in AllExoPods, or -1.</summary>
    public int GetExoPodIndexOfEntityInMissionByExoPodID( int ExoPodID )
    {
        ExoPod Pod = this.FindExoPodByID( ExoPodID );
        return Pod == null ? -1 : this.AllExoPods.IndexOf( Pod );
    }

    /// <summary>The selected unit when it is an exo, otherwise null.</summary>
    public GameEntity GetLocalExoEntity()
    {
        GameEntity Entity = this.FindGameEntityByID( this.LocalSelectedEntityID );
        if ( Entity == null || Entity.TypeData.Category != GameEntityCategory.Exo )
            return null;
        return Entity;
    }

    /// <summary>The exo units that stand on a tile of the map; built anew on each read.</summary>
    public List<GameEntity> AllExosOnMap
    {
        get
        {
            List<GameEntity> Result = new List<GameEntity>();
            for ( int i = 0; i < this.AllGameEntities.Count; i++ )
            {
                GameEntity Entity = this.AllGameEntities[i];
                if ( Entity.TypeData.Category == GameEntityCategory.Exo && Entity.GetMutable( false ).CurrentMapTile != null )
                    Result.Add( Entity );
            }
            return Result;
        }
    }

    /// <summary>Element 0 of OfficialActionReplaysToPlay, or null.</summary>
    public ActionReplay PlaybackActionReplay
    {
        get { return this.OfficialActionReplaysToPlay.Count > 0 ? this.OfficialActionReplaysToPlay[0] : null; }
    }

    /// <summary>
    /// Every pod still alive must generate at least the power its parts consume. The names of the
    /// pods that do not are added to Buffer, one a line, when a buffer is given.
    /// </summary>
    public bool GetAreAllExosPowerBalanced( ZenmevelCharacterBuffer Buffer )
    {
        bool Result = true;
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            ExoPod Pod = this.AllExoPods[i];
            if ( Pod.IsPermanentlyDead || Pod.GetPowerGenerated() >= Pod.GetPowerConsumed() )
                continue;
            Result = false;
            if ( Buffer != null )
                Buffer.Add( Pod.Name ).Add( "\n" );
        }
        return Result;
    }

    /// <summary>None has no list.</summary>
    public List<SystemModule> GetPartListByStorageType( SystemModuleStorageType StorageType )
    {
        switch ( StorageType )
        {
            case SystemModuleStorageType.Inventory: return this.InventoryParts;
            case SystemModuleStorageType.Archive: return this.ArchivedParts;
            case SystemModuleStorageType.Buyable: return this.BuyableParts;
            case SystemModuleStorageType.Buybackable: return this.BuybackableParts;
            default: return null;
        }
    }

    public SystemModule FindPartByID( SystemModuleStorageType StorageType, int ModuleID )
    {
        List<SystemModule> Parts = this.GetPartListByStorageType( StorageType );
        if ( Parts == null )
            return null;
        for ( int i = 0; i < Parts.Count; i++ )
        {
            if ( Parts[i] != null && Parts[i].PrimaryKeyID == ModuleID )
                return Parts[i];
        }
        return null;
    }

    public bool GetEffectiveOptOut( OptOutType Type )
    {
        return Game.Instance.GameSettings.OptOutStatuses[(int)Type] || this.ThisSessionOptOutStatuses[(int)Type];
    }

    public bool GetIsPotionIndexKnown( int PotionIndex )
    {
        return PotionIndex >= 0 && PotionIndex < this.PotionIndexesKnown.Length && this.PotionIndexesKnown[PotionIndex];
    }

    /// <summary>None for an index no potion has (such as -1).</summary>
    public PotionConsequenceType GetPotionConsequenceForIndex( int PotionIndex )
    {
        if ( PotionIndex < 0 || PotionIndex >= this.PotionConsequencesByPotionIndex.Length )
            return PotionConsequenceType.None;
        return this.PotionConsequencesByPotionIndex[PotionIndex];
    }
    #endregion

    #region Player accounts
    public PlayerAccount GetPlayerAccountByPrimaryID( int PlayerPrimaryKeyID )
    {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
        {
            if ( this.AllPlayerAccounts[i].PlayerPrimaryKeyID == PlayerPrimaryKeyID )
                return this.AllPlayerAccounts[i];
        }
        return null;
    }

    public PlayerAccount GetPlayerAccountByConnectionIndex( int ConnectionIndex )
    {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
        {
            if ( this.AllPlayerAccounts[i].CurrentConnectionIndex == ConnectionIndex )
                return this.AllPlayerAccounts[i];
        }
        return null;
    }

    public PlayerAccount GetPlayerAccountBySlotOnServer( int SlotOnServer )
    {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
        {
            if ( this.AllPlayerAccounts[i].SlotOnServer == SlotOnServer )
                return this.AllPlayerAccounts[i];
        }
        return null;
    }

    public PlayerAccount FindPlayerAccountByCustomerIDAndUsername( string CustomerIDAndUsername )
    {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
        {
            if ( this.AllPlayerAccounts[i].Username == CustomerIDAndUsername )
                return this.AllPlayerAccounts[i];
        }
        return null;
    }

    public void ServerOnlySendToAllPlayers( NetworkMessageType Type, ZenmevelSerializationBuffer Buffer )
    {
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
            this.AllPlayerAccounts[i].ServerOnlySendMessageToThisAccount( Type, Buffer );
    }

    /// <summary>
    /// The exos are the squad's, shared by every player: which one a player commands is that
    /// machine's own selection (LocalSelectedEntityID), so a joining player has them all already.
    /// </summary>
    public void AssignFirstAvailableExoToPlayerIfHasNone( PlayerAccount Account )
    {
    }

    /// <summary>The host listens while a multiplayer campaign runs, and stops otherwise.</summary>
    public void CheckForStartOrStopServerListening()
    {
        bool ShouldListen = this.IsMultiplayer && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost;
        if ( ShouldListen )
            NetworkServerWrapper.Instance.StartListening();
        else
            NetworkServerWrapper.Instance.ShutDown( false );
    }
    #endregion

    #region Viewport
    /// <summary>
    /// Without Force this only follows a unit during a mission. With Force the view goes to the
    /// selected unit, or on the city map to the HQ node; Smooth slides it there instead of jumping.
    /// </summary>
    public void CenterOnCurrentSelectedUnit( bool Smooth, bool Force )
    {
        if ( !Force )
        {
            if ( this.GetIsInMission() && this.PlaybackActionReplayCurrentEntity != null && this.PlaybackActionReplayCurrentEntity.PrimaryKeyID == this.LocalSelectedEntityID )
                this.CenterOnCurrentPlaybackUnit( Smooth );
            return;
        }
        ZenmevelPoint Point;
        if ( this.GetIsInMission() )
        {
            GameEntity Entity = this.FindGameEntityByID( this.LocalSelectedEntityID );
            if ( Entity == null )
                return;
            Point = Entity.CalculateDrawLocationPlusLerp();
        }
        else
        {
            CityMapNode HQ = null;
            for ( int i = 0; i < this.AllCityMapNodes.Count && HQ == null; i++ )
            {
                if ( this.AllCityMapNodes[i].TypeData.IsHQNode )
                    HQ = this.AllCityMapNodes[i];
            }
            if ( HQ == null )
                return;
            Point = HQ.Location;
        }
        if ( Smooth )
            Game.Instance.SmoothlyMoveCenterTo( Point.X, Point.Y );
        else
            Game.Instance.CenterViewportOn( Point.X, Point.Y );
    }

    /// <summary>Jumps to the selected exo, or to the first exo on the map when none is selected.</summary>
    public void CenterViewportOnCurrentExo()
    {
        GameEntity Exo = this.GetLocalExoEntity();
        List<GameEntity> Exos = this.AllExosOnMap;
        if ( Exo == null && Exos.Count > 0 )
            Exo = Exos[0];
        if ( Exo == null )
            return;
        ZenmevelPoint Point = Exo.CalculateDrawLocation();
        Game.Instance.CenterViewportOn( Point.X, Point.Y );
    }
    #endregion
}
