using System;
using System.Collections.Generic;

/// <summary>
/// The title screen's menu; its content and the new-game start come with the start-up work.
/// </summary>
public class MainMenu : AbstractZenmevelWindow
{
    public static MainMenu Instance = new MainMenu();

    private MainMenu()
    {
    }

    /// <summary>
    /// Starts a new campaign with the chosen map, difficulty, commander, four exo types (None for an
    /// empty slot), conducts, multiplayer (hosting) and ironman save name.
    /// </summary>
    public void StartGameButton_HandleClick( CityMapType MapType, GeneralDifficulty Difficulty, CommanderType Commander,
                                             GameEntityType ExoType1, GameEntityType ExoType2, GameEntityType ExoType3, GameEntityType ExoType4,
                                             List<ConductType> Conducts, bool IsMultiplayer, bool IsIronman, string IronmanSaveName )
    {
        World.Instance.StartNewCampaign( MapType, Difficulty, Commander, new GameEntityType[] { ExoType1, ExoType2, ExoType3, ExoType4 },
                                         Conducts, IsMultiplayer, IsIronman, IronmanSaveName );
    }
}
