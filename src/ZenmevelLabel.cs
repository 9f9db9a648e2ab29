/*
 * Draws an optional image at the control's top-left, then its text over the image. The text is
 * wrapped once and the result cached; the cache is rebuilt when the text, font or size changes
 * through SetText, or when the wrap width changes. A click passes only the right-click flag to the
 * click delegate, if one is set.
 */
using UnityEngine;

/// <summary>
/// Text, word-wrapped to the label's width plus AllowedOverflowWidthBuffer, over an optional image.
/// A label with a click delegate can be clicked like a button.
/// </summary>
public class ZenmevelLabel : AbstractZenmevelControl
{
    public bool CenterHorizontally = true;
    public int AllowedOverflowWidthBuffer = 0;
    public IGameImage Image = null;
    /// <summary>
    /// Draws the image at TextureScale instead of its own size.
    /// </summary>
    public bool UseTextureScale = false;
    public float TextureScale = 1f;
    private string text = "";
    private BitmapFontType font;
    private float characterSize;
    /// <summary>
    /// A null value marks the cache stale; the wrap needs a renderer, so it is done in Render and
    /// not in SetText.
    /// </summary>
    private string wrappedText = null;
    private int wrappedForWidth;
    private ZenmevelSize wrappedSize;
    private ZenmevelButtonClickDelegate clickDelegate = null;

    public ZenmevelLabel( string Text, BitmapFontType Font, float CharacterSize )
    {
        this.SetText( Text, Font, CharacterSize );
    }

    public void SetText( string Text, BitmapFontType Font, float CharacterSize )
    {
        // Unchanged input returns early, which keeps the cached wrap.
        if ( Text == this.text && Font == this.font && CharacterSize == this.characterSize )
            return;
        this.text = Text ?? "";
        this.font = Font;
        this.characterSize = CharacterSize;
        this.wrappedText = null;
    }

    public void SetClickDelegate( ZenmevelButtonClickDelegate ClickDelegate )
    {
        this.clickDelegate = ClickDelegate;
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        Color diffuse = Faded( ColorMath.White, Alpha );
        if ( this.Image != null )
        {
            if ( this.UseTextureScale )
                R.DrawImageScaled( this.Image, X, Y, diffuse, ShaderType.Normal, 0f, 0f, this.TextureScale, DrawFrom.UpperLeftScreen, Layer );
            else
                R.DrawImage( this.Image, X, Y, diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, Layer );
        }
        // With no text, only the image is drawn.
        if ( this.text.Length == 0 )
            return;
        // Example: Width 200 and a buffer of 20 wrap at 220. Centering still uses Width, so a
        // 220-wide block starts 10 px left of X.
        int maxWidth = Width + this.AllowedOverflowWidthBuffer;
        if ( this.wrappedText == null || this.wrappedForWidth != maxWidth )
        {
            this.wrappedText = this.text;
            this.wrappedForWidth = maxWidth;
            // The wrapper writes the wrapped string back into wrappedText through ref, and
            // wrappedSize is the size of the wrapped block.
            this.wrappedSize = R.MeasureAndWordWrapSpriteText( ref this.wrappedText, maxWidth, this.font, this.characterSize );
        }
        int x = this.CenterHorizontally ? X + ( Width - this.wrappedSize.Width ) / 2 : X;
        // The text is drawn from the top edge Y, with no vertical centering.
        R.DrawSpriteText( this.wrappedText, x, Y, this.characterSize, diffuse, this.font, DrawIn.ScreenUnits, Layer );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        if ( this.clickDelegate != null )
            this.clickDelegate( WasRightClick );
    }
}
