using System;
using System.Collections.Generic;

/// <summary>
/// A request to use an ability, queued on Game and executed through Ability.TryExecute. What the
/// numbers mean depends on the ability (see Ability.cs).
/// </summary>
public class QueuedAbilityUse
{
    private static int lastMessageID = 0;

    public AbilityTypeData AbilityTypeData;
    /// <summary>The account that asked for it; -1 before any account exists.</summary>
    public int SendingPlayerAccountID = -1;
    /// <summary>Tells this use apart from the sender's others, so the host's answer can be matched.</summary>
    public int MessageID;
    public int Magnitude = 0;
    public int IntMagnitude = 0;
    public ZenmevelPoint OriginPoint = ZenmevelPoint.Create( 0, 0 );
    public ZenmevelPoint TargetPoint = ZenmevelPoint.Create( 0, 0 );
    public bool RelatedBool = false;
    public string StringValueToActOn = "";
    public int TargetPlayerAccountID = -1;
    public List<ActionReplay> ActionReplays = null;
    /// <summary>-1 unless a multiplayer client sent it to this host.</summary>
    public int CameFromMultiplayerClientConnectionIndex = -1;
    /// <summary>Set on a use the host has already executed and sent back.</summary>
    public bool HasAlreadyBeenProcessed = false;
    public bool IsWaitingOnResponseFromServer = false;
    public float SecondsSinceSentToTheServer = 0;
    public bool hasTriggeredFadeOut = false;
    /// <summary>Made when the use is generated here; otherwise the one the host sent with it.</summary>
    public AbilityUseResult Result = null;

    /// <summary>Sent by the local player's account.</summary>
    public static QueuedAbilityUse Create( AbilityType Type )
    {
        QueuedAbilityUse Use = new QueuedAbilityUse();
        Use.AbilityTypeData = AbilityTypeData.Lookup[(int)Type];
        if ( Game.Instance.LocalPlayerAccount != null )
            Use.SendingPlayerAccountID = Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
        Use.MessageID = ++lastMessageID;
        return Use;
    }

    /// <summary>
    /// False while the use must wait and be tried again next step. A multiplayer client sends its
    /// own uses to the host (unless they are LocalOnly) and executes them once the host echoes them
    /// with the result; the host and single player generate the result, and the host echoes it to
    /// every client.
    /// </summary>
    public bool TryExecute()
    {
        bool IsClient = Game.Instance.ProcessMode == ProcessMode.MultiplayerClient;
        bool IsLocalOnly = Ability.GetEffectiveMultiplayerModelType( this.AbilityTypeData.Type ) == AbilityMultiplayerModelType.LocalOnly;
        if ( IsClient && !IsLocalOnly && !this.HasAlreadyBeenProcessed )
        {
            this.SendTo( true );
            this.IsWaitingOnResponseFromServer = true;
            return true;
        }
        if ( !this.HasAlreadyBeenProcessed )
        {
            this.Result = new AbilityUseResult();
            this.Result.IsBeingGeneratedByThisProcess = true;
        }
        AbilityUseResultType ResultType = Ability.TryExecute( this, this.Result );
        if ( ResultType == AbilityUseResultType.DeferExecution )
            return false;
        if ( !IsClient && !IsLocalOnly && ResultType != AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances && NetworkServerWrapper.Instance.IsServerRunning )
            this.SendTo( false );
        return true;
    }

    private void SendTo( bool Server )
    {
        ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
        try
        {
            this.SerializeTo( Buffer );
            if ( Server )
                NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_RequestAbilityUse, Buffer );
            else
                World.Instance.ServerOnlySendToAllPlayers( NetworkMessageType.C_NotifyOfAbilityUse, Buffer );
        }
        finally
        {
            ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
        }
    }

    /// <summary>Lets go of the replays and the result's data once the use is done; its outcome stays.</summary>
    public void CleanupAfterUse()
    {
        this.ActionReplays = null;
        if ( this.Result != null )
            this.Result.PreSerializedData = "";
    }

    /// <summary>The fields DeserializeFrom reads, in its order; the result only once there is one.</summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer )
    {
        Buffer.AddItem( (int)this.AbilityTypeData.Type )
            .AddItem( this.SendingPlayerAccountID )
            .AddItem( this.MessageID )
            .AddItem( this.Magnitude )
            .AddItem( this.IntMagnitude )
            .AddItem( this.OriginPoint.X ).AddItem( this.OriginPoint.Y )
            .AddItem( this.TargetPoint.X ).AddItem( this.TargetPoint.Y )
            .AddItem( this.RelatedBool )
            .AddItem( this.StringValueToActOn )
            .AddItem( this.TargetPlayerAccountID )
            .AddItem( this.ActionReplays == null ? -1 : this.ActionReplays.Count );
        for ( int i = 0; this.ActionReplays != null && i < this.ActionReplays.Count; i++ )
            this.ActionReplays[i].SerializeTo( Buffer );
        Buffer.AddItem( this.Result != null );
        if ( this.Result != null )
            this.Result.SerializeTo( Buffer );
    }

    /// <summary>AbilityTypeData stays null for a type that no longer exists.</summary>
    public static QueuedAbilityUse DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer )
    {
        QueuedAbilityUse Use = new QueuedAbilityUse();
        int Type = InputBuffer.ReadInt32();
        if ( Type > 0 && Type < AbilityTypeData.Lookup.Length )
            Use.AbilityTypeData = AbilityTypeData.Lookup[Type];
        Use.SendingPlayerAccountID = InputBuffer.ReadInt32();
        Use.MessageID = InputBuffer.ReadInt32();
        Use.Magnitude = InputBuffer.ReadInt32();
        Use.IntMagnitude = InputBuffer.ReadInt32();
        Use.OriginPoint.X = InputBuffer.ReadInt32();
        Use.OriginPoint.Y = InputBuffer.ReadInt32();
        Use.TargetPoint.X = InputBuffer.ReadInt32();
        Use.TargetPoint.Y = InputBuffer.ReadInt32();
        Use.RelatedBool = InputBuffer.ReadBool();
        Use.StringValueToActOn = InputBuffer.ReadString();
        Use.TargetPlayerAccountID = InputBuffer.ReadInt32();
        int Count = InputBuffer.ReadInt32();
        if ( Count >= 0 )
            Use.ActionReplays = new List<ActionReplay>();
        for ( int i = 0; i < Count; i++ )
            Use.ActionReplays.Add( ActionReplay.DeserializeFrom( InputBuffer ) );
        if ( InputBuffer.ReadBool() )
            Use.Result = AbilityUseResult.DeserializeFrom( InputBuffer );
        return Use;
    }
}
