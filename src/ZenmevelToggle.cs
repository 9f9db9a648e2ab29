/*
 * Draws a 16-pixel box centered vertically at the left edge, an "X" in it when on, and the caption
 * 22 px to the right. A click asks the changed delegate about the new value before storing it.
 */
using UnityEngine;

/// <summary>
/// A check box with a caption. A click flips it unless the changed delegate returns false for the
/// new value; SetIsOn from code calls no delegate.
/// </summary>
public class ZenmevelToggle : AbstractZenmevelControl
{
    public BitmapFontType FontType = BitmapFontType.SpaceExplorerBlackOutline;
    public float CharacterSize = 14f;
    private readonly string text;
    private bool isOn = false;
    private readonly ZenmevelToggleChangedDelegate changedDelegate;

    public ZenmevelToggle( string Text, ZenmevelToggleChangedDelegate ChangedDelegate )
    {
        this.text = Text ?? "";
        this.changedDelegate = ChangedDelegate;
    }

    public bool GetIsOn()
    {
        return this.isOn;
    }

    public void SetIsOn( bool IsOn )
    {
        this.isOn = IsOn;
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        Color diffuse = Faded( ColorMath.White, Alpha );
        // The box is centered vertically: Height 30 gives boxY = Y+7.
        int boxY = Y + ( Height - 16 ) / 2;
        // The box is drawn only if the chosen style sprite exists; the X and the caption are drawn
        // regardless.
        Sprite9PartMeshDefinition style = IsHighlighted ? Game.defButtonHighlighted : Game.defButton;
        if ( style != null )
            R.Draw9PartSprite( style, X, boxY, 16, 16, true, DrawIn.ScreenUnits, diffuse, Layer );
        if ( this.isOn )
            R.DrawSpriteText( "X", X + 3, boxY, this.CharacterSize, diffuse, this.FontType, DrawIn.ScreenUnits, Layer );
        R.DrawSpriteText( this.text, X + 22, boxY, this.CharacterSize, diffuse, this.FontType, DrawIn.ScreenUnits, Layer );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        bool newValue = !this.isOn;
        // With no delegate, a click always flips the box. The delegate runs before isOn changes,
        // so GetIsOn inside it still returns the old value.
        if ( this.changedDelegate == null || this.changedDelegate( newValue ) )
            this.isOn = newValue;
    }
}
