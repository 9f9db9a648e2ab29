/// <summary>
/// What the campaign's achievements need to know once the campaign is won.
/// </summary>
public class CampaignAchievementData
{
    public bool HasHQEverTakenDamage = false;
}
