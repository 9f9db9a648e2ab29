using System;
using System.Collections.Generic;
using CustomLogic;

/// <summary>
/// Starting a campaign, new or loaded, on this machine, the trial limit and the ironman autosave.
/// </summary>
public partial class World
{
    /// <summary>A campaign starts with this many days left (MissionMapTypeData and WorldMapTile count from it).</summary>
    public const int CampaignDays = 50;
    /// <summary>
    /// The trial's part of a campaign is its first campaign days: a mission ends after one or two
    /// days, so the first missions are playable, and no new mission starts once these have passed.
    /// </summary>
    public const int TrialCampaignDays = 5;
    public const float IronmanAutosaveSeconds = 60f;

    /// <summary>Always false in a full install.</summary>
    public bool HasTrialExpiredForThisGame
    {
        get
        {
            if ( !Game.Instance.IsTrialModeEffective )
                return false;
            return CampaignDays - this.DaysLeft >= TrialCampaignDays;
        }
    }

    /// <summary>
    /// A new campaign on this machine (single player or host): ExoTypes holds one chassis per pod,
    /// None for a slot left empty.
    /// </summary>
    public void StartNewCampaign( CityMapType MapType, GeneralDifficulty DifficultyType, CommanderType Commander, GameEntityType[] ExoTypes,
                                  List<ConductType> Conducts, bool IsMultiplayer, bool IsIronman, string AutosaveName )
    {
        // The debug regenerate passes this world's own conduct list, which clearing empties.
        List<ConductType> ChosenConducts = new List<ConductType>( Conducts );
        Game.Instance.ClearAllTraceOfExistingGame();
        this.CityMapType = MapType;
        this.Difficulty = GeneralDifficultyData.Lookup[(int)DifficultyType];
        this.CommanderData = CommanderTypeData.Lookup[(int)Commander];
        this.EnabledConducts.AddRange( ChosenConducts );
        this.IsMultiplayer = IsMultiplayer;
        this.IsIronman = IsIronman;
        this.AutosaveName = AutosaveName;
        this.DaysLeft = CampaignDays;
        this.HQHealth = this.Difficulty.MaxHQHealth;
        this.ManufacturingLevel = this.Difficulty.StartingManufacturingLevel;

        for ( int i = 0; i < ExoTypes.Length; i++ )
        {
            ExoPod Pod = ExoPod.CreateNewOnServerOnly( ExoTypes[i] );
            if ( ExoTypes[i] == GameEntityType.None )
                Pod.SlotWasEmptyAtTheBeginningOfTheGame = Pod.IsPermanentlyDead = true;
        }
        this.GenerateCityMap( Configuration.PermanentRandom );
        this.AssignPotionConsequences( Configuration.PermanentRandom );
        this.AddBossesToFinalBattle();

        this.RunLocallyAsHost();
        this.QueueRestockOfStore();
        if ( this.IsIronman )
            SaveGameWindow.Instance.DoSave( this.AutosaveName, true, false );
    }

    /// <summary>
    /// Replaces whatever runs with the campaign a save file holds, on this machine as single player
    /// or host: a joined client leaves its host.
    /// </summary>
    public void LoadCampaign( ZenmevelDeserializationBuffer InputBuffer )
    {
        NetworkClientWrapper.Instance.ShutDown( false );
        Game.Instance.ClearAllTraceOfExistingGame();
        this.DeserializeWorldMetadataFrom( InputBuffer, false );
        this.RunLocallyAsHost();
    }

    /// <summary>
    /// What a client does on receiving the world (Game.Network.cs C_SendWorldData), for a campaign made or
    /// loaded here: running, the profile's account as the local one, the same patchup (which also
    /// applies the difficulty), listening for players when multiplayer, the fade in from the menu.
    /// </summary>
    private void RunLocallyAsHost()
    {
        Game.Instance.SetRunStatus( RunStatus.Running );
        string Username = Game.Instance.CurrentLocalPlayerProfile.ProfileName;
        PlayerAccount Account = this.FindPlayerAccountByCustomerIDAndUsername( Username );
        if ( Account == null )
            Account = PlayerAccount.CreateBrandNew( Username );
        Game.Instance.SetLocalPlayerAccount( Account );
        // The host is connected to its own game: its chat commands need it (Game.SendIngameChat).
        Account.SetIsConnected( true );
        this.PerformPostWorldDeserializationDataPatchup();
        this.CheckForStartOrStopServerListening();
        Game.Instance.CancelAllQueuedAbilityUses();
        Game.Instance.QueueAbilityUse( QueuedAbilityUse.Create( AbilityType.PlayExitCrossChunkEffectFromMainMenu ) );
        this.HandleLocalWorldStart();
        Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;
        ZenmevelGUIManager.Instance.HideAllWindows();
    }

    /// <summary>This machine's part of entering a campaign, on the host and on each client.</summary>
    public void HandleLocalWorldStart()
    {
        this.StartedPlayingAt = DateTime.Now;
        Game.Instance.SecondsSinceLastIronmanAutosave = 0;
        this.CenterOnCurrentSelectedUnit( false, true );
    }

    /// <summary>
    /// Each running step: counts the time played and, on the host of an ironman campaign, saves to
    /// AutosaveName every IronmanAutosaveSeconds.
    /// </summary>
    public void CountPlayTimeAndAutosaveIronman( float Seconds )
    {
        this.WorldSecondActuallyPlayed += Seconds;
        if ( !this.IsIronman || Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            return;
        Game.Instance.SecondsSinceLastIronmanAutosave += Seconds;
        if ( Game.Instance.SecondsSinceLastIronmanAutosave >= IronmanAutosaveSeconds )
            SaveGameWindow.Instance.DoSave( this.AutosaveName, true, false );
    }

    /// <summary>
    /// Spreads the map type's nodes over its area (each the best of 20 random spots, farthest from
    /// the nodes already placed), the HQ in the middle and the robot command center farthest from
    /// it; the Bahamut nodes upgrade the pods' chassis in order. Each node is linked to its three
    /// nearest, then any node still cut off from the HQ by its shortest link.
    /// </summary>
    private void GenerateCityMap( MersenneTwister Random )
    {
        CityMapTypeData MapData = CityMapTypeData.Lookup[(int)this.CityMapType];
        ZenmevelRectangle Area = MapData.NodeArea;
        List<CityMapNodeType> Types = new List<CityMapNodeType>();
        for ( CityMapNodeType Type = CityMapNodeType.None + 1; Type < CityMapNodeType.Length; Type++ )
        {
            if ( Type == CityMapNodeType.HomeCommand )
                continue;
            for ( int i = 0; i < MapData.NodeCountsByType[(int)Type]; i++ )
                Types.Add( Type );
        }
        Configuration.Randomize( Types, Random );

        List<ZenmevelPoint> Points = new List<ZenmevelPoint>();
        Points.Add( Area.CalculateCenterPoint() );
        int Farthest = 0;
        for ( int i = 0; i < Types.Count; i++ )
        {
            ZenmevelPoint Best = Points[0];
            long BestDistance = -1;
            for ( int c = 0; c < 20; c++ )
            {
                ZenmevelPoint Candidate = ZenmevelPoint.Create( Random.Next( Area.Left, Area.Right ), Random.Next( Area.Top, Area.Bottom ) );
                long Nearest = long.MaxValue;
                for ( int p = 0; p < Points.Count; p++ )
                    Nearest = Math.Min( Nearest, DistanceSquared( Candidate, Points[p] ) );
                if ( Nearest > BestDistance )
                {
                    Best = Candidate;
                    BestDistance = Nearest;
                }
            }
            Points.Add( Best );
            if ( DistanceSquared( Best, Points[0] ) > DistanceSquared( Points[Farthest], Points[0] ) )
                Farthest = Points.Count - 1;
        }
        int CommandCenter = Types.IndexOf( CityMapNodeType.RobotCommandCenter );
        if ( CommandCenter >= 0 && Farthest > 0 )
        {
            Types[CommandCenter] = Types[Farthest - 1];
            Types[Farthest - 1] = CityMapNodeType.RobotCommandCenter;
        }

        List<CityMapNode> Nodes = new List<CityMapNode>();
        Nodes.Add( CityMapNode.CreateNewOnServerOnly( CityMapNodeType.HomeCommand, Points[0] ) );
        int UpgradedPod = 0;
        for ( int i = 0; i < Types.Count; i++ )
        {
            CityMapNode Node = CityMapNode.CreateNewOnServerOnly( Types[i], Points[i + 1] );
            Nodes.Add( Node );
            if ( Types[i] != CityMapNodeType.Bahamut || UpgradedPod >= this.AllExoPods.Count )
                continue;
            GameEntityTypeData Chassis = this.AllExoPods[UpgradedPod++].ChassisTypeData;
            if ( Chassis.UpgradesIntoType != GameEntityType.None )
                Node.UpgradesExoType = Chassis.Type;
        }

        for ( int i = 0; i < Nodes.Count; i++ )
        {
            List<CityMapNode> ByDistance = new List<CityMapNode>( Nodes );
            ByDistance.Remove( Nodes[i] );
            ByDistance.Sort( ( A, B ) => DistanceSquared( A.Location, Nodes[i].Location ).CompareTo( DistanceSquared( B.Location, Nodes[i].Location ) ) );
            for ( int n = 0; n < 3 && n < ByDistance.Count; n++ )
                Nodes[i].AddNeighbor( ByDistance[n] );
        }
        while ( true )
        {
            for ( int i = 0; i < Nodes.Count; i++ )
                Nodes[i].DuringMapgen_DistanceToHQ = -1;
            Nodes[0].DuringMapgen_DistanceToHQ = 0;
            List<CityMapNode> Reached = new List<CityMapNode> { Nodes[0] };
            for ( int r = 0; r < Reached.Count; r++ )
            {
                for ( int n = 0; n < Reached[r].GetNeighborCount(); n++ )
                {
                    CityMapNode Neighbor = Reached[r].GetNeighborByIndex( n );
                    if ( Neighbor.DuringMapgen_DistanceToHQ >= 0 )
                        continue;
                    Neighbor.DuringMapgen_DistanceToHQ = Reached[r].DuringMapgen_DistanceToHQ + 1;
                    Reached.Add( Neighbor );
                }
            }
            CityMapNode From = null, To = null;
            for ( int r = 0; r < Reached.Count; r++ )
            {
                for ( int i = 0; i < Nodes.Count; i++ )
                {
                    if ( Nodes[i].DuringMapgen_DistanceToHQ >= 0 )
                        continue;
                    if ( To == null || DistanceSquared( Reached[r].Location, Nodes[i].Location ) < DistanceSquared( From.Location, To.Location ) )
                    {
                        From = Reached[r];
                        To = Nodes[i];
                    }
                }
            }
            if ( To == null )
                break;
            From.AddNeighbor( To );
        }
    }

    private static long DistanceSquared( ZenmevelPoint A, ZenmevelPoint B )
    {
        long X = A.X - B.X, Y = A.Y - B.Y;
        return X * X + Y * Y;
    }

    /// <summary>
    /// Each potion terminal hides a consequence: the difficulty's count of distinct types from each
    /// category, in random order.
    /// </summary>
    private void AssignPotionConsequences( MersenneTwister Random )
    {
        List<PotionConsequenceType> Chosen = new List<PotionConsequenceType>();
        for ( int Category = (int)PotionConsequenceCategory.None + 1; Category < this.Difficulty.PotionTypeCountsByCategory.Length; Category++ )
        {
            List<PotionConsequenceType> OfCategory = new List<PotionConsequenceType>();
            for ( PotionConsequenceType Type = PotionConsequenceType.None + 1; Type < PotionConsequenceType.Length; Type++ )
            {
                if ( (int)PotionConsequenceTypeData.Lookup[(int)Type].Category == Category )
                    OfCategory.Add( Type );
            }
            Configuration.Randomize( OfCategory, Random );
            Chosen.AddRange( OfCategory.GetRange( 0, this.Difficulty.PotionTypeCountsByCategory[Category] ) );
        }
        Configuration.Randomize( Chosen, Random );
        this.PotionConsequencesByPotionIndex = Chosen.ToArray();
        this.PotionIndexesKnown = new bool[Chosen.Count];
    }
}
