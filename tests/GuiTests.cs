/*
 * The GUI is driven through the game's own mouse and frame path: tests set Unity's mouse position,
 * feed mouse-down and mouse-up events to the game's mouse check, and render frames through the GUI
 * manager. Before each test a window with three keyboard-navigable buttons and a dropdown is
 * shown, and it is hidden afterwards. The tests then check which delegates logged and which
 * windows are drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GuiTests : IDisposable
{
    /// <summary>
    /// The three buttons sit in column 0 of the navigation map at rows 0 to 2, each logging its own
    /// letter. The dropdown starts with no items and logs each pick.
    /// </summary>
    private class TestWindow : AbstractZenmevelWindow
    {
        public readonly List<string> Log = new List<string>();
        public int PreShows = 0;
        public ZenmevelButton A, B, C;
        public ZenmevelSingleSelectDropdown<string> Dropdown;

        protected override void SubclassInit()
        {
            A = AddButton( 100, 30, "A", r => Log.Add( "A" ) );
            B = AddButton( 100, 30, "B", r => Log.Add( "B" ) );
            C = AddButton( 100, 30, "C", r => Log.Add( "C" ) );
            Dropdown = AddSingleSelect<string>( 100, 30, null, s => Log.Add( "picked " + s ), s => s );
            KeyboardNavigationMap = WindowKeyNavigationMap.Create();
            KeyboardNavigationMap.AddControl( A, 0, 0, 1, 1, true );
            KeyboardNavigationMap.AddControl( B, 0, 1, 1, 1, false );
            KeyboardNavigationMap.AddControl( C, 0, 2, 1, 1, false );
            SetFromControls();
        }

        protected override void SubclassPreShow()
        {
            // The constructor's first show already makes this 1 before any test body runs.
            PreShows++;
        }
    }

    /// <summary>A tooltip's way: takes no mouse input, hides itself after each draw.</summary>
    private class OneShotWindow : AbstractZenmevelWindow
    {
        public int Draws = 0;

        public OneShotWindow()
        {
            CanReceiveMouseInput = false;
        }

        protected override void SubclassPostRender()
        {
            Draws++;
            // Clearing the flag after each draw means the window is drawn again only if something
            // sets the flag before the next frame, which the hover test counts on.
            ShouldBeDrawnNextGUIFrame = false;
        }
    }

    /// <summary>
    /// xUnit builds a new GuiTests for every test, so each test gets its own window. The
    /// constructor shows it and Dispose hides it.
    /// </summary>
    private readonly TestWindow window = new TestWindow();

    public GuiTests()
    {
        // The game's and Unity's screen sizes are set together, so the layout and MoveTo's y flip
        // use the same 800-pixel height.
        Game.Instance.ActualWidth = Screen.width = 1280;
        Game.Instance.ActualHeight = Screen.height = 800;
        window.ShouldBeDrawnNextGUIFrame = true;
        // One frame lays the window out, so each control has its lastAdjustedScreenBounds before a
        // test clicks there.
        Frame();
    }

    public void Dispose()
    {
        // Hiding the window and rendering once leaves it off the screen for whatever frames run
        // next.
        window.ShouldBeDrawnNextGUIFrame = false;
        Frame();
    }

    /// <summary>
    /// The game's mouse update and a GUI frame. With MoveTo and ClickAt it drives the windows of the
    /// menu and HUD tests as well.
    /// </summary>
    internal static void Frame()
    {
        // The mouse location is updated before rendering, so the render sees where MoveTo last put
        // Input.mousePosition.
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        ZenmevelGUIManager.Instance.Render( Game.Instance.renderer );
    }

    internal static void MoveTo( Rect Bounds )
    {
        // Unity's mousePosition counts y up from the bottom, while Rect counts down from the top.
        // A rect at y 100 that is 30 high has its centre at 115, which gives 800 - 115 = 685.
        Input.mousePosition = new Vector3( Bounds.x + Bounds.width / 2, Screen.height - ( Bounds.y + Bounds.height / 2 ), 0 );
    }

    /// <summary>
    /// Presses and releases a button (the left one by default) over the middle of the rect, then runs
    /// a frame.
    /// </summary>
    internal static void ClickAt( Rect Bounds, int Button = 0 )
    {
        MoveTo( Bounds );
        // The press and the release each pass through the game's mouse check as separate events,
        // and only then is a single frame rendered.
        foreach ( EventType type in new[] { EventType.MouseDown, EventType.MouseUp } )
        {
            Event.current = new Event { type = type, button = Button };
            Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
        }
        Frame();
    }

    [Fact]
    public void AClickAtAButtonsScreenBoundsRunsItsDelegate()
    {
        ClickAt( window.B.lastAdjustedScreenBounds );
        Assert.Equal( new[] { "B" }, window.Log );
    }

    [Fact]
    public void AButtonUnderTheEmptyPartOfALineSetStillTakesTheClick()
    {
        // The line set is added after the constructor's layout and sized 100 by 200 from A's
        // corner, so it reaches down over the buttons below A. The frame after it lays it out
        // before the click.
        ZenmevelButtonTextlineSet Lines = window.AddButtonTextlineSet( 100, 200, null, null );
        Lines.childBounds = new Rect( window.A.childBounds.x, window.A.childBounds.y, 100, 200 );
        Frame();
        // The click lands in C's bounds, under the empty part of the line set, and must still
        // reach C.
        ClickAt( window.C.lastAdjustedScreenBounds );
        Assert.Equal( new[] { "C" }, window.Log );
    }

    [Fact]
    public void PopupOkClickedWithTheMouseRunsTheDelegateAndCloses()
    {
        bool okClicked = false;
        Popup.Instance.Show( "Caption", "Body", false, OptOutType.None, r => okClicked = true );
        Frame();
        // This clicks the current control of the popup's keyboard map right after Show, the
        // control the test expects to be OK.
        ClickAt( Popup.Instance.KeyboardNavigationMap.GetCurrentControl().lastAdjustedScreenBounds );
        Assert.True( okClicked );
        Assert.False( Popup.Instance.ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void AReleaseClicksNoWindowThatItsPressOpened()
    {
        // The window starts hidden, so the press at B's former spot finds no visible button there.
        window.ShouldBeDrawnNextGUIFrame = false;
        Frame();
        MoveTo( window.B.lastAdjustedScreenBounds );
        foreach ( EventType type in new[] { EventType.MouseDown, EventType.MouseUp } )
        {
            Event.current = new Event { type = type };
            Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
            window.ShouldBeDrawnNextGUIFrame = true; //as a handler of the press opens it
            // A frame runs after each event, so the window is drawn again before the release
            // arrives.
            Frame();
        }
        Assert.Empty( window.Log );
    }

    [Fact]
    public void DropdownSetFromCodeCallsNoDelegateButAPlayersPickDoes()
    {
        // Setting the items and the selection from code must log nothing. Only a player's pick
        // runs the delegate.
        window.Dropdown.SetItems( new List<string> { "x", "y" } );
        window.Dropdown.SetSelectedItem( "y" );
        Assert.Empty( window.Log );

        Rect face = window.Dropdown.lastAdjustedScreenBounds;
        ClickAt( face );
        // The first click opens the list. The second lands one face height below the face's bottom
        // edge, on the first entry, x.
        ClickAt( new Rect( face.x, face.yMax, face.width, face.height ) );
        Assert.Equal( new[] { "picked x" }, window.Log );
        Assert.Equal( "x", window.Dropdown.GetSelectedItem() );
    }

    [Fact]
    public void KeyboardNavigationSkipsAHiddenButton()
    {
        // With B hidden, one move down from the starting control lands on C, and confirm then runs
        // C's delegate.
        window.B.IsVisible = false;
        window.HandleKeyboardNavigation( KeyBind.Ingame_MoveViewportDown_UKB1 );
        window.HandleKeyboardNavigation( KeyBind.Ingame_ConfirmOrAction2_UKB1 );
        Assert.Equal( new[] { "C" }, window.Log );
    }

    [Fact]
    public void AWindowShownByAHoverIsDrawnInEachFrameOfTheHover()
    {
        OneShotWindow tip = new OneShotWindow();
        // The hover delegate sets the tip to draw in each frame the mouse stays over A, and the
        // tip clears it after every draw. So 3 draws in 3 frames means it was drawn in the same
        // frame as each hover.
        window.A.SetMouseoverDelegate( () => tip.ShouldBeDrawnNextGUIFrame = true );
        MoveTo( window.A.lastAdjustedScreenBounds );
        for ( int i = 0; i < 3; i++ )
            Frame();
        Assert.Equal( 3, tip.Draws );
    }

    [Fact]
    public void PreShowRunsAgainOnASecondShow()
    {
        // The constructor already showed the window once. Hiding it for a frame and showing it
        // again must run SubclassPreShow a second time, giving 2.
        window.ShouldBeDrawnNextGUIFrame = false;
        Frame();
        window.ShouldBeDrawnNextGUIFrame = true;
        Frame();
        Assert.Equal( 2, window.PreShows );
    }
}
