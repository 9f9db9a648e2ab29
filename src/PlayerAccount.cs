using System;
using System.Collections.Generic;

/// <summary>
/// A player of the campaign: the local one, and in multiplayer each one who has joined the host.
/// </summary>
public class PlayerAccount
{
    public int PlayerPrimaryKeyID;
    public string Username;
    /// <summary>The host's connection to this player; -1 for none.</summary>
    public int CurrentConnectionIndex = -1;
    public int SlotOnServer = -1;
    /// <summary>The host's word on whether this player still takes part.</summary>
    public bool ServerSaysThisPlayerAccountIsActiveNonSim = true;
    public bool HaveViewedExoCustomizationWindowSinceEndOfLastMission = false;
    /// <summary>Only the host knows this; clients see ServerSaysThisPlayerAccountIsActiveNonSim.</summary>
    public bool DoNotReferenceOnClient_IsConnected { get; private set; }
    private DateTime lastMessageReceivedAt = DateTime.Now;
    /// <summary>Replays this player's orders made, waiting for the host to play them.</summary>
    private readonly List<ActionReplay> queuedActionReplays_ServerOnly = new List<ActionReplay>();

    /// <summary>A new account with the next free key, added to World.AllPlayerAccounts.</summary>
    public static PlayerAccount CreateBrandNew( string Username )
    {
        PlayerAccount Account = new PlayerAccount();
        Account.Username = Username;
        for ( int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++ )
        {
            if ( World.Instance.AllPlayerAccounts[i].PlayerPrimaryKeyID >= Account.PlayerPrimaryKeyID )
                Account.PlayerPrimaryKeyID = World.Instance.AllPlayerAccounts[i].PlayerPrimaryKeyID + 1;
        }
        World.Instance.AllPlayerAccounts.Add( Account );
        return Account;
    }

    /// <summary>Field order must match DeserializeFrom.</summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( this.PlayerPrimaryKeyID ).AddItem( this.Username );
    }

    public static PlayerAccount DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, WorldSerializationVersion DeserializingWorldVersion,
        bool IsLoadingFromNetwork, GameVersion DeserializingGameVersion )
    {
        PlayerAccount Account = new PlayerAccount();
        Account.PlayerPrimaryKeyID = InputBuffer.ReadInt32();
        Account.Username = InputBuffer.ReadString();
        return Account;
    }

    public string GetNameForShowingToOtherPlayers()
    {
        return this.Username;
    }

    /// <summary>An account the host no longer counts as taking part may give no orders.</summary>
    public bool ShouldDisallowPlayerActions
    {
        get { return !this.ServerSaysThisPlayerAccountIsActiveNonSim; }
    }

    public void SetIsConnected( bool IsConnected )
    {
        this.DoNotReferenceOnClient_IsConnected = IsConnected;
    }

    public void ServerOnly_NoteJustReceivedMessageFromThisAccount()
    {
        this.lastMessageReceivedAt = DateTime.Now;
    }

    /// <summary>A connected client sends S_Heartbeat every few seconds (Game.DoNetworkHandling), so a longer silence means it is gone.</summary>
    public bool ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity()
    {
        return ( DateTime.Now - this.lastMessageReceivedAt ).TotalSeconds > SECONDS_OF_SILENCE_BEFORE_AUTO_DISCONNECT;
    }

    private const int SECONDS_OF_SILENCE_BEFORE_AUTO_DISCONNECT = 30;

    /// <summary>The host stops counting this player as connected and ends the connection if it is still open.</summary>
    public void HandleAccountHasDisconnected()
    {
        this.SetIsConnected( false );
        NetworkServerWrapper.Instance.DropConnection( this.CurrentConnectionIndex, "Disconnected by the host" );
    }

    /// <summary>Tells the client why, then drops it; the host's own account has no client and stays.</summary>
    public void KickPlayer( bool DueToSomeoneElseConnectingWithSameName )
    {
        if ( this.CurrentConnectionIndex < 0 )
            return;
        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, DueToSomeoneElseConnectingWithSameName ?
            NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName : NetworkMessageType.C_NotifyOfAdminKick, "", this.CurrentConnectionIndex );
        this.HandleAccountHasDisconnected();
    }

    /// <summary>Sends only to a connected remote player; the host's own account has no connection.</summary>
    public void ServerOnlySendMessageToThisAccount( NetworkMessageType Type, ZenmevelSerializationBuffer Buffer )
    {
        if ( !this.DoNotReferenceOnClient_IsConnected || this.CurrentConnectionIndex < 0 )
            return;
        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage( false, Type, Buffer.ToString(), this.CurrentConnectionIndex );
    }

    /// <summary>
    /// Orders are taken only while a mission runs and has not ended, and nothing is being played
    /// back (the robots act between the players' orders).
    /// </summary>
    public bool QueuedActionReplaysForAccount_ServerOnly_CanAdd()
    {
        return World.Instance.GetIsInMission() && World.Instance.DetectedMissionEnd == GameEndType.None && World.Instance.OfficialActionReplaysToPlay.Count == 0;
    }

    /// <summary>Dropped when CanAdd says no.</summary>
    public void QueuedActionReplaysForAccount_ServerOnly_Add( ActionReplay Replay )
    {
        if ( this.QueuedActionReplaysForAccount_ServerOnly_CanAdd() )
            this.queuedActionReplays_ServerOnly.Add( Replay );
    }

    public void QueuedActionReplaysForAccount_ServerOnly_Clear()
    {
        this.queuedActionReplays_ServerOnly.Clear();
    }

    public int QueuedActionReplaysForAccount_ServerOnly_Count()
    {
        return this.queuedActionReplays_ServerOnly.Count;
    }

    /// <summary>The host takes them all, in order, to play them.</summary>
    public void QueuedActionReplaysForAccount_ServerOnly_MoveAllTo( List<ActionReplay> Into )
    {
        Into.AddRange( this.queuedActionReplays_ServerOnly );
        this.queuedActionReplays_ServerOnly.Clear();
    }
}
