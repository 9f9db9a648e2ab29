using System;

/// <summary>
/// Lays out a mission's rooms, hallways and doors and paints them into a map definition.
/// </summary>
public class InteriorGenerator
{
    public MissionMapDefinition GenerateMapDefinition( CityMapNode Node, MersenneTwister Random )
    {
        throw new NotImplementedException( "[missiongen]" );
    }
}
