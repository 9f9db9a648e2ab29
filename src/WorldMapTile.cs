/*
 * Models one square of a grid map: where it sits, what stands on it, how it is drawn, and how AI
 * units judge and enter it. Each tile holds two copies of its changing state, an official one and
 * an AI one, picked by a boolean on most methods. Tiles are built only through CreateBrandNew or
 * DeserializeFrom, and both end in FinalizeMapTileInitialization, which derives the pixel
 * rectangle from the grid column and row. Neighbor links stay null until
 * CalculateAdjacentMapTilesOnceOnly looks them up in World.Instance, and adjacency, movement and
 * overlay checks read only those links. For drawing, CalculateShouldDraw sets the flags that
 * RenderBackground then reads, so it must run first in each frame.
 */
using System;
using Zenmevel.Universal;
using UE = UnityEngine;

public class WorldMapTile {
    public int MapTilePrimaryKeyID;
    /// <summary>
    /// Any exception from the rectangle's own center calculation is swallowed and yields (0,0), so
    /// AddFloatingText and other callers always get a point.
    /// </summary>
    public ZenmevelPoint CalculateCenterPoint() {
        try {
            return this.MapTileRectangleInWorldCoordinates.CalculateCenterPoint();
        } catch {
            return ZenmevelPoint.ZeroZeroPoint;
        }
    }
    /// <summary>
    /// The default of false selects the official copy; only an explicit true returns the AI copy.
    /// </summary>
    public AIMutableMapTileData GetMutable( bool IsAIVersion = false ) {
        if (IsAIVersion) return this.MutableForAI;
        return this.MutableOfficial;
    }
    /// <summary>
    /// Index 1 is south, 2 east and 3 west, and every other value, 0 and negatives included, gives
    /// north. GetNeighborByPsuedoAdjacencyIndex uses 1 for east and 2 for south, so the two index
    /// schemes are not interchangeable.
    /// </summary>
    public WorldMapTile GetAdjacentTileByIndex ( int Index  ) {
        switch ( Index ) {
case 1:
            return this.MapTileToSouth;
case 2:
            return this.MapTileToEast;
case 3:
            return this.MapTileToWest;
default:
            return this.MapTileToNorth;
        }
    }
    /// <summary>
    /// For the AI, a null TypeData on the AI copy is first filled by copying the official copy into
    /// it, so an AI query never sees a type that was never set.
    /// </summary>
    public WorldMapTileTypeData GetTypeData( bool IsAIVersion  ) {
        if (IsAIVersion) {
            if (this.MutableForAI.TypeData == null) this.MutableOfficial.CopyTo(this.MutableForAI, true);
            return this.MutableForAI.TypeData;
        }
        return this.MutableOfficial.TypeData;
    }
    /// <summary>
    /// Grid column and row: CreateBrandNew stores its X argument in the column and its Y in the
    /// row, and the neighbor lookups step these by one.
    /// </summary>
    public int WorldMapCoordinateCol = 0;
    public int WorldMapCoordinateRow = 0;
    /// <summary>
    /// The type the tile was created or loaded with, kept apart from MutableOfficial.TypeData. It
    /// is written as its own save field, and None is written when it is null.
    /// </summary>
    public WorldMapTileTypeData OriginalTileTypeData = null;
    /// <summary>
    /// Both copies are made in the private constructor, so they are non-null from the start; the AI
    /// copy's TypeData can still be null until GetTypeData(true) or DeserializeFrom fills it.
    /// </summary>
    public AIMutableMapTileData MutableForAI = null;
    public AIMutableMapTileData MutableOfficial = null;
    public float PercentPowerMultiplier = 1.0f;
    /// <summary>
    /// All zeros until FinalizeMapTileInitialization runs. Drawing, debug text and floating text
    /// all place themselves from this rectangle.
    /// </summary>
    public ZenmevelRectangle MapTileRectangleInWorldCoordinates = ZenmevelRectangle.AllZerosInstance;
    /// <summary>
    /// Both flags are cleared by CalculateShouldDraw. RenderBackground draws only when ShouldDraw
    /// is true and HasDrawnBackground is false, then sets HasDrawnBackground, so a tile draws at
    /// most once between CalculateShouldDraw calls.
    /// </summary>
    public bool ShouldDraw = false;
    public bool HasDrawnBackground = false;
    /// <summary>
    /// Cardinal neighbor links, null until CalculateAdjacentMapTilesOnceOnly finds a tile at the
    /// adjacent grid cell, and null for good at map edges.
    /// </summary>
    public WorldMapTile MapTileToNorth = null;
    public WorldMapTile MapTileToSouth = null;
    public WorldMapTile MapTileToEast = null;
    public WorldMapTile MapTileToWest = null;
    public int WorkingDistance = 0;
    public int WorkingDistance2 = 0;
    /// <summary>
    /// Written by CalculateCurrentPriorityForGeneralMilitary; -1 means the tile is not worth
    /// targeting.
    /// </summary>
    public float WorkingPriority = 0.0f;
    public int TempPathfinding_CumulativeCost = 0;
    public WorldMapTile TempPathfinding_ParentTile = null;
    public int TempPathfinding_PathfindingCall = 0;
    public bool TempPathfinding_InOpenList = false;
    public bool TempPathfinding_InClosedList = false;
    public bool WasLastFrameDrawnWithOutOfRangeTargetingReticle = false;
    public bool WasLastFrameDrawnWithInRangeTargetingReticle = false;
    /// <summary>
    /// A cached flavor rotation. -1 means it has not been computed yet, and a computed value is
    /// never -1.
    /// </summary>
    private int calculated_FlavorObjectRotation = -1;
    /// <summary>
    /// Chooses the overlay image in RenderBackground, which draws it at DisplayOverlayScale; None
    /// draws no overlay.
    /// </summary>
    public  DisplayOverlayType DisplayOverlayType = global::DisplayOverlayType.None;
    public float DisplayOverlayScale = 1f;
    /// <summary>
    /// Hover state shared by every tile; RenderBackground compares each tile against these to
    /// decide hover tinting and highlights.
    /// </summary>
    public static CityMapNode CityMapNodeBeingHoveredOver = null;
    public static WorldMapTile TileBeingHoveredOver = null;
    public static GameEntity EntityBeingHoveredOver = null;
    public bool WorkingIsMilitaryTarget = false;
    public bool HasRenderedCTL = false;
    /// <summary>
    /// Recomputed on every RenderBackground call from the type and from whether a floor is loaded.
    /// </summary>
    public bool ShouldRenderFloor = false;
    public bool ShouldRenderCeiling = false;
    public bool ShouldRenderCeilingBorder = false;
    /// <summary>
    /// Any non-empty value is drawn as text at the tile center on every RenderBackground call,
    /// before the draw checks.
    /// </summary>
    public  string DebugText = "";
    public delegate bool MapTileEvaluatorDelegate(WorldMapTile MapTileToTest);
    /// <summary>
    /// Reseeded with the tile's key before each entity is added during loading, so AddEntityToTile
    /// gets the same random sequence for the same tile on every load.
    /// </summary>
    private static readonly MersenneTwister randomForDeserialization = new MersenneTwister(
        1 );
    /// <summary>
    /// Shared scratch generator, reseeded with the tile key on each use in GetFlavorObjectRotation,
    /// so a call never depends on earlier draws.
    /// </summary>
    private static MersenneTwister workingRandom = new MersenneTwister( 0 );
    /// <summary>
    /// Private, so tiles come only from CreateBrandNew or DeserializeFrom; the second constructor
    /// argument marks which of the two copies is the AI one.
    /// </summary>
    private WorldMapTile () {
        this.MutableForAI = new AIMutableMapTileData( this, true );
        this.MutableOfficial = new AIMutableMapTileData( this, false );
    }
    /// <summary>
    /// Builds a tile, registers it with the world and finalizes it. It throws if a tile already
    /// exists at the same grid cell. When there is no AbilityResult, or this process is the one
    /// generating, it takes a new key from the world and records it in the AbilityResult if one is
    /// given; otherwise it takes a key recorded there, so tiles built from the same ability result
    /// get matching keys.
    /// </summary>
    public static WorldMapTile CreateBrandNew(
          WorldMapTileType TileType
        , int WorldCoordinateX, int WorldCoordinateY, ZenmevelPoint ParentTileOffset
        , FactionOwnership FactionOwnership
        , AbilityUseResult AbilityResult
    )
    {
        WorldMapTile Result = new WorldMapTile();
        WorldMapTile MapTileAlreadyAtLocation
            = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( WorldCoordinateX, WorldCoordinateY );
        if (MapTileAlreadyAtLocation != null) throw new Exception("Error! Tried to generate more than one tile at " + WorldCoordinateX + "," + WorldCoordinateY + "; was " + MapTileAlreadyAtLocation.MutableOfficial.TypeData.TileType + " and tried to put " + TileType + " there.");
        int Key;
        if ( AbilityResult == null || AbilityResult.IsBeingGeneratedByThisProcess ) {
            Key = World.Instance.GetNextMapTilePrimaryKeyID();
            if ( AbilityResult != null ) AbilityResult.AddGeneratedTileID( Key );
        } else {
            Key = AbilityResult.GetGeneratedTileID();
        }
        Result.MapTilePrimaryKeyID = Key;

        // TileType's integer value indexes the lookup table directly.
        Result.MutableOfficial.TypeData = WorldMapTileTypeData.Lookup[ (int) TileType ];

        Result.WorldMapCoordinateCol = WorldCoordinateX;
        Result.WorldMapCoordinateRow = WorldCoordinateY;
        Result.MutableOfficial.FactionOwnership = FactionOwnership;
        Result.MutableOfficial.ParentTileOffset = ParentTileOffset;

        // Captures the type as created, before anything can replace MutableOfficial.TypeData.
        Result.OriginalTileTypeData = Result.MutableOfficial.TypeData;

        // Single-cell types (width and height at most 1) always get a zero parent offset, so a
        // caller's offset matters only for multi-tile types.
        if ( Result.MutableOfficial.TypeData.MultiTileHeight <= 1
          && Result.MutableOfficial.TypeData.MultiTileWidth  <= 1)
            Result.MutableOfficial.ParentTileOffset = ZenmevelPoint.ZeroZeroPoint;

        WorldMapTileSpecialFunction SpecialFunction
            = Result.MutableOfficial.TypeData.SpecialFunction;
        // Types with no special function never keep an owner. For example, plain terrain created
        // for any faction ends up owned by None.
        if ( SpecialFunction == WorldMapTileSpecialFunction.None )
            Result.MutableOfficial.FactionOwnership = global::FactionOwnership.None;
        
        // The tile is added before finalizing; finalizing needs only the coordinates set above.
        World.Instance.AddMapTile( Result, false );

        Result.FinalizeMapTileInitialization();

        if (Result.MutableOfficial.TypeData != null)
        {
            Result.MutableOfficial.TypeData.PreloadAllImages();
        }

        return Result;
    }

    /// <summary>
    /// Derives the pixel rectangle from the grid cell. PreloadAllImages on the tile has an empty
    /// body.
    /// </summary>
    public void FinalizeMapTileInitialization() {
        this.MapTileRectangleInWorldCoordinates
            = GetMapTileRectangleFromWorldMapTileCoordinates(
                this.WorldMapCoordinateCol, this.WorldMapCoordinateRow );

        this.PreloadAllImages();
    }
    /// <summary>
    /// Maps a grid cell to its 128x128 pixel rectangle. In isometric mode the steps net out to X =
    /// 64*TileX - 64*TileY - 64 and Y = 64*TileX + 64*TileY - 92; for example, (1,0) gives (0,-28).
    /// In flat mode each cell is a plain 128 square, so (2,3) gives (256,384).
    /// </summary>
    public static ZenmevelRectangle GetMapTileRectangleFromWorldMapTileCoordinates( int TileX, int TileY ) {
        ZenmevelRectangle Result;
        if ( Configuration.USE_ISOMETRIC_PROJECTION ) {
            Result = ZenmevelRectangle.Create(
                   TileX * 64
                 , TileY * 128 - 38
                 , 128
                 , 128 );
            Result.Y += TileX * 64;
            Result.X -= TileY * 64;
            Result.Y -= TileY * 64;

            //and shift back
            Result.X -= 64;
            Result.Y -= 54;
        } else {
            Result = ZenmevelRectangle.Create(
                   TileX* 128
                 , TileY * 128
                 , 128
                 , 128 );
        }

        return Result;
    }
    /// <summary>
    /// Each link is looked up only while it is still null, so repeated calls keep found neighbors
    /// and retry only empty slots. North is row - 1, south row + 1, east column + 1 and west column
    /// - 1.
    /// </summary>
    public void CalculateAdjacentMapTilesOnceOnly()
    {
        if( this.MapTileToNorth == null )
            this.MapTileToNorth = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol,
                this.WorldMapCoordinateRow - 1 );

        if( this.MapTileToSouth == null )
            this.MapTileToSouth = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol,
                this.WorldMapCoordinateRow + 1 );

        if( this.MapTileToEast == null )
            this.MapTileToEast = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol + 1,
                this.WorldMapCoordinateRow );

        if( this.MapTileToWest == null )
            this.MapTileToWest = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol - 1,
                this.WorldMapCoordinateRow );
    }
    /// <summary>
    /// Scores this tile as a target for MilitaryEntity using only AI copies, leaving the score in
    /// WorkingPriority and WorkingIsMilitaryTarget. A living hostile entity here adds 100, and a
    /// living owned building adds 100. Some tile types for robot or aggressor attackers can return
    /// early with a special score, and a total of 0 becomes -1.
    /// </summary>
    public void CalculateCurrentPriorityForGeneralMilitary (
        GameEntity MilitaryEntity,
        EntitySystem WithSystem
    ) {
        // Preset to the not-a-target result so that every early return below leaves -1.
        this.WorkingPriority = -1.0f;
        this.WorkingIsMilitaryTarget = false;

        float Result = 0;

        #region Basic Setup
        // An entity with any kind of invisibility is treated as if the tile were empty.
        GameEntity EntityOnHere = this.MutableForAI.EntityOnThisTile;
        if( EntityOnHere != null ) {
            AIMutableGameEntityData EOHMutableP = EntityOnHere.GetMutable( true );
            if( EOHMutableP.GetHasInvisibilityOfAnyKind() )
                EntityOnHere = null;
        }
        // Types never auto-targeted are skipped outright unless a visible entity stands on them.
        if( this.MutableForAI.TypeData.ShouldNeverBeAutoTargeted
         && EntityOnHere == null
            )
            return; //not worth even bothering at all

        AIMutableGameEntityData MilitaryEntityMutable = MilitaryEntity.GetMutable( true );
        AIMutableSystemData WithSystemMutable = WithSystem.GetMutable( true );

        ZenmevelPoint MilitaryWorldCoordinates = MilitaryEntityMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint();
        ZenmevelPoint ThisWorldCoordinates = this.GetWorldCoordinatesAsZenmevelPoint();
        #endregion

        #region Entity on Here - must be hostile
        // An entity counts as hostile when it has an owner and its faction differs from the
        // attacker's, or when either side is ThirdPartyAggressors. Aggressors are therefore
        // hostile even to their own faction.
        if ( EntityOnHere != null
         &&  EntityOnHere != MilitaryEntity ) {
            AIMutableGameEntityData EntityOnHereMutable = EntityOnHere.GetMutable( true );
            if ( EntityOnHereMutable.FactionOwnership != FactionOwnership.None
             && (    MilitaryEntityMutable.FactionOwnership != EntityOnHereMutable.FactionOwnership
                  || MilitaryEntityMutable.FactionOwnership == FactionOwnership.ThirdPartyAggressors
                  || EntityOnHereMutable.FactionOwnership == FactionOwnership.ThirdPartyAggressors
                 )
                ) {
                if( EntityOnHereMutable.CalculateCurrentHealth() > 0 ) {
                    this.WorkingIsMilitaryTarget = true;
                    Result += 100;
                }
            } else {
                // An occupant that is not hostile, including one owned by None, rules the whole
                // tile out at once, even if the tile itself would score.
                this.WorkingIsMilitaryTarget = false;
                this.WorkingPriority = -1;
                return; //not worth even bothering at all
            }
        }
        #endregion

        #region Map Tile to Target Itself
        // The tile's own health gates every tile-based score below; a destroyed tile adds nothing.
        if( this.MutableForAI.CalculateCurrentHealth() > 0 ) {
            if ( this.MutableForAI.TypeData.IsBuilding
             &&  this.MutableForAI.FactionOwnership != FactionOwnership.None) {
                this.WorkingIsMilitaryTarget = true;
                Result += 100;
            }
            // Robot and aggressor attackers treat cryopods and reactors as special targets once
            // the tile has been seen and line of sight holds.
            switch( MilitaryEntityMutable.FactionOwnership ) {
case FactionOwnership.RobotArmy:
case FactionOwnership.ThirdPartyAggressors:
                switch( this.MutableForAI.TypeData.TileType ) {
case WorldMapTileType.HumanCryopod:
case WorldMapTileType.HumanReactor:
                    if (   this.MutableForAI.FogOfWarStateShared != FogOfWarState.NeverSeen
                        && World.Instance.IsPessimisticLineOfSightBetweenPoints(
                            true,
                            MilitaryEntityMutable.CurrentMapTile,
                            this ) ) {
                        this.WorkingIsMilitaryTarget = true;
                        // Ten of the hundred values from Next(0,100) give a huge priority that
                        // grows with damage: with HealthLost 2 it is 99999*3 = 299997. Otherwise
                        // the priority is half the running score, for example 100 gives 50 and 0
                        // stays 0, because this return skips the 0 to -1 step at the end.
                        if(Configuration.PermanentRandom.Next(0,100) < 10 ) 
                            this.WorkingPriority = 99999
                                * (1 + this.MutableForAI.HealthLost);
                        else

                            this.WorkingPriority = Result / 2;
                        return;
                    }
                    break;
                }
                break;

// For the player squad, cryopods and reactors are never targets: the score becomes -1 whatever was
// added above.
case FactionOwnership.PlayerSquad:
                switch( this.MutableForAI.TypeData.TileType )
                {
case WorldMapTileType.HumanCryopod:
case WorldMapTileType.HumanReactor:
                    Result = -1;
                    this.WorkingIsMilitaryTarget = false;
                    break;
                }
                break;
            }
        }
        #endregion


        // A zero score is stored as -1, so a stored 0 can come only from the halved early return
        // above. A hostile living entity on a living owned building stores 200.
        if( Result == 0 )
            Result = -1;

        this.WorkingPriority = Result;
    }
    
    /// <summary>
    /// Writes the official copy only, in a fixed order that DeserializeFrom reads back: key, type,
    /// original type, column, row, faction, an unused 0, health lost, parent offset X and Y, the
    /// power multiplier as a float, and the shared fog state. An entity count of 0 or 1 and the
    /// entity itself follow.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork) {
        Buffer
            .AddItem( this.MapTilePrimaryKeyID )
            .AddItem( (int)this.MutableOfficial.TypeData.TileType )
            .AddItem( (int)( this.OriginalTileTypeData == null
                ? WorldMapTileType.None : this.OriginalTileTypeData.TileType ) )
            .AddItem( this.WorldMapCoordinateCol )
            .AddItem( this.WorldMapCoordinateRow )
            .AddItem( (int)this.MutableOfficial.FactionOwnership )
            .AddItem( 0 ) //was extra battle count
            .AddItem( this.MutableOfficial.HealthLost )
            .AddItem( this.MutableOfficial.ParentTileOffset.X )
            .AddItem( this.MutableOfficial.ParentTileOffset.Y )
            .AddItem( this.PercentPowerMultiplier )
            .AddItem( (int)this.MutableOfficial.FogOfWarStateShared );

        Buffer.AddItem( this.MutableOfficial.EntityOnThisTile == null ? 0 : 1 ); //if there is an entity on this tile.  0/1
        if ( this.MutableOfficial.EntityOnThisTile != null )
            this.MutableOfficial.EntityOnThisTile.SerializeTo( Buffer, IsForSendingOverNetwork );
    }
    /// <summary>
    /// Reads the fields in the order SerializeTo writes them and rebuilds a tile without
    /// registering it in the world or linking its neighbors. The AI copy gets only the type; the
    /// other state is loaded into the official copy.
    /// </summary>
    public static WorldMapTile DeserializeFrom(
        ZenmevelDeserializationBuffer InputBuffer,
        WorldSerializationVersion DeserializingWorldVersion,
        bool IsFromNetwork
    ) {
        WorldMapTile Result = new WorldMapTile();
        Result.MapTilePrimaryKeyID = InputBuffer.ReadInt32();
        Result.MutableOfficial.TypeData = WorldMapTileTypeData.Lookup[ InputBuffer.ReadInt32() ];
        // Sets the AI type now, so GetTypeData(true) finds it non-null and does not copy the
        // official state over.
        Result.MutableForAI.TypeData = Result.MutableOfficial.TypeData;
        Result.OriginalTileTypeData = WorldMapTileTypeData.Lookup[ InputBuffer.ReadInt32() ];
        Result.WorldMapCoordinateCol = InputBuffer.ReadInt32();
        Result.WorldMapCoordinateRow = InputBuffer.ReadInt32();
        Result.MutableOfficial.FactionOwnership = (FactionOwnership)InputBuffer.ReadInt32();
        // The unused slot is still read so that the fields after it line up.
        InputBuffer.ReadInt32();//was extra battle count
        Result.MutableOfficial.HealthLost = InputBuffer.ReadInt32();
        Result.MutableOfficial.ParentTileOffset.X = InputBuffer.ReadInt32();
        Result.MutableOfficial.ParentTileOffset.Y = InputBuffer.ReadInt32();
        Result.PercentPowerMultiplier = InputBuffer.ReadFloat();
        Result.MutableOfficial.FogOfWarStateShared = (FogOfWarState)InputBuffer.ReadInt32();

        // Only the shared fog state is saved, so every per-exo fog entry starts equal to it.
        for( int i = 0; i < Result.MutableOfficial.FogOfWarStateByExo.Length; i++ ) {
            Result.MutableOfficial.FogOfWarStateByExo[i]
                = Result.MutableOfficial.FogOfWarStateShared;
        }

        // A type-level ownership override beats the saved faction.
        if( Result.MutableOfficial.TypeData.FactionOwnershipOverride != FactionOwnership.None )
            Result.MutableOfficial.FactionOwnership = Result.MutableOfficial.TypeData.FactionOwnershipOverride;

        // Keeps the world's last-issued key at least as high as every key loaded so far, so the
        // world's counter is never below a loaded tile's key.
        if( World.Instance.GlobalLastMapTilePrimaryKeyID
            < Result.MapTilePrimaryKeyID )
            World.Instance.GlobalLastMapTilePrimaryKeyID
                = Result.MapTilePrimaryKeyID;


        // SerializeTo writes this as 0 or 1, but the loop reads as many entities as the count
        // says.
        int EntityCount = InputBuffer.ReadInt32();
        for (int i=0;i<EntityCount;i++) {
            GameEntity NewEntity = GameEntity.DeserializeFrom( InputBuffer, IsFromNetwork, DeserializingWorldVersion );
            // Deprecated entities are still read, which keeps the buffer position correct, but
            // they are not placed on the tile.
            if (!NewEntity.TypeData.IsDeprecated)
            {
                // Reseeded for each entity, so every placement on this tile starts from the same
                // sequence.
                randomForDeserialization.ReinitializeWithSeed(Result.MapTilePrimaryKeyID);
                Result.MutableOfficial.AddEntityToTile(NewEntity, randomForDeserialization);
            }
        }

        // Done last because the rectangle needs the column and row read above.
        Result.FinalizeMapTileInitialization();

        return Result;
    }

    /// <summary>
    /// Only the official occupant, if any, is updated.
    /// </summary>
    public void UpdateNonSim() {
        if( this.MutableOfficial.EntityOnThisTile != null )
            this.MutableOfficial.EntityOnThisTile.UpdateNonSim();
    }

    /// <summary>
    /// Clears both draw flags, then returns true and sets ShouldDraw only when the type exists, its
    /// main image is loaded or the type never draws, and the tile has been seen at least once. A
    /// missing texture queues one load and returns false, so a later call can succeed.
    /// </summary>
    public bool CalculateShouldDraw() {
        this.ShouldDraw = false;
        this.HasDrawnBackground = false;

        // A null type is logged with its grid cell instead of throwing.
        if ( this.MutableOfficial.TypeData == null ) {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Null TypeData on tile at "
                + this.WorldMapCoordinateCol
                + ","
                + this.WorldMapCoordinateRow, Verbosity.Displayed );
            return false;
        }
        

        // NeverDraws types skip the image check and depend only on fog.
        if (   ! this.MutableOfficial.TypeData.NeverDraws ) {
            GameImage MainImage = this.MutableOfficial.TypeData.ObjectImage;
            if ( MainImage != null
              && MainImage.Texture == null ) {
                if ( ! MainImage.IsCurrentlyLoading )
                    MainImage.QueueForLoading();
                return false;
            }
        }

        if( this.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen )
            return false;

        this.ShouldDraw = true;
        return true;
    }
    /// <summary>
    /// True when the type's image is wider or taller than 128, the size of one tile rectangle.
    /// </summary>
    public bool HasLargeImage {
        get {
            if( this.MutableOfficial.TypeData.ObjectImage == null ) return false;
            if (   this.MutableOfficial.TypeData.ObjectImage.SpriteWidth > 128
                || this.MutableOfficial.TypeData.ObjectImage.SpriteHeight > 128 )
                return true;
            return false;
        }
    }
    /// <summary>
    /// Draws one tile and its occupant for a frame: overlay choice, hover tint, multi-tile and door
    /// handling, the main or alternate image, fog or highlight variants, a building health bar, the
    /// overlay, and then the entity.
    /// </summary>
    public void RenderBackground(
        UnityRenderer R,
        bool HasOpenWindowOrMouseIsOverWindow,
        bool ShowUnitAndTokenNames
        , ZenmevelSparseLookup<int, float> tilesAffectedByAOE
    ) {
        // The reticle flags are cleared on every call, even when the tile returns early, so they
        // reflect only this frame.
        this.WasLastFrameDrawnWithOutOfRangeTargetingReticle = false;
        this.WasLastFrameDrawnWithInRangeTargetingReticle = false;
        
        // Debug text is drawn before the draw checks, so it shows even for tiles that are not
        // drawn.
        if( DebugText != "" )
        {
            R.DrawSpriteText(DebugText, MapTileRectangleInWorldCoordinates.CenterX, MapTileRectangleInWorldCoordinates.CenterY, 11f, ColorMath.White, BitmapFontType.SpaceExplorerBlackOutline, DrawIn.GameUnits, DrawLayer.WorldMap_MapTileWarningsHigh);
        }

        // The ceiling flag takes the type's preference before any early return, so it can be true
        // for a tile that is not drawn; the floor flag starts false.
        this.ShouldRenderFloor = false;
        this.ShouldRenderCeiling = this.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor;

        // CalculateShouldDraw must have set ShouldDraw earlier, and a tile already drawn since
        // then is skipped.
        if ( ! this.ShouldDraw || this.HasDrawnBackground )
            return;

        // CalculateShouldDraw runs again here, which clears HasDrawnBackground and rechecks image
        // loading and fog.
        if ( ! this.CalculateShouldDraw() )
            return;

        // While the GUI blocks the game, hover effects and tile overlays are suppressed below.
        bool IsBlockingMouse
            = ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame();
        
        // The tile counts as hovered when it is the hovered tile itself or when the hovered
        // entity's official current tile is this one.
        bool EntityOnHereIsHoveredOver = TileBeingHoveredOver == this
              || (   EntityBeingHoveredOver != null
                  && EntityBeingHoveredOver.GetMutable( false )
                          .CurrentMapTile == this)
            ;
        if ( IsBlockingMouse ) EntityOnHereIsHoveredOver = false;

        UE.Color Diffuse = ColorMath.White;

        bool HasFogOfWar = this.GetIsInFogOfWarShared( false );

        GameImage TileOverlay = null;
        bool IsEnemyAttack = true;
        // Chooses the overlay from DisplayOverlayType; None and any unlisted value leave no
        // overlay. In-range and area splash share one image, so both later set the in-range
        // reticle flag.
        switch ( this.DisplayOverlayType ) {
case DisplayOverlayType.EnemyAttack:
            TileOverlay = Game.imgEnemyAttackOverlay;
            break;
case DisplayOverlayType.EnemyDetection:
            TileOverlay = Game.imgEnemyDetectionOverlay;
            break;
case DisplayOverlayType.PlayerAttack_EligibleButOutOfRange:
            TileOverlay = Game.imgWouldBeShootableIfInRangeOverlay;
            break;
case DisplayOverlayType.PlayerAttack_EligibleAndInRange:
            TileOverlay = Game.imgAreaOfEffectSplashOverlay;
            break;
case DisplayOverlayType.PlayerAttack_AOESplash:
            TileOverlay = Game.imgAreaOfEffectSplashOverlay;
            break;
case DisplayOverlayType.PlayerAttack_RangeDisplay:
            TileOverlay = Game.imgAttackableTileOverlay;
            break;
        }

        float OverlayScale = this.DisplayOverlayScale;

        // A hovered occupied tile is drawn at 80% opacity unless a window is open or under the
        // mouse.
        if ( EntityOnHereIsHoveredOver
          && ! HasOpenWindowOrMouseIsOverWindow
          && this.MutableOfficial.EntityOnThisTile != null )
            Diffuse.a = 0.8f;

        #region Do_Not_Draw_Desperate_Hacks
        if ( IsBlockingMouse ) {
            TileOverlay = null;
        }
        #endregion Do_Not_Draw_Desperate_Hacks

        bool NeverDrawsOnTile
            = this.MutableOfficial.TypeData.NeverDraws;

        // Floor or ceiling rendering is flagged only when a floor is loaded and the type draws at
        // all.
        if (Game.CurrentFloorData != null && !NeverDrawsOnTile) {
            if (this.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor) {
                ShouldRenderCeiling = true;
            }
            else {
                ShouldRenderFloor = true;
            }
        }

        // Child cells of a multi-tile object skip their own main image unless they are open
        // terrain.
        if ( ! NeverDrawsOnTile ) {
            if ( this.MutableOfficial.ParentTile != null ) {
                if( ! this.MutableOfficial.TypeData.IsOpenTerrain ) //inner bricks of bigger building
                    NeverDrawsOnTile = true;
            }
        }

        // Without a main image, only the overlay and the entity can still be drawn.
        GameImage MainImage = NeverDrawsOnTile
            ? null : this.MutableOfficial.TypeData.ObjectImage;
        if ( TileOverlay != null ) {
            Diffuse = ColorMath.White;
        } else {
            if ( Diffuse.r != 1f || Diffuse.g != 1f || Diffuse.b != 1f ) { //fog
                TileOverlay = Game.imgEmptyTileOverlay;
                if( Diffuse != ColorMath.Black )
                    Diffuse.a *= 0.8f;

                // Building dimming by owner: third-party aggressors at 70% brightness, unowned at
                // 40%.
                if (    this.MutableOfficial.TypeData.IsBuilding ) {
                    switch ( this.MutableOfficial.FactionOwnership ) {
case FactionOwnership.ThirdPartyAggressors:
                            Diffuse.r *= 0.7f;
                            Diffuse.g *= 0.7f;
                            Diffuse.b *= 0.7f;
                            break;
case FactionOwnership.None:
                            Diffuse.r *= 0.4f;
                            Diffuse.g *= 0.4f;
                            Diffuse.b *= 0.4f;
                            break;
                    }
                }
            }
        }

        // Centers the image across the type's full footprint: a 1x1 type sits 64 pixels in from
        // the rectangle's corner and a 2x2 sits 128 in, the middle of a 256-pixel block.
        int CenterXPixels = this.MapTileRectangleInWorldCoordinates.X
            + (this.MutableOfficial.TypeData.MultiTileWidth * 64);
        int CenterYPixels = this.MapTileRectangleInWorldCoordinates.Y
            + (this.MutableOfficial.TypeData.MultiTileHeight * 64);
        if ( MainImage != null ) {
            float Rotation = 0;
            // FlavorObjectSet.Length marks types with no flavor set; flavor objects get a stable
            // per-tile rotation.
            if( this.MutableOfficial.TypeData.FlavorObjectSet != FlavorObjectSet.Length ) //this is a flavor object
                Rotation = this.GetFlavorObjectRotation();

            // A door facing 90 degrees with a wall or map edge to its east or west gets -90 added,
            // for a total of 0. One facing 0 with a wall or edge to its north or south gets 90
            // added.
            if( this.MutableOfficial.TypeData.IsDoor
             && this.MutableOfficial.TypeData.MultiTileHeight <= 128 //slightly hacky
             && this.MutableOfficial.TypeData.MultiTileWidth  <= 128 //slightly hacky
            ) {
                switch( this.MutableOfficial.TypeData.StandardImageRotation ) {
                case 90:
                    if( this.MapTileToEast == null || this.MapTileToEast.MutableOfficial.TypeData.IsConsideredWall
                     || this.MapTileToWest == null || this.MapTileToWest.MutableOfficial.TypeData.IsConsideredWall ) {
                        Rotation = -90;
                    }
                    break;

                case 0:
                    if( this.MapTileToNorth == null || this.MapTileToNorth.MutableOfficial.TypeData.IsConsideredWall
                     || this.MapTileToSouth == null || this.MapTileToSouth.MutableOfficial.TypeData.IsConsideredWall ) {
                        Rotation = 90;
                    }
                    break;
                }
            }

            #region Alternate Image
            // The alternate image replaces the main one only after victory conditions are met and
            // only once it reports that nothing is left to load.
            if( this.MutableOfficial.TypeData.DrawAlternateImageIfMissionVictoryConditionsMet
             && World.Instance.GetIsMissionVictoryConditionSatisfied( IgnoreExoExitType.CompletelyIgnore )
             && this.MutableOfficial.TypeData.AlternateImage != null
             && ! this.MutableOfficial.TypeData.AlternateImage.CheckIfNeedsToLoad()
             ) {
                MainImage = this.MutableOfficial.TypeData.AlternateImage;
            }
            #endregion Alternate Image

            // A tile in fog uses the type's fog diffuse and shader at scale 1, and gets no health
            // bar and no hover highlight.
            if( HasFogOfWar ) {
                R.DrawImageScaled(
                       MainImage
                     , CenterXPixels
                     , CenterYPixels
                     , this.MutableOfficial.TypeData.DiffuseToUseWhenInFogOfWar
                     , this.MutableOfficial.TypeData.ShaderToUseWhenInFogOfWar
                     , this.MutableOfficial.TypeData.StandardImageRotation + Rotation
                     , 0.0f
                     , 1.0f
                     , false, false, false
                     , DrawFrom.CenterGameUnits
                     , AnchorLocation.Center
                     , DrawLayer.WorldMap_HighlightsForObjects
                     );
            } else {
                // A hover highlight is drawn at 1.2 scale behind the normal image, both for this
                // tile and for any child cell whose parent is this tile.
                if( this.MutableOfficial.TypeData.HighlightsOnMouseOver
                    && TileBeingHoveredOver != null
                    && ( TileBeingHoveredOver == this
                        || TileBeingHoveredOver.MutableOfficial.ParentTile == this ) ) {
                    R.DrawImageScaled(
                           MainImage
                         , CenterXPixels
                         , CenterYPixels
                         , this.MutableOfficial.TypeData.DiffuseToUseWhenInFogOfWar
                         , ShaderType.ExperimentalCutoff
                         , this.MutableOfficial.TypeData.StandardImageRotation + Rotation
                         , 0.0f
                         , 1.2f
                         , false, false, false
                         , DrawFrom.CenterGameUnits
                         , AnchorLocation.Center
                         , DrawLayer.WorldMap_HighlightsForObjects
                         );
                }
                R.DrawImage(
                       MainImage
                     , CenterXPixels
                     , CenterYPixels
                     , ColorMath.White
                     , ShaderType.Normal
                     , this.MutableOfficial.TypeData.StandardImageRotation + Rotation
                     , 0.0f
                     , false, false, false
                     , DrawFrom.CenterGameUnits
                     , AnchorLocation.Center
                     , this.MutableOfficial.TypeData.DrawLayer
                     );
                // The health bar uses ten steps. For example, 35 of 50 health gives 0.7*10,
                // rounded to 7.
                if (     this.MutableOfficial.TypeData.IsBuilding
                      && this.MutableOfficial.HealthLost > 0 ) {
                    int HealthStep = UE.Mathf.RoundToInt((float) this.MutableOfficial.CalculateCurrentHealth()
                        / (float) this.MutableOfficial.CalculateMaxHealth()
                        * 10 );

                    R.DrawImage(
                          ColorMath.GetBuildingHealthBarTexture(HealthStep, 0),
                          MapTileRectangleInWorldCoordinates.CenterX,
                          MapTileRectangleInWorldCoordinates.Bottom
                          + 60,
                          ColorMath.White,
                          ShaderType.Normal,
                          0.0f,
                          0.0f,
                          DrawFrom.BottomCenterGameUnits,
                          this.MutableOfficial.TypeData.DrawLayer
                          );
                }
            }
        }

        if ( TileOverlay != null ) {
            // The overlay always centers on one 128 cell, 64 pixels in, whatever the type's
            // footprint.
            int OverlayCenterXPixels = this.MapTileRectangleInWorldCoordinates.X
                + (1 * 64);
            int OverlayCenterYPixels = this.MapTileRectangleInWorldCoordinates.Y
                + (1 * 64);

            // The reticle flags follow the overlay image that is actually drawn, so GUI blocking,
            // which removes the overlay, also leaves them false.
            if ( TileOverlay == Game.imgWouldBeShootableIfInRangeOverlay )
                WasLastFrameDrawnWithOutOfRangeTargetingReticle = true;
            if ( TileOverlay == Game.imgAreaOfEffectSplashOverlay )
                WasLastFrameDrawnWithInRangeTargetingReticle = true;

            R.DrawImageScaled(
                   TileOverlay
                 , OverlayCenterXPixels
                 , OverlayCenterYPixels
                 , Diffuse
                 , ShaderType.Normal
                 , 0f
                 , 0f
                 , OverlayScale
                 , DrawFrom.CenterGameUnits
                 , IsEnemyAttack ? DrawLayer.WorldMap_MapTileWarningsHigh :
                     this.MutableOfficial.TypeData.DrawLayer + 1
                 );
        }

        // The occupant is drawn on every tile that has been seen, whether or not it is currently
        // in vision.
        if( (int) this.MutableOfficial.FogOfWarStateShared != (int) FogOfWarState.NeverSeen )
            if( this.MutableOfficial.EntityOnThisTile != null )
                this.MutableOfficial.EntityOnThisTile.RenderOnWorldMap(
                    R
                    , ShowUnitAndTokenNames
                    , tilesAffectedByAOE );

        // Marks the tile as drawn, so further calls return at the early check until
        // CalculateShouldDraw runs again.
        this.HasDrawnBackground = true;
    }
    /// <summary>
    /// Computed once per tile and cached. Seeding with the tile key gives the same rotation for the
    /// same key on every run.
    /// </summary>
    private int GetFlavorObjectRotation() {
        if( this.calculated_FlavorObjectRotation == -1 ) {
            int Result = 0;
            WorldMapTile.workingRandom.ReinitializeWithSeed( this.MapTilePrimaryKeyID );
            // Straight mode maps 1 to 180, 2 to 270 and every other value to 90, so it never
            // yields 0. Otherwise any degree from Next(0,360) can come out.
            if( this.MutableOfficial.TypeData.FlavorObjectMustRotateToStraightDirections ) {
                switch( WorldMapTile.workingRandom.Next( 0, 3 ) ) {
                    case 1: Result = 180; break;
                    case 2: Result = 270; break;
                    default: Result = 90; break;
                }
            } else {
                Result = WorldMapTile.workingRandom.Next( 0, 360 );
            }
            this.calculated_FlavorObjectRotation = Result;
        }
        return this.calculated_FlavorObjectRotation;
    }

    /// <summary>
    /// Checks the tile's special function first, then the occupant. OutOfBounds always blocks.
    /// Other functions block unless robots may override them and the entity is null or not an Exo,
    /// or unless the tile is a door this entity can open. A null entity skips the occupant test.
    /// </summary>
    public bool GetCanBeEnteredBy(
        GameEntity Entity,
        bool IsForAI,
        bool ConsiderAlliedUnitsBlocking,
        bool ConsiderEnemyUnitsBlocking
    ) {
        AIMutableMapTileData Mutable = this.GetMutable( IsForAI );

        switch( this.GetTypeData( IsForAI ).SpecialFunction )
        {
            case WorldMapTileSpecialFunction.None:
                break;
            case WorldMapTileSpecialFunction.OutOfBounds:
                return false;
            default:
            {
                if (this.GetMutable( IsForAI ).TypeData.CanOverridingBeEnteredByRobot
                && (Entity == null || Entity.TypeData.Category != GameEntityCategory.Exo))
                {
                    break; // ignoring the blockade
                } else if (this.GetIsDoor( IsForAI )
                && Entity != null && this.GetIsDoorThatCanBeOpenedBy( Entity, false ))
                {
                    break; // ignoring the blockade
                }
                // else behaves like a blockade
                return false;
            }
        }
        
        if (Entity != null)
        {
            if ( Mutable.EntityOnThisTile != null 
                && Mutable.EntityOnThisTile != Entity ) {
                // The entity's own presence never blocks. An ally blocks only when
                // ConsiderAlliedUnitsBlocking is set, and an enemy only when
                // ConsiderEnemyUnitsBlocking is set; with both false, any occupied tile can be
                // entered.
                if ( ! ConsiderAlliedUnitsBlocking && Mutable.EntityOnThisTile.GetMutable( IsForAI ).FactionOwnership == Entity.GetMutable( IsForAI ).FactionOwnership ) {
                    //not blocking
                } else if ( ! ConsiderEnemyUnitsBlocking && Mutable.EntityOnThisTile.GetMutable( IsForAI ).FactionOwnership != Entity.GetMutable( IsForAI ).FactionOwnership ) {
                    //not blocking
                } else {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Any door that does not need hacking counts as openable; the entity itself is not examined.
    /// </summary>
    public bool GetIsDoorThatCanBeOpenedBy( GameEntity Entity, bool IsForAI )
    {
        AIMutableMapTileData Mutable = this.GetMutable( IsForAI );

        if ( !Mutable.TypeData.IsDoor )
            return false;

        if ( Mutable.TypeData.MustBeHacked )
            return false;

        return true;
    }

    public bool GetIsDoor( bool IsForAI )
    {
        AIMutableMapTileData Mutable = this.GetMutable( IsForAI );
        
        if ( !Mutable.TypeData.IsDoor )
            return false;

        return true;
    }

    /// <summary>
    /// One level per three elapsed days, rounded up, with a minimum of 1. For example, 30 campaign
    /// days with 23 left gives 7/3, rounded up to 3; with 30 days left it gives 0, raised to 1.
    /// </summary>
    public static int GetTileLevel()
    {
        int WorkingLevel = UE.Mathf.CeilToInt((World.CampaignDays - World.Instance.DaysLeft) / 3f);

        if (WorkingLevel < 1) WorkingLevel = 1;

        return WorkingLevel;
    }

    /// <summary>
    /// The tile level scaled by the type's multiplier. A positive multiplier never costs less than
    /// 1: level 1 at 0.2 rounds to 0 and is raised to 1, and level 3 at 0.4 gives 1.2, which rounds
    /// to 1. A multiplier of 0 gives 0.
    /// </summary>
    public int GetHackingCost( bool IsForAI )
    {
        int OutValue = GetTileLevel();
        float Value = GetMutable( IsForAI ).TypeData.HackingCostMultiplier;
        if ( Value != 1.0f )
        {
            OutValue = UE.Mathf.RoundToInt( OutValue * Value );
        }

        if (OutValue < 1 && Value > 0f)
        {
            OutValue = 1;
        }

        return OutValue;
    }

    public bool GetIsEnemyBuildingOrContainsEnemyEntityForAI( GameEntity Entity )
    {
        if( Entity == null )
            return false;

        // Tiles robots may enter by override never count as enemy tiles.
        if( this.MutableForAI.TypeData.CanOverridingBeEnteredByRobot )
            return false;

        AIMutableGameEntityData EntityMutable = Entity.GetMutable( true );

        if( this.MutableForAI.EntityOnThisTile != null ) {
            GameEntity ThereNow = this.MutableForAI.EntityOnThisTile;
            AIMutableGameEntityData ThereNowMutable = ThereNow.GetMutable( true );
            // Unlike the priority scoring, invisibility and the aggressor-faction rule are not
            // applied: only a living, owned occupant of a different faction counts.
            if( ThereNow != Entity &&
                ThereNowMutable.FactionOwnership != FactionOwnership.None &&
                ThereNowMutable.FactionOwnership != EntityMutable.FactionOwnership
                )
                if( ThereNowMutable.CalculateCurrentHealth() > 0 )
                    return true;
        }

        return false;
    }

    /// <summary>
    /// Equal factions count as allied, so an unowned entity treats an unowned living occupant as an
    /// ally.
    /// </summary>
    public bool GetContainsAlliedEntityForAI( GameEntity Entity )
    {
        if( Entity == null )
            return false;

        if( this.MutableForAI.EntityOnThisTile != null ) {
            GameEntity ThereNow = this.MutableForAI.EntityOnThisTile;
            if( ThereNow != Entity &&
                ThereNow.GetMutable( true ).FactionOwnership == Entity.GetMutable( true ).FactionOwnership
                )
                if( ThereNow.GetMutable( true ).CalculateCurrentHealth() > 0 )
                    return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the grid column and row, not pixel coordinates; the distance and angle math below
    /// relies on this.
    /// </summary>
    public ZenmevelPoint GetWorldCoordinatesAsZenmevelPoint() {
        return ZenmevelPoint.Create(
            this.WorldMapCoordinateCol,
            this.WorldMapCoordinateRow );
    }

    /// <summary>
    /// Uses only the cached cardinal links, so before CalculateAdjacentMapTilesOnceOnly has run it
    /// returns false for every tile.
    /// </summary>
    public bool GetIsNeighborTo( WorldMapTile OtherTile ) {
        if ( OtherTile == null )
            return false;

        if ( this.MapTileToEast == OtherTile )
            return true;
        if ( this.MapTileToWest == OtherTile )
            return true;
        if ( this.MapTileToNorth == OtherTile )
            return true;
        if ( this.MapTileToSouth == OtherTile )
            return true;
        return false;
    }
    /// <summary>
    /// Converts a direction to the pseudo-adjacency order (north 0, east 1, south 2, west 3) and
    /// never asks for diagonals; an unknown direction gives null.
    /// </summary>
    public WorldMapTile GetNeighborByDirection( FourDirection Direction ) {
        int PsuedoIndex = 0;
        switch( Direction ) {
            case FourDirection.North: PsuedoIndex = 0; break;
            case FourDirection.East: PsuedoIndex = 1; break;
            case FourDirection.South: PsuedoIndex = 2; break;
            case FourDirection.West: PsuedoIndex = 3; break;
            default:
                return null;
        }
        return this.GetNeighborByPsuedoAdjacencyIndex( PsuedoIndex, false );
    }
    /// <summary>
    /// FourDirection.Length is returned for null and for tiles that are not cardinal neighbors.
    /// </summary>
    public FourDirection GetDirectionByNeighbor( WorldMapTile Neighbor ) {
        if( Neighbor == null ) return FourDirection.Length;
        if( this.MapTileToNorth == Neighbor ) return FourDirection.North;
        if( this.MapTileToEast == Neighbor ) return FourDirection.East;
        if( this.MapTileToSouth == Neighbor ) return FourDirection.South;
        if( this.MapTileToWest == Neighbor ) return FourDirection.West;
        return FourDirection.Length;
    }

    /// <summary>
    /// The loop bound for GetNeighborByPsuedoAdjacencyIndex: indexes 0-3 are cardinal and 4-7
    /// diagonal.
    /// </summary>
    public static int GetPsuedoAdjacentListLength( bool AllowOrdinals ) {
        return AllowOrdinals ? 8 : 4;
    }
    /// <summary>
    /// Indexes 0-3 return the cached links. Indexes 4-7 look the diagonal up in the world on each
    /// call and are never cached, and they return null when ordinals are not allowed or for any
    /// out-of-range index.
    /// </summary>
    public WorldMapTile GetNeighborByPsuedoAdjacencyIndex(
        int PsuedoIndex,
        bool AllowOrdinals
    ) {
        switch ( PsuedoIndex ) {
case 0://NORTH
            return this.MapTileToNorth;
case 1://EAST
            return this.MapTileToEast;
case 2://SOUTH
            return this.MapTileToSouth;
case 3://WEST
            return this.MapTileToWest;
case 4://NORTHEAST
            if ( ! AllowOrdinals ) return null;
            return World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol + 1,
                this.WorldMapCoordinateRow - 1 );
case 5://SOUTHEAST
            if ( ! AllowOrdinals ) return null;
            return World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol + 1,
                this.WorldMapCoordinateRow + 1 );
case 6://SOUTHWEST
            if ( ! AllowOrdinals ) return null;
            return World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol - 1,
                this.WorldMapCoordinateRow + 1 );
case 7://NORTHWEST
            if ( ! AllowOrdinals ) return null;
            return World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(
                this.WorldMapCoordinateCol - 1,
                this.WorldMapCoordinateRow - 1 );
default: return null;
        }
    }

    /// <summary>
    /// A one-turn move means a cardinal neighbor, so an entity already on this tile gets false.
    /// </summary>
    public bool GetCanEntityMoveHereInOneTurn( GameEntity Entity, bool IsForAI ) {
        if( Entity == null ) return false;

        return this.GetIsNeighborTo( Entity.GetMutable( IsForAI ).CurrentMapTile );
    }

    /// <summary>
    /// Every state except CurrentVision, NeverSeen included, counts as fog.
    /// </summary>
    public bool GetIsInFogOfWarShared( bool IsForAI ) {
        if ( this.GetMutable( IsForAI ).FogOfWarStateShared == FogOfWarState.CurrentVision )
            return false;

        return true;
    }
    public void PreloadAllImages() {
    }

    public void AddFloatingText( string Text, UE.Color TextColor, float NonStandardDuration )
    {
        Game.Instance.AddNonSimFloatingText(
            Text,
            CalculateCenterPoint(),
            BitmapFontType.SpaceExplorerColoredBlackOutline,
            13,
            2,
            NonStandardDuration,
            TextColor,
            DrawLayer.GUI_FloatingText,
            DrawIn.GameUnits);
    }
    /// <summary>
    /// Uses a duration of 4 when none is given.
    /// </summary>
    public void AddFloatingText( string Text, UE.Color TextColor )
    {
        AddFloatingText( Text, TextColor, 4f );
    }

    /// <summary>
    /// Manhattan distance in grid cells, for example (2,3) to (5,1) is 3 + 2 = 5.
    /// </summary>
    public int GetManhattanTo( WorldMapTile Other ) {
        return Mat.ManhattanDistance(
            this.GetWorldCoordinatesAsZenmevelPoint(),
            Other.GetWorldCoordinatesAsZenmevelPoint() );
    }

    public int GetManhattanTo( AIMutableGameEntityData EntityMutable ) {
        return this.GetManhattanTo( EntityMutable.CurrentMapTile );
    }

    public bool GetShouldHaveExploratoryCrosshair() {
        return this.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen &&
            ! this.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor &&
            ( ( this.MapTileToEast != null &&
                this.MapTileToEast.MutableOfficial.FogOfWarStateShared != FogOfWarState.NeverSeen &&
                ! this.MapTileToEast.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor ) ||
            ( this.MapTileToWest != null &&
                this.MapTileToWest.MutableOfficial.FogOfWarStateShared != FogOfWarState.NeverSeen &&
                ! this.MapTileToWest.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor ) ||
            ( this.MapTileToNorth != null &&
                this.MapTileToNorth.MutableOfficial.FogOfWarStateShared != FogOfWarState.NeverSeen &&
                ! this.MapTileToNorth.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor ) ||
            ( this.MapTileToSouth != null &&
                this.MapTileToSouth.MutableOfficial.FogOfWarStateShared != FogOfWarState.NeverSeen &&
                ! this.MapTileToSouth.MutableOfficial.TypeData.RenderCeilingInsteadOfFloor ) );
    }

    /// <summary>
    /// Returns the share of a shotgun blast that reaches this tile: 0 outside the cone or beyond
    /// range, otherwise between 0.2 and 1. The cone widens as the target gets farther along the
    /// range, and damage falls with distance from the firer and with angle from the aim line.
    /// </summary>
    public float GetShotgunSplashDamageMultiplier(
        WorldMapTile TargetTile,
        AIMutableGameEntityData actingEntityMutable,
        AIMutableSystemData systemMutable
    ) {
        // The firer's own tile is never hit.
        if( actingEntityMutable.CurrentMapTile == null ) return 0;
        if( actingEntityMutable.CurrentMapTile == this ) return 0;

        // How far along its range the target lies: target 4 cells away with range 8 gives
        // DistancePercent 0.5.
        int DistanceFromFirerToTarget
            = actingEntityMutable.CurrentMapTile.GetManhattanTo( TargetTile );
        int MissileRange = systemMutable.GetEffectiveAttackRange();
        float DistancePercent
            = (float) DistanceFromFirerToTarget / (float) MissileRange;

        // The spread grows from 0.33 at point blank to 1.0 when the target is at full range.
        float SpreadMultiplier = 0.33f;
        SpreadMultiplier += DistancePercent * 0.67f;

        // ConeHalfAngle is in degrees: the splash radius times 10, scaled by
        // SpreadMultiplier. Example: radius 6 at 50% of range gives 60 * 0.665 = 39.9 degrees
        // either side of the aim line.
        float ConeHalfAngle = systemMutable.GetEffectiveSplashDamageRadius() * 10;
        ConeHalfAngle *= SpreadMultiplier;
        if( ConeHalfAngle < 10 ) ConeHalfAngle = 10;
        if( ConeHalfAngle > 120 ) ConeHalfAngle = 120;
        //now max splash radius is 10 to 120

        int DistanceFromFirerToFiringTile
            = actingEntityMutable.CurrentMapTile.GetManhattanTo( this );
        // Tiles beyond the weapon's range get nothing, even inside the cone.
        if( DistanceFromFirerToFiringTile == 0 ) return 0;
        if( DistanceFromFirerToFiringTile > MissileRange ) return 0;

        //how are the points oriented?  are we even in the right firing arc?
        float DirectionFromFirerToTarget = (float) Mat.AngleBetweenPointsDegreesDouble(
            actingEntityMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint(),
            TargetTile.GetWorldCoordinatesAsZenmevelPoint() );
        // Both bearings are taken from the firer's grid cell, so the test compares directions, not
        // distances.
        float DirectionFromFirerToFiringTile = (float) Mat.AngleBetweenPointsDegreesDouble(
            actingEntityMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint(),
            this.GetWorldCoordinatesAsZenmevelPoint() );

        //get the angular distance between the two
        float AngularDifferenceClockwise;
        // Measures the gap both ways around the circle and keeps the smaller. For example, with
        // the target at 350 and this tile at 10, clockwise is 360 - 350 + 10 = 20 and
        // counterclockwise is 340, so 20 is used.
        if( DirectionFromFirerToTarget <= DirectionFromFirerToFiringTile )
            AngularDifferenceClockwise = DirectionFromFirerToFiringTile - DirectionFromFirerToTarget;
        else
            AngularDifferenceClockwise = 360 - DirectionFromFirerToTarget
                + DirectionFromFirerToFiringTile;

        float AngularDifferenceCounterClockwise;
        if( DirectionFromFirerToTarget >= DirectionFromFirerToFiringTile )
            AngularDifferenceCounterClockwise = DirectionFromFirerToTarget - DirectionFromFirerToFiringTile;
        else
            AngularDifferenceCounterClockwise = DirectionFromFirerToTarget + (360 - DirectionFromFirerToFiringTile);

        float AngularDifference;
        if( AngularDifferenceClockwise <= AngularDifferenceCounterClockwise )
            AngularDifference = AngularDifferenceClockwise;
        else
            AngularDifference = AngularDifferenceCounterClockwise;

        // Outside the half-angle on either side of the aim line, the tile takes no splash.
        if( AngularDifference > ConeHalfAngle ) return 0;

        // The falloff per cell grows with how far the target is. With DistancePercent 0.5 the
        // factor is 0.075, so a tile 3 cells away keeps 1 - 0.225 = 0.775.
        float DistanceReductionFactor = 0.15f
            * DistancePercent;
        float RangeMultiplier = 1f - ( DistanceFromFirerToFiringTile * DistanceReductionFactor );

        // Angle falloff runs from 1 on the aim line to 0.5 at the cone edge. With a 39.9
        // half-angle and 20 degrees off, it is about 0.75.
        float DegreesToThisPercent = AngularDifference / ConeHalfAngle;
        float AngularRangeMultiplier = 1f - ( 0.5f * DegreesToThisPercent );

        // Using the numbers above, 0.775 * 0.75 gives about 0.58.
        float Result = RangeMultiplier * AngularRangeMultiplier;
        // The 0.2 floor means any tile inside the cone and range takes at least a fifth.
        if( Result < 0.2f ) Result = 0.2f;

        return Result;
    }
}
