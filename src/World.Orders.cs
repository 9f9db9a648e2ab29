using System;
using System.Collections.Generic;

/// <summary>
/// What a unit can reach, see and shoot on the mission map.
/// </summary>
public partial class World
{
    private readonly Dictionary<WorkingTilesInRangeUsage, List<WorldMapTile>> workingTilesByUsage = new Dictionary<WorkingTilesInRangeUsage, List<WorldMapTile>>();

    /// <summary>
    /// The orders pass false for overkill and isDummyTarget; the hover previews pass overkill true,
    /// and both true to mark tiles that are eligible but out of range (Game.DrawWorldMap.cs). A direct shot
    /// needs a living unit or a building on the tile unless overkill is set; range is ignored for
    /// a dummy target. The shooter must see the tile.
    /// </summary>
    public bool GetCanEntityShootAtTileNow( GameEntity Entity, EntitySystem WithSystem, WorldMapTile TargetTile, bool IsForAI, bool IsGroundShot, bool overkill, bool isDummyTarget )
    {
        if ( Entity == null || WithSystem == null || TargetTile == null )
            return false;
        WorldMapTile From = Entity.GetMutable( IsForAI ).CurrentMapTile;
        AIMutableMapTileData TargetData = TargetTile.GetMutable( IsForAI );
        if ( From == null || From == TargetTile || TargetData.TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds )
            return false;
        AIMutableSystemData SystemData = WithSystem.GetMutable( IsForAI );
        if ( SystemData.GetEffectiveAttackPower() <= 0 )
            return false;
        if ( !isDummyTarget && From.GetManhattanTo( TargetTile ) > SystemData.GetEffectiveAttackRange() )
            return false;
        if ( !IsGroundShot && !overkill )
        {
            GameEntity There = TargetData.EntityOnThisTile;
            bool HasUnit = There != null && There != Entity && There.GetMutable( IsForAI ).CalculateCurrentHealth() > 0;
            WorldMapTile Piece = TargetData.ParentTile ?? TargetTile;
            bool HasBuilding = TargetData.TypeData.MaxHealth > 0 && Piece.GetMutable( IsForAI ).CalculateCurrentHealth() > 0;
            if ( !HasUnit && !HasBuilding )
                return false;
        }
        return this.IsLineOfSightBetweenPoints( IsForAI, From, TargetTile, Entity );
    }

    /// <summary>
    /// The tiles within Range steps of Center, found by spreading through the tiles Entity could
    /// enter (any open tile when Entity is null); Center is included. Tiles that cannot be entered
    /// are listed, without spreading past them, when IncludeTilesThatCannotBeEntered is set. Each
    /// tile's WorkingDistance is its number of steps. The list belongs to Usage until
    /// ReleaseWorkingTilesResult(Usage).
    /// </summary>
    public List<WorldMapTile> FillWorkingTilesInRange( GameEntity Entity, WorldMapTile Center, bool IsForAI, int Range,
        bool ConsiderAlliedUnitsBlocking, bool ConsiderEnemyUnitsBlocking, bool IncludeTilesThatCannotBeEntered,
        WorldMapTile.MapTileEvaluatorDelegate TileFilter, WorkingTilesInRangeUsage Usage )
    {
        List<WorldMapTile> Result;
        if ( !this.workingTilesByUsage.TryGetValue( Usage, out Result ) )
            this.workingTilesByUsage[Usage] = Result = new List<WorldMapTile>();
        Result.Clear();
        List<WorldMapTile> Reached = new List<WorldMapTile>();
        // Looked up for every neighbour: a set, as a list search would grow with the square of the area.
        HashSet<WorldMapTile> IsReached = new HashSet<WorldMapTile>();
        Center.WorkingDistance = 0;
        Reached.Add( Center );
        IsReached.Add( Center );
        for ( int i = 0; i < Reached.Count; i++ )
        {
            WorldMapTile Tile = Reached[i];
            if ( TileFilter == null || TileFilter( Tile ) )
                Result.Add( Tile );
            if ( Tile.WorkingDistance >= Range || ( Tile != Center && !Tile.GetCanBeEnteredBy( Entity, IsForAI, ConsiderAlliedUnitsBlocking, ConsiderEnemyUnitsBlocking ) ) )
                continue;
            for ( int d = 0; d < 4; d++ )
            {
                WorldMapTile Next = Tile.GetAdjacentTileByIndex( d );
                if ( Next == null || IsReached.Contains( Next ) )
                    continue;
                if ( !IncludeTilesThatCannotBeEntered && !Next.GetCanBeEnteredBy( Entity, IsForAI, ConsiderAlliedUnitsBlocking, ConsiderEnemyUnitsBlocking ) )
                    continue;
                Next.WorkingDistance = Tile.WorkingDistance + 1;
                Reached.Add( Next );
                IsReached.Add( Next );
            }
        }
        return Result;
    }

    public void ReleaseWorkingTilesResult( WorkingTilesInRangeUsage Usage )
    {
        List<WorldMapTile> Result;
        if ( this.workingTilesByUsage.TryGetValue( Usage, out Result ) )
            Result.Clear();
    }

    /// <summary>
    /// Walls and closed doors (a door nobody stands in) between the two tiles block the view; the
    /// end tiles themselves never do. Exos see through doors when the commander allows it.
    /// </summary>
    public bool IsLineOfSightBetweenPoints( bool IsForAI, WorldMapTile From, WorldMapTile To, GameEntity Viewer )
    {
        int DX = To.WorldMapCoordinateCol - From.WorldMapCoordinateCol;
        int DY = To.WorldMapCoordinateRow - From.WorldMapCoordinateRow;
        int Steps = Math.Max( Math.Abs( DX ), Math.Abs( DY ) );
        bool SeesThroughDoors = Viewer != null && Viewer.TypeData.Category == GameEntityCategory.Exo
            && this.CommanderData != null && this.CommanderData.CanSeeGoalsAndThroughAllDoorsInMissions;
        for ( int i = 1; i < Steps; i++ )
        {
            WorldMapTile Tile = this.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                From.WorldMapCoordinateCol + (int)Math.Round( (double)DX * i / Steps ), From.WorldMapCoordinateRow + (int)Math.Round( (double)DY * i / Steps ) );
            if ( Tile == null )
                return false;
            AIMutableMapTileData Data = Tile.GetMutable( IsForAI );
            if ( Data.TypeData.IsConsideredWall || ( Data.TypeData.IsDoor && Data.EntityOnThisTile == null && !SeesThroughDoors ) )
                return false;
        }
        return true;
    }

    /// <summary>
    /// Recomputes the official fog: each exo on the map sees the tiles within its line-of-sight
    /// distance that it has a line of sight to; what was seen before and is not now stays seen.
    /// </summary>
    public void UpdateFogOfWar()
    {
        List<GameEntity> Exos = this.AllExosOnMap;
        for ( int t = 0; t < this.AllMapTilesInPlay.Count; t++ )
        {
            AIMutableMapTileData Data = this.AllMapTilesInPlay[t].MutableOfficial;
            for ( int i = 0; i < Data.FogOfWarStateByExo.Length; i++ )
            {
                if ( Data.FogOfWarStateByExo[i] == FogOfWarState.CurrentVision )
                    Data.FogOfWarStateByExo[i] = FogOfWarState.SeenButNoCurrentVision;
            }
            if ( Data.FogOfWarStateShared == FogOfWarState.CurrentVision )
                Data.FogOfWarStateShared = FogOfWarState.SeenButNoCurrentVision;
        }
        for ( int e = 0; e < Exos.Count; e++ )
        {
            WorldMapTile From = Exos[e].GetMutable( false ).CurrentMapTile;
            int Index = Exos[e].GetExoIndex();
            int Range = this.GetExoSightRange( Exos[e] );
            for ( int x = -Range; x <= Range; x++ )
            {
                for ( int y = -Range; y <= Range; y++ )
                {
                    WorldMapTile Tile = this.FindMapTileAtWorldMapLocationInWorldMapCoordinates( From.WorldMapCoordinateCol + x, From.WorldMapCoordinateRow + y );
                    if ( Tile == null || x * x + y * y > Range * Range || !this.IsLineOfSightBetweenPoints( false, From, Tile, Exos[e] ) )
                        continue;
                    Tile.MutableOfficial.FogOfWarStateShared = FogOfWarState.CurrentVision;
                    if ( Index >= 0 && Index < Tile.MutableOfficial.FogOfWarStateByExo.Length )
                        Tile.MutableOfficial.FogOfWarStateByExo[Index] = FogOfWarState.CurrentVision;
                }
            }
        }
    }
}
