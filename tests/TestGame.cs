using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The setup of the tests that play a campaign: a temporary per-user folder, settings, a profile
/// and the data tables in Game.cs's startup order; and the clean-up that leaves no game behind.
/// </summary>
public static class TestGame
{
    /// <summary>Returns the run status to restore in Clear.</summary>
    public static RunStatus Prepare()
    {
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        if ( Game.Instance.GameSettings == null )
            Game.Instance.GameSettings = new GameSettings();
        Game.Instance.CurrentLocalPlayerProfile = new PlayerProfile( "Tester" );
        MissionMapTypeData.Initialize();
        WorldMapTileTypeData.Initialize();
        AbilityTypeData.Initialize();
        ModuleEffectTypeData.Initialize();
        SystemModuleComparison.Initialize();
        GameEntityTypeData.Initialize();
        GeneralDifficultyData.Initialize();
        EntitySystemTypeData.Initialize();
        SystemModuleRarityData.Initialize();
        ModulePrefixOrSuffixTypeData.Initialize();
        SystemModuleTypeData.Initialize();
        CityMapNodeTypeData.Initialize();
        CityMapTypeData.Initialize();
        CommanderTypeData.Initialize();
        PotionConsequenceTypeData.Initialize();
        return Game.Instance.RunStatus;
    }

    /// <summary>A new campaign, as the new-world popup's OK starts it.</summary>
    public static void StartCampaign( GeneralDifficulty Difficulty, GameEntityType Exo1, GameEntityType Exo2, GameEntityType Exo3,
                                      List<ConductType> Conducts, bool IsIronman = false, string AutosaveName = "" )
    {
        MainMenu.Instance.StartGameButton_HandleClick( CityMapType.PortCity, Difficulty, CommanderType.Axis, Exo1, Exo2, Exo3,
            GameEntityType.None, Conducts, false, IsIronman, AutosaveName );
    }

    public static void Clear( RunStatus StatusBefore )
    {
        ZenmevelGUIManager.Instance.HideAllWindows();
        Game.Instance.QueuedCrossChunkEffects.Clear(); //the fade in from the main menu
        GameImage.LoadingGameImages.Clear(); //the units' art, which no test draws
        Game.Instance.CancelAllQueuedAbilityUses();
        Game.Instance.SetLocalPlayerAccount( null );
        Game.Instance.ClearAllTraceOfExistingGame();
        Game.Instance.RunStatus = StatusBefore;
        Game.Instance.CurrentLocalPlayerProfile = null;
    }
}
