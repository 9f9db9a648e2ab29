/// <summary>
/// The sprite objects a draw fills in: one shared object per kind for direct drawing, and a fresh
/// one per delayed draw, since the engine stand-in keeps none of them.
/// </summary>
public class SpriteObjectList
{
    public readonly SpriteObjectNone SpriteObjectNoneDirect = new SpriteObjectNone();
    public readonly SpriteObjectBasic SpriteObjectBasicDirect = new SpriteObjectBasic();
    public readonly SpriteObjectExtended SpriteObjectExtendedDirect = new SpriteObjectExtended();

    public SpriteObjectNone GetNextSpriteObjectNone() { return new SpriteObjectNone(); }
    public SpriteObjectBasic GetNextSpriteObjectBasic() { return new SpriteObjectBasic(); }
    public SpriteObjectExtended GetNextSpriteObjectExtended() { return new SpriteObjectExtended(); }
}
