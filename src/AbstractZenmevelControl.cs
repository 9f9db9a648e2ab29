using UnityEngine;

/// <summary>
/// Base of every control a window holds. childBounds is relative to the window's Bounds; each draw
/// writes the control's screen rect into lastAdjustedScreenBounds, which hover and clicks test.
/// A hidden control is neither drawn nor hovered; a disabled one is drawn but takes no clicks.
/// </summary>
public abstract class AbstractZenmevelControl
{
    public Rect childBounds;
    public Rect lastAdjustedScreenBounds;
    public bool IsVisible = true;
    public bool IsEnabled = true;
    /// <summary>
    /// The GUI frame this control was last drawn in (ZenmevelGUIManager.RenderFrame).
    /// </summary>
    internal int LastRenderFrame = -1;
    protected ZenmevelControlMouseoverDelegate mouseoverDelegate = null;

    /// <summary>
    /// The delegate runs every GUI frame the mouse rests on the control; null removes it.
    /// </summary>
    public void SetMouseoverDelegate( ZenmevelControlMouseoverDelegate Delegate )
    {
        this.mouseoverDelegate = Delegate;
    }

    /// <summary>
    /// Draws at lastAdjustedScreenBounds. IsHighlighted is true under the mouse or the keyboard focus;
    /// Alpha is the window's fade.
    /// </summary>
    public abstract void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer );

    /// <summary>
    /// Whether the point is on the control for hovering and clicks: by default its whole box.
    /// </summary>
    public virtual bool GetIsUnderPoint( Vector2 Point )
    {
        return this.lastAdjustedScreenBounds.Contains( Point );
    }

    public virtual void HandleMouseover( ZenmevelPoint ScreenPoint )
    {
        if ( this.mouseoverDelegate != null )
            this.mouseoverDelegate();
    }

    /// <summary>
    /// A left or right click on the enabled control. FromMouse is false for the keyboard's confirm.
    /// </summary>
    public virtual void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
    }

    /// <summary>
    /// Only an expanded dropdown has a list of its own, drawn above every window.
    /// </summary>
    public virtual void RenderExpandedList( UnityRenderer R, bool MouseInside, ClickType Click, bool IsDoubleClick )
    {
    }

    protected static Color Faded( Color C, float Alpha )
    {
        C.a *= Alpha;
        return C;
    }

    protected int X { get { return Mathf.RoundToInt( this.lastAdjustedScreenBounds.x ); } }
    protected int Y { get { return Mathf.RoundToInt( this.lastAdjustedScreenBounds.y ); } }
    protected int Width { get { return Mathf.RoundToInt( this.lastAdjustedScreenBounds.width ); } }
    protected int Height { get { return Mathf.RoundToInt( this.lastAdjustedScreenBounds.height ); } }
}
