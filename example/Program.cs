// The host: what the engine's player loop does for the game. It runs MainCameraLogic's messages
// frame by frame and turns lines on standard input into the engine stand-in's mouse, keys and text.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
    private const float FRAME_SECONDS = 1f / 60f;
    private static MainCameraLogic logic;
    private static int frameCount = 0;

    public static void Main()
    {
        // As a player is installed: its data folder beside RuntimeData/, started in that folder (the
        // game finds RuntimeData/ from the data folder on Windows, from the working folder elsewhere).
        string root = AppContext.BaseDirectory;
        while ( !Directory.Exists( Path.Combine( root, "RuntimeData" ) ) )
            root = Path.GetDirectoryName( root.TrimEnd( '/', '\\' ) );
        Directory.SetCurrentDirectory( root );
        Application.dataPath = Path.Combine( root, "Data" );

        logic = new GameObject( "Main Camera" ).AddComponent<MainCameraLogic>();
        logic.Awake();
        logic.OnApplicationFocus( true );
        logic.Start();
        string line;
        while ( !Application.QuitRequested && ( line = Console.ReadLine() ) != null )
        {
            string[] words = line.Trim().Split( ' ', 2 );
            string rest = words.Length > 1 ? words[1] : "";
            string[] args = rest.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
            switch ( words[0] )
            {
                case "mouse":
                    MoveMouse( int.Parse( args[0] ), int.Parse( args[1] ) );
                    Frames( 1 );
                    break;
                case "click":
                    if ( args.Length > 2 )
                        MoveMouse( int.Parse( args[1] ), int.Parse( args[2] ) );
                    int button = args[0] == "right" ? 1 : 0;
                    Frames( 1, MouseEvent( EventType.MouseDown, button ) );
                    Frames( 1, MouseEvent( EventType.MouseUp, button ) );
                    Frames( 2 );
                    break;
                case "key":
                    Press( Key( rest ) );
                    Release( Key( rest ) );
                    Frames( 1 );
                    break;
                case "hold":
                    Press( Key( rest ) );
                    break;
                case "release":
                    Release( Key( rest ) );
                    break;
                case "type":
                    Input.inputString = rest;
                    Frames( 1 );
                    break;
                case "wheel":
                    Input.mouseScrollDelta = new Vector2( 0, float.Parse( rest ) );
                    Event wheel = MouseEvent( EventType.ScrollWheel, 0 );
                    wheel.delta = new Vector2( 0, -float.Parse( rest ) );
                    Frames( 1, wheel );
                    break;
                case "frames":
                    Frames( int.Parse( rest ) );
                    break;
                case "state":
                    Console.Write( "RunStatus " + Game.Instance.RunStatus + "; open:" );
                    foreach ( AbstractZenmevelWindow window in ZenmevelGUIManager.Instance.AllWindows )
                        if ( window.ShouldBeDrawnNextGUIFrame )
                        {
                            Console.Write( " " + window.GetType().Name + " " + window.windowBoxBounds );
                            if ( rest == "buttons" )
                                WriteButtons( window );
                        }
                    Console.WriteLine();
                    if ( rest == "map" )
                        WriteMap();
                    break;
                case "quit":
                    Application.Quit();
                    break;
            }
        }
        logic.OnApplicationQuit();
    }

    /// <summary>
    /// What a player would see of a window's buttons: each visible one's text and centre point.
    /// </summary>
    private static void WriteButtons( AbstractZenmevelWindow Window )
    {
        var flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        var controls = (List<AbstractZenmevelControl>)typeof( AbstractZenmevelWindow ).GetField( "Controls", flags ).GetValue( Window );
        foreach ( AbstractZenmevelControl control in controls )
            if ( control is ZenmevelButton && control.IsVisible )
                Console.Write( " [" + typeof( ZenmevelButton ).GetField( "text", flags ).GetValue( control ) + " " +
                               (int)control.lastAdjustedScreenBounds.center.x + " " + (int)control.lastAdjustedScreenBounds.center.y + "]" );
    }

    /// <summary>
    /// What a player would see of the map: the city-map nodes, or the units of the mission, with
    /// their screen points.
    /// </summary>
    private static void WriteMap()
    {
        if ( !World.Instance.GetIsInMission() )
            foreach ( CityMapNode node in World.Instance.AllCityMapNodes )
            {
                if ( node.CalculateShouldDraw() )
                    WriteAt( node.TypeData.Type + " " + node.State + ( node.GetFogOfWarDistance() <=
                             World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() ? " in reach" : "" ), node.Location );
            }
        else
            foreach ( GameEntity entity in World.Instance.AllGameEntities )
                if ( entity.GetMutable().CurrentMapTile != null )
                    WriteAt( entity.TypeData.Type + " health " + entity.GetMutable().CalculateCurrentHealth(), entity.GetMutable().CurrentMapTile.CalculateCenterPoint() );
    }

    private static void WriteAt( string What, ZenmevelPoint WorldPoint )
    {
        ZenmevelPoint screen = Game.Instance.PointToCursor( WorldPoint );
        Console.WriteLine( "  " + What + " at " + screen.X + " " + screen.Y );
    }

    /// <summary>
    /// X and Y in pixels from the top-left corner, as the game's GUI counts them.
    /// </summary>
    private static void MoveMouse( int X, int Y )
    {
        Input.mousePosition = new Vector3( X, Screen.height - Y, 0 );
    }

    private static Event MouseEvent( EventType Type, int Button )
    {
        return new Event { type = Type, button = Button, clickCount = 1,
                           mousePosition = new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y ) };
    }

    private static KeyCode Key( string Name )
    {
        return (KeyCode)Enum.Parse( typeof( KeyCode ), Name, true );
    }

    private static void Press( KeyCode Key )
    {
        Input.KeysHeld.Add( Key );
        Input.KeysDown.Add( Key );
        if ( Key == KeyCode.Backspace )
            Input.inputString = "\b"; //as the engine reports it to the focused text box
        Frames( 1, new Event { type = EventType.KeyDown, keyCode = Key } );
    }

    private static void Release( KeyCode Key )
    {
        Input.KeysHeld.Remove( Key );
        Frames( 1, new Event { type = EventType.KeyUp, keyCode = Key } );
    }

    /// <summary>
    /// Runs Count frames: Update, then OnGUI for each given event and a closing Repaint. What was
    /// pressed, typed or scrolled lasts one frame.
    /// </summary>
    private static void Frames( int Count, params Event[] Events )
    {
        for ( int i = 0; i < Count && !Application.QuitRequested; i++ )
        {
            Time.deltaTime = FRAME_SECONDS;
            Time.time = ++frameCount * FRAME_SECONDS; //not summed, which gathers float error: 60 frames to each second
            logic.Update();
            List<Event> all = new List<Event>( i == 0 ? Events : new Event[0] );
            all.Add( new Event { type = EventType.Repaint } );
            foreach ( Event e in all )
            {
                Event.current = e;
                logic.OnGUI();
            }
            Input.KeysDown.Clear();
            Input.inputString = "";
            Input.mouseScrollDelta = Vector2.zero;
        }
    }
}
