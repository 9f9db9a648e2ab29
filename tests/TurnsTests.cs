/*
 * Plays whole turns of a campaign and its missions to check robot alerting, mission wins and
 * losses, their rewards and the end of the campaign. TestGame.Prepare and TestGame.Clear bracket
 * each test, saving and restoring the game's run status. Orders are queued on Game.Instance and
 * played by Frames, which runs the simulation steps of a frame in a fixed order. StartMission
 * builds a one-exo campaign, starts a mission and replaces its robots with one next to the exo and
 * one far away, so each test knows exactly which robots act.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class TurnsTests : IDisposable
{
    private readonly World W = World.Instance;
    /// <summary>
    /// The run status before the test, handed back to TestGame.Clear so later tests see it again.
    /// </summary>
    private readonly RunStatus statusBefore;

    public TurnsTests()
    {
        this.statusBefore = TestGame.Prepare();
    }

    public void Dispose()
    {
        TestGame.Clear( this.statusBefore );
    }

    /// <summary>The simulation part of Game.ProcessSimStep, in its order.</summary>
    private void Frames( int Count )
    {
        // Each frame advances the game by 0.5 s, so the ten frames of an order cover five seconds.
        Game.Instance.GameDeltaTime = 0.5f;
        for ( int i = 0; i < Count; i++ )
        {
            // Queued orders are applied before the cleanup and simulation steps read the world.
            Game.Instance.HandleQueuedAbilityUses();
            W.GeneralPerLoopCleanupOnAllMachines();
            W.ProcessSimStepOnPrimaryMachineOnly();
            W.HandlePrimarySimPerTurnStuff();
            W.ContinuePlayBackOfCurrentActionReplayEntity();
        }
    }

    /// <summary>
    /// A one-exo campaign, then a mission of the given type at a node next to the HQ. Its robots
    /// make way for one next to the exo and one far from it.
    /// </summary>
    private GameEntity StartMission( CityMapNodeType Type, out CityMapNode Node, out GameEntity Robot, out GameEntity FarRobot )
    {
        this.StartCampaign();
        // The first non-HQ node near enough for the commander's deployment range.
        Node = W.AllCityMapNodes.Find( N => !N.TypeData.IsHQNode && N.GetFogOfWarDistance() <= W.CommanderData.GetEffectiveCityMapDeploymentRange() );
        // The node is retyped so the mission has the type the test asks for.
        Node.TypeData = CityMapNodeTypeData.Lookup[(int)Type];
        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.StartMissionAtCityMapNode );
        Use.Magnitude = Node.PrimaryKeyID;
        Game.Instance.QueueAbilityUse( Use );
        // Three frames let the queued start take effect before the exo is looked up.
        this.Frames( 3 );
        GameEntity Exo = W.GetLocalExoEntity();
        foreach ( GameEntity Entity in W.AllGameEntities )
        {
            if ( Entity != Exo )
                Entity.GetMutable( false ).HealthLost = 999999999;
        }
        WorldMapTile At = Exo.GetMutable( false ).CurrentMapTile;
        // Next to the exo, where it can see it; the far robot is more than 20 tiles away by
        // Manhattan distance.
        Robot = AddRobot( Tile => Tile.GetIsNeighborTo( At ) );
        FarRobot = AddRobot( Tile => Tile.GetManhattanTo( At ) > 20 );
        // One more frame runs with the new robots in place.
        this.Frames( 1 );
        return Exo;
    }

    private void StartCampaign()
    {
        TestGame.StartCampaign( GeneralDifficulty.Medium, GameEntityTypeData.ExoList_Basic[0].Type, GameEntityType.None, GameEntityType.None, new List<ConductType>() );
        this.Frames( 3 );
    }

    private GameEntity AddRobot( Predicate<WorldMapTile> Where )
    {
        // The first open, empty tile that also meets the caller's condition.
        WorldMapTile Tile = W.AllMapTilesInPlay.Find( T => T.MutableOfficial.TypeData.IsOpenTerrain && T.MutableOfficial.EntityOnThisTile == null && Where( T ) );
        GameEntity Robot = GameEntity.CreateNewOnServerOnly( GameEntityType.DumBotInvigorated, Tile, FactionOwnership.RobotArmy, -1, false, new MersenneTwister( 1 ) );
        W.AllGameEntities.Add( Robot );
        return Robot;
    }

    private void Order( AbilityType Type, GameEntity Exo, EntitySystem Weapon, WorldMapTile Target )
    {
        QueuedAbilityUse Use = QueuedAbilityUse.Create( Type );
        Use.IntMagnitude = Exo.PrimaryKeyID;
        // A missing weapon or target is sent as key 0.
        Use.OriginPoint.X = Weapon == null ? 0 : Weapon.PrimaryKeyID;
        Use.TargetPoint.X = Target == null ? 0 : Target.MapTilePrimaryKeyID;
        Game.Instance.QueueAbilityUse( Use );
        // Ten frames give the order and the robots' replies time to play out.
        this.Frames( 10 );
    }

    [Fact]
    public void ARobotThatSeesTheExoAttacksItUntilTheMissionIsLost()
    {
        CityMapNode Node;
        GameEntity Robot, FarRobot;
        GameEntity Exo = this.StartMission( CityMapNodeType.Firefight, out Node, out Robot, out FarRobot );
        Assert.False( Robot.HasEverBeenAlerted );
        int DaysLeft = W.DaysLeft;

        this.Order( AbilityType.WaitOrderFromPlayer, Exo, null, null );
        Assert.True( Robot.HasEverBeenAlerted );
        Assert.False( FarRobot.HasEverBeenAlerted );
        // The spent ammo on Robot.Systems[1] shows the robot fired exactly once.
        Assert.Equal( 1, Robot.Systems[1].GetMutable( false ).AmmoSpent );
        Assert.True( Exo.GetMutable( false ).HealthLost > 0 );
        Assert.Equal( GameEndType.None, W.DetectedMissionEnd );

        // The exo is left with 1 health and the HQ with 1, so the next hit loses both the mission
        // and the campaign.
        Exo.GetMutable( false ).HealthLost = Exo.GetMutable( false ).CalculateMaxHealth() - 1;
        W.HQHealth = 1;
        this.Order( AbilityType.WaitOrderFromPlayer, Exo, null, null );
        Assert.Equal( GameEndType.Loss, W.DetectedMissionEnd );
        Assert.True( MissionResultWindow.Instance.ShouldBeDrawnNextGUIFrame );
        // The result lines appear in this order: mission lost, HQ health reduced, campaign lost.
        Assert.Equal( new[] { "MissionLost", "HQHealthReduced", "CampaignLost" }, MissionResultWindow.Instance.ResultLines );
        Assert.Equal( GameEndType.Loss, W.DetectedCampaignEnd );
        // Days still pass on a loss, by the node's DaysToElapseOnEnd.
        Assert.Equal( DaysLeft - Node.TypeData.DaysToElapseOnEnd, W.DaysLeft );
        MissionResultWindow.Instance.ExitCurrentMission();
        Assert.False( W.GetIsInMission() );
        Assert.Equal( CityMapNodeState.Lost, Node.State );
    }

    [Fact]
    public void KillingTheLastRobotWinsTheMissionWithItsRewards()
    {
        CityMapNode Node;
        GameEntity Robot, FarRobot;
        GameEntity Exo = this.StartMission( CityMapNodeType.Firefight, out Node, out Robot, out FarRobot );
        FarRobot.GetMutable( false ).HealthLost = 999999999;
        // The near robot is left on 1 health, so a single shot ends it and with it the mission.
        Robot.GetMutable( false ).HealthLost = Robot.GetMutable( false ).CalculateMaxHealth() - 1;
        int DaysLeft = W.DaysLeft, Parts = W.InventoryParts.Count;
        // Cloned so the sum after the mission is compared against the values from before it, even
        // if the array is changed in place.
        int[] Levels = (int[])W.CurrentLevelByRobotIndex.Clone();
        EntitySystem Weapon = Exo.GetMutable( false ).GetBiggestGunICouldFireIfNotDisabled();

        this.Order( AbilityType.DirectAttackOrderFromPlayer_DirectShot, Exo, Weapon, Robot.GetMutable( false ).CurrentMapTile );
        Assert.Equal( GameEndType.Win, W.DetectedMissionEnd );
        Assert.Equal( "MissionWon", MissionResultWindow.Instance.ResultLines[0] );
        Assert.Contains( "LootObtainedHeader_FromSurvivingExos", MissionResultWindow.Instance.ResultLines );
        // The node's reward adds PartsRewardMagnitude parts to the inventory.
        Assert.Equal( Parts + Node.TypeData.PartsRewardMagnitude, W.InventoryParts.Count );
        Assert.Equal( DaysLeft - Node.TypeData.DaysToElapseOnEnd, W.DaysLeft );
        // Robot levels rise in total by the difficulty's EnemyLevelsPerDay.
        Assert.Equal( Levels.Sum() + W.Difficulty.EnemyLevelsPerDay, W.CurrentLevelByRobotIndex.Sum() );
        // The store is restocked to the commander's full part count.
        Assert.Equal( W.CommanderData.GetMaxNumberOfStoreParts(), W.BuyableParts.Count );
        MissionResultWindow.Instance.ExitCurrentMission();
        Assert.False( W.GetIsInMission() );
        Assert.Equal( CityMapNodeState.Won, Node.State );
    }

    [Fact]
    public void StandingByTheBahamutDeviceWinsAndUpgradesTheExoWhileTheSidebarStillDrawsIt()
    {
        CityMapNode Node;
        GameEntity Robot, FarRobot;
        GameEntity Exo = this.StartMission( CityMapNodeType.Bahamut, out Node, out Robot, out FarRobot );
        GameEntityTypeData Chassis = W.AllExoPods[0].ChassisTypeData;
        // The node upgrades the chassis type the exo already has, so the upgrade must show in its
        // chassis.
        Node.UpgradesExoType = Chassis.Type;
        WorldMapTile Device = W.AllMapTilesInPlay.Find( T => T.MutableOfficial.TypeData.TileType == WorldMapTileType.BahamutDevice );
        // Places the exo on an open, empty tile next to the device.
        W.AllMapTilesInPlay.Find( T => T.MutableOfficial.TypeData.IsOpenTerrain && T.MutableOfficial.EntityOnThisTile == null && T.GetIsNeighborTo( Device ) )
            .MutableOfficial.AddEntityToTile( Exo, null );

        this.Frames( 3 );
        // Runs a GUI frame after the win; the sidebar must still be set to draw.
        GuiTests.Frame();
        Assert.True( MissionSidebarWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.Equal( GameEndType.Win, W.DetectedMissionEnd );
        Assert.Contains( "ExoUpgraded", MissionResultWindow.Instance.ResultLines );
        MissionResultWindow.Instance.ExitCurrentMission();
        Assert.Equal( Chassis.UpgradesIntoType, W.AllExoPods[0].ChassisTypeData.Type );
    }

    [Fact]
    public void WhenTheDaysRunOutWhatTheRobotsBuiltJoinsTheFinalBattleWhichWinsTheCampaignOnceEmpty()
    {
        this.StartCampaign();
        // The final battle's boss count when the campaign starts.
        int Bosses = W.LastMissionBots.Sum( Bot => Bot.CountForLastMission );
        Assert.True( Bosses > 0 && W.LastMissionBots.All( Bot => Bot.TypeData.Category == GameEntityCategory.BossEnemy ) );
        // All remaining days are elapsed in one call.
        W.ElapseDays( W.DaysLeft, true, 5, true );
        Assert.Equal( 0, W.DaysLeft );
        // Running out of days adds ManufacturingLevel more bots to the final battle.
        Assert.Equal( Bosses + W.ManufacturingLevel, W.LastMissionBots.Sum( Bot => Bot.CountForLastMission ) );
        Assert.False( W.GetIsCampaignVictoryConditionSatisfied() );
        foreach ( LastMissionBot Bot in W.LastMissionBots )
            Bot.CountForLastMission = 0;
        // With every count at zero, the victory condition holds.
        Assert.True( W.GetIsCampaignVictoryConditionSatisfied() );
    }

    [Fact]
    public void WinningTheFinalBattleOnceTheDaysHaveRunOutWinsTheCampaign()
    {
        CityMapNode Node;
        GameEntity Robot, FarRobot;
        this.StartMission( CityMapNodeType.HomeCommandDefense, out Node, out Robot, out FarRobot );
        W.DaysLeft = 0;
        // Kills both robots in one chained assignment.
        Robot.GetMutable( false ).HealthLost = FarRobot.GetMutable( false ).HealthLost = 999999999;
        // Two frames let the mission detect that no robot is left.
        this.Frames( 2 );
        Assert.Equal( GameEndType.Win, W.DetectedMissionEnd );
        MissionResultWindow.Instance.ExitCurrentMission();
        // The campaign win is checked on a full sim step after the mission is exited.
        Game.Instance.ProcessSimStep();
        Assert.Equal( GameEndType.Win, W.DetectedCampaignEnd );
        Assert.Contains( "CampaignWon", MissionResultWindow.Instance.ResultLines );
    }
}
