using System;
using System.Collections.Generic;

/// <summary>
/// What the executing machine found when it ran an ability use, so the others replay the same
/// outcome instead of generating their own.
/// </summary>
public class AbilityUseResult
{
    /// <summary>True on the machine that decides the outcome (the host, or single player).</summary>
    public bool IsBeingGeneratedByThisProcess = false;
    public AbilityUseResultType ResultType = AbilityUseResultType.Unknown;
    public string PreSerializedData = "";
    public SystemModule NewlyCreatedSystemModule = null;
    public ExoPod NewlyCreatedExoPod = null;
    public bool CurrentIsConnectedForRelatedPlayerAccount = false;
    /// <summary>The keys of the map tiles created while generating, in creation order.</summary>
    private readonly List<int> generatedTileIDs = new List<int>();
    private int nextGeneratedTileIndex = 0;

    public void AddGeneratedTileID( int MapTileID )
    {
        this.generatedTileIDs.Add( MapTileID );
    }

    /// <summary>The next recorded key, in the order they were added.</summary>
    public int GetGeneratedTileID()
    {
        return this.generatedTileIDs[this.nextGeneratedTileIndex++];
    }

    /// <summary>The fields DeserializeFrom reads, in its order.</summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer )
    {
        Buffer.AddItem( (int)this.ResultType )
            .AddItem( this.PreSerializedData )
            .AddItem( this.CurrentIsConnectedForRelatedPlayerAccount )
            .AddItem( this.NewlyCreatedSystemModule != null );
        if ( this.NewlyCreatedSystemModule != null )
            this.NewlyCreatedSystemModule.SerializeTo( Buffer, true );
        Buffer.AddItem( this.NewlyCreatedExoPod != null );
        if ( this.NewlyCreatedExoPod != null )
            this.NewlyCreatedExoPod.SerializeTo( Buffer, true );
        Buffer.AddItem( this.generatedTileIDs.Count );
        for ( int i = 0; i < this.generatedTileIDs.Count; i++ )
            Buffer.AddItem( this.generatedTileIDs[i] );
    }

    /// <summary>A result read here was generated elsewhere.</summary>
    public static AbilityUseResult DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer )
    {
        AbilityUseResult Result = new AbilityUseResult();
        Result.ResultType = (AbilityUseResultType)InputBuffer.ReadInt32();
        Result.PreSerializedData = InputBuffer.ReadString();
        Result.CurrentIsConnectedForRelatedPlayerAccount = InputBuffer.ReadBool();
        if ( InputBuffer.ReadBool() )
            Result.NewlyCreatedSystemModule = SystemModule.DeserializeFrom( InputBuffer, true, Configuration.GetCurrentWorldVersion(), null );
        if ( InputBuffer.ReadBool() )
            Result.NewlyCreatedExoPod = ExoPod.DeserializeFrom( InputBuffer, true, Configuration.GetCurrentWorldVersion() );
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            Result.generatedTileIDs.Add( InputBuffer.ReadInt32() );
        return Result;
    }
}
