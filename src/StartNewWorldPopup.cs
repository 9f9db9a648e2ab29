using System.Collections.Generic;

/// <summary>
/// Singleton used for managing the new-game start screen.
/// </summary>
public class StartNewWorldPopup : AbstractZenmevelWindow
{
  /// <summary>
  /// The instance one would use, since it is a singleton
  /// </summary>
  public static StartNewWorldPopup Instance = new StartNewWorldPopup();

  private StartNewWorldPopup()
  {
    IsPaletteStyleWindow = true; //has bracketed corners, for example
    AllowsDragging = false;
    ShouldDrawUnderlyingBox = false;
  }

  #region ReinitializeForNewGame
  /// <summary>
  /// Should set all current state to what would be expected for a brand new game.
  /// </summary>
  protected override void SubclassReinitializeForNewGame()
  {

  }
  #endregion

  #region Initialization

  /// <summary>
  /// Fills out the Controls list to contain every control we want to render.
  /// </summary>
  #region SubclassInit
  /// <summary>
  /// The dropdown menu used to select the Game Difficulty.
  /// </summary>
  private ZenmevelSingleSelectDropdown<GeneralDifficultyData> cboGeneralDifficulty;
  /// <summary>
  /// The dropdown menu used to select the Commander.
  /// </summary>
  private ZenmevelSingleSelectDropdown<CommanderTypeData> cboCommander;
  /// <summary>
  /// An array of the dropdowns used to select the Exo pods used.
  /// </summary>
  private readonly ZenmevelSingleSelectDropdown<GameEntityTypeData>[] cboListExoPodTypes = new ZenmevelSingleSelectDropdown<GameEntityTypeData>[4];
  /// <summary>
  /// A list of the toggles used to turn various conducts on or off.
  /// </summary>
  private readonly List<ZenmevelToggle> chkListConducts = new List<ZenmevelToggle>();
  /// <summary>
  /// The text box used to enter the name of the Ironman save.
  /// </summary>
  private ZenmevelTextbox txtIronmanSaveName;
  /// <summary>
  /// The toggle used to enable or disable Ironman from being used.
  /// </summary>
  private ZenmevelToggle chkIronman;
  /// <summary>
  /// The button used to confirm the game's setup completion at the New Game screen. If the respective toggle is enabled (Ironman is turned on) it will show a popup warning the player.
  /// </summary>
  private ZenmevelButton btnConfirm;
  /// <summary>
  /// The button used to exit back to the main menu.
  /// </summary>
  private ZenmevelButton btnCancel;

  /// <summary>
  /// A function used to set the game's Difficulty, Commander etc. to what they were when the player last created a save, and add all the UI elements (buttons, combo boxes, text boxes etc.) necessary for the New Game screen.
  /// </summary>
  protected override void SubclassInit()
  {
    CanBeAutoClosed = false;

    ///Start of root row
    BeginRow();

    //the exo slots are laid out in two columns: slots 0 and 2 in the first, slots 1 and 3 in the second
    BeginVerticalGroupWithinRow();
    // Visiting order 0, 2, 1, 3 fills the first column with slots 0 and 2 and the second with
    // slots 1 and 3, while each dropdown is still stored at its own slot index i, so
    // cboListExoPodTypes[0..3] keeps slot order.
    int[] exoSlotOrder = { 0, 2, 1, 3 };
    for ( int n = 0; n < exoSlotOrder.Length; n++ )
    {
      int i = exoSlotOrder[n];
      // A per-iteration copy for the lambdas below, so each dropdown's display, name and tooltip
      // delegates use their own slot index and not a shared loop variable.
      int indexForDelegate = i;
      ZenmevelSingleSelectDropdown<GameEntityTypeData> selectExoType = cboListExoPodTypes[i] = this.AddSingleSelect<GameEntityTypeData>
        ( 256,
          256, null, ( GameEntityTypeData NewSelection ) =>
          {
            //No side-effects on selection
          },
          ( GameEntityTypeData Item ) =>
          {
            // The None entry always shows as "NoExo", even with RandomExos on, so a disabled slot
            // reads as disabled rather than random.
            if ( Item.Type == GameEntityType.None )
              return Language.Current.GetValue( "NoExo" );
            else if ( GetIsConductCheckboxOn( ConductType.RandomExos ) )
              return Language.Current.GetValue( "RandomExo" );
            else
              return GetEffectiveExoType( indexForDelegate, Item ).Portrait;
          },
          ( GameEntityTypeData Item ) =>
          {
            if ( Item.Type == GameEntityType.None )
              return Language.Current.GetValue( "NoExo" );
            else if ( GetIsConductCheckboxOn( ConductType.RandomExos ) )
              return Language.Current.GetValue( "RandomExo" );
            else
              return GetEffectiveExoType( indexForDelegate, Item ).Name;
          } );
      selectExoType.SetHeightPerItemPopup( 26 );
      List<GameEntityTypeData> list = new List<GameEntityTypeData>();
      list.AddRange( GameEntityTypeData.ExoList_Basic );
      // Lookup[0] is taken to be the None entry; it goes last in the list so it sits below the
      // real Exo choices.
      list.Add( GameEntityTypeData.Lookup[0] ); //No-entry, for disabling an Exo slot
      selectExoType.SetItems( list );
      // Slot i is restored from LastExoType(i+1); any other i falls through to slot 1's saved
      // value.
      switch ( i )
      {
        case 1:
          selectExoType.SetSelectedItem( GameEntityTypeData.Lookup[(int)Game.Instance.GameSettings.LastExoType2] );
          break;
        case 2:
          selectExoType.SetSelectedItem( GameEntityTypeData.Lookup[( int) Game.Instance.GameSettings.LastExoType3] );
          break;
        case 3:
          selectExoType.SetSelectedItem( GameEntityTypeData.Lookup[(int)Game.Instance.GameSettings.LastExoType4] );
          break;
        default:
          selectExoType.SetSelectedItem( GameEntityTypeData.Lookup[(int)Game.Instance.GameSettings.LastExoType1] );
          break;
      }
      selectExoType.SetItemMouseoverDelegate( ( GameEntityTypeData Item ) =>
      {
        // Tooltips are skipped while the general popup is queued to draw, so no dropdown tooltip
        // shows over it.
        if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
        {
          //We will not be up at the same time as a popup, because one can dismiss it in order to spawn another
          string toolTip;
          if ( Item.Type == GameEntityType.None )
            toolTip = Language.Current.GetValue( "NoExoTooltip" );
          else if ( GetIsConductCheckboxOn( ConductType.RandomExos ) )
            toolTip = Language.Current.GetValue( "RandomExoTooltip" );
          else
            toolTip = GetEffectiveExoType ( indexForDelegate, Item ).Description;
          ZenmevelGUIManager.Instance.AddLineToNextTooltip( toolTip, TooltipLinePriorityType.DropdownItem, 650 );
        }
      } );
      // Slot 2 is the second slot visited, so closing the group here ends the first column after
      // slots 0 and 2 and opens the second for slots 1 and 3.
      if ( i == 2 )
      {
        EndVerticalGroupWithinRow();
        BeginVerticalGroupWithinRow();
      }
    }
    EndVerticalGroupWithinRow();

    //this is the 2nd vertical group in the first row
    BeginVerticalGroupWithinRow();
    AddLabel( 5, 32, "" ); //Spacer
    cboCommander = this.AddSingleSelect<CommanderTypeData>
      ( 256,
        256, null, ( CommanderTypeData NewSelection ) =>
        {
          //No side-effects on selection
        },
        ( CommanderTypeData Item ) =>
        {
          return Item.Portrait;
        },
        ( CommanderTypeData Item ) =>
        {
          return Item.Name;
        } );
    cboCommander.SetHeightPerItemPopup( 26 );
    cboCommander.SetItems( CommanderTypeData.List );
    cboCommander.SetSelectedItem( CommanderTypeData.Lookup[(int)Game.Instance.GameSettings.LastCommanderType] );
    // If the saved commander is not found among the items, this falls back to the first commander,
    // so GetEffectiveExoType and the OK path never see a null commander from here.
    cboCommander.SetSelectionToFirstItemIfCurrentlyNull();
    cboCommander.SetItemMouseoverDelegate( ( CommanderTypeData Item ) =>
    {
      if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
        //We will not be up at the same time as a popup, because one can dismiss it in order to spawn another
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.Description, TooltipLinePriorityType.DropdownItem,650 );
    } );

    cboGeneralDifficulty = this.AddSingleSelect<GeneralDifficultyData>
      ( 256,
        26, null, ( GeneralDifficultyData NewSelection ) =>
        {
          //No side-effects on selection
        },
        ( GeneralDifficultyData Item ) =>
        {
          return Item.Name;
        } );
    cboGeneralDifficulty.SetItems( GeneralDifficultyData.Sorted );
    cboGeneralDifficulty.SetSelectedItem( GeneralDifficultyData.Lookup[(int)Game.Instance.GameSettings.LastGeneralDifficulty] );
    cboGeneralDifficulty.SetItemMouseoverDelegate( ( GeneralDifficultyData Item ) =>
    {
      if ( !Popup.Instance.ShouldBeDrawnNextGUIFrame )
        //We will not be up at the same time as a popup, because one can dismiss it in order to spawn another
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( Item.Description, TooltipLinePriorityType.DropdownItem, 650 );
    } );

    chkIronman = AddToggle( 120,
      20,
      Language.Current.GetValue( "StartNewWorld_Ironman" ), null );
    chkIronman.FontType = BitmapFontType.SpaceExplorerBlackOutline;
    chkIronman.CharacterSize = 13f;
    chkIronman.SetMouseoverDelegate( () =>
    {
      ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "StartNewWorld_Ironman_Tooltip" ), TooltipLinePriorityType.Normal );
    } );
    chkIronman.SetIsOn( Game.Instance.GameSettings.LastIronman );

    txtIronmanSaveName = AddTextbox( 200, 26, "Ironman" );
    txtIronmanSaveName.SetMouseoverDelegate( () =>
    {
      ZenmevelGUIManager.Instance.AddLineToNextTooltip( Language.Current.GetValue( "StartNewWorld_IronmanSaveName_Tooltip" ), TooltipLinePriorityType.Normal );
    } );

    ///Iterative generation of the Conducts toggles,
    ///with bindings for the tooltips.
    for ( int i = 0; i < ConductTypeData.ListFromInstalledExpansions.Count; i++ )
    {
      ConductTypeData conductData = ConductTypeData.ListFromInstalledExpansions[i];
      ZenmevelToggle chkConduct = AddToggle( 200,
        20,
        conductData.Name, null );
      chkConduct.FontType = BitmapFontType.SpaceExplorerBlackOutline;
      chkConduct.CharacterSize = 13f;
      chkConduct.SetMouseoverDelegate( () =>
      {
        ZenmevelGUIManager.Instance.AddLineToNextTooltip( conductData.Description, TooltipLinePriorityType.Normal );
      } );
      // A conduct stays checked only when its type is still in the saved LastConducts list.
      chkConduct.SetIsOn( Game.Instance.GameSettings.LastConducts.Contains( conductData.Type ) );

      chkListConducts.Add( chkConduct );
    }

    AddLabel( 5, 48, "" ); //Spacer
    btnCancel = AddButton( 120, 26,
      Language.Current.GetValue( "Cancel" ),
      StartNewWorldPopup_Cancel );
    btnConfirm = AddButton( 120, 26,
      Language.Current.GetValue( "OK" ),
      StartNewWorldPopup_OK );
    EndVerticalGroupWithinRow();

    EndRow();

    // Sizes the window from the controls just added, then centres it.
    SetFromControls();
    CenterWindow();
  }
  #endregion

  /// <summary>
  /// If the selected commander upgrades Exos, then any base->upgrade Exo is converted here to its upgraded version.
  /// </summary>
  private GameEntityTypeData GetEffectiveExoType( int ExoIndex, GameEntityTypeData ExoData )
  {
    // Only the Genji commander changes the result: for it, an Exo with a non-None UpgradesIntoType
    // is swapped for that upgraded type. The original is returned for None and for any other
    // commander.
    if ( cboCommander.GetSelectedItem() != null
         && cboCommander.GetSelectedItem().Type == CommanderType.Genji
         && ExoData.UpgradesIntoType != GameEntityType.None )
      ExoData = GameEntityTypeData.Lookup[(int)ExoData.UpgradesIntoType];
    return ExoData;
  }

  public void StartNewWorldPopup_Cancel( bool WasRightClick )
  {
    ShouldBeDrawnNextGUIFrame = false;
  }

  /// <summary>
  /// This button functions to start the game after all the settings are configured.
  /// It can still deny starting a new game,
  /// if the player leaves every Exo slot empty.
  /// </summary>
  public void StartNewWorldPopup_OK( bool WasRightClick )
  {
    // Clicks that arrive before the controls exist are ignored, because the checks below read the
    // dropdowns.
    if ( !HasInitialized )
      return;


    //First, sanity check their Exo selection, to make sure they didn't try to make an empty selection
    bool isOneExoSelected = false;
    for ( int i = 0; i < cboListExoPodTypes.Length; i++ )
      if ( cboListExoPodTypes[i].GetSelectedItem().Type != GameEntityType.None )
        isOneExoSelected = true;
    if ( !isOneExoSelected )
    {
      Popup.Instance.Show( Language.Current.GetValue( "CannotStartGameWithoutExo_Header" ),
                           Language.Current.GetValue( "CannotStartGameWithoutExo_Body" ), false, OptOutType.None );
      return;
    }

    if ( chkIronman.GetIsOn() )
    {
      // The setup window hides while the Ironman confirmation is up. Cancel shows it again, and OK
      // goes on to start the game.
      this.ShouldBeDrawnNextGUIFrame = false;
      ConfirmPopup.Instance.Show( Language.Current.GetValue( "StartGameWithIronman_ConfirmHeader" ),
                                  Language.Current.GetValue( "StartGameWithIronman_ConfirmBody" ),
                                  ( bool WasOkRightClick ) =>
                                  {
                                    //Okay chosen!
                                    InnerDoStartNewWorldOKLogic();
                                  },
                                  ( bool WasCancelRightClick ) =>
                                  {
                                    //Cancel chosen
                                    this.ShouldBeDrawnNextGUIFrame = true;
                                  } );
    }
    else
      InnerDoStartNewWorldOKLogic();
  }

  /// <summary>
  /// Default logic for forming a world, based on exos + other parameters, and loading the main game on that basis.
  /// </summary>
  private void InnerDoStartNewWorldOKLogic()
  {
    //Gather the currently-selected conducts
    List<ConductType> conducts = new List<ConductType>();
    for ( int i = 0; i < chkListConducts.Count; i++ )
    {
      ZenmevelToggle chkConduct = chkListConducts[i];
      if ( !chkConduct.GetIsOn() )
        continue;
      // Guards against a toggle with no matching conduct entry if the two lists ever differ in
      // length.
      if ( i >= ConductTypeData.ListFromInstalledExpansions.Count )
        continue;
      ConductTypeData conductData = ConductTypeData.ListFromInstalledExpansions[i];
      conducts.Add( conductData.Type);
    }

    //If we are doing a random-exo conduct, then we need to actually resolve the exo types here
    if ( conducts.Contains( ConductType.RandomExos ) )
    {
      for ( int i = 0; i < cboListExoPodTypes.Length; i++ )
      {
        ZenmevelSingleSelectDropdown<GameEntityTypeData> exoDropdown = cboListExoPodTypes[i];
        if ( exoDropdown.GetSelectedItem() == null
             || exoDropdown.GetSelectedItem().Type == GameEntityType.None )
          continue; //a disabled slot stays disabled

        bool shouldRetry = true;
        while ( shouldRetry )
        {
          //Keep rolling until we get a valid selection that doesn't clash with an earlier slot
          shouldRetry = false;
          // Rolls land in the dropdown's own item list, which includes the None entry; a None roll
          // is retried so a slot that was enabled never comes out empty.
          exoDropdown.SetSelectedItemToRandom();
          if ( exoDropdown.GetSelectedItem() == null
               || exoDropdown.GetSelectedItem().Type == GameEntityType.None )
            shouldRetry = true;

          // Each roll is compared with the lower-indexed slots that are already settled, so
          // enabled slots end up with distinct Exos. Disabled slots all hold None and never match
          // a real roll. This loop only ends once a distinct, non-None item comes up.
          for ( int p = 0; p < i; p++ )
          {
            ZenmevelSingleSelectDropdown<GameEntityTypeData> earlierDropdown = cboListExoPodTypes[p];
            if ( earlierDropdown.GetSelectedItem() == exoDropdown.GetSelectedItem() )
              shouldRetry = true;
          }
        }
      }
    }

    //End random-resolution segment

    MainMenu.Instance.StartGameButton_HandleClick(
        CityMapType.PortCity,
        cboGeneralDifficulty.GetSelectedItem().Difficulty ,
        cboCommander.GetSelectedItem().Type,
        GetEffectiveExoType( 0, cboListExoPodTypes[0].GetSelectedItem() ).Type,
        GetEffectiveExoType( 1, cboListExoPodTypes[1].GetSelectedItem() ).Type,
        GetEffectiveExoType( 2, cboListExoPodTypes[2].GetSelectedItem() ).Type,
        GetEffectiveExoType( 3, cboListExoPodTypes[3].GetSelectedItem() ).Type,
        conducts,
        false /*startWithDLC*/,
        chkIronman.GetIsOn(),
        txtIronmanSaveName.GetText()
        );
    ShouldBeDrawnNextGUIFrame = false;

    //Save effective selections for easy reloading next time
    Game.Instance.GameSettings.LastMapType = CityMapType.PortCity;
    Game.Instance.GameSettings.LastCommanderType = cboCommander.GetSelectedItem().Type;
    Game.Instance.GameSettings.LastGeneralDifficulty = cboGeneralDifficulty.GetSelectedItem().Difficulty;
    // Under RandomExos only None slots are saved, so a random roll never replaces the player's
    // remembered picks while disabled slots still carry over.
    if ( !conducts.Contains( ConductType.RandomExos ) 
         || cboListExoPodTypes[0].GetSelectedItem().Type == GameEntityType.None )
          Game.Instance.GameSettings.LastExoType1 = cboListExoPodTypes[0].GetSelectedItem().Type;
    if ( !conducts.Contains( ConductType.RandomExos ) 
         || cboListExoPodTypes[1].GetSelectedItem().Type == GameEntityType.None )
           Game.Instance.GameSettings.LastExoType2 = cboListExoPodTypes[1].GetSelectedItem().Type;
    if ( !conducts.Contains( ConductType.RandomExos ) 
         || cboListExoPodTypes[2].GetSelectedItem().Type == GameEntityType.None )
           Game.Instance.GameSettings.LastExoType3 = cboListExoPodTypes[2].GetSelectedItem().Type;
    if ( !conducts.Contains( ConductType.RandomExos ) 
         || cboListExoPodTypes[3].GetSelectedItem().Type == GameEntityType.None )
           Game.Instance.GameSettings.LastExoType4 = cboListExoPodTypes[3].GetSelectedItem().Type;
    Game.Instance.GameSettings.LastIronman = chkIronman.GetIsOn();
    // Clear then AddRange replaces the saved conduct set, so conducts that were unticked this time
    // are not restored next time.
    Game.Instance.GameSettings.LastConducts.Clear();
    Game.Instance.GameSettings.LastConducts.AddRange( conducts );
    Game.Instance.GameSettings.SaveToDisk();
  }
  #endregion

  #region PreShow
  protected override void SubclassPreShow()
  {
    // The Confirm button is placed just after Cancel, 5 pixels to its right on the same row, every
    // time the window is shown.
    SetFromControls();
    btnConfirm.childBounds.x = btnCancel.childBounds.xMax + 5;
    btnConfirm.childBounds.y = btnCancel.childBounds.y;
  }
  #endregion

  #region PreRender
  protected override bool SubclassPreRender()
  {
    CenterWindow();

    //Toggle on or off some of the controls based on child actions, so the player doesn't have to learn the subtleties
    txtIronmanSaveName.IsEnabled = txtIronmanSaveName.IsVisible = chkIronman.GetIsOn();
    for ( int i = 0; i < cboListExoPodTypes.Length; i++ )
      cboListExoPodTypes[i].IsEnabled = !GetIsConductCheckboxOn( ConductType.RandomExos );
    return base.SubclassPreRender();
  }
  #endregion

  #region Show
  public void Show()
  {
    // Show does nothing while the window is already drawn, so the hot-tips popup comes up at most
    // once per opening.
    if ( !ShouldBeDrawnNextGUIFrame )
    {
      if ( !HasInitialized )
        PreShow();
      ShouldBeDrawnNextGUIFrame = true;
      SetFocus();

      if ( !World.Instance.GetEffectiveOptOut( OptOutType.StartNewWorldHotTips ) )
        Game.Instance.ShowOptOutPopup
            ( Language.Current.GetValue( "HotTips_Header_StartNewWorldHotTips" ),
              Language.Current.GetValue( "HotTips_Body_StartNewWorldHotTips" ),
              OptOutType.StartNewWorldHotTips );
    }
  }
  #endregion

  private bool GetIsConductCheckboxOn( ConductType conduct )
  {
    // Maps a conduct type to its toggle through its position in the installed list; a conduct that
    // is not installed has no toggle and reads as off.
    int index = ConductTypeData.ListFromInstalledExpansions.IndexOf( ConductTypeData.Lookup[(int)conduct] );
    if ( index < 0 || index >= chkListConducts.Count )
      return false;
    return chkListConducts[index].GetIsOn(); //Should be lockstep-aligned with the list we generated this from
  }
}
