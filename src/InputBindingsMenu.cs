/// <summary>
/// Lists the key and mouse bindings.
/// </summary>
public class InputBindingsMenu : AbstractZenmevelWindow
{
    public static InputBindingsMenu Instance = new InputBindingsMenu();

    private InputBindingsMenu()
    {
    }
}
