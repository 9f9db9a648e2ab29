using UnityEngine;
using Xunit;

public class StartTests
{
    private readonly MainCameraLogic logic = new GameObject().AddComponent<MainCameraLogic>();

    /// <summary>
    /// As the host does: Update, then OnGUI for the frame's Repaint; a key pressed or text typed lasts one frame.
    /// </summary>
    private void Frames( int Count )
    {
        for ( int i = 0; i < Count; i++ )
        {
            Time.deltaTime = 1f / 60f;
            this.logic.Update();
            Event.current = new Event { type = EventType.Repaint };
            this.logic.OnGUI();
            Input.KeysDown.Clear();
            Input.KeysHeld.Clear();
            Input.inputString = "";
        }
    }

    private void PressReturn()
    {
        Input.KeysDown.Add( KeyCode.Return );
        Input.KeysHeld.Add( KeyCode.Return );
        this.Frames( 2 );
    }

    [Fact]
    public void FirstStartCreatesAProfileThenTheMainMenuOpensTheNewWorldPopup()
    {
        if ( FreshGame.Ran( this ) )
            return;
        this.logic.Awake();
        this.logic.Start();
        this.Frames( 20 );
        Assert.True( Game.Instance.HasFinishedInit );
        Assert.True( LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.False( MainMenu.Instance.ShouldBeDrawnNextGUIFrame );

        this.PressReturn(); //the only button: a new profile
        Input.inputString = "Alice";
        this.Frames( 1 );
        this.PressReturn(); //OK
        Assert.Equal( "Alice", Game.Instance.CurrentLocalPlayerProfile.ProfileName );
        Assert.Equal( "Alice", PlayerProfile.LoadFromDisk( "Alice" ).ProfileName );
        Assert.Equal( "Alice", GameSettings.LoadFromDisk().LastProfileNameSelected );
        Assert.False( LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.True( MainMenu.Instance.ShouldBeDrawnNextGUIFrame );

        this.PressReturn(); //the first button: a new world
        Assert.True( StartNewWorldPopup.Instance.ShouldBeDrawnNextGUIFrame );
    }
}
