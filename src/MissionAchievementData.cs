using System;

/// <summary>
/// What the mission achievements need to know once a mission is won.
/// </summary>
public class MissionAchievementData
{
    public void CheckForAchievementsFromThisMission( CityMapNodeType NodeType )
    {
        throw new NotImplementedException( "[turns]" );
    }
}
