using System.Text;
using UnityEngine;

/// <summary>
/// The game's drawing surface. Every draw queues a not yet loaded image for loading, maps its
/// shader and takes a material from DelayedRenderer; the engine stand-in draws nothing, so that is
/// where a draw ends. Measuring and word wrap are real: window layout depends on them. Colour tags
/// such as "[#ff0000]" inside a text take no width.
/// </summary>
public class UnityRenderer
{
    public static GameImage imgLine, imgLineDashed, imgBasicLine;

    public static int Debug_NumberOfDrawImageCallsToHonorThisCycle = 0;
    public static int Debug_NumberOfDrawImageCallsLastCycle = 0;
    public static int Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;

    public bool UseRenderScale = false;
    public float RenderScale = 1f;
    public bool UseDiffuseOffset = false;
    public bool BaseUseDiffuseAlternative = false;
    public bool UseMiddlingLightingModel = false;

    /// <summary>
    /// Clears the render flags for a new frame.
    /// </summary>
    public void Reset()
    {
        this.UseRenderScale = false;
        this.RenderScale = 1f;
        this.UseDiffuseOffset = false;
        this.BaseUseDiffuseAlternative = false;
        this.UseMiddlingLightingModel = false;
    }

    private void Draw( IGameImage Image, ShaderType ShaderType, bool UseDrawMeshNow )
    {
        Debug_NumberOfDrawImageCallsLastCycle++;
        if ( Image == null || Image.CheckIfNeedsToLoad() )
            return;
        FinalShaderType finalShaderType = Game.Instance.GetFinalShaderType( ShaderType );
        if ( finalShaderType == FinalShaderType.DontDrawAtAll )
            return;
        Image.GetMaterial( finalShaderType, UseDrawMeshNow );
        Debug_NumberOfDrawImageCallsHonoredThisCycle++;
    }

    public void DrawImage( IGameImage Image, float X, float Y, DrawFrom From, DrawLayer Layer )
    { this.Draw( Image, ShaderType.Normal, false ); }
    public void DrawImage( IGameImage Image, float X, float Y, ShaderType ShaderType, float RotationDegrees, float HueShift, DrawFrom From, DrawLayer Layer )
    { this.Draw( Image, ShaderType, false ); }
    public void DrawImage( IGameImage Image, float X, float Y, Color Diffuse, ShaderType ShaderType, float RotationDegrees, float HueShift, DrawFrom From, DrawLayer Layer )
    { this.Draw( Image, ShaderType, false ); }
    public void DrawImage( IGameImage Image, float X, float Y, Color Diffuse, ShaderType ShaderType, float RotationDegrees, float HueShift,
        bool FlipX, bool FlipY, bool UseDrawMeshNow, DrawFrom From, AnchorLocation Anchor, DrawLayer Layer )
    { this.Draw( Image, ShaderType, UseDrawMeshNow ); }
    /// <summary>
    /// Draws the image over DrawWidth x DrawHeight, its UVs starting at UVX/UVY (tiled or stretched).
    /// </summary>
    public void DrawImage( IGameImage Image, float X, float Y, Color Diffuse, ShaderType ShaderType, float RotationDegrees, float HueShift,
        bool FlipX, bool FlipY, float UVX, float UVY, float DrawWidth, float DrawHeight, bool UseDrawMeshNow, UVUseType UVUseType,
        DrawFrom From, AnchorLocation Anchor, DrawLayer Layer )
    { this.Draw( Image, ShaderType, UseDrawMeshNow ); }
    public void DrawImageScaled( IGameImage Image, float X, float Y, Color Diffuse, ShaderType ShaderType, float RotationDegrees, float HueShift,
        float Scale, DrawFrom From, DrawLayer Layer )
    { this.Draw( Image, ShaderType, false ); }
    public void DrawImageScaled( IGameImage Image, float X, float Y, Color Diffuse, ShaderType ShaderType, float RotationDegrees, float HueShift,
        float Scale, bool FlipX, bool FlipY, bool UseDrawMeshNow, DrawFrom From, AnchorLocation Anchor, DrawLayer Layer )
    { this.Draw( Image, ShaderType, UseDrawMeshNow ); }
    public void Draw9PartSprite( Sprite9PartMeshDefinition Mesh, float X, float Y, float Width, float Height, bool UseDrawMeshNow,
        DrawIn DrawIn, Color Diffuse, DrawLayer Layer )
    { this.Draw( Mesh == null ? null : Mesh.Image, ShaderType.Normal, UseDrawMeshNow ); }

    public void DrawLineAngled( float X1, float Y1, float X2, float Y2, float Thickness, Color Diffuse, AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer )
    { this.Draw( imgLine, ShaderType.Normal, false ); }
    /// <summary>
    /// A null image draws the plain line.
    /// </summary>
    public void DrawLineAngled( float X1, float Y1, float X2, float Y2, float Thickness, Color Diffuse, ShaderType ShaderType, IGameImage Image,
        AnchorLocation Anchor, DrawIn DrawIn, DrawLayer Layer )
    { this.Draw( Image ?? imgLine, ShaderType, false ); }
    public void DrawLineAngled( float X1, float Y1, float X2, float Y2, float Thickness, Color Diffuse, ShaderType ShaderType, IGameImage Image,
        int UVX, int UVY, UVUseType UVUseType, DrawIn DrawIn, bool FlipX, bool FlipY, AnchorLocation Anchor, DrawLayer Layer )
    { this.Draw( Image ?? imgLine, ShaderType, false ); }
    public void DrawLineHorizontal( float X1, float X2, float Y, ZenmevelLineType LineType, float Thickness, Color Diffuse, DrawIn DrawIn, DrawLayer Layer )
    { this.Draw( LineType == ZenmevelLineType.Basic ? imgBasicLine : imgLine, ShaderType.Normal, false ); }
    public void DrawLineVertical( float X, float Y1, float Y2, ZenmevelLineType LineType, float Thickness, Color Diffuse, DrawIn DrawIn, DrawLayer Layer )
    { this.Draw( LineType == ZenmevelLineType.Basic ? imgBasicLine : imgLine, ShaderType.Normal, false ); }

    public void DrawSpriteText( string Text, float X, float Y, float CharacterSize, Color Diffuse, BitmapFontType Font, DrawIn DrawIn, DrawLayer Layer )
    { DelayedRenderer.Indirect_TextCount++; }
    public void DrawSpriteText( string Text, float X, float Y, float CharacterSize, Color Diffuse, BitmapFontType Font, SpriteText.Alignment_Type Alignment,
        DrawIn DrawIn, DrawLayer Layer )
    { DelayedRenderer.Indirect_TextCount++; }
    /// <summary>
    /// Draws the text wrapped at MaxWidth on its background, sized to the text plus the padding, both
    /// faded as the fade display type says.
    /// </summary>
    public void DrawSpriteTextAutosized( string Text, float X, float Y, int MaxWidth, int PaddingX, int PaddingY, AnchorLocation Anchor, Color Diffuse,
        BitmapFontType Font, float CharacterSize, DrawIn DrawIn, NonWindowFadeDisplayType Fade, bool UseDrawMeshNow, Sprite9PartMeshDefinition Background, DrawLayer Layer )
    {
        ZenmevelSize size = this.MeasureAndWordWrapSpriteText( ref Text, MaxWidth, Font, CharacterSize );
        Color color = NonWindowFadeDisplayTypeData.Fade( Fade, Diffuse );
        this.Draw9PartSprite( Background, X, Y, size.Width + 2 * PaddingX, size.Height + 2 * PaddingY, UseDrawMeshNow, DrawIn, color, Layer );
        this.DrawSpriteText( Text, X + PaddingX, Y + PaddingY, CharacterSize, color, Font, DrawIn, Layer );
    }

    private static bool IsColorTag( string Text, int Index )
    {
        return Text[Index] == '[' && Index + 8 < Text.Length && Text[Index + 1] == '#' && Text[Index + 8] == ']';
    }

    private static int CountGlyphs( string Text )
    {
        int count = 0;
        for ( int i = 0; i < Text.Length; i++ )
        {
            if ( IsColorTag( Text, i ) )
                i += 8;
            else
                count++;
        }
        return count;
    }

    /// <summary>
    /// Width of the widest line, and the height of one line times the lines ("\n" separates them).
    /// </summary>
    public ZenmevelSize MeasureSpriteText( string Text, BitmapFontType Font, float CharacterSize )
    {
        SpriteFont font = SpriteFont.Lookup[(int)Font];
        string[] lines = Text.Split( '\n' );
        int widest = 0;
        foreach ( string line in lines )
            widest = Mathf.Max( widest, CountGlyphs( line ) );
        return ZenmevelSize.Create( Mathf.CeilToInt( widest * ( font.GlyphAdvance * CharacterSize ) ),
            lines.Length * Mathf.CeilToInt( font.LineHeight * CharacterSize ) );
    }

    /// <summary>
    /// Breaks the text at spaces so that no line is wider than MaxWidth (a longer word keeps a line
    /// of its own), and measures the result.
    /// </summary>
    public ZenmevelSize MeasureAndWordWrapSpriteText( ref string Text, int MaxWidth, BitmapFontType Font, float CharacterSize )
    {
        int maxGlyphs = (int)( MaxWidth / ( SpriteFont.Lookup[(int)Font].GlyphAdvance * CharacterSize ) );
        StringBuilder result = new StringBuilder( Text.Length );
        string[] lines = Text.Split( '\n' );
        for ( int i = 0; i < lines.Length; i++ )
        {
            if ( i > 0 )
                result.Append( '\n' );
            int used = -1;
            foreach ( string word in lines[i].Split( ' ' ) )
            {
                int glyphs = CountGlyphs( word );
                if ( used >= 0 && used + 1 + glyphs > maxGlyphs )
                {
                    result.Append( '\n' );
                    used = -1;
                }
                if ( used >= 0 )
                    result.Append( ' ' );
                result.Append( word );
                used += 1 + glyphs;
            }
        }
        Text = result.ToString();
        return this.MeasureSpriteText( Text, Font, CharacterSize );
    }
}
