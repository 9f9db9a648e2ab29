using System;
using System.Collections.Generic;
using AssemblyCSharp.Assets.Code.AI_Scripting;

/// <summary>
/// The simulation of a mission turn by turn, its end, and the campaign between missions. The
/// per-step methods run on the city map as well, where they have nothing to do.
/// </summary>
public partial class World
{
    /// <summary>Seconds a replay takes to play back at playback speed 1.</summary>
    private const float ReplaySecondsAtSpeedOne = 0.4f;
    /// <summary>How near a blinding robot (ClampsSightRangeOfNearbyExos) cuts an exo's sight, and to how far.</summary>
    private const int BlindingRange = 5;
    /// <summary>Under the AutoWait conduct, the seconds the players' turn may go without an order before the local exo waits by itself.</summary>
    private const float AutoWaitSeconds = 5f;
    private float secondsWithoutOrder = 0;

    /// <summary>Set when an order that ends the player's turn becomes official; the robots act once it has played.</summary>
    private bool robotTurnIsDue = false;
    private ZenmevelPoint playbackStartPoint;
    private readonly List<ActionReplay> workingNewReplays = new List<ActionReplay>();

    /// <summary>
    /// Units that died leave their tiles once their own replay is over, and what their type does
    /// on death happens. They stay in AllGameEntities, so the end of the mission can still count
    /// them. An exo the commander's free respawns bring back waits until RemoveGameEntityFromAI
    /// has made its death official here, which would otherwise kill it again.
    /// </summary>
    public void GeneralPerLoopCleanupOnAllMachines()
    {
        if ( !this.GetIsInMission() )
            return;
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            GameEntity Entity = this.AllGameEntities[i];
            if ( Entity == this.PlaybackActionReplayCurrentEntity || Entity.GetMutable( false ).CurrentMapTile == null || Entity.GetMutable( false ).CalculateCurrentHealth() > 0 )
                continue;
            bool Respawns = Entity.TypeData.Category == GameEntityCategory.Exo && this.FreeRespawnsUsedThisMission < this.CommanderData.FreeRespawnsPerMission;
            if ( Respawns && !Entity.iHaveAlreadyLoggedMyDeath )
                continue;
            this.DoOnDeathRules( Entity );
            WorldMapTile Tile = Entity.GetMutable( false ).CurrentMapTile;
            for ( int Copy = 0; Copy < 2; Copy++ )
            {
                AIMutableGameEntityData Mutable = Entity.GetMutable( Copy == 1 );
                if ( Mutable.CurrentMapTile != null && Mutable.CurrentMapTile.GetMutable( Copy == 1 ).EntityOnThisTile == Entity )
                    Mutable.CurrentMapTile.GetMutable( Copy == 1 ).EntityOnThisTile = null;
                Mutable.CurrentMapTile = null;
            }
            if ( Respawns )
                this.RespawnExo( Entity, Tile );
            else if ( Entity.TypeData.Category == GameEntityCategory.Exo )
                this.WarpInNextExo( Entity, Tile );
        }
    }

    /// <summary>
    /// A free respawn: the exo comes back with full health on a free tile of the start area (on
    /// the tile where it fell when none is free).
    /// </summary>
    private void RespawnExo( GameEntity Exo, WorldMapTile Fallen )
    {
        this.FreeRespawnsUsedThisMission++;
        Exo.iHaveAlreadyLoggedMyDeath = false;
        WorldMapTile Tile = this.AllMapTilesInPlay.Find( T => T.MutableOfficial.TypeData.TileType == WorldMapTileType.ExoStart && T.MutableOfficial.EntityOnThisTile == null ) ?? Fallen;
        for ( int Copy = 0; Copy < 2; Copy++ )
        {
            AIMutableGameEntityData Mutable = Exo.GetMutable( Copy == 1 );
            Mutable.HealthLost = Mutable.DamageTakenThatIsEligibleForRegen = 0;
            Tile.GetMutable( Copy == 1 ).AddEntityToTile( Exo, null );
        }
        this.UpdateFogOfWar();
    }

    /// <summary>
    /// A dead exo's tile (and the selection) goes to the next pod's exo that waits off the map, as a
    /// switch would; with none left the mission is lost.
    /// </summary>
    private void WarpInNextExo( GameEntity Dead, WorldMapTile Tile )
    {
        int Count = this.AllExoPods.Count, Start = this.GetExoPodIndexOfEntityInMissionByExoPodID( Dead.ExoPodID );
        for ( int n = 1; n <= Count; n++ )
        {
            ExoPod Pod = this.AllExoPods[( Start + n + Count ) % Count];
            GameEntity Incoming = Pod.CurrentMissionIncarnationNotOnTheMap;
            if ( Incoming == null || Incoming.GetMutable( false ).CalculateCurrentHealth() <= 0 )
                continue;
            Pod.CurrentMissionIncarnationNotOnTheMap = null;
            Tile.GetMutable( false ).AddEntityToTile( Incoming, null );
            Tile.GetMutable( true ).AddEntityToTile( Incoming, null );
            this.AllGameEntities.Add( Incoming );
            if ( this.LocalSelectedEntityID == Dead.PrimaryKeyID )
                this.LocalSelectedEntityID = Incoming.PrimaryKeyID;
            this.UpdateFogOfWar();
            return;
        }
    }

    /// <summary>
    /// Score, then around the dead unit: its side alerted, an EMP disabling every system, robots
    /// turned berserk, allies that die with it; last, its systems that trigger on death fire.
    /// </summary>
    private void DoOnDeathRules( GameEntity Dead )
    {
        GameEntityTypeData Type = Dead.TypeData;
        AIMutableGameEntityData DeadMutable = Dead.GetMutable( false );
        this.TotalScore += Type.OnDeath_ScoreToAdd;
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            GameEntity Other = this.AllGameEntities[i];
            AIMutableGameEntityData Mutable = Other.GetMutable( false );
            if ( Other == Dead || Mutable.CurrentMapTile == null || Mutable.CalculateCurrentHealth() <= 0 )
                continue;
            int Distance = Mutable.GetManhattanTo( Dead );
            bool IsAlly = Mutable.FactionOwnership == DeadMutable.FactionOwnership;
            if ( IsAlly && Distance <= Type.AlertOnDeathRange )
                Other.HasEverBeenAlerted = true;
            for ( int s = 0; s < Other.Systems.Count && Distance <= Type.EMPOnDeath_Range; s++ )
            {
                if ( Other.Systems[s] != null )
                    Other.Systems[s].GetMutable( false ).IsDisabled += Type.EMPOnDeath_Duration;
            }
            if ( Distance <= Type.OnDeath_BerserksBotsInXRange && Other.TypeData.Category != GameEntityCategory.Exo && Mutable.FactionOwnership != FactionOwnership.PlayerSquad )
                Mutable.FactionOwnership = FactionOwnership.ThirdPartyAggressors;
            if ( IsAlly && Distance == 1 && Other.TypeData.DiesWhenAdjacentAllyDies && Game.Instance.ProcessMode != ProcessMode.MultiplayerClient )
            {
                QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.RemoveGameEntityFromAI );
                Use.IntMagnitude = Other.PrimaryKeyID;
                Use.Magnitude = 1;
                Use.TargetPoint.X = 1;
                Game.Instance.QueueAbilityUse( Use );
            }
        }
        for ( int s = 0; s < Dead.Systems.Count; s++ )
        {
            if ( Dead.Systems[s] != null && Dead.Systems[s].TypeData.TriggersOnDeath )
                ActionReplay.FireOnDeath( Dead, Dead.Systems[s] );
        }
    }

    /// <summary>The chassis' line-of-sight distance, cut to BlindingRange while a blinding robot is that near.</summary>
    public int GetExoSightRange( GameEntity Exo )
    {
        int Range = Exo.TypeData.ExoBaseLineOfSightDistance;
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            AIMutableGameEntityData Mutable = this.AllGameEntities[i].GetMutable( false );
            if ( this.AllGameEntities[i].TypeData.ClampsSightRangeOfNearbyExos && Mutable.CurrentMapTile != null && Mutable.CalculateCurrentHealth() > 0
              && Mutable.FactionOwnership != FactionOwnership.PlayerSquad && Mutable.GetManhattanTo( Exo ) <= BlindingRange )
                Range = Math.Min( Range, BlindingRange );
        }
        return Range;
    }

    /// <summary>
    /// The host's step (single player's too), while nothing plays back: ends the mission once it is
    /// lost or won, otherwise makes the orders one player gave official.
    /// </summary>
    public void ProcessSimStepOnPrimaryMachineOnly()
    {
        if ( !this.GetIsInMission() || Game.Instance.ProcessMode == ProcessMode.MultiplayerClient
          || this.DetectedMissionEnd != GameEndType.None || this.OfficialActionReplaysToPlay.Count > 0 )
            return;
        bool IsLost = this.GetAreAllExosDown();
        if ( IsLost || this.GetIsMissionVictoryConditionSatisfied( IgnoreExoExitType.DoNotIgnore ) )
        {
            this.DetectedMissionEnd = IsLost ? GameEndType.Loss : GameEndType.Win;
            Game.Instance.QueueAbilityUse( QueuedAbilityUse.Create( this.DetectedMissionEnd == GameEndType.Win ? AbilityType.DeclareMissionVictory : AbilityType.DeclareMissionDefeat ) );
            return;
        }
        if ( this.robotTurnIsDue )
            return;
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
        {
            PlayerAccount Account = this.AllPlayerAccounts[i];
            if ( Account.QueuedActionReplaysForAccount_ServerOnly_Count() == 0 )
                continue;
            this.workingNewReplays.Clear();
            Account.QueuedActionReplaysForAccount_ServerOnly_MoveAllTo( this.workingNewReplays );
            for ( int j = this.workingNewReplays.Count - 1; j >= 0; j-- )
            {
                ActionReplay Replay = this.workingNewReplays[j];
                if ( !Replay.IsValidToExecute() )
                    this.workingNewReplays.RemoveAt( j );
                else if ( Replay.Type != ActionReplayType.PopupMessage && Replay.Type != ActionReplayType.SwitchToExo )
                    this.robotTurnIsDue = true;
            }
            RobotTurnPlanner.AddFreeActions( this.workingNewReplays );
            this.MakeReplaysOfficial( this.workingNewReplays );
            return;
        }
    }

    /// <summary>The robots' turn, planned once the order that ended the players' turn has played back.</summary>
    public void HandlePrimarySimPerTurnStuff()
    {
        if ( !this.robotTurnIsDue || !this.GetIsInMission() || this.DetectedMissionEnd != GameEndType.None || this.OfficialActionReplaysToPlay.Count > 0 )
            return;
        this.robotTurnIsDue = false;
        DateTime StartedAt = DateTime.Now;
        this.workingNewReplays.Clear();
        RobotTurnPlanner.PlanTurn( this.workingNewReplays );
        Game.perfLog_RecentAITimes.Insert( 0, (float)( DateTime.Now - StartedAt ).TotalMilliseconds );
        if ( Game.perfLog_RecentAITimes.Count > 10 )
            Game.perfLog_RecentAITimes.RemoveAt( 10 );
        this.MakeReplaysOfficial( this.workingNewReplays );
    }

    /// <summary>The host plays them and, in multiplayer, sends them to the clients to play.</summary>
    private void MakeReplaysOfficial( List<ActionReplay> Replays )
    {
        this.OfficialActionReplaysToPlay.AddRange( Replays );
        if ( !this.IsMultiplayer || Replays.Count == 0 )
            return;
        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.SendActionReplays );
        Use.ActionReplays = new List<ActionReplay>( Replays );
        Game.Instance.QueueAbilityUse( Use );
    }

    /// <summary>
    /// Plays OfficialActionReplaysToPlay in order on every machine: a replay changes the official
    /// state halfway through its playback. The turn's bookkeeping, waits, popups and what happens
    /// out of the players' sight take no time.
    /// </summary>
    public void ContinuePlayBackOfCurrentActionReplayEntity()
    {
        this.CountTowardAutoWait();
        while ( this.GetIsInMission() && this.OfficialActionReplaysToPlay.Count > 0 )
        {
            ActionReplay Replay = this.OfficialActionReplaysToPlay[0];
            bool IsTurnReplay = RobotTurnPlanner.GetIsTurnReplay( Replay );
            if ( Replay.TimeProgressNonSim == 0 )
            {
                if ( !IsTurnReplay && !Replay.IsValidToExecute() )
                {
                    this.OfficialActionReplaysToPlay.RemoveAt( 0 );
                    continue;
                }
                this.PlaybackActionReplayCurrentEntity = Replay.ActingEntity;
                if ( Replay.ActingEntity != null )
                    this.playbackStartPoint = Replay.ActingEntity.CalculateDrawLocation();
            }
            float Seconds = this.GetPlaybackSeconds( Replay, IsTurnReplay );
            if ( Replay.TimeProgressNonSim == 0 && Seconds > 0 && Replay.ActingEntitySystem != null )
            {
                Game.Instance.PlayRandomSound( SoundType.GeneralSound, Replay.ActingEntitySystem.TypeData.SoundEffectsToPlayOnAttack );
                Game.Instance.PlayRandomSound( SoundType.GeneralSound, Replay.ActingEntitySystem.TypeData.SoundEffectsToPlayOnAttackSecondary );
            }
            Replay.TimeProgressNonSim = Seconds <= 0 ? 1f : Replay.TimeProgressNonSim + Game.Instance.GameDeltaTime / Seconds;
            if ( !Replay.HasDoneThePassTheHalfwayPointAction && Replay.TimeProgressNonSim >= 0.5f )
            {
                Replay.HasDoneThePassTheHalfwayPointAction = true;
                this.MissionAchievementData.NoteReplayBeforeItIsExecuted( Replay );
                if ( IsTurnReplay )
                    RobotTurnPlanner.ExecuteTurnReplay( Replay, false );
                else
                    Replay.Execute( false );
                this.MissionAchievementData.NoteReplayAfterItIsExecuted( Replay );
            }
            if ( Replay.TimeProgressNonSim < 1f )
                return;
            this.OfficialActionReplaysToPlay.RemoveAt( 0 );
        }
        this.PlaybackActionReplayCurrentEntity = null;
    }

    /// <summary>The players' turn runs while the game runs in a mission and nothing is ordered, due or played back.</summary>
    private void CountTowardAutoWait()
    {
        if ( !this.EnabledConducts.Contains( ConductType.AutoWait ) || !this.GetIsInMission() || this.DetectedMissionEnd != GameEndType.None || this.robotTurnIsDue
          || this.OfficialActionReplaysToPlay.Count > 0 || Game.Instance.RunStatus != RunStatus.Running || Game.Instance.GetHasQueuedAbilityUses() )
        {
            this.secondsWithoutOrder = 0;
            return;
        }
        this.secondsWithoutOrder += Game.Instance.GameDeltaTime;
        if ( this.secondsWithoutOrder < AutoWaitSeconds )
            return;
        this.secondsWithoutOrder = 0;
        Game.Helper_DoActualLocalWaitLogic();
    }

    private float GetPlaybackSeconds( ActionReplay Replay, bool IsTurnReplay )
    {
        GameEntity Entity = Replay.ActingEntity;
        if ( IsTurnReplay || Entity == null || Replay.Type == ActionReplayType.Wait || Replay.Type == ActionReplayType.PopupMessage )
            return 0;
        if ( Entity.TypeData.Category != GameEntityCategory.Exo && !GetIsInCurrentVision( Entity.GetMutable( false ).CurrentMapTile )
          && !GetIsInCurrentVision( Replay.TargetTileEffective ) )
            return 0;
        float Speed = Entity.TypeData.PlaybackSpeed;
        if ( Replay.Type == ActionReplayType.MoveSingle || Replay.Type == ActionReplayType.MoveMulti )
            Speed *= Entity.TypeData.PlaybackSpeedMultiplierForMovement;
        else if ( Replay.ActingEntitySystem != null )
            Speed *= Replay.ActingEntitySystem.TypeData.PlaybackSpeed;
        return ReplaySecondsAtSpeedOne / Speed;
    }

    private static bool GetIsInCurrentVision( WorldMapTile Tile )
    {
        return Tile != null && Tile.MutableOfficial.FogOfWarStateShared == FogOfWarState.CurrentVision;
    }

    /// <summary>
    /// Runs every frame, also on the main menu: where the unit being played back is drawn, walking
    /// to its new tile, or its shot flying to the target in the first half of an attack.
    /// </summary>
    public void ProcessNonSimStepOsOnAllMachines()
    {
        if ( !this.GetIsInMission() || this.PlaybackActionReplayCurrentEntity == null || this.OfficialActionReplaysToPlay.Count == 0 )
            return;
        ActionReplay Replay = this.OfficialActionReplaysToPlay[0];
        if ( Replay.TargetTileEffective == null || Replay.ActingEntity != this.PlaybackActionReplayCurrentEntity )
            return;
        ZenmevelPoint Start = this.playbackStartPoint;
        ZenmevelPoint End = Replay.TargetTileEffective.CalculateCenterPoint();
        float Progress = Math.Min( 1f, Replay.TimeProgressNonSim );
        switch ( Replay.Type )
        {
            case ActionReplayType.MoveSingle:
                End.X += Replay.ActingEntity.TypeData.PositionOffsetOnTiles.X;
                End.Y += Replay.ActingEntity.TypeData.PositionOffsetOnTiles.Y;
                Replay.ActingEntityPositionIsForProjectile = false;
                break;
            case ActionReplayType.AttackTile_DirectShot:
            case ActionReplayType.AttackTile_GroundShot:
                Start.Y -= 64;
                Progress = Math.Min( 1f, Progress * 2 );
                Replay.ActingEntityPositionIsForProjectile = true;
                Replay.AngleForProjectile = (float)Mat.AngleBetweenPointsDegreesDouble( Start, End ) + 90;
                break;
            default:
                return;
        }
        Replay.ActingEntityPosition = ZenmevelPoint.Create( Start.X + (int)( ( End.X - Start.X ) * Progress ), Start.Y + (int)( ( End.Y - Start.Y ) * Progress ) );
        Replay.ActingEntityPositionHasBeenSet = true;
    }

    /// <summary>Follows the unit being played back while the players can see it.</summary>
    public void CenterOnCurrentPlaybackUnit( bool Smooth )
    {
        GameEntity Entity = this.PlaybackActionReplayCurrentEntity;
        if ( Entity == null || !GetIsInCurrentVision( Entity.GetMutable( false ).CurrentMapTile ) )
            return;
        ZenmevelPoint Point = Entity.CalculateDrawLocationPlusLerp();
        if ( Smooth )
            Game.Instance.SmoothlyMoveCenterTo( Point.X, Point.Y );
        else
            Game.Instance.CenterViewportOn( Point.X, Point.Y );
    }

    /// <summary>
    /// Stricter than IsLineOfSightBetweenPoints: every tile between the two must be open floor
    /// with nobody on it, along both ways of rounding the line.
    /// </summary>
    public bool IsPessimisticLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To )
    {
        int DX = To.WorldMapCoordinateCol - From.WorldMapCoordinateCol;
        int DY = To.WorldMapCoordinateRow - From.WorldMapCoordinateRow;
        int Steps = Math.Max( Math.Abs( DX ), Math.Abs( DY ) );
        for ( int i = 1; i < Steps; i++ )
        {
            for ( int Rounding = 0; Rounding < 2; Rounding++ )
            {
                double Shift = Rounding == 0 ? 0.5 : -0.5;
                int X = From.WorldMapCoordinateCol + (int)( Rounding == 0 ? Math.Floor( (double)DX * i / Steps + Shift ) : Math.Ceiling( (double)DX * i / Steps + Shift ) );
                int Y = From.WorldMapCoordinateRow + (int)( Rounding == 0 ? Math.Floor( (double)DY * i / Steps + Shift ) : Math.Ceiling( (double)DY * i / Steps + Shift ) );
                WorldMapTile Tile = this.FindMapTileAtWorldMapLocationInWorldMapCoordinates( X, Y );
                if ( Tile == null || !Tile.GetTypeData( IsForAI ).IsOpenTerrain || Tile.GetMutable( IsForAI ).EntityOnThisTile != null )
                    return false;
            }
        }
        return true;
    }

    /// <summary>A robot also notices what it would see from a tile next to its own (around a corner).</summary>
    public bool IsSecondaryAlertsLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To )
    {
        for ( int i = 0; i < 4; i++ )
        {
            WorldMapTile Neighbor = From.GetAdjacentTileByIndex( i );
            if ( Neighbor != null && Neighbor.GetTypeData( IsForAI ).IsOpenTerrain && this.IsLineOfSightBetweenPoints( IsForAI, Neighbor, To, null ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// The objective the mission's node names (MissionVictoryConditionType). Where the map has an
    /// ExoExit an exo must also stand on it, unless IgnoreExoExit says otherwise; with no objective
    /// (None) reaching the exit is all.
    /// </summary>
    public bool GetIsMissionVictoryConditionSatisfied( IgnoreExoExitType IgnoreExoExit )
    {
        CityMapNode Node = this.FindCityMapNodeByID( this.MissionFromCityMapNodeID );
        if ( Node == null )
            return false;
        MissionVictoryConditionType Condition = Node.TypeData.MissionVictoryConditionType;
        bool HasExit = false;
        for ( int i = 0; i < this.AllMapTilesInPlay.Count && !HasExit; i++ )
            HasExit = this.AllMapTilesInPlay[i].MutableOfficial.TypeData.TileType == WorldMapTileType.ExoExit;
        bool ExoOnExit = this.GetIsExoOnOrNextTo( WorldMapTileType.ExoExit, false );
        if ( Condition == MissionVictoryConditionType.None )
            return IgnoreExoExit != IgnoreExoExitType.CompletelyIgnore && ExoOnExit;
        bool Objective;
        switch ( Condition )
        {
            case MissionVictoryConditionType.AllEnemiesDestroyed: Objective = !this.GetIsAnyEnemyAlive( false ); break;
            case MissionVictoryConditionType.AllBossesDestroyed: Objective = !this.GetIsAnyEnemyAlive( true ); break;
            case MissionVictoryConditionType.HostagesSaved:
                Objective = !this.GetIsAnyEnemyAlive( false ) && this.GetCountOfMapTilesThatMeet( delegate( WorldMapTile Tile )
                {
                    return Tile.MutableOfficial.TypeData.TileType == WorldMapTileType.HumanCryopod && GetPiece( Tile ).MutableOfficial.CalculateCurrentHealth() > 0;
                } ) > 0;
                break;
            case MissionVictoryConditionType.ReactorDestroyed:
            case MissionVictoryConditionType.InvincibleRobotControlComputerDestroyed:
            case MissionVictoryConditionType.RobotCommandComputerDestroyed:
            case MissionVictoryConditionType.RobotFabricationMachineDestroyed:
            case MissionVictoryConditionType.LargeFuelDepotTankDestroyed: Objective = this.GetAreAllDestroyed( InteriorGenerator.GetObjectiveTileType( Condition ) ); break;
            default: Objective = this.GetIsExoOnOrNextTo( InteriorGenerator.GetObjectiveTileType( Condition ), true ); break;
        }
        if ( IgnoreExoExit != IgnoreExoExitType.DoNotIgnore || !HasExit )
            return Objective;
        return Objective && ExoOnExit;
    }

    private static WorldMapTile GetPiece( WorldMapTile Tile )
    {
        return Tile.MutableOfficial.ParentTile ?? Tile;
    }

    /// <summary>A living robot of the other side (bosses only, when asked) is still on the map.</summary>
    private bool GetIsAnyEnemyAlive( bool BossesOnly )
    {
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            GameEntity Entity = this.AllGameEntities[i];
            AIMutableGameEntityData Mutable = Entity.GetMutable( false );
            GameEntityCategory Category = Entity.TypeData.Category;
            if ( Mutable.CurrentMapTile == null || Mutable.CalculateCurrentHealth() <= 0 || Mutable.FactionOwnership == FactionOwnership.PlayerSquad )
                continue;
            if ( Category == GameEntityCategory.BossEnemy || ( !BossesOnly && ( Category == GameEntityCategory.NormalEnemy || Category == GameEntityCategory.SpecialSeedingEnemy ) ) )
                return true;
        }
        return false;
    }

    /// <summary>The map had buildings of the type and none of them stands any more.</summary>
    private bool GetAreAllDestroyed( WorldMapTileType TileType )
    {
        bool Existed = false;
        for ( int i = 0; i < this.AllMapTilesInPlay.Count; i++ )
        {
            WorldMapTile Tile = this.AllMapTilesInPlay[i];
            if ( Tile.OriginalTileTypeData == null || Tile.OriginalTileTypeData.TileType != TileType )
                continue;
            Existed = true;
            if ( Tile.MutableOfficial.TypeData.TileType == TileType && GetPiece( Tile ).MutableOfficial.CalculateCurrentHealth() > 0 )
                return false;
        }
        return Existed;
    }

    private bool GetIsExoOnOrNextTo( WorldMapTileType TileType, bool NextTo )
    {
        List<GameEntity> Exos = this.AllExosOnMap;
        for ( int i = 0; i < Exos.Count; i++ )
        {
            WorldMapTile Tile = Exos[i].GetMutable( false ).CurrentMapTile;
            for ( int d = NextTo ? 0 : -1; d < ( NextTo ? 4 : 0 ); d++ )
            {
                WorldMapTile Check = d < 0 ? Tile : Tile.GetAdjacentTileByIndex( d );
                if ( Check != null && Check.MutableOfficial.TypeData.TileType == TileType && Exos[i].GetMutable( false ).CalculateCurrentHealth() > 0 )
                    return true;
            }
        }
        return false;
    }

    /// <summary>No pod that still lives has a living unit in the mission, on the map or waiting off it.</summary>
    public bool GetAreAllExosDown()
    {
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            ExoPod Pod = this.AllExoPods[i];
            GameEntity Entity = Pod.IsPermanentlyDead ? null : Pod.GetEntityInMission();
            if ( Entity != null && Entity.GetMutable( false ).CalculateCurrentHealth() > 0 )
                return false;
        }
        return true;
    }

    /// <summary>The HQ is gone, or no exo is left to fight.</summary>
    public bool GetIsCampaignDefeatConditionSatisfied()
    {
        if ( this.HQHealth <= 0 )
            return true;
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            if ( !this.AllExoPods[i].IsPermanentlyDead )
                return false;
        }
        return true;
    }

    /// <summary>Checked every step on the city map: the days have run out and the final battle has no robot left.</summary>
    public bool GetIsCampaignVictoryConditionSatisfied()
    {
        if ( this.DaysLeft > 0 )
            return false;
        for ( int i = 0; i < this.LastMissionBots.Length; i++ )
        {
            if ( this.LastMissionBots[i].CountForLastMission > 0 )
                return false;
        }
        return true;
    }

    public void HandleLocalMissionVictory()
    {
        this.HandleLocalMissionEnd( GameEndType.Win );
    }

    public void HandleLocalMissionLoss()
    {
        this.HandleLocalMissionEnd( GameEndType.Loss );
    }

    /// <summary>
    /// On every machine, before CityMapNode.ProcessConclusionOfMission: the mission stops and its
    /// units stay until the player leaves the result window. The robots killed here leave the
    /// final battle when the node says so; dead exos die for good under ExoDeathIsPermanent.
    /// </summary>
    private void HandleLocalMissionEnd( GameEndType End )
    {
        this.DetectedMissionEnd = End;
        this.robotTurnIsDue = false;
        CityMapNode Node = this.FindCityMapNodeByID( this.MissionFromCityMapNodeID );
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
        {
            GameEntity Entity = this.AllGameEntities[i];
            if ( Entity.GetMutable( false ).CalculateCurrentHealth() > 0 || Node == null )
                continue;
            bool IsBoss = Entity.TypeData.Category == GameEntityCategory.BossEnemy;
            if ( IsBoss ? !Node.TypeData.KilledBossEnemiesAreDeductedFromFinalBattle : !Node.TypeData.KilledNormalEnemiesAreDeductedFromFinalBattle )
                continue;
            for ( int j = 0; j < this.LastMissionBots.Length; j++ )
            {
                if ( this.LastMissionBots[j].TypeData == Entity.TypeData && this.LastMissionBots[j].CountForLastMission > 0 )
                {
                    this.LastMissionBots[j].CountForLastMission--;
                    break;
                }
            }
        }
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            GameEntity Exo = this.AllExoPods[i].GetEntityInMission();
            if ( Exo == null || Exo.GetMutable( false ).CalculateCurrentHealth() > 0 )
                continue;
            this.CampaignAchievementData.HasAnyExoEverBeenDestroyed = true;
            if ( this.EnabledConducts.Contains( ConductType.ExoDeathIsPermanent ) )
                this.AllExoPods[i].IsPermanentlyDead = true;
        }
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
            this.AllPlayerAccounts[i].HaveViewedExoCustomizationWindowSinceEndOfLastMission = false;
        MissionResultWindow.Instance.Show( Language.Current.GetValue( End == GameEndType.Win ? "MissionResult_Victory" : "MissionResult_Defeat" ) );
    }

    public void HandleLocalCampaignVictory()
    {
        this.DetectedCampaignEnd = GameEndType.Win;
        this.CampaignAchievementData.CheckForAchievementsFromThisCampaign();
        this.ShowCampaignEnd( "CampaignWon" );
    }

    public void HandleLocalCampaignLoss()
    {
        this.DetectedCampaignEnd = GameEndType.Loss;
        this.ShowCampaignEnd( "CampaignLost" );
    }

    /// <summary>In the open mission result window when the campaign ends with a mission, otherwise in a new one.</summary>
    private void ShowCampaignEnd( string LocaKey )
    {
        string Text = string.Format( Language.Current.GetValue( LocaKey ), this.TotalScore );
        ZenmevelGUIManager.Instance.AddLocalMessage( Text, ColorMath.LightYellow );
        if ( !MissionResultWindow.Instance.ShouldBeDrawnNextGUIFrame )
            MissionResultWindow.Instance.Show( Language.Current.GetValue( LocaKey + "_Header" ) );
        MissionResultWindow.Instance.AddResultListLine( Text );
    }

    /// <summary>
    /// Flags as CityMapNode.ProcessConclusionOfMission sends them: NotCitySkipAchievement is false
    /// when the shorter-campaign conduct doubled a one-day mission, LevelsGranted is false after a
    /// victory at a node that grants no robot levels. Each day the robot factories raise
    /// ManufacturingLevel and the robot types gain the difficulty's levels; once the days have run
    /// out, what they build joins the final battle until it is won. Then the store is restocked.
    /// Every machine runs this, so all chance comes from Seed.
    /// </summary>
    public void ElapseDays( int Days, bool NotCitySkipAchievement, int Seed, bool LevelsGranted )
    {
        MersenneTwister Random = new MersenneTwister( Seed );
        for ( int Day = 0; Day < Days; Day++ )
        {
            bool WasCountingDown = this.DaysLeft > 0;
            if ( WasCountingDown )
                this.DaysLeft--;
            this.ManufacturingLevel += this.Difficulty.ManufacturingLevelIncreasesPerDay;
            if ( LevelsGranted )
                this.GrantRobotLevels( this.Difficulty.EnemyLevelsPerDay, Random );
            if ( this.DaysLeft <= 0 && ( WasCountingDown || !this.GetIsCampaignVictoryConditionSatisfied() ) )
                this.AddToFinalBattle( WasCountingDown ? this.ManufacturingLevel : this.Difficulty.ManufacturingLevelIncreasesPerDay, Random );
        }
        this.QueueRestockOfStore();
    }

    /// <summary>
    /// Levels go one at a time to a random robot type below the difficulty's cap that is not more
    /// than AllowLineageLevelsToExceedAverageBy above the average level.
    /// </summary>
    private void GrantRobotLevels( int Levels, MersenneTwister Random )
    {
        int[] ByRobot = this.CurrentLevelByRobotIndex;
        List<int> Candidates = new List<int>();
        for ( int Level = 0; Level < Levels && ByRobot.Length > 0; Level++ )
        {
            float Average = 0;
            for ( int i = 0; i < ByRobot.Length; i++ )
                Average += ByRobot[i] / (float)ByRobot.Length;
            Candidates.Clear();
            for ( int i = 0; i < ByRobot.Length; i++ )
            {
                if ( ByRobot[i] + 1 < this.Difficulty.MaxAllowedRobotLevel && ByRobot[i] + 1 <= Average + this.Difficulty.AllowLineageLevelsToExceedAverageBy )
                    Candidates.Add( i );
            }
            if ( Candidates.Count == 0 )
                return;
            ByRobot[Candidates[Random.Next( 0, Candidates.Count )]]++;
        }
    }

    /// <summary>Normal robots of random types that can fight the final battle join it.</summary>
    private void AddToFinalBattle( int Count, MersenneTwister Random )
    {
        List<GameEntityTypeData> Types = new List<GameEntityTypeData>();
        for ( int i = 0; i < GameEntityTypeData.RobotsWithLevels_Normal.Count; i++ )
        {
            if ( GameEntityTypeData.RobotsWithLevels_Normal[i].CanBeInFinalBattle )
                Types.Add( GameEntityTypeData.RobotsWithLevels_Normal[i] );
        }
        for ( int i = 0; i < Count && Types.Count > 0; i++ )
            this.AddToFinalBattle( Types[Random.Next( 0, Types.Count )] );
    }

    private void AddToFinalBattle( GameEntityTypeData Type )
    {
        for ( int i = 0; i < this.LastMissionBots.Length; i++ )
        {
            if ( this.LastMissionBots[i].TypeData == Type )
            {
                this.LastMissionBots[i].CountForLastMission++;
                return;
            }
        }
        LastMissionBot Bot = new LastMissionBot();
        Bot.TypeData = Type;
        Bot.CountForLastMission = 1;
        List<LastMissionBot> Bots = new List<LastMissionBot>( this.LastMissionBots );
        Bots.Add( Bot );
        this.LastMissionBots = Bots.ToArray();
    }

    /// <summary>
    /// The final battle's bosses for a new campaign, the boss types that may fight it in turn: a full
    /// set (BossesPerAssassinationMission) for each assassination on the city map, which hunt them
    /// before the days run out.
    /// </summary>
    public void AddBossesToFinalBattle()
    {
        List<GameEntityTypeData> Bosses = GameEntityTypeData.RobotsWithLevels_Boss.FindAll( Data => Data.CanBeInFinalBattle );
        int Count = this.Difficulty.BossesPerAssassinationMission *
            Math.Max( 1, this.AllCityMapNodes.FindAll( Node => Node.TypeData.Type == CityMapNodeType.Assassination ).Count );
        for ( int i = 0; i < Count && Bosses.Count > 0; i++ )
            this.AddToFinalBattle( Bosses[i % Bosses.Count] );
    }

    /// <summary>The host asks for a new part in every store slot not on layaway.</summary>
    public void QueueRestockOfStore()
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        for ( int i = 0; i < this.CommanderData.GetMaxNumberOfStoreParts(); i++ )
        {
            QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.PopulateBuyableItem );
            Use.IntMagnitude = i;
            Game.Instance.QueueAbilityUse( Use );
        }
    }

    /// <summary>
    /// None for the type or the node type means any; a node that makes one kind of system gives
    /// parts for it. Loot may come out rarer than Rarity, one step at a time by chance (the
    /// commander's LootQualityMultiplier scales that chance); a store part has exactly that rarity,
    /// and under GetsBetterVarietyFromStore a type the store does not hold yet while there is one.
    /// The item level follows the tile level of the campaign day.
    /// </summary>
    public SystemModule GenerateNewRandomLootPart( SystemModuleType ModuleType, CityMapNodeType NodeType, SystemModuleRarity Rarity, bool isSilent = false, bool isPartForStore = false )
    {
        MersenneTwister Random = Configuration.PermanentRandom;
        if ( ModuleType == SystemModuleType.None )
        {
            SystemModuleCategory Categories = GetPartCategoriesMadeAt( NodeType );
            List<SystemModuleTypeData> Types = new List<SystemModuleTypeData>();
            for ( int i = 0; i < SystemModuleTypeData.List.Count; i++ )
            {
                SystemModuleTypeData Type = SystemModuleTypeData.List[i];
                if ( !Type.IsDeprecated && ( Type.Category & Categories ) != 0 )
                    Types.Add( Type );
            }
            List<SystemModuleTypeData> NotInStore = Types.FindAll( Type => !this.BuyableParts.Exists( Part => Part.TypeData == Type ) );
            if ( isPartForStore && this.CommanderData.GetsBetterVarietyFromStore && NotInStore.Count > 0 )
                Types = NotInStore;
            ModuleType = Types[Random.Next( 0, Types.Count )].Type;
        }
        if ( Rarity == SystemModuleRarity.None )
            Rarity = SystemModuleRarity.Common;
        while ( !isPartForStore && Rarity < SystemModuleRarity.Legendary && Random.Next( 0, 100 ) < 20 * this.CommanderData.LootQualityMultiplier )
            Rarity++;
        return SystemModule.CreateNewOnServerOnly( ModuleType, Rarity, WorldMapTile.GetTileLevel(), Random );
    }

    private static SystemModuleCategory GetPartCategoriesMadeAt( CityMapNodeType NodeType )
    {
        switch ( NodeType )
        {
            case CityMapNodeType.Armory:
                return SystemModuleCategory.Weapons | SystemModuleCategory.EnergyWeapons | SystemModuleCategory.ProjectileWeapons | SystemModuleCategory.AreaOfEffectWeapons;
            case CityMapNodeType.PropulsionLab: return SystemModuleCategory.Propulsion;
            case CityMapNodeType.Shieldworks: return SystemModuleCategory.Shields;
            case CityMapNodeType.ScienceStation: return SystemModuleCategory.Computer;
            case CityMapNodeType.ReactorFab: return SystemModuleCategory.Reactor;
            default: return (SystemModuleCategory)~0;
        }
    }
}
