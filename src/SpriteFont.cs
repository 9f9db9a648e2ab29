/// <summary>
/// Glyph metrics of the bitmap fonts, as fractions of the character size, for measuring and word
/// wrap. The engine stand-in draws no glyphs, so every glyph advances by the same width.
/// </summary>
public class SpriteFont
{
    public static readonly SpriteFont[] Lookup = new SpriteFont[(int)BitmapFontType.Length];

    public float GlyphAdvance = 0.6f;
    public float LineHeight = 1.25f;

    /// <summary>
    /// The table is also built on first use, so text can be measured before startup gets here.
    /// </summary>
    static SpriteFont()
    {
        Initialize();
    }

    public static void Initialize()
    {
        for ( int i = 0; i < Lookup.Length; i++ )
            Lookup[i] = new SpriteFont();
    }
}
