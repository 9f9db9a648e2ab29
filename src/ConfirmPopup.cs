/*
 * A single shared confirm dialog. SubclassInit builds a label and two buttons once, and each Show
 * refills the text, stores the two callbacks, lays out the controls and makes the window drawable.
 * The click handlers hide the window and then call the stored callback, which stays set until the
 * next Show.
 */
using UnityEngine;

/// <summary>
/// A modal question with OK and Cancel. Either button, or the cancel key for Cancel, closes the
/// popup before running its delegate, so a delegate may open another popup.
/// </summary>
public class ConfirmPopup : AbstractZenmevelWindow
{
    public static ConfirmPopup Instance = new ConfirmPopup();

    private ZenmevelLabel label;
    private ZenmevelButton btnOK;
    private ZenmevelButton btnCancel;
    private ZenmevelButtonClickDelegate okDelegate = null;
    private ZenmevelButtonClickDelegate cancelDelegate = null;

    private ConfirmPopup()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_ConfirmPopups;
        AllowsKeyboardNavigation = true;
    }

    protected override void SubclassInit()
    {
        label = AddLabel( 20, 20, "" );
        btnOK = AddButton( 150, 30, "", this.HandleOKClick );
        // Cancel is the CancelControl, so the cancel key takes the Cancel path. OK sits in column
        // 0 and Cancel in column 1 of the same row.
        CancelControl = btnCancel = AddButton( 150, 30, "", this.HandleCancelClick );
        KeyboardNavigationMap = WindowKeyNavigationMap.Create();
        KeyboardNavigationMap.AddControl( btnOK, 0, 0, 1, 1, true );
        KeyboardNavigationMap.AddControl( btnCancel, 1, 0, 1, 1, false );
    }

    public void Show( string Header, string Body, ZenmevelButtonClickDelegate OkClicked, ZenmevelButtonClickDelegate CancelClicked )
    {
        this.Show( Header, Body, OkClicked, CancelClicked, Language.Current.GetValue( "OK" ), Language.Current.GetValue( "Cancel" ) );
    }

    /// <summary>
    /// The body is word-wrapped at 550 pixels, with the two buttons centred below it.
    /// </summary>
    public void Show( string Header, string Body, ZenmevelButtonClickDelegate OkClicked, ZenmevelButtonClickDelegate CancelClicked,
                      string OkText, string CancelText )
    {
        // Init precedes every use of label, btnOK and btnCancel, which are assigned only in
        // SubclassInit.
        Init();
        ToolbarText = Header;
        okDelegate = OkClicked;
        cancelDelegate = CancelClicked;
        string text = Body;
        ZenmevelSize textSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, 550, BitmapFontType.MirForParagraphs, 14 );
        label.SetText( text, BitmapFontType.MirForParagraphs, 14 );
        // The label is at least 310 wide, which is the width of both 150-pixel buttons plus their
        // 10-pixel gap, so the button row always fits under it.
        label.childBounds = new Rect( 20, 20, Mathf.Max( textSize.Width, 310 ), textSize.Height );
        btnOK.SetText( OkText );
        btnCancel.SetText( CancelText );
        // Centres the button pair under the label. Example: a 550-wide label puts OK at 20 + (550
        // - 310) / 2 = 140 and Cancel at 140 + 150 + 10 = 300.
        btnOK.childBounds.x = label.childBounds.x + ( label.childBounds.width - 310 ) / 2;
        btnOK.childBounds.y = btnCancel.childBounds.y = label.childBounds.yMax + 10;
        btnCancel.childBounds.x = btnOK.childBounds.xMax + 10;
        SetFromControls( 20, 20, true );
        CenterWindow();
        // Each Show returns keyboard focus to OK.
        KeyboardNavigationMap.SetColumnManually( 0 );
        KeyboardNavigationMap.SetRowManually( 0 );
        ShouldBeDrawnNextGUIFrame = true;
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    private void HandleOKClick( bool WasRightClick )
    {
        ShouldBeDrawnNextGUIFrame = false;
        // A null delegate is allowed; the button then only closes the popup.
        if ( okDelegate != null )
            okDelegate( WasRightClick );
    }

    private void HandleCancelClick( bool WasRightClick )
    {
        ShouldBeDrawnNextGUIFrame = false;
        if ( cancelDelegate != null )
            cancelDelegate( WasRightClick );
    }
}
