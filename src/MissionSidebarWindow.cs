/// <summary>
/// The mission's side bar of abilities and weapons; a HUD window. The game reads and clears what was
/// hovered there since its last look.
///
/// From the top: the mission, the selected exo's weapons (UseSystem1 to 5) each with its stat lines,
/// wait and whistle, the second-bar abilities, one button per exo pod and the customization screen.
/// It also shows the tooltip of the unit or tile hovered on the map every frame.
/// </summary>
public class MissionSidebarWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Full-width controls use WIDTH; half-width ones use WIDTH / 2 - 2, so two fit in a row.
    /// </summary>
    const int WIDTH = 200;
    /// <summary>
    /// Laid out two per row, giving three rows; each index is passed to
    /// GetSecondBarAbilityTypeByIndex.
    /// </summary>
    const int SECOND_BAR_ABILITY_COUNT = 6;
    /// <summary>
    /// Laid out two per row; pods after the fourth get no button.
    /// </summary>
    const int EXO_BUTTON_COUNT = 4;
    /// <summary>
    /// The stat lines under each weapon, in the order EntitySystem.WriteStatsToLabelArray draws
    /// them; a splash of 0 draws no line.
    /// </summary>
    private static readonly ModuleEffectType[] WEAPON_STATS = { ModuleEffectType.IncreaseAttackPower, ModuleEffectType.IncreaseAttackRange,
                                                                ModuleEffectType.IncreaseAreaOfEffect, ModuleEffectType.IncreaseAmmoCapacity };

    /// <summary>
    /// The only instance, since the constructor is private.
    /// </summary>
    public static MissionSidebarWindow Instance = new MissionSidebarWindow();

    private MissionSidebarWindow()
    {
        // A fixed HUD palette: it cannot be dragged and is never closed automatically.
        this.DrawLayer = DrawLayer.GUI_SubMainWindows;
        this.IsPaletteStyleWindow = true;
        this.AllowsDragging = false;
        this.CanBeAutoClosed = false;
    }

    /// <summary>
    /// AbilityType.None means nothing has been hovered; the whistle and second-bar mouseover
    /// delegates set it.
    /// </summary>
    public AbilityType HadAbilityMouseoverSinceLastCheck = AbilityType.None;
    /// <summary>
    /// RingMenuItemType.Length serves as "nothing hovered", because it lies past every real item.
    /// </summary>
    public RingMenuItemType HadWeaponIndexMouseoverSinceLastCheck = RingMenuItemType.Length;

    private ZenmevelButton missionButton = null;
    /// <summary>
    /// This array and the next are indexed by the RingMenuItemType value up to WaitOneTurn; only
    /// UseSystem1 up to WaitOneTurn are ever filled.
    /// </summary>
    private readonly ZenmevelButton[] weaponButtons = new ZenmevelButton[(int)RingMenuItemType.WaitOneTurn];
    private readonly ZenmevelDoubleBufferedLabel[][] weaponStatLabels = new ZenmevelDoubleBufferedLabel[(int)RingMenuItemType.WaitOneTurn][];
    private ZenmevelButton waitButton = null;
    private ZenmevelButton whistleButton = null;
    private readonly ZenmevelButton[] abilityButtons = new ZenmevelButton[SECOND_BAR_ABILITY_COUNT];
    private readonly ZenmevelButton[] exoButtons = new ZenmevelButton[EXO_BUTTON_COUNT];

    protected override void SubclassInit()
    {
        missionButton = AddButton( WIDTH, 26, "", null );
        missionButton.SetMouseoverDelegate( delegate() {
            SpecialtyTooltip.Instance.ShowDataFor( SpecialtyTooltipEdgeCaseType.MissionButton, missionButton, AnchorLocation.Right, false );
        } );

        for ( RingMenuItemType item = RingMenuItemType.UseSystem1; item < RingMenuItemType.WaitOneTurn; item++ )
        {
            // Each closure needs its own copy: the for variable is shared across iterations, and
            // without the copy every delegate would see WaitOneTurn.
            RingMenuItemType itemForDelegate = item;
            ZenmevelButton button = weaponButtons[(int)item] = AddButton( WIDTH, 26, "", delegate( bool RightClick ) {
                // Chooses the weapon as its key bind does; using it is a separate order.
                GameEntity exo = World.Instance.GetLocalExoEntity();
                // An item that does not apply to the current exo leaves its choice unchanged.
                if ( exo != null && itemForDelegate.GetIsApplicableTo( exo, false ) )
                    exo.LastRingMenuItemType = itemForDelegate;
            } );
            button.SetMouseoverDelegate( delegate() {
                // Recorded before the tooltip is asked for, even when there is no local exo.
                HadWeaponIndexMouseoverSinceLastCheck = itemForDelegate;
                SpecialtyTooltip.Instance.ShowDataFor( World.Instance.GetLocalExoEntity(), itemForDelegate, button, AnchorLocation.Right, false );
            } );

            // Two columns of two stat lines under the button.
            ZenmevelDoubleBufferedLabel[] labels = weaponStatLabels[(int)item] = new ZenmevelDoubleBufferedLabel[WEAPON_STATS.Length];
            // For i = 0..3, the group opened at 0 closes at 1 and the group opened at 2 closes at
            // 3; an odd count would close its last group alone.
            BeginRow();
            for ( int i = 0; i < labels.Length; i++ )
            {
                if ( i % 2 == 0 )
                    BeginVerticalGroupWithinRow();
                // Half-width labels, so two groups sit side by side under the button.
                labels[i] = AddControl( new ZenmevelDoubleBufferedLabel(), WIDTH / 2 - 2, 16 );
                if ( i % 2 == 1 || i == labels.Length - 1 )
                    EndVerticalGroupWithinRow();
            }
            EndRow();
        }

        BeginRow();
        // Wait and whistle share one row and both call straight into Game's local helpers.
        waitButton = AddButton( WIDTH / 2 - 2, 26, Language.Current.GetValue( "RingMenuItem_WaitOneTurn" ), delegate( bool RightClick ) {
            Game.Helper_DoActualLocalWaitLogic();
        } );
        waitButton.SetMouseoverDelegate( delegate() {
            SpecialtyTooltip.Instance.ShowDataFor( SpecialtyTooltipEdgeCaseType.WaitButton, waitButton, AnchorLocation.Right, false );
        } );
        whistleButton = AddButton( WIDTH / 2 - 2, 26, AbilityTypeData.Lookup[(int)AbilityType.Whistle].Name, delegate( bool RightClick ) {
            Game.Helper_DoActualLocalWhistleLogic();
        } );
        whistleButton.SetMouseoverDelegate( delegate() {
            HadAbilityMouseoverSinceLastCheck = AbilityType.Whistle;
            SpecialtyTooltip.Instance.ShowDataFor( AbilityType.Whistle, whistleButton, AnchorLocation.Right, false );
        } );
        EndRow();

        for ( int i = 0; i < SECOND_BAR_ABILITY_COUNT; i++ )
        {
            if ( i % 2 == 0 )
                BeginRow();
            // A per-iteration copy for the closures, as with the weapon items.
            int indexForDelegate = i;
            ZenmevelButton button = abilityButtons[i] = AddButton( WIDTH / 2 - 2, 26, "", delegate( bool RightClick ) {
                GameEntity exo = World.Instance.GetLocalExoEntity();
                if ( exo != null )
                    Game.Helper_DoActualLocalSecondBarAbilityLogic( exo.GetSecondBarAbilityTypeByIndex( indexForDelegate ) );
            } );
            button.SetMouseoverDelegate( delegate() {
                GameEntity exo = World.Instance.GetLocalExoEntity();
                if ( exo == null )
                    return;
                // The hovered ability is read when the mouse is over the button, so it follows the
                // exo that is selected at that moment.
                HadAbilityMouseoverSinceLastCheck = exo.GetSecondBarAbilityTypeByIndex( indexForDelegate );
                SpecialtyTooltip.Instance.ShowDataFor( HadAbilityMouseoverSinceLastCheck, button, AnchorLocation.Right, false );
            } );
            if ( i % 2 == 1 )
                EndRow();
        }

        for ( int i = 0; i < EXO_BUTTON_COUNT; i++ )
        {
            if ( i % 2 == 0 )
                BeginRow();
            int indexForDelegate = i;
            ZenmevelButton button = exoButtons[i] = AddButton( WIDTH / 2 - 2, 26, "", delegate( bool RightClick ) {
                // AllExoPods is indexed without a bounds check; SubclassPreRender hides any button
                // whose index is past the pod count.
                Game.Helper_DoSwitchToExo( World.Instance.AllExoPods[indexForDelegate] );
            } );
            button.SetMouseoverDelegate( delegate() {
                SpecialtyTooltip.Instance.ShowDataFor( World.Instance.AllExoPods[indexForDelegate], button, AnchorLocation.Right, false );
            } );
            if ( i % 2 == 1 )
                EndRow();
        }

        AddButton( WIDTH, 26, Language.Current.GetValue( "CustomizeExos" ), delegate( bool RightClick ) {
            GameEntity exo = World.Instance.GetLocalExoEntity();
            // Gives -1 when there is no exo or its pod is not found, and the window then opens on
            // pod 0.
            int podIndex = exo == null ? -1 : World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID( exo.ExoPodID );
            ExoCustomizationWindow.Instance.Show( podIndex < 0 ? 0 : podIndex );
        } );

        // Sizes the window from the controls added above, then pins it to (0, 40).
        SetFromControls();
        SetX( 0 );
        SetY( 40 );
    }

    public override void PerformPreGUILogic()
    {
        // Checked every frame, so the bar hides whenever the HUD is hidden or no mission runs.
        this.ShouldBeDrawnNextGUIFrame = CityBottomBarWindow.GetShouldHUDBeShown() && World.Instance.GetIsInMission();
    }

    /// <summary>
    /// Asks for the tooltip of the unit or tile hovered on the map (before the tooltip is prepared,
    /// so that it is drawn in this same frame), and fits the buttons to the selected exo: its weapons
    /// and abilities, which of them is chosen or spent, and which pod is on the map.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // Map hover takes priority: the entity on the tile first, the tile only when no entity is
        // hovered.
        if ( CityBottomBarWindow.GetIsMouseOverMap() )
        {
            if ( WorldMapTile.EntityBeingHoveredOver != null )
                SpecialtyTooltip.Instance.ShowDataFor( WorldMapTile.EntityBeingHoveredOver, false );
            else if ( WorldMapTile.TileBeingHoveredOver != null )
                SpecialtyTooltip.Instance.ShowDataFor( WorldMapTile.TileBeingHoveredOver, false );
        }
        CityMapNode node = World.Instance.FindCityMapNodeByID( World.Instance.MissionFromCityMapNodeID );
        // Shows the node's type name, or an empty label when the node is not found.
        missionButton.SetText( node == null ? "" : node.TypeData.Name );

        GameEntity exo = World.Instance.GetLocalExoEntity();
        for ( RingMenuItemType item = RingMenuItemType.UseSystem1; item < RingMenuItemType.WaitOneTurn; item++ )
        {
            ZenmevelButton button = weaponButtons[(int)item];
            EntitySystem system = item.GetSystemFrom( exo, false );
            // A slot with no system hides its button together with its four stat labels.
            button.IsVisible = system != null;
            for ( int i = 0; i < WEAPON_STATS.Length; i++ )
                weaponStatLabels[(int)item][i].IsVisible = button.IsVisible;
            if ( system == null )
                continue;
            button.SetText( system.TypeData.Name );
            // The weapon chosen by click or key bind is highlighted.
            button.UnselectedStyle = exo.LastRingMenuItemType == item ? Game.defButtonHighlighted : Game.defButton;
            system.WriteStatsToLabelArray( weaponStatLabels[(int)item], 0, null, -1, WEAPON_STATS );
        }
        // Wait and whistle show only while a local exo exists.
        waitButton.IsVisible = whistleButton.IsVisible = exo != null;

        for ( int i = 0; i < SECOND_BAR_ABILITY_COUNT; i++ )
        {
            ZenmevelButton button = abilityButtons[i];
            // Without an exo every ability reads None, which hides all six buttons.
            AbilityType ability = exo == null ? AbilityType.None : exo.GetSecondBarAbilityTypeByIndex( i );
            button.IsVisible = ability != AbilityType.None;
            if ( !button.IsVisible )
                continue;
            // The ability's name, followed by the exo's own text for that button.
            button.SetText( AbilityTypeData.Lookup[(int)ability].Name + " " + exo.GetAbilityButtonText( ability ) );
            RingMenuItemStatus status = exo.GetMenuItemStatusOfAbility( ability );
            button.IsEnabled = status != RingMenuItemStatus.Disabled;
            // Selected shows highlighted, Disabled shows dark and cannot be clicked, and any other
            // status uses the default style.
            button.UnselectedStyle = status == RingMenuItemStatus.Selected ? Game.defButtonHighlighted : status == RingMenuItemStatus.Disabled ? Game.defButtonDark : Game.defButton;
        }

        for ( int i = 0; i < EXO_BUTTON_COUNT; i++ )
        {
            ZenmevelButton button = exoButtons[i];
            // Slots past the pod count show no button.
            ExoPod pod = i < World.Instance.AllExoPods.Count ? World.Instance.AllExoPods[i] : null;
            button.IsVisible = pod != null;
            if ( pod == null )
                continue;
            button.SetText( pod.Name );
            // The conduct that forbids manual switching holds here as for the switching keys.
            button.IsEnabled = !pod.IsPermanentlyDead && !World.Instance.EnabledConducts.Contains( ConductType.CannotManuallySwitchExos );
            // The pod whose PrimaryKeyID matches the exo's ExoPodID is shown as in use.
            button.UnselectedStyle = exo != null && exo.ExoPodID == pod.PrimaryKeyID ? Game.defButtonExoInUse : Game.defButton;
        }
        return base.SubclassPreRender();
    }
}
