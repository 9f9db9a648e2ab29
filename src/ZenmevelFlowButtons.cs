/*
 * Lays items out as tiles in rows of Columns, shows VisibleRows rows starting at firstRow, and
 * maps screen points back to item indices with the same geometry, so drawing, hover and clicks
 * agree. Columns, ColumnWidth and VisibleRows are worked out from childBounds on every use, so
 * resizing takes effect on the next call. A click in the rightmost SCROLLBAR_WIDTH pixels moves
 * firstRow one page. SetItems clamps firstRow, so the view stays in range after the list shrinks.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling grid of item tiles (background box, icon, overlay image, text near the bottom) with a
/// scroll bar at the right: a click on the bar above or below its thumb moves one page.
/// </summary>
public class ZenmevelFlowButtons : AbstractZenmevelControl
{
    private const int SCROLLBAR_WIDTH = 16;
    public int SpacingBetweenRowsY = 0;
    /// <summary>
    /// Where the text sits, measured from the bottom edge of a tile.
    /// </summary>
    public int TextOffsetY = 0;
    private readonly int itemWidth;
    private readonly int itemHeight;
    private readonly List<TextLine> items = new List<TextLine>();
    private readonly ZenmevelButtonSetItemClicked<TextLine> itemClicked;
    private readonly ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseover;
    /// <summary>
    /// This is the index of the top shown row; SetItems and the paging in HandleClick keep it
    /// between 0 and RowCount - VisibleRows.
    /// </summary>
    private int firstRow = 0;

    public ZenmevelFlowButtons( int ItemWidth, int ItemHeight, List<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClicked,
                                ZenmevelButtonSetItemMouseoverDelegate<TextLine> ItemMouseover )
    {
        this.itemWidth = ItemWidth;
        this.itemHeight = ItemHeight;
        this.itemClicked = ItemClicked;
        this.itemMouseover = ItemMouseover;
        this.SetItems( Items );
    }

    public void SetItems( List<TextLine> Items )
    {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
        this.firstRow = Mathf.Clamp( this.firstRow, 0, Mathf.Max( 0, this.RowCount - this.VisibleRows ) );
    }

    public List<TextLine> GetItems()
    {
        return this.items;
    }

    /// <summary>
    /// Example: childBounds width 336 minus 16 for the bar is 320, and 320 / itemWidth 100 gives 3
    /// columns. A control narrower than one tile still gets 1 column.
    /// </summary>
    private int Columns { get { return Mathf.Max( 1, ( Mathf.RoundToInt( this.childBounds.width ) - SCROLLBAR_WIDTH ) / this.itemWidth ); } }
    /// <summary>
    /// The spare width is shared out: 320 / 3 = 106, so each tile sits at the left of a 106-wide
    /// column with 6 px of gap.
    /// </summary>
    private int ColumnWidth { get { return ( Mathf.RoundToInt( this.childBounds.width ) - SCROLLBAR_WIDTH ) / this.Columns; } }
    private int RowStride { get { return this.itemHeight + this.SpacingBetweenRowsY; } }
    /// <summary>
    /// One extra spacing is added because the last visible row needs no gap below it: height 250,
    /// itemHeight 80, spacing 5 gives 255 / 85 = 3 rows.
    /// </summary>
    private int VisibleRows { get { return Mathf.Max( 1, ( Mathf.RoundToInt( this.childBounds.height ) + this.SpacingBetweenRowsY ) / this.RowStride ); } }
    /// <summary>
    /// This rounds up, so a partial last row counts: 7 items in 3 columns gives 3 rows.
    /// </summary>
    private int RowCount { get { return ( this.items.Count + this.Columns - 1 ) / this.Columns; } }

    /// <summary>
    /// The index of the item whose tile holds the point, or -1.
    /// </summary>
    private int GetItemIndexAt( ZenmevelPoint ScreenPoint )
    {
        int x = ScreenPoint.X - X, y = ScreenPoint.Y - Y;
        // Points in the gaps between tiles are rejected. With ColumnWidth 106 and itemWidth 100,
        // x=210 gives 210 % 106 = 104 ≥ 100, so the point is in the gap. The same holds for the
        // row spacing below each tile.
        if ( x < 0 || y < 0 || x >= this.Columns * this.ColumnWidth || x % this.ColumnWidth >= this.itemWidth || y % this.RowStride >= this.itemHeight )
            return -1;
        int row = y / this.RowStride;
        // Example: firstRow 2, 3 columns, point in visible row 1 and column 1 gives (2+1)*3+1 =
        // 10.
        int index = ( this.firstRow + row ) * this.Columns + x / this.ColumnWidth;
        // A point below the last shown row, or in an empty slot of a partial last row, gives -1.
        return row < this.VisibleRows && index < this.items.Count ? index : -1;
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        // A tile is hovered only while the control is highlighted, judged by the current mouse
        // position.
        int hovered = IsHighlighted ? this.GetItemIndexAt( ZenmevelMouseInput.Instance.ScreenPoint ) : -1;
        // This is the exclusive end of the visible items: firstRow 1, 3 visible rows and 3 columns
        // give 12, capped at items.Count.
        int last = Mathf.Min( this.items.Count, ( this.firstRow + this.VisibleRows ) * this.Columns );
        for ( int i = this.firstRow * this.Columns; i < last; i++ )
        {
            TextLine line = this.items[i];
            int x = X + ( i % this.Columns ) * this.ColumnWidth;
            // Rows are placed relative to firstRow, so the top shown row is drawn at Y.
            int y = Y + ( i / this.Columns - this.firstRow ) * this.RowStride;
            Color diffuse = Faded( line.OverallDiffuse, Alpha );
            Sprite9PartMeshDefinition box = i == hovered ? line.BackgroundBoxHighlighted : line.BackgroundBoxNormal;
            if ( box != null )
                R.Draw9PartSprite( box, x, y, this.itemWidth, this.itemHeight, true, DrawIn.ScreenUnits, diffuse, Layer );
            if ( line.Icon != null )
                R.DrawImage( line.Icon, x + ( this.itemWidth - line.Icon.SpriteWidth ) / 2, y + ( this.itemHeight - line.Icon.SpriteHeight ) / 2,
                             diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, Layer );
            if ( line.OverlayImage != null )
                R.DrawImage( line.OverlayImage, x, y, diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, Layer );
            ZenmevelSize size = R.MeasureSpriteText( line.DrawnText, line.Font, line.CharacterSize );
            // The text is centered on the tile width and placed TextOffsetY below the tile's
            // bottom edge.
            R.DrawSpriteText( line.DrawnText, x + ( this.itemWidth - size.Width ) / 2, y + this.itemHeight + this.TextOffsetY, line.CharacterSize,
                              Faded( line.TextColor, Alpha ), line.Font, DrawIn.ScreenUnits, Layer );
        }
        // The bar is drawn only when there are more rows than fit and both scrollbar sprites
        // exist. The paging in HandleClick does not depend on this check.
        if ( this.RowCount > this.VisibleRows && Game.defVerticalScrollbar != null && Game.defVerticalScrollbarThumb != null )
        {
            int barX = X + Width - SCROLLBAR_WIDTH;
            R.Draw9PartSprite( Game.defVerticalScrollbar, barX, Y, SCROLLBAR_WIDTH, Height, true, DrawIn.ScreenUnits, Faded( ColorMath.White, Alpha ), Layer );
            // The thumb's position and length are proportional: Height 300, firstRow 3, RowCount
            // 10 and 3 visible rows put the thumb at Y+90 with a length of 90.
            R.Draw9PartSprite( Game.defVerticalScrollbarThumb, barX, Y + Height * this.firstRow / this.RowCount, SCROLLBAR_WIDTH,
                               Height * this.VisibleRows / this.RowCount, true, DrawIn.ScreenUnits, Faded( ColorMath.White, Alpha ), Layer );
        }
    }

    public override void HandleMouseover( ZenmevelPoint ScreenPoint )
    {
        base.HandleMouseover( ScreenPoint );
        int index = this.GetItemIndexAt( ScreenPoint );
        if ( index >= 0 && this.itemMouseover != null )
            this.itemMouseover( this.items[index] );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        // The bar strip is measured from Width, while the tile layout uses childBounds width.
        if ( ScreenPoint.X >= X + Width - SCROLLBAR_WIDTH )
        {
            // This is the same thumb top as Render; the Max(1) avoids a division by zero when the
            // list is empty.
            int thumbY = Y + Height * this.firstRow / Mathf.Max( 1, this.RowCount );
            // A click above the thumb moves back a page; a click on or below the thumb moves
            // forward a page.
            int page = ScreenPoint.Y < thumbY ? -this.VisibleRows : this.VisibleRows;
            // Example: firstRow 6, RowCount 10, 3 visible rows: 6+3 = 9 is clamped to 7, so the
            // last page is full.
            this.firstRow = Mathf.Clamp( this.firstRow + page, 0, Mathf.Max( 0, this.RowCount - this.VisibleRows ) );
            return;
        }
        int index = this.GetItemIndexAt( ScreenPoint );
        if ( index >= 0 && this.itemClicked != null )
            this.itemClicked( this.items[index], IsDoubleClick, WasRightClick );
    }
}
