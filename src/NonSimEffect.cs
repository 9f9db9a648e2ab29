/// <summary>
/// One effect of a type (smoke, sparks, a blast) playing its type's animation from its first frame
/// for the type's SecondsToLive, at a point or offset from the entity it follows, fading as it ends.
/// </summary>
public class NonSimEffect
{
    private readonly NonSimEffectTypeData typeData;
    private readonly GameEntity followedEntity;
    private readonly float x, y;
    private float age = 0f;

    public NonSimEffect( NonSimEffectTypeData TypeData, GameEntity FollowedEntity, float X, float Y )
    {
        this.typeData = TypeData;
        this.followedEntity = FollowedEntity;
        this.x = X;
        this.y = Y;
    }

    /// <summary>
    /// Ages the effect; false once its time is over.
    /// </summary>
    public bool UpdateNonSim()
    {
        this.age += Game.Instance.GameDeltaTime;
        return this.age < this.typeData.SecondsToLive;
    }

    public void Render( UnityRenderer R, DrawLayer Layer )
    {
        float drawX = this.x, drawY = this.y;
        if ( this.followedEntity != null )
        {
            ZenmevelPoint center = this.followedEntity.CalculateCenterLocationPlusLerp();
            drawX += center.X;
            drawY += center.Y;
        }
        OtherAnimator animator = this.typeData.Animator;
        R.DrawImage( animator.Images[(int)( this.age * animator.FramesPerSecond ) % animator.Images.Count], drawX, drawY,
            ColorMath.FromAlphaAndColor( ColorMath.White, 1f - this.age / this.typeData.SecondsToLive ), ShaderType.Normal, 0f, 0f, DrawFrom.CenterGameUnits, Layer );
    }
}
