/// <summary>
/// How a particle pattern spawns effects of one type: one every SecondsBetweenEffects, either
/// following the entity or left where it was made.
/// </summary>
public class NonSimEffectSpawningProfile
{
    public readonly NonSimEffectTypeData TypeData;
    public readonly float SecondsBetweenEffects;
    public readonly bool ShouldStayRelativeToEntity;

    public NonSimEffectSpawningProfile( NonSimEffectTypeData TypeData, float SecondsBetweenEffects, bool ShouldStayRelativeToEntity )
    {
        this.TypeData = TypeData;
        this.SecondsBetweenEffects = SecondsBetweenEffects;
        this.ShouldStayRelativeToEntity = ShouldStayRelativeToEntity;
    }

    public void CreateEffect( GameEntity Entity, ZenmevelPoint Location, float OffsetX, float OffsetY, ref float AccumulatedSeconds )
    {
        this.CreateEffect( Entity, Location, OffsetX, OffsetY, ref AccumulatedSeconds, true );
    }

    /// <summary>
    /// Spawns one effect for each SecondsBetweenEffects in AccumulatedSeconds and takes that time
    /// off it. With StayRelativeToEntity the location is an offset from the entity.
    /// </summary>
    public void CreateEffect( GameEntity Entity, ZenmevelPoint Location, float OffsetX, float OffsetY, ref float AccumulatedSeconds, bool StayRelativeToEntity )
    {
        for ( ; AccumulatedSeconds >= this.SecondsBetweenEffects; AccumulatedSeconds -= this.SecondsBetweenEffects )
            Game.Instance.NonSimEffectsBackground.Add( new NonSimEffect( this.TypeData, StayRelativeToEntity ? Entity : null,
                Location.X + OffsetX, Location.Y + OffsetY ) );
    }
}
