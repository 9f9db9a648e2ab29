/*
 * Awards the end-of-campaign achievements in one pass once a campaign is won, each at the world's
 * current difficulty. Two flags recorded during play decide the awards for no HQ damage and no
 * lost exos. Everything else is read from the world at call time: the pods filled at game start,
 * ironman, and the enabled conducts. MarkForConduct treats every conduct the same way and adds its
 * ironman variant on top.
 */
using System.Collections.Generic;

/// <summary>
/// What the campaign's achievements need to know once the campaign is won.
/// </summary>
public class CampaignAchievementData
{
    /// <summary>
    /// Both flags start false, and each matching achievement is awarded only if its flag is still
    /// false when CheckForAchievementsFromThisCampaign runs.
    /// </summary>
    public bool HasHQEverTakenDamage = false;
    public bool HasAnyExoEverBeenDestroyed = false;

    /// <summary>
    /// The campaign, its commander, and how it was won: the HQ and the exos unharmed, the exos
    /// (the pods the campaign began with) few, of one kind or none epic, ironman, the conducts.
    /// </summary>
    public void CheckForAchievementsFromThisCampaign()
    {
        World W = World.Instance;
        GeneralDifficulty Difficulty = W.Difficulty.Difficulty;
        Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaign, Difficulty );
        Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithCommander, W.CommanderData.Type, Difficulty );
        if ( !this.HasHQEverTakenDamage )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithoutTakingHQDamage, Difficulty );
        if ( !this.HasAnyExoEverBeenDestroyed )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithoutLosingAnyExos, Difficulty );
        // Pods whose slot was empty when the game began are left out, so only the starting roster
        // counts for the exo achievements below.
        List<ExoPod> Pods = W.AllExoPods.FindAll( delegate( ExoPod Pod ) { return !Pod.SlotWasEmptyAtTheBeginningOfTheGame; } );
        // IsOneKind starts false for an empty roster, which keeps the Pods[0] reads below from
        // running on an empty list. The three-or-fewer and two-or-fewer checks still pass with
        // zero pods.
        bool HasEpic = false, IsOneKind = Pods.Count > 0;
        for ( int i = 0; i < Pods.Count; i++ )
        {
            // A chassis that upgrades into nothing is treated as epic.
            HasEpic |= Pods[i].ChassisTypeData.UpgradesIntoType == GameEntityType.None;
            // Kinds are compared by ExoCategoryName, but the award below is keyed on the first
            // pod's chassis Type. Example: two pods of one category, neither epic, earn no-epic,
            // only-type, three-or-fewer and two-or-fewer.
            IsOneKind &= Pods[i].ChassisTypeData.ExoCategoryName == Pods[0].ChassisTypeData.ExoCategoryName;
        }
        if ( !HasEpic )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithoutEpicExos, Difficulty );
        if ( IsOneKind )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithOnlyExoType, Pods[0].ChassisTypeData.Type, Difficulty );
        if ( Pods.Count == 1 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithSingleExoOfType, Pods[0].ChassisTypeData.Type, Difficulty );
        if ( Pods.Count <= 3 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithThreeOrFewerExos, Difficulty );
        if ( Pods.Count <= 2 )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignWithTwoOrFewerExos, Difficulty );
        if ( W.IsIronman )
            Achievement.ImmediatelyMarkComplete( AchievementBaseType.WinCampaignOnIronman, Difficulty );
        MarkForConduct( ConductType.ExoDeathIsPermanent, AchievementBaseType.WinCampaignWithDeadIsDead, AchievementBaseType.WinCampaignWithBothDeadIsDeadAndIronman, Difficulty );
        MarkForConduct( ConductType.AutoWait, AchievementBaseType.WinCampaignWithOnYourToes, AchievementBaseType.WinCampaignWithBothOnYourToesAndIronman, Difficulty );
        MarkForConduct( ConductType.TriplePowerCost, AchievementBaseType.WinCampaignWithWhoDesignedThisCircuit, AchievementBaseType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman, Difficulty );
    }

    /// <summary>
    /// Does nothing unless Conduct is enabled; if ironman is on as well, both Alone and WithIronman
    /// are marked.
    /// </summary>
    private static void MarkForConduct( ConductType Conduct, AchievementBaseType Alone, AchievementBaseType WithIronman, GeneralDifficulty Difficulty )
    {
        if ( !World.Instance.EnabledConducts.Contains( Conduct ) )
            return;
        Achievement.ImmediatelyMarkComplete( Alone, Difficulty );
        if ( World.Instance.IsIronman )
            Achievement.ImmediatelyMarkComplete( WithIronman, Difficulty );
    }
}
