/*
 * Typing is handled inside Render: while the box is active and enabled, the characters typed that
 * frame are applied to the text, so the box takes no input on frames it is not drawn. HandleClick
 * makes the box active in ZenmevelGUIManager; this code never clears that state.
 */
using UnityEngine;

/// <summary>
/// A one-line text field. A click makes it ZenmevelGUIManager.ActiveTextbox; while it is the active
/// one and drawn, it takes the characters typed that frame from the engine (backspace deletes).
/// </summary>
public class ZenmevelTextbox : AbstractZenmevelControl
{
    private string text;

    public ZenmevelTextbox( string InitialText )
    {
        this.text = InitialText ?? "";
    }

    public string GetText()
    {
        return this.text;
    }

    public void SetText( string Text )
    {
        this.text = Text ?? "";
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        bool isActive = ZenmevelGUIManager.Instance.ActiveTextbox == this;
        if ( isActive && this.IsEnabled )
        {
            // Unity's Input.inputString holds only the characters typed during the current frame.
            string typed = Input.inputString;
            for ( int i = 0; typed != null && i < typed.Length; i++ )
            {
                char c = typed[i];
                // A backspace on empty text does nothing.
                if ( c == '\b' )
                {
                    if ( this.text.Length > 0 )
                        this.text = this.text.Substring( 0, this.text.Length - 1 );
                }
                else if ( !char.IsControl( c ) )
                    this.text += c;
            }
        }
        if ( Game.defTextbox != null )
            R.Draw9PartSprite( Game.defTextbox, X, Y, Width, Height, true, DrawIn.ScreenUnits, Faded( ColorMath.White, Alpha ), Layer );
        // The underscore cursor is added only to the drawn string and never stored; the text uses
        // a fixed font and size, inset 6 px from the left and 4 px from the top.
        R.DrawSpriteText( isActive ? this.text + "_" : this.text, X + 6, Y + 4, 14f, Faded( ColorMath.White, Alpha ),
                          BitmapFontType.SpaceExplorerBlackOutline, DrawIn.ScreenUnits, Layer );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        ZenmevelGUIManager.Instance.ActiveTextbox = this;
    }
}
