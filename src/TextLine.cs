using System;
using UnityEngine;

/// <summary>
/// One entry of a line set, a flow grid, the message log or a tooltip: text with its font, size and
/// colour, an optional icon, and a Tag for the owner (a string Tag is a stat line's tooltip). One
/// TextLine may sit in several sets at once.
/// </summary>
public class TextLine
{
    public string DrawnText;
    public BitmapFontType Font;
    public float CharacterSize;
    public Color TextColor;
    public IGameImage Icon = null;
    /// <summary>
    /// Width at which the text is word-wrapped.
    /// </summary>
    public int MaxWidth = 400;
    public object Tag = null;
    public Color OverallDiffuse = ColorMath.White;
    public IGameImage OverlayImage = null;
    public Sprite9PartMeshDefinition BackgroundBoxNormal = null;
    public Sprite9PartMeshDefinition BackgroundBoxHighlighted = null;
    /// <summary>
    /// When set, the message log shows the line only until DisplayUntil.
    /// </summary>
    public bool IsDisplayUntilSet = false;
    public DateTime DisplayUntil;

    public TextLine( string Text, BitmapFontType Font, float CharacterSize, Color TextColor )
    {
        this.DrawnText = Text ?? "";
        this.Font = Font;
        this.CharacterSize = CharacterSize;
        this.TextColor = TextColor;
    }

    public TextLine( string Text, BitmapFontType Font, float CharacterSize, Color TextColor, object Tag )
        : this( Text, Font, CharacterSize, TextColor )
    {
        this.Tag = Tag;
    }

    public TextLine( IGameImage Icon, string Text, BitmapFontType Font, float CharacterSize, Color TextColor, int MaxWidth, object Tag )
        : this( Text, Font, CharacterSize, TextColor, Tag )
    {
        this.Icon = Icon;
        this.MaxWidth = MaxWidth;
    }

    public void AddBackgroundBoxTypes( Sprite9PartMeshDefinition Normal, Sprite9PartMeshDefinition Highlighted )
    {
        this.BackgroundBoxNormal = Normal;
        this.BackgroundBoxHighlighted = Highlighted;
    }
}
