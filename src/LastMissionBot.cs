/// <summary>
/// One robot type and how many of it the last mission left, for the final battle to bring back.
/// </summary>
public class LastMissionBot
{
    public GameEntityTypeData TypeData;
    public int CountForLastMission;
}
