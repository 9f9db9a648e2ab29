using System.Collections.Generic;

/// <summary>
/// A window's controls on a grid of cells for the arrow keys. A control may span several cells.
/// Moving steps cell by cell in one direction to the next control that is visible, enabled and not
/// the current one; with none there, the focus stays where it was.
/// </summary>
public class WindowKeyNavigationMap
{
    private readonly List<AbstractZenmevelControl> controls = new List<AbstractZenmevelControl>();
    private readonly List<int[]> cells = new List<int[]>();
    private int currentColumn = 0;
    private int currentRow = 0;

    public static WindowKeyNavigationMap Create()
    {
        return new WindowKeyNavigationMap();
    }

    public void AddControl( AbstractZenmevelControl Control, int Column, int Row, int ColumnSpan, int RowSpan, bool IsDefaultFocus )
    {
        this.controls.Add( Control );
        this.cells.Add( new int[] { Column, Row, ColumnSpan, RowSpan } );
        if ( IsDefaultFocus )
        {
            this.currentColumn = Column;
            this.currentRow = Row;
        }
    }

    public void SetColumnManually( int Column )
    {
        this.currentColumn = Column;
    }

    public void SetRowManually( int Row )
    {
        this.currentRow = Row;
    }

    private AbstractZenmevelControl GetControlAt( int Column, int Row )
    {
        for ( int i = 0; i < this.cells.Count; i++ )
        {
            int[] c = this.cells[i];
            if ( Column >= c[0] && Column < c[0] + c[2] && Row >= c[1] && Row < c[1] + c[3] )
                return this.controls[i];
        }
        return null;
    }

    private static bool GetIsUsable( AbstractZenmevelControl Control )
    {
        return Control != null && Control.IsVisible && Control.IsEnabled;
    }

    /// <summary>
    /// The focused control, or null when the focused cell is empty, hidden or disabled.
    /// </summary>
    public AbstractZenmevelControl GetCurrentControl()
    {
        AbstractZenmevelControl control = this.GetControlAt( this.currentColumn, this.currentRow );
        return GetIsUsable( control ) ? control : null;
    }

    public void Move( int ColumnStep, int RowStep )
    {
        int maxColumn = 0, maxRow = 0;
        for ( int i = 0; i < this.cells.Count; i++ )
        {
            maxColumn = System.Math.Max( maxColumn, this.cells[i][0] + this.cells[i][2] );
            maxRow = System.Math.Max( maxRow, this.cells[i][1] + this.cells[i][3] );
        }
        AbstractZenmevelControl from = this.GetControlAt( this.currentColumn, this.currentRow );
        for ( int column = this.currentColumn + ColumnStep, row = this.currentRow + RowStep;
              column >= 0 && row >= 0 && column < maxColumn && row < maxRow; column += ColumnStep, row += RowStep )
        {
            AbstractZenmevelControl control = this.GetControlAt( column, row );
            if ( control != from && GetIsUsable( control ) )
            {
                this.currentColumn = column;
                this.currentRow = row;
                return;
            }
        }
    }
}
