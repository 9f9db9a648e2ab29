/*
 * Networking and input glue for the game: it turns mouse-wheel ticks into zoom steps, maps between
 * screen and world coordinates, and runs both ends of the multiplayer protocol. On the host,
 * ServerReceivingData handles logins, ability requests, chat and pause relays. It replies with
 * world snapshots built by CalculateWorldDataString and sent through SendWorldDataInner. On a
 * client, ClientReceivingEncodedData and ClientReceivingData unpack those replies and rebuild the
 * world. Chat passes through SendIngameChat, which on the host also runs "cmd:" admin commands. A
 * small multi-stage process runner advances game initialization one step at a time, but only after
 * the GUI has recorded the current step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Runtime;
using UnityEngine;
using ZenmevelExponentialFloatMath;

public partial class Game
{
    /// <summary>
    /// Moves the zoom level a number of steps along a precomputed, strictly descending table of
    /// zoom values. ZoomOut moves toward higher indices, which hold smaller values; zooming in
    /// moves toward index 0, whose value is 1.0. The table is rebuilt only when it is missing or
    /// the ZoomIncrements setting has changed since it was last built.
    /// </summary>
    private void DoZoom(int Ticks, bool ZoomOut, bool CenterZoom, float Speed)
    {
        if (this.zoomTable == null || this.lastZoomTableIncrements != Instance.GameSettings.ZoomIncrements)
        {
            // The table has ZoomIncrements + 1 entries. Its first sixth uses firstDelta, the next
            // third uses secondDelta, and the rest uses thirdDelta. For example, with
            // ZoomIncrements 29 the Length is 30, giving a sixth of 5, a third of 10 and a half of
            // 15. Indices 0 to 4 use the first delta, 5 to 14 the second, and 15 to 29 the third.
            this.zoomTable = new float[Instance.GameSettings.ZoomIncrements + 1];
            this.lastZoomTableIncrements = Instance.GameSettings.ZoomIncrements;
            int SixthOfArraySize = this.zoomTable.Length / 6;
            int ThirdOfArraySize = SixthOfArraySize + SixthOfArraySize;
            int HalfOfArraySize = SixthOfArraySize + SixthOfArraySize + SixthOfArraySize;
            // Each delta spreads the drop between two fixed FInt bounds evenly across its segment.
            // The bounds are chained, so each segment starts where the previous one ends.
            FInt firstDelta = (FInt.FromParts(1, 0) - FInt.FromParts(0, 400)) / SixthOfArraySize;
            FInt secondDelta = (FInt.FromParts(0, 400) - FInt.FromParts(0, 150)) / ThirdOfArraySize;
            FInt thirdDelta = (FInt.FromParts(0, 150) - FInt.FromParts(0, 8 )) / (HalfOfArraySize);

            //where this might init, must do a failsafe on the smallest values
            if (secondDelta < FInt.Smallest)
                secondDelta = FInt.Smallest;
            // Integer division by a large segment count can make a delta round down to zero.
            // Clamping it to FInt.Smallest keeps the values in each segment from standing still.
            if (thirdDelta < FInt.Smallest)
                thirdDelta = FInt.Smallest;
            
            float curValue = 1.0f;
            for (int i = 0; i < this.zoomTable.Length; i++)
            {
                // The value is stored before it is decremented, so entry 0 is always exactly 1.0f.
                // The step applied after index i depends on which segment i falls in.
                this.zoomTable[i] = curValue;
                
                if (i < SixthOfArraySize)
                    curValue -= firstDelta.ToFloatNonSim();
                else if (i < HalfOfArraySize)
                    curValue -= secondDelta.ToFloatNonSim();
                else
                    curValue -= thirdDelta.ToFloatNonSim();

                //have this check first to make sure the last couple tiers are definitely totally zoomed in
                if (curValue < Game.FullMaxZoom || i >= this.zoomTable.Length - 2)
                    curValue = Game.FullMaxZoom;
            }
        }

        // Finds where the current effective zoom sits in the table. The scan takes the first entry
        // that equals it or is below it. If every entry is larger, index 0 is kept.
        float EffectiveZoom = this.GetEffectiveAdditiveZoom( !ZoomOut );
        int indexToUse = 0;
        for (int i = 0; i < this.zoomTable.Length; i++)
        {
            // Because the table descends, the first entry at or below the current zoom is the
            // nearest step that does not exceed it. For example, with entries 1.0, 0.9 and 0.8 and
            // a current zoom of 0.95, the scan picks index 1.
            if (this.zoomTable[i] == EffectiveZoom)
            {
                indexToUse = i;
                break;
            }
            else if (this.zoomTable[i] < EffectiveZoom)
            {
                indexToUse = i;
                break;
            }
        }

        //if the precision mode is on, then do double the zoom actions, since this generally is ending up too slow
        if (! (this.ActiveKeyBinds[(int)KeyBind.Shift] == InputSource.None))
            Ticks *= 2;

        // Zooming out advances toward smaller table values. Zooming in moves back toward 1.0.
        if (ZoomOut)
            indexToUse += Ticks;
        else
            indexToUse -= Ticks;

        // The index is clamped to the table bounds, so scrolling past either end simply stays on
        // the first or last entry.
        if (indexToUse < 0)
            indexToUse = 0;
        else if (indexToUse >= this.zoomTable.Length)
            indexToUse = this.zoomTable.Length - 1;

        EffectiveZoom = this.zoomTable[indexToUse];

        // The zoom setter is called only when the value actually changes. This avoids restarting a
        // zoom animation at the same level.
        if (EffectiveZoom != this.Zoom)
            this.SetZoomWithSpeed(EffectiveZoom, false, CenterZoom, Speed);
    }

    private void CheckForInvalidTextInterjection()
    {
        if (Instance.RunStatus == RunStatus.GameStart || this.LocalPlayerAccount == null)
            return;
    }

    /// <summary>
    /// Converts a screen-space cursor position into world coordinates using the current Zoom and
    /// viewport offset.
    /// </summary>
    public ZenmevelPoint PointFromCursor(ZenmevelPoint P)
    {
        return PointFromCursor(P.X, P.Y);
    }
    public ZenmevelPoint PointFromCursor(int X, int Y)
    {
        // Each axis is divided by Zoom, rounded to an integer, and then offset by the viewport.
        // For example, with Zoom 0.5, X 100 and ViewportX 200, the world X is 100 / 0.5 + 200 =
        // 400.
        return ZenmevelPoint.Create(GetWorldDistanceFromScreenDistance(X) + ViewportX,
            GetWorldDistanceFromScreenDistance(Y) + ViewportY);
    }

    /// <summary>
    /// Scales a screen length to a world length by dividing by Zoom and rounding to the nearest
    /// integer. This is the inverse of the multiply done in PointToCursor.
    /// </summary>
    public int GetWorldDistanceFromScreenDistance(int Distance)
    {
        return Mathf.RoundToInt(Distance / Zoom);
    }

    /// <summary>
    /// Converts a world point to a screen-space cursor position by delegating to the coordinate
    /// overload.
    /// </summary>
    public ZenmevelPoint PointToCursor(ZenmevelPoint P)
    {
        ZenmevelPoint CursorPoint = PointToCursor(P.X, P.Y);
        return ZenmevelPoint.Create(CursorPoint.X, CursorPoint.Y);
    }
    public ZenmevelPoint PointToCursor(int X, int Y)
    {
        // The viewport offset is removed first, then the result is scaled by Zoom. This reverses
        // PointFromCursor. Continuing the example, world X 400 with ViewportX 200 and Zoom 0.5
        // gives (400 - 200) * 0.5 = 100. Rounding on each leg can make a round trip differ by a
        // pixel.
        X -= ViewportX;
        Y -= ViewportY;

        X = Mathf.RoundToInt(X * Zoom);
        Y = Mathf.RoundToInt(Y * Zoom);

        return ZenmevelPoint.Create(X, Y);
    }

    /// <summary>
    /// Once a frame: reads what reached the client and the host, and a joined client tells the host
    /// every 5 seconds that it is still there (PlayerAccount's inactivity check waits 30).
    /// </summary>
    public void DoNetworkHandling()
    {
        // The client, discovery and server checks run every frame in every mode. Only the
        // heartbeat below is limited to a running multiplayer client.
        NetworkClientWrapper.Instance.CheckClient();
        NetworkClientWrapper.Instance.DiscoveryStatusCheck();
        NetworkServerWrapper.Instance.CheckServer();
        if (ProcessMode != ProcessMode.MultiplayerClient || !NetworkClientWrapper.Instance.IsClientRunning)
            return;
        // Frame time accumulates into the timer. Resetting it to 0, rather than subtracting 5,
        // drops any overshoot, so heartbeats drift slightly later than every 5 seconds.
        SecondsSinceThisHasSentHeartbeatMessage += Time.deltaTime;
        if (SecondsSinceThisHasSentHeartbeatMessage >= 5)
        {
            SecondsSinceThisHasSentHeartbeatMessage = 0;
            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_Heartbeat, "");
        }
    }

    /// <summary>
    /// Marks as disconnected the account bound to the dropped connection index. Nothing happens
    /// while at the start screen, or when no account is bound to that index.
    /// </summary>
    public void ServerHasDisconnectedClient(int PlayerNumber, int ConnectionIndex)
    {
        if (Instance.RunStatus == RunStatus.GameStart)
            return;
        // The lookup uses ConnectionIndex only. PlayerNumber plays no part in finding the account.
        PlayerAccount Account = World.Instance.GetPlayerAccountByConnectionIndex(ConnectionIndex);
        if (Account != null)
            Account.HandleAccountHasDisconnected();
    }

    /// <summary>
    /// Tears down all client-side game state after losing the server, then returns to the main menu
    /// with a popup explaining why.
    /// </summary>
    public void ClientDisconnectedFromServer(string Message)
    {
        // This has to be captured before the reset below, because the reset forces RunStatus to
        // GameStart and ProcessMode to host. It tells a failed connection attempt apart from
        // losing an established session.
        bool WeWereAConnectedClient = Instance.ProcessMode == ProcessMode.MultiplayerClient
                                      && Instance.RunStatus != RunStatus.GameStart;

        this.FreezeGameLoop = false;
        this.ClearAllTraceOfExistingGame();
        DisconnectedFromServer = true;
        Instance.SetRunStatus(RunStatus.GameStart);
        Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        NetworkClientWrapper.Instance.ShutDown(false);
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;

        // A process that never left the start screen gets the connection-failed text. A client
        // that was in a running game gets the disconnected text. Both popups append the
        // transport's message on a new line.
        if (!WeWereAConnectedClient)
        {
            Instance.ShowModelessPopup(Language.Current.GetValue("ConnectionFailedT"),
                Language.Current.GetValue("ConnectionFailed1") + "\n" + Message);
        }
        else
        {
            Instance.ShowModelessPopup(Language.Current.GetValue("DisconnectedT"),
                Language.Current.GetValue("Disconnected1") + "\n" + Message);
        }
    }

    /// <summary>
    /// Host-side dispatcher for every message a client sends, plus host-originated requests that
    /// use ConnectionIndex -1. Any exception while handling a message is caught and logged to
    /// ServerReceivingData.txt, so one bad message cannot break the server loop.
    /// </summary>
    public void ServerReceivingData(int ConnectionIndex, NetworkMessageType Type, string Message)
    {
        // Activity is recorded for the sending account before the type is examined. Even unknown
        // or malformed messages therefore count as proof that the connection is alive.
        PlayerAccount Sender = World.Instance.GetPlayerAccountByConnectionIndex(ConnectionIndex);
        if (Sender != null)
            Sender.ServerOnly_NoteJustReceivedMessageFromThisAccount();

        try
        {
            switch (Type)
            {
                case NetworkMessageType.S_ReceiveCustomerID:
                    {
                        // Logins are ignored until the world is loaded, because an account must be
                        // attached to existing world state.
                        if (!World.Instance.GetIsLoaded())
                            return;

                        string CustomerIDAndName;
                        GameVersion gameVersionOfClient;
                        bool clientHasDeveloperMode = false;
                        using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                        {
                            // The read order (profile name string, game version int,
                            // developer-mode bool) must match the write order in the client's
                            // C_ReceiveRequestForCustomerID handler.
                            DataBuffer.ClearAndSwitchTo(Message);
                            CustomerIDAndName = DataBuffer.ReadString();
                            gameVersionOfClient = (GameVersion)DataBuffer.ReadInt32();
                            clientHasDeveloperMode = DataBuffer.ReadBool();
                        }

                        if (gameVersionOfClient != _GameVersion)
                        {
                            // The refusal payload is the host version string and the client
                            // version string, separated by a comma. The client splits on that
                            // comma to show both versions.
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false,
                                NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch,
                                GameVersionString + "," + Configuration.GetStringForGameVersion(gameVersionOfClient), ConnectionIndex);
                            return;
                        }
                        else if (CustomerIDAndName == Instance.CurrentLocalPlayerProfile.ProfileName)
                        {
                            // A client whose profile name equals the host's own profile name is
                            // refused, because accounts are looked up by that name.
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false,
                                NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost, "", ConnectionIndex);
                            return;
                        }

                        PlayerAccount Account = World.Instance.FindPlayerAccountByCustomerIDAndUsername(CustomerIDAndName);
                        if (Account != null)
                        {
                            //the player is trying to re-login from a client who was disconnected but then reconnected?
                            //kick the old one first
                            if (Account.DoNotReferenceOnClient_IsConnected)
                                Account.KickPlayer(true);

                            // A returning account is rebound to the new connection index and its
                            // activity timer is refreshed. This happens before the capacity check
                            // below.
                            Account.CurrentConnectionIndex = ConnectionIndex;
                            Account.ServerOnly_NoteJustReceivedMessageFromThisAccount();
                        }

                        // The room check applies only to a new account or one not currently
                        // connected. It counts every connected account and refuses the login when
                        // that count has reached LastMaxConnectedPlayers.
                        if ((Account == null || !Account.DoNotReferenceOnClient_IsConnected) &&
                            World.Instance.AllPlayerAccounts.FindAll(A => A.DoNotReferenceOnClient_IsConnected).Count >= Instance.GameSettings.LastMaxConnectedPlayers)
                        {
                            NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(false,
                                NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom, "", ConnectionIndex);
                            return;
                        }
                        if (Account == null)
                        {
                            // A first-time player gets a new account, is bound to this connection
                            // and receives a free exo if it has none.
                            Account = PlayerAccount.CreateBrandNew(CustomerIDAndName);

                            Account.CurrentConnectionIndex = ConnectionIndex;
                            World.Instance.AssignFirstAvailableExoToPlayerIfHasNone(Account);
                            // The new account is serialized once and the same buffer is sent to
                            // every other account, so existing players learn about it through
                            // C_NotifyOfNewPlayerAccount.
                            using (ZenmevelSerializationBuffer TempBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
                            {
                                Account.SerializeTo(TempBuffer, true);
                                for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++)
                                {
                                    PlayerAccount OtherAccount = World.Instance.AllPlayerAccounts[i];
                                    if (OtherAccount == Account)
                                        continue;
                                    OtherAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_NotifyOfNewPlayerAccount, TempBuffer);
                                }
                            }
                        }

                        if (Account != null)
                        {
                            // Resetting SlotOnServer to -1 before the scan makes -1 the "no slot
                            // found" marker that is checked afterwards.
                            Account.SetIsConnected(true);
                            Account.SlotOnServer = -1;
                            // Slots 0 to 7 are scanned, and the first one that is empty or held by
                            // a disconnected account is taken. For example, if slots 0 and 1 are
                            // held by connected players and slot 2 by a disconnected one, the
                            // account gets slot 2.
                            for (int i = 0; i < 8; i++)
                            {
                                PlayerAccount SlotHolder = World.Instance.GetPlayerAccountBySlotOnServer(i);
                                if (SlotHolder == null || !SlotHolder.DoNotReferenceOnClient_IsConnected)
                                { Account.SlotOnServer = i; break; }
                            }

                            // When all eight slots are held by connected players, the account is
                            // marked disconnected again and an assertion failure is logged. No
                            // world data is sent.
                            if (Account.SlotOnServer == -1)
                            {
                                Account.SetIsConnected(false);
                                ZenmevelDebugging.ProcessAssertionFailure("ServerReceivingData:S_SendCredentials: no available player slots!");
                            }
                            else
                            {
                                // The join announcement goes out through the normal chat path, so
                                // every player sees it. After that, the newcomer receives a full
                                // world snapshot marked as not the same world.
                                Instance.ComposeAndSendIngameChat(string.Format(Language.Current.GetValue("PlayerConnected"), Account.GetNameForShowingToOtherPlayers()));
                                SendWorldDataForFirstTime(Account);
                            }
                        }
                    }
                    break;

                case NetworkMessageType.S_RequestAbilityUse:
                    {
                        QueuedAbilityUse Ability;
                        using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                        {
                            DataBuffer.ClearAndSwitchTo(Message);
                            // The request is counted before validation, so null or unknown
                            // abilities still increase NumberAbilityUsesInMultiplayer.
                            Ability = QueuedAbilityUse.DeserializeFrom(DataBuffer);
                        }
                        NumberAbilityUsesInMultiplayer++;

                        if (Ability == null || Ability.AbilityTypeData == null)
                            break;

                        // A request from the host skips the queue here and goes straight through
                        // the client-side ability handler, using the same payload.
                        if (ConnectionIndex == -1)
                        {
                            //the host player wants to use something
                            Instance.ClientReceivingData(NetworkMessageType.C_NotifyOfAbilityUse, Message);
                        }
                        else
                        {
                            // A remote client's request is tagged with its connection index before
                            // it is queued, so later processing knows which connection asked for
                            // it.
                            Ability.CameFromMultiplayerClientConnectionIndex = ConnectionIndex;
                            Instance.QueueAbilityUse(Ability);
                        }
                    }
                    break;
                case NetworkMessageType.S_ChatMessage:
                    {
                        using (ZenmevelSerializationBuffer TemporaryBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
                        {
                            // Host chat arrives already in the final format (sender ID, then
                            // text). It is appended unchanged and handed to SendIngameChat, which
                            // also handles "cmd:" commands. The break leaves the switch, and the
                            // using block still disposes the buffer.
                            if (ConnectionIndex == -1)
                            {
                                TemporaryBuffer.AddRaw(Message);
                                SendIngameChat(TemporaryBuffer);
                                break;
                            }

                            // Remote chat from a connection with no bound account is dropped.
                            if (Sender == null)
                                break;

                            string chatText;
                            using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                            {
                                DataBuffer.ClearAndSwitchTo(Message);
                                // The sender ID the client wrote is read and discarded. The ID of
                                // the account bound to this connection is written in its place, so
                                // the rebroadcast always names the real sender.
                                DataBuffer.ReadInt32();
                                chatText = DataBuffer.ReadString();
                            }
                            TemporaryBuffer.AddItem(Sender.PlayerPrimaryKeyID);
                            TemporaryBuffer.AddItem(chatText);

                            if (chatText != null && chatText.StartsWith("cmd:"))
                            {
                                //in-chat admin commands are only run for the host; from other players this is ordinary chat
                                AddIngameChatMessageRaw(Sender.PlayerPrimaryKeyID, chatText);
                                // "cmd:" text from a remote player is shown locally and broadcast
                                // directly. It does not go through SendIngameChat, so it is never
                                // parsed as a command.
                                World.Instance.ServerOnlySendToAllPlayers(NetworkMessageType.C_ChatMessage,
                                    TemporaryBuffer);
                            }
                            else
                                SendIngameChat(TemporaryBuffer);
                        }
                    }
                    break;
                case NetworkMessageType.S_ReportPause:
                    {
                        // The pause state a client reports is relayed unchanged to every
                        // connection as C_ReportPause.
                        NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_ReportPause, Message);
                    }
                    break;
                case NetworkMessageType.S_Heartbeat:
                    {
                    }
                    // Heartbeats carry no payload. Their only effect is the activity note made at
                    // the top of this method.
                    break;
                default:
                    Configuration.WriteToErrorFile("ServerReceivingData.txt", "Unknown server message type", Type + "|" + Message);
                    break;
            }
        }
        catch (Exception e)
        {
            Configuration.WriteToErrorFile("ServerReceivingData.txt", "Server Receiving Data", e.ToString());
        }
    }

    /// <summary>
    /// Re-sends the current world to every connected remote player. This is host-side only, and the
    /// host's own local account is skipped.
    /// </summary>
    public void SendWorldDataToAllConnectedPlayers()
    {
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient)
            return;

        string WorldData = "";
        for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++)
        {
            PlayerAccount Account = World.Instance.AllPlayerAccounts[i];
            if (Account == Instance.LocalPlayerAccount)
                continue;
            if (!Account.DoNotReferenceOnClient_IsConnected)
                continue;
            // The snapshot is built lazily, on the first connected remote account, and then
            // shared. If no one is connected, the world is never serialized at all.
            if (WorldData == "")
                WorldData = CalculateWorldDataString(-1, -1, true);

            SendWorldDataInner(WorldData, Account);
        }
    }

    /// <summary>
    /// Sends one newly logged-in player a snapshot that carries that player's own account ID and
    /// server slot. The snapshot is marked as a different world, so the client runs its full entry
    /// sequence.
    /// </summary>
    public void SendWorldDataForFirstTime(PlayerAccount playerAccount)
    {
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient)
            return;
        string WorldData = CalculateWorldDataString(playerAccount.PlayerPrimaryKeyID, playerAccount.SlotOnServer, false);
        SendWorldDataInner(WorldData, playerAccount);
    }
    /// <summary>
    /// Wraps the already-compressed world string in a buffer and sends it to one account as
    /// C_SendWorldData.
    /// </summary>
    private void SendWorldDataInner(string compressedWorldData, PlayerAccount playerAccount)
    {
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient)
            return;
        using (ZenmevelSerializationBuffer TempBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
        {
            TempBuffer.AddItem(compressedWorldData);
            playerAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_SendWorldData,
                TempBuffer);

            // If the host has logged an unhandled exception, each recipient also receives an empty
            // C_NotifyOfServerHadFatalError. This makes the client set
            // HasLoggedServerUnhandledException.
            if (Instance.HasLoggedUnhandledException)
            {
                ZenmevelSerializationBuffer FatalBuffer = new ZenmevelSerializationBuffer();
                playerAccount.ServerOnlySendMessageToThisAccount(NetworkMessageType.C_NotifyOfServerHadFatalError,
                    FatalBuffer);
            }
        }
    }

    /// <summary>
    /// Builds the world snapshot payload and GZip-compresses its string form. Clients get an empty
    /// string and nothing is serialized.
    /// </summary>
    public string CalculateWorldDataString(int PlayerPrimaryKeyID, int SlotOnServer, bool WasRunningSameWorld)
    {
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient)
            return "";
        string output;
        using (ZenmevelSerializationBuffer TempBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
        {
            // The header order (account ID, slot, same-world flag, then world metadata) must match
            // the reads in the client's C_SendWorldData handler.
            TempBuffer.AddItem(PlayerPrimaryKeyID);
            TempBuffer.AddItem(SlotOnServer);
            TempBuffer.AddItem(WasRunningSameWorld);
            World.Instance.SerializeWorldMetadataTo(TempBuffer, true);
            output = Compressor.CompressStringGZip(TempBuffer.ToString(), false);
        }
        return output;
    }

    /// <summary>
    /// Parses a wire message of the form "&lt;type number&gt;|&lt;payload&gt;". For example,
    /// "12|abc" dispatches type 12 with the payload "abc". Only the first '|' splits the message,
    /// so the payload may contain more pipes. Messages without a '|' are dropped.
    /// </summary>
    public void ClientReceivingEncodedData(string EncodedMessage)
    {
        if (EncodedMessage == "" || EncodedMessage.IndexOf("|") < 0)
            return;
        string BriefMessageTypeInt = EncodedMessage.Substring(0, EncodedMessage.IndexOf("|"));
        string Message = EncodedMessage.Substring(EncodedMessage.IndexOf("|") + 1);

        NetworkMessageType Type = NetworkMessageType.None;
        // A type prefix with any non-digit character, including a minus sign, drops the whole
        // message.
        for (int i = 0; i < BriefMessageTypeInt.Length; i++)
            if (!Char.IsDigit(BriefMessageTypeInt[i]))
                return;
        int Converted = Convert.ToInt32(BriefMessageTypeInt);
        // Values above 255 are rejected because the type is narrowed to a byte before being cast
        // to NetworkMessageType.
        if (Converted > Byte.MaxValue)
            return; //this will prevent an error on the cast below

        Type = (NetworkMessageType)(byte)Converted;
        ClientReceivingData(Type, Message);
    }

    /// <summary>
    /// Client-side dispatcher for every message from the host. The host also calls it directly for
    /// its own ability requests. Exceptions are logged to ClientReceivingData.txt along with the
    /// message type and payload.
    /// </summary>
    public void ClientReceivingData(NetworkMessageType Type, string Message)
    {
        // Every non-empty payload is GZip-decompressed before dispatch, using flag true. World
        // data carries a second, inner compression layer that is undone separately.
        if (Message != "")
            Message = Compressor.DecompressStringGZip(Message, true);

        try
        {
            switch (Type)
            {
                case NetworkMessageType.C_ReceiveRequestForCustomerID:
                    {
                        // A login request from the host is the point where this process becomes a
                        // multiplayer client. Any earlier disconnect flag is cleared here.
                        Instance.SetProcessMode(ProcessMode.MultiplayerClient);
                        Instance.DisconnectedFromServer = false;

                        string SendBack;

                        using (ZenmevelSerializationBuffer DataBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
                        {
                            // The write order here (profile name, game version as int,
                            // developer-mode flag) is the read order the host uses for
                            // S_ReceiveCustomerID.
                            DataBuffer.AddItem(Instance.CurrentLocalPlayerProfile.ProfileName);
                            DataBuffer.AddItem((int)_GameVersion);
                            DataBuffer.AddItem(IsDeveloperMode);

                            SendBack = DataBuffer.ToString();
                        }
                        NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReceiveCustomerID,
                            SendBack);
                    }
                    break;
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse:
                    {
                        // The localized template is chosen by "MessageToShowFor_" plus the enum
                        // name, and the payload fills its first placeholder.
                        string messageToShow = string.Format(Language.Current.GetValue(
                                "MessageToShowFor_" + NetworkMessageType.C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse),
                            Message);
                        ZenmevelGUIManager.Instance.AddLocalMessage(messageToShow, ColorMath.LightRed);
                        ConnectionStatusWindow.Instance.SetStatus(messageToShow);
                        // After a refusal, the client reverts to host mode, flags itself as
                        // disconnected and shuts down its connection. The same sequence is used by
                        // the other refusal cases.
                        Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                        DisconnectedFromServer = true;
                        NetworkClientWrapper.Instance.ShutDown(false);
                    }
                    break;
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch:
                    {
                        // The payload is "hostVersion,clientVersion" as sent by the host. Any part
                        // that is missing is shown as the "?.???" placeholder.
                        string[] messageSplitOnSpecialComma = Message.Split(new char[] { ',' });
                        string worldGameVersion = "?.???";
                        if (messageSplitOnSpecialComma.Length > 0)
                            worldGameVersion = messageSplitOnSpecialComma[0];
                        string clientGameVersion = "?.???";
                        if (messageSplitOnSpecialComma.Length > 1)
                            clientGameVersion = messageSplitOnSpecialComma[1];
                        
                        string messageToShow = string.Format(Language.Current.GetValue(
                                "MessageToShowFor_" + NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch),
                            worldGameVersion, clientGameVersion);
                        ZenmevelGUIManager.Instance.AddLocalMessage(messageToShow, ColorMath.LightRed);
                        ConnectionStatusWindow.Instance.SetStatus(messageToShow);
                        Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                        DisconnectedFromServer = true;
                        NetworkClientWrapper.Instance.ShutDown(false);
                    }
                    break;
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToBan:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToTrialPlayer:
                case NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost:
                    {
                        // These refusals carry no payload. Their text comes entirely from the
                        // localized "MessageToShowFor_" key for the type.
                        string messageToShow = Language.Current.GetValue("MessageToShowFor_" + Type.ToString());
                        ZenmevelGUIManager.Instance.AddLocalMessage(messageToShow, ColorMath.LightRed);
                        ConnectionStatusWindow.Instance.SetStatus(messageToShow);
                        Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
                        DisconnectedFromServer = true;
                        NetworkClientWrapper.Instance.ShutDown(false);
                    }
                    break;
                case NetworkMessageType.C_NotifyOfAdminKick:
                case NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName:
                    {
                        // The flag is set before quitting. The kick message is added after the
                        // quit, once the game state has been cleared.
                        DisconnectedFromServer = true;
                        Game.QuitGameAndTransitionToMainMenu();
                        string messageToShow = Language.Current.GetValue("MessageToShowFor_" + Type.ToString());
                        ZenmevelGUIManager.Instance.AddLocalMessage(messageToShow, ColorMath.LightRed);
                    }
                    break;
                case NetworkMessageType.C_SendWorldData:
                    {
                        // There are two layers. The outer payload was decompressed above and holds
                        // a single string. That string is decompressed again, this time with flag
                        // false, to get the header and world metadata written by
                        // CalculateWorldDataString.
                        ZenmevelDeserializationBuffer FirstBuffer = ZenmevelDeserializationBuffer.Create(Message);
                        string compressedWorldData = FirstBuffer.ReadString();
                        ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.Create(Compressor.DecompressStringGZip(compressedWorldData, false));

                        int playerPrimaryKeyID = DataBuffer.ReadInt32();
                        int playerSlotOnServer = DataBuffer.ReadInt32();
                        bool wasRunningSameWorld = DataBuffer.ReadBool();

                        // An ID or slot of -1, as sent by SendWorldDataToAllConnectedPlayers,
                        // means the local account and slot stay as they are. Their current values
                        // are read now, before ClearAllState discards the world.
                        if (playerPrimaryKeyID < 0 && Instance.LocalPlayerAccount != null)
                            playerPrimaryKeyID = Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
                        if (playerSlotOnServer < 0 && Instance.LocalPlayerAccount != null)
                            playerSlotOnServer = Instance.LocalPlayerAccount.SlotOnServer;

                        World.Instance.ClearAllState();
                        // The old world is cleared first so its memory can be collected. A full
                        // collection is forced only when the managed heap is above the fixed
                        // threshold.
                        if (GC.GetTotalMemory(false) > 576716800L)
                            GC.Collect();

                        World.Instance.DeserializeWorldMetadataFrom(DataBuffer, true);

                        if (Instance.RunStatus != RunStatus.Running)
                            Instance.SetRunStatus(RunStatus.Running);

                        // The local account is looked up again by ID after deserialization,
                        // because the account objects were just rebuilt from the snapshot.
                        if (playerPrimaryKeyID >= 0)
                        {
                            PlayerAccount Account = World.Instance.GetPlayerAccountByPrimaryID(playerPrimaryKeyID);
                            SetLocalPlayerAccount(Account);
                        }
                        if (playerSlotOnServer >= 0)
                            Instance.LocalPlayerAccount.SlotOnServer = playerSlotOnServer;

                        World.Instance.PerformPostWorldDeserializationDataPatchup();

                        World.Instance.CenterViewportOnCurrentExo();

                        // Queued cross-chunk effects from the previous world state are discarded.
                        if (Instance.QueuedCrossChunkEffects.Count > 0)
                            Instance.QueuedCrossChunkEffects.Clear();

                        // On a fresh entry, other queued abilities are cancelled first. Only then
                        // is the exit-from-main-menu effect queued, so the effect itself is not
                        // cancelled. The world then starts, drawing waits for assets, and all
                        // windows are hidden.
                        if (!wasRunningSameWorld)
                        {
                            QueuedAbilityUse CrossChunkToMainMenu =
                                QueuedAbilityUse.Create(AbilityType.PlayExitCrossChunkEffectFromMainMenu);
                            Instance.CancelAllQueuedAbilityUses();
                            Instance.QueueAbilityUse(CrossChunkToMainMenu);
                            World.Instance.HandleLocalWorldStart();

                            Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true;
                            ZenmevelGUIManager.Instance.HideAllWindows();
                        }
                    }
                    break;
                case NetworkMessageType.C_NotifyOfNewPlayerAccount:
                    {
                        PlayerAccount Added;
                        using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                        {
                            DataBuffer.ClearAndSwitchTo(Message);
                            // The account is deserialized with the current world and game versions
                            // and appended to the account list.
                            Added = PlayerAccount.DeserializeFrom(DataBuffer,
                                      Configuration.GetCurrentWorldVersion(), true,
                                      Configuration.GetCurrentGameVersion());
                        }
                        World.Instance.AllPlayerAccounts.Add(Added);
                    }
                    break;
                case NetworkMessageType.C_NotifyOfAbilityUse:
                    {
                        QueuedAbilityUse QueuedAbility;
                        using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                        {
                            DataBuffer.ClearAndSwitchTo(Message);
                            QueuedAbility = QueuedAbilityUse.DeserializeFrom(DataBuffer);
                        }
                        if (QueuedAbility == null)
                        {
                            break;
                        }
                        // Marking the ability as already processed before queuing it keeps it from
                        // being sent to the host again as a request.
                        QueuedAbility.HasAlreadyBeenProcessed = true;

                        NumberAbilityUsesInMultiplayer++;

                        Instance.QueueAbilityUse(QueuedAbility);

                        // When this client sent the ability, every pending entry with the same
                        // MessageID is removed from the wait list. Stepping i back after RemoveAt
                        // keeps the next entry from being skipped.
                        if (Instance.ProcessMode == ProcessMode.MultiplayerClient &&
                            Instance.LocalPlayerAccount.PlayerPrimaryKeyID == QueuedAbility.SendingPlayerAccountID)
                        {
                            for (int i = 0; i < Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++)
                            {
                                QueuedAbilityUse Queued =
                                    Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
                                if (Queued.MessageID == QueuedAbility.MessageID)
                                {
                                    Instance.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt(i);
                                    i--;
                                }
                            }
                        }
                    }
                    break;
                case NetworkMessageType.C_ChatMessage:
                    {
                        using (ZenmevelDeserializationBuffer DataBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                        {
                            DataBuffer.ClearAndSwitchTo(Message);
                            // The payload is a sender account ID followed by the chat text.
                            AddIngameChatMessageRaw(DataBuffer);
                        }
                    }
                    break;
                case NetworkMessageType.C_ReportPause:
                    {
                        // "1" means pause. Any other payload resumes by setting the run status to
                        // Running.
                        if (Message == "1")
                            IsPausing = true;
                        else
                            SetRunStatus(RunStatus.Running);
                    }
                    break;
                case NetworkMessageType.C_ReconnectPlayer:
                    {
                        string[] split = Message.Split(new char[] { '|' });
                        // Only the first '|'-separated field is used. A non-negative player number
                        // is echoed back to the host.
                        LocalPlayerNumber = Convert.ToInt32(split[0]);

                        if (LocalPlayerNumber >= 0)
                            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReconnectPlayer, LocalPlayerNumber + "");

                        //this has no further functionality and is really only for backwards-compatibility at this point
                        break;
                    }
                // Pings and heartbeats need no action. They are listed only so they don't fall
                // through to the unknown-type error log.
                case NetworkMessageType.C_PingResponse:
                    {
                        break;
                    }
                case NetworkMessageType.C_NotifyOfServerHadFatalError:
                    {
                        // This flag records that the host reported a fatal error. Nothing else is
                        // done here.
                        Instance.HasLoggedServerUnhandledException = true;
                    }
                    break;
                case NetworkMessageType.C_Heartbeat:
                    {
                    }
                    break;
                default:
                    Configuration.WriteToErrorFile("ClientReceivingData.txt", "Unknown client message type", Type + "|" + Message);
                    break;
            }
        }
        catch (Exception e)
        {
            Configuration.WriteToErrorFile("ClientReceivingData.txt", "Client Receiving Data:" + Type.ToString(), Message + "\n\n" + e.ToString());
        }
    }

    /// <summary>
    /// Clears the game and returns to the main menu. A client reverts to host mode, and both
    /// network wrappers are shut down in every mode.
    /// </summary>
    public static void QuitGameAndTransitionToMainMenu()
    {
        Instance.ClearAllTraceOfExistingGame();
        Instance.SetRunStatus(RunStatus.GameStart);
        if (Instance.ProcessMode == ProcessMode.MultiplayerClient)
            Instance.SetProcessMode(ProcessMode.SinglePlayerOrMultiplayerHost);
        MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        NetworkClientWrapper.Instance.ShutDown(false);
        NetworkServerWrapper.Instance.ShutDown(false);
    }

    /// <summary>
    /// Reads the sender account ID and then the text, which is the same order
    /// ComposeAndSendIngameChat writes them.
    /// </summary>
    public void AddIngameChatMessageRaw(ZenmevelDeserializationBuffer InputBuffer)
    {
        int FromPlayerAccountID = InputBuffer.ReadInt32();
        string ChatMessage = InputBuffer.ReadString();
        AddIngameChatMessageRaw(FromPlayerAccountID, ChatMessage);
    }

    /// <summary>
    /// Chat is only shown while a renderer exists and the game is past the start screen. Anything
    /// arriving earlier is dropped.
    /// </summary>
    private void AddIngameChatMessageRaw(int FromPlayerAccountID, string ChatMessage)
    {
        if (this.renderer == null || this.RunStatus == RunStatus.GameStart)
            return;
        PlayerAccount FromAccount = World.Instance.GetPlayerAccountByPrimaryID(FromPlayerAccountID);

        string nameToDisplay;
        // Sender ID -57 is shown under the localized "ServerConsole" name. Any other ID with no
        // matching account is shown as "?".
        if (FromPlayerAccountID == -57)
            nameToDisplay = Language.Current.GetValue("ServerConsole");
        else if (FromAccount == null)
            nameToDisplay = "?";
        else
            nameToDisplay = FromAccount.GetNameForShowingToOtherPlayers();

        // The line uses bracketed color tags: grey for the time, green for the name and white for
        // the text.
        string rawText = "[#999999]" + Configuration.ToTimeWithSecondsString(DateTime.Now) + " [#26ff26]" + nameToDisplay +
                      ": [#ffffff]" + ChatMessage;

        // Each chat line is kept for 30 seconds after it is added.
        TextLine Added = new TextLine(rawText, BitmapFontType.MirForParagraphs, 14, ColorMath.White);
        Added.IsDisplayUntilSet = true;
        Added.DisplayUntil = DateTime.Now.AddSeconds(30);

        ZenmevelGUIManager.Instance.AddLocalMessage(Added);
    }

    /// <summary>
    /// Assuming the buffer given starts with a playerAccountID and something to say
    /// </summary>
    public void SendIngameChat(ZenmevelSerializationBuffer Buffer)
    {
        // On the host, the message is handled locally and then broadcast. On a client, it is only
        // forwarded to the host, which rewrites the sender ID and rebroadcasts it.
        switch (ProcessMode)
        {
            case ProcessMode.SinglePlayerOrMultiplayerHost:
                bool wasCommand = false;
                using (ZenmevelDeserializationBuffer testBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer())
                {
                    // The outgoing buffer is copied into a reader to inspect its sender and text,
                    // while the original buffer is kept for broadcasting.
                    testBuffer.ClearAndSwitchTo(Buffer.ToString());
                    int playerAccountID = testBuffer.ReadInt32();
                    string message = testBuffer.ReadString();

                    string commandPrefix = "cmd:";
                    if (message.StartsWith(commandPrefix))
                    {
                        wasCommand = true;

                        PlayerAccount sender = World.Instance.GetPlayerAccountByPrimaryID(playerAccountID);

                        // A command from an unknown or disconnected sender is dropped silently.
                        // This break leaves the whole switch, so the text is neither shown nor
                        // broadcast.
                        if (sender == null || !sender.DoNotReferenceOnClient_IsConnected)
                        {
                            break;
                        }

                        string rest = message.Substring(commandPrefix.Length);
                        // The text after "cmd:" is split on spaces, and each token is trimmed,
                        // with empty tokens discarded. For example, "cmd:kick_player  7" becomes
                        // the tokens "kick_player" and "7".
                        string[] commandTokens = rest.Split(new char[] { ' ' });
                        List<string> commandTokensParsed = new List<string>();
                        for (int i = 0; i < commandTokens.Length; i++)
                        {
                            commandTokens[i] = commandTokens[i].Trim();
                            if (commandTokens[i].Length > 0)
                            {
                                commandTokensParsed.Add(commandTokens[i]);
                            }
                        }
                        if (commandTokensParsed.Count > 0)
                        {
                            string commandToken = commandTokensParsed[0];
                            AdminCommandType actualCommandType = AdminCommandType.None;
                            // The first token is matched exactly against enum names from
                            // kick_player up to Length. Anything unmatched stays None and no case
                            // runs. Because wasCommand is already true, the text is not broadcast
                            // either.
                            for (AdminCommandType type = AdminCommandType.kick_player; type < AdminCommandType.Length; type++)
                            {
                                if (commandToken.Equals(type.ToString()))
                                {
                                    actualCommandType = type;
                                    break;
                                }
                            }

                            switch (actualCommandType)
                            {
                                case AdminCommandType.kick_player:
                                    {
                                        // Each check sends its own localized failure response and
                                        // stops: a missing target, a target that is not an
                                        // integer, no running server, an unknown account, and
                                        // finally a target that is not connected.
                                        if (commandTokensParsed.Count <= 1)
                                        {
                                            IfServerThenSendStringAsChatMessageToPlayer(
                                                sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Failure_TargetParameterMissing"));
                                            break;
                                        }
                                        int targetPlayerAccountID;
                                        if (!int.TryParse(commandTokensParsed[1], out targetPlayerAccountID))
                                        {
                                            IfServerThenSendStringAsChatMessageToPlayer(
                                                sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Failure_TargetParameterNotInteger"));
                                            break;
                                        }
                                        if (actualCommandType == AdminCommandType.kick_player &&
                                            !NetworkServerWrapper.Instance.IsServerRunning)
                                        {
                                            IfServerThenSendStringAsChatMessageToPlayer(
                                                sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Failure_ProcessModeIsSinglePlayer"));
                                            break;
                                        }

                                        PlayerAccount targetPlayerAccount = World.Instance.GetPlayerAccountByPrimaryID(targetPlayerAccountID);
                                        if (targetPlayerAccount == null)
                                        {
                                            IfServerThenSendStringAsChatMessageToPlayer(
                                                sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Failure_TargetPlayerAccountDoesNotExist"));
                                            break;
                                        }
                                        bool wasFailureState = false;
                                        switch (actualCommandType)
                                        {
                                            case AdminCommandType.kick_player:
                                                {
                                                    if (!targetPlayerAccount.DoNotReferenceOnClient_IsConnected)
                                                    {
                                                        IfServerThenSendStringAsChatMessageToPlayer(
                                                            sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Failure_TargetPlayerAccountIsNotConnected"));
                                                        wasFailureState = true;
                                                    }
                                                    else
                                                    {
                                                        // The target must be connected to be kicked. Success
                                                        // is reported only when none of the failure branches
                                                        // set wasFailureState.
                                                        targetPlayerAccount.KickPlayer(false);
                                                    }
                                                    break;
                                                }
                                        }
                                        if (!wasFailureState)
                                            IfServerThenSendStringAsChatMessageToPlayer(
                                                sender, Language.Current.GetValue("CmdResponse_" + actualCommandType.ToString() + "_Success"));
                                    }
                                    break;
                                case AdminCommandType.reset_all_achievements:
                                    {
                                        // Clears the completed achievements, resets the all-time
                                        // statistics to a new per-installation set, and saves the
                                        // settings to disk. No chat response is sent for this
                                        // command.
                                        Instance.GameSettings.CompletedAchievementsSteam.Clear();
                                        StatisticSet.ClearAllAchievements();
                                        Instance.GameSettings.AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation);
                                        Instance.GameSettings.SaveToDisk();
                                    }
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Ordinary text is shown locally on the host first. The code below then
                        // broadcasts the original buffer to every player.
                        AddIngameChatMessageRaw(playerAccountID, message);
                    }
                }
                if (ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost && !wasCommand)
                    World.Instance.ServerOnlySendToAllPlayers(NetworkMessageType.C_ChatMessage,
                        Buffer);
                break;
            case ProcessMode.MultiplayerClient:
                // The client sends its buffer unchanged. The host replaces its sender ID with the
                // ID of the account bound to this connection.
                NetworkClientWrapper.Instance.SendMessageToServer(
                       NetworkMessageType.S_ChatMessage,
                       Buffer.ToString());
                break;
        }
    }

    /// <summary>
    /// Has effect only on the host. The message goes to one player with sender ID -57, so it
    /// appears there under the server-console name, and it is also shown in the host's own chat.
    /// </summary>
    public static void IfServerThenSendStringAsChatMessageToPlayer(PlayerAccount playerAccount, string Message)
    {
        if (Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
        {
            // A single static buffer is cleared and reused for every response. Its contents are
            // only valid until the next call.
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.Clear();
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem(-57);
            tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem(Message); 
            playerAccount.ServerOnlySendMessageToThisAccount(
                NetworkMessageType.C_ChatMessage,
                tempBuffer_IfServerThenSendStringAsChatMessageToPlayer);

            Instance.AddIngameChatMessageRaw(-57, Message); //And this of course would have the console show the host's own commands, and the server's responses, as the "server"

        }
    }

    /// <summary>
    /// Empty or null input is ignored. At the start screen there is no local account, so -57 is
    /// used as the sender.
    /// </summary>
    public void ComposeAndSendIngameChat(string InputText)
    {
        if (InputText != null && InputText != "")
        {
            using (ZenmevelSerializationBuffer TemporaryBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer())
            {
                if (Instance.RunStatus != RunStatus.GameStart)
                    TemporaryBuffer.AddItem(Instance.LocalPlayerAccount.PlayerPrimaryKeyID);
                else
                    TemporaryBuffer.AddItem(-57);
                TemporaryBuffer.AddItem(InputText);
                SendIngameChat(TemporaryBuffer);
            }
        }
    }

    /// <summary>
    /// Starts a multi-stage process at step 0. If another process is already running, it only plays
    /// a buzz sound and returns.
    /// </summary>
    public void StartMultiStageProcess(MultiStageProcessType Process)
    {
        if (CurrentMultiStageProcess != MultiStageProcessType.None)
        {
            Instance.PlaySound("Buzz", SoundType.Interface);
            return;
        }
        CurrentMultiStageProcess = Process;
        CurrentMultiStageProcessStep = 0;
        // Setting the GUI markers to None and -1 means the first ContinueMultiStageProcess call
        // does nothing until SetLastGUIMultiStageProcess has recorded step 0.
        LastGUIMultiStageProcess = MultiStageProcessType.None;
        LastGUIMultiStageProcessStep = -1;
    }

    public void StopMultiStageProcess()
    {
        CurrentMultiStageProcess = MultiStageProcessType.None;
        CurrentMultiStageProcessStep = -1;
    }

    public void ContinueMultiStageProcess()
    {
        // A step runs only when the GUI has recorded exactly the current process and step. For
        // example, after Start the step is 0 and the GUI marker is -1, so the call returns. After
        // SetLastGUIMultiStageProcess, step 0 runs and the step becomes 1. The next call waits
        // again until the GUI records step 1.
        if (LastGUIMultiStageProcess != CurrentMultiStageProcess ||
            LastGUIMultiStageProcessStep != CurrentMultiStageProcessStep)
            return; //little bonus in here to ensure we don't boom through all stages too fast if something is going wrong

        switch (CurrentMultiStageProcess)
        {
            case MultiStageProcessType.GameInit:
                {
                    // GameInit advances one initialization step per call. A false result from
                    // ContinueInitializeGame ends the process.
                    if (!ContinueInitializeGame())
                        StopMultiStageProcess();
                }
                break;
            default:
                throw new Exception(CurrentMultiStageProcess + " not defined!");
        }

        // The step counter advances only while a process is still active, so a stopped process
        // keeps step -1.
        if (CurrentMultiStageProcess != MultiStageProcessType.None)
            CurrentMultiStageProcessStep++;

        //This is to help keep memory from building up waaay too high
        if ( GC.GetTotalMemory( false ) > 576716800L )
            GC.Collect( 0 );
    }

    /// <summary>
    /// The GUI calls this after showing the current step. Recording it is what allows the next
    /// ContinueMultiStageProcess call to proceed.
    /// </summary>
    public void SetLastGUIMultiStageProcess()
    {
        LastGUIMultiStageProcess = CurrentMultiStageProcess;
        LastGUIMultiStageProcessStep = CurrentMultiStageProcessStep;
    }
}
