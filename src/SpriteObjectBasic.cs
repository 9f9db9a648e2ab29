/// <summary>
/// A sprite drawn with flipping and skews.
/// </summary>
public class SpriteObjectBasic
{
}
