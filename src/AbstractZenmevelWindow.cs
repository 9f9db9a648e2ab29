using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every window. A window is a singleton that registers itself with ZenmevelGUIManager when
/// constructed and sets only flags there; its controls are built in SubclassInit, which runs once,
/// the first time the window is shown (or Init is called). ShouldBeDrawnNextGUIFrame shows and
/// hides it; each time it goes from hidden to shown the manager runs PreShow.
///
/// Bounds is the content rect on screen, which childBounds are relative to; windowBoxBounds is the
/// drawn box around it, with a frame and a title bar when ToolbarText is set. SetX/SetY and the
/// centring place the box, SetWidth/SetHeight size the content.
/// </summary>
public abstract class AbstractZenmevelWindow
{
    private const int FRAME_PADDING = 10;
    private const int TITLE_BAR_HEIGHT = 24;
    private const int LAYOUT_SPACING = 4;

    public bool ShouldBeDrawnNextGUIFrame = false;
    public bool HasInitialized = false;
    /// <summary>
    /// Whether the manager saw the window shown at its last GUI frame, for the hidden-to-shown edge.
    /// </summary>
    internal bool WasShownAtLastRender = false;
    internal bool WasDrawnAtLastRender = false;
    public bool IsPaletteStyleWindow = false;
    public bool AllowsDragging = true;
    /// <summary>
    /// False exempts the window from ZenmevelGUIManager.HideAllWindows.
    /// </summary>
    public bool CanBeAutoClosed = true;
    /// <summary>
    /// Draws the default panel under the window's own background.
    /// </summary>
    public bool ShouldDrawUnderlyingBox = false;
    public bool IsWindowBackgroundDrawn = true;
    /// <summary>
    /// Unless set, the box is pulled back inside the screen before each draw.
    /// </summary>
    public bool SuppressAutoSnappingToScreen = false;
    /// <summary>
    /// Modal: while shown, windows below it get no mouse input and the game is blocked.
    /// </summary>
    public bool IsPopupAndShouldPreventOtherInput = false;
    /// <summary>
    /// While shown, windows on lower draw layers are not drawn (they stay shown).
    /// </summary>
    public bool IsInterruptWindow = false;
    /// <summary>
    /// The window takes the keyboard while shown, even without a navigation map.
    /// </summary>
    public bool AllowsKeyboardNavigation = false;
    /// <summary>
    /// Both false make the window click-through: the mouse goes to whatever is under it.
    /// </summary>
    public bool ShouldConsumeMouseClicksWithinThemBeforeGameDoes = true;
    public bool CanReceiveMouseInput = true;
    public DrawLayer DrawLayer = DrawLayer.GUI_MainWindowsUnsorted;
    public Sprite9PartMeshDefinition OverrideBackgroundStyle = null;
    public string ToolbarText = "";
    public BitmapFontType ToolbarTextFont = BitmapFontType.SpaceExplorerBlackOutline;
    public float ToolbarTextCharacterSize = 16f;
    /// <summary>
    /// The alpha the window is drawn with; it rises by FadeInSpeed per second up to 1. With a
    /// FadeInSpeed above 0, each showing starts from 0.
    /// </summary>
    public float FadeInAmount = 1f;
    public float FadeInSpeed = 0f;
    /// <summary>
    /// Runs on a mouse-up inside the window, after the click of the control under the mouse.
    /// </summary>
    public ZenmevelButtonClickDelegate MouseUpInsideThisWindowDelegate = null;
    public WindowKeyNavigationMap KeyboardNavigationMap = null;
    /// <summary>
    /// The control the cancel bind clicks (the window's Cancel, Back or Close button), unless
    /// CustomHandleKeyboard takes the bind.
    /// </summary>
    protected AbstractZenmevelControl CancelControl = null;
    public Rect Bounds = new Rect( FRAME_PADDING, FRAME_PADDING, 0, 0 );
    /// <summary>
    /// With it off, the Add* factories leave every control at 0,0 for the window to place.
    /// </summary>
    protected bool autoLayoutEnabled = true;
    protected readonly List<AbstractZenmevelControl> Controls = new List<AbstractZenmevelControl>();
    private float layoutY, rowX, rowY, rowHeight, groupX, groupY, groupWidth;
    private bool isInRow, isInGroup;

    protected AbstractZenmevelWindow()
    {
        ZenmevelGUIManager.Instance.AllWindows.Add( this );
    }

    #region Life cycle
    public void Init()
    {
        if ( this.HasInitialized )
            return;
        this.HasInitialized = true;
        this.SubclassInit();
    }

    /// <summary>
    /// Runs each time the window goes from hidden to shown; a window may call it itself as well.
    /// </summary>
    public void PreShow()
    {
        this.Init();
        if ( this.FadeInSpeed > 0f )
            this.FadeInAmount = 0f;
        this.SubclassPreShow();
    }

    public void ReinitializeForNewGame()
    {
        this.SubclassReinitializeForNewGame();
    }

    /// <summary>
    /// Brings the window to the keyboard: it takes key input while shown, unless a window on a higher
    /// draw layer does.
    /// </summary>
    public void SetFocus()
    {
        ZenmevelGUIManager.Instance.FocusedWindow = this;
    }

    protected virtual void SubclassInit()
    {
    }

    protected virtual void SubclassReinitializeForNewGame()
    {
    }

    protected virtual void SubclassPreShow()
    {
    }

    /// <summary>
    /// Runs before each draw; false skips this frame's draw while the window stays shown.
    /// </summary>
    protected virtual bool SubclassPreRender()
    {
        return true;
    }

    /// <summary>
    /// Runs after the controls are drawn.
    /// </summary>
    protected virtual void SubclassCustomRender( UnityRenderer R )
    {
    }

    protected virtual void SubclassPostRender()
    {
    }

    /// <summary>
    /// Runs for every window, shown or not, at the start of each GUI frame.
    /// </summary>
    public virtual void PerformPreGUILogic()
    {
    }

    /// <summary>
    /// Runs for every window, shown or not, on each non-sim update.
    /// </summary>
    public virtual void SubclassUpdateNonSim( bool ShouldBeDrawnNextGUIFrame )
    {
    }

    protected virtual bool CustomHandleKeyboard( KeyBind Bind )
    {
        return false;
    }
    #endregion

    #region Keyboard
    /// <summary>
    /// Offers a bind to CustomHandleKeyboard first; then the cancel bind clicks CancelControl, and,
    /// with a navigation map, the viewport arrows move the focus and the confirm bind clicks the
    /// focused control. Returns whether it was handled.
    /// </summary>
    public bool HandleKeyboardNavigation( KeyBind Bind )
    {
        if ( this.CustomHandleKeyboard( Bind ) )
            return true;
        if ( Bind == KeyBind.OpenMenuSlashCancel && this.CancelControl != null )
        {
            this.CancelControl.HandleClick( ZenmevelMouseInput.Instance.ScreenPoint, false, false, false );
            return true;
        }
        if ( this.KeyboardNavigationMap == null )
            return false;
        switch ( Bind )
        {
            case KeyBind.Ingame_MoveViewportLeft_UKB1:
                this.KeyboardNavigationMap.Move( -1, 0 );
                return true;
            case KeyBind.Ingame_MoveViewportRight_UKB1:
                this.KeyboardNavigationMap.Move( 1, 0 );
                return true;
            case KeyBind.Ingame_MoveViewportUp_UKB1:
                this.KeyboardNavigationMap.Move( 0, -1 );
                return true;
            case KeyBind.Ingame_MoveViewportDown_UKB1:
                this.KeyboardNavigationMap.Move( 0, 1 );
                return true;
            case KeyBind.Ingame_ConfirmOrAction2_UKB1:
                AbstractZenmevelControl control = this.KeyboardNavigationMap.GetCurrentControl();
                if ( control == null )
                    return false;
                control.HandleClick( ZenmevelMouseInput.Instance.ScreenPoint, false, false, false );
                return true;
        }
        return false;
    }
    #endregion

    #region Geometry
    public Rect windowBoxBounds
    {
        get
        {
            int title = this.TitleBarHeight;
            return new Rect( this.Bounds.x - FRAME_PADDING, this.Bounds.y - FRAME_PADDING - title,
                             this.Bounds.width + FRAME_PADDING * 2, this.Bounds.height + FRAME_PADDING * 2 + title );
        }
    }

    private int TitleBarHeight { get { return string.IsNullOrEmpty( this.ToolbarText ) ? 0 : TITLE_BAR_HEIGHT; } }

    public void SetX( int X )
    {
        this.Bounds.x = X + FRAME_PADDING;
    }

    public void SetY( int Y )
    {
        this.Bounds.y = Y + FRAME_PADDING + this.TitleBarHeight;
    }

    public void SetWidth( int Width )
    {
        this.Bounds.width = Width;
    }

    public void SetHeight( int Height )
    {
        this.Bounds.height = Height;
    }

    public void CenterWindow()
    {
        Rect box = this.windowBoxBounds;
        this.SetX( Mathf.RoundToInt( ( Game.Instance.ActualWidth - box.width ) / 2f ) );
        this.SetY( Mathf.RoundToInt( ( Game.Instance.ActualHeight - box.height ) / 2f ) );
    }

    /// <summary>
    /// Puts the box Left pixels from the left edge and Bottom pixels up from the bottom of the screen.
    /// </summary>
    public void CenterBottomLeftWindow( int Left, int Bottom )
    {
        this.SetX( Left );
        this.SetY( Game.Instance.ActualHeight - Bottom - Mathf.RoundToInt( this.windowBoxBounds.height ) );
    }

    public void SetFromControls()
    {
        this.SetFromControls( 0, 0, false );
    }

    /// <summary>
    /// Sizes the content to reach the right and bottom edges of the controls, plus the padding.
    /// </summary>
    public void SetFromControls( int PaddingX, int PaddingY, bool OnlyVisibleControls )
    {
        float width = 0, height = 0;
        for ( int i = 0; i < this.Controls.Count; i++ )
        {
            AbstractZenmevelControl control = this.Controls[i];
            if ( OnlyVisibleControls && !control.IsVisible )
                continue;
            width = Mathf.Max( width, control.childBounds.xMax );
            height = Mathf.Max( height, control.childBounds.yMax );
        }
        this.SetWidth( Mathf.CeilToInt( width ) + PaddingX );
        this.SetHeight( Mathf.CeilToInt( height ) + PaddingY );
    }

    private void SnapToScreen()
    {
        Rect box = this.windowBoxBounds;
        if ( box.xMax > Game.Instance.ActualWidth )
            this.SetX( Game.Instance.ActualWidth - Mathf.RoundToInt( box.width ) );
        if ( this.windowBoxBounds.x < 0 )
            this.SetX( 0 );
        if ( box.yMax > Game.Instance.ActualHeight )
            this.SetY( Game.Instance.ActualHeight - Mathf.RoundToInt( box.height ) );
        if ( this.windowBoxBounds.y < 0 )
            this.SetY( 0 );
    }
    #endregion

    #region Layout
    /// <summary>
    /// Adds a control sized Width x Height. With auto layout it goes below the previous one, or to the
    /// right of it inside a row, or below it inside a vertical group of a row.
    /// </summary>
    protected T AddControl<T>( T Control, int Width, int Height ) where T : AbstractZenmevelControl
    {
        Control.childBounds = new Rect( 0, 0, Width, Height );
        this.Controls.Add( Control );
        if ( !this.autoLayoutEnabled )
            return Control;
        if ( this.isInGroup )
        {
            Control.childBounds.x = this.groupX;
            Control.childBounds.y = this.groupY;
            this.groupY += Height + LAYOUT_SPACING;
            this.groupWidth = Mathf.Max( this.groupWidth, Width );
        }
        else if ( this.isInRow )
        {
            Control.childBounds.x = this.rowX;
            Control.childBounds.y = this.rowY;
            this.rowX += Width + LAYOUT_SPACING;
            this.rowHeight = Mathf.Max( this.rowHeight, Height );
        }
        else
        {
            Control.childBounds.y = this.layoutY;
            this.layoutY += Height + LAYOUT_SPACING;
        }
        return Control;
    }

    public void BeginRow()
    {
        this.isInRow = true;
        this.rowX = 0;
        this.rowY = this.layoutY;
        this.rowHeight = 0;
    }

    public void EndRow()
    {
        this.isInRow = false;
        if ( this.rowHeight > 0 )
            this.layoutY = this.rowY + this.rowHeight + LAYOUT_SPACING;
    }

    public void BeginVerticalGroupWithinRow()
    {
        this.isInGroup = true;
        this.groupX = this.rowX;
        this.groupY = this.rowY;
        this.groupWidth = 0;
    }

    public void EndVerticalGroupWithinRow()
    {
        this.isInGroup = false;
        this.rowX = this.groupX + this.groupWidth + LAYOUT_SPACING;
        this.rowHeight = Mathf.Max( this.rowHeight, this.groupY - LAYOUT_SPACING - this.rowY );
    }

    /// <summary>
    /// Drops every control and starts the layout again at the top.
    /// </summary>
    public void ClearAndResetWindowContent()
    {
        this.Controls.Clear();
        this.layoutY = 0;
        this.isInRow = this.isInGroup = false;
    }

    public ZenmevelButton AddButton( int Width, int Height, string Text, ZenmevelButtonClickDelegate ClickDelegate )
    {
        return this.AddControl( new ZenmevelButton( Text, ClickDelegate ), Width, Height );
    }

    public ZenmevelButton AddButton( int Width, int Height, string Text, BitmapFontType Font, ZenmevelButtonClickDelegate ClickDelegate )
    {
        ZenmevelButton button = this.AddButton( Width, Height, Text, ClickDelegate );
        button.FontType = Font;
        return button;
    }

    public ZenmevelLabel AddLabel( int Width, int Height, string Text )
    {
        return this.AddLabel( Width, Height, Text, BitmapFontType.SpaceExplorerBlackOutline, 14f );
    }

    public ZenmevelLabel AddLabel( int Width, int Height, string Text, BitmapFontType Font, float CharacterSize )
    {
        return this.AddControl( new ZenmevelLabel( Text, Font, CharacterSize ), Width, Height );
    }

    /// <summary>
    /// A label exactly as large as its text.
    /// </summary>
    public ZenmevelLabel AddAutosizedOneLineLabel( string Text, BitmapFontType Font, float CharacterSize )
    {
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( Text, Font, CharacterSize );
        return this.AddLabel( size.Width, size.Height, Text, Font, CharacterSize );
    }

    /// <summary>
    /// A label as wide as its text and Height tall.
    /// </summary>
    public ZenmevelLabel AddAutosizedOneLineLabel( int Height, string Text, BitmapFontType Font, float CharacterSize )
    {
        ZenmevelSize size = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( Text, Font, CharacterSize );
        return this.AddLabel( size.Width, Height, Text, Font, CharacterSize );
    }

    /// <summary>
    /// A label holding its text word-wrapped at MaxWidth, sized to the wrapped text.
    /// </summary>
    public ZenmevelLabel AddAutosizedMultiLineLabel( string Text, BitmapFontType Font, float CharacterSize, int MaxWidth )
    {
        string wrapped = Text;
        ZenmevelSize size = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref wrapped, MaxWidth, Font, CharacterSize );
        return this.AddLabel( size.Width, size.Height, wrapped, Font, CharacterSize );
    }

    public ZenmevelButtonTextlineSet AddButtonTextlineSet( int Width, int Height, List<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClicked )
    {
        return this.AddControl( new ZenmevelButtonTextlineSet( Items, ItemClicked ), Width, Height );
    }

    public ZenmevelFlowButtons AddFlowButtons( int Width, int Height, int ItemWidth, int ItemHeight, List<TextLine> Items,
                                               ZenmevelButtonSetItemClicked<TextLine> ItemClicked, ZenmevelButtonSetItemMouseoverDelegate<TextLine> ItemMouseover )
    {
        return this.AddControl( new ZenmevelFlowButtons( ItemWidth, ItemHeight, Items, ItemClicked, ItemMouseover ), Width, Height );
    }

    public ZenmevelSingleSelectDropdown<T> AddSingleSelect<T>( int Width, int Height, List<T> Items, ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChanged,
                                                               ZenmevelSingleSelectItemDelegate<T> ItemText )
    {
        return this.AddSingleSelect( Width, Height, Items, SelectionChanged, ItemText, ItemText );
    }

    public ZenmevelSingleSelectDropdown<T> AddSingleSelect<T>( int Width, int Height, List<T> Items, ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChanged,
                                                               ZenmevelSingleSelectItemDelegate<T> Face, ZenmevelSingleSelectItemDelegate<T> Name )
    {
        return this.AddControl( new ZenmevelSingleSelectDropdown<T>( Items, SelectionChanged, Face, Name ), Width, Height );
    }

    public ZenmevelToggle AddToggle( int Width, int Height, string Text, ZenmevelToggleChangedDelegate Changed )
    {
        return this.AddControl( new ZenmevelToggle( Text, Changed ), Width, Height );
    }

    public ZenmevelTextbox AddTextbox( int Width, int Height, string InitialText )
    {
        return this.AddControl( new ZenmevelTextbox( InitialText ), Width, Height );
    }
    #endregion

    #region Drawing and mouse
    /// <summary>
    /// The manager's PreRender step: false when the window skips this frame's draw.
    /// </summary>
    internal bool PrepareToRender()
    {
        if ( !this.SubclassPreRender() )
            return false;
        if ( !this.SuppressAutoSnappingToScreen )
            this.SnapToScreen();
        return true;
    }

    /// <summary>
    /// Draws the window and its visible controls (setting their lastAdjustedScreenBounds). When the
    /// window has the mouse, the visible control under it gets its mouseover, and a click goes to it
    /// if enabled, then to MouseUpInsideThisWindowDelegate.
    /// </summary>
    internal void Render( UnityRenderer R, bool HasTheMouse, ClickType Click, bool IsDoubleClick, int RenderFrame )
    {
        Rect box = this.windowBoxBounds;
        Color diffuse = ColorMath.FromAlphaAndColor( ColorMath.White, this.FadeInAmount );
        int boxX = Mathf.RoundToInt( box.x ), boxY = Mathf.RoundToInt( box.y ), boxWidth = Mathf.RoundToInt( box.width ), boxHeight = Mathf.RoundToInt( box.height );
        if ( this.ShouldDrawUnderlyingBox && Game.defPanel != null )
            R.Draw9PartSprite( Game.defPanel, boxX, boxY, boxWidth, boxHeight, true, DrawIn.ScreenUnits, diffuse, this.DrawLayer );
        Sprite9PartMeshDefinition background = this.OverrideBackgroundStyle ?? Game.defPanel;
        if ( this.IsWindowBackgroundDrawn && background != null )
            R.Draw9PartSprite( background, boxX, boxY, boxWidth, boxHeight, true, DrawIn.ScreenUnits, diffuse, this.DrawLayer );
        if ( this.TitleBarHeight > 0 )
            R.DrawSpriteText( this.ToolbarText, boxX + FRAME_PADDING, boxY + 6, this.ToolbarTextCharacterSize, diffuse, this.ToolbarTextFont, DrawIn.ScreenUnits, this.DrawLayer );

        Vector2 mouse = ZenmevelMouseInput.Instance.ScreenPoint.ToVector2();
        AbstractZenmevelControl hovered = null;
        for ( int i = 0; i < this.Controls.Count; i++ )
        {
            AbstractZenmevelControl control = this.Controls[i];
            control.lastAdjustedScreenBounds = new Rect( this.Bounds.x + control.childBounds.x, this.Bounds.y + control.childBounds.y,
                                                         control.childBounds.width, control.childBounds.height );
            if ( HasTheMouse && control.IsVisible && control.GetIsUnderPoint( mouse ) )
                hovered = control;
        }
        AbstractZenmevelControl focused = this.KeyboardNavigationMap != null && ZenmevelGUIManager.Instance.WindowTakingKeyboardInput == this ?
            this.KeyboardNavigationMap.GetCurrentControl() : null;
        for ( int i = 0; i < this.Controls.Count; i++ )
        {
            AbstractZenmevelControl control = this.Controls[i];
            if ( !control.IsVisible )
                continue;
            control.LastRenderFrame = RenderFrame;
            control.Render( R, control == hovered || control == focused, this.FadeInAmount, this.DrawLayer );
        }

        if ( hovered != null )
            hovered.HandleMouseover( ZenmevelMouseInput.Instance.ScreenPoint );
        if ( HasTheMouse && ( Click == ClickType.Left || Click == ClickType.Right ) )
        {
            if ( hovered != null && hovered.IsEnabled )
                hovered.HandleClick( ZenmevelMouseInput.Instance.ScreenPoint, Click == ClickType.Right, IsDoubleClick, true );
            if ( this.MouseUpInsideThisWindowDelegate != null )
                this.MouseUpInsideThisWindowDelegate( Click == ClickType.Right );
        }
        this.SubclassCustomRender( R );
        this.SubclassPostRender();
    }
    #endregion
}
