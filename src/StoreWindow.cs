using System.Collections.Generic;

/// <summary>
/// The parts store of the city map: the parts for sale (the store's stock, then what was sold to it
/// and can be bought back) and the player's own parts (unequipped, then archived). A left click buys
/// or sells; with the LayawayModifier key held, a click on the store's stock puts the part on layaway
/// or takes it off. Every change goes through the store abilities (Ability.cs), which call
/// HandleNotificationOfChangeFromAbilityProcessing.
/// </summary>
public class StoreWindow : AbstractZenmevelWindow
{
    const int FLOW_BUTTONS_WIDTH = 480;
    const int FLOW_BUTTONS_HEIGHT = 470;

    public static StoreWindow Instance = new StoreWindow();
    private static readonly ZenmevelCharacterDoubleBuffer moduleMouseoverBuffer = new ZenmevelCharacterDoubleBuffer();

    private ZenmevelLabel creditsLabel = null;
    private ZenmevelFlowButtons forSaleFlowButtons = null;
    private ZenmevelFlowButtons ownedFlowButtons = null;

    private StoreWindow()
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        CanBeAutoClosed = false;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        SuppressAutoSnappingToScreen = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
        ShouldBeDrawnNextGUIFrame = false;
    }

    protected override void SubclassInit()
    {
        BeginRow();
        CancelControl = AddButton( 110, 26, Language.Current.GetValue( "ReturnToCityMap" ), delegate( bool RightClick ) {
            ShouldBeDrawnNextGUIFrame = false;
        } );
        AddButton( 110, 26, Language.Current.GetValue( "ReturnToCustomization" ), delegate( bool RightClick ) {
            ShouldBeDrawnNextGUIFrame = false;
            ExoCustomizationWindow.Instance.ReShow();
        } );
        // The button of the page being shown, as in the customization window.
        ZenmevelButton storeButton = AddButton( 110, 26, Language.Current.GetValue( "SwitchToStore" ), null );
        storeButton.UnselectedStyle = storeButton.SelectedStyle = Game.defButtonHighlighted;
        creditsLabel = AddLabel( 300, 26, "" );
        EndRow();

        BeginRow();
        BeginVerticalGroupWithinRow();
        AddLabel( FLOW_BUTTONS_WIDTH, 20, Language.Current.GetValue( "StoreForSale" ) );
        forSaleFlowButtons = AddFlowButtons( FLOW_BUTTONS_WIDTH, FLOW_BUTTONS_HEIGHT, 74, 74, null,
            delegate( TextLine line, bool IsDoubleClick, bool IsRightClick ) {
                SystemModule module = (SystemModule)line.Tag;
                if ( IsRightClick )
                    return;
                if ( Game.Instance.ActiveKeyBinds[(int)KeyBind.LayawayModifier] == InputSource.None )
                    QueueStoreAbility( AbilityType.BuyItem, module );
                // Only the store's own stock can be held back on layaway, not what was sold to it.
                else if ( World.Instance.BuyableParts.Contains( module ) )
                    QueueStoreAbility( module.IsOnLayaway ? AbilityType.RemoveItemFromLayaway : AbilityType.PutItemInLayaway, module );
            },
            delegate( TextLine line ) {
                ModuleMouseover( (SystemModule)line.Tag, false );
            } );
        EndVerticalGroupWithinRow();
        BeginVerticalGroupWithinRow();
        AddLabel( FLOW_BUTTONS_WIDTH, 20, Language.Current.GetValue( "StoreYourParts" ) );
        ownedFlowButtons = AddFlowButtons( FLOW_BUTTONS_WIDTH, FLOW_BUTTONS_HEIGHT, 74, 74, null,
            delegate( TextLine line, bool IsDoubleClick, bool IsRightClick ) {
                if ( !IsRightClick )
                    QueueStoreAbility( AbilityType.SellItem, (SystemModule)line.Tag );
            },
            delegate( TextLine line ) {
                ModuleMouseover( (SystemModule)line.Tag, true );
            } );
        EndVerticalGroupWithinRow();
        EndRow();

        // The price goes in the gap under each tile.
        forSaleFlowButtons.SpacingBetweenRowsY = ownedFlowButtons.SpacingBetweenRowsY = 20;
        forSaleFlowButtons.TextOffsetY = ownedFlowButtons.TextOffsetY = 2;
        SetFromControls();
    }

    public void Show()
    {
        if ( !HasInitialized ) Init();
        ReinitializeLists();
        ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// An ability changed the parts or credits the store shows.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        ReinitializeLists();
    }

    protected override bool SubclassPreRender()
    {
        creditsLabel.SetText( string.Format( Language.Current.GetValue( "StoreCredits" ), World.Instance.Credits ), BitmapFontType.SpaceExplorerBlackOutline, 15 );
        // Game.Draw.cs places the side art against this window's bounds.
        CenterWindow();
        return base.SubclassPreRender();
    }


    private static void QueueStoreAbility( AbilityType Type, SystemModule Module )
    {
        QueuedAbilityUse use = QueuedAbilityUse.Create( Type );
        use.IntMagnitude = Module.PrimaryKeyID;
        Game.Instance.QueueAbilityUse( use );
    }

    private static void ModuleMouseover( SystemModule Module, bool IsSelling )
    {
        Module.WriteStatsToBuffer( moduleMouseoverBuffer, true, IsSelling, true, ColorMath.WhiteString, ColorMath.GrayString, EntitySystemCategory.None );
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( moduleMouseoverBuffer.GetStringAndResetForNextUpdate(), BitmapFontType.MirForParagraphs, 13f, TooltipLinePriorityType.Normal, TooltipAnchoringType.None );
    }

    private void ReinitializeLists()
    {
        List<TextLine> lines = new List<TextLine>();
        AddLines( lines, World.Instance.BuyableParts, false );
        AddLines( lines, World.Instance.BuybackableParts, false );
        forSaleFlowButtons.SetItems( lines );
        lines.Clear();
        AddLines( lines, World.Instance.InventoryParts, true );
        AddLines( lines, World.Instance.ArchivedParts, true );
        ownedFlowButtons.SetItems( lines );
    }

    /// <summary>
    /// One tile per part, titled with its price: a price the credits do not cover is red, and a part
    /// on layaway says so.
    /// </summary>
    private static void AddLines( List<TextLine> Lines, List<SystemModule> Parts, bool IsSelling )
    {
        for ( int i = 0; i < Parts.Count; i++ )
        {
            SystemModule module = Parts[i];
            int price = module.CalculateCurrencyCost( IsSelling );
            string title = ( !IsSelling && price > World.Instance.Credits ? ColorMath.LightRedString : ColorMath.WhiteString ) + price;
            if ( module.IsOnLayaway )
                title += " " + Language.Current.GetValue( "OnLayaway" );
            TextLine line = new TextLine( module.TypeData.Icon, title, BitmapFontType.SpaceExplorerBlackOutline, 13f, ColorMath.White, 500, module );
            line.AddBackgroundBoxTypes( module.RarityData.defNormal, module.RarityData.defHighlighted );
            Lines.Add( line );
        }
    }
}
