using UnityEngine;

/// <summary>
/// A text that floats up from a point, MovementSpeedY units a frame, for TimeToLive seconds,
/// fading over its last second.
/// </summary>
public class NonSimFloatingText
{
    public DrawIn DrawIn;
    public Vector2 LocationCenter;
    public Color Color;
    private string text;
    private BitmapFontType font;
    private float characterSize, movementSpeedY, remainingTimeToLive;
    private DrawLayer layer;

    public static NonSimFloatingText Create( string Text, BitmapFontType Font, float CharacterSize, float MovementSpeedY, float TimeToLive, DrawLayer Layer )
    {
        NonSimFloatingText result = new NonSimFloatingText();
        result.text = Text;
        result.font = Font;
        result.characterSize = CharacterSize;
        result.movementSpeedY = MovementSpeedY;
        result.remainingTimeToLive = TimeToLive;
        result.layer = Layer;
        result.Color = ColorMath.White;
        return result;
    }

    /// <summary>
    /// Moves the text up; false once its time is over.
    /// </summary>
    public bool UpdateNonSim()
    {
        this.LocationCenter.y -= this.movementSpeedY;
        this.remainingTimeToLive -= Game.Instance.GameDeltaTime;
        return this.remainingTimeToLive > 0;
    }

    public void Render( UnityRenderer R )
    {
        ZenmevelSize size = R.MeasureSpriteText( this.text, this.font, this.characterSize );
        R.DrawSpriteText( this.text, this.LocationCenter.x - size.Width / 2f, this.LocationCenter.y - size.Height / 2f, this.characterSize,
            ColorMath.FromAlphaAndColor( this.Color, this.Color.a * Mathf.Clamp01( this.remainingTimeToLive ) ), this.font, this.DrawIn, this.layer );
    }
}
