using System;
using UnityEngine;

/// <summary>
/// The mouse as the game and the GUI see it. The GUI events (OnGUI) press and release the buttons:
/// a press leaves an unhandled "first" event for the game, a release leaves a click for the next GUI
/// frame if the press was on the GUI too. Each update reads the position from the engine, with the
/// origin turned to the top left, and offers the pending events to the game's mouse handlers, which
/// consume what they use.
/// </summary>
public class ZenmevelMouseInput
{
    public static readonly ZenmevelMouseInput Instance = new ZenmevelMouseInput();
    private const double DOUBLE_CLICK_SECONDS = 0.4;

    /// <summary>
    /// The cursor in screen pixels, origin at the top left.
    /// </summary>
    public ZenmevelPoint ScreenPoint;
    /// <summary>
    /// The map point under the cursor.
    /// </summary>
    public ZenmevelPoint WorldPoint;
    public bool InsideGameWindow = false;
    /// <summary>
    /// Over a window that takes clicks, or over an open dropdown list.
    /// </summary>
    public bool InsideGUIWindow = false;
    /// <summary>
    /// The GUI event being handled; never null.
    /// </summary>
    public Event ExtendedUseEvent = new Event();
    public bool IsUnhandledLeftMouseDownFirstEvent = false;
    public bool IsUnhandledLeftMouseDownOngoingEvent = false;
    public bool IsUnhandledRightMouseDownFirstEvent = false;
    public bool IsUnhandledRightMouseDownOngoingEvent = false;
    /// <summary>
    /// The button released since the last GUI frame, which clicks the control under the mouse there.
    /// </summary>
    public ClickType ClickForGUI = ClickType.Unrecognized;
    public bool IsDoubleClickForGUI = false;
    private bool isLeftHeld = false;
    private bool isRightHeld = false;
    private bool isOngoingConsumed = false;
    private bool isMouseUpConsumed = false;
    private DateTime lastLeftClickTime = DateTime.MinValue;

    private ZenmevelMouseInput()
    {
    }

    private void ReadScreenPoint()
    {
        Vector3 position = Input.mousePosition;
        this.ScreenPoint = ZenmevelPoint.Create( Mathf.RoundToInt( position.x ), Screen.height - Mathf.RoundToInt( position.y ) );
        this.InsideGameWindow = this.ScreenPoint.X >= 0 && this.ScreenPoint.Y >= 0 && this.ScreenPoint.X < Screen.width && this.ScreenPoint.Y < Screen.height;
    }

    public void UpdateWorldPointFromScreenPoint()
    {
        this.WorldPoint = Game.Instance.PointFromCursor( this.ScreenPoint );
    }

    /// <summary>
    /// Called by the GUI for each event, before the GUI is drawn.
    /// </summary>
    public void UpdateMouseLocationFromGUI()
    {
        this.ExtendedUseEvent = Event.current ?? new Event();
        this.ReadScreenPoint();
        if ( !this.ExtendedUseEvent.isMouse )
            return;
        ClickType button = this.ForGUI_GetClickType();
        if ( this.ExtendedUseEvent.type == EventType.MouseDown )
        {
            this.isOngoingConsumed = false;
            this.isMouseUpConsumed = !ZenmevelGUIManager.Instance.GetIsPointInsideGUI( this.ScreenPoint );
            if ( button == ClickType.Left )
                this.isLeftHeld = this.IsUnhandledLeftMouseDownFirstEvent = true;
            else if ( button == ClickType.Right )
                this.isRightHeld = this.IsUnhandledRightMouseDownFirstEvent = true;
        }
        else if ( this.ExtendedUseEvent.type == EventType.MouseUp )
        {
            if ( button == ClickType.Left )
                this.isLeftHeld = false;
            else if ( button == ClickType.Right )
                this.isRightHeld = false;
            if ( this.isMouseUpConsumed || button == ClickType.Unrecognized )
                return;
            this.ClickForGUI = button;
            this.IsDoubleClickForGUI = false;
            if ( button == ClickType.Left )
            {
                DateTime now = DateTime.UtcNow;
                this.IsDoubleClickForGUI = ( now - this.lastLeftClickTime ).TotalSeconds < DOUBLE_CLICK_SECONDS;
                this.lastLeftClickTime = this.IsDoubleClickForGUI ? DateTime.MinValue : now;
            }
        }
    }

    /// <summary>
    /// Called each update: refreshes the position and offers the pending press (or the held left
    /// button) to the game's handlers. A first event is offered once.
    /// </summary>
    public void UpdateMouseLocationFromUpdate()
    {
        this.ReadScreenPoint();
        this.UpdateWorldPointFromScreenPoint();
        this.InsideGUIWindow = ZenmevelGUIManager.Instance.GetIsPointInsideGUI( this.ScreenPoint );
        this.IsUnhandledLeftMouseDownOngoingEvent = this.isLeftHeld && !this.IsUnhandledLeftMouseDownFirstEvent && !this.isOngoingConsumed;
        this.IsUnhandledRightMouseDownOngoingEvent = this.isRightHeld && !this.IsUnhandledRightMouseDownFirstEvent && !this.isOngoingConsumed;
        if ( this.IsUnhandledLeftMouseDownFirstEvent )
            Game.Instance.OnLeftMouseDownFirst();
        else if ( this.IsUnhandledLeftMouseDownOngoingEvent )
            Game.Instance.OnLeftMouseDownOngoing();
        if ( this.IsUnhandledRightMouseDownFirstEvent )
            Game.Instance.OnRightMouseDownFirst();
        this.IsUnhandledLeftMouseDownFirstEvent = this.IsUnhandledRightMouseDownFirstEvent = false;
    }

    /// <summary>
    /// A handler took the press: the first events are spent; AlsoConsumeOngoing spends the held button
    /// until the next press, AlsoConsumeMouseUp keeps the release from clicking the GUI.
    /// </summary>
    public void ConsumeMouseDownEvent( bool AlsoConsumeOngoing, bool AlsoConsumeMouseUp )
    {
        this.IsUnhandledLeftMouseDownFirstEvent = this.IsUnhandledRightMouseDownFirstEvent = false;
        if ( AlsoConsumeOngoing )
        {
            this.isOngoingConsumed = true;
            this.IsUnhandledLeftMouseDownOngoingEvent = this.IsUnhandledRightMouseDownOngoingEvent = false;
        }
        if ( AlsoConsumeMouseUp )
            this.isMouseUpConsumed = true;
    }

    /// <summary>
    /// The button of the current GUI event, or Unrecognized when it is no mouse event.
    /// </summary>
    public ClickType ForGUI_GetClickType()
    {
        if ( !this.ExtendedUseEvent.isMouse )
            return ClickType.Unrecognized;
        switch ( this.ExtendedUseEvent.button )
        {
            case 0: return ClickType.Left;
            case 1: return ClickType.Right;
            case 2: return ClickType.Middle;
        }
        return ClickType.Unrecognized;
    }
}
