/*
 * Drives the game from a fresh start through MainCameraLogic in the order the host uses: Awake,
 * Start, then frames through FreshGame.Frame, with key presses through FreshGame.Press. Each test
 * returns without checks when FreshGame.Ran(this) is true.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// A new GameObject with its own MainCameraLogic for each test instance.
    /// </summary>
    private readonly MainCameraLogic logic = new GameObject().AddComponent<MainCameraLogic>();

    [Fact]
    public void FirstStartCreatesAProfileThenTheMainMenuOpensTheNewWorldPopup()
    {
        if ( FreshGame.Ran( this ) )
            return;
        this.logic.Awake();
        this.logic.Start();
        // Twenty frames let the multi-stage init finish; with no profile yet, the profile window
        // is shown instead of the main menu.
        for ( int i = 0; i < 20; i++ )
            FreshGame.Frame( this.logic );
        Assert.True( Game.Instance.HasFinishedInit );
        Assert.True( LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.False( MainMenu.Instance.ShouldBeDrawnNextGUIFrame );

        FreshGame.Press( this.logic, KeyCode.Return ); //the only button: a new profile
        // Sets the typed text, then one frame passes before OK is pressed.
        Input.inputString = "Alice";
        FreshGame.Frame( this.logic );
        FreshGame.Press( this.logic, KeyCode.Return ); //OK
        Assert.Equal( "Alice", Game.Instance.CurrentLocalPlayerProfile.ProfileName );
        // The profile is on disk, and the settings remember it as the last one selected.
        Assert.Equal( "Alice", PlayerProfile.LoadFromDisk( "Alice" ).ProfileName );
        Assert.Equal( "Alice", GameSettings.LoadFromDisk().LastProfileNameSelected );
        Assert.False( LoadProfileWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.True( MainMenu.Instance.ShouldBeDrawnNextGUIFrame );

        FreshGame.Press( this.logic, KeyCode.Return ); //the first button: a new world
        Assert.True( StartNewWorldPopup.Instance.ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void SixtyFramesToEachSecondReadAsSixtyFramesPerSecond()
    {
        if ( FreshGame.Ran( this ) )
            return;
        this.logic.Awake();
        this.logic.Start();
        // 5 * 60 = 300 frames, with Time.time running from 1/60 s to exactly 5 s.
        for ( int frame = 1; frame <= 5 * 60; frame++ )
        {
            Time.time = frame / 60f; //as the host runs 60 frames to each second
            FreshGame.Frame( this.logic );
        }
        Assert.Equal( 60f, Game.AverageFramesPerSecond );
    }
}
