/// <summary>
/// A nine-slice style: the image, the margins that keep their size while the middle stretches, a
/// draw offset and the padding around the content.
/// </summary>
public class Sprite9PartMeshDefinition
{
    public GameImage Image;
    public int MarginTop, MarginLeft, MarginRight, MarginBottom;
    public int OffsetX, OffsetY;
    public int PaddingTop, PaddingLeft, PaddingRight, PaddingBottom;

    public Sprite9PartMeshDefinition( int MarginTop, int MarginLeft, int MarginRight, int MarginBottom )
    {
        this.MarginTop = MarginTop;
        this.MarginLeft = MarginLeft;
        this.MarginRight = MarginRight;
        this.MarginBottom = MarginBottom;
    }

    public Sprite9PartMeshDefinition Offsets( int OffsetX, int OffsetY )
    {
        this.OffsetX = OffsetX;
        this.OffsetY = OffsetY;
        return this;
    }

    public Sprite9PartMeshDefinition Padding( int PaddingTop, int PaddingLeft, int PaddingRight, int PaddingBottom )
    {
        this.PaddingTop = PaddingTop;
        this.PaddingLeft = PaddingLeft;
        this.PaddingRight = PaddingRight;
        this.PaddingBottom = PaddingBottom;
        return this;
    }
}
