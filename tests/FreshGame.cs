using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using System.Threading;
using UnityEngine;

/// <summary>
/// A copy of its own of the game, the engine stand-in and these tests, for a test that starts the
/// game through MainCameraLogic: there the game starts anew, whatever other tests did to the game
/// of this process, and leaves that game as it was.
/// </summary>
public sealed class FreshGame : AssemblyLoadContext
{
    /// <summary>
    /// Outside a copy: runs the calling test in a new copy, with an empty per-user folder and the
    /// install folder as the working folder, and returns true. Inside one: returns false.
    /// </summary>
    public static bool Ran( object Test, [CallerMemberName] string Method = null )
    {
        if ( GetLoadContext( typeof( FreshGame ).Assembly ) != Default )
            return false;
        EnterInstallFolder();
        Type copy = new FreshGame().LoadFromAssemblyName( Test.GetType().Assembly.GetName() ).GetType( Test.GetType().FullName );
        try
        {
            copy.GetMethod( Method ).Invoke( Activator.CreateInstance( copy ), null );
        }
        catch ( TargetInvocationException e )
        {
            ExceptionDispatchInfo.Throw( e.InnerException );
        }
        return true;
    }

    /// <summary>An empty per-user folder, and the install folder (beside the data folder) as the working folder.</summary>
    public static void EnterInstallFolder()
    {
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        string root = AppContext.BaseDirectory;
        while ( !Directory.Exists( Path.Combine( root, "RuntimeData" ) ) )
            root = Path.GetDirectoryName( root.TrimEnd( '/' ) );
        Directory.SetCurrentDirectory( root );
    }

    /// <summary>
    /// As the host runs a frame: Update, then OnGUI for the frame's event (if not a Repaint, of the
    /// mouse button given) and the Repaint; a key pressed or held or text typed lasts one frame.
    /// </summary>
    public static void Frame( MainCameraLogic Logic, EventType Type = EventType.Repaint, int Button = 0 )
    {
        Time.deltaTime = 1f / 60f;
        Logic.Update();
        foreach ( EventType type in Type == EventType.Repaint ? new[] { Type } : new[] { Type, EventType.Repaint } )
        {
            Event.current = new Event { type = type, button = Button };
            Logic.OnGUI();
        }
        Input.KeysDown.Clear();
        Input.KeysHeld.Clear();
        Input.inputString = "";
    }

    /// <summary>A key pressed in one frame and seen released in the next.</summary>
    public static void Press( MainCameraLogic Logic, KeyCode Key )
    {
        Input.KeysDown.Add( Key );
        Input.KeysHeld.Add( Key );
        Frame( Logic );
        Frame( Logic );
    }

    /// <summary>
    /// The game started as the host does for a player who has played before, and a new campaign
    /// begun from its main menu, played once the city map has faded in.
    /// </summary>
    public static MainCameraLogic StartCampaign()
    {
        MainCameraLogic logic = new GameObject( "Main Camera" ).AddComponent<MainCameraLogic>();
        logic.Awake();
        logic.Start();
        Game.Instance.GameSettings.LastProfileNameSelected = "Ann";
        new PlayerProfile( "Ann" ).SaveToDisk();
        while ( !Game.Instance.HasFinishedInit )
            Frame( logic );
        List<GameEntityTypeData> exos = GameEntityTypeData.ExoList_Basic;
        MainMenu.Instance.StartGameButton_HandleClick( CityMapType.PortCity, GeneralDifficulty.Easy, CommanderType.Axis, exos[0].Type, exos[1].Type, exos[2].Type,
                                                       exos[3].Type, new List<ConductType>(), false, false, "" );
        WaitForFades( logic );
        return logic;
    }

    /// <summary>
    /// Lets the orders given and the screen fades (which hold the keys back) run out, as a player
    /// waits for them.
    /// </summary>
    public static void WaitForFades( MainCameraLogic Logic )
    {
        Stopwatch watch = Stopwatch.StartNew();
        while ( ( Game.Instance.GetHasQueuedAbilityUses() || Game.Instance.QueuedCrossChunkEffects.Count > 0 ) && watch.Elapsed.TotalSeconds < 15 )
        {
            Frame( Logic );
            Thread.Sleep( 1 ); //images load in the background
        }
    }

    protected override Assembly Load( AssemblyName Name )
    {
        return Name.Name == "Game" || Name.Name == "Stubs" || Name.Name == "Game.Tests" ? this.LoadFromAssemblyPath( Path.Combine( AppContext.BaseDirectory, Name.Name + ".dll" ) ) : null;
    }
}
