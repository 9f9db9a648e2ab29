/*
 * Holds a list and an optional selection. Render draws the face, while RenderExpandedList draws
 * and handles the open list on the GUI_ExpandedDropdown layer while
 * ZenmevelGUIManager.ExpandedDropdown is this control. HandleClick toggles that open state and
 * gives the manager the open area through UpdateExpandedBounds, which Render also calls every
 * frame while the list is open, so the area follows moves and resizes. A pick in the list closes
 * it, stores the selection, and only then calls the delegate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A closed face showing the selected item; a click opens its list (ZenmevelGUIManager.ExpandedDropdown),
/// and picking a row there selects that item and calls the selection-changed delegate. Setting the
/// items or the selection from code calls no delegate. The face delegate returns an IGameImage or a
/// string for the face, the name delegate the same for the rows of the list.
/// </summary>
public class ZenmevelSingleSelectDropdown<T> : AbstractZenmevelControl
{
    private readonly List<T> items = new List<T>();
    private T selectedItem = default( T );
    /// <summary>
    /// This flag is kept apart from selectedItem so that "nothing selected" can be told from a
    /// selected item equal to default(T).
    /// </summary>
    private bool hasSelection = false;
    private readonly ZenmevelSingleSelectSelectionChangedDelegate<T> selectionChanged;
    private readonly ZenmevelSingleSelectItemDelegate<T> faceDelegate;
    private readonly ZenmevelSingleSelectItemDelegate<T> nameDelegate;
    private ZenmevelSingleSelectItemMouseoverDelegate<T> itemMouseover = null;
    /// <summary>
    /// A value of 0 or less means rows use the face's Height.
    /// </summary>
    private int heightPerItemPopup = 0;

    public ZenmevelSingleSelectDropdown( List<T> Items, ZenmevelSingleSelectSelectionChangedDelegate<T> SelectionChanged,
                                         ZenmevelSingleSelectItemDelegate<T> Face, ZenmevelSingleSelectItemDelegate<T> Name )
    {
        this.selectionChanged = SelectionChanged;
        this.faceDelegate = Face;
        this.nameDelegate = Name;
        this.SetItems( Items );
    }

    public T GetSelectedItem()
    {
        return this.selectedItem;
    }

    /// <summary>
    /// Null clears the list. The selection stays only if the new list still holds it.
    /// </summary>
    public void SetItems( List<T> Items )
    {
        this.items.Clear();
        if ( Items != null )
            this.items.AddRange( Items );
        if ( this.hasSelection && !this.items.Contains( this.selectedItem ) )
            this.SetSelectedItem( default( T ) );
    }

    /// <summary>
    /// An item that is null or not in the list leaves nothing selected.
    /// </summary>
    public void SetSelectedItem( T Item )
    {
        // The null check matters only for reference types; Contains compares with the list's
        // default equality.
        this.hasSelection = Item != null && this.items.Contains( Item );
        this.selectedItem = this.hasSelection ? Item : default( T );
    }

    public void SetSelectionToFirstItemIfCurrentlyNull()
    {
        if ( !this.hasSelection && this.items.Count > 0 )
            this.SetSelectedItem( this.items[0] );
    }

    public void SetSelectedItemToRandom()
    {
        if ( this.items.Count > 0 )
            this.SetSelectedItem( this.items[Configuration.PermanentRandom.Next( this.items.Count )] );
    }

    /// <summary>
    /// Row height of the open list; by default the face's height.
    /// </summary>
    public void SetHeightPerItemPopup( int Height )
    {
        this.heightPerItemPopup = Height;
    }

    public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<T> Delegate )
    {
        this.itemMouseover = Delegate;
    }

    private int RowHeight { get { return this.heightPerItemPopup > 0 ? this.heightPerItemPopup : Height; } }

    private Rect GetListBounds()
    {
        // Example: 5 items in 24-pixel rows make a list 120 high.
        int listHeight = this.items.Count * this.RowHeight;
        int y = Y + Height;
        // The list opens above the face only when opening below would pass the screen bottom and
        // the list fits above row 0; otherwise it stays below even if it overflows. Example:
        // Y=500, Height 30, list 120, screen 600: 530+120 = 650 > 600 and 500-120 = 380 ≥ 0, so
        // the list starts at y=380.
        if ( y + listHeight > Game.Instance.ActualHeight && Y - listHeight >= 0 )
            y = Y - listHeight;
        return new Rect( X, y, Width, listHeight );
    }

    private void DrawContent( UnityRenderer R, object Content, int X, int Y, int Width, int Height, float Alpha, DrawLayer Layer )
    {
        IGameImage image = Content as IGameImage;
        if ( image != null )
        {
            // Images are only shrunk to fit, never enlarged: a 200x100 image in a 100x30 box gets
            // min(1, 0.5, 0.3) = 0.3. The Max(1) guards zero-sized images.
            float scale = Mathf.Min( 1f, Mathf.Min( (float)Width / Mathf.Max( 1, image.SpriteWidth ), (float)Height / Mathf.Max( 1, image.SpriteHeight ) ) );
            R.DrawImageScaled( image, X, Y, Faded( ColorMath.White, Alpha ), ShaderType.Normal, 0f, 0f, scale, DrawFrom.UpperLeftScreen, Layer );
        }
        else if ( Content != null )
        {
            // Any other non-null content is drawn as its ToString text in a fixed font at size 14,
            // 6 px from the left and centered vertically; null draws nothing.
            ZenmevelSize size = R.MeasureSpriteText( Content.ToString(), BitmapFontType.SpaceExplorerBlackOutline, 14f );
            R.DrawSpriteText( Content.ToString(), X + 6, Y + ( Height - size.Height ) / 2, 14f, Faded( ColorMath.White, Alpha ),
                              BitmapFontType.SpaceExplorerBlackOutline, DrawIn.ScreenUnits, Layer );
        }
    }

    public override void Render( UnityRenderer R, bool IsHighlighted, float Alpha, DrawLayer Layer )
    {
        // A disabled dropdown draws its face dark gray.
        Color diffuse = Faded( this.IsEnabled ? ColorMath.White : ColorMath.DarkGray, Alpha );
        if ( Game.defSingleSelectLabel != null )
            R.Draw9PartSprite( Game.defSingleSelectLabel, X, Y, Width, Height, true, DrawIn.ScreenUnits, diffuse, Layer );
        if ( this.hasSelection && this.faceDelegate != null )
            this.DrawContent( R, this.faceDelegate( this.selectedItem ), X, Y, Width, Height, Alpha, Layer );
        if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this )
            this.UpdateExpandedBounds();
    }

    /// <summary>
    /// The open list's bounds take in the face too, so a click on the face does not count as outside.
    /// </summary>
    private void UpdateExpandedBounds()
    {
        Rect list = this.GetListBounds();
        // The face and list are joined into one box. With the list above (y 380, height 120) and
        // the face at 500 to 530, the box runs from 380 to 530, 150 high.
        float top = Mathf.Min( list.y, Y );
        ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = new Rect( list.x, top, list.width, Mathf.Max( list.yMax, Y + Height ) - top );
    }

    public override void HandleClick( ZenmevelPoint ScreenPoint, bool WasRightClick, bool IsDoubleClick, bool FromMouse )
    {
        ZenmevelGUIManager manager = ZenmevelGUIManager.Instance;
        // A second click while open closes the list.
        if ( manager.ExpandedDropdown == this )
        {
            manager.ExpandedDropdown = null;
            return;
        }
        manager.ExpandedDropdown = this;
        this.UpdateExpandedBounds();
    }

    public override void RenderExpandedList( UnityRenderer R, bool MouseInside, ClickType Click, bool IsDoubleClick )
    {
        Rect list = this.GetListBounds();
        ZenmevelPoint mouse = ZenmevelMouseInput.Instance.ScreenPoint;
        int hovered = -1;
        if ( MouseInside && list.Contains( mouse.ToVector2() ) )
            hovered = ( mouse.Y - Mathf.RoundToInt( list.y ) ) / this.RowHeight;
        DrawLayer layer = DrawLayer.GUI_ExpandedDropdown;
        for ( int i = 0; i < this.items.Count; i++ )
        {
            // Rows are drawn at full alpha on the expanded-dropdown layer, whatever the face uses.
            int y = Mathf.RoundToInt( list.y ) + i * this.RowHeight;
            if ( Game.defSingleSelectEntry != null )
                R.Draw9PartSprite( i == hovered && Game.defButtonHighlighted != null ? Game.defButtonHighlighted : Game.defSingleSelectEntry,
                                   X, y, Width, this.RowHeight, true, DrawIn.ScreenUnits, ColorMath.White, layer );
            this.DrawContent( R, this.nameDelegate == null ? null : this.nameDelegate( this.items[i] ), X, y, Width, this.RowHeight, 1f, layer );
        }
        if ( hovered < 0 || hovered >= this.items.Count )
        {
            // A recognized click with the mouse inside but off the rows, for example on the face,
            // closes the list without changing the selection.
            if ( MouseInside && Click != ClickType.Unrecognized )
                ZenmevelGUIManager.Instance.ExpandedDropdown = null;
            return;
        }
        T item = this.items[hovered];
        if ( this.itemMouseover != null )
            this.itemMouseover( item );
        // Only left and right clicks pick a row; otherwise the row is just hovered.
        if ( Click != ClickType.Left && Click != ClickType.Right )
            return;
        // The list is closed before the delegate runs, so the delegate sees it closed.
        ZenmevelGUIManager.Instance.ExpandedDropdown = null;
        // Changed is worked out before SetSelectedItem overwrites selectedItem; picking the item
        // already selected calls no delegate.
        bool changed = !this.hasSelection || !EqualityComparer<T>.Default.Equals( item, this.selectedItem );
        this.SetSelectedItem( item );
        if ( changed && this.selectionChanged != null )
            this.selectionChanged( item );
    }
}
