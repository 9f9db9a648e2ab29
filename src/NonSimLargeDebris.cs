using UnityEngine;

/// <summary>
/// A large image (a destroyed unit or piece of one) that spins, moves and fades out after a
/// kill. It is gone when RemainingTimeToLive runs out or, with a fade, when it has faded away.
/// </summary>
public class NonSimLargeDebris
{
    public float RemainingTimeToLive;
    private readonly IGameImage image;
    private float x, y, rotationDegrees, age, speedX, speedY, deceleration, whiteness, whitenessFadeSeconds;
    private readonly bool flipX, flipY;
    private readonly float spinDegreesPerSecond, fadeSeconds, fadeDelaySeconds;
    private int xOffset, width;

    /// <param name="FadeSeconds">0 keeps it opaque until its time is over.</param>
    public NonSimLargeDebris( IGameImage Image, int X, int Y, bool FlipX, bool FlipY, float RotationDegrees, float SpinDegreesPerSecond,
        float FadeSeconds, float FadeDelaySeconds, float TimeToLive )
    {
        this.image = Image;
        this.x = X;
        this.y = Y;
        this.flipX = FlipX;
        this.flipY = FlipY;
        this.rotationDegrees = RotationDegrees;
        this.spinDegreesPerSecond = SpinDegreesPerSecond;
        this.fadeSeconds = FadeSeconds;
        this.fadeDelaySeconds = FadeDelaySeconds;
        this.RemainingTimeToLive = TimeToLive;
    }

    /// <summary>
    /// Rises at Speed, slowing by Deceleration each second until it stops.
    /// </summary>
    public NonSimLargeDebris SetToRiseSlowly( float Speed, float Deceleration )
    {
        this.speedY = -Speed;
        this.deceleration = Deceleration;
        return this;
    }

    /// <summary>
    /// Flies off upwards, SpeedUp whatever its sign, and sideways at SpeedX.
    /// </summary>
    public NonSimLargeDebris SetToFlyOffInAnUpwardsDirection( float SpeedX, float SpeedUp )
    {
        this.speedX = SpeedX;
        this.speedY = -Mathf.Abs( SpeedUp );
        return this;
    }

    /// <summary>
    /// The half-piece form: up at SpeedUp, and to the left or the right at SpeedX.
    /// </summary>
    public NonSimLargeDebris SetToFlyOffInAnUpwardsHalfDirection( float SpeedX, float SpeedUp, bool IsLeft )
    {
        return this.SetToFlyOffInAnUpwardsDirection( IsLeft ? -SpeedX : SpeedX, SpeedUp );
    }

    /// <summary>
    /// Starts it flashed white by Whiteness (0 to 1), which wears off over Seconds.
    /// </summary>
    public NonSimLargeDebris SetWhiteness( float Whiteness, float Seconds )
    {
        this.whiteness = Whiteness;
        this.whitenessFadeSeconds = Seconds;
        return this;
    }

    /// <summary>
    /// Draws only the columns from XOffset, Width wide, of the image.
    /// </summary>
    public NonSimLargeDebris ForceXOffsetAndWidth( int XOffset, int Width )
    {
        this.xOffset = XOffset;
        this.width = Width;
        return this;
    }

    private float Alpha
    {
        get { return this.fadeSeconds <= 0 ? 1f : Mathf.Clamp01( 1f - ( this.age - this.fadeDelaySeconds ) / this.fadeSeconds ); }
    }

    public void UpdateNonSim()
    {
        float seconds = Game.Instance.GameDeltaTime;
        this.age += seconds;
        this.RemainingTimeToLive -= seconds;
        this.x += this.speedX * seconds;
        this.y += this.speedY * seconds;
        if ( this.deceleration > 0 )
            this.speedY = Mathf.Min( 0f, this.speedY + this.deceleration * seconds );
        this.rotationDegrees += this.spinDegreesPerSecond * seconds;
        if ( this.whitenessFadeSeconds > 0 )
            this.whiteness = Mathf.Max( 0f, this.whiteness - seconds / this.whitenessFadeSeconds );
        if ( this.Alpha <= 0 )
            this.RemainingTimeToLive = 0;
    }

    public void Render( UnityRenderer R )
    {
        this.Render( R, this.Alpha, ShaderType.Normal );
        if ( this.whiteness > 0 )
            this.Render( R, this.whiteness * this.Alpha, ShaderType.Additive );
    }

    private void Render( UnityRenderer R, float Alpha, ShaderType ShaderType )
    {
        Color color = ColorMath.FromAlphaAndColor( ColorMath.White, Alpha );
        if ( this.width <= 0 )
            R.DrawImage( this.image, this.x, this.y, color, ShaderType, this.rotationDegrees, 0f, this.flipX, this.flipY, false,
                DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebrisBySeries );
        else
            R.DrawImage( this.image, this.x - this.image.SpriteHalfWidth + this.xOffset + this.width / 2f, this.y, color, ShaderType, this.rotationDegrees, 0f,
                this.flipX, this.flipY, this.xOffset, 0f, this.width, this.image.SpriteHeight, false, UVUseType.ExtendedTiled,
                DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_LargeDebrisBySeries );
    }
}
