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

    /// <summary>False while the use must wait and be tried again next step.</summary>
    public bool TryExecute()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public void CleanupAfterUse()
    {
        throw new NotImplementedException( "[orders]" );
    }

    public static QueuedAbilityUse DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer )
    {
        throw new NotImplementedException( "[orders]" );
    }
}
