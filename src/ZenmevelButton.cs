/*
 * Render draws the button for one frame and HandleClick passes clicks on to the delegate. Render
 * picks the style by highlight, fades each colour by Alpha through Faded, and draws the box,
 * middle image, text and overlay text in that order, so later ones land on top within the layer.
 * HandleClick passes only the right-click flag on, and a null delegate makes the button do
 * nothing.
 */
using UnityEngine;

/// <summary>
/// A box with centred text, an optional middle image and a small overlay text. Left and right clicks
/// both run the click delegate, which is told which one it was. A null style draws no box.
/// </summary>
public class ZenmevelButton : AbstractZenmevelControl
{
    public ZenmevelPoint TextOffset = ZenmevelPoint.Create( 0, 0 );
    public ZenmevelPoint OverlayTextOffset = ZenmevelPoint.Create( 0, 0 );
    public float CharacterSize = 14f;
    public BitmapFontType FontType = BitmapFontType.SpaceExplorerBlackOutline;
    public Color TextColor = ColorMath.White;
    public Color OverallDiffuse = ColorMath.White;
    public IGameImage MiddleImage = null;
    public Sprite9PartMeshDefinition SelectedStyle = Game.defButtonHighlighted;
    public Sprite9PartMeshDefinition UnselectedStyle = Game.defButton;
    /// <summary>
    /// Draws the text at TextOffset from the top left corner instead of centring it.
    /// </summary>
    public bool SuppressNormalFontDrawOffset = false;
    /// <summary>
    /// Mouse clicks are ignored; only the keyboard's confirm presses the button.
    /// </summary>
    public bool OmitMouseSupport = false;
    private string text;
    private string overlayText = "";
    private readonly ZenmevelButtonClickDelegate clickDelegate;

    public ZenmevelButton( string Text, ZenmevelButtonClickDelegate ClickDelegate )
    {
        // Null text becomes empty, so the Length checks in Render never meet null; SetText and
        // SetOverlayText keep the same rule.
        this.text = Text ?? "";
        this.clickDelegate = ClickDelegate;
    }

    public void SetText( string Text )
    {
        this.text = Text ?? "";
    }

    public void SetOverlayText( string Text )
    {
        this.overlayText = Text ?? "";
    }

    public void SetWidth( int Width )
    {
        // Only the width changes; the height stays as it was.
        this.childBounds.width = Width;
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        Sprite9PartMeshDefinition style = IsHighlighted ? this.SelectedStyle : this.UnselectedStyle;
        Color diffuse = Faded( this.OverallDiffuse, Alpha );
        if ( style != null )
            R.Draw9PartSprite( style, X, Y, Width, Height, true, DrawIn.ScreenUnits, diffuse, Layer );
        // The image is centred by its sprite size, so an image larger than the button gets a
        // negative offset and overhangs its edges.
        if ( this.MiddleImage != null )
            R.DrawImage( this.MiddleImage, X + ( Width - this.MiddleImage.SpriteWidth ) / 2, Y + ( Height - this.MiddleImage.SpriteHeight ) / 2,
                         diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, Layer );
        if ( this.text.Length > 0 )
        {
            int x = X + this.TextOffset.X, y = Y + this.TextOffset.Y;
            if ( !this.SuppressNormalFontDrawOffset )
            {
                ZenmevelSize size = R.MeasureSpriteText( this.text, this.FontType, this.CharacterSize );
                // Centring example: Width 200, text measured 80 wide, TextOffset.X 5 gives x = X +
                // 5 + 60. The integer division rounds down, so odd leftovers sit one pixel left.
                x += ( Width - size.Width ) / 2;
                y += ( Height - size.Height ) / 2;
            }
            R.DrawSpriteText( this.text, x, y, this.CharacterSize, Faded( this.TextColor, Alpha ), this.FontType, DrawIn.ScreenUnits, Layer );
        }
        if ( this.overlayText.Length > 0 )
        {
            // Overlay text is always centred, whatever SuppressNormalFontDrawOffset says, and then
            // shifted by OverlayTextOffset.
            ZenmevelSize size = R.MeasureSpriteText( this.overlayText, this.FontType, this.CharacterSize );
            R.DrawSpriteText( this.overlayText, X + ( Width - size.Width ) / 2 + this.OverlayTextOffset.X, Y + ( Height - size.Height ) / 2 + this.OverlayTextOffset.Y,
                              this.CharacterSize, Faded( this.TextColor, Alpha ), this.FontType, DrawIn.ScreenUnits, Layer );
        }
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        // A keyboard confirm from the GUI manager comes with FromMouse false, so it still presses
        // a button that ignores the mouse.
        if ( FromMouse && this.OmitMouseSupport )
            return;
        if ( this.clickDelegate != null )
            this.clickDelegate( WasRightClick );
    }
}
