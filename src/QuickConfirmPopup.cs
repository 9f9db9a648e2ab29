using UnityEngine;

/// <summary>
/// A small modal question answered with the mouse anywhere on the map: the game sends a right click
/// to HandleConfirmClick and a left click to HandleCancelClick.
/// </summary>
public class QuickConfirmPopup : AbstractZenmevelWindow
{
    public static QuickConfirmPopup Instance = new QuickConfirmPopup();

    private ZenmevelLabel label;
    private ZenmevelButtonClickDelegate confirmDelegate = null;
    private ZenmevelButtonClickDelegate cancelDelegate = null;

    private QuickConfirmPopup()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_LesserPopups;
    }

    protected override void SubclassInit()
    {
        label = AddLabel( 20, 20, "" );
    }

    public void Show( string Header, string Body, ZenmevelButtonClickDelegate Confirmed, ZenmevelButtonClickDelegate Cancelled )
    {
        Init();
        ToolbarText = Header;
        confirmDelegate = Confirmed;
        cancelDelegate = Cancelled;
        string text = Body;
        ZenmevelSize textSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, 400, BitmapFontType.MirForParagraphs, 14 );
        label.SetText( text, BitmapFontType.MirForParagraphs, 14 );
        label.childBounds = new Rect( 0, 0, textSize.Width, textSize.Height );
        SetFromControls();
        CenterWindow();
        ShouldBeDrawnNextGUIFrame = true;
    }

    public void HandleConfirmClick()
    {
        ShouldBeDrawnNextGUIFrame = false;
        if ( confirmDelegate != null )
            confirmDelegate( true );
    }

    public void HandleCancelClick()
    {
        ShouldBeDrawnNextGUIFrame = false;
        if ( cancelDelegate != null )
            cancelDelegate( false );
    }
}
