/// <summary>
/// A label whose text is written into Buffer during the frame; each draw shows what the buffer holds
/// and resets it for the next update.
/// </summary>
public class ZenmevelDoubleBufferedLabel : AbstractZenmevelControl
{
    public readonly ZenmevelCharacterDoubleBuffer Buffer = new ZenmevelCharacterDoubleBuffer();

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        string text = this.Buffer.GetStringAndResetForNextUpdate();
        if ( text.Length > 0 )
            R.DrawSpriteText( text, X, Y, 13f, Faded( ColorMath.White, Alpha ), BitmapFontType.MirForParagraphs, DrawIn.ScreenUnits, Layer );
    }
}
