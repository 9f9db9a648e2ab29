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
}
