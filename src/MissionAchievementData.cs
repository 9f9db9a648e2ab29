/*
 * Collects facts about a mission while its replays play and turns them into achievements.
 * NoteReplayBeforeItIsExecuted and NoteReplayAfterItIsExecuted must be called as a pair around the
 * same replay. The first stores the replay's target and a count of live entities in private
 * fields, and the second reads both to judge a boss kill and how many bots one action destroyed.
 * The bot-count achievements are marked as soon as each replay finishes. The other flags wait for
 * CheckForAchievementsFromThisMission, which also reads stealth use and cryopod tiles straight
 * from the world.
 */
using System.Collections.Generic;

/// <summary>
/// What the mission achievements need to know once a mission is won, gathered while its replays
/// play.
/// </summary>
public class MissionAchievementData
{
    /// <summary>The chassis of the exos that were given orders.</summary>
    public readonly List<GameEntityType> ExoTypesThatActed = new List<GameEntityType>();
    /// <summary>An exo attacked with the weapon in its first slot, its chassis' own.</summary>
    public bool HasUsedStandardWeapon = false;
    /// <summary>
    /// Set after a directly ordered exo action leaves a boss target at or below 0 health, with no
    /// system or a non-pistol system; once true it blocks the pistol-only assassination
    /// achievement.
    /// </summary>
    public bool HasKilledBossWithOtherThanPistol = false;
    /// <summary>
    /// Cleared at the start of every before-call, so a replay with no target tile never reuses the
    /// previous replay's target.
    /// </summary>
    private GameEntity targetOfReplay = null;
    /// <summary>
    /// Live non-squad entities counted just before the replay; the after-call subtracts the count
    /// taken after it.
    /// </summary>
    private int enemiesAliveBeforeReplay = 0;

    /// <summary>
    /// Must run before the replay executes, so that the target and the enemy count describe the
    /// state the action starts from.
    /// </summary>
    public void NoteReplayBeforeItIsExecuted( ActionReplay Replay )
    {
        GameEntity Exo = Replay.ActingEntity;
        this.targetOfReplay = null;
        // The same filter as the after-call, so that both calls measure the same replays: only
        // direct orders to exos, never popup messages.
        if ( Exo == null || Exo.TypeData.Category != GameEntityCategory.Exo || !Replay.IsFromDirectOrder || Replay.Type == ActionReplayType.PopupMessage )
            return;
        // Chassis are stored once each, so two exos of the same chassis count as one chassis here.
        if ( !this.ExoTypesThatActed.Contains( Exo.TypeData.Type ) )
            this.ExoTypesThatActed.Add( Exo.TypeData.Type );
        // Only slot 0 counts, and an exo with no systems can never set the flag.
        if ( Replay.ActingEntitySystem != null && Exo.Systems.Count > 0 && Exo.Systems[0] == Replay.ActingEntitySystem )
            this.HasUsedStandardWeapon = true;
        if ( Replay.TargetTileEffective != null )
            this.targetOfReplay = Replay.TargetTileEffective.MutableOfficial.EntityOnThisTile;
        this.enemiesAliveBeforeReplay = CountEnemiesAlive();
    }

    /// <summary>A boss killed by other than a pistol, and bots destroyed in one exo action.</summary>
    public void NoteReplayAfterItIsExecuted( ActionReplay Replay )
    {
        GameEntity Exo = Replay.ActingEntity;
        if ( Exo == null || Exo.TypeData.Category != GameEntityCategory.Exo || !Replay.IsFromDirectOrder || Replay.Type == ActionReplayType.PopupMessage )
            return;
        // A null acting system is treated as not being a pistol.
        if ( this.targetOfReplay != null && this.targetOfReplay.TypeData.Category == GameEntityCategory.BossEnemy && this.targetOfReplay.GetMutable( false ).CalculateCurrentHealth() <= 0
          && ( Replay.ActingEntitySystem == null || Replay.ActingEntitySystem.TypeData.Type != EntitySystemType.Pistol ) )
            this.HasKilledBossWithOtherThanPistol = true;
        // Example: 130 alive before and 75 after gives 55 destroyed.
        int Destroyed = this.enemiesAliveBeforeReplay - CountEnemiesAlive();
        GeneralDifficulty Difficulty = World.Instance.Difficulty.Difficulty;
        // The thresholds are checked one by one, so 55 marks both the 20 and the 50 achievement
        // but not the 100 one.
        if ( Destroyed >= 20 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.Destroy20BotsInOneAction, Difficulty );
        if ( Destroyed >= 50 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.Destroy50BotsInOneAction, Difficulty );
        if ( Destroyed >= 100 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.Destroy100BotsInOneAction, Difficulty );
    }

    /// <summary>
    /// Counts every entity not owned by the player squad that stands on a map tile with health
    /// above 0, whatever its category.
    /// </summary>
    private static int CountEnemiesAlive()
    {
        int Count = 0;
        for ( int i = 0; i < World.Instance.AllGameEntities.Count; i++ )
        {
            AIMutableGameEntityData Mutable = World.Instance.AllGameEntities[i].GetMutable( false );
            if ( Mutable.FactionOwnership != FactionOwnership.PlayerSquad && Mutable.CurrentMapTile != null && Mutable.CalculateCurrentHealth() > 0 )
                Count++;
        }
        return Count;
    }

    /// <summary>
    /// Won with one exo only, without stealth, without the standard weapon, every assassination by
    /// pistol, every cryopod of a hostage rescue kept.
    /// </summary>
    public void CheckForAchievementsFromThisMission( CityMapNodeType NodeType )
    {
        World W = World.Instance;
        GeneralDifficulty Difficulty = W.Difficulty.Difficulty;
        // Exactly one chassis must have acted; a mission where no exo was ordered gives nothing
        // here.
        if ( this.ExoTypesThatActed.Count == 1 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinMissionWithOnlyExo, this.ExoTypesThatActed[0], Difficulty );
        bool HasUsedStealth = false;
        // Stealth is read from each pod's entity in the mission rather than from the replays; pods
        // with no entity in the mission add nothing.
        for ( int i = 0; i < W.AllExoPods.Count; i++ )
        {
            GameEntity Exo = W.AllExoPods[i].GetEntityInMission();
            HasUsedStealth |= Exo != null && Exo.GetMutable( false ).SpentStealthTurns > 0;
        }
        if ( !HasUsedStealth )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinMissionWithoutUsingStealth, Difficulty );
        if ( !this.HasUsedStandardWeapon )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinMissionWithoutUsingStandardWeapon, Difficulty );
        if ( NodeType == CityMapNodeType.Assassination && !this.HasKilledBossWithOtherThanPistol )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.DoAllAssassinationsInMissionWithPistol, Difficulty );
        // Counts tiles that began as human cryopods and then either changed type or have health at
        // or below 0, using the parent tile's health when there is one; a hostage map with no
        // cryopod tiles also counts 0.
        if ( NodeType == CityMapNodeType.HostageRescue && W.GetCountOfMapTilesThatMeet( delegate( WorldMapTile Tile )
            {
                return Tile.OriginalTileTypeData == WorldMapTileTypeData.Lookup[(int)WorldMapTileType.HumanCryopod]
                    && ( Tile.MutableOfficial.TypeData != Tile.OriginalTileTypeData || ( Tile.MutableOfficial.ParentTile ?? Tile ).MutableOfficial.CalculateCurrentHealth() <= 0 );
            } ) == 0 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinHostageMissionWithoutLosingACryopod, Difficulty );
    }
}
