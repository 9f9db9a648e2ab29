/// <summary>
/// This class is utilized to make warning popups for the player throughout the game as required.
/// </summary>
public class Popup : AbstractZenmevelWindow
{

  public static Popup Instance = new Popup();

  private ZenmevelLabel label;
  private ZenmevelButton btnOK;
  private ZenmevelButton btnOKAndOptOut;

  #region Behavioral Variables
  /// <summary>
  /// If this flag is set, then if a PlainClick happens on the OK button,
  /// it will not auto-close
  /// </summary>
  public bool SuppressAutoCloseFromClick = false;
  private string content = "";
  public bool ShouldApplyDoNotWorryConditions = false;
  private OptOutType OptOutType = OptOutType.None;
  private ZenmevelButtonClickDelegate OkClickedDelegate = null;
  public string NextToShowOnClose_Header = "";
  public string NextToShowOnClose_Body = "";
  public OptOutType NextToShowOnClose_OptOutType = OptOutType.None;
  #endregion Behavioral Variables

  private Popup()
  {
    IsPopupAndShouldPreventOtherInput = true;
    IsPaletteStyleWindow = true; //has bracketed corners, for example
    IsInterruptWindow = true; //will hide any other big windows on screen
    this.DrawLayer = DrawLayer.GUI_MainPopupOnly; //will draw above other windows
    ShouldDrawUnderlyingBox = true; //draws the default-shaped box underneath, which helps
    OverrideBackgroundStyle = Game.defPanelDark; //dark background
    AllowsKeyboardNavigation = true;
  }

  #region ReinitializeForNewGame
  /// <summary>
  /// Should set all current state to what would be expected for a brand new game.
  /// Should not set things that would already persist across games,
  /// such as options or graphics.
  /// </summary>
  protected override void SubclassReinitializeForNewGame()
  {
    ToolbarText = "";//default
    content = "";
    ShouldBeDrawnNextGUIFrame = false;//default
    ShouldApplyDoNotWorryConditions = false;
    OptOutType = OptOutType.None;
  }
  #endregion ReinitializeForNewGame

  #region Initialization
  /// <summary>
  /// If the window needs any custom init, do it in here.
  /// Additionally, all controls that should ever be drawn on the window should be created
  /// and initialized to a reasonable default here, and all that should ever do any
  /// functionality should be created and given their delegates here.
  /// Leaving this empty is permissible.
  /// </summary>
  protected override void SubclassInit()
  {
    label = AddLabel( 20, 20, content );
    label.childBounds.y = 40;

    btnOK = AddButton( 200, 30,
      Language.Current.GetValue( "OK" ),
      this.HandleOKClick );

    btnOKAndOptOut = AddButton( 100, 30,
      Language.Current.GetValue( "OptOutAndOKButton" ),
      this.HandleOKAndOptOutClick );
    // The opt-out button is widened to its measured label plus 40 pixels of padding, so longer
    // localised text still fits.
    btnOKAndOptOut.SetWidth( ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer( Language.Current.GetValue( "OptOutAndOKButton" ), btnOKAndOptOut.FontType, btnOKAndOptOut.CharacterSize ).Width + 40 );

    SetFromControls();
    CenterWindow();
    KeyboardNavigationMap = GetKeyboardNavigationMap();
  }
  #endregion Initialization

  #region PreShow
  /// <summary>
  /// If we just want to ensure X or Y (or width/height) is something after we set all the
  /// bounds to what they're supposed to be, do so here.  Otherwise, leave it empty.
  /// </summary>
  protected override void SubclassPreShow()
  {
    string text = content;

    // MeasureAndWordWrapSpriteText wraps the text in place at 550 pixels. The label gets both the
    // wrapped text and its measured size so the buttons can go below it.
    ZenmevelSize textSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref text, 550, BitmapFontType.MirForParagraphs, 14 );

    label.childBounds.x = 20;
    label.childBounds.y = 20;
    label.childBounds.width = textSize.Width;
    label.childBounds.height = textSize.Height;
    label.SetText( text, BitmapFontType.MirForParagraphs, 14 );

    btnOK.childBounds.y = label.childBounds.yMax + 10;
    btnOK.childBounds.x = label.childBounds.x;

    btnOKAndOptOut.IsEnabled = btnOKAndOptOut.IsVisible = (OptOutType != OptOutType.None);
    // The window is fitted to this text and the buttons side by side before they are centred in it.
    btnOKAndOptOut.childBounds.x = btnOK.childBounds.xMax + 10;
    SetFromControls(20, 20, true);
    if ( btnOKAndOptOut.IsVisible )
    {
      // Two buttons centre as a pair: for example with a window 600 wide, OK 200 and opt-out 150,
      // OK starts at (600-200-150-10)/2 = 120 and opt-out at 330.
      btnOK.childBounds.x = ((this.Bounds.width - btnOK.childBounds.width - btnOKAndOptOut.childBounds.width - 10) / 2);
      btnOKAndOptOut.childBounds.y = btnOK.childBounds.y;
      btnOKAndOptOut.childBounds.x = btnOK.childBounds.xMax + 10;
    }
    else
    {
      btnOK.childBounds.x = ((this.Bounds.width - btnOK.childBounds.width) / 2);
    }

    // Bounds are rebuilt after the manual placement above; the navigation map is rebuilt next
    // because the opt-out button may have shown or hidden.
    SetFromControls(20, 20, true);

    KeyboardNavigationMap = GetKeyboardNavigationMap();
  }
  #endregion PreShow

  #region PreRender
  /// <summary>
  /// Do any per-frame state assignment here.
  /// Return true to continue rendering, false to suppress rendering.
  /// </summary>
  protected override bool SubclassPreRender()
  {
    CenterWindow();

    //Make sure there's no textbox focus
    if ( ZenmevelGUIManager.Instance.ActiveTextbox != null )
      ZenmevelGUIManager.Instance.ActiveTextbox = null;

    return base.SubclassPreRender();
  }
  #endregion PreRender

  #region Show and Close
  /// <summary>
  /// Shows a popup on the screen, regardless of whether it is already on
  /// or not.  If it is already on, it will close the current one first,
  /// and then show the new one.
  /// </summary>
  /// <param name="Caption">Title of the window.</param>
  /// <param name="Content">Body text of the window.</param>
  /// <param name="OptOutType">Should double-popups be suppressed?</param>
  public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions,
                    OptOutType OptOutType )
  {
    return this.Show( Caption, Content, ApplyDoNotWorryConditions, OptOutType, null, null, false );
  }

  public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions,
                    OptOutType OptOutType, ZenmevelButtonClickDelegate OkClickedDelegate )
  {
    return this.Show( Caption, Content, ApplyDoNotWorryConditions, OptOutType, OkClickedDelegate, null, false );
  }

  public bool Show( string Caption, string Content, bool ApplyDoNotWorryConditions,
                    OptOutType OptOutType, ZenmevelButtonClickDelegate OkClickedDelegate,
                    string OkButtonText, bool OmitMouseSupport )
  {
    // Returns false without touching the current popup when this opt-out is already in effect, so
    // callers can tell nothing was shown.
    if ( OptOutType != OptOutType.None && World.Instance.GetEffectiveOptOut( OptOutType ) )
      return false; //do not show it


    //presently, we assume that all popups are information-only, and when they click ok,
    //we close the window.  this may change in the future, so long as we do it with an int or enum.
    this.Close( false );
    if ( !HasInitialized ) PreShow();
    ToolbarText = Caption;
    content = Content;
    this.OkClickedDelegate = OkClickedDelegate;
    ShouldBeDrawnNextGUIFrame = true;
    ShouldApplyDoNotWorryConditions = ApplyDoNotWorryConditions;
    this.OptOutType = OptOutType;

    btnOK.OmitMouseSupport = OmitMouseSupport;
    btnOKAndOptOut.OmitMouseSupport = OmitMouseSupport;

    if ( OkButtonText == null )
      btnOK.SetText( Language.Current.GetValue( "OK" ) );
    else
      btnOK.SetText( OkButtonText );

    // Called directly even when PreShow already ran, so the layout uses the new content and
    // opt-out type set above.
    this.SubclassPreShow();

    return true;
  }

  /// <summary>
  /// Called when the Close button is hit.  You can manually call this as well.
  /// </summary>
  public void Close( bool AllowNext )
  {
    // This runs first so the queued follow-up Show below opens on a fully reset popup.
    ReinitializeForNewGame(); //sets ShouldBeDrawnNextGUIFrame to false, among other things

    //ensure there's no "current ambient track", as only "Ambients" should be using this,
    //and they in theory shouldn't be around when a confirm is up
    if ( Game.Instance.currentAmbientTrack != null )
    {
      Game.Instance.currentAmbientTrack.Destroy();
      Game.Instance.currentAmbientTrack = null;
    }

    if ( AllowNext
         && this.NextToShowOnClose_Header != "" )
    {
      // The queued fields are cleared only after Show returns, which copies their values first. A
      // follow-up queued from inside that Show would therefore be wiped as well.
      Show( this.NextToShowOnClose_Header, this.NextToShowOnClose_Body, false, this.NextToShowOnClose_OptOutType );
      NextToShowOnClose_Header = "";
      NextToShowOnClose_Body = "";
      NextToShowOnClose_OptOutType = OptOutType.None;
    }
  }

  public void HandleOKClick( bool WasRightClick )
  {
    // Marks the opt-out only for this session; the persisted opt-out is written by
    // HandleOKAndOptOutClick.
    if ( OptOutType != OptOutType.None ) World.Instance.ThisSessionOptOutStatuses[(int)OptOutType] = true;

    SuppressAutoCloseFromClick = false;
    if ( OkClickedDelegate != null )
      OkClickedDelegate( WasRightClick );

    // Instance is used here rather than this; Popup has a private constructor, so the two refer to
    // the same object.
    if ( !SuppressAutoCloseFromClick ) Instance.Close( true );
  }

  public void HandleOKAndOptOutClick( bool WasRightClick )
  {
    if ( OptOutType == OptOutType.None )
    {
      HandleOKClick( WasRightClick );
    }
    else
    {
      // Writes to disk only when the stored value changes, so repeated clicks do not save again.
      if ( !Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType] )
      {
        Game.Instance.GameSettings.OptOutStatuses[(int)OptOutType] = true; //save on next options save
        Game.Instance.GameSettings.SaveToDisk();
      }
      HandleOKClick( WasRightClick );
    }
  }
  #endregion Show and Close

  #region Keyboard
  private WindowKeyNavigationMap GetKeyboardNavigationMap()
  {
    WindowKeyNavigationMap map = WindowKeyNavigationMap.Create();

    map.AddControl( btnOK, 0, 0, 1, 1, true );
    if ( btnOKAndOptOut.IsVisible )
      map.AddControl( btnOKAndOptOut, 1, 0, 1, 1, false );

    return map;
  }

  protected override bool CustomHandleKeyboard( KeyBind Bind )
  {
    switch ( Bind )
    {
      case KeyBind.OpenMenuSlashCancel:
        {
          // Cancel acts as confirming the control under keyboard focus: it opts out only when the
          // opt-out button is focused, and otherwise counts as a plain OK.
          AbstractZenmevelControl controlForHover = KeyboardNavigationMap.GetCurrentControl();
          if ( controlForHover == null )
            //fallback
            this.HandleOKClick( false );
          else
            if ( controlForHover == btnOKAndOptOut )
            this.HandleOKAndOptOutClick( false );
          else
              this.HandleOKClick( false );

          return true; //we handled it
        }
    }
    return false; //if we reach here, it's not yet handled
  }
  #endregion Keyboard
}
