/// <summary>
/// Input device kinds stored as a short; None is 0 and Gamepad is 3.
/// </summary>
public enum InputSource : short
{
    None,
    Mouse,
    Keyboard,
    Gamepad
}
