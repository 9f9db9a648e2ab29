using System;

/// <summary>
/// Campaign start, the trial limit, and the serialized form of a campaign and a mission.
/// </summary>
public partial class World
{
    /// <summary>Always false in a full install.</summary>
    public bool HasTrialExpiredForThisGame
    {
        get
        {
            if ( !Game.Instance.IsTrialModeEffective )
                return false;
            throw new NotImplementedException( "[world]" );
        }
    }

    public void HandleLocalWorldStart()
    {
        throw new NotImplementedException( "[world]" );
    }

    public void SerializeWorldMetadataTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        throw new NotImplementedException( "[world]" );
    }

    public void DeserializeWorldMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork )
    {
        throw new NotImplementedException( "[world]" );
    }

    public void SerializeMissionDataTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        throw new NotImplementedException( "[world]" );
    }

    public void DeserializeMissionDataFrom( ZenmevelDeserializationBuffer InputBuffer, WorldSerializationVersion DeserializingWorldVersion, bool IsLoadingFromNetwork )
    {
        throw new NotImplementedException( "[world]" );
    }

    public void PerformPostWorldDeserializationDataPatchup()
    {
        throw new NotImplementedException( "[world]" );
    }

    public void PerformPostMissionCreationOrDeserializationLogic()
    {
        throw new NotImplementedException( "[world]" );
    }
}
