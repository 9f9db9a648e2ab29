/*
 * In-game menu window with two pages of stacked buttons. The outer page holds save, load,
 * multiplayer toggle, manage players, abandon mission, settings, achievements, exit and back to
 * game; the exit page holds quit to main menu, exit to OS and back. SubclassInit builds every
 * button once and files it into a per-page list. SetMenuDisplay shows only the current page's list
 * and rebuilds keyboard navigation from it. Each frame SubclassPreRender hides buttons that don't
 * apply, stacks the visible ones vertically and refreshes a status text that SubclassCustomRender
 * draws in the bottom-right corner of the screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class EscapeMenu : AbstractZenmevelWindow
{
    public enum EscapeMenuDisplay
    {
        OuterMenu,
        ExitMenu,
        /// <summary>
        /// Length is not a page; it is the number of pages, which MenuDisplayControls is sized to.
        /// </summary>
        Length
    }

    public const int WindowPaddingHorizontal = 24;

    /// <summary>
    /// Page being shown; it indexes MenuDisplayControls, so it must stay below Length.
    /// </summary>
    private EscapeMenuDisplay menuDisplay = EscapeMenuDisplay.OuterMenu;
    private ZenmevelButton btnBackToOuter = null;
    private ZenmevelButton btnManagePlayers = null;
    private ZenmevelButton btnAbandonMission = null;
    private ZenmevelButton btnToggleMultiplayer = null;
    private ZenmevelButton btnSave = null;
    private ZenmevelButton btnLoad = null;
    private ZenmevelButton btnExit = null;
    /// <summary>
    /// One control list per page, indexed by (int)EscapeMenuDisplay. The entries stay null until
    /// SubclassInit creates them, so SetMenuDisplay and SubclassPreRender would hit a null list if
    /// run earlier. A control may sit in more than one list, as btnBackToOuter does for every page
    /// after the outer one.
    /// </summary>
    private List<AbstractZenmevelControl>[] MenuDisplayControls = new List<AbstractZenmevelControl>[(int)EscapeMenuDisplay.Length];
    /// <summary>
    /// Scratch list, refilled each SubclassPreRender with the current page's visible controls in
    /// page order, for layout.
    /// </summary>
    private List<AbstractZenmevelControl> workingButtons = new List<AbstractZenmevelControl>();
    /// <summary>
    /// Last measured status texts and their sizes. Measuring is redone only when the text changes
    /// or no width has been measured yet.
    /// </summary>
    private string gameStatusString = "";
    private ZenmevelSize gameStatusSize = ZenmevelSize.ZeroZeroInstance;
    private string listeningStatusString = "";
    private ZenmevelSize listeningStatusSize = ZenmevelSize.ZeroZeroInstance;
    /// <summary>
    /// Private, so the window is reached only through the static Instance.
    /// </summary>
    private EscapeMenu()
    {
        this.AllowsDragging = false;
        this.IsWindowBackgroundDrawn = true;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }
    /// <summary>
    /// Hides every control on every page before showing the chosen page's controls, so a control
    /// shared by several pages is visible exactly when one of its pages is current. The keyboard
    /// map is rebuilt last because it is built from the current page's list.
    /// </summary>
    public void SetMenuDisplay(EscapeMenuDisplay MenuDisplay)
    {
        this.menuDisplay = MenuDisplay;
        this.FadeInAmount = 1f;
        int i;
        int j;

        for (i = 0; i < MenuDisplayControls.Length; i++)    
        {                                    
            List<AbstractZenmevelControl> displayControls = MenuDisplayControls[i];
            for(j = 0; j < displayControls.Count; j++)
            {
                displayControls[j].IsVisible = false;
            }
        }
        List<AbstractZenmevelControl> Controls = MenuDisplayControls[(int)MenuDisplay];
        for(j = 0; j < Controls.Count; j++)
        {
            Controls[j].IsVisible = true;
        }
        this.SetKeyboardNavigationMap();
    }
    /// <summary>
    /// Rebuilds navigation for the current page and puts the selection at column 0, row 0, the
    /// first button of the page.
    /// </summary>
    private void SetKeyboardNavigationMap()
    {
        this.KeyboardNavigationMap = this.GetKeyboardNavigationMap();
        this.KeyboardNavigationMap.SetColumnManually(0);
        this.KeyboardNavigationMap.SetRowManually(0);
    }
    protected override void SubclassInit()
    {
        // Every page needs its list before any button is filed into it.
        int i = 0;
        for(; i < MenuDisplayControls.Length; i++)
        {
            MenuDisplayControls[i] = new List<AbstractZenmevelControl>();
        }
        // All buttons share one size; the window takes its width from the last visible button.
        int buttonWidth = 240;
        int buttonHeight = 40;
        ZenmevelButton item;
        this.btnSave = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_SaveGame"), BitmapFontType.SpaceExplorerBlackOutline, delegate(bool WasRightClick)
        {
            // In Ironman the button saves straight to the world's autosave name instead of opening
            // the save window; SubclassPreRender also relabels it in that mode.
            if(World.Instance.IsIronman)
            {
                SaveGameWindow.Instance.DoSave(World.Instance.AutosaveName, false, true);
            }
            else
                SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        }));
        this.MenuDisplayControls[0].Add(item);
        this.btnLoad = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("MainMen_btnLoadSavegame"), BitmapFontType.SpaceExplorerBlackOutline, delegate(bool WasRightClick)
        {
            LoadGameMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        })); 
        this.MenuDisplayControls[0].Add(item);
        // The host opens or closes its game to others: listening starts or stops on the network port.
        this.btnToggleMultiplayer = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("btnToggleMultiplayer_Off"), BitmapFontType.SpaceExplorerBlackOutline, delegate(bool WasRightClick)
        {
            World.Instance.IsMultiplayer = !World.Instance.IsMultiplayer;
            World.Instance.CheckForStartOrStopServerListening();
        }));
        this.MenuDisplayControls[0].Add(item);
        // Players are managed with the host's chat commands.
        this.btnManagePlayers = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("btnManagePlayers"), BitmapFontType.SpaceExplorerBlackOutline, delegate(bool WasRightClick)
        {
            EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            ChatPopup.Instance.Show();
        }));
        this.MenuDisplayControls[0].Add(item);
        this.btnAbandonMission = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("btnAbandonMission"), BitmapFontType.SpaceExplorerBlackOutline, delegate(bool WasRightClick)
        {
            EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            // True only when no exos are on the map and some exo pod has a mission incarnation off
            // the map. The pod scan runs only in that case and stops at the first hit.
            bool aHadLandedNotOnMap = false;
            if (World.Instance.AllExosOnMap.Count == 0)
            {
                for (int index = 0; index < World.Instance.AllExoPods.Count; index++)
                {
                    if (World.Instance.AllExoPods[index].CurrentMissionIncarnationNotOnTheMap != null)
                    {
                        aHadLandedNotOnMap = true;
                        break;
                    }
                }
            }

            // With no mission or campaign end detected and no off-map landing, abandoning needs
            // confirmation, which then queues a DeclareMissionDefeat use. Otherwise the mission is
            // exited at once with no popup.
            if (World.Instance.DetectedMissionEnd == GameEndType.None 
                && World.Instance.DetectedCampaignEnd == GameEndType.None
                && aHadLandedNotOnMap == false)
            {
                ConfirmPopup.Instance.Show(Language.Current.GetValue("AbandonMission_ConfirmHeader"), Language.Current.GetValue("AbandonMission_ConfirmBody"), delegate(bool WasOkRightClick)
                {
                    Game.Instance.QueueAbilityUse(QueuedAbilityUse.Create(AbilityType.DeclareMissionDefeat));
                }, null);
            }
            else
                MissionResultWindow.Instance.ExitCurrentMission();
        })); 
        this.MenuDisplayControls[0].Add(item);
        this.MenuDisplayControls[0].Add(this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("MainMen_btnSetting"), delegate(bool WasRightClick)
        {
            EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        }));
        this.MenuDisplayControls[0].Add(this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("MainMen_btnAchievements"), delegate(bool WasRightClick)
        {
            EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            AchievementsWindow.Instance.Show(AchievementsWindow.AchievementsWindowTab.Achievements);
        }));
        this.btnExit = (item = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_btnExit"), delegate(bool WasRightClick)
        {
            // Exit does not quit; it switches to the exit page.
            EscapeMenu.Instance.SetMenuDisplay(EscapeMenuDisplay.ExitMenu);
        })); 
        this.MenuDisplayControls[0].Add(item);
        this.MenuDisplayControls[0].Add(this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_btnBackToGame"), delegate(bool WasRightClick)
        {
            EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
        }));
        // Both quit buttons ask the same question. The first callback quits (to the main menu
        // here, to the OS in the next button); the second opens the save window and closes this
        // menu.
        this.MenuDisplayControls[1].Add(this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_System_Quit"), delegate(bool WasRightClick)
        {
            ConfirmPopup.Instance.Show(Language.Current.GetValue("ExitDidYouSave_Header"), Language.Current.GetValue("ExitDidYouSave_Text"), delegate(bool WasOkRightClick)
            {
                    EscapeMenu.HandleQuit(false);
            }, delegate(bool WasCancelRightClick)
            {
                    SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                    EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            }, Language.Current.GetValue("ExitDidYouSave_Yes"), Language.Current.GetValue("ExitDidYouSave_No"));
        }));
        this.MenuDisplayControls[1].Add(this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_System_ExitToOS"), delegate(bool WasRightClick)
        {
            ConfirmPopup.Instance.Show(Language.Current.GetValue("ExitDidYouSave_Header"), Language.Current.GetValue("ExitDidYouSave_Text"), delegate(bool WasOkRightClick)
            {
                EscapeMenu.HandleQuit(true);
            }, delegate(bool WasCancelRightClick)
            {
                SaveGameWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame = false;
            }, Language.Current.GetValue("ExitDidYouSave_Yes"), Language.Current.GetValue("ExitDidYouSave_No"));
        }));
        // Back button for every page after the outer one; the loop below files it into those
        // lists.
        this.btnBackToOuter = this.AddButton(buttonWidth, buttonHeight, Language.Current.GetValue("EscapeMen_btnBackToEscapeMenu"), (bool WasRightClick) => 
            this.SetMenuDisplay(EscapeMenuDisplay.OuterMenu));

        // Starts at 1 so the outer page never gets a back button.
        i = 1;
        for(; i < MenuDisplayControls.Length; i++)
        {
            this.MenuDisplayControls[i].Add(this.btnBackToOuter);
        }
        // Applies visibility and keyboard navigation for the starting page.
        this.SetMenuDisplay(EscapeMenuDisplay.OuterMenu);
    }
    public override void PerformPreGUILogic()
    {
        // Closes the menu on any frame where the game leaves the running or paused state or a
        // multi-stage process starts.
        if (EscapeMenu.GetShouldNotShow())
            this.ShouldBeDrawnNextGUIFrame = false;
    }
    private static bool GetShouldNotShow()
    {
        // True when the game is neither running nor paused, or any multi-stage process is active.
        // Show, SubclassPreShow, PerformPreGUILogic and SubclassPreRender all check it.
        return (Game.Instance.RunStatus != RunStatus.Running && Game.Instance.RunStatus != RunStatus.Paused) || Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None;
    }
    protected override void SubclassPreShow()
    {
        if (EscapeMenu.GetShouldNotShow())
            return;
        // The ambient track is destroyed and its reference cleared each time the menu is about to
        // show.
        if(Game.Instance.currentAmbientTrack != null)
        {
            Game.Instance.currentAmbientTrack.Destroy();
            Game.Instance.currentAmbientTrack = null;
        }
        // Each opening starts on the outer page and writes the local player profile to disk.
        this.SetMenuDisplay(EscapeMenuDisplay.OuterMenu);
        Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
    }
    protected override bool SubclassPreRender()
    {
        if (EscapeMenu.GetShouldNotShow())
            return false;
        // Visibility below needs both a mode condition and membership in the current page's list.
        // On the exit page these outer-page buttons therefore stay hidden, even though this code
        // sets them every frame.
        List<AbstractZenmevelControl> List = this.MenuDisplayControls[(int)this.menuDisplay];
        // Exit and Load are hidden and disabled in Ironman, where Save takes the save-and-quit
        // label.
        this.btnExit.IsEnabled = (this.btnExit.IsVisible = (!World.Instance.IsIronman && List.Contains(this.btnExit)));
        this.btnLoad.IsEnabled = (this.btnLoad.IsVisible = (!World.Instance.IsIronman && List.Contains(this.btnLoad)));
        this.btnSave.SetText(World.Instance.IsIronman ? Language.Current.GetValue("EscapeMen_SaveAndQuit") : Language.Current.GetValue("EscapeMen_SaveGame"));
        // Only a host (or a single player, who may become one) manages multiplayer.
        if (this.btnToggleMultiplayer != null && this.btnManagePlayers != null)
        {
            // Manage Players needs multiplayer on and this process running as single player or
            // host. Toggle Multiplayer needs only that mode, and its label shows the network port
            // while multiplayer is on.
            this.btnManagePlayers.IsEnabled = (this.btnManagePlayers.IsVisible = (World.Instance.IsMultiplayer && List.Contains(this.btnManagePlayers) && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost));
            this.btnToggleMultiplayer.IsEnabled = (this.btnToggleMultiplayer.IsVisible = (List.Contains(this.btnToggleMultiplayer) && Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost));
            if (this.btnToggleMultiplayer.IsVisible)
                if (World.Instance.IsMultiplayer)
                this.btnToggleMultiplayer.SetText(string.Format(Language.Current.GetValue("btnToggleMultiplayer_On"), Game.Instance.GameSettings.NetworkPort));
                else
                    this.btnToggleMultiplayer.SetText(Language.Current.GetValue("btnToggleMultiplayer_Off"));
        }
        // Abandon Mission appears only while the world is in a mission.
        this.btnAbandonMission.IsEnabled = (this.btnAbandonMission.IsVisible = (World.Instance.GetIsInMission() && List.Contains(this.btnAbandonMission)));
        //And... time to make it vertically. Gonna be magical. :)
        this.workingButtons.Clear();
        int i;
        for (i = 0; i < List.Count; i++)
        {
            if(List[i].IsVisible)
                this.workingButtons.Add(List[i]);
        }
        // The last visible control sets the window's width and x. This method hides neither page's
        // last control, so the list is not empty. x is 100 minus that width, floored at 30: a
        // 240-wide button gives 100 - 240 = -140, raised to 30.
        AbstractZenmevelControl item = this.workingButtons[this.workingButtons.Count - 1];
        int x = 100;
        x -= Mathf.CeilToInt(item.childBounds.width);
        if (x < 30)
            x = 30;
        float y = 0f;
        i = 0;
        // Stacks from y = 0 with a 4-unit gap: three 40-high buttons sit at 0, 44 and 88 and leave
        // y at 132, which becomes the window height, trailing gap included.
        for (; i < this.workingButtons.Count; i++)
        {
            EscapeMenu.AlignButton(this.workingButtons[i], 0f, ref y);
        }
        base.SetWidth(Mathf.CeilToInt(item.childBounds.width));
        base.SetHeight(Mathf.CeilToInt(y));
        base.SetX(x);
        // Centres the window vertically: with ActualHeight 1080 and a 396-high box, y = (1080 -
        // 396) / 2 = 342.
        base.SetY(Mathf.RoundToInt((Game.Instance.ActualHeight - windowBoxBounds.height) / 2f));
        // Status texts are refreshed only while no loading window is up; SubclassCustomRender
        // skips drawing in that case too.
        if(! LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
        {
            // Format arguments in order: the difficulty name (or ??? when none is set), the
            // profile name, an empty string, the minutes actually played and the total score.
            string statusText = string.Format(Language.Current.GetValue("GameStatus"), new object[]
	        {
		        (World.Instance.Difficulty == null) ? "???" : World.Instance.Difficulty.Name,
		        Game.Instance.CurrentLocalPlayerProfile.ProfileName,
                "",
		        Configuration.ToMinutesString((int)World.Instance.WorldSecondActuallyPlayed),
		        World.Instance.TotalScore
	        });
            // Measuring is skipped while the text is unchanged; a zero width marks a size never
            // measured.
            if (this.gameStatusSize.Width == 0 || statusText != this.gameStatusString)
            {
                this.gameStatusString = statusText;
                this.gameStatusSize = Game.Instance.renderer.MeasureSpriteText(this.gameStatusString, BitmapFontType.SpaceExplorerBlackOutline, 13f);
            }

            string listeningText;
            // The listening status shows only for a host with multiplayer on, and it reports the
            // port whether or not the server is running.
            if (Game.Instance.ProcessMode != ProcessMode.SinglePlayerOrMultiplayerHost || !World.Instance.IsMultiplayer)
            {
                listeningText = "";
            }
            else
            {
                if (NetworkServerWrapper.Instance.IsServerRunning)
                    listeningText = string.Format(Language.Current.GetValue("ServerListeningStatus_Listening"), Game.Instance.GameSettings.NetworkPort);
                else
                    listeningText = string.Format(Language.Current.GetValue("ServerListeningStatus_NotListening"), Game.Instance.GameSettings.NetworkPort);
            }
            // Same caching as the game status above.
            if (this.listeningStatusSize.Width == 0 || listeningText != this.listeningStatusString)
            {
                this.listeningStatusString = listeningText;
                this.listeningStatusSize = Game.Instance.renderer.MeasureSpriteText(this.listeningStatusString, BitmapFontType.SpaceExplorerBlackOutline, 13f);
            }

        }
        return base.SubclassPreRender();
    }
    protected override void SubclassCustomRender(UnityRenderer R)
    {
        if (LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame)
        {
            return;
        }

        // The panel spans the wider of the two texts and stacks them with a 4-unit gap, 10 units
        // in from the bottom-right screen corner. Texts of 300x16 and 250x16 give a 300x36 panel
        // at x = ActualWidth - 310.
        int width = this.gameStatusSize.Width;
        int height = this.gameStatusSize.Height;
        if (listeningStatusString != "")
        {
            if (this.listeningStatusSize.Width > width)
                width = this.listeningStatusSize.Width;
            height += 4 + this.listeningStatusSize.Height;
        }
        var x = Game.Instance.ActualWidth - width - 10;
        var y = Game.Instance.ActualHeight - height - 10;
        Game.Instance.renderer.Draw9PartSprite(Game.defPanelTextWhite, x, y, width, height, true, DrawIn.ScreenUnits, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), DrawLayer.PreGUI_Popups);
        // Both texts are drawn right-aligned from the panel's x; the second line starts 4 units
        // below the first line's height.
        Game.Instance.renderer.DrawSpriteText(this.gameStatusString, x, y, 13f, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), BitmapFontType.SpaceExplorerBlackOutline, SpriteText.Alignment_Type.Right, DrawIn.ScreenUnits, DrawLayer.PreGUI_Popups);
        if (this.listeningStatusString != "")
            Game.Instance.renderer.DrawSpriteText(this.listeningStatusString, x, y + 4 + this.gameStatusSize.Height, 13f, NonWindowFadeDisplayTypeData.Fade(NonWindowFadeDisplayType.EscapeMenuPlayerStats, ColorMath.White), BitmapFontType.SpaceExplorerBlackOutline, SpriteText.Alignment_Type.Right, DrawIn.ScreenUnits, DrawLayer.PreGUI_Popups);
    }
    /// <summary>
    /// Places a control at (ButtonX, ButtonY) and advances ButtonY by its height plus a 4-unit gap,
    /// so repeated calls stack controls downward.
    /// </summary>
    private static void AlignButton(AbstractZenmevelControl ButtonToBeAligned, float ButtonX, ref float ButtonY)
    {
        ButtonToBeAligned.childBounds.x = ButtonX;
        ButtonToBeAligned.childBounds.y = ButtonY;
        ButtonY += ButtonToBeAligned.childBounds.height + 4f;
    }
    /// <summary>
    /// ExitToOS = true for exit game, false for exit to main menu
    /// </summary>
    public static void HandleQuit(bool ExitToOS)
    {
        // Networking is shut down on both client and server sides before the quit is queued.
        // Queued uses are cancelled before the quit is added, leaving it as the only queued use;
        // in the other order the cancel would drop it.
        NetworkClientWrapper.Instance.ShutDown(ExitToOS);
        NetworkServerWrapper.Instance.ShutDown(ExitToOS);
        QueuedAbilityUse Action = QueuedAbilityUse.Create(ExitToOS ? AbilityType.QuitGameAndExitToOS : AbilityType.QuitGame);
        Game.Instance.CancelAllQueuedAbilityUses();
        Game.Instance.QueueAbilityUse(Action);
    }
    /// <summary>
    /// Places each ZenmevelButton of the current page in column 0, using its index in the page list
    /// as its row, with a 1x1 span. Other control types are left out.
    /// </summary>
    private WindowKeyNavigationMap GetKeyboardNavigationMap()
    {
        WindowKeyNavigationMap result = WindowKeyNavigationMap.Create();
        List<AbstractZenmevelControl> List = this.MenuDisplayControls[(int)this.menuDisplay];
        for (int i = 0; i < List.Count; i++)
        {
            if (List[i] is ZenmevelButton)
                result.AddControl(List[i], 0, i, 1, 1, false);
        }
        return result;
    }
    protected override bool CustomHandleKeyboard(KeyBind Bind)
    {
        // Only the cancel bind is handled; returning false leaves other binds to the caller.
        if (Bind != KeyBind.OpenMenuSlashCancel)
        {
            return false;
        }
        else
        {
            // On any page but the outer one the back button is shown, so cancel marks it as the
            // control that last received a keyboard confirm press. On the outer page cancel closes
            // the menu. Before SubclassInit the button is null and the bind is not handled.
            if (this.btnBackToOuter != null)
            {
                if (this.btnBackToOuter.IsEnabled && this.btnBackToOuter.IsVisible)
                    ZenmevelGUIManager.Instance.ControlLastReceivingKeyboardConfirmPress = this.btnBackToOuter;
                else
                    this.ShouldBeDrawnNextGUIFrame = false;
                return true;
            }
            return false;
        }
    }
    public void Show()
    {
        // Opening is refused whenever GetShouldNotShow holds.
        if (EscapeMenu.GetShouldNotShow())
            return;
        this.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Single shared instance; the buttons' handlers reach the window through it.
    /// </summary>
    public static EscapeMenu Instance = new EscapeMenu();
}
