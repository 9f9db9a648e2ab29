/// <summary>
/// Lists the key and mouse bindings: the binds InputVisibleContext shows, under their groups in its
/// order, in two columns, each with a button for each of its two keys that opens
/// EditInputBindingWindow for that key. Built anew each time it opens or a key changes, so the
/// buttons show the keys in force.
/// </summary>
public class InputBindingsMenu : AbstractZenmevelWindow
{
    public static InputBindingsMenu Instance = new InputBindingsMenu();

    private const int ROWS_PER_COLUMN = 26;
    private const int ROW_HEIGHT = 24;
    private const int COLUMN_WIDTH = 500;

    private InputBindingsMenu()
    {
        AllowsDragging = false;
        IsPaletteStyleWindow = true;
        AllowsKeyboardNavigation = true; //takes the cancel key while shown
        autoLayoutEnabled = false;
    }

    protected override void SubclassPreShow()
    {
        ToolbarText = Language.Current.GetValue( "Settings_InputBindings" );
        ClearAndResetWindowContent();
        int row = 0;
        for ( InputVisibleContext group = InputVisibleContext.UtilityAnytime; group < InputVisibleContext.CurrentlyHidden; group++ )
        {
            Place( AddLabel( 280, 20, Language.Current.GetValue( "InputVisibleContext_" + group ) ), row++, 0 );
            foreach ( KeyBindData data in KeyBindData.Lookup )
            {
                if ( data.VisibleContext != group )
                    continue;
                Place( AddLabel( 280, 20, Language.Current.GetValue( "KeyBind_" + data.Type ) ), row, 0 );
                Place( AddButton( 100, 20, data.Key1.ToString(), ( bool WasRightClick ) => EditInputBindingWindow.Instance.Show( data, KeyBindMappingType.Keyboard1 ) ), row, 284 );
                Place( AddButton( 100, 20, data.Key2.ToString(), ( bool WasRightClick ) => EditInputBindingWindow.Instance.Show( data, KeyBindMappingType.Keyboard2 ) ), row, 388 );
                row++;
            }
        }
        CancelControl = AddButton( 150, 30, Language.Current.GetValue( "Close" ), ( bool WasRightClick ) => Close() );
        CancelControl.childBounds.y = ROWS_PER_COLUMN * ROW_HEIGHT + 10;
        SetFromControls();
        CenterWindow();
    }

    private static void Place( AbstractZenmevelControl Control, int Row, int X )
    {
        Control.childBounds.x = Row / ROWS_PER_COLUMN * COLUMN_WIDTH + X;
        Control.childBounds.y = Row % ROWS_PER_COLUMN * ROW_HEIGHT;
    }

    /// <summary>
    /// Back to the settings.
    /// </summary>
    private void Close()
    {
        ShouldBeDrawnNextGUIFrame = false;
        SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
    }
}
