using System;

/// <summary>
/// The simulation of a mission turn by turn, its end, and the campaign between missions. The
/// per-step methods run on the city map as well, where they have nothing to do.
/// </summary>
public partial class World
{
    public void GeneralPerLoopCleanupOnAllMachines()
    {
        if ( !this.GetIsInMission() )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    public void ProcessSimStepOnPrimaryMachineOnly()
    {
        if ( !this.GetIsInMission() )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    public void HandlePrimarySimPerTurnStuff()
    {
        if ( !this.GetIsInMission() )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    public void ContinuePlayBackOfCurrentActionReplayEntity()
    {
        if ( !this.GetIsInMission() )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    /// <summary>Runs every frame, also on the main menu.</summary>
    public void ProcessNonSimStepOsOnAllMachines()
    {
        if ( !this.GetIsInMission() )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    public void CenterOnCurrentPlaybackUnit( bool Smooth )
    {
        if ( this.PlaybackActionReplayCurrentEntity == null )
            return;
        throw new NotImplementedException( "[turns]" );
    }

    public bool IsPessimisticLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To )
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool IsSecondaryAlertsLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To )
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool GetIsMissionVictoryConditionSatisfied( IgnoreExoExitType IgnoreExoExit )
    {
        throw new NotImplementedException( "[turns]" );
    }

    public bool GetIsCampaignDefeatConditionSatisfied()
    {
        throw new NotImplementedException( "[turns]" );
    }

    /// <summary>Checked every step on the city map; only the final days can end in victory.</summary>
    public bool GetIsCampaignVictoryConditionSatisfied()
    {
        if ( this.DaysLeft > 0 )
            return false;
        throw new NotImplementedException( "[turns]" );
    }

    public void HandleLocalMissionVictory()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public void HandleLocalMissionLoss()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public void HandleLocalCampaignVictory()
    {
        throw new NotImplementedException( "[turns]" );
    }

    public void HandleLocalCampaignLoss()
    {
        throw new NotImplementedException( "[turns]" );
    }

    /// <summary>
    /// Flags as CityMapNode.ProcessConclusionOfMission sends them: NotCitySkipAchievement is false
    /// when the shorter-campaign conduct doubled a one-day mission, LevelsGranted is false after a
    /// victory at a node that grants no robot levels.
    /// </summary>
    public void ElapseDays( int Days, bool NotCitySkipAchievement, int Seed, bool LevelsGranted )
    {
        throw new NotImplementedException( "[turns]" );
    }

    /// <summary>None for the type or the node type means any.</summary>
    public SystemModule GenerateNewRandomLootPart( SystemModuleType ModuleType, CityMapNodeType NodeType, SystemModuleRarity Rarity, bool isSilent = false, bool isPartForStore = false )
    {
        throw new NotImplementedException( "[turns]" );
    }
}
