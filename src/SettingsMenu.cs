/*
 * Every setting control is built by a helper that takes a getter and a setter on GameSettings. A
 * change runs the setter and then SaveAndApply, which writes the settings, applies the screen mode
 * and vsync, and runs every refresh action so that all controls follow the new values. The refresh
 * actions in refreshFromSettings are the only path from the settings back to the controls.
 * SubclassPreShow runs them before the window is centred.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's settings, as a player changes them: display and sound in the left column, view and
/// camera controls and the button to InputBindingsMenu in the right. Each change goes into
/// Game.Instance.GameSettings, is saved to disk and applied at once; the choices are read back from
/// the settings each time the menu opens.
/// </summary>
public class SettingsMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// The only instance, since the constructor is private.
    /// </summary>
    public static SettingsMenu Instance = new SettingsMenu();

    public ZenmevelToggle chkFullscreen;
    public ZenmevelSingleSelectDropdown<int> cboSoundVolume;
    private ZenmevelSingleSelectDropdown<ScreenResolutionData> cboResolution;
    /// <summary>
    /// Each puts one control back in line with the settings.
    /// </summary>
    private readonly List<Action> refreshFromSettings = new List<Action>();

    private SettingsMenu()
    {
        AllowsDragging = false;
        IsPaletteStyleWindow = true;
        AllowsKeyboardNavigation = true; //takes the cancel key while shown
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue( "MainMen_btnSetting" );
        BeginRow();
        BeginVerticalGroupWithinRow();
        // Toggling this refreshes every control through SaveAndApply, so the resolution list
        // switches to the other mode's size and shows or hides the refresh rates.
        chkFullscreen = AddSettingToggle( "Settings_Fullscreen", s => s.IsFullscreen, ( s, v ) => s.IsFullscreen = v );
        // Fullscreen picks among the display's modes; a window takes the same sizes.
        cboResolution = AddSingleSelect<ScreenResolutionData>( 300, 24, null, ( ScreenResolutionData NewSelection ) =>
        {
            GameSettings settings = Game.Instance.GameSettings;
            // The fullscreen flag at the moment of choosing decides which pair of fields is
            // written; only fullscreen keeps a refresh rate.
            if ( settings.IsFullscreen )
            {
                settings.FullscreenWidth = NewSelection.Width;
                settings.FullscreenHeight = NewSelection.Height;
                settings.FullscreenPreferredRefreshRate = NewSelection.RefreshRate;
            }
            else
            {
                settings.WindowWidth = NewSelection.Width;
                settings.WindowHeight = NewSelection.Height;
            }
            SaveAndApply();
        }, ( ScreenResolutionData Item ) => Language.Current.GetValue( "Settings_Resolution" ) + ": " + GetResolutionText( Item ), ( ScreenResolutionData Item ) => GetResolutionText( Item ) );
        cboResolution.SetHeightPerItemPopup( 20 );
        // Registered by hand, because this dropdown is not built by AddSettingChoice.
        refreshFromSettings.Add( RefreshResolution );
        AddSettingToggle( "Settings_UseVSync", s => s.UseVSync, ( s, v ) => s.UseVSync = v );
        AddSettingToggle( "Settings_DisableSound", s => s.DisableSound, ( s, v ) => s.DisableSound = v );
        AddSettingToggle( "Settings_DisableMusic", s => s.DisableMusic, ( s, v ) => s.DisableMusic = v );
        // The volume is stored as a fraction and shown as a whole percent: 0.7 is shown as 70, and
        // choosing 70 stores 0.7.
        cboSoundVolume = AddSettingChoice( "Settings_SoundVolume", Steps( 0, 100, 10 ), v => v + "%", s => Mathf.RoundToInt( s.EffectiveSoundVolume * 100 ), ( s, v ) => s.EffectiveSoundVolume = v / 100f );
        AddSettingChoice( "Settings_AmbientVolume", Steps( 0, 100, 10 ), v => v + "%", s => Mathf.RoundToInt( s.EffectiveAmbientTrackVolume * 100 ), ( s, v ) => s.EffectiveAmbientTrackVolume = v / 100f );
        AddSettingChoice( "Settings_VoiceVolume", Steps( 0, 100, 10 ), v => v + "%", s => Mathf.RoundToInt( s.EffectiveVoiceTrackVolume * 100 ), ( s, v ) => s.EffectiveVoiceTrackVolume = v / 100f );
        AddSettingToggle( "Settings_DisableFog", s => s.DisableFog, ( s, v ) => s.DisableFog = v );
        // This one is stored directly as a whole percent, so no conversion is needed.
        AddSettingChoice( "Settings_FogOfWarDimness", Steps( 0, 100, 10 ), v => v + "%", s => s.FogOfWarDimness, ( s, v ) => s.FogOfWarDimness = v );
        AddSettingToggle( "Settings_ReduceVisualStimulation", s => s.ReduceVisualStimulation, ( s, v ) => s.ReduceVisualStimulation = v );
        AddSettingToggle( "Settings_ShowTargetingLasers", s => s.ShowTargetingLasers, ( s, v ) => s.ShowTargetingLasers = v );
        EndVerticalGroupWithinRow();

        BeginVerticalGroupWithinRow();
        AddSettingToggle( "Settings_AllowEdgePanningInMissions", s => s.AllowEdgePanningInMissions, ( s, v ) => s.AllowEdgePanningInMissions = v );
        AddSettingToggle( "Settings_AllowEdgePanningInCityMap", s => s.AllowEdgePanningInCityMap, ( s, v ) => s.AllowEdgePanningInCityMap = v );
        // Gives the ten values 200, 400, up to 2000.
        AddSettingChoice( "Settings_BasePanSpeed", Steps( 200, 2000, 200 ), v => v.ToString(), s => s.BasePanSpeed, ( s, v ) => s.BasePanSpeed = v );
        AddSettingChoice( "Settings_ZoomIncrements", Steps( 10, 60, 10 ), v => v.ToString(), s => s.ZoomIncrements, ( s, v ) => s.ZoomIncrements = v );
        // The zoom speeds are chosen in tenths.
        AddSettingChoice( "Settings_WheelZoomSpeed", Steps( 5, 40, 5 ), v => ( v / 10f ).ToString( "0.0" ), s => Mathf.RoundToInt( s.WheelZoomSpeed * 10 ), ( s, v ) => s.WheelZoomSpeed = v / 10f );
        AddSettingChoice( "Settings_KeyboardDirectZoomSpeed", Steps( 5, 40, 5 ), v => ( v / 10f ).ToString( "0.0" ), s => Mathf.RoundToInt( s.KeyboardDirectZoomSpeed * 10 ), ( s, v ) => s.KeyboardDirectZoomSpeed = v / 10f );
        AddSettingToggle( "Settings_MouseZoomInCenterOnCursor", s => s.MouseZoomInCenterOnCursor, ( s, v ) => s.MouseZoomInCenterOnCursor = v );
        AddSettingToggle( "Settings_KeyboardZoomInCenterOnCursor", s => s.KeyboardZoomInCenterOnCursor, ( s, v ) => s.KeyboardZoomInCenterOnCursor = v );
        AddButton( 300, 24, Language.Current.GetValue( "Settings_InputBindings" ), ( bool WasRightClick ) =>
        {
            // Hides this window and shows the bindings menu in its place.
            ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        } );
        AddLabel( 5, 20, "" ); //Spacer
        // Set as CancelControl, so the cancel key also goes through Close.
        CancelControl = AddButton( 150, 30, Language.Current.GetValue( "Close" ), ( bool WasRightClick ) => Close() );
        EndVerticalGroupWithinRow();
        EndRow();
        SetFromControls();
    }

    protected override void SubclassPreShow()
    {
        // Runs before CenterWindow, so the controls already show the current values when the
        // window is placed.
        RefreshFromSettings();
        CenterWindow();
    }

    private void RefreshFromSettings()
    {
        for ( int i = 0; i < refreshFromSettings.Count; i++ )
            refreshFromSettings[i]();
    }

    private static int[] Steps( int From, int To, int Step )
    {
        // The length is (To - From) / Step + 1 with integer division: Steps(5, 40, 5) gives 35 / 5
        // + 1 = 8 values, 5 to 40.
        int[] steps = new int[( To - From ) / Step + 1];
        for ( int i = 0; i < steps.Length; i++ )
            steps[i] = From + i * Step;
        return steps;
    }

    private ZenmevelToggle AddSettingToggle( string Key, Func<GameSettings, bool> Get, Action<GameSettings, bool> Set )
    {
        ZenmevelToggle toggle = AddToggle( 300, 24, Language.Current.GetValue( Key ), ( bool NewValue ) =>
        {
            Set( Game.Instance.GameSettings, NewValue );
            SaveAndApply();
            return true;
        } );
        // Adds one refresh action per toggle that sets it from the current settings.
        refreshFromSettings.Add( () => toggle.SetIsOn( Get( Game.Instance.GameSettings ) ) );
        return toggle;
    }

    /// <summary>
    /// A dropdown of whole-number choices; a value the settings hold that is not among them (from the
    /// file) is offered as well, so the face always shows the value in force.
    /// </summary>
    private ZenmevelSingleSelectDropdown<int> AddSettingChoice( string Key, int[] Values, Func<int, string> Text, Func<GameSettings, int> Get, Action<GameSettings, int> Set )
    {
        ZenmevelSingleSelectDropdown<int> choice = AddSingleSelect<int>( 300, 24, null, ( int NewSelection ) =>
        {
            Set( Game.Instance.GameSettings, NewSelection );
            SaveAndApply();
        }, ( int Item ) => Language.Current.GetValue( Key ) + ": " + Text( Item ), ( int Item ) => Text( Item ) );
        choice.SetHeightPerItemPopup( 20 );
        refreshFromSettings.Add( () =>
        {
            int current = Get( Game.Instance.GameSettings );
            // Works on a copy, so the shared Values array never grows; the list is rebuilt on
            // every refresh, so an extra value drops out once the setting is back on a step.
            List<int> items = new List<int>( Values );
            if ( !items.Contains( current ) )
            {
                items.Add( current );
                // Sorting puts the extra value in place among the steps, e.g. 35 between 30 and
                // 40.
                items.Sort();
            }
            choice.SetItems( items );
            choice.SetSelectedItem( current );
        } );
        return choice;
    }

    private static string GetResolutionText( ScreenResolutionData Item )
    {
        // The refresh rate appears only in fullscreen, where it is part of the choice.
        return Item.Width + " x " + Item.Height + ( Game.Instance.GameSettings.IsFullscreen ? " (" + Item.RefreshRate + " Hz)" : "" );
    }

    /// <summary>
    /// Offers the display's modes, and selects the size of the current mode, added when the display
    /// does not list it.
    /// </summary>
    private void RefreshResolution()
    {
        GameSettings settings = Game.Instance.GameSettings;
        List<ScreenResolutionData> items = new List<ScreenResolutionData>( ScreenResolutionData.List );
        // Fullscreen needs width, height and refresh rate to match; window mode compares the size
        // alone.
        ScreenResolutionData current = items.Find( r => settings.IsFullscreen ?
            r.Width == settings.FullscreenWidth && r.Height == settings.FullscreenHeight && r.RefreshRate == settings.FullscreenPreferredRefreshRate :
            r.Width == settings.WindowWidth && r.Height == settings.WindowHeight );
        if ( current == null )
        {
            current = new ScreenResolutionData();
            current.Width = settings.IsFullscreen ? settings.FullscreenWidth : settings.WindowWidth;
            current.Height = settings.IsFullscreen ? settings.FullscreenHeight : settings.WindowHeight;
            // The refresh rate is copied even in window mode, where GetResolutionText does not
            // show it.
            current.RefreshRate = settings.FullscreenPreferredRefreshRate;
            items.Add( current );
        }
        cboResolution.SetItems( items );
        cboResolution.SetSelectedItem( current );
    }

    private void SaveAndApply()
    {
        GameSettings settings = Game.Instance.GameSettings;
        settings.SaveToDisk();
        // Applies the screen mode and vsync on every change, not only on resolution changes.
        Game.SetScreenResolution();
        QualitySettings.vSyncCount = settings.UseVSync ? 1 : 0;
        // Refreshing after the save keeps the controls in line with the settings, which matters
        // most after the fullscreen flag changes.
        RefreshFromSettings();
    }

    /// <summary>
    /// Back to the escape menu when a game runs (it refuses to open otherwise).
    /// </summary>
    private void Close()
    {
        // Hides this window before the escape menu shows, so the two are never drawn together.
        ShouldBeDrawnNextGUIFrame = false;
        EscapeMenu.Instance.Show();
    }
}
