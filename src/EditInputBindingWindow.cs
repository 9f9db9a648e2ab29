using System;
using UnityEngine;

/// <summary>
/// Waits for the keyboard key to bind to one slot of a binding.
/// </summary>
public class EditInputBindingWindow : AbstractZenmevelWindow
{
    public static EditInputBindingWindow Instance = new EditInputBindingWindow();

    private KeyBindData data;
    private KeyBindMappingType slot;

    private EditInputBindingWindow()
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        this.DrawLayer = DrawLayer.GUI_ConfirmPopups;
    }

    protected override void SubclassInit()
    {
        AddLabel( 300, 30, Language.Current.GetValue( "EditInputBinding_PressAKey" ) );
        SetFromControls();
    }

    /// <summary>
    /// Waits for the key of Data's Slot (Keyboard1 for Key1, Keyboard2 for Key2).
    /// </summary>
    public void Show( KeyBindData Data, KeyBindMappingType Slot )
    {
        Init();
        data = Data;
        slot = Slot;
        ToolbarText = Language.Current.GetValue( "KeyBind_" + Data.Type );
        CenterWindow();
        ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// The game takes no keys while this window is open (Game.ShouldDisableInput), so it watches the
    /// keyboard itself: Escape leaves the bind as it was, any other key becomes the slot's key, in
    /// force at once and saved with the settings.
    /// </summary>
    public override void SubclassUpdateNonSim( bool ShouldBeDrawnNextGUIFrame )
    {
        if ( !ShouldBeDrawnNextGUIFrame )
            return;
        foreach ( KeyCode key in Enum.GetValues( typeof( KeyCode ) ) )
        {
            if ( key == KeyCode.None || key >= KeyCode.Mouse0 || !Input.GetKeyDown( key ) )
                continue;
            if ( key != KeyCode.Escape )
            {
                if ( slot == KeyBindMappingType.Keyboard1 )
                    data.Key1 = key;
                else
                    data.Key2 = key;
                GameSettings settings = Game.Instance.GameSettings;
                settings.BoundKeys1.Clear();
                settings.BoundKeys2.Clear();
                foreach ( KeyBindData bind in KeyBindData.Lookup )
                {
                    settings.BoundKeys1.Add( bind.Key1 );
                    settings.BoundKeys2.Add( bind.Key2 );
                }
                settings.SaveToDisk();
            }
            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.PreShow();
            return;
        }
    }
}
