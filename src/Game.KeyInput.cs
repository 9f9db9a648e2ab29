using System;

public partial class Game
{
	public void OnKeyDownFirst(KeyBind Bind, InputSource Source)
	{
		try
		{
			bool flag = false;
			bool flag2 = false;
			// This guard comes before the binding lookup below, because that lookup dereferences
			// GameSettings.
			if (this.ShouldDisableInput || Game.Instance == null || Game.Instance.GameSettings == null)
			{
				return;
			}
			// While a cutscene plays, every bind is swallowed except cancel, which ends the scene.
			if (Cutscene.CurrentScene != null)
			{
				KeyBind keyBind = Bind;
				if (keyBind != KeyBind.OpenMenuSlashCancel)
				{
					return;
				}
				Cutscene.CurrentScene.End();
				return;
			}
			// Utility and menu-navigation binds work in any state. Every other bind also needs
			// full input checks allowed, no menu showing, and a running or paused game.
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
			// Tap timing is updated before the per-bind switch. Binds that return early above
			// never reach this code and so never enter the tap history.
			if (this.lastButtonDownFirstBind != Bind)
			{
				this.lastButtonDownFirstBind = Bind;
				this.lastButtonDownFirstTime = System.DateTime.Now;
			}
			else
			{
				System.DateTime dateTime = this.lastButtonDownFirstTime;
				this.lastButtonDownFirstBind = Bind;
				this.lastButtonDownFirstTime = System.DateTime.Now;
				// A repeat press of the same bind counts as a double tap only if it comes within
				// DoubleTapMilliseconds of the previous press of that bind. A press of any other
				// bind in between resets the chain.
				flag = ((System.DateTime.Now - dateTime).TotalMilliseconds <= (double)Game.Instance.GameSettings.DoubleTapMilliseconds);
				if (this.nextToLastButtonDownFirstBind != Bind)
				{
					this.nextToLastButtonDownFirstBind = Bind;
					this.nextToLastButtonDownFirstTime = dateTime;
				}
				else
				{
					// The history shifts down one slot before the triple test. This means four
					// fast presses in a row read as a triple, then another triple.
					System.DateTime dateTime2 = this.nextToLastButtonDownFirstTime;
					this.nextToLastButtonDownFirstBind = Bind;
					this.nextToLastButtonDownFirstTime = dateTime;
					// A triple needs both gaps inside the window. For example, with a 300 ms
					// window, presses at 0, 200 and 450 ms give a triple, while 0, 400 and 600 ms
					// give only a double.
					flag2 = (flag && (dateTime - dateTime2).TotalMilliseconds <= (double)Game.Instance.GameSettings.DoubleTapMilliseconds);
					// Triple and double are kept exclusive, so a handler never sees both flags set
					// for one press.
					if (flag2)
					{
						flag = false;
					}
				}
			}
			switch (Bind)
			{
			case KeyBind.DebugNetwork:
				this.DebugOutputOn = false;
				this.NetworkOutputOn = !this.NetworkOutputOn;
				break;
			case KeyBind.Debug:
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
				if (Game.Instance.IsDeveloperMode)
				{
					// A negative step count means the per-frame debugger is off. Zero means it is
					// active and holding. Positive values are frames still allowed to advance.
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
					// Pressing next-frame while the debugger is off turns it on with one step
					// already queued, so it does not only pause.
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
				// A collection is forced only when the managed heap is above this threshold. The
				// check passes false, so reading the size itself never triggers a collection.
				if (System.GC.GetTotalMemory(false) > 576716800L)
				{
					System.GC.Collect();
				}
				// The folder is created on demand, so the first screenshot works on a clean
				// install.
				string text = Configuration.GetLocalApplicationDataFolder() + "Screenshots/";
				if (!System.IO.Directory.Exists(text))
				{
					System.IO.Directory.CreateDirectory(text);
				}
				string text2 = text + "Screenshot_" + Configuration.GetFormattedDateTimeStamp(System.DateTime.Now) + ".png";
				try
				{
					// The capture is written asynchronously by the engine. A failure that happens
					// later on disk is not caught here.
					UnityEngine.Application.CaptureScreenshot(text2);
				}
				catch (System.Exception ex)
				{
					ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("CouldNotTakeScreenshot"), ColorMath.LightRed);
					ZenmevelDebugging.ZenmevelDebugLog(ex);
				}
				break;
			}
			case KeyBind.MarkAllLocalMessagesAsNew:
			{
				ZenmevelGUIManager guiManager = ZenmevelGUIManager.Instance;
				MessageLogScale messageLogScale = guiManager.CurrentMessageLogScale;
				// This cycles the message log scale up one step and wraps back to Off after
				// Everything. It relies on the enum values between Off and Everything being
				// contiguous.
				guiManager.CurrentMessageLogScale = messageLogScale + 1;
				if (ZenmevelGUIManager.Instance.CurrentMessageLogScale > MessageLogScale.Full)
				{
					ZenmevelGUIManager.Instance.CurrentMessageLogScale = MessageLogScale.Off;
				}
				break;
			}
			case KeyBind.DebugReloadLanguageFiles:
				ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("ReloadingLangaugeFiles"), ColorMath.Gold);
				// This always reloads the English files, whatever the current language is.
				Language.Initialize("en");
				break;
			case KeyBind.OpenChatPopup_UKB3:
				// The chat popup opens only when it is not already shown and no other textbox
				// holds focus. This keeps the hotkey from stealing typed characters.
				if (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame && (ZenmevelGUIManager.Instance.ActiveTextbox == null || ZenmevelGUIManager.Instance.ActiveTextbox == ChatPopup.Instance.txtInput))
				{
					ChatPopup.Instance.Show();
				}
				break;
			case KeyBind.Ingame_MoveViewportLeft_UKB1:
			case KeyBind.Ingame_MoveViewportRight_UKB1:
			case KeyBind.Ingame_MoveViewportDown_UKB1:
			case KeyBind.Ingame_MoveViewportUp_UKB1:
				// A focused window consumes the arrow binds as menu navigation. Only without one
				// do they turn the selected unit.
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
					GameEntity gameEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (gameEntity == null)
					{
						break;
					}
					switch (Bind)
					{
					// Facing is in degrees clockwise from up: up is 0, right is 90, down is 180
					// and left is 270.
					case KeyBind.Ingame_MoveViewportUp_UKB1:
						gameEntity.FacingDegreesOfLastOfficialAction = 0f;
						break;
					case KeyBind.Ingame_MoveViewportDown_UKB1:
						gameEntity.FacingDegreesOfLastOfficialAction = 180f;
						break;
					case KeyBind.Ingame_MoveViewportLeft_UKB1:
						gameEntity.FacingDegreesOfLastOfficialAction = 270f;
						break;
					case KeyBind.Ingame_MoveViewportRight_UKB1:
						gameEntity.FacingDegreesOfLastOfficialAction = 90f;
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
				// This conduct forbids manual switching, so both the direct-select keys and the
				// cycle keys are ignored under it.
				if (World.Instance.EnabledConducts.Contains(ConductType.CannotManuallySwitchExos))
				{
					break;
				}
				int num;
				switch (Bind)
				{
				case KeyBind.CycleExoForward:
				{
					GameEntity gameEntity2 = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (gameEntity2 == null || World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(gameEntity2.ExoPodID) < 0)
					{
						// With no exo selected, both cycle directions start from index 1.
						num = 1;
					}
					else
					{
						// The search starts one past the current pod and wraps across the pods. It
						// stops at the first pod whose incarnation is not on the map, or after one
						// full lap back to the start index. This way the loop always ends, even when
						// no pod qualifies.
						num = World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(gameEntity2.ExoPodID);
						int num2 = num;
						num++;
						if (num >= World.Instance.AllExoPods.Count)
						{
							num = 0;
						}
						ExoPod exoPod = World.Instance.AllExoPods[num];
						while (exoPod.CurrentMissionIncarnationNotOnTheMap == null && num != num2)
						{
							num++;
							if (num >= World.Instance.AllExoPods.Count)
							{
								num = 0;
							}
							exoPod = World.Instance.AllExoPods[num];
						}
					}
					break;
				}
				case KeyBind.CycleExoBackward:
				{
					GameEntity gameEntity3 = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
					if (gameEntity3 == null || World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(gameEntity3.ExoPodID) < 0)
					{
						num = 1;
					}
					else
					{
						num = World.Instance.GetExoPodIndexOfEntityInMissionByExoPodID(gameEntity3.ExoPodID);
						int num2 = num;
						num--;
						if (num < 0)
						{
							num = World.Instance.AllExoPods.Count - 1;
						}
						ExoPod exoPod2 = World.Instance.AllExoPods[num];
						while (exoPod2.CurrentMissionIncarnationNotOnTheMap == null && num != num2)
						{
							num--;
							if (num < 0)
							{
								num = World.Instance.AllExoPods.Count - 1;
							}
							exoPod2 = World.Instance.AllExoPods[num];
						}
					}
					break;
				}
				case KeyBind.SwitchToExo_1_UKB1:
					num = 0;
					break;
				case KeyBind.SwitchToExo_2_UKB1:
					num = 1;
					break;
				case KeyBind.SwitchToExo_3_UKB1:
					num = 2;
					break;
				case KeyBind.SwitchToExo_4_UKB1:
					num = 3;
					break;
				default:
					num = 3;
					break;
				}
				// This is the only bounds check on the chosen index. It protects the direct-select
				// keys when fewer than four pods exist.
				if (num < 0 || num >= World.Instance.AllExoPods.Count)
				{
					break;
				}
				ExoPod exoPod3 = World.Instance.AllExoPods[num];
				if (exoPod3 == null)
				{
					break;
				}
				Helper_DoSwitchToExo(exoPod3);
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
				if (World.Instance.LocalSelectedEntityID == -1)
				{
					break;
				}
				GameEntity gameEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
				if (gameEntity == null)
				{
					break;
				}
				// Length acts as a "nothing chosen" sentinel, so binds that fall through the inner
				// switch change nothing.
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
					ringMenuItemType = gameEntity.LastRingMenuItemType + 1;
					// Cycling forward past the last weapon system, or onto a slot that does not
					// apply to this unit, wraps to system 1. Slots from WaitOneTurn upward are
					// never reached by cycling.
					if (ringMenuItemType >= RingMenuItemType.WaitOneTurn || !ringMenuItemType.GetIsApplicableTo(gameEntity, false))
					{
						ringMenuItemType = RingMenuItemType.UseSystem1;
					}
					break;
				case KeyBind.CycleWeaponBackward:
					ringMenuItemType = gameEntity.LastRingMenuItemType - 1;
					if (ringMenuItemType < RingMenuItemType.UseSystem1 || !ringMenuItemType.GetIsApplicableTo(gameEntity, false))
					{
						// Cycling backward wraps to the highest applicable system. It steps down
						// from system 5 and stops at system 1 even if that also does not apply.
						// The applicability check below then rejects the choice.
						ringMenuItemType = RingMenuItemType.UseSystem5;
						while (!ringMenuItemType.GetIsApplicableTo(gameEntity, false) && ringMenuItemType != RingMenuItemType.UseSystem1)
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
				if (!ringMenuItemType.GetIsApplicableTo(gameEntity, false))
				{
					break;
				}
				// Only the remembered ring menu choice changes here. Using the weapon is a
				// separate action.
				gameEntity.LastRingMenuItemType = ringMenuItemType;
				break;
			}
			case KeyBind.Debug_RegenerateGameAndMission:
				// Regeneration is limited to local single-player games. It needs four pods and
				// commander data, because it reuses them to rebuild the same setup.
				if (Game.Instance.ProcessMode != global::ProcessMode.MultiplayerClient && !World.Instance.IsMultiplayer && World.Instance.AllExoPods.Count >= 4 && World.Instance.CommanderData != null)
				{
					MainMenu.Instance.StartGameButton_HandleClick(World.Instance.CityMapType, World.Instance.Difficulty.Difficulty, World.Instance.CommanderData.Type, World.Instance.AllExoPods[0].ChassisTypeData.Type, World.Instance.AllExoPods[1].ChassisTypeData.Type, World.Instance.AllExoPods[2].ChassisTypeData.Type, World.Instance.AllExoPods[3].ChassisTypeData.Type, World.Instance.EnabledConducts, World.Instance.IsMultiplayer, World.Instance.IsIronman, World.Instance.AutosaveName);
				}
				break;
			case KeyBind.DebugClearGraphicalEffects:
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
				if (this.CheckForAdvancingTextInterjection(true))
				{
					// When a text interjection advances, the pending confirm is cleared, so the
					// same press cannot also act in the game.
					Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[(int)Bind] = InputSource.None;
					break;
				}
				if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
				{
					ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction2_UKB1);
					break;
				}
				bool flag3 = false;
				for (int i = 0; i < ZenmevelGUIManager.Instance.AllWindows.Count; i++)
				{
					AbstractZenmevelWindow abstractZenmevelWindow = ZenmevelGUIManager.Instance.AllWindows[i];
					if (abstractZenmevelWindow.ShouldBeDrawnNextGUIFrame)
					{
						if (abstractZenmevelWindow.HandleKeyboardNavigation(KeyBind.Ingame_ConfirmOrAction2_UKB1))
						{
							flag3 = true;
							break;
						}
					}
				}
				if (flag3)
				{
					break;
				}
				if (Game.Instance.RunStatus != global::RunStatus.GameStart)
				{
					// If no window consumed the confirm, it is stored with its source for the
					// direct-control pass, which clears this slot.
					Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[20] = Source;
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
				if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null)
				{
					if (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput.HandleKeyboardNavigation(Bind))
					{
						break;
					}
				}
				else
				{
					bool flag4 = false;
					for (int j = 0; j < ZenmevelGUIManager.Instance.AllWindows.Count; j++)
					{
						AbstractZenmevelWindow abstractZenmevelWindow2 = ZenmevelGUIManager.Instance.AllWindows[j];
						if (abstractZenmevelWindow2.ShouldBeDrawnNextGUIFrame)
						{
							// Open windows are offered the bind itself, so Escape closes a window
							// that handles it before the escape menu opens.
							if (abstractZenmevelWindow2.HandleKeyboardNavigation(Bind))
							{
								flag4 = true;
								break;
							}
						}
					}
					if (flag4)
					{
						break;
					}
				}
				// If nothing else consumed the cancel in game, it opens the escape menu.
				if (Game.Instance.RunStatus != global::RunStatus.GameStart)
				{
					EscapeMenu.Instance.Show();
				}
				break;
			}
			}
		}
		catch (System.Exception ex2)
		{
			ZenmevelDebugging.ZenmevelDebugLogSingleLine(string.Concat(new object[]
			{
				"Bind:",
				Bind,
				" Source:",
				Source,
				" \n",
				ex2.ToString()
			}), Verbosity.Displayed);
		}
	}
	/// <summary>
	/// This writes a tab-separated report for the current mission's enemies. It compares each
	/// type's share of its category with the share predicted from its rating. It does nothing
	/// outside a mission or without a mission node.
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
		ZenmevelCharacterBuffer zenmevelCharacterBuffer = new ZenmevelCharacterBuffer();
		zenmevelCharacterBuffer.Add("= Called ExportCurrentMissionBotDistribution:").Add(Environment.NewLine).Add("GameVersion:").Add(Configuration.GetCurrentGameVersion().ToString()).Add(Environment.NewLine).Add("Timestamp:").Add(System.DateTime.Now.ToString()).Add(Environment.NewLine).Add("Mission Node Type:").Add(cityMapNode.TypeData.Type.ToString()).Add(Environment.NewLine).Add("Days Left:").Add(World.Instance.DaysLeft);
		System.Collections.Generic.List<GameEntityTypeData> list = new System.Collections.Generic.List<GameEntityTypeData>();
		ZenmevelSparseLookup<GameEntityCategory, int> zenmevelSparseLookup = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityCategory, int> zenmevelSparseLookup2 = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityCategory, int> zenmevelSparseLookup3 = ZenmevelSparseLookup<GameEntityCategory, int>.Create();
		ZenmevelSparseLookup<GameEntityType, int> zenmevelSparseLookup4 = ZenmevelSparseLookup<GameEntityType, int>.Create();
		// Only types inside this enum range are scanned. Each one is counted against every live
		// entity, so the cost is the number of types times the number of entities.
		for (GameEntityType type = GameEntityType.PlayerChassis_Science1; type < GameEntityType.Length; type++)
		{
			GameEntityTypeData gameEntityTypeData = GameEntityTypeData.Lookup[(int)type];
			if (gameEntityTypeData.Category == GameEntityCategory.NormalEnemy || gameEntityTypeData.Category == GameEntityCategory.SpecialSeedingEnemy || gameEntityTypeData.Category == GameEntityCategory.BossEnemy)
			{
				// A rating of zero or less excludes the type. This also keeps the division below
				// from dividing by zero.
				if (gameEntityTypeData.PITARating > 0)
				{
					int num = 0;
					for (int j = 0; j < World.Instance.AllGameEntities.Count; j++)
					{
						GameEntity gameEntity = World.Instance.AllGameEntities[j];
						if (gameEntity.TypeData.Type == gameEntityTypeData.Type)
						{
							num++;
						}
					}
					if (num <= 0)
					{
						continue;
					}
					zenmevelSparseLookup4[gameEntityTypeData.Type] = zenmevelSparseLookup4[gameEntityTypeData.Type] + num;
					zenmevelSparseLookup3[gameEntityTypeData.Category] = zenmevelSparseLookup3[gameEntityTypeData.Category] + num;
					zenmevelSparseLookup2[gameEntityTypeData.Category] = zenmevelSparseLookup2[gameEntityTypeData.Category] + gameEntityTypeData.PITARating;
					// This records the highest rating seen per category. It is the numerator of
					// each type's inverse weight.
					if (gameEntityTypeData.PITARating > zenmevelSparseLookup[gameEntityTypeData.Category])
					{
						zenmevelSparseLookup[gameEntityTypeData.Category] = gameEntityTypeData.PITARating;
					}
					list.Add(gameEntityTypeData);
				}
			}
		}
		ZenmevelSparseLookup<GameEntityType, float> zenmevelSparseLookup5 = ZenmevelSparseLookup<GameEntityType, float>.Create();
		ZenmevelSparseLookup<GameEntityCategory, float> zenmevelSparseLookup6 = ZenmevelSparseLookup<GameEntityCategory, float>.Create();
		for (int k = 0; k < list.Count; k++)
		{
			GameEntityTypeData gameEntityTypeData2 = list[k];
			// The weight is inversely proportional to the rating. For example, with a category
			// maximum of 10, types rated 10, 5 and 2 get weights 1, 2 and 5, so the weakest type
			// is expected most often.
			float num2 = (float)zenmevelSparseLookup[gameEntityTypeData2.Category] / (float)gameEntityTypeData2.PITARating;
			zenmevelSparseLookup5[gameEntityTypeData2.Type] = num2;
			zenmevelSparseLookup6[gameEntityTypeData2.Category] = zenmevelSparseLookup6[gameEntityTypeData2.Category] + num2;
		}
		list.Sort(Helper_SortExportBotDistributionCountByPITARatingDesc);
		zenmevelCharacterBuffer.Add(Environment.NewLine).Add("Normal Bot Count:").Add(zenmevelSparseLookup3[GameEntityCategory.NormalEnemy]);
		zenmevelCharacterBuffer.Add(Environment.NewLine).Add("Special-Seeding Bot Count:").Add(zenmevelSparseLookup3[GameEntityCategory.SpecialSeedingEnemy]);
		zenmevelCharacterBuffer.Add(Environment.NewLine).Add("Boss Bot Count:").Add(zenmevelSparseLookup3[GameEntityCategory.BossEnemy]);
		zenmevelCharacterBuffer.Add(Environment.NewLine);
		zenmevelCharacterBuffer.Add("BotType");
		zenmevelCharacterBuffer.Add("\t").Add("Category");
		zenmevelCharacterBuffer.Add("\t").Add("CountPresent");
		zenmevelCharacterBuffer.Add("\t").Add("PITAR");
		zenmevelCharacterBuffer.Add("\t").Add("ExpectedPercentageOfCategory");
		zenmevelCharacterBuffer.Add("\t").Add("ActualPercentageOfCategory");
		for (int l = 0; l < list.Count; l++)
		{
			GameEntityTypeData gameEntityTypeData3 = list[l];
			int num3 = zenmevelSparseLookup3[gameEntityTypeData3.Category];
			if (num3 > 0)
			{
				// The actual share is the present count over the category's total count. For
				// example, 3 of 12 gives 0.25.
				float num4 = (float)zenmevelSparseLookup4[gameEntityTypeData3.Type] / (float)num3;
				int num5 = zenmevelSparseLookup2[gameEntityTypeData3.Category];
				if (num5 > 0)
				{
					// The expected share is the weight divided by the category's weight total.
					// With the weights above, the total is 8, so the expected shares are 0.125,
					// 0.25 and 0.625.
					float num6 = zenmevelSparseLookup5[gameEntityTypeData3.Type] / zenmevelSparseLookup6[gameEntityTypeData3.Category];
					zenmevelCharacterBuffer.Add(Environment.NewLine);
					zenmevelCharacterBuffer.Add(gameEntityTypeData3.Type.ToString());
					zenmevelCharacterBuffer.Add("\t").Add(gameEntityTypeData3.Category.ToString());
					zenmevelCharacterBuffer.Add("\t").Add(zenmevelSparseLookup4[gameEntityTypeData3.Type]);
					zenmevelCharacterBuffer.Add("\t").Add(gameEntityTypeData3.PITARating);
					zenmevelCharacterBuffer.Add("\t").Add(num6.ToString("0.###"));
					zenmevelCharacterBuffer.Add("\t").Add(num4.ToString("0.###"));
				}
			}
		}
		zenmevelCharacterBuffer.Add(Environment.NewLine).Add(Environment.NewLine);
		// The report is written to an info file with a size cap of 2 MB.
		Configuration.WriteToInfoFile("LogicLog_CurrentMissionBotDistribution.txt", zenmevelCharacterBuffer.ToString(), false, 2097152);
	}
	/// <summary>
	/// This queues a switch to the given pod. It does nothing when player actions are disallowed,
	/// or when that pod already has an entity in the mission.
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
		int num = World.Instance.LocalSelectedEntityID;
		// With no selection, the first pod that has an entity in the mission is used as the switch
		// source.
		if (num == -1)
		{
			for (int i = 0; i < World.Instance.AllExoPods.Count; i++)
			{
				ExoPod exoPod2 = World.Instance.AllExoPods[i];
				if (exoPod2.CurrentMissionIncarnationNotOnTheMap == null)
				{
					GameEntity entityInMissionByExoPodID2 = World.Instance.GetEntityInMissionByExoPodID(exoPod2.PrimaryKeyID);
					if (entityInMissionByExoPodID2 != null)
					{
						num = entityInMissionByExoPodID2.PrimaryKeyID;
						break;
					}
				}
			}
		}
		QueuedAbilityUse queuedAbilityUse = QueuedAbilityUse.Create(AbilityType.StartSwitchToExo);
		// The source entity travels in IntMagnitude and the target pod id in TargetPoint.X.
		queuedAbilityUse.IntMagnitude = num;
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
		// The last device that pressed a bind decides the control mode. Other sources leave the
		// mode unchanged.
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
				WorldMapTile worldMapTile = localExoEntity.GetMutable(false).CurrentMapTile;
				// Near the end of the local unit's move replay, the next step is planned from the
				// move's target tile. This lets a held direction chain moves without waiting for
				// the animation to finish.
				if (World.Instance.PlaybackActionReplay != null && World.Instance.PlaybackActionReplay.Type == ActionReplayType.MoveSingle && World.Instance.PlaybackActionReplay.ActingEntity == localExoEntity && World.Instance.PlaybackActionReplay.TimeProgressNonSim >= 0.9f)
				{
					worldMapTile = World.Instance.PlaybackActionReplay.TargetTileEffective;
				}
				if (worldMapTile == null)
				{
					break;
				}
				FourDirection fourDirection = FourDirection.Length;
				switch (Bind)
				{
				case KeyBind.Ingame_MoveExoUp:
					fourDirection = FourDirection.North;
					break;
				case KeyBind.Ingame_MoveExoDown:
					fourDirection = FourDirection.South;
					break;
				case KeyBind.Ingame_MoveExoLeft:
					fourDirection = FourDirection.West;
					break;
				case KeyBind.Ingame_MoveExoRight:
					fourDirection = FourDirection.East;
					break;
				}
				if (fourDirection == FourDirection.Length)
				{
					break;
				}
				Helper_GiveMovementOrder(fourDirection);
				break;
			}
		}
		// This is recorded even when the handlers above exit early, so held-key polling still sees
		// the bind.
		this.ActiveKeyBinds[(int)Bind] = Source;
	}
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
			// Pan speed shrinks as zoom grows, but never drops below 1. For example, a base speed
			// of 10 at zoom 4 gives ceil(2.5), which is 3 per second.
			int num = UnityEngine.Mathf.CeilToInt(this.GameSettings.BasePanSpeed / this.Zoom);
			if (num < 1)
			{
				num = 1;
			}
			if (this.ActiveKeyBinds[29] != InputSource.None)
			{
				num *= 2;
			}
			// Up takes priority over down and right over left, so opposite keys held together do
			// not cancel out.
			if (Game.Instance.ActiveKeyBinds[18] != InputSource.None)
			{
				this.viewportCenterYActual -= (float)num * Game.Instance.GameDeltaTime;
			}
			else
			{
				if (Game.Instance.ActiveKeyBinds[17] != InputSource.None)
				{
					this.viewportCenterYActual += (float)num * Game.Instance.GameDeltaTime;
				}
			}
			if (Game.Instance.ActiveKeyBinds[16] != InputSource.None)
			{
				this.viewportCenterXActual += (float)num * Game.Instance.GameDeltaTime;
			}
			else
			{
				if (Game.Instance.ActiveKeyBinds[15] != InputSource.None)
				{
					this.viewportCenterXActual -= (float)num * Game.Instance.GameDeltaTime;
				}
			}
			// The pan binds are cleared each pass, so they must be set again by key-down logging
			// to keep panning.
			Game.Instance.ActiveKeyBinds[18] = InputSource.None;
			Game.Instance.ActiveKeyBinds[17] = InputSource.None;
			Game.Instance.ActiveKeyBinds[16] = InputSource.None;
			Game.Instance.ActiveKeyBinds[15] = InputSource.None;
		}
		if (Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[20] != InputSource.None)
		{
			Game.Instance.DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[20] = InputSource.None;
		}
	}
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
			// The wheel zooms only when no window is open. The customization window takes the
			// wheel first whenever it is shown.
			if (!ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true))
			{
				this.DoZoom(1, MouseWheelDelta < 0f, !this.GameSettings.MouseZoomInCenterOnCursor, this.GameSettings.WheelZoomSpeed);
			}
		}
	}
}
