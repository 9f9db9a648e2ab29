using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs every window: the per-update tick, the GUI frame (drawing by draw layer, the mouse for the
/// topmost window under it, the open dropdown list), which window takes the keyboard, and the
/// manager's own drawings: the message log, the central screen message and the mouse tooltip.
/// </summary>
public class ZenmevelGUIManager
{
    public static readonly ZenmevelGUIManager Instance = new ZenmevelGUIManager();
    private const int DEFAULT_TOOLTIP_WIDTH = 400;
    private const int MESSAGE_LOG_LINES = 8;

    /// <summary>
    /// Every window, in the order of their construction.
    /// </summary>
    public readonly List<AbstractZenmevelWindow> AllWindows = new List<AbstractZenmevelWindow>();
    /// <summary>
    /// The text field that receives typed characters, if any.
    /// </summary>
    public ZenmevelTextbox ActiveTextbox = null;
    /// <summary>
    /// A control to be clicked as by the keyboard's confirm at the next GUI frame.
    /// </summary>
    public AbstractZenmevelControl ControlLastReceivingKeyboardConfirmPress = null;
    public AbstractZenmevelControl ExpandedDropdown = null;
    /// <summary>
    /// The open dropdown's face and list together.
    /// </summary>
    public Rect ExpandedDropdownWindowBounds;
    public MessageLogScale CurrentMessageLogScale = MessageLogScale.Normal;
    /// <summary>
    /// The window that last called SetFocus.
    /// </summary>
    public AbstractZenmevelWindow FocusedWindow = null;
    public int RenderFrame = 0;
    private readonly List<AbstractZenmevelWindow> drawnWindows = new List<AbstractZenmevelWindow>();
    private readonly List<TextLine> localMessages = new List<TextLine>();
    private string centralMessage = "";
    private float centralMessageSecondsLeft = 0f;
    private List<TextLine> nextTooltipLines = new List<TextLine>();
    private List<TextLine> tooltipLines = new List<TextLine>();
    private TooltipLinePriorityType nextTooltipPriority = TooltipLinePriorityType.Normal;
    private TooltipAnchoringType nextTooltipAnchoring = TooltipAnchoringType.None;
    private ZenmevelPoint nextTooltipOffset = ZenmevelPoint.Create( 0, 0 );

    private ZenmevelGUIManager()
    {
    }

    #region Windows
    /// <summary>
    /// The shown window on the highest draw layer among those that are modal, keyboard-navigable or
    /// focused by SetFocus; on the same layer the focused one, else the later one.
    /// </summary>
    public AbstractZenmevelWindow GetWindowThatIsTakingKeyboardInput()
    {
        AbstractZenmevelWindow best = null;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( !window.IsPopupAndShouldPreventOtherInput && !window.AllowsKeyboardNavigation && window.KeyboardNavigationMap == null && window != this.FocusedWindow )
                continue;
            if ( best == null || window.DrawLayer > best.DrawLayer || ( window.DrawLayer == best.DrawLayer && best != this.FocusedWindow ) )
                best = window;
        }
        return best;
    }

    public AbstractZenmevelWindow WindowTakingKeyboardInput
    {
        get { return this.GetWindowThatIsTakingKeyboardInput(); }
    }

    /// <summary>
    /// Whether a window that keeps the player from the game is shown. The HUD bars (drawn on
    /// GUI_SubMainWindows) count only when asked for; click-through windows such as tooltips and the
    /// chat popup can be left out.
    /// </summary>
    public bool GetHasOpenWindow( bool CountHUDWindows, bool IgnoreClickThroughWindows, bool IgnoreChatPopup )
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( !window.ShouldBeDrawnNextGUIFrame )
                continue;
            if ( window.DrawLayer == DrawLayer.GUI_SubMainWindows && !CountHUDWindows )
                continue;
            if ( !window.CanReceiveMouseInput && IgnoreClickThroughWindows )
                continue;
            if ( window.DrawLayer == DrawLayer.GUI_ChatPopup && IgnoreChatPopup )
                continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// True while a modal window is shown.
    /// </summary>
    public bool GetShouldBlockInteractionWithGame()
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
            if ( this.AllWindows[i].ShouldBeDrawnNextGUIFrame && this.AllWindows[i].IsPopupAndShouldPreventOtherInput )
                return true;
        return false;
    }

    /// <summary>
    /// Whether the point is on a window drawn at the last GUI frame that takes clicks, or on the open
    /// dropdown list.
    /// </summary>
    public bool GetIsPointInsideGUI( ZenmevelPoint ScreenPoint )
    {
        Vector2 point = ScreenPoint.ToVector2();
        if ( this.ExpandedDropdown != null && this.ExpandedDropdownWindowBounds.Contains( point ) )
            return true;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.WasDrawnAtLastRender && window.CanReceiveMouseInput && window.ShouldConsumeMouseClicksWithinThemBeforeGameDoes &&
                 window.windowBoxBounds.Contains( point ) )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Hides every window that can be auto-closed, and closes the open dropdown and the active textbox.
    /// </summary>
    public void HideAllWindows()
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
            if ( this.AllWindows[i].CanBeAutoClosed )
                this.AllWindows[i].ShouldBeDrawnNextGUIFrame = false;
        this.CloseExpandedDropdownAndActiveTextbox();
    }

    public void CloseExpandedDropdownAndActiveTextbox()
    {
        this.ExpandedDropdown = null;
        this.ActiveTextbox = null;
    }

    public void ReinitializeForNewGame()
    {
        for ( int i = 0; i < this.AllWindows.Count; i++ )
            this.AllWindows[i].ReinitializeForNewGame();
        this.CloseExpandedDropdownAndActiveTextbox();
        this.ControlLastReceivingKeyboardConfirmPress = null;
        this.localMessages.Clear();
        this.centralMessageSecondsLeft = 0f;
    }
    #endregion

    #region Update
    /// <summary>
    /// Each update: every window's fade and SubclassUpdateNonSim, shown or hidden, and the central
    /// message's timer.
    /// </summary>
    public void UpdateNonSim()
    {
        float delta = Game.Instance.GameDeltaTime;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.ShouldBeDrawnNextGUIFrame && window.FadeInAmount < 1f )
                window.FadeInAmount = Mathf.Min( 1f, window.FadeInAmount + window.FadeInSpeed * delta );
            window.SubclassUpdateNonSim( window.ShouldBeDrawnNextGUIFrame );
        }
        this.centralMessageSecondsLeft -= delta;
    }
    #endregion

    #region GUI frame
    /// <summary>
    /// One GUI frame: PerformPreGUILogic for every window and PreShow for those just shown; then the
    /// shown windows not hidden by an interrupt window are prepared and drawn by draw layer. The
    /// mouse (hover and this frame's click) goes to the open dropdown list if it is under it, else to
    /// the topmost window under it that takes mouse input and is not below a modal window.
    /// </summary>
    public void Render( UnityRenderer R )
    {
        this.RenderFrame++;
        List<TextLine> swap = this.tooltipLines;
        this.tooltipLines = this.nextTooltipLines;
        this.nextTooltipLines = swap;
        this.nextTooltipLines.Clear();
        TooltipAnchoringType anchoring = this.nextTooltipAnchoring;
        ZenmevelPoint offset = this.nextTooltipOffset;
        this.nextTooltipPriority = TooltipLinePriorityType.Normal;

        DrawLayer interruptLayer = DrawLayer.BottommostHiddenJunk;
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            window.PerformPreGUILogic();
            if ( window.ShouldBeDrawnNextGUIFrame && !window.WasShownAtLastRender )
                window.PreShow();
            window.WasShownAtLastRender = window.ShouldBeDrawnNextGUIFrame;
            if ( window.ShouldBeDrawnNextGUIFrame && window.IsInterruptWindow && window.DrawLayer > interruptLayer )
                interruptLayer = window.DrawLayer;
        }

        this.drawnWindows.Clear();
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            window.WasDrawnAtLastRender = false;
            if ( !window.CanReceiveMouseInput || !window.ShouldBeDrawnNextGUIFrame || window.DrawLayer < interruptLayer || !window.PrepareToRender() )
                continue;
            int at = this.drawnWindows.Count;
            while ( at > 0 && this.drawnWindows[at - 1].DrawLayer > window.DrawLayer )
                at--;
            this.drawnWindows.Insert( at, window );
            window.WasDrawnAtLastRender = true;
        }

        ZenmevelMouseInput mouse = ZenmevelMouseInput.Instance;
        ClickType click = mouse.ClickForGUI;
        bool isDoubleClick = mouse.IsDoubleClickForGUI;
        mouse.ClickForGUI = ClickType.Unrecognized;
        Vector2 point = mouse.ScreenPoint.ToVector2();
        bool mouseOnDropdown = this.ExpandedDropdown != null && this.ExpandedDropdownWindowBounds.Contains( point );
        AbstractZenmevelWindow mouseWindow = null;
        for ( int i = this.drawnWindows.Count - 1; i >= 0 && !mouseOnDropdown; i-- )
        {
            AbstractZenmevelWindow window = this.drawnWindows[i];
            if ( window.windowBoxBounds.Contains( point ) )
            {
                mouseWindow = window;
                break;
            }
            if ( window.IsPopupAndShouldPreventOtherInput )
                break;
        }

        AbstractZenmevelControl confirmed = this.ControlLastReceivingKeyboardConfirmPress;
        this.ControlLastReceivingKeyboardConfirmPress = null;
        if ( confirmed != null && confirmed.IsVisible && confirmed.IsEnabled )
            confirmed.HandleClick( mouse.ScreenPoint, false, false, false );

        AbstractZenmevelControl openBefore = this.ExpandedDropdown;
        for ( int i = 0; i < this.drawnWindows.Count; i++ )
            this.drawnWindows[i].Render( R, this.drawnWindows[i] == mouseWindow, click, isDoubleClick, this.RenderFrame );
        // Windows that take no mouse input (tooltips) come after the others, so that a control's
        // hover in these draws shows them in this same frame.
        for ( int i = 0; i < this.AllWindows.Count; i++ )
        {
            AbstractZenmevelWindow window = this.AllWindows[i];
            if ( window.CanReceiveMouseInput || !window.ShouldBeDrawnNextGUIFrame || window.DrawLayer < interruptLayer || !window.PrepareToRender() )
                continue;
            window.WasDrawnAtLastRender = true;
            window.Render( R, false, click, isDoubleClick, this.RenderFrame );
        }

        // A list opened by this frame's click is only drawn; one open before takes the mouse, and a
        // click outside it, or its face no longer being drawn, closes it.
        if ( this.ExpandedDropdown != null )
        {
            bool wasOpen = this.ExpandedDropdown == openBefore;
            if ( this.ExpandedDropdown.LastRenderFrame != this.RenderFrame || ( wasOpen && click != ClickType.Unrecognized && !mouseOnDropdown ) )
                this.ExpandedDropdown = null;
            else
                this.ExpandedDropdown.RenderExpandedList( R, wasOpen && mouseOnDropdown, wasOpen ? click : ClickType.Unrecognized, isDoubleClick );
        }
        this.RenderMessages( R );
        this.RenderTooltip( R, anchoring, offset );
    }

    private void RenderMessages( UnityRenderer R )
    {
        if ( this.centralMessageSecondsLeft > 0f )
        {
            ZenmevelSize size = R.MeasureSpriteText( this.centralMessage, BitmapFontType.SpaceExplorerBlackOutline, 30f );
            R.DrawSpriteText( this.centralMessage, ( Game.Instance.ActualWidth - size.Width ) / 2, Game.Instance.ActualHeight / 3, 30f, ColorMath.White,
                              BitmapFontType.SpaceExplorerBlackOutline, DrawIn.ScreenUnits, DrawLayer.GUI_CentralScreenMessage );
        }
        if ( this.CurrentMessageLogScale == MessageLogScale.Off )
            return;
        int y = Game.Instance.ActualHeight - 150, shown = 0;
        for ( int i = this.localMessages.Count - 1; i >= 0 && shown < MESSAGE_LOG_LINES; i-- )
        {
            TextLine line = this.localMessages[i];
            if ( this.CurrentMessageLogScale != MessageLogScale.Full && line.IsDisplayUntilSet && line.DisplayUntil < DateTime.Now )
                continue;
            string text = line.DrawnText;
            y -= R.MeasureAndWordWrapSpriteText( ref text, line.MaxWidth, line.Font, line.CharacterSize ).Height;
            R.DrawSpriteText( text, 10, y, line.CharacterSize, line.TextColor, line.Font, DrawIn.ScreenUnits, DrawLayer.GUI_MessagesWindow );
            shown++;
        }
    }

    private void RenderTooltip( UnityRenderer R, TooltipAnchoringType Anchoring, ZenmevelPoint Offset )
    {
        if ( this.tooltipLines.Count == 0 )
            return;
        string[] texts = new string[this.tooltipLines.Count];
        int[] heights = new int[texts.Length];
        int width = 0, height = 0;
        for ( int i = 0; i < texts.Length; i++ )
        {
            TextLine line = this.tooltipLines[i];
            texts[i] = line.DrawnText;
            ZenmevelSize size = R.MeasureAndWordWrapSpriteText( ref texts[i], line.MaxWidth, line.Font, line.CharacterSize );
            width = Mathf.Max( width, size.Width );
            height += heights[i] = size.Height;
        }
        ZenmevelPoint mouse = ZenmevelMouseInput.Instance.ScreenPoint;
        int x = mouse.X + 16 + Offset.X, y = mouse.Y + Offset.Y;
        if ( Anchoring == TooltipAnchoringType.UpFromBottom )
            y -= height + 16;
        else
            y += Anchoring == TooltipAnchoringType.DownFromTop ? 8 : 16;
        x = Mathf.Max( 0, Mathf.Min( x, Game.Instance.ActualWidth - width - 16 ) );
        y = Mathf.Max( 0, Mathf.Min( y, Game.Instance.ActualHeight - height - 16 ) );
        if ( Game.defPanelTextDarker != null )
            R.Draw9PartSprite( Game.defPanelTextDarker, x, y, width + 16, height + 16, true, DrawIn.ScreenUnits, ColorMath.White, DrawLayer.GUI_TooltipWindows );
        y += 8;
        for ( int i = 0; i < texts.Length; i++ )
        {
            TextLine line = this.tooltipLines[i];
            R.DrawSpriteText( texts[i], x + 8, y, line.CharacterSize, line.TextColor, line.Font, DrawIn.ScreenUnits, DrawLayer.GUI_TooltipWindows );
            y += heights[i];
        }
    }
    #endregion

    #region Messages and tooltips
    /// <summary>
    /// A line for the message log, shown for ten seconds unless the log shows everything.
    /// </summary>
    public void AddLocalMessage( string Text, Color TextColor )
    {
        TextLine line = new TextLine( Text, BitmapFontType.MirForParagraphs, 14f, TextColor );
        line.IsDisplayUntilSet = true;
        line.DisplayUntil = DateTime.Now.AddSeconds( 10 );
        this.AddLocalMessage( line );
    }

    public void AddLocalMessage( TextLine Line )
    {
        this.localMessages.Add( Line );
        if ( this.localMessages.Count > 100 )
            this.localMessages.RemoveAt( 0 );
    }

    /// <summary>
    /// Large text in the middle of the screen for the given seconds.
    /// </summary>
    public void StartCentralScreenMessage( string Text, float Seconds )
    {
        this.centralMessage = Text ?? "";
        this.centralMessageSecondsLeft = Seconds;
    }

    public void AddLineToNextTooltip( string Text, TooltipLinePriorityType Priority )
    {
        this.AddLineToNextTooltip( Text, Priority, DEFAULT_TOOLTIP_WIDTH );
    }

    public void AddLineToNextTooltip( string Text, TooltipLinePriorityType Priority, int MaxWidth )
    {
        this.AddLineToNextTooltip( Text, BitmapFontType.MirForParagraphs, 14f, Priority, 0, 0, TooltipAnchoringType.None, MaxWidth );
    }

    public void AddLineToNextTooltip( string Text, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType Priority, TooltipAnchoringType Anchoring )
    {
        this.AddLineToNextTooltip( Text, Font, CharacterSize, Priority, 0, 0, Anchoring, DEFAULT_TOOLTIP_WIDTH );
    }

    /// <summary>
    /// Queues a line for the mouse tooltip of the next GUI frame. A line of higher priority than the
    /// queued ones replaces them, one of lower priority is dropped. The last line added decides the
    /// anchoring and the offset from the cursor.
    /// </summary>
    public void AddLineToNextTooltip( string Text, BitmapFontType Font, float CharacterSize, TooltipLinePriorityType Priority,
                                      int OffsetX, int OffsetY, TooltipAnchoringType Anchoring, int MaxWidth )
    {
        if ( string.IsNullOrEmpty( Text ) || Priority < this.nextTooltipPriority )
            return;
        if ( Priority > this.nextTooltipPriority )
            this.nextTooltipLines.Clear();
        this.nextTooltipPriority = Priority;
        TextLine line = new TextLine( Text, Font, CharacterSize, ColorMath.White );
        line.MaxWidth = MaxWidth;
        this.nextTooltipLines.Add( line );
        this.nextTooltipAnchoring = Anchoring;
        this.nextTooltipOffset = ZenmevelPoint.Create( OffsetX, OffsetY );
    }

    public ZenmevelSize MeasureSpriteTextViaRenderer( string Text, BitmapFontType Font, float CharacterSize )
    {
        return Game.Instance.renderer.MeasureSpriteText( Text, Font, CharacterSize );
    }
    #endregion
}
