using System;
using System.Collections.Generic;

/// <summary>
/// What a unit can reach and shoot on the mission map.
/// </summary>
public partial class World
{
    /// <summary>
    /// The orders pass false for overkill and isDummyTarget; the hover previews pass overkill true,
    /// and both true to mark tiles that are eligible but out of range (Game.4.cs).
    /// </summary>
    public bool GetCanEntityShootAtTileNow( GameEntity Entity, EntitySystem WithSystem, WorldMapTile TargetTile, bool IsForAI, bool IsGroundShot, bool overkill, bool isDummyTarget )
    {
        throw new NotImplementedException( "[orders]" );
    }

    /// <summary>
    /// The tiles within Range steps of Center. The list belongs to Usage until
    /// ReleaseWorkingTilesResult(Usage).
    /// </summary>
    public List<WorldMapTile> FillWorkingTilesInRange( GameEntity Entity, WorldMapTile Center, bool IsForAI, int Range,
        bool ConsiderAlliedUnitsBlocking, bool ConsiderEnemyUnitsBlocking, bool IncludeTilesThatCannotBeEntered,
        WorldMapTile.MapTileEvaluatorDelegate TileFilter, WorkingTilesInRangeUsage Usage )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public void ReleaseWorkingTilesResult( WorkingTilesInRangeUsage Usage )
    {
        throw new NotImplementedException( "[orders]" );
    }

    public bool IsLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To, GameEntity Viewer )
    {
        throw new NotImplementedException( "[orders]" );
    }
}
