/*
 * Wraps one Lidgren NetClient as a singleton client: it discovers LAN servers, connects to a named
 * or literal address, and on each CheckClient call drains queued messages and routes them to the
 * game. Data messages pass through OnDataReceived, which either hands them on directly or, while
 * an expected length is set, appends them to the working buffer until the full payload has arrived
 * and reports progress to the server. CheckClient also times a ten-second grace period before
 * dropping a disconnected client. Sending goes straight to the local server logic when this
 * process hosts, or over a reliable ordered channel otherwise.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Lidgren.Network;

public sealed class NetworkClientWrapper
{
    /// <summary>
    /// Built during static initialization; the constructor tolerates Game.Instance.GameSettings
    /// being null by falling back to a 1400-byte MTU.
    /// </summary>
    public static NetworkClientWrapper Instance = new NetworkClientWrapper();

    /// <summary>
    /// Set true by ConnectClient before the address is even resolved, and cleared only by ShutDown.
    /// </summary>
    private bool isClientRunning = false;
    private string lastServer = "";
    public int LastPort = -1;
    public NetConfiguration config;
    public NetClient client;
    public NetBuffer buffer;
    /// <summary>
    /// While workingExpectedMessageLength is positive, incoming data strings are concatenated into
    /// workingMessageData; the label text, when not empty, drives the progress display in
    /// CheckClient.
    /// </summary>
    public NetworkMessageType workingMessageType = NetworkMessageType.None;
    public string workingMessageData = "";
    public int workingExpectedMessageLength = 0;
    public string workingExpectedMessageLabelText = "";
    /// <summary>
    /// Elapsed-millisecond mark of the last discovery message colour change, compared against the
    /// 200 ms step in DiscoveryStatusCheck.
    /// </summary>
    private int lastColorTotalMilliseconds = 0;

    public bool IsDiscovering = false;
    public DateTime discoveryStartTime;

    /// <summary>
    /// Together these time how long the client has sat disconnected without discovering, for the
    /// ten-second cutoff in CheckClient.
    /// </summary>
    public bool IsDisconnectedAndNotDiscovering = false;
    public DateTime disconnectedAndNotDiscoveringStartTime = DateTime.Now;



    public NetworkClientWrapper()
    {
        // "bionic" is the application identifier handed to Lidgren, and the send buffer is 128000
        // bytes.
        config = new NetConfiguration("bionic");
        config.SendBufferSize = 128000;
        config.MaximumTransmissionUnit = Game.Instance.GameSettings == null ? 1400 : Game.Instance.GameSettings.MaximumTransmissionUnit;
        client = new NetClient(config);
        // The buffer is bound to this client, so ConnectClient recreates it whenever it replaces
        // the client.
        buffer = client.CreateBuffer();
    }
    /// <summary>
    /// Byte counts are reported even when the per-connection part fails: if LastServer holds a host
    /// name, IPAddress.Parse throws and only that suffix becomes ERROR; any other failure returns
    /// ERROR alone.
    /// </summary>
    public string GetPerformanceString()
    {
        try
        {
            if (client == null) return "";
            string toReturn = client.Statistics.BytesReceived + "Bytes Rec, " + client.Statistics.BytesSent + "Bytes Sent, ";
            try
            {
                toReturn += client.GetStatisticsString(client.GetConnection(new IPEndPoint(IPAddress.Parse(LastServer), LastPort)));
            }
            catch
            {
                toReturn += "ERROR";
            }
            return toReturn;
        }
        catch
        {
            return "ERROR";
        }
    }
    public bool IsClientRunning
    {
        get { return isClientRunning; }
    }
    public string LastServer
    {
        get { return lastServer; }
        set { lastServer = value; }
    }


    /// <summary>
    /// The guard stops a second discovery from restarting the clock; the 5f passed to Lidgren
    /// matches the five-second cutoff in DiscoveryStatusCheck.
    /// </summary>
    public void StartServerDiscovery()
    {
        if (IsDiscovering) return;
        IsDiscovering = true;
        FindLANGameWindow.Instance.ClearServers();
        discoveryStartTime = DateTime.Now;
        client.DiscoverLocalServers(Game.Instance.GameSettings.NetworkPort, 1f, 5f);
    }

    /// <summary>
    /// After five seconds it only asks the window to stop; IsDiscovering itself is not cleared
    /// here.
    /// </summary>
    public void DiscoveryStatusCheck()
    {
        if (!IsDiscovering) return;
        TimeSpan time = DateTime.Now - discoveryStartTime;
        if (time.TotalSeconds > 5)
        {
            FindLANGameWindow.Instance.StopDiscovery();

        }
        else
        {
            // The mark can exceed the elapsed time when it was left over from an earlier
            // discovery: a mark of 4800 ms against a new elapsed time of 100 ms resets to 100, so
            // colour changes resume after 300 ms instead of stalling.
            if (lastColorTotalMilliseconds > time.TotalMilliseconds) lastColorTotalMilliseconds = (int)time.TotalMilliseconds;
            if (time.TotalMilliseconds - lastColorTotalMilliseconds > 200)
            {
                FindLANGameWindow.Instance.UpdateMessageColor();
                lastColorTotalMilliseconds = (int)time.TotalMilliseconds;
            }
        }
    }
    /// <summary>
    /// The sender's address is read from the shared buffer; any read failure is swallowed so one
    /// bad discovery reply does not stop the loop.
    /// </summary>
    private void OnDiscoveryDataReceived()
    {
        if (!IsDiscovering)
            return;
        try
        {
            String receivedFromIP = buffer.ReadIPEndPoint().Address.ToString();
            FindLANGameWindow.Instance.ShowFoundServer(receivedFromIP, "");
        }
        catch
        {
        }
    }

    /// <summary>
    /// Clears the running, discovering and working-message state after disconnecting, so
    /// CheckClient stops polling until a new connect or discovery.
    /// </summary>
    public void ShutDown(bool IsClosingApplication)
    {
        client.Disconnect("");
        client.Shutdown(IsClosingApplication ? "Application exiting" : "Exiting Game");
        isClientRunning = false;
        IsDiscovering = false;
        workingMessageType = NetworkMessageType.None;
        workingMessageData = "";
    }

    public void CheckClient()
    {
        // Polling is skipped entirely unless a connection or a discovery is active.
        if(client == null || (!IsClientRunning && !IsDiscovering)) return;

        NetMessageType msgType;
        // Every queued message is drained in one call, all read through the same buffer.
        while(client.ReadMessage(buffer, out msgType))
        {
            switch(msgType)
            {
                case NetMessageType.ServerDiscovered:
                    OnDiscoveryDataReceived();
                    break;
                case NetMessageType.ConnectionRejected:
                    ZenmevelDebugging.ZenmevelDebugLog("Rejected: " + buffer.ReadString(), Verbosity.Displayed);
                    break;
                case NetMessageType.DebugMessage:
                case NetMessageType.VerboseDebugMessage:
                    break;
                case NetMessageType.StatusChanged:
                    ZenmevelDebugging.TellTheDeveloper("New status: " + client.Status + " (" + buffer.ReadString() + ")");
                    break;
                case NetMessageType.Data:
                    // Data payloads are one type byte followed by a string, the same layout
                    // SendMessageToServer writes.
                    NetworkMessageType Type = (NetworkMessageType)buffer.ReadByte();
                    string Message = buffer.ReadString(); //might have been big
                    OnDataReceived(Type, Message);
                    break;
            }
        }
        // The first disconnected check starts the clock, and a later check more than ten seconds
        // on kills the connection: disconnected at t=0, nothing happens at t=4, and at t=11
        // KillConnection runs; any check that is connected or discovering resets the clock.
        if(client.Status == NetConnectionStatus.Disconnected && !IsDiscovering)
        {
            if(IsDisconnectedAndNotDiscovering)
            {
                if((DateTime.Now - disconnectedAndNotDiscoveringStartTime).TotalSeconds > 10)
                {
                    IsDisconnectedAndNotDiscovering = false;
                    KillConnection("Disconnected And Not Discovering");
                }
            }
            else
            {
                IsDisconnectedAndNotDiscovering = true;
                disconnectedAndNotDiscoveringStartTime = DateTime.Now;
            }
        }
        else IsDisconnectedAndNotDiscovering = false;

        // Example: 2500 of 10000 characters gives 25.0, shown as "25.0%  (2,500/10,000)" and sent
        // to the server as the local player number and "25.0"; "#00.0" pads 5 to "05.0".
        if(this.workingExpectedMessageLength > 0 && ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame && workingExpectedMessageLabelText != "")
        {
            double progress = (double)workingMessageData.Length / this.workingExpectedMessageLength;
            if ( progress < 0 ) progress = 0;
            if ( progress > 1 ) progress = 1;
            progress *= 100;
            ConnectionStatusWindow.Instance.SetStatus(workingExpectedMessageLabelText + "\n" + progress.ToString("#00.0") + "%  (" + workingMessageData.Length.ToString("#,##0") + "/" + this.workingExpectedMessageLength.ToString("#,##0") + ")");
            this.SendMessageToServer(NetworkMessageType.YourProgressAtSecondaryDataLoadThisMany, Game.Instance.LocalPlayerNumber + "," + progress.ToString("#00.0") );

        }
    }

    public void ConnectClient(string Server, int Port)
    {
        // A running client is never replaced; callers must ShutDown first to reconnect.
        if(IsClientRunning)
        {
            return;
        }
        try
        {
            IsDiscovering = false;
            // The old client is shut down and disposed, then a fresh client and matching buffer
            // are created and started before connecting.
            ShutDown(true);
            client.Dispose();
            client = new NetClient(config);
            buffer = client.CreateBuffer();
            client.Start();

            if(Game.Instance.GameSettings.SimulateLatency)
            {
                // With simulation on: 0.1 minimum latency, 0.05 variance, 0.1 loss and 0.05
                // duplicates.
                client.SimulatedMinimumLatency = 0.1f;
                client.SimulatedLatencyVariance = 0.05f;
                client.SimulatedLoss = 0.1f;
                client.SimulatedDuplicates = 0.05f;
            }
            LastServer = Server;
            LastPort = Port;
            isClientRunning = true;

            // If resolution fails, no connect is attempted, yet the wrapper stays marked as
            // running.
            ServerAddressResolutionResult resResult = ResolveServerAddress(Server);
            if (resResult.SuccessfulResolution)
            {
                client.Connect(new IPEndPoint( resResult.IPAddress, Port));
            }
        }
        catch(Exception e)
        {
            ShutDown(false);
            if(e is SocketException)
            {
                SocketException SocketEx = (SocketException)e;
                ZenmevelDebugging.TellTheDeveloper("ConnectClient: Socket Exception: \n Message:" + SocketEx.Message + "\n ErrorCode:" + SocketEx.ErrorCode + "\n SocketErrorCode:" + SocketEx.SocketErrorCode);
                
                //if no connection could be made (the target machine actively refused it), let the player know!  (and don't whine to the log file)
                if (SocketEx.Message.Contains("No connection could be made"))
                {
                    ConnectionStatusWindow.Instance.Close(true);
                    Game.Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"), Language.Current.GetValue("ConnectionFailed1"));
                    return;
                }
            }
            else
            {
                ZenmevelDebugging.TellTheDeveloper("ConnectClient: Non-Socket Exception: \n Message:" + e.Message + "\n StackTrace:\n" + e.StackTrace);
            }
            Configuration.WriteToErrorFile("NetworkClientErrors.txt", "Client Connect Error", e.ToString());
        }
    }

    public ServerAddressResolutionResult ResolveServerAddress(string serverName)
    {
        // All spaces, newlines, tabs and carriage returns are removed first, so a typed name with
        // a trailing newline still resolves.
        serverName = serverName.Replace(" ", "").Replace("\n", "").Replace("\t", "").Replace("\r", "");
        IPAddress IP;
        bool isValidLiteralIP = IPAddress.TryParse(serverName, out IP);
        if (isValidLiteralIP)
            return new ServerAddressResolutionResult(IP, ServerAddressResolutionResultType.VALID_LITERAL_IP_ADDRESS);

        try
        {
            String ip;
            IPAddress[] IPs = Dns.GetHostAddresses(serverName);
            // Only the first DNS result is used; an empty result throws and is caught below as a
            // malformed address.
            ip = IPs[0].ToString();
            IP = IPAddress.Parse(ip);
            return new ServerAddressResolutionResult(IP, ServerAddressResolutionResultType.FOUND_IP_ADDRESS_FROM_DNS_LOOKUP);
        }
        catch (SocketException e)
        {
            // Only HostNotFound is reported separately; every other socket error, and any other
            // exception, maps to MALFORMED_SERVER_ADDRESS.
            if (e.SocketErrorCode == SocketError.HostNotFound)
                return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.HOST_NOT_FOUND);

            return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
        }
        catch (Exception)
        {
            return new ServerAddressResolutionResult(null, ServerAddressResolutionResultType.MALFORMED_SERVER_ADDRESS);
        }
    }

    /// <summary>
    /// returns the time in seconds.  falls back to DefaultRoundTripTimeIfNotFound when there is no server connection
    /// </summary>
    public double GetRoundTripTimeToServer(float DefaultRoundTripTimeIfNotFound)
    {
        // Both the client and its server connection must exist; otherwise the caller's float
        // default is returned, widened to double.
        if (client != null
            && client.ServerConnection != null)
        {
            return client.ServerConnection.AverageRoundtripTime;
        }
        return DefaultRoundTripTimeIfNotFound;
    }

    private void OnDataReceived(NetworkMessageType Type, string Message)
    {
        try
        {
            // Example: with 10000 expected, chunks of 4000, 4000 and 2000 are joined and handed on
            // only after the third, carrying the last chunk's type; the working fields are then
            // reset so later messages pass straight through.
            if (this.workingExpectedMessageLength > 0)
            {
                this.workingMessageType = Type;
                this.workingMessageData += Message;
                if (this.workingMessageData.Length >= this.workingExpectedMessageLength)
                {
                    Game.Instance.ClientReceivingData(this.workingMessageType,this.workingMessageData);
                    this.workingExpectedMessageLength = 0;
                    this.workingMessageData = "";
                    this.workingExpectedMessageLabelText = "";
                    this.workingMessageType = NetworkMessageType.None;
                }
            }
            else
                Game.Instance.ClientReceivingData(Type, Message);
        }
        catch (ObjectDisposedException e)
        {
            Game.Instance.ClientDisconnectedFromServer(e.ToString());
        }
        catch (Exception e)
        {
            // A forcibly closed socket and a NullReferenceException both end the connection; any
            // other exception is only logged and the connection stays up.
            if (e is SocketException)
            {
                SocketException SocketEx = (SocketException)e;
                if (SocketEx.Message.Contains("was forcibly closed by the remote host"))
                {
                    //the server closed the connection!   we need to handle this gracefully
                    KillConnection(SocketEx.ToString());
                    return;
                }
            }
            else if (e is NullReferenceException)
            {
                //shut down the client instead of crashing the game
                KillConnection(e.ToString());
                return;
            }
            Configuration.WriteToErrorFile("NetworkClientErrors.txt", "OnDataReceived Error", e.ToString());
        }
    }

    /// <summary>
    /// The game is told about the disconnect before the client is shut down.
    /// </summary>
    private void KillConnection( string Message )
    {
        Game.Instance.ClientDisconnectedFromServer(Message);
        ShutDown(false);
    }

    public void TryReconnect( bool WasRightClick )
    {
        // A host has no remote server to return to, so nothing is done.
        if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost) return; //just give up and die

        switch ( Game.Instance.RunStatus )
        {
            case RunStatus.Running:
            case RunStatus.Paused:
                // Reconnects only while running or paused, and only when a server was recorded by
                // an earlier ConnectClient.
                if ( LastServer != "" )
                    this.ConnectClient( LastServer, LastPort );
                break;
        }
    }

    public void SendMessageToServer(NetworkMessageType Type, string Message)
    {
        // When hosting, the message is handed to the local server logic as sender -1 and never
        // touches the network.
        if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
            Game.Instance.ServerReceivingData(-1,
                Type, Message);
        else if (this.IsClientRunning)
        {
            // A message sent while not connected is dropped after an info-file entry; when neither
            // hosting nor running, it is dropped silently.
            if (client.Status != NetConnectionStatus.Connected)
            {
                Configuration.WriteToInfoFile("LogFileICanActuallyFind.txt", "failed to send", true, 2097152);
                return;
            }
            NetBuffer newBuffer = new NetBuffer();
            newBuffer.Write((Byte)Type);
            newBuffer.Write(Message);
            // Written as a type byte then a string on ReliableInOrder1, matching the read order in
            // CheckClient.
            client.SendMessage(newBuffer, NetChannel.ReliableInOrder1);
        }
    }

    public void SendMessageToServer(NetworkMessageType Type, ZenmevelSerializationBuffer Buffer)
    {
        // The buffer is flattened with ToString and sent through the string overload.
        this.SendMessageToServer(Type, Buffer.ToString());
    }
}


/// <summary>
/// Resolution success depends only on whether an address is present; HOST_NOT_FOUND and
/// MALFORMED_SERVER_ADDRESS are always paired with a null address.
/// </summary>
public class ServerAddressResolutionResult
{
    public readonly IPAddress IPAddress;
    public readonly ServerAddressResolutionResultType Type;
    public bool SuccessfulResolution
    {
        get { return IPAddress != null; }
    }
    public ServerAddressResolutionResult(IPAddress ipAddress, ServerAddressResolutionResultType type)
    {
        IPAddress = ipAddress;
        Type = type;
    }
}
