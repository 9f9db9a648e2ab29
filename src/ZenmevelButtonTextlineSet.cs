/*
 * Draws a column of text lines inside the control's box, wrapping each to Width unless
 * SuppressWordWrap, and stops at the first line that would cross the bottom edge. Render rebuilds
 * drawnLineBounds every frame with one rectangle per drawn line. GetIsUnderPoint, HandleMouseover
 * and HandleClick test the point only against those rectangles, so hit-testing follows the last
 * frame drawn, and nothing is hit before the first Render.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A column of TextLines, each word-wrapped to the set's width unless SuppressWordWrap; lines that no
/// longer fit the height are not drawn. Each line is its own button for hover and clicks.
/// </summary>
public class ZenmevelButtonTextlineSet : AbstractZenmevelControl
{
    public bool CenterTextHorizontally = true;
    public bool SuppressWordWrap = false;
    /// <summary>
    /// Rectangle i of drawnLineBounds belongs to item i, because Render draws from item 0 and never
    /// skips a line.
    /// </summary>
    private readonly List<TextLine> items = new List<TextLine>();
    private readonly List<Rect> drawnLineBounds = new List<Rect>();
    private readonly ZenmevelButtonSetItemClicked<TextLine> itemClicked;
    private ZenmevelButtonSetItemMouseoverDelegate<TextLine> itemMouseover = null;

    public ZenmevelButtonTextlineSet( List<TextLine> Items, ZenmevelButtonSetItemClicked<TextLine> ItemClicked )
    {
        if ( Items != null )
            this.items.AddRange( Items );
        this.itemClicked = ItemClicked;
    }

    public void AddItem( TextLine Item )
    {
        this.items.Add( Item );
    }

    public void ClearItems()
    {
        this.items.Clear();
        // Both lists are cleared together, so an old rectangle cannot map a point to a removed
        // line.
        this.drawnLineBounds.Clear();
    }

    public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<TextLine> Delegate )
    {
        this.itemMouseover = Delegate;
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        this.drawnLineBounds.Clear();
        int y = Y;
        for ( int i = 0; i < this.items.Count; i++ )
        {
            TextLine line = this.items[i];
            string text = line.DrawnText;
            // The wrapped text comes back through ref, so the string drawn below holds the line
            // breaks, and size is the size of the whole wrapped block.
            ZenmevelSize size = this.SuppressWordWrap ? R.MeasureSpriteText( text, line.Font, line.CharacterSize ) :
                R.MeasureAndWordWrapSpriteText( ref text, Width, line.Font, line.CharacterSize );
            if ( y + size.Height > Y + Height )
                break;
            // Centering example: Width 200, text 120 wide gives X+40; unwrapped text wider than
            // Width gives a negative offset and starts left of X.
            int x = this.CenterTextHorizontally ? X + ( Width - size.Width ) / 2 : X;
            R.DrawSpriteText( text, x, y, line.CharacterSize, Faded( line.TextColor, Alpha ), line.Font, DrawIn.ScreenUnits, Layer );
            // The hit rectangle spans the full Width, not just the text, so a click beside
            // centered text still selects the line.
            this.drawnLineBounds.Add( new Rect( X, y, Width, size.Height ) );
            y += size.Height;
        }
    }

    /// <summary>
    /// Only the lines drawn take the mouse, so a control under the empty rest of the box still gets it.
    /// </summary>
    public override bool GetIsUnderPoint( Vector2 Point )
    {
        for ( int i = 0; i < this.drawnLineBounds.Count; i++ )
            if ( this.drawnLineBounds[i].Contains( Point ) )
                return true;
        return false;
    }

    private TextLine GetLineAt( ZenmevelPoint ScreenPoint )
    {
        // The first rectangle holding the point wins, and a point between rectangles or below the
        // last drawn line gives null.
        for ( int i = 0; i < this.drawnLineBounds.Count && i < this.items.Count; i++ )
            if ( this.drawnLineBounds[i].Contains( ScreenPoint.ToVector2() ) )
                return this.items[i];
        return null;
    }

    public override void HandleMouseover( ZenmevelPoint ScreenPoint )
    {
        // The base handler runs before the line lookup, whether or not the point is over a line.
        base.HandleMouseover( ScreenPoint );
        TextLine line = this.GetLineAt( ScreenPoint );
        if ( line != null && this.itemMouseover != null )
            this.itemMouseover( line );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        TextLine line = this.GetLineAt( ScreenPoint );
        // The delegate gets IsDoubleClick before WasRightClick, the reverse of this method's
        // parameter order.
        if ( line != null && this.itemClicked != null )
            this.itemClicked( line, IsDoubleClick, WasRightClick );
    }
}
