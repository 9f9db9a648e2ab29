using System;
using System.Collections.Generic;

namespace AssemblyCSharp.Assets.Code.AI_Scripting
{
    /// <summary>
    /// The units' side of a turn, planned by the host on the AI copy of the state once the players
    /// have acted. Robots that become alerted say so (seeing a player unit, or an ally near them
    /// being shot, within its AlertOnShotRange), sentries alert the robots around them, then
    /// each alerted unit with an AI (player turrets and converted robots too) shoots the best target
    /// its weapons reach, or else steps toward the nearest target, once per action it has; then it
    /// helps its allies as its type says. A shot may earn the units around it a free one (Play).
    /// Every step is an ActionReplay, played like the players' own; the turn ends with one that
    /// counts down everyone's timers.
    /// </summary>
    public static class RobotTurnPlanner
    {
        private static readonly List<GameEntity> actors = new List<GameEntity>();
        private static readonly List<WorldMapTile> reached = new List<WorldMapTile>();
        private static int pathfindingCall = 0;

        /// <summary>The turn's own replays, which RobotTurnPlanner plans and carries out.</summary>
        public static bool GetIsTurnReplay( ActionReplay Replay )
        {
            switch ( Replay.Type )
            {
                case ActionReplayType.DoInitialAlertActions:
                case ActionReplayType.BroadcastAlertToSentries:
                case ActionReplayType.DoSecondaryEveryTurnActions:
                case ActionReplayType.ReduceCounters:
                    return true;
            }
            return false;
        }

        public static void PlanTurn( List<ActionReplay> Into )
        {
            World W = World.Instance;
            W.CopyAllMutableFromOfficialToForAI();
            actors.Clear();
            for ( int i = 0; i < W.AllGameEntities.Count; i++ )
            {
                GameEntity Entity = W.AllGameEntities[i];
                if ( Entity.TypeData.Category != GameEntityCategory.Exo && !Entity.TypeData.DoesNotHaveAI && Entity.GetMutable( true ).CurrentMapTile != null )
                    actors.Add( Entity );
            }
            for ( int i = 0; i < actors.Count; i++ )
            {
                GameEntity Robot = actors[i];
                AIMutableGameEntityData Mutable = Robot.GetMutable( true );
                if ( !Robot.HasEverBeenAlerted && ( Mutable.GetEffectiveIsOnAlert() || GetAllies( Robot, true, 8 ).Exists( delegate( GameEntity Ally )
                    {
                        return Ally.GetMutable( true ).HealthLost > 0 && Ally.GetMutable( true ).GetManhattanTo( Robot ) <= Ally.TypeData.AlertOnShotRange;
                    } ) ) )
                    Add( Into, CreateTurnReplay( ActionReplayType.DoInitialAlertActions, Robot ) );
                if ( Robot.TypeData.SentryPrimaryBroadcastAlertRange > 0 && Mutable.GetIsAnyAlertConditionMet( Robot.TypeData.SentryBroadcastTriggers )
                  && GetAllies( Robot, true, Robot.TypeData.SentryPrimaryBroadcastAlertRange ).Exists( delegate( GameEntity Ally ) { return !Ally.GetMutable( true ).ForcedAlertBySentry; } ) )
                    Add( Into, CreateTurnReplay( ActionReplayType.BroadcastAlertToSentries, Robot ) );
            }
            for ( int i = 0; i < actors.Count; i++ )
            {
                GameEntity Robot = actors[i];
                AIMutableGameEntityData Mutable = Robot.GetMutable( true );
                if ( Mutable.CurrentMapTile == null || Mutable.CalculateCurrentHealth() <= 0 || !Mutable.GetEffectiveIsOnAlert() )
                    continue;
                int Actions = 1 + Mutable.GetUnitScopeStatInt( ModuleEffectType.RobotOnly_ExtraActions );
                if ( Robot.TypeData.GainExtraActionPerXPercentMissingHealth > 0 )
                    Actions += (int)( (float)Mutable.HealthLost / Mutable.CalculateMaxHealth() / Robot.TypeData.GainExtraActionPerXPercentMissingHealth );
                for ( int a = 0; a < Actions && Mutable.CurrentMapTile != null && Mutable.CalculateCurrentHealth() > 0; a++ )
                {
                    ActionReplay Action = PlanAction( Robot, Mutable );
                    if ( Action == null )
                        break;
                    Play( Into, Action, false );
                }
                GameEntityTypeData Type = Robot.TypeData;
                if ( Mutable.CurrentMapTile != null && ( Type.RepairsAllAlliesWithinXRange > 0 || Type.ResuppliesAllAlliesWithinXRange > 0 || Type.VampRepairsFromAllies_Range > 0
                  || Type.OnAction_AppliesTheseToNearbyBot.Count > 0 || Type.ConvertsAllAdjacentFloorTilesToThis != WorldMapTileType.None || Type.AutomaticallySpawnsTheseWhileActive != GameEntityType.None ) )
                    Add( Into, CreateSecondaryActions( Robot, Mutable ) );
            }
            Into.Add( CreateTurnReplay( ActionReplayType.ReduceCounters, null ) );
        }

        /// <summary>
        /// Plans, after each of the players' shots in Replays, the free actions it earns the units
        /// around it (see Play). Only when such a unit is on the map; the AI copy is set to the
        /// official state first.
        /// </summary>
        public static void AddFreeActions( List<ActionReplay> Replays )
        {
            if ( !World.Instance.AllGameEntities.Exists( delegate( GameEntity Entity )
                {
                    return Entity.GetMutable( false ).CurrentMapTile != null && ( Entity.TypeData.GetsFreeShotWheneverSomethingFiresWithinXRange > 0 || Entity.TypeData.GetsFreeActionWhenShotIsMissedWithinXRange > 0 );
                } ) )
                return;
            World.Instance.CopyAllMutableFromOfficialToForAI();
            List<ActionReplay> Given = new List<ActionReplay>( Replays );
            Replays.Clear();
            for ( int i = 0; i < Given.Count; i++ )
                Play( Replays, Given[i], false );
        }

        /// <summary>
        /// Adds the replay and carries it out on the AI copy. A shot that is not itself free then
        /// earns the alert units around it a free one: a shot at the best target for a type that
        /// gets one whenever something fires within its range of it, an action of any kind for a
        /// type that gets one when a shot that misses lands within its range.
        /// </summary>
        private static void Play( List<ActionReplay> Into, ActionReplay Replay, bool IsFree )
        {
            GameEntity Shooter = Replay.ActingEntity;
            bool IsShot = !IsFree && ( Replay.Type == ActionReplayType.AttackTile_DirectShot || Replay.Type == ActionReplayType.AttackTile_GroundShot );
            bool Missed = IsShot && Replay.IsValidToExecute( true ) && Shooter.GetMutable( true ).GetWillMissNextShot( Replay.ActingEntitySystem );
            Into.Add( Replay );
            Replay.Execute( true );
            for ( int i = 0; i < World.Instance.AllGameEntities.Count && IsShot; i++ )
            {
                GameEntity Other = World.Instance.AllGameEntities[i];
                AIMutableGameEntityData Mutable = Other.GetMutable( true );
                GameEntityTypeData Type = Other.TypeData;
                if ( Other == Shooter || Mutable.CurrentMapTile == null )
                    continue;
                // The range rules first: they rule out nearly every unit, the alert check is costly.
                bool FiredNear = Type.GetsFreeShotWheneverSomethingFiresWithinXRange > 0 && Mutable.GetManhattanTo( Shooter ) <= Type.GetsFreeShotWheneverSomethingFiresWithinXRange;
                bool MissedNear = Missed && Type.GetsFreeActionWhenShotIsMissedWithinXRange > 0 && Mutable.CurrentMapTile.GetManhattanTo( Replay.TargetTileEffective ) <= Type.GetsFreeActionWhenShotIsMissedWithinXRange;
                if ( ( !FiredNear && !MissedNear ) || Mutable.CalculateCurrentHealth() <= 0 || !Mutable.GetEffectiveIsOnAlert() )
                    continue;
                ActionReplay Free = FiredNear ? PlanAttack( Other, Mutable ) : PlanAction( Other, Mutable );
                if ( Free != null )
                    Play( Into, Free, true );
            }
        }

        private static ActionReplay CreateTurnReplay( ActionReplayType Type, GameEntity Entity )
        {
            ActionReplay Replay = new ActionReplay();
            Replay.Type = Type;
            Replay.ActingEntity = Entity;
            return Replay;
        }

        /// <summary>A robot that spawns others gets the keys of one, for a free tile next to it, from the host now.</summary>
        private static ActionReplay CreateSecondaryActions( GameEntity Robot, AIMutableGameEntityData Mutable )
        {
            ActionReplay Replay = CreateTurnReplay( ActionReplayType.DoSecondaryEveryTurnActions, Robot );
            GameEntityType Spawned = Robot.TypeData.AutomaticallySpawnsTheseWhileActive;
            for ( int d = 0; d < 4 && Spawned != GameEntityType.None && Replay.TargetTileEffective == null; d++ )
            {
                WorldMapTile Tile = Mutable.CurrentMapTile.GetAdjacentTileByIndex( d );
                if ( Tile != null && Tile.GetTypeData( true ).IsOpenTerrain && Tile.MutableForAI.EntityOnThisTile == null )
                    Replay.TargetTileEffective = Tile;
            }
            if ( Replay.TargetTileEffective != null )
                Replay.ReserveKeysFor( Spawned );
            return Replay;
        }

        private static void Add( List<ActionReplay> Into, ActionReplay Replay )
        {
            Into.Add( Replay );
            ExecuteTurnReplay( Replay, true );
        }

        /// <summary>An idle action is a wait; a unit that may not act plans nothing.</summary>
        private static ActionReplay PlanAction( GameEntity Robot, AIMutableGameEntityData Mutable )
        {
            int IdleEvery = Robot.TypeData.DoesNothingEveryXActions;
            if ( IdleEvery > 0 && ( Mutable.NumberOfActionsTaken + 1 ) % IdleEvery == 0 )
                return ActionReplay.Create_Wait( Robot, Configuration.PermanentRandom.Next() );
            if ( Mutable.ParalysisTimeRemaining > 0 || ( Robot.TypeData.RefusesToActIfNotAdjacentToAlly && !Mutable.GetIsNextToAlly() ) )
                return null;
            ActionReplay Attack = Mutable.GetEffectiveShouldNotAttack( false ) ? null : PlanAttack( Robot, Mutable );
            return Attack ?? PlanMove( Robot, Mutable );
        }

        /// <summary>The target of highest priority any usable weapon can hit; then the stronger weapon, then the nearer tile.</summary>
        private static ActionReplay PlanAttack( GameEntity Robot, AIMutableGameEntityData Mutable )
        {
            WorldMapTile From = Mutable.CurrentMapTile;
            WorldMapTile BestTile = null;
            EntitySystem BestSystem = null;
            float BestPriority = 0, BestPower = 0;
            int BestDistance = 0;
            for ( int s = 0; s < Robot.Systems.Count; s++ )
            {
                EntitySystem System = Robot.Systems[s];
                AIMutableSystemData Data = System == null ? null : System.GetMutable( true );
                if ( Data == null || Data.IsDisabled > 0 || Data.CalculateCurrentAmmo() <= 0 || Data.GetEffectiveAttackPower() <= 0 )
                    continue;
                float Power = Data.GetEffectiveAttackPower();
                int Range = Data.GetEffectiveAttackRange();
                for ( int x = -Range; x <= Range; x++ )
                {
                    for ( int y = Math.Abs( x ) - Range; y <= Range - Math.Abs( x ); y++ )
                    {
                        WorldMapTile Tile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( From.WorldMapCoordinateCol + x, From.WorldMapCoordinateRow + y );
                        if ( Tile == null || Tile == From || !GetIsTargetFor( Robot, Tile, System ) )
                            continue;
                        float Priority = Tile.WorkingPriority;
                        int Distance = Math.Abs( x ) + Math.Abs( y );
                        if ( BestTile != null && ( Priority < BestPriority || ( Priority == BestPriority && ( Power < BestPower || ( Power == BestPower && Distance >= BestDistance ) ) ) ) )
                            continue;
                        if ( !World.Instance.GetCanEntityShootAtTileNow( Robot, System, Tile, true, false, false, false ) )
                            continue;
                        BestTile = Tile;
                        BestSystem = System;
                        BestPriority = Priority;
                        BestPower = Power;
                        BestDistance = Distance;
                    }
                }
            }
            if ( BestTile == null )
                return null;
            ActionReplay Attack = ActionReplay.Create_AttackTile_DirectShot( Robot, BestTile, BestSystem, Configuration.PermanentRandom.Next(), false );
            return Attack.IsValidToExecute( true ) ? Attack : null;
        }

        /// <summary>
        /// A hostile unit the robot can see (only an exo when its type says so), or a building not
        /// of its own side, as WorldMapTile.CalculateCurrentPriorityForGeneralMilitary scores it.
        /// </summary>
        private static bool GetIsTargetFor( GameEntity Robot, WorldMapTile Tile, EntitySystem WithSystem )
        {
            Tile.CalculateCurrentPriorityForGeneralMilitary( Robot, WithSystem );
            if ( Tile.WorkingPriority <= 0 )
                return false;
            FactionOwnership Own = Robot.GetMutable( true ).FactionOwnership;
            GameEntity There = Tile.MutableForAI.EntityOnThisTile;
            AIMutableGameEntityData ThereMutable = There == null ? null : There.GetMutable( true );
            bool IsHostileUnit = ThereMutable != null && There != Robot && ThereMutable.CalculateCurrentHealth() > 0 && !ThereMutable.GetHasInvisibilityOfAnyKind()
                && ThereMutable.FactionOwnership != FactionOwnership.None
                && ( ThereMutable.FactionOwnership != Own || Own == FactionOwnership.ThirdPartyAggressors );
            if ( Robot.TypeData.AIShouldOnlyTargetExos )
                return IsHostileUnit && There.TypeData.Category == GameEntityCategory.Exo;
            return IsHostileUnit || ( Tile.MutableForAI.ParentTile ?? Tile ).MutableForAI.FactionOwnership != Own;
        }

        private static ActionReplay PlanMove( GameEntity Robot, AIMutableGameEntityData Mutable )
        {
            List<GameEntity> Neighbors = GetAllies( Robot, true, 1 );
            for ( int i = 0; i < Neighbors.Count; i++ )
            {
                if ( Neighbors[i].TypeData.PreventAdjacentAlliesFromMoving )
                    return null;
            }
            WorldMapTile Step = null;
            if ( Robot.TypeData.AIRandomlyMoves )
            {
                List<WorldMapTile> Steps = new List<WorldMapTile>();
                for ( int d = 0; d < 4; d++ )
                {
                    WorldMapTile Tile = Mutable.CurrentMapTile.GetAdjacentTileByIndex( d );
                    if ( Tile != null && ActionReplay.Create_MoveSingle( Robot, Tile, 0 ).IsValidToExecute( true ) )
                        Steps.Add( Tile );
                }
                if ( Steps.Count > 0 )
                    Step = Steps[Configuration.PermanentRandom.Next( 0, Steps.Count )];
            }
            else
                Step = GetFirstStepTowardNearestTarget( Robot, Mutable.CurrentMapTile );
            if ( Step == null )
                return null;
            ActionReplay Move = ActionReplay.Create_MoveSingle( Robot, Step, Configuration.PermanentRandom.Next() );
            return Move.IsValidToExecute( true ) ? Move : null;
        }

        /// <summary>
        /// Spreads out from the robot through the tiles it could enter (allies do not block the
        /// search) until a neighbour holds a target; null when there is none, or it is next to one.
        /// </summary>
        private static WorldMapTile GetFirstStepTowardNearestTarget( GameEntity Robot, WorldMapTile Start )
        {
            EntitySystem AnySystem = Robot.Systems.Find( delegate( EntitySystem System ) { return System != null; } );
            if ( AnySystem == null )
                return null;
            pathfindingCall++;
            reached.Clear();
            reached.Add( Start );
            Start.TempPathfinding_PathfindingCall = pathfindingCall;
            Start.TempPathfinding_ParentTile = null;
            for ( int i = 0; i < reached.Count; i++ )
            {
                WorldMapTile Tile = reached[i];
                for ( int d = 0; d < 4; d++ )
                {
                    WorldMapTile Next = Tile.GetAdjacentTileByIndex( d );
                    if ( Next == null || Next.TempPathfinding_PathfindingCall == pathfindingCall )
                        continue;
                    Next.TempPathfinding_PathfindingCall = pathfindingCall;
                    Next.TempPathfinding_ParentTile = Tile;
                    if ( GetIsTargetFor( Robot, Next, AnySystem ) )
                    {
                        while ( Tile != Start && Tile.TempPathfinding_ParentTile != Start )
                            Tile = Tile.TempPathfinding_ParentTile;
                        return Tile == Start ? null : Tile;
                    }
                    if ( Next.GetCanBeEnteredBy( Robot, true, false, true ) )
                        reached.Add( Next );
                }
            }
            return null;
        }

        /// <summary>The living units of the entity's side within Range steps, itself left out.</summary>
        public static List<GameEntity> GetAllies( GameEntity Entity, bool IsForAI, int Range )
        {
            List<GameEntity> Result = new List<GameEntity>();
            AIMutableGameEntityData Mutable = Entity.GetMutable( IsForAI );
            for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
            {
                GameEntity Other = World.Instance.AllGameEntities[i];
                AIMutableGameEntityData OtherMutable = Other.GetMutable( IsForAI );
                if ( Other != Entity && OtherMutable.CurrentMapTile != null && Mutable.CurrentMapTile != null && OtherMutable.FactionOwnership == Mutable.FactionOwnership
                  && OtherMutable.CalculateCurrentHealth() > 0 && OtherMutable.CurrentMapTile.GetManhattanTo( Mutable.CurrentMapTile ) <= Range )
                    Result.Add( Other );
            }
            return Result;
        }

        /// <summary>Carries a turn replay out on the official state, or on the AI copy while planning.</summary>
        public static void ExecuteTurnReplay( ActionReplay Replay, bool IsForAI )
        {
            GameEntity Robot = Replay.ActingEntity;
            switch ( Replay.Type )
            {
                case ActionReplayType.DoInitialAlertActions:
                    Robot.HasEverBeenAlerted = true;
                    for ( int i = 0; i < World.Instance.AllGameEntities.Count && Robot.TypeData.WhenAlertedForcesAllOthersOfSameTypeToAlert; i++ )
                    {
                        if ( World.Instance.AllGameEntities[i].TypeData == Robot.TypeData )
                            World.Instance.AllGameEntities[i].HasEverBeenAlerted = true;
                    }
                    break;
                case ActionReplayType.BroadcastAlertToSentries:
                    List<GameEntity> Alerted = GetAllies( Robot, IsForAI, Robot.TypeData.SentryPrimaryBroadcastAlertRange );
                    for ( int i = 0; i < Alerted.Count; i++ )
                        Alerted[i].GetMutable( IsForAI ).ForcedAlertBySentry = true;
                    break;
                case ActionReplayType.DoSecondaryEveryTurnActions:
                    ExecuteSecondaryActions( Replay, IsForAI );
                    break;
                case ActionReplayType.ReduceCounters:
                    if ( !IsForAI )
                        ReduceCounters( Replay );
                    break;
            }
        }

        /// <summary>
        /// Repairs, resupplies and the effects the robot gives the allies around it; its own repair
        /// drawn from their health; the floor around it turned to its tile type; and a unit of the
        /// type it spawns, new each turn while it is active (on the official state only).
        /// </summary>
        private static void ExecuteSecondaryActions( ActionReplay Replay, bool IsForAI )
        {
            GameEntity Robot = Replay.ActingEntity;
            GameEntityTypeData Type = Robot.TypeData;
            AIMutableGameEntityData Mutable = Robot.GetMutable( IsForAI );
            if ( Mutable.CurrentMapTile == null || Mutable.CalculateCurrentHealth() <= 0 )
                return;
            List<GameEntity> Allies = GetAllies( Robot, IsForAI, Math.Max( Math.Max( Type.OnAction_AppliesToWithinRange, Type.VampRepairsFromAllies_Range ), Math.Max( Type.RepairsAllAlliesWithinXRange, Type.ResuppliesAllAlliesWithinXRange ) ) );
            bool HasBuffed = false;
            for ( int i = 0; i < Allies.Count; i++ )
            {
                AIMutableGameEntityData Ally = Allies[i].GetMutable( IsForAI );
                int Distance = Ally.GetManhattanTo( Robot );
                int Drained = Distance > Type.VampRepairsFromAllies_Range ? 0 : Math.Min( Mutable.HealthLost, Ally.CalculateCurrentHealth() - 1 );
                if ( Drained > 0 )
                {
                    Mutable.HealthLost -= Drained;
                    Ally.HealthLost += Drained;
                }
                if ( Distance <= Type.RepairsAllAlliesWithinXRange )
                    Ally.HealthLost = Ally.DamageTakenThatIsEligibleForRegen = 0;
                for ( int s = 0; s < Allies[i].Systems.Count && Distance <= Type.ResuppliesAllAlliesWithinXRange; s++ )
                {
                    if ( Allies[i].Systems[s] != null )
                        Allies[i].Systems[s].GetMutable( IsForAI ).AmmoSpent = 0;
                }
                for ( int e = 0; e < Type.OnAction_AppliesTheseToNearbyBot.Count && Distance <= Type.OnAction_AppliesToWithinRange; e++ )
                {
                    ModuleEffect Effect = Type.OnAction_AppliesTheseToNearbyBot[e];
                    if ( Allies[i].TypeData.ImmuneToTheseEffects.Contains( Effect.TypeData.Type )
                      || ( !Type.OnAction_EffectsMayStack && Ally.EffectsAppliedForDurationOfMission.Exists( delegate( ModuleEffect Had ) { return Had.TypeData == Effect.TypeData; } ) ) )
                        continue;
                    Ally.AddMissionEffect( Effect.TypeData.Type, Effect.Magnitude * ( Type.OnAction_MultiplyMagnitudeByCurrentRobotLevelShieldExponent ? Type.GetShieldMultiplierForCurrentRobotLevel() : 1f ) );
                    HasBuffed = true;
                }
            }
            if ( HasBuffed && !IsForAI && Type.OnAction_SoundEffectToPlay != null && Mutable.CurrentMapTile.MutableOfficial.FogOfWarStateShared == FogOfWarState.CurrentVision )
                Game.Instance.QueueRandomSoundBlocking( 0, 0.75f, SoundType.VoiceLoud, 1f, Type.OnAction_SoundEffectToPlay );
            for ( int d = 0; d < 4 && Type.ConvertsAllAdjacentFloorTilesToThis != WorldMapTileType.None; d++ )
            {
                WorldMapTile Tile = Mutable.CurrentMapTile.GetAdjacentTileByIndex( d );
                if ( Tile != null && Tile.GetTypeData( IsForAI ).TileType == WorldMapTileType.Floor )
                    Tile.GetMutable( IsForAI ).TypeData = WorldMapTileTypeData.Lookup[(int)Type.ConvertsAllAdjacentFloorTilesToThis];
            }
            if ( IsForAI || Replay.NewEntityID < 0 || Replay.TargetTileEffective.MutableOfficial.EntityOnThisTile != null )
                return;
            GameEntity Spawned = GameEntity.CreateNewWithExistingID( Replay.NewEntityID, Replay.NewSystemIDs, Type.AutomaticallySpawnsTheseWhileActive, Replay.TargetTileEffective,
                Mutable.FactionOwnership, false, new MersenneTwister( Replay.NewEntityID ) );
            Spawned.IsSummonedEnemyUnit = Spawned.HasEverBeenAlerted = true;
            World.Instance.AllGameEntities.Add( Spawned );
        }

        /// <summary>
        /// The end of a turn for every unit on the map: paralysis, robot stealth, system cooldowns
        /// and timed effects run down, shields regenerate the damage they may, a tile that stays
        /// (electric floor, not a mine) hurts the unit standing on it, and an exo in stealth spends
        /// a stored stealth turn or drops out of it.
        /// </summary>
        private static void ReduceCounters( ActionReplay Replay )
        {
            for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
            {
                GameEntity Entity = World.Instance.AllGameEntities[i];
                AIMutableGameEntityData Mutable = Entity.GetMutable( false );
                if ( Mutable.CurrentMapTile == null )
                    continue;
                if ( Mutable.ParalysisTimeRemaining > 0 )
                    Mutable.ParalysisTimeRemaining--;
                if ( Mutable.RobotOnly_RobotStealthTimeLeft > 0 )
                    Mutable.RobotOnly_RobotStealthTimeLeft--;
                for ( int s = 0; s < Entity.Systems.Count; s++ )
                {
                    if ( Entity.Systems[s] != null && Entity.Systems[s].GetMutable( false ).IsDisabled > 0 )
                        Entity.Systems[s].GetMutable( false ).IsDisabled--;
                }
                for ( int e = Mutable.EffectsAppliedForDurationOfMission.Count - 1; e >= 0; e-- )
                {
                    ModuleEffect Effect = Mutable.EffectsAppliedForDurationOfMission[e];
                    if ( Effect.DurationInTurns > 0 && --Effect.DurationInTurns == 0 )
                        Mutable.EffectsAppliedForDurationOfMission.RemoveAt( e );
                }
                int Heal = Math.Min( Mutable.GetUnitScopeStatInt( ModuleEffectType.IncreaseAutohealPerTurn ), Math.Min( Mutable.DamageTakenThatIsEligibleForRegen, Mutable.HealthLost ) );
                if ( Heal > 0 && Mutable.CalculateCurrentHealth() > 0 )
                {
                    Mutable.HealthLost -= Heal;
                    Mutable.DamageTakenThatIsEligibleForRegen -= Heal;
                }
                AIMutableMapTileData Tile = Mutable.CurrentMapTile.MutableOfficial;
                if ( !Tile.TypeData.ShouldDisappearAfterDoingDamage )
                    Replay.DealDamage( Entity, Tile.GetEffectiveAttackPower(), Tile.FactionOwnership, GameEntityType.None, false );
                if ( Mutable.CurrentlyInStealth )
                {
                    if ( Mutable.GetEffectiveCanDoAnotherStealthAction() )
                        Mutable.SpentStealthTurns++;
                    else
                        Mutable.CurrentlyInStealth = false;
                }
                Mutable.BrokeStealthLastTurn = false;
            }
        }
    }
}
