using UnityEngine;

/// <summary>
/// Display data for a control: main text, optional secondary text below, optional bottom image and
/// optional 9-part style.
/// </summary>
public struct ZenmevelGUIContent
{
    public string Text;
    /// <summary>
    /// defaults to white
    /// </summary>
    public Color TextColor;
    /// <summary>
    /// defaults to SpaceExplorer
    /// </summary>
    public BitmapFontType TextFont;
    /// <summary>
    /// defaults to 14
    /// </summary>
    public float TextSize;
    public ZenmevelPoint TextOffset;

    /// <summary>
    /// smaller text displayed below
    /// </summary>
    public string SecondaryText;
    public Color SecondaryTextColor;
    public float SecondaryTextSize;
    public BitmapFontType SecondaryTextFont;
    public ZenmevelPoint SecondaryTextOffset;

    public IGameImage BottomImage;
    public Color BottomImageDiffuseColor;
    public ZenmevelPoint BottomImageOffset;
    public float BottomImageScale;

    /// <summary>
    /// optional, will default to null even if we use 9-part stuff for this control
    /// </summary>
    public Sprite9PartMeshDefinition Style;

    /// <summary>
    /// Returns a fresh value, since this is a struct, with the documented defaults: white 14pt main
    /// text, no secondary text, no image, scale 1 and no style.
    /// </summary>
    public static ZenmevelGUIContent GetNextFree()
    {
        return new ZenmevelGUIContent
        {
            Text = "",
            TextColor = ColorMath.White,
            TextFont = BitmapFontType.SpaceExplorerBlackOutline,
            TextSize = 14f,
            TextOffset = ZenmevelPoint.ZeroZeroPoint,
            SecondaryText = null,
            SecondaryTextColor = ColorMath.AlmostWhite,
            SecondaryTextFont = BitmapFontType.SommetLight,
            SecondaryTextSize = 12f,
            SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint,
            BottomImage = null,
            BottomImageDiffuseColor = ColorMath.White,
            BottomImageOffset = ZenmevelPoint.ZeroZeroPoint,
            BottomImageScale = 1f,
            Style = null
        };
    }
    /// <summary>
    /// Same defaults with only Text replaced.
    /// </summary>
    public static ZenmevelGUIContent GetNextFree(string Text)
    {
        ZenmevelGUIContent result = ZenmevelGUIContent.GetNextFree();
        result.Text = Text;
        return result;
    }
}
