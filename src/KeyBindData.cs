/*
 * Builds the table of every KeyBind's default context, menu group, keys and gamepad axis, then
 * lays the keys saved in GameSettings over those defaults. Initialize creates one KeyBindData per
 * KeyBind value through the constructor, whose switch calls Set with the defaults. It then copies
 * the saved Key1 and Key2 lists over them by index, and only after that gives GameSettings a new
 * InputBindings. Lookup is static and shared, indexed by the bind's int value, so every reader
 * sees the one table Initialize filled. Reading it before Initialize finds null entries.
 */
using UnityEngine;

/// <summary>
/// The input of one KeyBind (its defaults, with the keys the settings saved over them), the
/// InputContext it works in and the group InputBindingsMenu lists it under. Key1 and Key2 are
/// alternatives (mouse buttons are keys too); Axis is a gamepad direction that holds the bind.
/// </summary>
public class KeyBindData
{
    /// <summary>
    /// The bind this entry describes; Initialize stores each entry at Lookup[(int)Type].
    /// </summary>
    public KeyBind Type;
    /// <summary>
    /// These initial values are what any KeyBind with no case in the constructor's switch keeps: in
    /// game, CurrentlyHidden, no keys, no axis. Every case calls Set, which overwrites all five.
    /// </summary>
    public InputContext InputContext = InputContext.InGame;
    public InputVisibleContext VisibleContext = InputVisibleContext.CurrentlyHidden;
    public KeyCode Key1 = KeyCode.None;
    public KeyCode Key2 = KeyCode.None;
    public CustomAxis Axis = CustomAxis.None;

    /// <summary>
    /// One slot per KeyBind value below Length, filled only by Initialize. Calling Initialize again
    /// replaces every entry with fresh defaults before the saved keys are reapplied.
    /// </summary>
    public static readonly KeyBindData[] Lookup = new KeyBindData[(int)KeyBind.Length];

    /// <summary>
    /// Fills Lookup, puts the keys the settings saved over the defaults and gives GameSettings the
    /// bindings made from it.
    /// </summary>
    public static void Initialize()
    {
        GameSettings settings = Game.Instance.GameSettings;
        // Walks every enum value from None up to, but not including, Length, so each slot holds
        // the entry for its own value.
        for (KeyBind type = KeyBind.None; type < KeyBind.Length; type++)
            Lookup[(int)type] = new KeyBindData(type);
        // Saved entry i belongs to the bind whose value is i. Binds past the end of the saved
        // lists keep their defaults, and empty lists leave every default in place. BoundKeys2
        // needs at least as many entries as BoundKeys1, and neither list may pass KeyBind.Length,
        // or the indexing throws.
        for (int i = 0; i < settings.BoundKeys1.Count; i++)
        {
            // Both saved keys replace the defaults outright, so a saved KeyCode.None unbinds a key
            // even where the default had one. Axis is never saved and keeps its default.
            Lookup[i].Key1 = settings.BoundKeys1[i];
            Lookup[i].Key2 = settings.BoundKeys2[i];
        }
        // Built last so the bindings come from the final keys rather than the bare defaults.
        settings.Bindings = new InputBindings();
    }

    /// <summary>
    /// Sets Type first, then lets the switch fill the rest; a value with no case keeps the field
    /// initializers.
    /// </summary>
    public KeyBindData(KeyBind Type)
    {
        this.Type = Type;
        // Utility binds work anywhere, menu binds also drive the open window, the rest only in a
        // running game (see InputBindings).
        switch (Type)
        {
            // None gets UtilityAnytime, unlike the field default, but still no key.
            case KeyBind.None: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.None); break;
            // F1 to F11 are debug binds kept in CurrentlyHidden; F8, F9 and F11 act only InGame,
            // the rest anytime.
            case KeyBind.Debug: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F1); break;
            case KeyBind.DebugNetwork: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F2); break;
            case KeyBind.StartStopPerFrameDebugger: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F3); break;
            case KeyBind.NextFrameInPerFrameDebugger: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F4); break;
            case KeyBind.DebugReloadLanguageFiles: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F5); break;
            case KeyBind.DebugReloadParticlePatterns: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F6); break;
            case KeyBind.DebugDoMemoryProfilingSample: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F7); break;
            case KeyBind.DebugClearGraphicalEffects: this.Set(InputContext.InGame, InputVisibleContext.CurrentlyHidden, KeyCode.F8); break;
            case KeyBind.Debug_RegenerateGameAndMission: this.Set(InputContext.InGame, InputVisibleContext.CurrentlyHidden, KeyCode.F9); break;
            case KeyBind.OpenDebugMenu: this.Set(InputContext.UtilityAnytime, InputVisibleContext.CurrentlyHidden, KeyCode.F10); break;
            case KeyBind.ExportCurrentMissionBotDistribution: this.Set(InputContext.InGame, InputVisibleContext.CurrentlyHidden, KeyCode.F11); break;
            // F12, Insert and Escape work anytime and are listed under UtilityAnytime.
            case KeyBind.TakeScreenshot: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.F12); break;
            case KeyBind.SwapLeftAndRightMouseButtons: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.Insert); break;
            // The only bind whose context is InGameEvenWhileOnKeyboardNavigableMenu, on L.
            case KeyBind.MarkAllLocalMessagesAsNew: this.Set(InputContext.InGameEvenWhileOnKeyboardNavigableMenu, InputVisibleContext.UtilityAnytime, KeyCode.L); break;
            case KeyBind.OpenMenuSlashCancel: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.Escape); break;
            // Return and KeypadEnter are alternatives, so either one confirms.
            case KeyBind.Ingame_ConfirmOrAction2_UKB1: this.Set(InputContext.OnKeyboardNavigableMenu, InputVisibleContext.InGameBasics, KeyCode.Return, KeyCode.KeypadEnter); break;
            // The four viewport moves are the only binds with an Axis: an arrow key, no second key
            // and the matching gamepad direction, all in the OnKeyboardNavigableMenu context.
            case KeyBind.Ingame_MoveViewportLeft_UKB1: this.Set(InputContext.OnKeyboardNavigableMenu, InputVisibleContext.InGameBasics, KeyCode.LeftArrow, KeyCode.None, CustomAxis.Left); break;
            case KeyBind.Ingame_MoveViewportRight_UKB1: this.Set(InputContext.OnKeyboardNavigableMenu, InputVisibleContext.InGameBasics, KeyCode.RightArrow, KeyCode.None, CustomAxis.Right); break;
            case KeyBind.Ingame_MoveViewportDown_UKB1: this.Set(InputContext.OnKeyboardNavigableMenu, InputVisibleContext.InGameBasics, KeyCode.DownArrow, KeyCode.None, CustomAxis.Down); break;
            case KeyBind.Ingame_MoveViewportUp_UKB1: this.Set(InputContext.OnKeyboardNavigableMenu, InputVisibleContext.InGameBasics, KeyCode.UpArrow, KeyCode.None, CustomAxis.Up); break;
            case KeyBind.OpenChatPopup_UKB3: this.Set(InputContext.InGameOrOnMultiplayerServer, InputVisibleContext.UtilityAnytime, KeyCode.T); break;
            // Sell, LayawayModifier and StashCursorInventory take left or right Control, Alt and
            // Shift in UtilityAnytime. The same key pairs return below for binds in the InGame
            // context.
            case KeyBind.Sell: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.LeftControl, KeyCode.RightControl); break;
            case KeyBind.LayawayModifier: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.LeftAlt, KeyCode.RightAlt); break;
            case KeyBind.StashCursorInventory: this.Set(InputContext.UtilityAnytime, InputVisibleContext.UtilityAnytime, KeyCode.LeftShift, KeyCode.RightShift); break;
            // Movement is on W, A, S and D, in game only, grouped under InGameBasics like the rest
            // of this block up to WaitOneTurn.
            case KeyBind.Ingame_MoveExoLeft: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.A); break;
            case KeyBind.Ingame_MoveExoRight: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.D); break;
            case KeyBind.Ingame_MoveExoDown: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.S); break;
            case KeyBind.Ingame_MoveExoUp: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.W); break;
            case KeyBind.HoldToSeeEnemyAttackRanges: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.Q); break;
            case KeyBind.HoldToSeeEnemyDetectionRanges: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.E); break;
            case KeyBind.HoldToSeeAttackRangesAndGroundFire: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.LeftControl, KeyCode.RightControl); break;
            case KeyBind.AltFireModifier_HoldForAlternateFire: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.LeftAlt, KeyCode.RightAlt); break;
            case KeyBind.Shift: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.LeftShift, KeyCode.RightShift); break;
            case KeyBind.HoldToSkipAnimationOfEnemyMoves: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.N); break;
            // Zoom takes the main-row key or its keypad twin: Equals or KeypadPlus zooms in, Minus
            // or KeypadMinus zooms out.
            case KeyBind.SmoothZoomIn: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.Equals, KeyCode.KeypadPlus); break;
            case KeyBind.SmoothZoomOut: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.Minus, KeyCode.KeypadMinus); break;
            // Mouse2 is a mouse button used as Key1, as the class summary allows.
            case KeyBind.HoldToPanViaMouse: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.Mouse2); break;
            case KeyBind.CenterOnExo: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.C); break;
            case KeyBind.WaitOneTurn: this.Set(InputContext.InGame, InputVisibleContext.InGameBasics, KeyCode.Space); break;
            // Number row 1 to 5 picks weapon systems 1 to 5, under InGameSwitching.
            case KeyBind.SwitchToRingMenuItem_WeaponSystem1_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha1); break;
            case KeyBind.SwitchToRingMenuItem_WeaponSystem2_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha2); break;
            case KeyBind.SwitchToRingMenuItem_WeaponSystem3: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha3); break;
            case KeyBind.SwitchToRingMenuItem_WeaponSystem4: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha4); break;
            case KeyBind.SwitchToRingMenuItem_WeaponSystem5: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha5); break;
            // Exos 1 to 4 continue the number row at 6 to 9, with keypad 1 to 4 as second keys;
            // for example, exo 3 is Alpha8 or Keypad3.
            case KeyBind.SwitchToExo_1_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha6, KeyCode.Keypad1); break;
            case KeyBind.SwitchToExo_2_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha7, KeyCode.Keypad2); break;
            case KeyBind.SwitchToExo_3_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha8, KeyCode.Keypad3); break;
            case KeyBind.SwitchToExo_4_UKB1: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Alpha9, KeyCode.Keypad4); break;
            // Tab and BackQuote cycle through exos, and R and F cycle through weapons.
            case KeyBind.CycleExoForward: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.Tab); break;
            case KeyBind.CycleExoBackward: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.BackQuote); break;
            case KeyBind.CycleWeaponForward: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.R); break;
            case KeyBind.CycleWeaponBackward: this.Set(InputContext.InGame, InputVisibleContext.InGameSwitching, KeyCode.F); break;
            // Abilities sit on single letters, each under InGameAbilities and in game only.
            case KeyBind.Whistle: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.G); break;
            case KeyBind.ToggleStealth: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.V); break;
            case KeyBind.DoHacking: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.H); break;
            case KeyBind.Virus: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.X); break;
            case KeyBind.DeploySentryTurret: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.Z); break;
            case KeyBind.DeployMine: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.M); break;
            case KeyBind.SelfDestruct: this.Set(InputContext.InGame, InputVisibleContext.InGameAbilities, KeyCode.K); break;
        }
    }

    /// <summary>
    /// Writes all five settings at once, so every case fully defines its bind. Key2 and Axis
    /// default to None for binds that need only one key. The parameter names match the fields,
    /// hence the use of this.
    /// </summary>
    private void Set(InputContext Context, InputVisibleContext VisibleContext, KeyCode Key1, KeyCode Key2 = KeyCode.None, CustomAxis Axis = CustomAxis.None)
    {
        this.InputContext = Context;
        this.VisibleContext = VisibleContext;
        this.Key1 = Key1;
        this.Key2 = Key2;
        this.Axis = Axis;
    }
}
