/// <summary>
/// A sprite drawn with flipping, skews, an explicit draw size and a UV origin.
/// </summary>
public class SpriteObjectExtended
{
}
