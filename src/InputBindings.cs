using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The binding of every KeyBind (GameSettings.Bindings). CheckKeys reads the devices once a frame and
/// hands each held bind whose context is active to Game: OnKeyDownFirst on the press, then
/// LogKeyDown on every frame it is held, the first included.
/// </summary>
public class InputBindings
{
    /// <summary>
    /// Indexed by InputBindingContext; Game.CheckInput sets it before each CheckKeys.
    /// </summary>
    public static readonly bool[] ActiveInputContexts = new bool[(int)InputBindingContext.Length];
    /// <summary>
    /// Working lists of one CheckKeys call: the held binds whose context is active, gathered before
    /// any fires so that all are judged on the same contexts, and the held binds left out.
    /// </summary>
    public static readonly List<KeyBindData> CheckKeys_keyboardBindingsToFire = new List<KeyBindData>();
    public static readonly List<KeyBind> CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall = new List<KeyBind>();

    /// <summary>
    /// Indexed by InputContext: the InputBindingContext a bind of that context needs. Utility and menu
    /// binds (cancel, confirm, arrows) work everywhere, as Game.OnKeyDownFirst serves both a window
    /// and the game with them; game binds need a running game and no window taking the keyboard.
    /// </summary>
    private static readonly InputBindingContext[] contextNeeded = {
        InputBindingContext.Standard, //UtilityAnytime
        InputBindingContext.MissionInProgressWithNoBlockingUI, //InGame
        InputBindingContext.MissionInProgress, //InGameEvenWhileOnKeyboardNavigableMenu
        InputBindingContext.Standard, //OnKeyboardNavigableMenu
        InputBindingContext.MissionInProgressWithAsyncActivities //InGameOrOnMultiplayerServer
    };

    //a gamepad axis holds its bind from half way on
    private const float AXIS_THRESHOLD = 0.5f;

    public readonly Dictionary<KeyBind, KeyBindData> Bindings = new Dictionary<KeyBind, KeyBindData>();

    /// <summary>
    /// The defaults of KeyBindData.Lookup.
    /// </summary>
    public InputBindings()
    {
        foreach (KeyBindData data in KeyBindData.Lookup)
            this.Bindings[data.Type] = data;
    }

    public void CheckKeys()
    {
        //cleared only as the keys are read anew, so that the binds held stay set while the frame is drawn
        //(the range displays), in OnGUI (mouse panning) and for the mouse press handled before this call
        Game.Instance.ClearKeyDownsForBeginningOfNewStep();
        CheckKeys_keyboardBindingsToFire.Clear();
        CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();
        foreach (KeyBindData data in this.Bindings.Values)
        {
            bool isActive = ActiveInputContexts[(int)contextNeeded[(int)data.InputContext]];
            if (Input.GetKey(data.Key1) || Input.GetKey(data.Key2))
            {
                if (isActive)
                    CheckKeys_keyboardBindingsToFire.Add(data);
                else
                    CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Add(data.Type);
            }
            else if (isActive && data.Axis != CustomAxis.None)
            {
                //an axis has no press of its own, so it only holds the bind
                float magnitude = CustomAxisData.Lookup[(int)data.Axis].GetMagnitude();
                if (magnitude >= AXIS_THRESHOLD)
                    Game.Instance.LogKeyDown(data.Type, InputSource.Gamepad, magnitude);
            }
        }
        foreach (KeyBindData data in CheckKeys_keyboardBindingsToFire)
        {
            KeyCode key = Input.GetKey(data.Key1) ? data.Key1 : data.Key2;
            InputSource source = key >= KeyCode.JoystickButton0 ? InputSource.Gamepad : key >= KeyCode.Mouse0 ? InputSource.Mouse : InputSource.Keyboard;
            if (Input.GetKeyDown(data.Key1) || Input.GetKeyDown(data.Key2))
                Game.Instance.OnKeyDownFirst(data.Type, source);
            Game.Instance.LogKeyDown(data.Type, source, 1f);
        }
    }
}
