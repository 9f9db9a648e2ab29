/*
 * Builds mission maps and fills them with enemy bots. Initialize creates one MissionMapTypeData
 * per map type into the static Lookup. GenerateMapDefinition asks InteriorGenerator for a layout,
 * then either refills bot spots from the last mission's bots (PopulateFromFinalBattleList) or
 * configures a RoomEnemyPopulator with weighted normal and special bot types chosen by campaign
 * day and PITA rating, and populates every non-door room. Bot selection is written into a static
 * text buffer that is dumped to an info file at the end of each populator run, so calls share that
 * buffer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionMapTypeData
{
    /// <summary>
    /// Indexed by the map type's int value; the None slot is never filled by Initialize and stays
    /// null.
    /// </summary>
    public static MissionMapTypeData[] Lookup = new MissionMapTypeData[(int)MissionMapType.Length];

    /// <summary>
    /// Gets one entry per constructed instance, so constructing outside Initialize adds duplicates.
    /// </summary>
    public static List<MissionMapType> MapTypeList = new List<MissionMapType>();
    public MissionMapType MapType;


    public MissionMapTypeData( MissionMapType Type )
    {
        MapType = Type;

        // Any map type without a case throws, so a new enum value needs a case here before
        // Initialize can run.
        switch ( MapType )
        {
            case MissionMapType.None: break;
            case MissionMapType.Standard: break;
            case MissionMapType.Length: break;
            default: throw new Exception( "MissionMapTypeData.ctor: no switch case defined for MapType '" + MapType + "'!" );
        }

        MapTypeList.Add( MapType );
    }

    private static bool HasInitialized = false;
    /// <summary>
    /// The flag makes repeat calls return at once, keeping Lookup and MapTypeList from being
    /// rebuilt or doubled.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( MissionMapType Type = MissionMapType.None + 1; Type < MissionMapType.Length; Type++ )
            Lookup[(int)Type] = new MissionMapTypeData( Type );
    }

    public void PreloadAllImages()
    {

    }

    /// <summary>
    /// The same MersenneTwister instance drives the layout and every bot pick, so a given seed and
    /// node yield the same map.
    /// </summary>
    public MissionMapDefinition GenerateMapDefinition( CityMapNode Node, MersenneTwister Random )
    {
        // Forces a full garbage collection on each call before generation starts.
        System.GC.Collect();
        InteriorGenerator LayoutGenerator = new InteriorGenerator();
        MissionMapDefinition MapDefinition = LayoutGenerator.GenerateMapDefinition( Node, Random );

        // Either flag sends the map down the replay path; which of the two is set decides there
        // whether boss bots are included.
        if ( Node.TypeData.KilledNormalEnemiesAreDeductedFromFinalBattle || Node.TypeData.KilledBossEnemiesAreDeductedFromFinalBattle )
        {
            PopulateFromFinalBattleList( MapDefinition, Node, Random );
        }
        else
        {
            RoomEnemyPopulator Populator = RoomEnemyPopulator.Create();

            // One eligible pattern with weight 1, placing bots on bot spots.
            Populator.AddEligiblePattern( 1, RoomEnemyPopulationPattern.OnBotSpots );

            Populator.StartNewMainEntityTypeSet();
            #region UserAddedTheseBots

            // Days elapsed: with 10 campaign days and 10 left this is day 0, with 7 left it is day
            // 3.
            int currentDay = World.CampaignDays - World.Instance.DaysLeft;

            List<GameEntityTypeData> TempList = new List<GameEntityTypeData>();

            // Logging is fixed to true here, and the shared buffers are cleared first so the file
            // holds only this run.
            bool Logging = true;
            logging_BotSelection.Clear();
            logging_NormalBotSelectionCounts.Clear();
            logging_SpecialBotSelectionCounts.Clear();
            if ( Logging )
            {
                logging_BotSelection.Add( "= Starting bot type selection for mission " ).Add( Node.TypeData.Type.ToString() ).Add( " with DaysLeft=" ).Add( World.Instance.DaysLeft );
            }

            //If the hand designed bot mix for days setting is high, return to user's originally set bot mixes
            if ( World.Instance.Difficulty.HandDesignedBotMixForDays > currentDay )
            {
                // Day 0 and day 1 have their own fixed sets of five; day 2 and every later day
                // still inside the hand-designed window share the default set.
                switch ( currentDay )
                {
                    case 0:
                        //Lancer
                        //Crafter
                        //Sniper
                        //Mortarman
                        //Defender
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.DumBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.ThiefBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.BlasterBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.EagleBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.HideBot] );
                        break;
                    case 1:
                        //Lancer
                        //Butcher
                        //Mortarman
                        //Sweetheart
                        //Tank
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.DumBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.DumBotInvigorated] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.EagleBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.AmmoBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.TreadBot] );
                        break;
                    case 2:
                    default:
                        //Lancer
                        //Butcher
                        //Ambusher
                        //Boxer
                        //Tank
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.DumBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.DumBotInvigorated] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.StealthBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.BatBot] );
                        TempList.Add( GameEntityTypeData.Lookup[(int)GameEntityType.TreadBot] );
                        break;
                }
                if ( Logging )
                {
                    logging_BotSelection.Add( Environment.NewLine ).Add( "Early enough that we're still using hand-picked combos for normal bots:" );
                    for ( int i = 0; i < TempList.Count; i++ )
                        logging_BotSelection.Add( Environment.NewLine ).Add( TempList[i].Type.ToString() );
                }
            }
            else
            {
                if (Logging)
                {
                    logging_BotSelection.Add(Environment.NewLine).Add("Late enough that we're not still using hand-picked combos for normal bots, so considering each possibility:");
                }

                List<GameEntityTypeData> PotentialRobotList = new List<GameEntityTypeData>();


                // Only normal bots with a positive PITA rating and a seeding window that contains
                // the current day are kept.
                for ( int i = 0; i < GameEntityTypeData.RobotsWithLevels_Normal.Count; i++ )
                {
                    GameEntityTypeData Data = GameEntityTypeData.RobotsWithLevels_Normal[i];

                    if ( Data.PITARating <= 0 ) continue;
                    if ( Logging )
                    {
                        logging_BotSelection.Add( Environment.NewLine ).Add( "Considering " ).Add( Data.Type.ToString() ).Add( ": " );
                    }

                    if ( Data.MinimumDayForSeeding > currentDay )
                    {
                        if ( Logging )
                        {
                            logging_BotSelection.Add( "rejecting because MinimumDayForSeeding (" ).Add( Data.MinimumDayForSeeding ).Add( ") > currentDay" );
                        }
                    }
                    else if ( Data.MaximumDayForSeeding < currentDay )
                    {
                        if ( Logging )
                        {
                            logging_BotSelection.Add( "rejecting because MaximumDayForSeeding (" ).Add( Data.MaximumDayForSeeding ).Add( ") < currentDay" );
                        }
                    }
                    else
                    {
                        if ( Logging )
                        {
                            logging_BotSelection.Add( "accepting" );
                        }
                        PotentialRobotList.Add( Data );
                    }
                }

                // Ties on PITA are broken by type, which gives List.Sort, itself unstable, a fixed
                // order so the same seed picks the same bots.
                PotentialRobotList.Sort( ( Left, Right ) => EntityPITARatingSort( Left, Right ) );

                // With 10 candidates the low pick comes from indexes 0 to 3 (10/3+1 = 4) and the
                // high pick from 8 to 9; HighPointSubtraction is clamped to the last index so the
                // high range is never empty.
                int LowPointAddition = PotentialRobotList.Count / 3 + 1;
                int HighPointSubtraction = LowPointAddition * 2;
                if ( HighPointSubtraction >= PotentialRobotList.Count )
                    HighPointSubtraction = PotentialRobotList.Count - 1;

                //Bots up to the 33rd percentile in PITA
                TempList.Add( PotentialRobotList[Random.Next( 0, LowPointAddition )] );
                //Bots above the 66th percentile in PITA
                TempList.Add( PotentialRobotList[Random.Next( HighPointSubtraction, PotentialRobotList.Count )] );
                // Removes both picks so the three follow-up draws can't repeat them; Remove drops
                // only the first matching entry.
                PotentialRobotList.Remove( TempList[0] );
                PotentialRobotList.Remove( TempList[1] );

                // Three more draws without replacement bring the set to five types, so the
                // candidate list needs at least five entries here.
                for ( int i = 0; i < 3; i++ )
                {
                    GameEntityTypeData Data = PotentialRobotList[Random.Next( 0, PotentialRobotList.Count )];
                    TempList.Add( Data );
                    PotentialRobotList.Remove( Data );
                }
            }

            if ( Logging )
            {
                logging_BotSelection.Add( Environment.NewLine ).Add( "= Final selection and hypothetical-frequency of normal robot types: " );
            }
            // MinPITA starts at 0 and is taken from the first rating, after which it keeps the
            // smallest positive one.
            int MinPITA = 0;
            int MaxPITA = 0;
            for ( int i = 0; i < TempList.Count; i++ )
            {
                GameEntityTypeData Data = TempList[i];
                if ( Data.PITARating > MaxPITA )
                    MaxPITA = Data.PITARating;
                if ( MinPITA <= 0 || Data.PITARating < MinPITA )
                    MinPITA = Data.PITARating;
            }
            // Multiplies by 10 once per power of ten separating min from max: min 3 and max 250
            // loop at 3 and 30, giving 100.
            int Multiplier = 1;
            for ( int PITA = MinPITA; PITA < MaxPITA; PITA *= 10 )
            {
                Multiplier *= 10;
            }
            for ( int i = 0; i < TempList.Count; i++ )
            {
                GameEntityTypeData Data = TempList[i];
                // Frequency is inverse to PITA: with max 250 and multiplier 100, a bot rated 3
                // gets round(250/3*100) = 8333 and the bot rated 250 gets 100.
                float FrequencyFloat = (float)MaxPITA / (float)Data.PITARating * Multiplier;
                int FrequencyInt = Mathf.RoundToInt( FrequencyFloat );
                Populator.AddToCurrentMainEntityTypeSet( FrequencyInt, Data );
                if ( Logging )
                {
                    logging_BotSelection.Add( Environment.NewLine ).Add( FrequencyInt ).Add( "x " ).Add( Data.Type.ToString() );
                }
            }
            #endregion

            // Special bots go into a separate set, weighted the same inverse-PITA way as the
            // normal set.
            Populator.StartNewSpecialEntityTypeSet();
            #region UserAddedTheseBots
            if ( Logging )
            {
                logging_BotSelection.Add( Environment.NewLine ).Add( "Finding eligible special bot types:" );
            }

            // Min and max are taken over every special bot with a positive rating, including ones
            // the day window rejects below, so the weights do not depend on the day.
            int MinPITA_Special = 0;
            int MaxPITA_Special = 0;
            for ( int i = 0; i < GameEntityTypeData.RobotsWithLevels_Special.Count; i++ )
            {
                GameEntityTypeData Data = GameEntityTypeData.RobotsWithLevels_Special[i];

                if ( Data.PITARating <= 0 ) continue;
                if ( Data.PITARating > MaxPITA_Special )
                    MaxPITA_Special = Data.PITARating;
                if ( MinPITA_Special <= 0 || Data.PITARating < MinPITA_Special )
                    MinPITA_Special = Data.PITARating;
            }
            int Multiplier_Special = 1;
            for ( int PITA = MinPITA_Special; PITA < MaxPITA_Special; PITA *= 10 )
            {
                Multiplier_Special *= 10;
            }
            // Unlike the normal set, every special bot inside its day window is added, with no cap
            // on how many types are used.
            for ( int i = 0; i < GameEntityTypeData.RobotsWithLevels_Special.Count; i++ )
            {
                GameEntityTypeData Data = GameEntityTypeData.RobotsWithLevels_Special[i];

                if ( Data.PITARating <= 0 ) continue;
                if ( Logging )
                {
                    logging_BotSelection.Add( Environment.NewLine ).Add( "Considering " ).Add( Data.Type.ToString() ).Add( ": " );
                }

                if ( Data.MinimumDayForSeeding > currentDay )
                {
                    if ( Logging )
                    {
                        logging_BotSelection.Add( "rejecting because MinimumDayForSeeding (" ).Add( Data.MinimumDayForSeeding ).Add( ") > currentDay" );
                    }
                    continue;
                }

                if ( Data.MaximumDayForSeeding < currentDay )
                {
                    if ( Logging )
                    {
                        logging_BotSelection.Add( "rejecting because MaximumDayForSeeding (" ).Add( Data.MaximumDayForSeeding ).Add( ") < currentDay" );
                    }
                    continue;
                }

                float FrequencyFloat = (float)MaxPITA_Special / (float)Data.PITARating * Multiplier_Special;
                int FrequencyInt = Mathf.RoundToInt( FrequencyFloat );
                Populator.AddToCurrentSpecialEntityTypeSet( FrequencyInt, Data );
                if ( Logging )
                {
                    logging_BotSelection.Add( "accepting " ).Add( Data.Type.ToString() ).Add( " with frequency " ).Add( FrequencyInt );
                }
            }
            #endregion

            // Rooms are filled in list order, all drawing from the same Random, so changing the
            // order changes every later pick.
            for ( int i = 0; i < MapDefinition.Model.Rooms.Count; i++ )
            {
                MapModelRoom Room = MapDefinition.Model.Rooms[i];
                if ( Room.OriginalRole == MapModelRoomRole.Door )
                    continue; //doors will never get stuff in them
                Populator.PopulateRoom( MapDefinition, Room, Node.TypeData.Type, Random );
            }

            //User Added
            #region Logging
            if ( Logging )
            {
                // This method itself only clears and reads these count lookups; types with no
                // count are left out of the report.
                logging_BotSelection.Add( Environment.NewLine ).Add( "= Normal Bots actually chosen: " );
                int Total = 0;
                // Every type from PlayerChassis_Science1 up to Length is reported.
                for ( GameEntityType Type = GameEntityType.PlayerChassis_Science1; (int)Type < (int)GameEntityType.Length; Type++ )
                {
                    int CountOfThisType = logging_NormalBotSelectionCounts[Type];
                    if ( CountOfThisType <= 0 ) continue;
                    logging_BotSelection.Add( Environment.NewLine ).Add( CountOfThisType ).Add( "x " ).Add( Type.ToString() );
                    Total += CountOfThisType;
                }
                logging_BotSelection.Add( Environment.NewLine ).Add( "= Total Normal Bots: " ).Add( Total );

                logging_BotSelection.Add( Environment.NewLine ).Add( "= Special Bots actually chosen: " );
                Total = 0;
                for ( GameEntityType Type = GameEntityType.PlayerChassis_Science1; (int)Type < (int)GameEntityType.Length; Type++ )
                {
                    int CountOfThisType = logging_SpecialBotSelectionCounts[Type];
                    if ( CountOfThisType <= 0 ) continue;
                    logging_BotSelection.Add( Environment.NewLine ).Add( CountOfThisType ).Add( "x " ).Add( Type.ToString() );
                    Total += CountOfThisType;
                }
                logging_BotSelection.Add( Environment.NewLine ).Add( "= Total Special Bots: " ).Add( Total );

                // Writes the whole buffer to the info file, then clears it so the static buffer
                // does not carry text into the next call.
                Configuration.WriteToInfoFile( "LogicLog_MissionBotPopulation.txt", logging_BotSelection.ToString(), false, 1024 * 1024 * 2 );
                logging_BotSelection.Clear();
            }
            #endregion
        }
        return MapDefinition;
    }
    /// <summary>
    /// Refills the map with the bots from the last mission: every empty bot-spot cell is a
    /// candidate, and each bot is placed at most once.
    /// </summary>
    public void PopulateFromFinalBattleList( MissionMapDefinition MapDefinition, CityMapNode Node, MersenneTwister Random )
    {
        List<MissionMapDefinitionCell> PopulationCells = new List<MissionMapDefinitionCell>();
        // Scans column by column; the order only affects list positions, since cells are then
        // drawn at random.
        for ( int x = 0; x < MapDefinition.GetWidth(); x++ )
        {
            for ( int y = 0; y < MapDefinition.GetHeight(); y++ )
            {
                MissionMapDefinitionCell Cell = MapDefinition.GetCellAtPoint( x, y );
                if ( Cell.EntityType != GameEntityType.None )
                    continue;
                if ( Cell.TileType != WorldMapTileType.BotSpot )
                    continue;
                PopulationCells.Add( Cell );
            }
        }

        List<GameEntityType> NonBossTypes = new List<GameEntityType>();
        List<GameEntityType> BossTypes = new List<GameEntityType>();
        // Each bot type is repeated CountForLastMission times, so a type with a count of 3 adds
        // three entries to draw from.
        for ( int i = 0; i < World.Instance.LastMissionBots.Length; i++ )
        {
            LastMissionBot MissionBot = World.Instance.LastMissionBots[i];

            // Bosses are dropped unless the node deducts killed bosses, so a node with only the
            // normal-enemy flag gets no bosses here.
            if ( !Node.TypeData.KilledBossEnemiesAreDeductedFromFinalBattle &&
                 MissionBot.TypeData.Category == GameEntityCategory.BossEnemy )
                continue;

            for ( int j = 0; j < MissionBot.CountForLastMission; j++ )
            {
                if ( MissionBot.TypeData.Category == GameEntityCategory.BossEnemy )
                    BossTypes.Add( MissionBot.TypeData.Type );
                else
                    NonBossTypes.Add( MissionBot.TypeData.Type );
            }
        }

        int Counter = 0;

        // Bosses are placed before normal bots so they get first claim on the bot spots; each
        // round removes one cell and one type.
        while ( PopulationCells.Count > 0 && BossTypes.Count > 0 )
        {
            int Index = Random.Next( 0, PopulationCells.Count );
            int EntitySelect = Random.Next( 0, BossTypes.Count );
            MissionMapDefinitionCell Cell = PopulationCells[Index];
            Cell.EntityType = BossTypes[EntitySelect];
            PopulationCells.RemoveAt( Index );
            BossTypes.RemoveAt( EntitySelect );

            // In Assassination missions placing stops once the count reaches the difficulty's
            // bosses-per-mission value; remaining boss entries are dropped.
            Counter++;
            //User Added
            if ( Node.TypeData.Type == CityMapNodeType.Assassination && Counter >= World.Instance.Difficulty.BossesPerAssassinationMission )
            {
                break;
            }
        }

        // Runs until cells or bots run out; bots left over when the spots are used up are not
        // placed.
        while ( PopulationCells.Count > 0 && NonBossTypes.Count > 0 )
        {
            int Index = Random.Next( 0, PopulationCells.Count );
            int EntitySelect = Random.Next( 0, NonBossTypes.Count );
            MissionMapDefinitionCell Cell = PopulationCells[Index];
            Cell.EntityType = NonBossTypes[EntitySelect];
            PopulationCells.RemoveAt( Index );
            NonBossTypes.RemoveAt( EntitySelect );
        }
    }
    #region User Added
    /// <summary>
    /// Orders by PITA rating ascending, then by type value, so no two distinct types compare as
    /// equal.
    /// </summary>
    private static int EntityPITARatingSort( GameEntityTypeData Left, GameEntityTypeData Right )
    {
        int result = Left.PITARating.CompareTo( Right.PITARating );
        if ( result != 0 ) return result;
        return Left.Type.CompareTo( Right.Type );
    }
    /// <summary>
    /// Static and shared by every instance, and cleared at the start and end of each populator run.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer logging_BotSelection = new ZenmevelCharacterBuffer();
    /// <summary>
    /// Public static lookups keyed by bot type, cleared at the start of each populator run and read
    /// back for the log.
    /// </summary>
    public static ZenmevelSparseLookup<GameEntityType, int> logging_NormalBotSelectionCounts = ZenmevelSparseLookup<GameEntityType, int>.Create();
    public static ZenmevelSparseLookup<GameEntityType, int> logging_SpecialBotSelectionCounts = ZenmevelSparseLookup<GameEntityType, int>.Create();
    #endregion
}
