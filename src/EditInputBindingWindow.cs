/// <summary>
/// Waits for the key or button to bind to one binding.
/// </summary>
public class EditInputBindingWindow : AbstractZenmevelWindow
{
    public static EditInputBindingWindow Instance = new EditInputBindingWindow();

    private EditInputBindingWindow()
    {
    }
}
