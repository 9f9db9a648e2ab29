/// <summary>
/// The mission's side bar of abilities and weapons; a HUD window. The game reads and clears what was
/// hovered there since its last look.
/// </summary>
public class MissionSidebarWindow : AbstractZenmevelWindow
{
    public static MissionSidebarWindow Instance = new MissionSidebarWindow();

    private MissionSidebarWindow()
    {
        this.DrawLayer = DrawLayer.GUI_SubMainWindows;
    }

    public AbilityType HadAbilityMouseoverSinceLastCheck = AbilityType.None;
    public RingMenuItemType HadWeaponIndexMouseoverSinceLastCheck = RingMenuItemType.Length;
}
