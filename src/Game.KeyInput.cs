/*
 * Turns bound key presses and the mouse wheel into game, interface and debug actions, reading and
 * writing state on the shared Game and World instances. OnKeyDownFirst handles the first press of
 * a bind. It gates on input state, cutscenes and run status, tracks repeated taps, then dispatches
 * to menus, debug tools, exo and weapon selection, or queued abilities. LogKeyDown handles
 * key-downs, including held keys, issues exo moves and records each bind in ActiveKeyBinds.
 * ProcessChangesFromDirectControls later pans the viewport from those records and clears them,
 * along with confirm presses parked in
 * DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress.
 */
using System;

public partial class Game
{
	/// <summary>
	/// Handles the first press of a bind from a keyboard or gamepad source. The whole body runs
	/// inside a try block, so an exception from any branch is logged with the bind and source
	/// instead of reaching the caller.
	/// </summary>
	public void OnKeyDownFirst(KeyBind Bind, InputSource Source)
	{
		try
		{
			bool isDoubleTap = false;
			bool isTripleTap = false;
			// Nothing happens when input is disabled or the game instance or its settings are
			// missing. The settings are needed for the binding lookup and the tap timing below.
			if (this.ShouldDisableInput || Game.Instance == null || Game.Instance.GameSettings == null)
			{
				return;
			}
			// While a cutscene plays, only the cancel bind has an effect, and it ends the scene
			// instead of opening a menu. Every other bind is dropped.
			if (Cutscene.CurrentScene != null)
			{
				if (Bind != KeyBind.OpenMenuSlashCancel)
				{
					return;
				}
				Cutscene.CurrentScene.End();
				return;
			}
			// Binds marked UtilityAnytime or OnKeyboardNavigableMenu skip the next gate. Every
			// other bind needs CanDoFullInputCheck, no menu showing, and a run status of Running
			// or Paused.
			switch (Game.Instance.GameSettings.Bindings.Bindings[Bind].InputContext)
			{
			case InputContext.UtilityAnytime:
			case InputContext.OnKeyboardNavigableMenu:
				break;
			default:
				if (!this.CanDoFullInputCheck || Game.Instance.IsMenuShowing || (Game.Instance.RunStatus != global::RunStatus.Running && Game.Instance.RunStatus != global::RunStatus.Paused))
				{
					return;
				}
				break;
			}
			// Tap tracking keeps the last two press times of the same bind. A press of a different
			// bind only replaces the last-press record, which restarts the chain for the new bind.
			if (this.lastButtonDownFirstBind != Bind)
			{
				this.lastButtonDownFirstBind = Bind;
				this.lastButtonDownFirstTime = System.DateTime.Now;
			}
			else
			{
				System.DateTime previousPressTime = this.lastButtonDownFirstTime;
				this.lastButtonDownFirstBind = Bind;
				this.lastButtonDownFirstTime = System.DateTime.Now;
				// Example with DoubleTapMilliseconds of 300 and presses of one bind at 0, 200 and
				// 400 ms. The press at 200 is a double tap (200 ≤ 300) and shifts the 0 ms time
				// into the next-to-last record. The press at 400 finds both gaps at 200, so it
				// becomes a triple tap and the double-tap flag is cleared.
				isDoubleTap = ((System.DateTime.Now - previousPressTime).TotalMilliseconds <= Game.Instance.GameSettings.DoubleTapMilliseconds);
				if (this.nextToLastButtonDownFirstBind != Bind)
				{
					this.nextToLastButtonDownFirstBind = Bind;
					this.nextToLastButtonDownFirstTime = previousPressTime;
				}
				else
				{
					System.DateTime pressBeforePreviousTime = this.nextToLastButtonDownFirstTime;
					this.nextToLastButtonDownFirstBind = Bind;
					this.nextToLastButtonDownFirstTime = previousPressTime;
					// A triple tap requires the current press to be a double tap as well, so both
					// consecutive gaps must fit within the window.
					isTripleTap = (isDoubleTap && (previousPressTime - pressBeforePreviousTime).TotalMilliseconds <= Game.Instance.GameSettings.DoubleTapMilliseconds);
					if (isTripleTap)
					{
						isDoubleTap = false;
					}
				}
			}
			switch (Bind)
			{
			// The network and general debug outputs exclude each other: toggling either one forces
			// the other off.
			case KeyBind.DebugNetwork:
				this.DebugOutputOn = false;
				this.NetworkOutputOn = !this.NetworkOutputOn;
				break;
			case KeyBind.Debug:
				// When debug text is present, a press only clears it. A later press with empty
				// text toggles the output.
				if (this.DebugText != string.Empty)
				{
					this.DebugText = string.Empty;
				}
				else
				{
					this.NetworkOutputOn = false;
					this.DebugOutputOn = !this.DebugOutputOn;
				}
				break;
			case KeyBind.StartStopPerFrameDebugger:
				// Developer mode only. A steps-remaining value of -1 is treated as off here, and
				// this bind switches between -1 and 0.
				if (Game.Instance.IsDeveloperMode)
				{
					if (Game.Instance.NumberOfDebuggingStepsRemaining >= 0)
					{
						Game.Instance.NumberOfDebuggingStepsRemaining = -1;
					}
					else
					{
						Game.Instance.NumberOfDebuggingStepsRemaining = 0;
						ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
					}
				}
				break;
			case KeyBind.NextFrameInPerFrameDebugger:
				if (Game.Instance.IsDeveloperMode)
				{
					// If the debugger is off, it starts with one step allowed. Otherwise each
					// press adds one more step, so repeated presses accumulate.
					if (Game.Instance.NumberOfDebuggingStepsRemaining < 0)
					{
						Game.Instance.NumberOfDebuggingStepsRemaining = 1;
						ZenmevelDebugging.ZenmevelDebugLogSingleLine("Per-frame debugger activated.", Verbosity.Displayed);
					}
					else
					{
						Game.Instance.NumberOfDebuggingStepsRemaining++;
					}
				}
				break;
			case KeyBind.DebugDoMemoryProfilingSample:
				if (Game.Instance.IsDeveloperMode)
				{
					ZenmevelMemoryProfiledType.DoSample("Manually Triggered Sample", true);
				}
				break;
			case KeyBind.TakeScreenshot:
			{
				// When total managed memory is above a fixed threshold, a full collection runs
				// before the capture.
				if (System.GC.GetTotalMemory(false) > 576716800L)
				{
					System.GC.Collect();
				}
				// The folder is created when missing, and each file name carries a formatted
				// timestamp of the capture time.
				string screenshotFolder = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
				if (!System.IO.Directory.Exists(screenshotFolder))
				{
					System.IO.Directory.CreateDirectory(screenshotFolder);
				}
				string screenshotPath = screenshotFolder + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(System.DateTime.Now) + ".png";
				try
				{
					UnityEngine.Application.CaptureScreenshot(screenshotPath);
				}
				catch (System.Exception ex)
				{
					// A failed capture shows a localized message in light red and logs the
					// exception. The handler then continues normally.
					ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("CouldNotTakeScreenshot"), ColorMath.LightRed);
					ZenmevelDebugging.ZenmevelDebugLog(ex);
				}
				break;
			}
			case KeyBind.MarkAllLocalMessagesAsNew:
			{
				ZenmevelGUIManager guiManager = ZenmevelGUIManager.Instance;
				// This cycles the message log scale up one step and wraps back to Off after
				// Full. It relies on the enum values between Off and Full being
				// contiguous.
				guiManager.CurrentMessageLogScale = guiManager.CurrentMessageLogScale + 1;
				if (ZenmevelGUIManager.Instance.CurrentMessageLogScale > MessageLogScale.Full)
				{
					ZenmevelGUIManager.Instance.CurrentMessageLogScale = MessageLogScale.Off;
				}
				break;
			}
			case KeyBind.DebugReloadLanguageFiles:
				// Language files are reloaded with the fixed "en" code, whatever language was
				// current.
				ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("ReloadingLangaugeFiles"), ColorMath.Gold);
				Language.Initialize("en");
				break;
			case KeyBind.OpenChatPopup_UKB3:
				// The chat popup opens only when it isn't already showing and no other textbox has
				// focus. Focus on its own input box still allows it.
				if (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame && (ZenmevelGUIManager.Instance.ActiveTextbox == null || ZenmevelGUIManager.Instance.ActiveTextbox == ChatPopup.Instance.txtInput))
				{
					ChatPopup.Instance.Show();
				}
				break;
			case KeyBind.Ingame_MoveViewportLeft_UKB1:
			case KeyBind.Ingame_MoveViewportRight_UKB1:
			case KeyBind.Ingame_MoveViewportDown_UKB1:
			case KeyBind.Ingame_MoveViewportUp_UKB1:
				// A window taking keyboard input receives these binds as navigation. Otherwise, in
				// a mission with player actions allowed and an entity selected, they set that
				// entity's facing. Panning from held keys happens separately in
				// ProcessChangesFromDirectControls.
				if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
				{
					ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(Bind);
				}
				else
				{
					if (this.RunStatus == global::RunStatus.GameStart)
					{
						break;
					}
					if (!World.Instance.GetIsInMission())
					{
						break;
					}
					if (Game.Instance.LocalPlayerAccount.ShouldDisallowPlayerActions)
					{
						break;
					}
					GameEntity selectedEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (selectedEntity == null)
					{
						break;
					}
					// Facing is in degrees clockwise from up: up 0, right 90, down 180, left 270.
					switch (Bind)
					{
					case KeyBind.Ingame_MoveViewportUp_UKB1:
						selectedEntity.FacingDegreesOfLastOfficialAction = 0f;
						break;
					case KeyBind.Ingame_MoveViewportDown_UKB1:
						selectedEntity.FacingDegreesOfLastOfficialAction = 180f;
						break;
					case KeyBind.Ingame_MoveViewportLeft_UKB1:
						selectedEntity.FacingDegreesOfLastOfficialAction = 270f;
						break;
					case KeyBind.Ingame_MoveViewportRight_UKB1:
						selectedEntity.FacingDegreesOfLastOfficialAction = 90f;
						break;
					}
				}
				break;
			case KeyBind.CenterOnExo:
				if (this.RunStatus == global::RunStatus.GameStart)
				{
					break;
				}
				if (!World.Instance.GetIsInMission())
				{
					break;
				}
				World.Instance.CenterOnCurrentSelectedUnit(false, true);
				break;
			// These actions need a started game, an active mission and no interface element
			// blocking interaction with the game. Wait and whistle have their own helpers; the
			// rest go through the second-bar ability helper with the matching ability type.
			case KeyBind.WaitOneTurn:
			case KeyBind.Whistle:
			case KeyBind.ToggleStealth:
			case KeyBind.DoHacking:
			case KeyBind.Virus:
			case KeyBind.DeploySentryTurret:
			case KeyBind.DeployMine:
			case KeyBind.SelfDestruct:
				if (this.RunStatus == global::RunStatus.GameStart)
				{
					break;
				}
				if (!World.Instance.GetIsInMission())
				{
					break;
				}
				if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame())
				{
					break;
				}
				switch (Bind)
				{
				case KeyBind.WaitOneTurn:
					Helper_DoActualLocalWaitLogic();
					break;
				case KeyBind.Whistle:
					Helper_DoActualLocalWhistleLogic();
					break;
				case KeyBind.ToggleStealth:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.ToggleStealth);
					break;
				case KeyBind.DoHacking:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.DoHacking);
					break;
				case KeyBind.Virus:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.Virus);
					break;
				case KeyBind.DeploySentryTurret:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.DeploySentryTurret);
					break;
				case KeyBind.DeployMine:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.DeployMine);
					break;
				case KeyBind.SelfDestruct:
					Helper_DoActualLocalSecondBarAbilityLogic(AbilityType.SelfDestruct);
					break;
				}
				break;
			case KeyBind.SwitchToExo_1_UKB1:
			case KeyBind.SwitchToExo_2_UKB1:
			case KeyBind.SwitchToExo_3_UKB1:
			case KeyBind.SwitchToExo_4_UKB1:
			case KeyBind.CycleExoForward:
			case KeyBind.CycleExoBackward:
			{
				if (this.RunStatus == global::RunStatus.GameStart)
				{
					break;
				}
				if (!World.Instance.GetIsInMission())
				{
					break;
				}
				if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame())
				{
					break;
				}
				// An enabled conduct that forbids manual exo switching blocks every bind in this
				// group, including the numbered ones.
				if (World.Instance.EnabledConducts.Contains(ConductType.CannotManuallySwitchExos))
				{
					break;
				}
				int podIndex;
				switch (Bind)
				{
				case KeyBind.CycleExoForward:
				{
					GameEntity selectedEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (selectedEntity == null || World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(selectedEntity.ExoPodID) < 0)
					{
						// With no exo selected, both cycle directions start from index 1.
						podIndex = 1;
					}
					else
					{
						// The search starts one past the current pod and wraps across the pods. It
						// stops at the first pod whose incarnation is not on the map, or after one
						// full lap back to the start index. This way the loop always ends, even when
						// no pod qualifies.
						podIndex = World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(selectedEntity.ExoPodID);
						// Example with 4 pods and the selected exo at index 3: the search wraps to
						// 0. If pod 0 has no off-map incarnation it moves on to 1 and 2, and it
						// stops back at 3 if none qualifies.
						int startIndex = podIndex;
						podIndex++;
						if (podIndex >= World.Instance.AllExoPods.Count)
						{
							podIndex = 0;
						}
						ExoPod pod = World.Instance.AllExoPods[podIndex];
						while (pod.CurrentMissionIncarnationNotOnTheMap == null && podIndex != startIndex)
						{
							podIndex++;
							if (podIndex >= World.Instance.AllExoPods.Count)
							{
								podIndex = 0;
							}
							pod = World.Instance.AllExoPods[podIndex];
						}
					}
					break;
				}
				case KeyBind.CycleExoBackward:
				{
					GameEntity selectedEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (selectedEntity == null || World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(selectedEntity.ExoPodID) < 0)
					{
						podIndex = 1;
					}
					else
					{
						podIndex = World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(selectedEntity.ExoPodID);
						// Mirrors the forward search. It steps down, wraps from 0 to the last
						// index, and stops at the first pod with an off-map incarnation or back at
						// the start index.
						int startIndex = podIndex;
						podIndex--;
						if (podIndex < 0)
						{
							podIndex = World.Instance.AllExoPods.Count - 1;
						}
						ExoPod pod = World.Instance.AllExoPods[podIndex];
						while (pod.CurrentMissionIncarnationNotOnTheMap == null && podIndex != startIndex)
						{
							podIndex--;
							if (podIndex < 0)
							{
								podIndex = World.Instance.AllExoPods.Count - 1;
							}
							pod = World.Instance.AllExoPods[podIndex];
						}
					}
					break;
				}
				// The numbered binds pick pods 0 to 3 directly, without checking for an off-map
				// incarnation. Helper_DoSwitchToExo then rejects a pod whose entity is already in
				// the mission.
				case KeyBind.SwitchToExo_1_UKB1:
					podIndex = 0;
					break;
				case KeyBind.SwitchToExo_2_UKB1:
					podIndex = 1;
					break;
				case KeyBind.SwitchToExo_3_UKB1:
					podIndex = 2;
					break;
				case KeyBind.SwitchToExo_4_UKB1:
					podIndex = 3;
					break;
				default:
					podIndex = 3;
					break;
				}
				// The index is range-checked because numbered binds and the cycling default of 1
				// can exceed the number of pods.
				if (podIndex < 0 || podIndex >= World.Instance.AllExoPods.Count)
				{
					break;
				}
				ExoPod targetPod = World.Instance.AllExoPods[podIndex];
				if (targetPod == null)
				{
					break;
				}
				// The switch is queued as an ability rather than performed here.
				Helper_DoSwitchToExo(targetPod);
				break;
			}
			case KeyBind.SwitchToRingMenuItem_WeaponSystem1_UKB1:
			case KeyBind.SwitchToRingMenuItem_WeaponSystem2_UKB1:
			case KeyBind.SwitchToRingMenuItem_WeaponSystem3:
			case KeyBind.SwitchToRingMenuItem_WeaponSystem4:
			case KeyBind.SwitchToRingMenuItem_WeaponSystem5:
			case KeyBind.CycleWeaponForward:
			case KeyBind.CycleWeaponBackward:
			{
				if (Game.Instance.RunStatus == global::RunStatus.GameStart)
				{
					break;
				}
				if (!World.Instance.GetIsInMission())
				{
					break;
				}
				// -1 means there is no local selection.
				if (World.Instance.LocalSelectedEntityID == -1)
				{
					break;
				}
				GameEntity selectedEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
				if (selectedEntity == null)
				{
					break;
				}
				// Length serves as the no-choice sentinel. It stays only if the bind matched no
				// case.
				RingMenuItemType ringMenuItemType = RingMenuItemType.Length;
				switch (Bind)
				{
				case KeyBind.SwitchToRingMenuItem_WeaponSystem1_UKB1:
					ringMenuItemType = RingMenuItemType.UseSystem1;
					break;
				case KeyBind.SwitchToRingMenuItem_WeaponSystem2_UKB1:
					ringMenuItemType = RingMenuItemType.UseSystem2;
					break;
				case KeyBind.SwitchToRingMenuItem_WeaponSystem3:
					ringMenuItemType = RingMenuItemType.UseSystem3;
					break;
				case KeyBind.SwitchToRingMenuItem_WeaponSystem4:
					ringMenuItemType = RingMenuItemType.UseSystem4;
					break;
				case KeyBind.SwitchToRingMenuItem_WeaponSystem5:
					ringMenuItemType = RingMenuItemType.UseSystem5;
					break;
				case KeyBind.CycleWeaponForward:
					// Cycling relies on UseSystem1 to UseSystem5 being contiguous and below
					// WaitOneTurn. Example: a last choice of UseSystem2 moves to UseSystem3. If
					// UseSystem3 doesn't apply to the entity, or the step reaches WaitOneTurn, it
					// wraps to UseSystem1.
					ringMenuItemType = selectedEntity.LastRingMenuItemType + 1;
					if (ringMenuItemType >= RingMenuItemType.WaitOneTurn || !ringMenuItemType.GetIsApplicableTo(selectedEntity, false))
					{
						ringMenuItemType = RingMenuItemType.UseSystem1;
					}
					break;
				case KeyBind.CycleWeaponBackward:
					ringMenuItemType = selectedEntity.LastRingMenuItemType - 1;
					// Stepping back from UseSystem1, or landing on a system that doesn't apply,
					// restarts at UseSystem5 and steps down to the highest applicable system. The
					// loop stops at UseSystem1 even if that one doesn't apply.
					if (ringMenuItemType < RingMenuItemType.UseSystem1 || !ringMenuItemType.GetIsApplicableTo(selectedEntity, false))
					{
						ringMenuItemType = RingMenuItemType.UseSystem5;
						while (!ringMenuItemType.GetIsApplicableTo(selectedEntity, false) && ringMenuItemType != RingMenuItemType.UseSystem1)
						{
							ringMenuItemType--;
						}
					}
					break;
				}
				if (ringMenuItemType == RingMenuItemType.Length)
				{
					break;
				}
				// The final check drops a choice that still doesn't apply, such as a wrapped
				// UseSystem1 or a directly numbered system, and leaves the stored selection
				// unchanged.
				if (!ringMenuItemType.GetIsApplicableTo(selectedEntity, false))
				{
					break;
				}
				// The selection is stored on the entity, and the cycle binds start from it next
				// time.
				selectedEntity.LastRingMenuItemType = ringMenuItemType;
				break;
			}
			case KeyBind.Debug_RegenerateGameAndMission:
				// Restarts with the current map, difficulty, commander, the first four pods'
				// chassis, conducts and save options. This only happens in single-player, not as a
				// multiplayer client, with at least four pods and commander data.
				if (Game.Instance.ProcessMode != global::ProcessMode.MultiplayerClient && !World.Instance.IsMultiplayer && World.Instance.AllExoPods.Count >= 4 && World.Instance.CommanderData != null)
				{
					MainMenu.Instance.StartGameButton_HandleClick(World.Instance.CityMapType, World.Instance.Difficulty.Difficulty, World.Instance.CommanderData.Type, World.Instance.AllExoPods[0].ChassisTypeData.Type, World.Instance.AllExoPods[1].ChassisTypeData.Type, World.Instance.AllExoPods[2].ChassisTypeData.Type, World.Instance.AllExoPods[3].ChassisTypeData.Type, World.Instance.EnabledConducts, World.Instance.IsMultiplayer, World.Instance.IsIronman, World.Instance.AutosaveName);
				}
				break;
			case KeyBind.DebugClearGraphicalEffects:
				// Only the non-simulation visual collections on the game instance are cleared.
				Game.Instance.NonSimDebris.Clear();
				Game.Instance.NonSimEffectsBackground.Clear();
				Game.Instance.NonSimEffectsPreCentral.Clear();
				Game.Instance.NonSimEffectsPreForeground.Clear();
				Game.Instance.NonSimFloatingTexts.Clear();
				Game.Instance.NonSimPointsLoggedRecently.Clear();
				break;
			case KeyBind.ExportCurrentMissionBotDistribution:
				this.ExportCurrentMissionBotDistribution();
				break;
			case KeyBind.DebugReloadParticlePatterns:
				ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("ReloadingParticles"), ColorMath.Gold);
				ParticlePatternData.ReadAllExternalConfigurationDataFromDisk();
				break;
			case KeyBind.OpenDebugMenu:
				if (Game.Instance.IsDeveloperMode)
				{
					// Each press toggles the developer window open or closed.
					if (DeveloperHijinksWindow.Instance.ShouldBeDrawnNextGUIFrame)
					{
						DeveloperHijinksWindow.Instance.Close();
					}
					else
					{
						DeveloperHijinksWindow.Instance.Show();
					}
				}
				break;
			case KeyBind.Ingame_ConfirmOrAction2_UKB1:
			{
				// A text interjection consumes the press and clears any pending confirm for this
				// bind.
				if (this.CheckForAdvancingTextInterjection(true))
				{
					Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)Bind] = InputSource.None;
					break;
				}
				if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
				{
					ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction2_UKB1);
					break;
				}
				bool handledByWindow = false;
				// Otherwise the press is offered to each window drawn next frame, in AllWindows
				// order. The first window that reports handling it ends the search.
				for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
				{
					AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
					if (window.ShouldBeDrawnNextGUIFrame)
					{
						if (window.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction2_UKB1))
						{
							handledByWindow = true;
							break;
						}
					}
				}
				if (handledByWindow)
				{
					break;
				}
				// An unhandled confirm press is stored with its source for the direct-control
				// pass, which clears it. At game start nothing is stored.
				if (Game.Instance.RunStatus != global::RunStatus.GameStart)
				{
					Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)KeyBind.Ingame_ConfirmOrAction2_UKB1] = Source;
				}
				break;
			}
			case KeyBind.OpenMenuSlashCancel:
			{
				if (this.CheckForEndingTextInterjection())
				{
					return;
				}
				AbstractZenmevelWindow windowThatIsTakingKeyboardInput = ZenmevelGUIManager.Instance.GetWindowThatIsTakingKeyboardInput();
				// A window taking keyboard input may consume cancel; if it declines, the escape
				// menu still opens below. Without such a window, open windows are offered the bind
				// in AllWindows order.
				if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
				{
					if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(Bind))
					{
						break;
					}
				}
				else
				{
					bool handledByWindow = false;
					for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
					{
						AbstractZenmevelWindow window = ZenmevelGUIManager.Instance.AllWindows[i];
						if (window.ShouldBeDrawnNextGUIFrame)
						{
							// Open windows are offered the bind itself, so Escape closes a window
							// that handles it before the escape menu opens.
							if (window.HandleKeyboardNavigation(Bind))
							{
								handledByWindow = true;
								break;
							}
						}
					}
					if (handledByWindow)
					{
						break;
					}
				}
				// A cancel that no window consumed opens the escape menu, except at game start.
				if (Game.Instance.RunStatus != global::RunStatus.GameStart)
				{
					EscapeMenu.Instance.Show();
				}
				break;
			}
			}
		}
		catch (System.Exception ex)
		{
			// The log line holds the bind, the source and the full exception text, and is written
			// at Displayed verbosity.
			ZenmevelDebugging.ZenmevelDebugLogSingleLine(string.Concat(new object[]
			{
				"Bind:",
				Bind,
				" Source:",
				Source,
				" \n",
				ex.ToString()
			}), Verbosity.Displayed);
		}
	}
	/// <summary>
	/// Writes a tab-separated report to LogicLog_CurrentMissionBotDistribution.txt. The report
	/// compares how many of each enemy type are present in the current mission with a share derived
	/// from the types' ratings. Nothing is written outside a mission, or when the mission's city
	/// map node can't be found.
	/// </summary>
	private void ExportCurrentMissionBotDistribution()
	{
		if (!World.Instance.GetIsInMission())
		{
			return;
		}
		CityMapNode cityMapNode = World.Instance.FindCityMapNodeByID(World.Instance.MissionFromCityMapNodeID);
		if (cityMapNode == null)
		{
			return;
		}
		ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
		// The header holds the game version, a timestamp, the mission node type and the days left.
		buffer.Add("= Called ExportCurrentMissionBotDistribution:").Add(Environment.NewLine).Add("GameVersion:").Add(Configuration.GetCurrentGameVersion().ToString()).Add(Environment.NewLine).Add("Timestamp:").Add(System.DateTime.Now.ToString()).Add(Environment.NewLine).Add("Mission Node Type:").Add(cityMapNode.TypeData.Type.ToString()).Add(Environment.NewLine).Add("Days Left:").Add(World.Instance.DaysLeft);
		System.Collections.Generic.List<GameEntityTypeData> list = new System.Collections.Generic.List<GameEntityTypeData>();
		ZenmevelSparseLookup<GameEntityCategory, int> maxRatingByCategory = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityCategory, int> ratingTotalByCategory = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityCategory, int> countByCategory = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityType, int> countByType = ZenmevelSparseLookup<GameEntityType, int>.Create();
		// Only normal, special-seeding and boss enemy types with a positive PITARating are
		// counted, and only when at least one entity of that type exists. Each type scans all game
		// entities, so the cost grows with types times entities.
		for (GameEntityType type = GameEntityType.PlayerChassis_Science1; type < GameEntityType.Length; type++)
		{
			GameEntityTypeData typeData = GameEntityTypeData.Lookup[(int)type];
			if (typeData.Category == GameEntityCategory.NormalEnemy || typeData.Category == GameEntityCategory.SpecialSeedingEnemy || typeData.Category == GameEntityCategory.BossEnemy)
			{
				if (typeData.PITARating > 0)
				{
					int countPresent = 0;
					for (int j = 0; j < World.Instance.AllGameEntities.Count; j++)
					{
						GameEntity entity = World.Instance.AllGameEntities[j];
						if (entity.TypeData.Type == typeData.Type)
						{
							countPresent++;
						}
					}
					if (countPresent <= 0)
					{
						continue;
					}
					countByType[typeData.Type] = countByType[typeData.Type] + countPresent;
					countByCategory[typeData.Category] = countByCategory[typeData.Category] + countPresent;
					// For each category the loop keeps the entity count, the sum of ratings of
					// present types and the highest rating; the weights below use the highest
					// rating.
					ratingTotalByCategory[typeData.Category] = ratingTotalByCategory[typeData.Category] + typeData.PITARating;
					if (typeData.PITARating > maxRatingByCategory[typeData.Category])
					{
						maxRatingByCategory[typeData.Category] = typeData.PITARating;
					}
					list.Add(typeData);
				}
			}
		}
		ZenmevelSparseLookup<GameEntityType, float> weightByType = ZenmevelSparseLookup<GameEntityType, float>.Create();
		ZenmevelSparseLookup<GameEntityCategory, float> weightTotalByCategory = ZenmevelSparseLookup<GameEntityCategory, float>.Create();
		for (int i = 0; i < list.Count; i++)
		{
			GameEntityTypeData typeData = list[i];
			// A type's weight is its category's highest rating divided by its own, so lower-rated
			// types weigh more. Example: ratings 10 and 5 in one category give weights 1 and 2, a
			// total of 3, and expected shares 0.333 and 0.667. Listed ratings are all positive, so
			// the divisor is never zero.
			float weight = (float)maxRatingByCategory[typeData.Category] / (float)typeData.PITARating;
			weightByType[typeData.Type] = weight;
			weightTotalByCategory[typeData.Category] = weightTotalByCategory[typeData.Category] + weight;
		}
		list.Sort(Helper_SortExportBotDistributionCountByPITARatingDesc);
		buffer.Add(Environment.NewLine).Add("Normal Bot Count:").Add(countByCategory[GameEntityCategory.NormalEnemy]);
		buffer.Add(Environment.NewLine).Add("Special-Seeding Bot Count:").Add(countByCategory[GameEntityCategory.SpecialSeedingEnemy]);
		buffer.Add(Environment.NewLine).Add("Boss Bot Count:").Add(countByCategory[GameEntityCategory.BossEnemy]);
		buffer.Add(Environment.NewLine);
		buffer.Add("BotType");
		buffer.Add("\t").Add("Category");
		buffer.Add("\t").Add("CountPresent");
		buffer.Add("\t").Add("PITAR");
		buffer.Add("\t").Add("ExpectedPercentageOfCategory");
		buffer.Add("\t").Add("ActualPercentageOfCategory");
		for (int i = 0; i < list.Count; i++)
		{
			GameEntityTypeData typeData = list[i];
			int categoryCount = countByCategory[typeData.Category];
			if (categoryCount > 0)
			{
				// The actual share is the type's count divided by its category's count. Both
				// shares print with at most three decimals.
				float actualShare = (float)countByType[typeData.Type] / (float)categoryCount;
				int categoryRatingTotal = ratingTotalByCategory[typeData.Category];
				if (categoryRatingTotal > 0)
				{
					float expectedShare = weightByType[typeData.Type] / weightTotalByCategory[typeData.Category];
					buffer.Add(Environment.NewLine);
					buffer.Add(typeData.Type.ToString());
					buffer.Add("\t").Add(typeData.Category.ToString());
					buffer.Add("\t").Add(countByType[typeData.Type]);
					buffer.Add("\t").Add(typeData.PITARating);
					buffer.Add("\t").Add(expectedShare.ToString("0.###"));
					buffer.Add("\t").Add(actualShare.ToString("0.###"));
				}
			}
		}
		buffer.Add(Environment.NewLine).Add(Environment.NewLine);
		// The assembled report goes to the info file in one write.
		Configuration.WriteToInfoFile("LogicLog_CurrentMissionBotDistribution.txt", buffer.ToString(), false, 2097152);
	}
	/// <summary>
	/// Queues a switch to the given pod's exo for the local player. It does nothing if player
	/// actions are disallowed or the pod already has an entity in the mission.
	/// </summary>
	public static void Helper_DoSwitchToExo(ExoPod exoPod)
	{
		if (Game.Instance.LocalPlayerAccount.ShouldDisallowPlayerActions)
		{
			return;
		}
		GameEntity entityInMissionByExoPodID = World.Instance.GetEntityInMissionByExoPodID(exoPod.PrimaryKeyID);
		if (entityInMissionByExoPodID != null)
		{
			return;
		}
		int sourceEntityID = World.Instance.LocalSelectedEntityID;
		// With no local selection, the source is the first pod without an off-map incarnation that
		// has an entity in the mission. If none is found, the source stays -1.
		if (sourceEntityID == -1)
		{
			for (int i = 0; i < World.Instance.AllExoPods.Count; i++)
			{
				ExoPod pod = World.Instance.AllExoPods[i];
				if (pod.CurrentMissionIncarnationNotOnTheMap == null)
				{
					GameEntity podEntity = World.Instance.GetEntityInMissionByExoPodID(pod.PrimaryKeyID);
					if (podEntity != null)
					{
						sourceEntityID = podEntity.PrimaryKeyID;
						break;
					}
				}
			}
		}
		// The ability carries the source entity ID in IntMagnitude and the target pod's key in
		// TargetPoint.X. The game's ability queue performs the switch later.
		QueuedAbilityUse queuedAbilityUse = QueuedAbilityUse.Create(AbilityType.StartSwitchToExo);
		queuedAbilityUse.IntMagnitude = sourceEntityID;
		queuedAbilityUse.TargetPoint.X = exoPod.PrimaryKeyID;
		Game.Instance.QueueAbilityUse(queuedAbilityUse);
	}
	private bool CheckForEndingTextInterjection()
	{
		if (Game.Instance.RunStatus == global::RunStatus.GameStart)
		{
			return false;
		}
		if (Game.Instance.LocalPlayerAccount == null)
		{
			return false;
		}
		return false;
	}
	private bool CheckForAdvancingTextInterjection(bool CanActuallyAdvance)
	{
		if (Game.Instance.RunStatus == global::RunStatus.GameStart)
		{
			return false;
		}
		return false;
	}
	/// <summary>
	/// Records a key-down, including held keys, into ActiveKeyBinds and runs the actions that
	/// repeat while a key is held. Disabled input or a running cutscene drops the call before
	/// anything is recorded.
	/// </summary>
	public void LogKeyDown(KeyBind Bind, InputSource Source, float PositiveMagnitude)
	{
		if (this.ShouldDisableInput)
		{
			return;
		}
		if (Cutscene.CurrentScene != null)
		{
			return;
		}
		// Keyboard and gamepad sources set the control mode; any other source leaves it unchanged.
		if (Source == InputSource.Keyboard)
		{
			Game.Instance.GameSettings.CurrentControlMode = ControlMode.KeyboardAction;
		}
		else
		{
			if (Source == InputSource.Gamepad)
			{
				Game.Instance.GameSettings.CurrentControlMode = ControlMode.GamepadAction;
			}
		}
		switch (Bind)
		{
		// Unlike the first-press handler, this recenters without checking game start or mission
		// state.
		case KeyBind.CenterOnExo:
			World.Instance.CenterOnCurrentSelectedUnit(false, true);
			break;
		case KeyBind.Ingame_MoveExoLeft:
		case KeyBind.Ingame_MoveExoRight:
		case KeyBind.Ingame_MoveExoDown:
		case KeyBind.Ingame_MoveExoUp:
			if (Game.Instance.RunStatus == global::RunStatus.GameStart)
			{
				break;
			}
			if (!World.Instance.GetIsInMission())
			{
				break;
			}
			if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame())
			{
				break;
			}
			if (Game.Instance.LocalPlayerAccount.ShouldDisallowPlayerActions)
			{
				break;
			}
			if (this.RunStatus == global::RunStatus.GameStart)
			{
				break;
			}
			if (!World.Instance.GetIsInMission())
			{
				break;
			}
			{
				GameEntity localExoEntity = World.Instance.GetLocalExoEntity();
				if (localExoEntity == null)
				{
					break;
				}
				// The move starts from the exo's current tile. When a single-step move of this exo
				// is at least 90% played back, it starts from that move's target tile instead, so
				// a held key continues from where the exo is about to land.
				WorldMapTile fromTile = localExoEntity.GetMutable(false).CurrentMapTile;
				if (World.Instance.PlaybackActionReplay != null && World.Instance.PlaybackActionReplay.Type == ActionReplayType.MoveSingle && World.Instance.PlaybackActionReplay.ActingEntity == localExoEntity && World.Instance.PlaybackActionReplay.TimeProgressNonSim >= 0.9f)
				{
					fromTile = World.Instance.PlaybackActionReplay.TargetTileEffective;
				}
				if (fromTile == null)
				{
					break;
				}
				// Length stays as the sentinel when the bind matched no direction, and then no
				// order is given.
				FourDirection direction = FourDirection.Length;
				switch (Bind)
				{
				case KeyBind.Ingame_MoveExoUp:
					direction = FourDirection.North;
					break;
				case KeyBind.Ingame_MoveExoDown:
					direction = FourDirection.South;
					break;
				case KeyBind.Ingame_MoveExoLeft:
					direction = FourDirection.West;
					break;
				case KeyBind.Ingame_MoveExoRight:
					direction = FourDirection.East;
					break;
				}
				if (direction == FourDirection.Length)
				{
					break;
				}
				Helper_GiveMovementOrder(direction);
				break;
			}
		}
		// Every key-down that reaches this point is stored with its source, including after the
		// breaks above. ProcessChangesFromDirectControls reads and clears the pan entries.
		this.ActiveKeyBinds[(int)Bind] = Source;
	}
	/// <summary>
	/// Applies held direct controls once per call. It does nothing at game start, without a local
	/// account, or while the settings, bindings, binding-editing, escape or chat windows are drawn.
	/// </summary>
	public void ProcessChangesFromDirectControls()
	{
		if (Game.Instance.RunStatus == global::RunStatus.GameStart || this.LocalPlayerAccount == null)
		{
			return;
		}
		if (SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame || InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame || EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame || EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame || ChatPopup.Instance.ShouldBeDrawnNextGUIFrame)
		{
			return;
		}
		if (!Game.Instance.IsBlockingWindowShowing)
		{
			// Pan speed shrinks as zoom grows, rounds up, has a floor of 1, and is doubled by
			// Shift. Example: a BasePanSpeed of 10 and a Zoom of 4 give 2.5, rounded up to 3, or 6
			// with Shift, which is then scaled by GameDeltaTime.
			int panSpeed = UnityEngine.Mathf.CeilToInt(this.GameSettings.BasePanSpeed / this.Zoom);
			if (panSpeed < 1)
			{
				panSpeed = 1;
			}
			if (this.ActiveKeyBinds[(int)KeyBind.Shift] != InputSource.None)
			{
				panSpeed *= 2;
			}
			// Up wins over down and right over left when both are held. Up lowers the Y center.
			if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportUp_UKB1] != InputSource.None)
			{
				this.viewportCenterYActual -= panSpeed * Game.Instance.GameDeltaTime;
			}
			else
			{
				if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportDown_UKB1] != InputSource.None)
				{
					this.viewportCenterYActual += panSpeed * Game.Instance.GameDeltaTime;
				}
			}
			if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportRight_UKB1] != InputSource.None)
			{
				this.viewportCenterXActual += panSpeed * Game.Instance.GameDeltaTime;
			}
			else
			{
				if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportLeft_UKB1] != InputSource.None)
				{
					this.viewportCenterXActual -= panSpeed * Game.Instance.GameDeltaTime;
				}
			}
			// The pan entries are cleared after use, so panning continues only while LogKeyDown
			// keeps logging the keys each frame. While a blocking window shows, the entries are
			// neither applied nor cleared.
			Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportUp_UKB1] = InputSource.None;
			Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportDown_UKB1] = InputSource.None;
			Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportRight_UKB1] = InputSource.None;
			Game.Instance.ActiveKeyBinds[(int)KeyBind.Ingame_MoveViewportLeft_UKB1] = InputSource.None;
		}
		// A confirm press parked by OnKeyDownFirst lasts only until this pass clears it.
		if (Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)KeyBind.Ingame_ConfirmOrAction2_UKB1] != InputSource.None)
		{
			Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)KeyBind.Ingame_ConfirmOrAction2_UKB1] = InputSource.None;
		}
	}
	/// <summary>
	/// Routes the mouse wheel while the game is running or paused. It goes to the exo customization
	/// window when that window is drawn, and otherwise to a zoom when GetHasOpenWindow reports no
	/// open window.
	/// </summary>
	public void MouseWheel(float MouseWheelDelta)
	{
		if (this.RunStatus != global::RunStatus.Running && this.RunStatus != global::RunStatus.Paused)
		{
			return;
		}
		if (ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
		{
			ExoCustomizationWindow.Instance.HandleMouseWheel(MouseWheelDelta);
		}
		else
		{
			if (!ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true))
			{
				// The second argument is true for a negative wheel delta. The third is the inverse
				// of the MouseZoomInCenterOnCursor setting, and the last is the configured wheel
				// zoom speed.
				this.DoZoom(1, MouseWheelDelta < 0f, !this.GameSettings.MouseZoomInCenterOnCursor, this.GameSettings.WheelZoomSpeed);
			}
		}
	}
}
