/*
 * Runs two copies of the game side by side and steers them by reflection, because the game and
 * stub types come from assemblies each Machine loads by name at run time rather than from
 * compile-time references. A Machine builds its camera component, feeds the stub engine's statics
 * each frame and then calls Update and OnGUI, the way the engine would. RunUntil steps every given
 * Machine together until a condition holds, so host and client traffic on the loopback port moves
 * forward in lockstep. The single test is a sequence whose later steps depend on earlier ones. It
 * goes from hosting, joining and playing a mission to chat, kicking, rehosting and a refused
 * version.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Xunit;

/// <summary>
/// A host and a client on loopback in one process: each is its own copy of the game and the engine
/// stand-in (a FreshGame), so that each has its own Game, World and windows, and each runs frame by
/// frame through MainCameraLogic as the engine would.
/// </summary>
public class MultiplayerTests
{
    /// <summary>
    /// One running game. Each call into it goes through Type lookups in its own loaded assemblies,
    /// and values come back as dynamic or boxed objects.
    /// </summary>
    private sealed class Machine
    {
        /// <summary>
        /// The Game and Stubs assemblies as this machine's FreshGame loaded them. Stub finds engine
        /// types in stubs under the UnityEngine namespace.
        /// </summary>
        private readonly Assembly game, stubs;
        /// <summary>
        /// The MainCameraLogic component added to the stub camera. It is dynamic so Awake, Start,
        /// Update and OnGUI can be called without a compile-time type.
        /// </summary>
        private readonly dynamic logic;

        /// <summary>
        /// Setup order: dataPath is set, the camera and component are created, then Awake and Start
        /// run, then port and profile are set, and then frames run until HasFinishedInit.
        /// </summary>
        public Machine( string Profile, int Port )
        {
            FreshGame copy = new FreshGame();
            this.game = copy.LoadFromAssemblyName( new AssemblyName( "Game" ) );
            this.stubs = copy.LoadFromAssemblyName( new AssemblyName( "Stubs" ) );
            // Points the stub's dataPath at the Data folder under the current directory, which the
            // test has already changed before any Machine is built.
            this.Stub( "Application" ).GetField( "dataPath" ).SetValue( null, Path.Combine( Directory.GetCurrentDirectory(), "Data" ) );
            dynamic camera = Activator.CreateInstance( this.Stub( "GameObject" ), "Main Camera" );
            // AddComponent is generic, so it is closed over this machine's MainCameraLogic type
            // through MakeGenericMethod before it is invoked.
            this.logic = camera.GetType().GetMethod( "AddComponent" ).MakeGenericMethod( this.game.GetType( "MainCameraLogic" ) ).Invoke( camera, null );
            this.logic.Awake();
            this.logic.Start();
            // Set after Start, so GameSettings must already exist on Game.Instance by this point.
            this.Game.GameSettings.NetworkPort = Port;
            this.Game.GameSettings.LastProfileNameSelected = Profile;
            ( (dynamic)Activator.CreateInstance( this.game.GetType( "PlayerProfile" ), Profile ) ).SaveToDisk();
            // Unlike RunUntil, this loop has no time limit.
            while ( !this.Game.HasFinishedInit )
                this.Frame();
        }

        private Type Stub( string Name )
        {
            return this.stubs.GetType( "UnityEngine." + Name );
        }

        /// <summary>
        /// Tries a public static field first and then a property of that name. A name that is
        /// neither makes GetProperty return null, and the call throws.
        /// </summary>
        public dynamic Static( string Type, string Member )
        {
            Type type = this.game.GetType( Type );
            return type.GetField( Member ) != null ? type.GetField( Member ).GetValue( null ) : type.GetProperty( Member ).GetValue( null );
        }

        /// <summary>
        /// Passes a null target, so only static methods can be called this way.
        /// </summary>
        public object Invoke( string Type, string Method, params object[] Arguments )
        {
            return this.game.GetType( Type ).GetMethod( Method ).Invoke( null, Arguments );
        }

        public void SetStatic( string Type, string Field, object Value )
        {
            this.game.GetType( Type ).GetField( Field ).SetValue( null, Value );
        }

        public dynamic Game { get { return this.Static( "Game", "Instance" ); } }
        public dynamic World { get { return this.Static( "World", "Instance" ); } }

        /// <summary>
        /// Parses into the enum type from this machine's game assembly. Callers cast the boxed
        /// result to dynamic so the binder matches it against that assembly's parameter types.
        /// </summary>
        public object Enum( string Type, string Name )
        {
            return System.Enum.Parse( this.game.GetType( Type ), Name );
        }

        /// <summary>
        /// deltaTime is fixed at 1/60, so each frame advances game time by the same amount whatever
        /// the wall clock does.
        /// </summary>
        public void Frame()
        {
            this.Stub( "Time" ).GetField( "deltaTime" ).SetValue( null, 1f / 60f );
            Type eventType = this.Stub( "Event" );
            // A fresh Repaint event becomes Event.current before Update and OnGUI, so the GUI code
            // sees a repaint pass each frame.
            dynamic repaint = Activator.CreateInstance( eventType );
            repaint.type = (dynamic)System.Enum.Parse( this.Stub( "EventType" ), "Repaint" );
            eventType.GetField( "current" ).SetValue( null, repaint );
            this.logic.Update();
            this.logic.OnGUI();
        }

        /// <summary>Presses the confirm key in a window, as the key dispatcher hands it on.</summary>
        public void Confirm( dynamic Window )
        {
            Window.HandleKeyboardNavigation( (dynamic)this.Enum( "KeyBind", "Ingame_ConfirmOrAction2_UKB1" ) );
        }

        /// <summary>Opens the chat line (as its key does), types Text and presses Return.</summary>
        public void Chat( string Text )
        {
            // Show opens the popup, and the text is placed straight into its input box.
            dynamic popup = this.Static( "ChatPopup", "Instance" );
            popup.Show();
            popup.txtInput.SetText( Text );
            dynamic keys = this.Stub( "Input" ).GetField( "KeysDown" ).GetValue( null );
            // Return stays in the stub's KeysDown for exactly one frame. Clearing it afterwards
            // keeps the next frame from sending the line again.
            keys.Add( (dynamic)System.Enum.Parse( this.Stub( "KeyCode" ), "Return" ) );
            this.Frame();
            keys.Clear();
        }

        /// <summary>
        /// Does a substring match on DrawnText over the manager's private localMessages list, so a
        /// name or colour prefix around the text still matches.
        /// </summary>
        public bool HasMessage( string Text )
        {
            object manager = this.Static( "ZenmevelGUIManager", "Instance" );
            foreach ( dynamic line in (IEnumerable)manager.GetType().GetField( "localMessages", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( manager ) )
                if ( ( (string)line.DrawnText ).Contains( Text ) )
                    return true;
            return false;
        }
    }

    /// <summary>
    /// Checks the condition before each round, then frames every machine in the given order and
    /// sleeps 5 ms. The Assert fails the test once 15 seconds of wall time have passed.
    /// </summary>
    private static void RunUntil( Func<bool> Condition, params Machine[] Machines )
    {
        Stopwatch watch = Stopwatch.StartNew();
        while ( !Condition() )
        {
            Assert.True( watch.Elapsed.TotalSeconds < 15, "timed out" );
            foreach ( Machine machine in Machines )
                machine.Frame();
            System.Threading.Thread.Sleep( 5 );
        }
    }

    [Fact]
    public void ClientFindsAndJoinsTheHostPlaysChatsIsKickedAndAnotherVersionIsRefused()
    {
        string oldDirectory = Directory.GetCurrentDirectory();
        FreshGame.EnterInstallFolder();
        // Binding to port 0 lets the operating system choose a free port. The listener is then
        // stopped, and both machines are given that number.
        TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
        probe.Start();
        int port = ( (IPEndPoint)probe.LocalEndpoint ).Port;
        probe.Stop();
        // The host is built before the client, and both use the same port.
        Machine host = new Machine( "Host", port );
        Machine client = new Machine( "Guest", port );
        try
        {
            // The host starts a multiplayer campaign and listens.
            host.Static( "MainMenu", "Instance" ).StartGameButton_HandleClick( (dynamic)host.Enum( "CityMapType", "PortCity" ),
                (dynamic)host.Enum( "GeneralDifficulty", "Medium" ), (dynamic)host.Enum( "CommanderType", "Axis" ),
                (dynamic)host.Enum( "GameEntityType", "PlayerChassis_Science1" ), (dynamic)host.Enum( "GameEntityType", "PlayerChassis_Siege1" ),
                (dynamic)host.Enum( "GameEntityType", "PlayerChassis_Sniper1" ), (dynamic)host.Enum( "GameEntityType", "PlayerChassis_Assault1" ),
                (dynamic)Activator.CreateInstance( typeof( System.Collections.Generic.List<> ).MakeGenericType( host.Enum( "ConductType", "None" ).GetType() ) ),
                true, false, "" );
            Assert.True( host.Static( "NetworkServerWrapper", "Instance" ).IsServerRunning );

            // The client's join window finds the host and joins the first one found.
            Action<Machine> join = Joining =>
            {
                dynamic find = Joining.Static( "FindLANGameWindow", "Instance" );
                find.ShouldBeDrawnNextGUIFrame = true;
                Joining.Frame();
                // Waits for exactly one found server, so the confirm below can only join this
                // host.
                RunUntil( () => (int)find.GetType().GetField( "serversFound", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( find ) == 1, host, Joining );
                Joining.Confirm( find );
            };
            join( client );
            // Done once the client's game is Running and its local account is set.
            RunUntil( () => client.Game.RunStatus.ToString() == "Running" && client.Game.LocalPlayerAccount != null, host, client );
            // Equal node counts on both sides show the host's city map reached the client.
            Assert.Equal( (int)host.World.AllCityMapNodes.Count, (int)client.World.AllCityMapNodes.Count );
            Assert.Equal( "Guest", (string)client.Game.LocalPlayerAccount.Username );
            int guestID = client.Game.LocalPlayerAccount.PlayerPrimaryKeyID;
            // The host's own record of the guest, looked up by the primary key the client was
            // given.
            dynamic guestOnHost = host.World.GetPlayerAccountByPrimaryID( guestID );
            Assert.True( guestOnHost.DoNotReferenceOnClient_IsConnected );

            // The client clicks a city-map node in its deployment range: the host generates the mission and both play it.
            dynamic node = null;
            // Takes the first node that is NotAttempted, has a mission map, and whose fog-of-war
            // distance is within the commander's deployment range.
            foreach ( dynamic n in client.World.AllCityMapNodes )
                if ( node == null && n.State.ToString() == "NotAttempted" && n.TypeData.MissionMapType.ToString() != "None" &&
                     n.GetFogOfWarDistance() <= client.World.CommanderData.GetEffectiveCityMapDeploymentRange() )
                    node = n;
            // Setting the hovered-node static and then calling CheckForClickAction(true) stands in
            // for clicking on that node.
            client.SetStatic( "WorldMapTile", "CityMapNodeBeingHoveredOver", node );
            Assert.True( client.Game.CheckForClickAction( true ) );
            int nodeID = node.PrimaryKeyID;
            // The mission counts as started once both worlds report the same source node ID.
            RunUntil( () => host.World.MissionFromCityMapNodeID == nodeID && client.World.MissionFromCityMapNodeID == nodeID, host, client );
            Assert.Equal( (int)host.World.AllMapTilesAbsolutelyEverything.Count, (int)client.World.AllMapTilesAbsolutelyEverything.Count );

            // Chat goes both ways, once the fades into the mission are over (they hold the keyboard).
            RunUntil( () => host.Game.QueuedCrossChunkEffects.Count == 0 && client.Game.QueuedCrossChunkEffects.Count == 0, host, client );
            client.Chat( "hello from the guest" );
            RunUntil( () => host.HasMessage( "hello from the guest" ) && client.HasMessage( "hello from the guest" ), host, client );
            host.Chat( "hello from the host" );
            RunUntil( () => client.HasMessage( "hello from the host" ), host, client );

            // The mission is won: its days pass once, on the host and on the client.
            int daysLeft = host.World.DaysLeft - node.TypeData.DaysToElapseOnEnd;
            host.Game.QueueAbilityUse( (dynamic)host.Invoke( "QueuedAbilityUse", "Create", host.Enum( "AbilityType", "DeclareMissionVictory" ) ) );
            // After the client reaches the expected count, 30 more frames run on each side. The
            // asserts below then confirm that neither side took the days off a second time.
            RunUntil( () => client.World.DaysLeft == daysLeft, host, client );
            for ( int i = 0; i < 30; i++ )
            {
                host.Frame();
                client.Frame();
            }
            Assert.Equal( daysLeft, (int)host.World.DaysLeft );
            Assert.Equal( daysLeft, (int)client.World.DaysLeft );

            // The host's kick command, after one that named the host itself, sends the client back to its main menu with the reason.
            host.Chat( "cmd:kick_player " + host.Game.LocalPlayerAccount.PlayerPrimaryKeyID );
            host.Chat( "cmd:kick_player " + guestID );
            // The text checked is the localisation key name, as HasMessage sees it in the drawn
            // line.
            RunUntil( () => client.HasMessage( "MessageToShowFor_C_NotifyOfAdminKick" ), host, client );
            Assert.Equal( "GameStart", client.Game.RunStatus.ToString() );
            Assert.False( guestOnHost.DoNotReferenceOnClient_IsConnected );

            // The host turns hosting off and on; a new player joins and chats under her own account.
            host.Static( "NetworkServerWrapper", "Instance" ).ShutDown( false );
            // Listening restarts on the same instance and port that ShutDown(false) stopped.
            host.Static( "NetworkServerWrapper", "Instance" ).StartListening();
            Machine carol = new Machine( "Carol", port );
            join( carol );
            RunUntil( () => carol.Game.RunStatus.ToString() == "Running" && carol.Game.QueuedCrossChunkEffects.Count == 0, host, carol );
            carol.Chat( "hello from carol" );
            // The expected line has the sender's name and a colour tag before the text, as the
            // host draws it.
            RunUntil( () => host.HasMessage( "Carol: [#ffffff]hello from carol" ), host, carol );

            // Carol loads a save of her own: she leaves the host and plays it alone.
            dynamic carolOnHost = host.World.FindPlayerAccountByCustomerIDAndUsername( "Carol" );
            // Saves and then loads under the same name on Carol's own machine.
            carol.Static( "SaveGameWindow", "Instance" ).DoSave( "Carol's own", false, false );
            carol.Static( "LoadGameMenu", "Instance" ).Load( "Carol's own" );
            // The host's account object for Carol, captured before the load, shows her disconnect.
            RunUntil( () => !carolOnHost.DoNotReferenceOnClient_IsConnected, host, carol );
            Assert.Equal( "Running", carol.Game.RunStatus.ToString() );

            // A client of another version is refused, and told both versions.
            object version = client.Static( "Game", "_GameVersion" );
            // The old value is kept in version, so it can be restored before the last join.
            client.SetStatic( "Game", "_GameVersion", client.Enum( "GameVersion", "_1102" ) );
            object language = client.Static( "Language", "Current" );
            dynamic texts = language.GetType().GetField( "values", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( language );
            // Replaces the refusal template with a plain format. For this swap the expected line
            // is "host 1.103, you 1.102".
            texts["MessageToShowFor_C_NotifyOfRefusedLoginDueToVersionMismatch"] = "host {0}, you {1}";
            join( client );
            RunUntil( () => client.HasMessage( "host 1.103, you 1.102" ), host, client );
            Assert.False( client.Static( "NetworkClientWrapper", "Instance" ).IsClientRunning );

            // A returning player gets in while the connected players leave room for it.
            client.SetStatic( "Game", "_GameVersion", version );
            // Caps the host at two connected players before the guest tries to return.
            host.Game.GameSettings.LastMaxConnectedPlayers = 2;
            join( client );
            RunUntil( () => guestOnHost.DoNotReferenceOnClient_IsConnected, host, client );
        }
        finally
        {
            // Both network wrappers shut down and the working directory is restored even if an
            // assert fails partway.
            host.Static( "NetworkServerWrapper", "Instance" ).ShutDown( true );
            client.Static( "NetworkClientWrapper", "Instance" ).ShutDown( true );
            Directory.SetCurrentDirectory( oldDirectory );
        }
    }
}
