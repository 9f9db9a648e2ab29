/*
 * Builds a catalogue of achievements, one per AchievementType value, by splitting each enum name
 * on underscores into a base type, an optional exo category or commander, and a trailing
 * difficulty, then deriving localization keys and image paths from those parts. Initialize must
 * run before any lookup or marking call. It fills a static dictionary with every type, a list of
 * only the valid ones, and a fixed display order, then asserts that each valid achievement appears
 * in that order. Game code reports results through the ImmediatelyMarkComplete overloads, which
 * scan AllAchievements for variants matching the base type, the entity or commander, and a
 * difficulty at or below the one reached, and funnel each match into MarkComplete. MarkComplete
 * records the unlock in all-time statistics and sends it to Steam at most once per type. It also
 * queues new unlocks in RecentlyUnlockedAchievements with an on-screen message.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// One entry per AchievementType. Its text, images and matching data all come from decoding the
/// enum name in the constructor, so renaming an enum member changes its localization keys, its
/// image paths and which ImmediatelyMarkComplete calls can reach it.
/// </summary>
public class Achievement
{
    /// <summary>
    /// The full enum value this instance was built from. MarkComplete uses it as the key in the
    /// all-time statistics and the Steam record, and its ToString() is the identifier sent to
    /// Steam.
    /// </summary>
    public AchievementType Type = AchievementType.None;
    /// <summary>
    /// Parsed from the first underscore token of the enum name. It stays None when that token is
    /// not an AchievementBaseType name, and such an achievement then matches none of the
    /// constructor's switch cases.
    /// </summary>
    public AchievementBaseType BaseType = AchievementBaseType.None;
    public string Name = string.Empty; //Stores the Name of the Achievement
    public string Description = string.Empty; //Stores the Description of the Achievement.
    
    /// <summary>
    /// Keyed by every AchievementType between None and Length, including invalid ones, so
    /// ImmediatelyMarkComplete(AchievementType) can index it directly once Initialize has run.
    /// </summary>
    public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();
    /// <summary>
    /// Holds only achievements whose IsValid is true, in enum order. The base-type overloads of
    /// ImmediatelyMarkComplete scan this list, so invalid types can never be reached through them.
    /// </summary>
    public static List<Achievement> AllAchievements = new List<Achievement>();
    /// <summary>
    /// Display ordering, rebuilt by Initialize from a hand-written sequence. It is independent of
    /// enum order.
    /// </summary>
    public static List<AchievementType> AchievementTypesInDisplayOrder = new List<AchievementType>();

    /// <summary>
    /// Rebuilds all three static collections from scratch, so calling it again replaces every
    /// Achievement instance and reloads their text and images. RecentlyUnlockedAchievements is not
    /// touched here.
    /// </summary>
    public static void Initialize()
    {
        Achievements.Clear();
        AllAchievements.Clear();
        // Iterates from the first value after None up to, but not including, Length, so Length
        // works as an end marker. Any enum member placed after Length gets no Achievement and no
        // dictionary entry.
        for ( AchievementType type = AchievementType.None + 1; type < AchievementType.Length; type++ )
        {
            if ( type == AchievementType.None )
                continue;
            // The constructor decodes the name, checks the expansion status and, when that
            // expansion is installed, loads localized text and both images. Building every
            // achievement therefore needs Game.Instance and Language.Current to be ready first.
            Achievement achievement = new Achievement( type );
            // The entry is stored before the validity check, so invalid types are still in the
            // dictionary, with an empty Name, no images and IsValid set to false.
            Achievements[type] = achievement;
            // An invalid achievement is skipped from AllAchievements, which also keeps it out of
            // the display-order assertion below.
            if ( !achievement.IsValid )
                continue;
            AllAchievements.Add( achievement );
        }
        
        // The Add calls below define the on-screen order, grouped by base type and then by Casual,
        // Easy, Medium, Hard, Expert. Moving a line here reorders the display. Nothing checks for
        // duplicates.
        AchievementTypesInDisplayOrder.Clear();
        // Any newly added valid AchievementType must also be appended somewhere in this sequence,
        // otherwise the loop at the end of Initialize reports an assertion failure for it.
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaign_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaign_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaign_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaign_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaign_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Axis_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Axis_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Axis_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Axis_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Axis_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Emma_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Emma_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Emma_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Emma_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Emma_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Meg_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Meg_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Meg_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Meg_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Meg_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Tuck_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Tuck_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Tuck_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Tuck_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Tuck_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Genji_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Genji_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Genji_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Genji_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Genji_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Rey_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Rey_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Rey_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Rey_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithCommander_Rey_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutEpicExos_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutEpicExos_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutEpicExos_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutEpicExos_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutEpicExos_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Assault_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Assault_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Assault_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Assault_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Assault_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Siege_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Siege_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Siege_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Siege_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Siege_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Sniper_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Sniper_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Sniper_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Sniper_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Sniper_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Ninja_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Ninja_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Ninja_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Ninja_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Ninja_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Brawler_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Brawler_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Brawler_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Brawler_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Brawler_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Science_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Science_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Science_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Science_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnlyExoType_Science_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutTakingHQDamage_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutTakingHQDamage_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutTakingHQDamage_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutTakingHQDamage_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutTakingHQDamage_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutLosingAnyExos_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutLosingAnyExos_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutLosingAnyExos_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutLosingAnyExos_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithoutLosingAnyExos_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignOnIronman_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignOnIronman_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignOnIronman_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignOnIronman_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignOnIronman_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithDeadIsDead_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithDeadIsDead_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithDeadIsDead_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithDeadIsDead_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithDeadIsDead_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnYourToes_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnYourToes_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnYourToes_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnYourToes_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithOnYourToes_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithWhoDesignedThisCircuit_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithWhoDesignedThisCircuit_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithWhoDesignedThisCircuit_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithWhoDesignedThisCircuit_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithWhoDesignedThisCircuit_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothDeadIsDeadAndIronman_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothDeadIsDeadAndIronman_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothDeadIsDeadAndIronman_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothDeadIsDeadAndIronman_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothDeadIsDeadAndIronman_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothOnYourToesAndIronman_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothOnYourToesAndIronman_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothOnYourToesAndIronman_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothOnYourToesAndIronman_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothOnYourToesAndIronman_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Assault_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Assault_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Assault_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Assault_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Assault_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Siege_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Siege_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Siege_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Siege_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Siege_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Sniper_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Sniper_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Sniper_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Sniper_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Sniper_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Ninja_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Ninja_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Ninja_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Ninja_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Ninja_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Brawler_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Brawler_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Brawler_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Brawler_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Brawler_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Science_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Science_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Science_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Science_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithOnlyExo_Science_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithThreeOrFewerExos_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithThreeOrFewerExos_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithThreeOrFewerExos_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithThreeOrFewerExos_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithThreeOrFewerExos_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithTwoOrFewerExos_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithTwoOrFewerExos_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithTwoOrFewerExos_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithTwoOrFewerExos_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithTwoOrFewerExos_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Sniper_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Sniper_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Sniper_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Sniper_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Sniper_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Assault_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Assault_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Assault_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Assault_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Assault_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Siege_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Siege_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Siege_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Siege_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Siege_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Ninja_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Ninja_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Ninja_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Ninja_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Ninja_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Science_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Science_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Science_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Science_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Science_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Brawler_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Brawler_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Brawler_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Brawler_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinCampaignWithSingleExoOfType_Brawler_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStealth_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStealth_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStealth_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStealth_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStealth_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStandardWeapon_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStandardWeapon_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStandardWeapon_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStandardWeapon_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinMissionWithoutUsingStandardWeapon_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.DoAllAssassinationsInMissionWithPistol_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.DoAllAssassinationsInMissionWithPistol_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.DoAllAssassinationsInMissionWithPistol_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.DoAllAssassinationsInMissionWithPistol_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.DoAllAssassinationsInMissionWithPistol_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinHostageMissionWithoutLosingACryopod_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinHostageMissionWithoutLosingACryopod_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinHostageMissionWithoutLosingACryopod_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinHostageMissionWithoutLosingACryopod_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinHostageMissionWithoutLosingACryopod_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy20BotsInOneAction_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy20BotsInOneAction_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy20BotsInOneAction_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy20BotsInOneAction_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy20BotsInOneAction_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy50BotsInOneAction_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy50BotsInOneAction_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy50BotsInOneAction_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy50BotsInOneAction_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy50BotsInOneAction_Expert );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy100BotsInOneAction_Casual );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy100BotsInOneAction_Easy );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy100BotsInOneAction_Medium );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy100BotsInOneAction_Hard );
        AchievementTypesInDisplayOrder.Add( AchievementType.Destroy100BotsInOneAction_Expert );

        // The check only goes one way. It flags valid achievements missing from the display order,
        // but does not flag listed types that are invalid or absent from AllAchievements.
        for (int i = 0; i < AllAchievements.Count; i++)
            if ( !AchievementTypesInDisplayOrder.Contains( AllAchievements[i].Type ) )
                ZenmevelDebugging.ProcessAssertionFailure( "Achievement::Initialize(): AchievementType." + AllAchievements[i].Type + " is not added to AchievementTypesInDisplayOrder!" );
    }
    /// <summary>
    /// Set only when the associated expansion is installed; otherwise both stay null. The
    /// constructor loads them from the same path with "_On" and "_Off" suffixes.
    /// </summary>
    public GameImage OnImage = null, OffImage = null;

    public AchievementLevel Level = AchievementLevel.Bronze;

    /// <summary>
    /// Cleared by the constructor when the associated expansion is not installed, in which case the
    /// Name also gets a trailing asterisk.
    /// </summary>
    public bool IsToBeDisplayed = true;

    //The particular expansion this achievement is associated with, if any.
    public Expansion AssociatedExpansion = Expansion.None;

    /// <summary>
    /// False only for enum names starting with "Unused". The constructor returns right after
    /// setting it, so such an instance keeps every other field at its default.
    /// </summary>
    public bool IsValid = true;

    /// <summary>
    /// Defaults to Easy, and that default is kept for names with a single token or an unparsable
    /// last token. The difficulty overloads of ImmediatelyMarkComplete compare against this value
    /// for every achievement, including those whose name carries no difficulty.
    /// </summary>
    GeneralDifficulty RelatedDifficulty = GeneralDifficulty.Easy;
    /// <summary>
    /// Set from the second name token only for the WinCampaignWithCommander base type; otherwise
    /// None. The commander overload of ImmediatelyMarkComplete requires an exact match on it.
    /// </summary>
    CommanderType RelatedCommanderType = CommanderType.None;
    /// <summary>
    /// Filled with two chassis types per exo category, for base types that carry an exo category as
    /// their second token. The entity overload of ImmediatelyMarkComplete matches if the given type
    /// is in this list, so either chassis of a category counts.
    /// </summary>
    readonly List<GameEntityType> RelatedEntityTypes = new List<GameEntityType>();

    //This is called to pro-grammatically initialize any variables for this type.
    public Achievement(AchievementType Type)
    {
        // Decoding runs in a fixed order: validity, expansion, base type, difficulty,
        // per-base-type flags, exo category, commander, and then text and images. The later steps
        // read the flags set by the earlier ones.
        this.Type = Type;

        // baseString keeps the full enum name, while baseNoVariety starts as the full name and
        // becomes the image stem. Some cases below replace baseNoVariety with the bare base type
        // so that all difficulty variants share one image.
        string baseNoVariety = this.Type.ToString(), baseString = baseNoVariety;
        // Returning here skips the expansion lookup and all parsing, so invalid types cost nothing
        // further and never touch Language or LoadImage.
        if ( baseNoVariety.StartsWith( "Unused" ) )
        {
            IsValid = false;
            return;
        }

        // Takes the first underscore token and removes the text "EXP" from it. For example, a
        // first token of "EXP2" gives (Expansion)2. Convert.ToInt32 throws a FormatException if
        // what remains is not an integer, and nothing here catches that.
        if ( baseNoVariety.StartsWith( "EXP" ) )
            AssociatedExpansion = (Expansion)Convert.ToInt32( baseNoVariety.Split('_')[0].Replace("EXP","") );
        // Queried for every valid achievement, including those left at Expansion.None. Only the
        // Installed status leads to text and images being loaded below.
        ExpansionsStatus expansionStatus = Game.Instance.GetExpansionStatus( this.AssociatedExpansion );

        // Split on every underscore. For example, "WinCampaignWithCommander_Meg_Hard" gives
        // ["WinCampaignWithCommander", "Meg", "Hard"], so the base type is token 0, the commander
        // or exo category is token 1, and the difficulty is the last token.
        string[] splits = baseString.Split('_');

        //Try to get the BaseType. Some achievements can have multiple variants and this handles it.
        try 
        {
            // Enum.Parse is case-sensitive and throws an ArgumentException for an unknown name.
            // The catch keeps BaseType at None and only logs, so construction continues.
            this.BaseType = (AchievementBaseType)Enum.Parse( typeof(AchievementBaseType), splits[0] );
        } 
        catch 
        {
            // The warning is the only sign of a mismatch between AchievementType names and
            // AchievementBaseType members. The achievement is still built and added to
            // AllAchievements.
            ZenmevelDebugging.ZenmevelDebugLog( "Warning! Unable to parse base type from AchievementType." + Type, Verbosity.Displayed );
        }

        //Try to get the difficulty-level, if there is one.
        bool hasDifficulty = false;
        // A single-token name skips difficulty parsing, so hasDifficulty stays false and
        // RelatedDifficulty stays Easy.
        if ( splits.Length > 1 )
        {
            try
            {
                // Always uses the last token, so "Destroy50BotsInOneAction_Expert" gives Expert,
                // and "WinCampaignWithOnlyExoType_Siege_Hard" gives Hard no matter how many tokens
                // sit in between.
                this.RelatedDifficulty = (GeneralDifficulty)Enum.Parse( typeof( GeneralDifficulty ), splits[splits.Length - 1] );
                hasDifficulty = true;
            }
            catch // Assume no difficulty setting is included
            {
                // On failure, RelatedDifficulty keeps its Easy default and hasDifficulty stays
                // false. The localization key then remains the full enum name.
                ZenmevelDebugging.ZenmevelDebugLog( "Warning! Unable to parse related difficulty level from AchievementType." + Type, Verbosity.Displayed );
            }
        }

        // These flags record what each base type carries. They are set by the switch and read by
        // the exo, commander and text-loading steps that follow.
        bool hasRelatedEntityType = false,                                          //Does this achievement have a related entity type
            hasRelatedCommander = false,                                            //Does this achievement have a commander related?
            hasSubvariants = false,                                                 //Does the achievement have a subvariant which affects the image names
            useAGenericIconInstead = false;                                         //Are we using a generic based image instead

        // Cases that only break keep the defaults: the image stem is the full enum name, and the
        // parsed difficulty is kept for naming. A base type not listed here behaves the same way.
        switch ( this.BaseType )
        {
            // Marks the second token as an exo category. For example,
            // "WinMissionWithOnlyExo_Sniper_Hard" fills RelatedEntityTypes with both Sniper
            // chassis.
            case AchievementBaseType.WinMissionWithOnlyExo:
                hasRelatedEntityType = true;
                break;
            case AchievementBaseType.WinMissionWithoutUsingStealth: break;
            case AchievementBaseType.WinMissionWithoutUsingStandardWeapon: break;
            case AchievementBaseType.WinCampaignWithoutEpicExos: break;
            case AchievementBaseType.WinCampaignWithOnlyExoType: hasRelatedEntityType = true; break;
            case AchievementBaseType.WinCampaignWithoutTakingHQDamage: break;
            case AchievementBaseType.WinCampaignWithoutLosingAnyExos: break;

            // Clears the flag after RelatedDifficulty has already been parsed. Difficulty matching
            // in ImmediatelyMarkComplete still works, but Name gets no difficulty suffix and the
            // localization key stays the full name, e.g. "AchievementType_WinCampaign_Hard".
            case AchievementBaseType.WinCampaign:
                hasDifficulty = false; break;
            // Image stem stays the full name, so "WinCampaignWithCommander_Meg_Hard" loads
            // "Achievements/WinCampaignWithCommander_Meg_Hard_On", while its text uses the shared
            // key "AchievementType_WinCampaignWithCommander_Meg".
            case AchievementBaseType.WinCampaignWithCommander:
                hasRelatedCommander = true; break;
            case AchievementBaseType.DoAllAssassinationsInMissionWithPistol: break;
            case AchievementBaseType.WinHostageMissionWithoutLosingACryopod: break;
            case AchievementBaseType.Destroy20BotsInOneAction: break;
            case AchievementBaseType.Destroy50BotsInOneAction: break;
            case AchievementBaseType.Destroy100BotsInOneAction: break;
            // Like WinCampaign, the text and image are per difficulty and have no suffix, but
            // RelatedDifficulty is still available for matching.
            case AchievementBaseType.WinCampaignOnIronman:
                hasDifficulty = false;
                break;
            // This case and the similar ones below share one image across all difficulty variants.
            // Every WinCampaignWithDeadIsDead_* type loads
            // "Achievements/WinCampaignWithDeadIsDead_On" and "_Off".
            case AchievementBaseType.WinCampaignWithDeadIsDead:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithOnYourToes:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithWhoDesignedThisCircuit:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithThreeOrFewerExos:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithTwoOrFewerExos:
                baseNoVariety = this.BaseType.ToString();
                break;
            // Shares the base type as the image stem but sets hasSubvariants, so the exo category
            // is appended below. "WinCampaignWithSingleExoOfType_Ninja_Hard" loads
            // "Achievements/WinCampaignWithSingleExoOfType_Ninja_On".
            case AchievementBaseType.WinCampaignWithSingleExoOfType:
                hasRelatedEntityType = true;
                baseNoVariety = this.BaseType.ToString();
                hasSubvariants = true;
                break;
            case AchievementBaseType.WinCampaignWithBothDeadIsDeadAndIronman:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithBothOnYourToesAndIronman:
                baseNoVariety = this.BaseType.ToString();
                break;
            case AchievementBaseType.WinCampaignWithBothWhoDesignedThisCircuitAndIronman:
                baseNoVariety = this.BaseType.ToString();
                break;
        }

        if ( useAGenericIconInstead )
            baseNoVariety = "Generic";

        //Get specific exo type if applicable
        if ( hasRelatedEntityType && splits.Length > 1 )
        {
            // Always taken from token 1, not from a search of the name. A two-token name such as
            // "X_Hard" would read "Hard" as the category and fall through to the warning.
            string exoType = splits[1];
            if ( exoType == "Assault" )
            {
                // Each category contributes two chassis entries, so winning with either chassis
                // matches the same achievement in the entity overload of ImmediatelyMarkComplete.
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Assault1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Assault2) );
            }
            else if ( exoType == "Siege" )
            {
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Siege1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Siege2) );
            }
            else if ( exoType == "Sniper" )
            {
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Sniper1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Sniper2) );
            }
            else if ( exoType == "Ninja" )
            {
                // The "Ninja" category maps to the Tank1 and Tank2 chassis entries, so callers
                // must pass one of those GameEntityType values to match Ninja variants.
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Tank1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Tank2) );
            }
            else if ( exoType == "Brawler" )
            {
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Brawler1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Brawler2) );
            }
            else if ( exoType == "Science" )
            {
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Science1) );
                RelatedEntityTypes.Add( (GameEntityType.PlayerChassis_Science2) );
            }
            else
                ZenmevelDebugging.ZenmevelDebugLog( "Warning! Unable to parse exo category from AchievementType." + Type, Verbosity.Displayed );
            
            // Appended even when the category was not recognized above, so the image stem always
            // follows the name's second token.
            if ( hasSubvariants )
                baseNoVariety += "_" + exoType;
        }

        if ( hasRelatedCommander && splits.Length > 1 )
        {
            try
            {
                // Parses token 1, e.g. "Meg" from "WinCampaignWithCommander_Meg_Hard". On failure
                // RelatedCommanderType stays None, and the commander overload can then match it
                // only when called with None.
                this.RelatedCommanderType = (CommanderType)Enum.Parse( typeof( CommanderType ), splits[1] );
            }
            catch
            {
                ZenmevelDebugging.ZenmevelDebugLog( "Warning! Unable to parse related commander type from AchievementType." + Type, Verbosity.Displayed );
            }
        }

        //Start Loading images
        if ( expansionStatus == ExpansionsStatus.Installed )
        {
            // Defaults to the full enum name, so types without a usable difficulty get one
            // localization entry per enum value.
            string localizeName = baseString;

            // For difficulty variants, the difficulty is dropped from the key so that all five
            // variants share one text. For example, "WinMissionWithOnlyExo_Sniper_Expert" becomes
            // "WinMissionWithOnlyExo_Sniper", and "Destroy20BotsInOneAction_Hard" becomes
            // "Destroy20BotsInOneAction".
            if ( hasDifficulty )
            {
                // Uses the parsed BaseType name rather than token 0, so this key depends on the
                // base-type parse having succeeded.
                localizeName = this.BaseType.ToString();
                if ( hasRelatedEntityType && splits.Length > 1 )
                    localizeName += "_" + splits[ 1 ];
                else if ( hasRelatedCommander && splits.Length > 1 )
                    localizeName += "_" + splits[ 1 ];
            }

            // The image stem is decided by the switch and subvariant steps, independently of the
            // localization key. An achievement can therefore share text with its variants but not
            // its image, or the other way round.
            string imagePath = "Achievements/" + baseNoVariety;

            // The description key is this key with "_Desc" appended, so both strings must exist in
            // the language data under the same stem.
            string localizeKey = "AchievementType_" + localizeName;

            // Name is read once here. MarkComplete's unlock message uses this stored text, so a
            // later language change is only reflected after Initialize runs again.
            Name = Language.Current.GetValue( localizeKey );
            if ( hasDifficulty )
            {
                // Indexes Lookup by the enum's integer value, so GeneralDifficultyData.Lookup must
                // be ordered to match GeneralDifficulty. A Hard variant becomes the shared name
                // followed by " (" + Hard's JustTheName + ")".
                Name += " (" + GeneralDifficultyData.Lookup[ (int)RelatedDifficulty ].JustTheName + ")";
            }

            // Only loaded in the installed branch. For achievements of uninstalled expansions,
            // Description stays empty.
            Description = Language.Current.GetValue( localizeKey + "_Desc" );
            // Both images come from the same stem with a suffix, e.g.
            // "Achievements/WinCampaignWithDeadIsDead_On" and "_Off", loaded with identical
            // settings.
            OnImage = Game.Instance.LoadImage( imagePath + "_On", 64, CompressionType.OptionalCompressed,
                UnityEngine.TextureWrapMode.Clamp, false );
            OffImage = Game.Instance.LoadImage( imagePath + "_Off", 64, CompressionType.OptionalCompressed,
                UnityEngine.TextureWrapMode.Clamp, false );
        }
        else
        {
            // Text and images are not loaded for uninstalled expansions. The raw enum name plus
            // "*" stands in as the Name, and the achievement is hidden. It stays in
            // AllAchievements, so it can still be marked complete.
            Name = baseString + "*";
            IsToBeDisplayed = false;
        }
    }

    //This is called when the achievement is confirmed
    private void MarkComplete()
    {
        // In trial mode nothing is recorded or announced: no statistics, no sound and no Steam
        // call.
        if ( Game.Instance.IsTrialModeEffective ) return;

        // Must be read before StatisticSet.AddAchievement runs so that it reflects the state
        // before this call. The early return further down depends on it to announce only new
        // unlocks.
        bool previouslyMarked = Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey(Type);
        // Recording into statistics happens whether or not the achievement was already known. The
        // duplicate filter only applies to the announcement below.
        StatisticSet.AddAchievement( Type );
        // The sound plays before any duplicate check, so it plays on every call that gets past
        // trial mode.
        Game.Instance.PlaySound( "Achievement", SoundType.Interface );
        // The Steam branch is independent of previouslyMarked, so an achievement already in the
        // local statistics can still be sent to Steam if it has not yet been recorded as sent.
        if ( SteamworksController.IsRunningAchievements )
        {
            // CompletedAchievementsSteam records which types were already sent, so each type
            // reaches SteamworksController.SetAchievement at most once per settings record.
            if ( !Game.Instance.GameSettings.CompletedAchievementsSteam.ContainsKey( Type ) )
            {
                // The flag is set before the Steam calls, so a repeat call skips Steam even if
                // those calls did not take effect.
                Game.Instance.GameSettings.CompletedAchievementsSteam[ Type ] = true;
                SteamworksController.SetAchievement( Type.ToString() );
                SteamworksController.FinishSetAchievements();
            }
        }
        // On the path through ImmediatelyMarkComplete(AchievementType), completed achievements are
        // already filtered out, so there this is false and the announcement always runs.
        if ( previouslyMarked )
            return;
        //Only newly unlocked achievements are listed and announced
        RecentlyUnlockedAchievements.Add( this );
        // The message prefixes the localized "AchievementUnlocked" text to the Name stored by the
        // constructor. For an uninstalled expansion, that Name is the raw enum name with "*"
        // appended.
        ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "AchievementUnlocked" ) + Name, ColorMath.LightYellow );
    }

    //Use if you want to immediately mark the achievement complete as opposed to checking the achievement conditions (i.e. winning a mission or killing something)
    public static void ImmediatelyMarkComplete( AchievementType AchievementType ) //NOT Type
    {
        // Returns early for anything already in all-time statistics, so a completed achievement
        // gets no repeated sound and no Steam resend through this path.
        if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( AchievementType ) )
            return;
        // Indexing throws a KeyNotFoundException if Initialize has not run or the type is outside
        // the range Initialize covers. Invalid types are in the dictionary, so this check does not
        // reject them.
        Achievements[AchievementType].MarkComplete();
    }

    /// <summary>
    /// Marks every valid variant of the base type whose difficulty is at or below the one reached.
    /// For example, with SortOrder values 1 to 5 for Casual to Expert, a win at SortOrder 3 marks
    /// the variants at 1, 2 and 3 and skips those at 4 and 5.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementBaseType BaseType, GeneralDifficulty Difficulty )
    {
        // Uses the same enum-to-index convention as the constructor. The comparison below relies
        // only on SortOrder, not on the enum values.
        GeneralDifficultyData difficultyData = GeneralDifficultyData.Lookup[ (int)Difficulty ];
        for ( int i = 0; i < AllAchievements.Count; i++ )
        {
            Achievement checkAchievement = AllAchievements[i];
            if ( checkAchievement.BaseType != BaseType )
                continue;
            // Variants whose name carries no difficulty are compared using the default Easy, so
            // they match any Difficulty whose SortOrder is at least Easy's.
            GeneralDifficultyData checkAchievementDifficultyData = GeneralDifficultyData.Lookup[ (int)checkAchievement.RelatedDifficulty ];
            // Strictly less skips the variant, so equal SortOrder values count as reached.
            if ( difficultyData.SortOrder < checkAchievementDifficultyData.SortOrder )
                continue;
            //We're still in here, so this is something we can mark!
            ImmediatelyMarkComplete( checkAchievement.Type );
        }
    }

    /// <summary>
    /// Same difficulty rule as above, with an extra filter on RelatedEntityTypes. For example,
    /// PlayerChassis_Sniper2 on Hard marks Sniper variants of the base type up to Hard.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementBaseType BaseType, GameEntityType RelatedEntityType, GeneralDifficulty Difficulty )
    {
        GeneralDifficultyData difficultyData = GeneralDifficultyData.Lookup[ (int)Difficulty ];
        for ( int i = 0; i < AllAchievements.Count; i++ )
        {
            Achievement checkAchievement = AllAchievements[i];
            if ( checkAchievement.BaseType != BaseType )
                continue;
            // Achievements with no exo category have an empty list, so they never match in this
            // overload, even when the base type is equal.
            if ( !checkAchievement.RelatedEntityTypes.Contains( RelatedEntityType ) )
                continue;
            GeneralDifficultyData checkAchievementDifficultyData = GeneralDifficultyData.Lookup[ (int)checkAchievement.RelatedDifficulty ];
            if ( difficultyData.SortOrder < checkAchievementDifficultyData.SortOrder )
                continue;
            //We're still in here, so this is something we can mark!
            ImmediatelyMarkComplete( checkAchievement.Type );
        }
    }

    /// <summary>
    /// Same difficulty rule, with the commander required to be an exact match. For example,
    /// (WinCampaignWithCommander, Meg, Hard) marks the Meg variants up to Hard and skips every
    /// other commander.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementBaseType BaseType, CommanderType RelatedCommanderType, GeneralDifficulty Difficulty )
    {
        GeneralDifficultyData difficultyData = GeneralDifficultyData.Lookup[ (int)Difficulty ];
        for ( int i = 0; i < AllAchievements.Count; i++ )
        {
            Achievement checkAchievement = AllAchievements[i];
            if ( checkAchievement.BaseType != BaseType )
                continue;
            // Variants whose commander token failed to parse hold None, so they are reached only
            // when the caller passes CommanderType.None.
            if ( checkAchievement.RelatedCommanderType != RelatedCommanderType )
                continue;
            GeneralDifficultyData checkAchievementDifficultyData = GeneralDifficultyData.Lookup[ (int)checkAchievement.RelatedDifficulty ];
            if ( difficultyData.SortOrder < checkAchievementDifficultyData.SortOrder )
                continue;
            //We're still in here, so this is something we can mark!
            ImmediatelyMarkComplete( checkAchievement.Type );
        }
    }

    /// <summary>
    /// Reads only the all-time statistics, not the Steam record, so it reports true for any type
    /// recorded there, even if it was never sent to Steam.
    /// </summary>
    public static bool GetIsAlreadyComplete( AchievementType AchievementType )
    {
        if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( AchievementType ) )
            return true;
        else
            return false;
    }

    //Stores the unlocked achievements
    public static readonly List<Achievement>
        RecentlyUnlockedAchievements = new List<Achievement>();
}
