using System;

/// <summary>
/// Building a mission's map and units from a city-map node.
/// </summary>
public partial class World
{
    /// <summary>False when no mission could be built.</summary>
    public bool GenerateNewMission( int CityMapNodeID, int Seed )
    {
        throw new NotImplementedException( "[missiongen]" );
    }
}
