/*
 * Builds a static table of settings for each map tile type. Each constructor starts from the field
 * defaults and overrides them by type in a switch. After the switch it derives the special
 * function for open terrain, the footprint offsets, the localized name and description, and the
 * images. SetBuilding gives every building the same setup, including a square footprint that the
 * offset loop turns into cells. A type that matches no case and falls in neither the
 * potion-terminal range nor the flavor range throws, so every new enum value needs handling here.
 * GetEffectiveAttackPower scales the stored damage when it is used.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry per mission map tile type, built once by Initialize and reached through Lookup by the
/// enum's integer value. The None slot stays null, which is what a tile without an original type
/// reads back as.
/// </summary>
public class WorldMapTileTypeData
{
    public WorldMapTileType TileType;
    public string Name;
    /// <summary>
    /// A format string: {0} takes the potion effect text of a potion terminal.
    /// </summary>
    public string Description;
    public GameImage ObjectImage = null;
    public GameImage AlternateImage = null;
    public bool DrawAlternateImageIfMissionVictoryConditionsMet = false;
    public bool NeverDraws = false;
    public bool RenderCeilingInsteadOfFloor = false;
    public int StandardImageRotation = 0;
    public DrawLayer DrawLayer = DrawLayer.WorldMap_LandBackgroundBySeries;
    public Color DiffuseToUseWhenInFogOfWar = ColorMath.FogOfWarGray;
    public ShaderType ShaderToUseWhenInFogOfWar = ShaderType.Normal;
    public bool HighlightsOnMouseOver = false;
    public bool SuppressTooltip = false;

    /// <summary>
    /// The footprint in tiles. Only SetBuilding changes it from 1, and both the offsets and the
    /// image width are derived from it after the switch.
    /// </summary>
    public int MultiTileWidth = 1;
    public int MultiTileHeight = 1;
    /// <summary>
    /// Every cell of the piece relative to its top-left anchor, the anchor (0,0) included, so
    /// MissionMapDefinition.SeedMultiTile places the whole piece.
    /// </summary>
    public readonly List<ZenmevelPoint> OffsetsToPlaceOtherPartsOfMultiTilePiece = new List<ZenmevelPoint>();

    /// <summary>
    /// Blockade unless the type says otherwise: Wall sets OutOfBounds, and open terrain is reset to
    /// None after the switch.
    /// </summary>
    public WorldMapTileSpecialFunction SpecialFunction = WorldMapTileSpecialFunction.Blockade;
    public FactionOwnership FactionOwnershipOverride = FactionOwnership.None;
    /// <summary>
    /// Every non-flavor type keeps Length here; only the flavor range assigns a real set.
    /// </summary>
    public FlavorObjectSet FlavorObjectSet = FlavorObjectSet.Length;
    public bool FlavorObjectMustRotateToStraightDirections = false;

    public bool IsOpenTerrain = false;
    public bool IsConsideredWall = false;
    public bool IsDoor = false;
    public bool IsBuilding = false;
    public int MaxHealth = 0;
    public bool ShouldNeverBeAutoTargeted = true;
    public bool CanOverridingBeEnteredByRobot = false;

    public bool MustBeHacked = false;
    public bool IsHackableComputer = false;
    public float HackingCostMultiplier = 1f;
    /// <summary>
    /// -1 on every type except potion terminals, which get 0 through 11.
    /// </summary>
    public int OnHackingCausesPotionConsequenceIndex = -1;
    public string LocaKeyForHackConfirmation = "Hack_ConfirmBody";
    public string LocaKeyForHackRequiredButTooExpensive = "Hack_TooExpensive";
    public bool ShouldShowTileLevel = false;

    /// <summary>
    /// Zero means no damage. Through GetEffectiveAttackPower this gives 50 for electric floors and
    /// 100 for mines before scaling.
    /// </summary>
    public int DamagesEntityByAmountWhenAnyUnitStandsOnIt = 0;
    public bool ShouldDisappearAfterDoingDamage = false;
    public int AlertsEnemiesWithinXFloodRangeWhenExoStandsOnIt = 0;

    public static WorldMapTileTypeData[] Lookup = new WorldMapTileTypeData[(int)WorldMapTileType.Length];

    public WorldMapTileTypeData( WorldMapTileType TileType )
    {
        this.TileType = TileType;
        bool HasImage = true;

        switch ( TileType )
        {
            case WorldMapTileType.Floor:
            case WorldMapTileType.BotSpot:
            case WorldMapTileType.BotSpotSpecial:
            // These four types share the same open floor with no tooltip and no image.
            case WorldMapTileType.ExoStart:
                this.IsOpenTerrain = true;
                this.SuppressTooltip = true;
                HasImage = false;
                break;
            case WorldMapTileType.ExoExit:
                this.IsOpenTerrain = true;
                this.DrawLayer = DrawLayer.WorldMap_MapTileFlags;
                break;
            case WorldMapTileType.ElectricFloor:
                this.IsOpenTerrain = true;
                this.DrawLayer = DrawLayer.WorldMap_MapTileFlags;
                this.DamagesEntityByAmountWhenAnyUnitStandsOnIt = 50;
                this.ShouldShowTileLevel = true;
                break;
            case WorldMapTileType.Mines:
            case WorldMapTileType.NewlyPlacedMine:
                this.IsOpenTerrain = true;
                this.DrawLayer = DrawLayer.WorldMap_MapTileFlags;
                this.DamagesEntityByAmountWhenAnyUnitStandsOnIt = 100;
                this.ShouldDisappearAfterDoingDamage = true;
                // A placed mine's power comes from the exo that placed it, not from the level.
                this.ShouldShowTileLevel = TileType == WorldMapTileType.Mines;
                break;
            case WorldMapTileType.Wall:
                this.SpecialFunction = WorldMapTileSpecialFunction.OutOfBounds;
                this.IsConsideredWall = true;
                this.RenderCeilingInsteadOfFloor = true;
                this.SuppressTooltip = true;
                HasImage = false;
                break;
            case WorldMapTileType.Door:
            case WorldMapTileType.LockedDoor:
                this.IsDoor = true;
                // Plain doors and locked doors share the door layer and the highlight; only locked
                // doors get the hacking settings below.
                this.DrawLayer = DrawLayer.WorldMap_DoorsBySeries;
                this.HighlightsOnMouseOver = true;
                if ( TileType == WorldMapTileType.LockedDoor )
                {
                    // Exos must hack it open; robots pass through.
                    this.MustBeHacked = true;
                    this.CanOverridingBeEnteredByRobot = true;
                    this.ShouldShowTileLevel = true;
                    this.LocaKeyForHackConfirmation = "Hack_ConfirmBody_Door";
                    this.LocaKeyForHackRequiredButTooExpensive = "Hack_TooExpensive_Door";
                }
                break;
            case WorldMapTileType.HumanCryopod:
                // A cryopod is a 1x1 player building with 200 health; the reactor below is 2x2
                // with 1000.
                SetBuilding( FactionOwnership.PlayerSquad, 200, 1 );
                break;
            case WorldMapTileType.HumanReactor:
                SetBuilding( FactionOwnership.PlayerSquad, 1000, 2 );
                break;
            case WorldMapTileType.RobotReactor:
            case WorldMapTileType.RobotFabricationMachine:
                SetBuilding( FactionOwnership.RobotArmy, 1000, 2 );
                break;
            case WorldMapTileType.LargeFuelDepotTank:
                SetBuilding( FactionOwnership.RobotArmy, 500, 2 );
                break;
            case WorldMapTileType.InvincibleRobotControlComputer:
            case WorldMapTileType.RobotCommandComputer:
                SetBuilding( FactionOwnership.RobotArmy, 300, 1 );
                break;
            case WorldMapTileType.Armory:
            case WorldMapTileType.ConstructionVehicle:
            case WorldMapTileType.PartsFabricator:
            case WorldMapTileType.ScienceStation:
            case WorldMapTileType.Shieldworks:
            case WorldMapTileType.ReactorFabricator:
            case WorldMapTileType.PropulsionLab:
            case WorldMapTileType.BahamutDevice:
                // Reached by standing next to it; it shows its alternate image once the mission is won.
                this.HighlightsOnMouseOver = true;
                this.DrawAlternateImageIfMissionVictoryConditionsMet = true;
                // The path is built from the enum name; for Armory that is
                // MapTiles/Armory_Alternate at 128 pixels.
                this.AlternateImage = Game.Instance.LoadImage( "MapTiles/" + TileType + "_Alternate", 128, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
                break;
            default:
                // Relies on the twelve terminals being consecutive in the enum: PotionTerminal3
                // minus PotionTerminal1 gives consequence index 2.
                if ( TileType >= WorldMapTileType.PotionTerminal1 && TileType <= WorldMapTileType.PotionTerminal12 )
                {
                    this.IsHackableComputer = true;
                    this.HighlightsOnMouseOver = true;
                    this.ShouldShowTileLevel = true;
                    this.OnHackingCausesPotionConsequenceIndex = TileType - WorldMapTileType.PotionTerminal1;
                    this.LocaKeyForHackConfirmation = "Hack_ConfirmBody_PotionTerminal";
                    this.LocaKeyForHackRequiredButTooExpensive = "Hack_TooExpensive_PotionTerminal";
                }
                else if ( TileType >= WorldMapTileType.FlavorJunk && TileType <= WorldMapTileType.FlavorRobotConstruction )
                {
                    // Relies on the flavor tile types following the same order as FlavorObjectSet,
                    // with FlavorJunk mapping to 0.
                    this.FlavorObjectSet = (FlavorObjectSet)( TileType - WorldMapTileType.FlavorJunk );
                    // Junk lies at any angle; furniture stands square to the walls.
                    this.FlavorObjectMustRotateToStraightDirections = this.FlavorObjectSet != FlavorObjectSet.Junk;
                }
                else
                    throw new System.Exception( "WorldMapTileTypeData.ctor: no switch case defined for WorldMapTileType '" + TileType + "'!" );
                break;
        }

        // Done after the switch so no open-terrain case has to undo the Blockade default itself.
        if ( this.IsOpenTerrain )
            this.SpecialFunction = WorldMapTileSpecialFunction.None;
        // Fills the footprint row by row; a size-2 building gives (0,0), (1,0), (0,1), (1,1).
        for ( int y = 0; y < this.MultiTileHeight; y++ )
            for ( int x = 0; x < this.MultiTileWidth; x++ )
                this.OffsetsToPlaceOtherPartsOfMultiTilePiece.Add( ZenmevelPoint.Create( x, y ) );

        // The localization keys are built from the enum name, for example WorldMapTile_Name_Wall.
        this.Name = Language.Current.GetValue( "WorldMapTile_Name_" + TileType );
        this.Description = Language.Current.GetValue( "WorldMapTile_Desc_" + TileType );
        if ( HasImage )
            this.ObjectImage = Game.Instance.LoadImage( "MapTiles/" + TileType, 128 * this.MultiTileWidth, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
    }

    /// <summary>
    /// A building has health, an owner that overrides the saved one, and is worth targeting.
    /// </summary>
    private void SetBuilding( FactionOwnership Owner, int MaxHealth, int Size )
    {
        this.IsBuilding = true;
        this.ShouldNeverBeAutoTargeted = false;
        this.HighlightsOnMouseOver = true;
        this.FactionOwnershipOverride = Owner;
        this.MaxHealth = MaxHealth;
        this.MultiTileWidth = Size;
        this.MultiTileHeight = Size;
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        // The flag is set before the loop, so a second call never rebuilds the table.
        HasInitialized = true;
        // Types are built in enum order, each at its own integer index.
        for ( WorldMapTileType Type = WorldMapTileType.None + 1; Type < WorldMapTileType.Length; Type++ )
            Lookup[(int)Type] = new WorldMapTileTypeData( Type );
    }

    public void PreloadAllImages()
    {
        // Either image may be null: tiles without art have no ObjectImage, and only the stations
        // with a victory image have an AlternateImage.
        if ( this.ObjectImage != null )
            this.ObjectImage.CheckIfNeedsToLoad();
        if ( this.AlternateImage != null )
            this.AlternateImage.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Damage dealt to a unit standing here, scaled by the tile's power multiplier (or, for a mine
    /// still to be placed, by the placing exo's boost).
    /// </summary>
    public int GetEffectiveAttackPower( float Multiplier )
    {
        // For example, a mine's 100 with a multiplier of 1.5 gives 150, and an electric floor's 50
        // with 1.5 gives 75; a tile with 0 damage gives 0 at any multiplier.
        return Mathf.RoundToInt( this.DamagesEntityByAmountWhenAnyUnitStandsOnIt * Multiplier );
    }
}
