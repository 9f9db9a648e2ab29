/*
 * A single shared tooltip window that rebuilds its content for whichever one thing it is given: a
 * city map node, a world map tile or tile type, an entity type, a live entity (or one of its
 * systems picked by a ring menu item), an exo pod, an ability, or a fixed HUD button. The public
 * ShowDataFor overloads set the alignment target and pass everything to one private ShowDataFor.
 * That method applies the HUD, input, mouse and wait-time gates, stores all subject fields, clears
 * the window and adds labels for the first set subject in a fixed order, then sizes and places the
 * window. Callers must repeat ShowDataFor every frame while hovering, because SubclassUpdateNonSim
 * clears WantsToDraw on each update and resets every subject when no call set it, and
 * SubclassPostRender clears ShouldBeDrawnNextGUIFrame after every render. DoWindowPlacement runs
 * when content is built and again before each render, so the tooltip follows the latest bounds of
 * its anchor.
 */
using Steamworks;
using CustomLogic;
using System;
using UnityEngine;

/// <summary>
/// The constructor is private, so the static Instance below is the tooltip that every caller in
/// this code shares, along with its subject fields.
/// </summary>
public class SpecialtyTooltip : AbstractZenmevelWindow
{
    /// <summary>
    /// Written into FadeInAmount when the window is reset, and on each ShowDataFor call whose
    /// subject is neither tile type data nor entity type data.
    /// </summary>
    public const float STARTING_FADE_IN_AMOUNT = 1f;
    /// <summary>
    /// Width passed to every header label and every multi-line label this window builds.
    /// </summary>
    public const int MAIN_WIDTH = 750;
    public const int EXTENDED_WIDTH = 700;
    public const float WAIT_TIME = 0f;

    public static SpecialtyTooltip Instance = new SpecialtyTooltip();

    /// <summary>
    /// Subject fields. ShowDataFor overwrites all nine together, and the content builder picks the
    /// first set one in this order: city node, tile type data, tile, entity type data, entity, exo
    /// pod, ability, edge case.
    /// </summary>
    public CityMapNode ParentCityMapNode = null;
    public WorldMapTileTypeData ParentWorldMapTileTypeData = null;
    public GameEntityTypeData ParentGameEntityTypeData = null;
    public WorldMapTile ParentWorldMapTile = null;
    public ExoPod ParentExoPod = null;
    public GameEntity ParentGameEntity = null;
    /// <summary>
    /// RingMenuItemType.Length means "no ring item". When it is anything else, an entity tooltip
    /// shows only that item's system instead of the whole entity.
    /// </summary>
    public RingMenuItemType ParentRingMenuItemType = RingMenuItemType.Length;
    /// <summary>
    /// AbilityType.None means "no ability subject", and the emptiness check in ShowDataFor treats
    /// it that way.
    /// </summary>
    public AbilityType ParentAbilityType = AbilityType.None;
    public SpecialtyTooltipEdgeCaseType ParentEdgeCaseType = SpecialtyTooltipEdgeCaseType.None;
    /// <summary>
    /// Each ShowDataFor overload sets this to null. DoWindowPlacement uses it only when
    /// ButtonToAlignTo is null.
    /// </summary>
    public ZenmevelLabel LabelToAlignTo = null;
    /// <summary>
    /// When this is set, placement anchors to the button's last adjusted screen bounds. The
    /// overloads that take no button set it to null, so the fallback placement is used.
    /// </summary>
    public ZenmevelButton ButtonToAlignTo = null;
    /// <summary>
    /// Picks the side of the button or label the tooltip is placed on. The fallback placement
    /// ignores it, which is why the button-less overloads can pass DownRight without effect.
    /// </summary>
    public AnchorLocation ButtonAnchorType = AnchorLocation.Center;
    /// <summary>
    /// While this is above zero, ShowDataFor hides every subject except tile type data and entity
    /// type data. It counts down by GameDeltaTime on each update while requests keep coming and can
    /// go negative; the &gt; 0f check then lets drawing through. It goes back to zero on any update
    /// without a request, or when IgnoreWaitTime is passed.
    /// </summary>
    public float WaitTime = 0f;
    /// <summary>
    /// ShowDataFor sets this once the HUD and mouse gates pass, even if the subject then turns out
    /// to be empty. SubclassUpdateNonSim reads it to choose between counting WaitTime down and
    /// resetting all state.
    /// </summary>
    public bool WantsToDraw = false; //To be reset each update

    #region helpers
    /// <summary>
    /// Static buffer reused to build the list of mission-long effects. It is reset with
    /// EnsureResetForNextUpdate before filling and emptied by GetStringAndResetForNextUpdate when
    /// the label is made.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer entityMissionEffectsBuffer = new ZenmevelCharacterDoubleBuffer();
    #endregion

    /// <summary>
    /// Configures a non-draggable palette window on the special tooltip draw layer. Mouse input and
    /// click consumption are off, so the tooltip does not intercept clicks meant for what lies
    /// under it.
    /// </summary>
    private SpecialtyTooltip()
    {
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.GUI_TooltipSpecial;
        this.CanBeAutoClosed = false;
        OverrideBackgroundStyle = Game.defPanelTextDarker;
        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.SpaceExplorerBlackOutline;
        ShouldConsumeMouseClicksWithinThemBeforeGameDoes = false;
        CanReceiveMouseInput = false;
        FadeInSpeed = 3f;
        OverrideBackgroundStyle = Game.defPanelTextDarker;
    }
    /// <summary>
    /// Puts every subject back to its null or sentinel value, drops both alignment targets and
    /// restores FadeInAmount. SubclassUpdateNonSim also calls it on each update without a request,
    /// so it acts as the per-frame clear too. ButtonAnchorType and WaitTime are left as they are.
    /// </summary>
    override protected void SubclassReinitializeForNewGame()
    {
        ParentCityMapNode = null;
        ParentWorldMapTileTypeData = null;
        ParentGameEntityTypeData = null;
        ParentWorldMapTile = null;
        ParentGameEntity = null;
        ParentExoPod = null;
        ParentRingMenuItemType = RingMenuItemType.Length;
        ParentAbilityType = AbilityType.None;
        ParentEdgeCaseType = SpecialtyTooltipEdgeCaseType.None;
        this.ButtonToAlignTo = null;
        this.LabelToAlignTo = null;
        FadeInAmount = STARTING_FADE_IN_AMOUNT;
    }
    /// <summary>
    /// No extra setup is needed. Fixed settings are applied in the constructor and per-game state
    /// is reset in SubclassReinitializeForNewGame.
    /// </summary>
    override protected void SubclassInit()
    {
    }

    /// <summary>
    /// Entity type data is one of the two subjects that ignore a positive WaitTime and keep their
    /// current FadeInAmount.
    /// </summary>
    public void ShowDataFor( GameEntityTypeData ParentGameEntityTypeData, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, ParentGameEntityTypeData, null, null, null, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// Exo pod overload. The tooltip is anchored to the given button on the requested side.
    /// </summary>
    public void ShowDataFor( ExoPod ParentExoPod, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, null, null, null, ParentExoPod, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// Live entity anchored to a button. Passing RingMenuItemType.Length selects the whole-entity
    /// layout rather than a single system.
    /// </summary>
    public void ShowDataFor( GameEntity ParentGameEntity, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, null, null, ParentGameEntity, null, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// Same entity, but the ring menu item picks one of its systems, and only that system's name,
    /// stats and description are shown.
    /// </summary>
    public void ShowDataFor( GameEntity ParentGameEntity, RingMenuItemType ParentRingMenuItemType, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, null, null, ParentGameEntity, null, ParentRingMenuItemType, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// The ability tooltip is only filled in if the world has a local exo entity; otherwise the
    /// window is shown with no labels.
    /// </summary>
    public void ShowDataFor( AbilityType ParentAbilityType, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, null, null, null, null, RingMenuItemType.Length, ParentAbilityType, SpecialtyTooltipEdgeCaseType.None, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// Fixed HUD buttons whose text comes from localisation or world state rather than from a game
    /// object.
    /// </summary>
    public void ShowDataFor( SpecialtyTooltipEdgeCaseType ParentEdgeCaseType, ZenmevelButton ButtonToAlignTo, AnchorLocation ButtonAnchorType, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = ButtonToAlignTo;

        this.ShowDataFor(null, null, null, null, null, null, RingMenuItemType.Length, AbilityType.None, ParentEdgeCaseType, ButtonAnchorType, IgnoreWaitTime );
    }
    /// <summary>
    /// With no alignment target set, DoWindowPlacement uses its fallback, so the DownRight passed
    /// here has no effect on position.
    /// </summary>
    public void ShowDataFor( CityMapNode ParentCityMapNode, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = null;

        this.ShowDataFor(ParentCityMapNode, null, null, null, null, null, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, AnchorLocation.DownRight, IgnoreWaitTime );
    }
    /// <summary>
    /// World map tile hovered directly on the map. It is placed by the fallback rule, not next to a
    /// control.
    /// </summary>
    public void ShowDataFor( WorldMapTile ParentWorldMapTile, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = null;

        this.ShowDataFor(null, null, null, ParentWorldMapTile, null, null, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, AnchorLocation.DownRight, IgnoreWaitTime );
    }
    /// <summary>
    /// Entity hovered on the map rather than through a button. It uses the same whole-entity layout
    /// as the button overload.
    /// </summary>
    public void ShowDataFor( GameEntity ParentGameEntity, bool IgnoreWaitTime )
    {
        this.LabelToAlignTo = null;
        this.ButtonToAlignTo = null;

        this.ShowDataFor(null, null, null, null, ParentGameEntity, null, RingMenuItemType.Length, AbilityType.None, SpecialtyTooltipEdgeCaseType.None, AnchorLocation.DownRight, IgnoreWaitTime );
    }
    /// <summary>
    /// Builds the tooltip content. The steps run in order: gates, emptiness check, wait-time check,
    /// store subjects, clear, add labels for one subject, size, place. Each early return leaves the
    /// stored subjects and current content as they were.
    /// </summary>
    private void ShowDataFor( CityMapNode ParentCityMapNode,
                              WorldMapTileTypeData ParentWorldMapTileTypeData,
                              GameEntityTypeData ParentGameEntityTypeData,
                              WorldMapTile ParentWorldMapTile,
                              GameEntity ParentGameEntity,
                              ExoPod ParentExoPod,
                              RingMenuItemType ParentRingMenuItemType,
                              AbilityType ParentAbilityType,
                              SpecialtyTooltipEdgeCaseType ParentEdgeCaseType,
                              AnchorLocation ButtonAnchorType,
                              bool IgnoreWaitTime )
    {
        // Gives up when the HUD is hidden or the StashCursorInventory bind is active. Returning
        // before WantsToDraw is set means the next update resets the tooltip.
        if ( !Game.Instance.ShowGameHUD || Game.Instance.ActiveKeyBinds[(int)KeyBind.StashCursorInventory] != InputSource.None )
            return;
        // Gives up when the mouse is outside the game window, with the same reset on the next
        // update.
        if ( !ZenmevelMouseInput.Instance.InsideGameWindow )
            return;
        // Both flags are raised before the emptiness and wait checks. Those checks lower only
        // ShouldBeDrawnNextGUIFrame, so WantsToDraw stays true and WaitTime keeps counting down
        // rather than being reset.
        this.ShouldBeDrawnNextGUIFrame = true;
        this.WantsToDraw = true;

        // Nothing to show. A tile or tile type whose type data has SuppressTooltip counts as
        // empty, so hovering such a tile draws no tooltip.
        if ( ParentCityMapNode == null &&
                ( ParentWorldMapTileTypeData == null || ParentWorldMapTileTypeData.SuppressTooltip ) &&
                ParentGameEntityTypeData == null && ParentGameEntity == null && ParentExoPod == null &&
                ( ParentWorldMapTile == null || ParentWorldMapTile.GetMutable( false ).TypeData.SuppressTooltip ) &&
                ParentAbilityType == AbilityType.None &&
                ParentEdgeCaseType == SpecialtyTooltipEdgeCaseType.None )
        {
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }
        // Zeroing WaitTime here guarantees the delay check below passes for this call.
        if (IgnoreWaitTime)
            WaitTime = 0f;
        // Delay before a tooltip appears. Example: WaitTime 0.5 with GameDeltaTime 0.25 while
        // hovering stays hidden for two updates; after that WaitTime is 0, the check fails and the
        // content is built.
        if ( WaitTime > 0f && ParentWorldMapTileTypeData == null && ParentGameEntityTypeData == null )
        {
            ShouldBeDrawnNextGUIFrame = false;
            return;
        }

        // Fixed ownership passed along when stats are built from entity type data, where there is
        // no live entity to read ownership from.
        FactionOwnership Ownership = FactionOwnership.PlayerSquad;

        // Every subject except the two type-data kinds restarts its fade value on each call. Those
        // two keep whatever FadeInAmount they already have.
        if (ParentWorldMapTileTypeData == null && ParentGameEntityTypeData == null )
            FadeInAmount = STARTING_FADE_IN_AMOUNT;

        // All nine fields are overwritten together, including the nulls, so a subject from an
        // earlier call can never win the branch order below.
        this.ParentCityMapNode = ParentCityMapNode;
        this.ParentWorldMapTileTypeData = ParentWorldMapTileTypeData;
        this.ParentGameEntityTypeData = ParentGameEntityTypeData;
        this.ParentWorldMapTile = ParentWorldMapTile;
        this.ParentGameEntity = ParentGameEntity;
        this.ParentExoPod = ParentExoPod;
        this.ParentRingMenuItemType = ParentRingMenuItemType;
        this.ParentAbilityType = ParentAbilityType;
        this.ParentEdgeCaseType = ParentEdgeCaseType;

        this.ButtonAnchorType = ButtonAnchorType;

        // The content is rebuilt from scratch on each call, and labels below stack in the order
        // they are added.
        ClearAndResetWindowContent();
        float smallerTextSize = 14;
        float largerTextSize = 15;
        float mediumTextSize = 14;
        // City map node: a header, then the description plus tagging hints.
        if ( this.ParentCityMapNode != null )
        {
            string upgradedSuffix = "";
            // Adds a suffix only when the node upgrades an exo type that itself upgrades into
            // another type. Example: the node upgrades type A, and A's UpgradesIntoType is B, so
            // the header reads the node name plus the suffix formatted with B's name.
            if ( this.ParentCityMapNode.UpgradesExoType != GameEntityType.None )
            {
                GameEntityTypeData data = GameEntityTypeData.Lookup[(int)this.ParentCityMapNode.UpgradesExoType];
                if (data.UpgradesIntoType != GameEntityType.None)
                    upgradedSuffix = String.Format( Language.Current.GetValue("BahamutNameSuffix"), GameEntityTypeData.Lookup[(int)data.UpgradesIntoType].Name );
            }
            // The [#ffcd21] tag starts every header in this window, so all titles share one
            // colour.
            AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + this.ParentCityMapNode.TypeData.Name + upgradedSuffix, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );

            string taggingString = "";
            // Tagging instructions appear only for nodes not yet attempted. IsTagged picks which
            // text is shown, and the two newlines keep it a paragraph apart from the description.
            if (this.ParentCityMapNode.State == CityMapNodeState.NotAttempted)
            {
                if (this.ParentCityMapNode.IsTagged)
                    taggingString = "\n\n" + Language.Current.GetValue("CityMapNodeTaggingInstructions_Tagged");
                else
                    taggingString = "\n\n" + Language.Current.GetValue("CityMapNodeTaggingInstructions_NotTagged");
            }

            AddAutosizedMultiLineLabel( this.ParentCityMapNode.TypeData.Description + taggingString, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
        }
        else if ( this.ParentWorldMapTileTypeData != null )
        {
            // Tile type data: a header, then the description with potion text, then building
            // health.
            AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + this.ParentWorldMapTileTypeData.Name, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );

            String potionTerminalString = "";
            // An index of -1 means hacking this tile type has no potion consequence, so
            // potionTerminalString stays empty.
            if ( this.ParentWorldMapTileTypeData.OnHackingCausesPotionConsequenceIndex != -1 )
            {
                // Once the potion index is known, the consequence enum name is appended to
                // "TriggeredPotionEffect_" to form a localisation key. Until then a generic
                // unknown suffix is shown.
                if ( World.Instance.GetIsPotionIndexKnown( this.ParentWorldMapTileTypeData.OnHackingCausesPotionConsequenceIndex ) )
                {
                    PotionConsequenceType PCT = World.Instance.GetPotionConsequenceForIndex( this.ParentWorldMapTileTypeData.OnHackingCausesPotionConsequenceIndex );

                    potionTerminalString = Language.Current.GetValue( "TriggeredPotionEffect_" + PCT );
                }
                else
                {
                    potionTerminalString = Language.Current.GetValue( "PotionTerminalDescriptionSuffix_Unknown" );
                }
            }
            // The description is used as a format string with the potion text as argument {0}. A
            // description without {0} simply ignores it.
            AddAutosizedMultiLineLabel( String.Format( this.ParentWorldMapTileTypeData.Description, potionTerminalString ), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );

            // Buildings add a max health line. The "#,##0" format groups thousands, so 12500
            // becomes 12,500 under a culture that uses commas.
            if ( this.ParentWorldMapTileTypeData.IsBuilding )
            {
                AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("BuildingHealthLineForType"), this.ParentWorldMapTileTypeData.MaxHealth.ToString("#,##0") ), BitmapFontType.SpaceExplorerBlackOutline, smallerTextSize );
            }
        }
        else if (this.ParentWorldMapTile != null)
        {
            // Each AcquireTemporaryBuffer is paired with ReleaseTemporaryBuffer in a finally
            // block, so a failing format call still returns the buffer.
            ZenmevelCharacterBuffer tileLine = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
            try
            {
                tileLine.Add("[#ffcd21]");
                // The level shown comes from the static WorldMapTile.GetTileLevel(), not from this
                // particular tile.
                if (this.ParentWorldMapTile.MutableOfficial.TypeData.ShouldShowTileLevel)
                    tileLine.Add(String.Format(Language.Current.GetValue("RobotLevel"), WorldMapTile.GetTileLevel()));

                tileLine.Add(this.ParentWorldMapTile.MutableOfficial.TypeData.Name);
                // Tiles that damage units standing on them show the tile's effective attack power
                // as a suffix.
                if (this.ParentWorldMapTile.MutableOfficial.TypeData.DamagesEntityByAmountWhenAnyUnitStandsOnIt > 0)
                    tileLine.Add(" ").Add(String.Format(Language.Current.GetValue("MineDescriptionSuffix"), this.ParentWorldMapTile.MutableOfficial.GetEffectiveAttackPower()));
                // Hackable computers and tiles that must be hacked show their hacking cost.
                if ( this.ParentWorldMapTile.MutableOfficial.TypeData.IsHackableComputer ||
                     this.ParentWorldMapTile.MutableOfficial.TypeData.MustBeHacked )
                    tileLine.Add( " " ).Add( String.Format( Language.Current.GetValue("TileHackCost"), this.ParentWorldMapTile.GetHackingCost( false ) ) );
                // Debug output adds the primary key and coordinates, with the column reported as X
                // and the row as Y.
                if (Game.Instance.DebugOutputOn)
                    tileLine.Add(" ID: ").Add(this.ParentWorldMapTile.MapTilePrimaryKeyID).Add(" X: ").Add(this.ParentWorldMapTile.WorldMapCoordinateCol).Add(" Y: ").Add(this.ParentWorldMapTile.WorldMapCoordinateRow);
                // Building health is shown only when the building has an owning faction. Current
                // and max values are computed from the tile's mutable state.
                if ( this.ParentWorldMapTile.MutableOfficial.TypeData.IsBuilding )
                {
                    if ( this.ParentWorldMapTile.MutableOfficial.FactionOwnership != FactionOwnership.None )
                    {
                        int MaxHealth = this.ParentWorldMapTile.MutableOfficial.CalculateMaxHealth();
                        int CurrentHealth = this.ParentWorldMapTile.MutableOfficial.CalculateCurrentHealth();

                        tileLine.Add( "[#ffffff]      " ).Add( String.Format( Language.Current.GetValue("BuildingHealthLineForTile"), CurrentHealth.ToString("#,##0"), MaxHealth.ToString("#,##0") ) );
                    }
                }

                // Everything built above becomes a single header label.
                AddLabel( MAIN_WIDTH, 20, tileLine.ToString(), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
            }
            finally
            {
                ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
            }

            // This local flag is false, so the potion and description block below runs for every
            // tile.
            bool TEMP_SHOW_EXO_SCREEN = false;

            if (!TEMP_SHOW_EXO_SCREEN)
            {
                String potionTerminalString = "";
                // Same potion suffix logic as the tile type branch, but the consequence is read
                // straight from PotionConsequencesByPotionIndex using the index.
                if ( this.ParentWorldMapTile.MutableOfficial.TypeData.OnHackingCausesPotionConsequenceIndex != -1 )
                {
                    if ( World.Instance.GetIsPotionIndexKnown( this.ParentWorldMapTile.MutableOfficial.TypeData.OnHackingCausesPotionConsequenceIndex ) )
                    {
                        PotionConsequenceType PCT = World.Instance.PotionConsequencesByPotionIndex[this.ParentWorldMapTile.MutableOfficial.TypeData.OnHackingCausesPotionConsequenceIndex];

                        potionTerminalString = Language.Current.GetValue( "TriggeredPotionEffect_" + PCT );
                    }
                    else
                    {
                        potionTerminalString = Language.Current.GetValue( "PotionTerminalDescriptionSuffix_Unknown" );
                    }
                }
                AddAutosizedMultiLineLabel( String.Format( this.ParentWorldMapTile.MutableOfficial.TypeData.Description, potionTerminalString ), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
            }
        }
        else if (this.ParentGameEntityTypeData != null)
        {
            // Entity type data: a header, description and type-level stats. The name prefix is
            // empty here.
            string extendedNamePrefix = "";

            AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + extendedNamePrefix + this.ParentGameEntityTypeData.CalculateName(), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
            AddAutosizedMultiLineLabel( this.ParentGameEntityTypeData.Description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
            // A null mutable makes AddGameEntityStats use the type-only stats row.
            AddGameEntityStats( this.ParentGameEntityTypeData, null, null, Ownership );
        }
        else if (this.ParentGameEntity != null)
        {
            // Live entity: one system, the exo layout, or the general unit layout.
            string extendedNamePrefix = "";

            // Mutable state is read once and shared by every sub-branch below, including the
            // mission effects list.
            AIMutableGameEntityData Mutable = this.ParentGameEntity.GetMutable( false );

            // Ring item mode. If GetSystemFrom returns null, no labels are added for this entity
            // at all, and the mission effects and description below are skipped too, since they
            // sit in the else.
            if ( this.ParentRingMenuItemType != RingMenuItemType.Length )
            {
                EntitySystem System = this.ParentRingMenuItemType.GetSystemFrom( this.ParentGameEntity, false );
                if ( System != null )
                {
                    AIMutableSystemData SystemMutable = System.GetMutable( false );
                    int Range = SystemMutable.GetEffectiveAttackRange();
                    float AttackPower = SystemMutable.GetEffectiveAttackPower();

                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + System.TypeData.Name, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    // UnitStatsRowMilRow3 receives attack power, range, current ammo and max ammo
                    // as arguments {0} to {3}.
                    AddAutosizedOneLineLabel( String.Format( Language.Current.GetValue("UnitStatsRowMilRow3"), AttackPower, Range, SystemMutable.CalculateCurrentAmmo(), SystemMutable.GetEffectiveMaxAmmo() ), BitmapFontType.MirForParagraphs, mediumTextSize );
                    AddAutosizedMultiLineLabel( System.TypeData.Description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                }
            }
            else
            {
                // Exo entities get a name and health line, two rows of module stats and one line
                // per weapon.
                if ( this.ParentGameEntity.TypeData.Category == GameEntityCategory.Exo )
                {
                    ZenmevelCharacterBuffer nameLine = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                    try
                    {
                        // Without exo data the name line is skipped, but the stat rows and weapon
                        // lines below are still added.
                        ExoPod ExoData = this.ParentGameEntity.GetExoOrNull();
                        if ( ExoData != null )
                        {
                            nameLine.Add("[#ffcd21]");
                            nameLine.Add(ExoData.Name);
                            nameLine.Add( ColorMath.WhiteString );
                            nameLine.Add( " ([#aaaaaa]" );
                            nameLine.Add( this.ParentGameEntity.TypeData.ShortName );
                            nameLine.Add( ColorMath.WhiteString );
                            nameLine.Add( ")" );
                            // Health is shown as current/max. The regen suffix appears only when
                            // some damage taken is still eligible for regen.
                            nameLine.Add( " " ).Add( Mutable.CalculateCurrentHealth() ).Add( "/" ).Add( Mutable.CalculateMaxHealth() );
                            if ( Mutable.DamageTakenThatIsEligibleForRegen > 0 )
                                nameLine.Add( " " ).Add( String.Format( Language.Current.GetValue("ExoRegenTooltipSuffix"), Mutable.DamageTakenThatIsEligibleForRegen ) );

                            AddLabel( MAIN_WIDTH, 20, nameLine.ToString(), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                        }
                    }
                    finally
                    {
                        ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                    }

                    // Shield and propulsion stats go into one buffer. The helper skips stats at
                    // zero or below, and the row is added only if at least one stat was written.
                    ZenmevelCharacterBuffer shieldAndPropulsionStats = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                    try
                    {
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, shieldAndPropulsionStats, ModuleEffectType.IncreaseAutohealPerTurn, "ExoMouseoverRegen", 0 );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, shieldAndPropulsionStats, ModuleEffectType.IncreaseDamageReduction, "ExoMouseoverDamageReduction", 0 );
                        // The current value here is remaining stealth: max stored turns minus
                        // turns spent. For example, max 3 with 1 spent shows 2.
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, shieldAndPropulsionStats, ModuleEffectType.IncreaseMaxStoredStealthTurns, "ExoMouseoverStealthActions", Mutable.GetUnitScopeStatInt( ModuleEffectType.IncreaseMaxStoredStealthTurns ) - Mutable.SpentStealthTurns );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, shieldAndPropulsionStats, ModuleEffectType.IncreaseTrapAvoidanceLevel, "ExoMouseoverTrapSkill", 0 );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, shieldAndPropulsionStats, ModuleEffectType.IncreaseSelfDestructionLevel, "ExoMouseoverOverloadLevel", 0 );
                        if ( shieldAndPropulsionStats.GetLength() > 0 )
                            AddAutosizedOneLineLabel( shieldAndPropulsionStats.ToString(), BitmapFontType.MirForParagraphs, mediumTextSize );
                    }
                    finally
                    {
                        ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                    }

                    // Computer stats pass remaining capacities as the current values, next to each
                    // stat's total.
                    ZenmevelCharacterBuffer computerStats = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                    try
                    {
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, computerStats, ModuleEffectType.IncreaseSensorRange, "ExoMouseoverSensorRange", 0 );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, computerStats, ModuleEffectType.IncreaseMaxHackingPoints, "ExoMouseoverHackingPoints", Mutable.GetEffectiveHackingRemainingCapacity() );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, computerStats, ModuleEffectType.IncreaseVirusLevel, "ExoMouseoverVirusPoints", Mutable.GetEffectiveVirusRemainingCapacity() );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, computerStats, ModuleEffectType.IncreaseMaxSentryTurretPoints, "ExoMouseoverSentryTurrets", Mutable.GetEffectiveSentryTurretRemainingCapacity() );
                        Helper_AddExoTooltipStat( mediumTextSize, Mutable, computerStats, ModuleEffectType.IncreaseMaxMineLayerPoints, "ExoMouseoverMines", Mutable.GetEffectiveMineRemainingCapacity() );
                        if ( computerStats.GetLength() > 0 )
                            AddAutosizedOneLineLabel( computerStats.ToString(), BitmapFontType.MirForParagraphs, mediumTextSize );
                    }
                    finally
                    {
                        ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                    }

                    // One line per weapon system, in the order of the Systems list. Null entries
                    // and non-weapons are skipped.
                    for ( int i = 0; i < this.ParentGameEntity.Systems.Count; i++ )
                    {
                        EntitySystem System = this.ParentGameEntity.Systems[i];
                        if ( System == null || !System.TypeData.GetIsWeapon() )
                            continue;
                        AIMutableSystemData SystemMutable = System.GetMutable( false );

                        ZenmevelCharacterBuffer weaponLine = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                        try
                        {
                            weaponLine.Add("[#ffcd21]");
                            weaponLine.Add(System.TypeData.Name);
                            weaponLine.Add("[#ffffff]");
                            // Attack power and ammo are grouped with "#,##0". The splash radius is
                            // shown only when it is above 0. Ammo passes max as {0} and current as
                            // {1}, so the localised text sets their order.
                            weaponLine.Add( " " ).Add( String.Format( Language.Current.GetValue("ExoMouseoverAttackPower"), SystemMutable.GetEffectiveAttackPower().ToString("#,##0") ) );
                            weaponLine.Add(" ").Add(String.Format(Language.Current.GetValue("ExoMouseoverAttackRange"), SystemMutable.GetEffectiveAttackRange()));
                            int splashRadius = SystemMutable.GetEffectiveSplashDamageRadius();
                            if (splashRadius > 0)
                                weaponLine.Add(" ").Add(String.Format(Language.Current.GetValue("ExoMouseoverSplashSize"), splashRadius));
                            weaponLine.Add( " " ).Add( String.Format( Language.Current.GetValue("ExoMouseoverAmmo"), SystemMutable.GetEffectiveMaxAmmo().ToString("#,##0"), SystemMutable.CalculateCurrentAmmo().ToString("#,##0")) );

                            AddAutosizedOneLineLabel( weaponLine.ToString(), BitmapFontType.MirForParagraphs, mediumTextSize );
                        }
                        finally
                        {
                            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                        }
                    }
                }
                else
                {
                    // Ownership suffix for the three named factions. Any other ownership leaves it
                    // empty.
                    string ownershipString = "";
                    switch ( Mutable.FactionOwnership )
                    {
                        case FactionOwnership.RobotArmy:
                            ownershipString = " - " + Language.Current.GetValue("RobotArmy");
                            break;
                        case FactionOwnership.PlayerSquad:
                            ownershipString = " - " + Language.Current.GetValue("PlayerSquad");
                            break;
                        case FactionOwnership.ThirdPartyAggressors:
                            ownershipString = " - " + Language.Current.GetValue("ThirdPartyAggressors");
                            break;
                    }
                    string weaponNames = "";
                    // Walks the type's slot list and reads Systems at the same index, skipping
                    // indexes past the end of Systems or holding null.
                    for ( int i = 0; i < this.ParentGameEntity.TypeData.SystemSlots.Count; i++ )
                    {
                        EntitySystemSlot Slot = this.ParentGameEntity.TypeData.SystemSlots[i];

                        if ( this.ParentGameEntity.Systems.Count <= i || this.ParentGameEntity.Systems[i] == null )
                            continue;
                        if ( this.ParentGameEntity.Systems[i].TypeData.GetIsWeapon() )
                        {
                            // The first weapon brings in the localised prefix and later ones are
                            // joined with ", ". Weapons A then B give the prefix followed by "A,
                            // B".
                            if ( weaponNames == "" )
                                weaponNames += Language.Current.GetValue("WeaponsLinePrefix");
                            else
                                weaponNames += ", ";
                            weaponNames += this.ParentGameEntity.Systems[i].TypeData.Name;
                        }
                    }

                    // The header joins name, ownership and a grey weapon list on one line.
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + extendedNamePrefix + this.ParentGameEntity.TypeData.CalculateName() + ownershipString + "  [#999999]" + weaponNames, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    // Stats use the entity's real ownership, which picks the ally or enemy row.
                    AddGameEntityStats( this.ParentGameEntity.TypeData, Mutable, this.ParentGameEntity, Mutable.FactionOwnership );
                }

                // Effects lasting the rest of the mission are listed under a small header. The
                // buffer is reset before writing, and each effect after the first starts on a new
                // line.
                if (Mutable.EffectsAppliedForDurationOfMission.Count > 0)
                {
                    AddAutosizedOneLineLabel(Language.Current.GetValue("EffectsForTheRestOfThisMission"), BitmapFontType.SpaceExplorerBlackOutline, 13f);
                    entityMissionEffectsBuffer.EnsureResetForNextUpdate();

                    for (int i = 0; i < Mutable.EffectsAppliedForDurationOfMission.Count; i++)
                    {
                        if (i > 0)
                            entityMissionEffectsBuffer.Add("\n");
                        Mutable.EffectsAppliedForDurationOfMission[i].WriteOneLineDescriptionToBuffer(entityMissionEffectsBuffer, EntitySystemCategory.None);
                    }
                    AddAutosizedMultiLineLabel(entityMissionEffectsBuffer.GetStringAndResetForNextUpdate(), BitmapFontType.SpaceExplorerBlackOutline, 13f, MAIN_WIDTH);
                }


                // The type description is added last, and only when it is not an empty string.
                string description = this.ParentGameEntity.TypeData.Description;
                if ( description != "" )
                    AddAutosizedMultiLineLabel( description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
            }
        }
        else if (this.ParentExoPod != null)
        {
            // Exo pod on the city map: a name line with the chassis short name, max health, weapon
            // rows, then the chassis description.
            ZenmevelCharacterBuffer nameLine = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
            try
            {
                nameLine.Add("[#ffcd21]");
                nameLine.Add(this.ParentExoPod.Name);
                nameLine.Add( ColorMath.WhiteString );
                nameLine.Add( " ([#aaaaaa]" );
                nameLine.Add( this.ParentExoPod.ChassisTypeData.ShortName );
                nameLine.Add( ColorMath.WhiteString );
                nameLine.Add( ")" );

                AddLabel( MAIN_WIDTH, 20, nameLine.ToString(), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
            }
            finally
            {
                ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
            }
            // Max health uses the pod's effective value with thousands grouping.
            AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("UnitStatsRow1ForExoPodOnCityMap"), this.ParentExoPod.GetEffectiveMaxHealth().ToString("#,##0") ), BitmapFontType.MirForParagraphs, mediumTextSize );

            // One row per weapon system giving name, attack power, range and max ammo. Null
            // entries and non-weapons are skipped.
            for ( int i = 0; i < this.ParentExoPod.Systems.Count; i++ )
            {
                EntitySystem System = this.ParentExoPod.Systems[i];
                if ( System == null || !System.TypeData.GetIsWeapon() )
                    continue;
                AIMutableSystemData SystemMutable = System.GetMutable( false );
                AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("UnitStatsRow1ForExoPodOnCityMap_Weapon"), System.TypeData.Name, SystemMutable.GetEffectiveAttackPower(), SystemMutable.GetEffectiveAttackRange(), SystemMutable.GetEffectiveMaxAmmo() ), BitmapFontType.MirForParagraphs, mediumTextSize );
            }

            string description = this.ParentExoPod.ChassisTypeData.Description;
            if ( description != "" )
                AddAutosizedMultiLineLabel( description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
        }
        else if ( this.ParentAbilityType != AbilityType.None )
        {
            // Ability text depends on the local exo. Without one, no labels are added and the
            // window is still placed.
            GameEntity LocalExo = World.Instance.GetLocalExoEntity();
            if ( LocalExo != null )
            {
                AbilityTypeData AbilityData = AbilityTypeData.Lookup[(int)this.ParentAbilityType];
                AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + AbilityData.Name, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );

                string extendedDescription = "";
                // For the mine ability, power comes from the NewlyPlacedMine tile type, called
                // with 1.0 plus the exo's spawned-unit strength boost (1.25 for a boost of 0.25).
                // The suffix is added only if the result is above 0.
                if ( AbilityData.Type == AbilityType.DeployMine )
                {
                    int Power = WorldMapTileTypeData.Lookup[(int)WorldMapTileType.NewlyPlacedMine].GetEffectiveAttackPower( 1.0f + LocalExo.GetMutable( false ).GetEffectiveSpawnedUnitStrengthBoost() );
                    if ( Power > 0 )
                        extendedDescription = "\n\n" + String.Format( Language.Current.GetValue("MineDescriptionSuffix"), Power );
                }

                AddAutosizedMultiLineLabel( AbilityData.Description + extendedDescription, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
            }
        }
        else if ( this.ParentEdgeCaseType != SpecialtyTooltipEdgeCaseType.None )
        {
            // Edge-case buttons map to fixed headers and texts. Values not listed in the switch
            // add no labels.
            switch ( this.ParentEdgeCaseType )
            {
                case SpecialtyTooltipEdgeCaseType.CommanderButton:
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + World.Instance.CommanderData.Name, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    AddAutosizedMultiLineLabel( World.Instance.CommanderData.Description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                break;
                case SpecialtyTooltipEdgeCaseType.EnemyForcesButton:
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + Language.Current.GetValue("RobotCommandTooltip_Header"), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    AddAutosizedMultiLineLabel( Language.Current.GetValue("RobotCommandTooltip"), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                break;
                case SpecialtyTooltipEdgeCaseType.HQButton:
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + Language.Current.GetValue("HQHealthMechanicTooltip_Header"), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    // The HQ text receives current HQ health and the difficulty's max HQ health as
                    // {0} and {1}.
                    AddAutosizedMultiLineLabel( String.Format(Language.Current.GetValue("HQHealthMechanicTooltip"), World.Instance.HQHealth, World.Instance.Difficulty.MaxHQHealth), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                break;
                case SpecialtyTooltipEdgeCaseType.MissionButton:
                    // The mission button describes the city node that the current mission came
                    // from. If no node matches the ID, no labels are added.
                    CityMapNode NewCity = World.Instance.FindCityMapNodeByID( World.Instance.MissionFromCityMapNodeID );
                    if ( NewCity != null )
                    {
                        AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + NewCity.TypeData.Name, BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                        AddAutosizedMultiLineLabel( NewCity.TypeData.Description, BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                    }
                break;
                case SpecialtyTooltipEdgeCaseType.StoreButton:
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + Language.Current.GetValue("PartShop"), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    AddAutosizedMultiLineLabel( Language.Current.GetValue("PartShopTooltip"), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                break;
                case SpecialtyTooltipEdgeCaseType.WaitButton:
                    AddLabel( MAIN_WIDTH, 20, "[#ffcd21]" + Language.Current.GetValue("EndTurn_TooltipHeader"), BitmapFontType.SpaceExplorerBlackOutline, largerTextSize );
                    AddAutosizedMultiLineLabel( Language.Current.GetValue("EndTurn_Tooltip"), BitmapFontType.MirForParagraphs, mediumTextSize, MAIN_WIDTH );
                break;
            }
        }


        // Sizing runs after all labels are added and before placement, because DoWindowPlacement
        // clamps using the window's width and height.
        this.SetFromControls();
        this.DoWindowPlacement();

    }

    /// <summary>
    /// Appends one module stat to tempBuffer. The total comes from the unit-scope stat, and the
    /// caller supplies the current value.
    /// </summary>
    private void Helper_AddExoTooltipStat( float smallTextSize, AIMutableGameEntityData mutable, ZenmevelCharacterBuffer tempBuffer,
                                           ModuleEffectType stat, string LocaKey, int CurrentValue )
    {
        // Stats at 0 or below add nothing, so modules the unit lacks stay off the row.
        int value = mutable.GetUnitScopeStatInt(stat);
        if (value > 0)
        {
            // Two spaces separate stats that share a row.
            if (tempBuffer.GetLength() > 0)
                tempBuffer.Add("  ");
            // The format receives the total as {0} and the current value as {1}. Example: total
            // 1500 and current 300 become "1,500" and "300".
            tempBuffer.Add( String.Format( Language.Current.GetValue(LocaKey), value.ToString( "#,##0" ), CurrentValue.ToString( "#,##0" ) ) );
        }
    }

    /// <summary>
    /// Places the tooltip. A button anchor wins over a label anchor, and with neither set the
    /// window goes above the city bottom bar or to the bottom-left fallback.
    /// </summary>
    public void DoWindowPlacement()
    {
        if ( ButtonToAlignTo != null )
        {
            switch ( this.ButtonAnchorType )
            {
                // 6 + 6 leaves a 12 pixel gap between the anchor edge and the tooltip.
                case AnchorLocation.Down:
                    this.SetX( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.x ) );
                    this.SetY( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6 + 6 ) );
                    break;
                case AnchorLocation.Right:
                    this.SetX( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6 + 6 ) );
                    this.SetY( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.y ) );
                    break;
                case AnchorLocation.DownRight:
                    this.SetX( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.xMax + 6 + 6 ) );
                    this.SetY( Mathf.RoundToInt( ButtonToAlignTo.lastAdjustedScreenBounds.yMax + 6 + 6 ) );
                    break;
                case AnchorLocation.Up:
                // Up and any other anchor values leave the position unchanged, but the screen
                // clamps below still apply.
                default:
                    //nothing yet
                    break;
            }
            // Pulls the window back inside the right and bottom edges with a 6 pixel margin.
            // Example: screen width 1920, window width 760 and right edge 2000 give SetX(1920 -
            // 760 - 6) = 1154.
            if ( this.windowBoxBounds.xMax > Game.Instance.ActualWidth )
                this.SetX( Game.Instance.ActualWidth - Mathf.RoundToInt( this.windowBoxBounds.width ) - 6 );
            if ( this.windowBoxBounds.yMax > Game.Instance.ActualHeight )
                this.SetY( Game.Instance.ActualHeight - Mathf.RoundToInt( this.windowBoxBounds.height ) - 6 );
        }
        else if ( LabelToAlignTo != null )
        {
            // Same anchoring rules as the button case, using the label's last adjusted screen
            // bounds.
            switch ( this.ButtonAnchorType )
            {
                case AnchorLocation.Down:
                    this.SetX( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.x ) );
                    this.SetY( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6 + 6 ) );
                    break;
                case AnchorLocation.Right:
                    this.SetX( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6 + 6 ) );
                    this.SetY( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.y ) );
                    break;
                case AnchorLocation.DownRight:
                    this.SetX( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.xMax + 6 + 6 ) );
                    this.SetY( Mathf.RoundToInt( LabelToAlignTo.lastAdjustedScreenBounds.yMax + 6 + 6 ) );
                    break;
                case AnchorLocation.Up:
                default:
                    //nothing yet
                    break;
            }
            // Same right and bottom clamping as for buttons.
            if ( this.windowBoxBounds.xMax > Game.Instance.ActualWidth )
                this.SetX( Game.Instance.ActualWidth - Mathf.RoundToInt( this.windowBoxBounds.width ) - 6 );
            if ( this.windowBoxBounds.yMax > Game.Instance.ActualHeight )
                this.SetY( Game.Instance.ActualHeight - Mathf.RoundToInt( this.windowBoxBounds.height ) - 6 );
        }
        else
        {
            // With the city bottom bar showing, the tooltip lines up with the bar's left edge and
            // sits 20 pixels above it. A bar at y 900 and a tooltip 200 tall give y = 680.
            if ( CityBottomBarWindow.Instance.ShouldBeDrawnNextGUIFrame )
            {
                this.SetX( Mathf.RoundToInt( CityBottomBarWindow.Instance.Bounds.x ) );
                this.SetY( Mathf.RoundToInt( CityBottomBarWindow.Instance.Bounds.y - this.Bounds.height - 20 ) );
            }
            else
            {
                // Otherwise the window goes 10 pixels right of the mission sidebar's right edge,
                // with a 10 pixel second offset passed to CenterBottomLeftWindow.
                this.CenterBottomLeftWindow( Mathf.RoundToInt(10) + Mathf.RoundToInt( MissionSidebarWindow.Instance.Bounds.xMax ), Mathf.RoundToInt(10) );
                return;
            }
        }
    }

    /// <summary>
    /// Adds one stats row. A live entity (Mutable set) uses current values and an ally or enemy
    /// format; a type alone uses type-level values.
    /// </summary>
    public void AddGameEntityStats( GameEntityTypeData TypeData, AIMutableGameEntityData Mutable, GameEntity ActualEntity, FactionOwnership OwnershipOfPlacer )
    {
        if ( Mutable != null )
        {
            // Player-squad units and types without AI use the ally format. Everything else uses
            // the enemy format, which adds the type's virus cost as a seventh argument {6}.
            if ( Mutable.FactionOwnership  == FactionOwnership.PlayerSquad ||
                 TypeData.DoesNotHaveAI )
                AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("UnitStatsRow1ForUnitAlly"),
                                                             Mutable.CalculateCurrentHealth().ToString("#,##0"),
                                                             Mutable.CalculateMaxHealth().ToString("#,##0"),
                                                             Mutable.GetAttackPowerOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetRangeOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetCurrentAmmoOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetMaxAmmoOnBiggestGunICouldFireForTooltipsOnly () ),
                    BitmapFontType.MirForParagraphs, 14 );
            else
                AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("UnitStatsRow1ForUnitEnemy"),
                                                             Mutable.CalculateCurrentHealth().ToString("#,##0"),
                                                             Mutable.CalculateMaxHealth().ToString("#,##0"),
                                                             Mutable.GetAttackPowerOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetRangeOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetCurrentAmmoOnBiggestGunICouldFireForTooltipsOnly(),
                                                             Mutable.GetMaxAmmoOnBiggestGunICouldFireForTooltipsOnly(),
                                                             TypeData.CalculateVirusCost() ),
                    BitmapFontType.MirForParagraphs, 14 );
        }
        else
        {
            // Type-only row: max health adjusted for lineage level, the biggest gun's power, range
            // and max ammo, and virus cost as {0} to {4}.
            AddAutosizedOneLineLabel( 20, String.Format( Language.Current.GetValue("UnitStatsRow1ForType"), TypeData.GetMaxHealthAdjustedForLineageLevel().ToString("#,##0"), TypeData.GetAttackPowerOnBiggestGunICanFireForTooltipsOnly(), TypeData.GetRangeOnBiggestGunICanFireForTooltipsOnly(), TypeData.GetMaxAmmoOnBiggestGunICanFireForTooltipsOnly(), TypeData.CalculateVirusCost() ), BitmapFontType.MirForParagraphs, 14 );
        }
    }

    /// <summary>
    /// Places the window again before every render so it follows its anchor's latest bounds, and
    /// always returns true.
    /// </summary>
    override protected bool SubclassPreRender()
    {
        DoWindowPlacement();
        return true;
    }

    /// <summary>
    /// An update with no ShowDataFor request since the last one resets WaitTime and every subject.
    /// Otherwise WaitTime counts down. Clearing WantsToDraw afterwards means each update needs a
    /// fresh request.
    /// </summary>
    public override void SubclassUpdateNonSim( bool ShouldBeDrawnNextGUIFrame )
    {
        if ( !WantsToDraw )
        {
            WaitTime = 0f;
            SubclassReinitializeForNewGame();
        }
        else
        {
            WaitTime -= Game.Instance.GameDeltaTime;
        }
        WantsToDraw = false;
    }

    /// <summary>
    /// Lowering the draw flag after each render means the tooltip disappears unless ShowDataFor
    /// raises it again before the next GUI frame.
    /// </summary>
    override protected void SubclassPostRender()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }
}
