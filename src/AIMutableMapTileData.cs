using System;

/// <summary>
/// The changing state of a map tile: the official copy and the AI's, as for units.
/// </summary>
public class AIMutableMapTileData
{
    private readonly WorldMapTile tile;
    private readonly bool isForAI;

    public WorldMapTileTypeData TypeData = null;
    public FactionOwnership FactionOwnership = FactionOwnership.None;
    public int HealthLost = 0;
    /// <summary>From the parent tile of a multi-tile piece to this tile; zero for single tiles.</summary>
    public ZenmevelPoint ParentTileOffset = ZenmevelPoint.Create( 0, 0 );
    /// <summary>The tile of a multi-tile piece that stands for the whole piece; null for single tiles.</summary>
    public WorldMapTile ParentTile = null;
    public GameEntity EntityOnThisTile = null;
    public FogOfWarState FogOfWarStateShared = FogOfWarState.NeverSeen;
    /// <summary>Indexed by GameEntity.GetExoIndex.</summary>
    public readonly FogOfWarState[] FogOfWarStateByExo = new FogOfWarState[4];

    public AIMutableMapTileData( WorldMapTile Tile, bool IsForAI )
    {
        this.tile = Tile;
        this.isForAI = IsForAI;
    }

    /// <summary>Copies every field; the unit standing here only with AlsoCopyEntityOnTile.</summary>
    public void CopyTo( AIMutableMapTileData Target, bool AlsoCopyEntityOnTile )
    {
        Target.TypeData = this.TypeData;
        Target.FactionOwnership = this.FactionOwnership;
        Target.HealthLost = this.HealthLost;
        Target.ParentTileOffset = this.ParentTileOffset;
        Target.ParentTile = this.ParentTile;
        Target.FogOfWarStateShared = this.FogOfWarStateShared;
        Array.Copy( this.FogOfWarStateByExo, Target.FogOfWarStateByExo, this.FogOfWarStateByExo.Length );
        if ( AlsoCopyEntityOnTile )
            Target.EntityOnThisTile = this.EntityOnThisTile;
    }

    /// <summary>
    /// Puts the unit on this tile in this copy of state, taking it off the tile it stood on in the
    /// same copy.
    /// </summary>
    public void AddEntityToTile( GameEntity Entity, MersenneTwister Random )
    {
        AIMutableGameEntityData EntityMutable = Entity.GetMutable( this.isForAI );
        if ( EntityMutable.CurrentMapTile != null && EntityMutable.CurrentMapTile.GetMutable( this.isForAI ).EntityOnThisTile == Entity )
            EntityMutable.CurrentMapTile.GetMutable( this.isForAI ).EntityOnThisTile = null;
        this.EntityOnThisTile = Entity;
        EntityMutable.CurrentMapTile = this.tile;
    }

    public int CalculateMaxHealth()
    {
        return this.TypeData.MaxHealth;
    }

    public int CalculateCurrentHealth()
    {
        return this.CalculateMaxHealth() - this.HealthLost;
    }

    /// <summary>The type's attack power scaled by the tile's power multiplier.</summary>
    public int GetEffectiveAttackPower()
    {
        return this.TypeData.GetEffectiveAttackPower( this.tile.PercentPowerMultiplier );
    }
}
