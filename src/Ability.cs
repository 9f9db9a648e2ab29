using System;
using System.Collections.Generic;

public static class Ability
{
	private static bool HasFadedOut(QueuedAbilityUse QueuedAbilityUse, PlayerAccount Account, bool ForceUseMainMenuBackground, bool MakeEntityInvincible, AbilityUseResult Result)
	{
		if (Account != Game.Instance.LocalPlayerAccount)
		{
			return true;
		}
		if (Game.Instance.IsCrossChunkEffectExit)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true;
			return false;
		}
		if (!QueuedAbilityUse.hasTriggeredFadeOut)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true;
			if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
			{
				Game.Instance.QueuedCrossChunkEffects.Clear();
			}
			Game.Instance.AddQueuedCrossChunkEffect(new CrossChunkEffect(true));
			return false;
		}
		return true;
	}

	public static AbilityUseResultType TryExecute(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = AbilityUseResultType.Unknown;
		}
		else if (Result.ResultType == AbilityUseResultType.Unknown)
		{
			throw new Exception("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": IsActuallySimulatingThisAsChunkOwner is false but Result.ResultType has not been populated!");
		}
		AbilityUseResultType result = TryExecuteInner(QueuedAbilityUse, Result);
		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = result;
		}
		else if (Result.ResultType != result)
		{
			bool flag = QueuedAbilityUse.AbilityTypeData.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Contains(result);
			if (!flag)
			{
				if (Game.Instance.IsDeveloperMode)
				{
					ZenmevelDebugging.ProcessAssertionFailure("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": client's result type '" + result + "' does not match owner's result type '" + Result.ResultType + "'");
				}
				return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
			}
		}
		return Result.ResultType;
	}

	private static AbilityUseResultType TryExecuteInner(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		AbilityTypeData effectiveTypeData = GetEffectiveTypeData(QueuedAbilityUse.AbilityTypeData.Type);
		PlayerAccount playerAccountByPrimaryID = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.SendingPlayerAccountID);
		try
		{
			switch (effectiveTypeData.Type)
			{
			case AbilityType.StartMissionAtCityMapNode:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (World.Instance.GetIsInMission())
				{
					return AbilityUseResultType.MissionInProgress;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.MissionInProgress)
				{
					return AbilityUseResultType.MissionInProgress;
				}
				if (World.Instance.DetectedCampaignEnd != GameEndType.None)
				{
					return AbilityUseResultType.CampaignOver;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CampaignOver)
				{
					return AbilityUseResultType.CampaignOver;
				}
				if (!World.Instance.GetAreAllExosPowerBalanced(null))
				{
					return AbilityUseResultType.ExoNotPowerBalanced;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoNotPowerBalanced)
				{
					return AbilityUseResultType.ExoNotPowerBalanced;
				}
				World.Instance.ClearAllMissionLevelData();
				MissionResultWindow.Instance.ForceClose();
				if (Result.IsBeingGeneratedByThisProcess)
				{
					int magnitude = QueuedAbilityUse.Magnitude;
					CityMapNode cityMapNode = World.Instance.FindCityMapNodeByID(magnitude);
					if (cityMapNode == null)
					{
						return AbilityUseResultType.CityMapNodeNotFound;
					}
					MissionMapType missionMapType = cityMapNode.TypeData.MissionMapType;
					if (missionMapType == MissionMapType.None)
					{
						return AbilityUseResultType.CityMapNodeHasNoMission;
					}
					if (cityMapNode.State != CityMapNodeState.NotAttempted)
					{
						return AbilityUseResultType.CityMapNodeCompleted;
					}
					if (cityMapNode.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange())
					{
						return AbilityUseResultType.CiityMapNodeInFog;
					}
					Helper_ClearAllModuleNewFlags();
					if (!World.Instance.GenerateNewMission(cityMapNode.PrimaryKeyID, Configuration.PermanentRandom.Next()))
					{
						throw new Exception("Panic! Could Not Create Mission!");
					}
					ZenmevelSerializationBuffer zenmevelSerializationBuffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
					try
					{
						World.Instance.SerializeMissionDataTo(zenmevelSerializationBuffer, true);
						Result.PreSerializedData = zenmevelSerializationBuffer.ToString();
					}
					finally
					{
						ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
					}
				}
				else
				{
					if (Result.ResultType == AbilityUseResultType.CityMapNodeNotFound)
					{
						return AbilityUseResultType.CityMapNodeNotFound;
					}
					if (Result.ResultType == AbilityUseResultType.CityMapNodeHasNoMission)
					{
						return AbilityUseResultType.CityMapNodeHasNoMission;
					}
					if (Result.ResultType == AbilityUseResultType.CityMapNodeCompleted)
					{
						return AbilityUseResultType.CityMapNodeCompleted;
					}
					if (Result.ResultType == AbilityUseResultType.CiityMapNodeInFog)
					{
						return AbilityUseResultType.CiityMapNodeInFog;
					}
					Helper_ClearAllModuleNewFlags();
				}
				World.Instance.ClearAllMissionLevelData();
				ZenmevelDeserializationBuffer zenmevelDeserializationBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
				try
				{
					zenmevelDeserializationBuffer.ClearAndSwitchTo(Result.PreSerializedData);
					World.Instance.DeserializeMissionDataFrom(zenmevelDeserializationBuffer, Configuration.GetCurrentWorldVersion(), true);
				}
				finally
				{
					ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
				}
				World.Instance.PerformPostMissionCreationOrDeserializationLogic();
				World.Instance.CenterViewportOnCurrentExo();
				break;
			}
			case AbilityType.KeySingleTileMovementOrderFromPlayer:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (gameEntity.GetMutable().CurrentMapTile == null)
				{
					gameEntity.GetMutable(false).CopyTo(gameEntity.GetMutable());
				}
				AIMutableGameEntityData mutable = gameEntity.GetMutable();
				if (mutable.CurrentMapTile == null)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityHasNoTile)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				WorldMapTile worldMapTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (worldMapTile == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!worldMapTile.GetCanBeEnteredBy(gameEntity, false, true, true))
				{
					return AbilityUseResultType.EntityCannotEnterTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityCannotEnterTile)
				{
					return AbilityUseResultType.EntityCannotEnterTile;
				}
				if (!worldMapTile.GetCanEntityMoveHereInOneTurn(gameEntity, false))
				{
					return AbilityUseResultType.EntityCannotPathThere;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityCannotPathThere)
				{
					return AbilityUseResultType.EntityCannotPathThere;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay = ActionReplay.Create_MoveSingle(gameEntity, worldMapTile, QueuedAbilityUse.MessageID);
					if (!actionReplay.IsValidToExecute())
					{
						return AbilityUseResultType.ActionIsNotValidToExecute;
					}
					actionReplay.IsFromDirectOrder = true;
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
				}
				else
				{
					if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					if (Result.ResultType == AbilityUseResultType.ActionIsNotValidToExecute)
					{
						return AbilityUseResultType.ActionIsNotValidToExecute;
					}
				}
				break;
			}
			case AbilityType.WaitOrderFromPlayer:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity3 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity3 == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					if (gameEntity3 != null)
					{
						ActionReplay actionReplay2 = ActionReplay.Create_Wait(gameEntity3, QueuedAbilityUse.MessageID);
						actionReplay2.IsFromDirectOrder = true;
						playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay2);
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			case AbilityType.DirectHackOrderFromPlayer:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity2 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity2 == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				AIMutableGameEntityData mutable2 = gameEntity2.GetMutable(false);
				if (mutable2.CurrentMapTile == null)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityHasNoTile)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				WorldMapTile worldMapTile2 = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (worldMapTile2 == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				AIMutableMapTileData mutable3 = worldMapTile2.GetMutable(false);
				if (!worldMapTile2.GetIsDoor(false) && !mutable3.TypeData.IsHackableComputer)
				{
					return AbilityUseResultType.WorldMapTileIsNotDoor;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileIsNotDoor)
				{
					return AbilityUseResultType.WorldMapTileIsNotDoor;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay3 = ActionReplay.Create_Hack(gameEntity2, worldMapTile2, QueuedAbilityUse.MessageID);
					actionReplay3.IsFromDirectOrder = true;
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay3);
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			case AbilityType.DirectAttackOrderFromPlayer_GroundShot:
			case AbilityType.DirectAttackOrderFromPlayer_DirectShot:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity5 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity5 == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				AIMutableGameEntityData mutable4 = gameEntity5.GetMutable(false);
				WorldMapTile worldMapTile3 = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (worldMapTile3 == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				EntitySystem entitySystem = gameEntity5.FindSystemByPrimaryKeyID(QueuedAbilityUse.OriginPoint.X);
				if (entitySystem == null)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				AIMutableSystemData mutable5 = entitySystem.GetMutable(false);
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					while (mutable5.GetEffectiveAttackPower() > 0 && mutable5.GetEffectiveAttackRange() > 0 && mutable5.CalculateCurrentAmmo() > 0 && mutable5.IsDisabled == 0 && World.Instance.GetCanEntityShootAtTileNow(gameEntity5, entitySystem, worldMapTile3, false, effectiveTypeData.Type == AbilityType.DirectAttackOrderFromPlayer_GroundShot, overkill: false, isDummyTarget: false))
					{
						switch (effectiveTypeData.Type)
						{
						case AbilityType.DirectAttackOrderFromPlayer_DirectShot:
						{
							ActionReplay actionReplay4 = ActionReplay.Create_AttackTile_DirectShot(gameEntity5, worldMapTile3, entitySystem, QueuedAbilityUse.MessageID, QueuedAbilityUse.RelatedBool);
							actionReplay4.IsFromDirectOrder = true;
							playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay4);
							break;
						}
						case AbilityType.DirectAttackOrderFromPlayer_GroundShot:
						{
							ActionReplay actionReplay5 = ActionReplay.Create_AttackTile_GroundShot(gameEntity5, worldMapTile3, entitySystem, QueuedAbilityUse.MessageID, QueuedAbilityUse.RelatedBool);
							actionReplay5.IsFromDirectOrder = true;
							playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay5);
							break;
						}
						}
						break;
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			case AbilityType.StartSwitchToExo:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity4 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity4 == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay6 = ActionReplay.Create_SwitchToExo(gameEntity4, QueuedAbilityUse.TargetPoint.X);
					if (!actionReplay6.IsValidToExecute())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					actionReplay6.IsFromDirectOrder = true;
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay6);
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			case AbilityType.SendActionReplays:
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (Game.Instance.ProcessMode != ProcessMode.SinglePlayerOrMultiplayerHost)
				{
					if (QueuedAbilityUse.ActionReplays != null)
					{
						for (int i = 0; i < QueuedAbilityUse.ActionReplays.Count; i++)
						{
							World.Instance.OfficialActionReplaysToPlay.Add(QueuedAbilityUse.ActionReplays[i]);
						}
					}
				}
				break;
			case AbilityType.DeclareMissionDefeat:
			{
				World.Instance.HandleLocalMissionLoss();
				CityMapNode cityMapNode2 = World.Instance.FindCityMapNodeByID(World.Instance.MissionFromCityMapNodeID);
				if (cityMapNode2 != null)
				{
					cityMapNode2.ProcessConclusionOfMission(false);
				}
				break;
			}
			case AbilityType.DeclareMissionVictory:
			{
				World.Instance.HandleLocalMissionVictory();
				CityMapNode cityMapNode3 = World.Instance.FindCityMapNodeByID(World.Instance.MissionFromCityMapNodeID);
				if (cityMapNode3 != null)
				{
					cityMapNode3.ProcessConclusionOfMission(true);
				}
				break;
			}
			case AbilityType.DeclareCampaignDefeat:
				World.Instance.HandleLocalCampaignLoss();
				break;
			case AbilityType.DeclareCampaignVictory:
				World.Instance.HandleLocalCampaignVictory();
				break;
			case AbilityType.GrantRandomSystemPart:
			{
				SystemModule systemModule;
				if (Result.IsBeingGeneratedByThisProcess)
				{
					SystemModuleType systemModuleType = SystemModuleType.None;
					if (QueuedAbilityUse.OriginPoint.X > 0 && QueuedAbilityUse.OriginPoint.X < 125)
					{
						systemModuleType = (SystemModuleType)QueuedAbilityUse.OriginPoint.X;
					}
					SystemModuleRarity systemModuleRarity = SystemModuleRarity.None;
					if (QueuedAbilityUse.OriginPoint.Y > 0 && QueuedAbilityUse.OriginPoint.Y < 6)
					{
						systemModuleRarity = (SystemModuleRarity)QueuedAbilityUse.OriginPoint.Y;
					}
					CityMapNodeType cityMapNodeType = CityMapNodeType.None;
					if (QueuedAbilityUse.TargetPoint.X > 0 && QueuedAbilityUse.TargetPoint.X < 24)
					{
						cityMapNodeType = (CityMapNodeType)QueuedAbilityUse.TargetPoint.X;
					}
					systemModule = World.Instance.GenerateNewRandomLootPart(systemModuleType, cityMapNodeType, systemModuleRarity);
					systemModule.IsNew = QueuedAbilityUse.RelatedBool;
					Result.NewlyCreatedSystemModule = systemModule;
				}
				else
				{
					systemModule = Result.NewlyCreatedSystemModule;
				}
				World.Instance.InventoryParts.Add(systemModule);
				ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("LootObtained"), systemModule.GetDisplayName()), ColorMath.White);
				if (World.Instance.DetectedMissionEnd != GameEndType.None && World.Instance.GetIsInMission())
				{
					MissionResultWindow.Instance.AddResultListLine(string.Format(Language.Current.GetValue("LootObtained"), systemModule.GetDisplayName()));
				}
				else if (World.Instance.GetIsInMission())
				{
					Game.Instance.PlaySound("LootChest");
				}
				GameEntity gameEntity2 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity2 != null)
				{
					AIMutableGameEntityData mutable = gameEntity2.GetMutable(false);
					if (mutable.CurrentMapTile != null)
					{
						gameEntity2.AddFloatingText(systemModule.GetDisplayName(), ColorMath.White);
					}
				}
				if (ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					ExoCustomizationWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				break;
			}
			case AbilityType.PopulateBuyableItem:
			{
				int intMagnitude = QueuedAbilityUse.IntMagnitude;
				if (intMagnitude < 0 || intMagnitude >= World.Instance.CommanderData.GetMaxNumberOfStoreParts())
				{
					return AbilityUseResultType.StoreIndexInvalid;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.StoreIndexInvalid)
				{
					return AbilityUseResultType.StoreIndexInvalid;
				}
				SystemModule systemModule2 = null;
				if (intMagnitude < World.Instance.BuyableParts.Count)
				{
					systemModule2 = World.Instance.BuyableParts[intMagnitude];
				}
				if (systemModule2 != null && systemModule2.IsOnLayaway)
				{
					return AbilityUseResultType.StoreIndexIsOnLayaway;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.StoreIndexIsOnLayaway)
				{
					return AbilityUseResultType.StoreIndexIsOnLayaway;
				}
				SystemModule systemModule4;
				if (Result.IsBeingGeneratedByThisProcess)
				{
					SystemModuleRarity systemModuleRarity2 = ((systemModule2 != null) ? systemModule2.RarityData.Type : World.Instance.CommanderData.GetRarityOfNextStoreItem());
					if (systemModuleRarity2 != SystemModuleRarity.None)
					{
						systemModule4 = World.Instance.GenerateNewRandomLootPart(SystemModuleType.None, CityMapNodeType.None, systemModuleRarity2, isSilent: false, isPartForStore: true);
						Result.NewlyCreatedSystemModule = systemModule4;
					}
					else
					{
						systemModule4 = null;
					}
				}
				else
				{
					systemModule4 = Result.NewlyCreatedSystemModule;
				}
				if (systemModule4 != null)
				{
					if (intMagnitude < World.Instance.BuyableParts.Count)
					{
						World.Instance.BuyableParts[intMagnitude] = systemModule4;
					}
					else
					{
						World.Instance.BuyableParts.Add(systemModule4);
					}
					if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
					{
						StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
					}
				}
				break;
			}
			case AbilityType.TransformExoIntoEpicVersion:
			{
				int magnitude2 = QueuedAbilityUse.Magnitude;
				ExoPod exoPod = World.Instance.FindExoPodByID(magnitude2);
				if (exoPod == null)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoNotFound)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				if (exoPod.ChassisTypeData.UpgradesIntoType == GameEntityType.None)
				{
					return AbilityUseResultType.ExoAlreadyUpgraded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoAlreadyUpgraded)
				{
					return AbilityUseResultType.ExoAlreadyUpgraded;
				}
				GameEntityTypeData gameEntityTypeData = GameEntityTypeData.Lookup[(int)exoPod.ChassisTypeData.UpgradesIntoType];
				ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("ExoUpgraded"), gameEntityTypeData.Name), ColorMath.White);
				MissionResultWindow.Instance.AddResultListLine(string.Format(Language.Current.GetValue("ExoUpgraded"), gameEntityTypeData.Name));
				ExoPod exoPod2;
				if (Result.IsBeingGeneratedByThisProcess)
				{
					exoPod2 = ExoPod.CreateNewOnServerOnly(exoPod.ChassisTypeData.UpgradesIntoType);
					exoPod2.Name = exoPod.Name;
					Result.NewlyCreatedExoPod = exoPod2;
					for (int j = 0; j < exoPod.Systems.Count; j++)
					{
						EntitySystem entitySystem = exoPod.Systems[j];
						if (entitySystem == null)
						{
							continue;
						}
						EntitySystem entitySystem2 = null;
						for (int k = 0; k < exoPod2.Systems.Count; k++)
						{
							EntitySystem entitySystem3 = exoPod2.Systems[k];
							if (entitySystem3.TypeData.Type == entitySystem.TypeData.Type)
							{
								entitySystem2 = entitySystem3;
								break;
							}
							switch (entitySystem.TypeData.Category)
							{
							case EntitySystemCategory.Propulsion:
							case EntitySystemCategory.Shields:
							case EntitySystemCategory.Computer:
							case EntitySystemCategory.Reactor:
								if (entitySystem3.TypeData.Category == entitySystem.TypeData.Category)
								{
									entitySystem2 = entitySystem3;
								}
								break;
							}
							if (entitySystem2 != null)
							{
								break;
							}
						}
						if (entitySystem2 == null)
						{
							continue;
						}
						for (int l = 0; l < entitySystem.Modules.Count; l++)
						{
							SystemModule systemModule5 = entitySystem.Modules[l];
							if (systemModule5 != null)
							{
								entitySystem2.Modules[l] = systemModule5;
								systemModule5.SetParentSystem(entitySystem2);
								entitySystem.Modules[l] = null;
							}
						}
					}
				}
				else
				{
					exoPod2 = Result.NewlyCreatedExoPod;
				}
				World.Instance.AllExoPods.Remove(exoPod2);
				World.Instance.AllExoPods[World.Instance.AllExoPods.IndexOf(exoPod)] = exoPod2;
				break;
			}
			case AbilityType.ElapseDays:
				World.Instance.ElapseDays(QueuedAbilityUse.Magnitude, QueuedAbilityUse.OriginPoint.Y == 0, QueuedAbilityUse.IntMagnitude, QueuedAbilityUse.OriginPoint.X == 0);
				break;
			case AbilityType.InstallSystemModule:
			{
				if (World.Instance.GetIsInMission())
				{
					return AbilityUseResultType.MissionInProgress;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.MissionInProgress)
				{
					return AbilityUseResultType.MissionInProgress;
				}
				int magnitude3 = QueuedAbilityUse.Magnitude;
				int x = QueuedAbilityUse.TargetPoint.X;
				int y = QueuedAbilityUse.TargetPoint.Y;
				int x2 = QueuedAbilityUse.OriginPoint.X;
				ExoPod exoPod3 = World.Instance.FindExoPodByID(magnitude3);
				if (exoPod3 == null)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoNotFound)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				EntitySystem systemByIndex = exoPod3.GetSystemByIndex(x);
				if (systemByIndex == null)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (y < 0 || y >= systemByIndex.Modules.Count)
				{
					return AbilityUseResultType.ModuleSlotNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleSlotNotFound)
				{
					return AbilityUseResultType.ModuleSlotNotFound;
				}
				SystemModule systemModule6 = systemByIndex.Modules[y];
				if (systemModule6 != null)
				{
					systemByIndex.Modules[y] = null;
					systemModule6.SetParentSystem(null);
					World.Instance.InventoryParts.Add(systemModule6);
				}
				SystemModule systemModule7 = World.Instance.FindPartByID(SystemModuleStorageType.Inventory, x2);
				if (systemModule7 != null)
				{
					World.Instance.InventoryParts.Remove(systemModule7);
					systemByIndex.Modules[y] = systemModule7;
					systemModule7.SetParentSystem(systemByIndex);
				}
				if (ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					ExoCustomizationWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				break;
			}
			case AbilityType.ArchivePart:
			case AbilityType.UnarchivePart:
			case AbilityType.BuyItem:
			case AbilityType.SellItem:
			{
				SystemModuleStorageType systemModuleStorageType = SystemModuleStorageType.None;
				SystemModuleStorageType systemModuleStorageType2 = SystemModuleStorageType.None;
				SystemModuleStorageType systemModuleStorageType3 = SystemModuleStorageType.None;
				switch (effectiveTypeData.Type)
				{
				case AbilityType.ArchivePart:
					systemModuleStorageType = SystemModuleStorageType.Inventory;
					systemModuleStorageType3 = SystemModuleStorageType.Archive;
					break;
				case AbilityType.UnarchivePart:
					systemModuleStorageType = SystemModuleStorageType.Archive;
					systemModuleStorageType3 = SystemModuleStorageType.Inventory;
					break;
				case AbilityType.BuyItem:
					systemModuleStorageType = SystemModuleStorageType.Buyable;
					systemModuleStorageType2 = SystemModuleStorageType.Buybackable;
					systemModuleStorageType3 = SystemModuleStorageType.Inventory;
					break;
				case AbilityType.SellItem:
					systemModuleStorageType = SystemModuleStorageType.Inventory;
					systemModuleStorageType2 = SystemModuleStorageType.Archive;
					systemModuleStorageType3 = SystemModuleStorageType.Buybackable;
					break;
				}
				int intMagnitude2 = QueuedAbilityUse.IntMagnitude;
				SystemModule systemModule5 = World.Instance.FindPartByID(systemModuleStorageType, intMagnitude2);
				if (systemModule5 == null)
				{
					systemModuleStorageType = systemModuleStorageType2;
					systemModule5 = World.Instance.FindPartByID(systemModuleStorageType, intMagnitude2);
				}
				if (systemModule5 == null)
				{
					return AbilityUseResultType.ModuleNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleNotFound)
				{
					return AbilityUseResultType.ModuleNotFound;
				}
				switch (effectiveTypeData.Type)
				{
				case AbilityType.BuyItem:
					if (systemModule5.CalculateCurrencyCost(isSelling: false) > World.Instance.Credits)
					{
						return AbilityUseResultType.ModuleTooExpensive;
					}
					if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleTooExpensive)
					{
						return AbilityUseResultType.ModuleTooExpensive;
					}
					World.Instance.Credits -= systemModule5.CalculateCurrencyCost(isSelling: false);
					break;
				case AbilityType.SellItem:
					World.Instance.Credits += systemModule5.CalculateCurrencyCost(isSelling: true);
					break;
				}
				List<SystemModule> partListByStorageType = World.Instance.GetPartListByStorageType(systemModuleStorageType);
				List<SystemModule> partListByStorageType2 = World.Instance.GetPartListByStorageType(systemModuleStorageType3);
				partListByStorageType.Remove(systemModule5);
				partListByStorageType2.Add(systemModule5);
				if (ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					ExoCustomizationWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				break;
			}
			case AbilityType.PutItemInLayaway:
			case AbilityType.RemoveItemFromLayaway:
			{
				int intMagnitude3 = QueuedAbilityUse.IntMagnitude;
				SystemModule systemModule8 = World.Instance.FindPartByID(SystemModuleStorageType.Buyable, intMagnitude3);
				if (systemModule8 == null)
				{
					return AbilityUseResultType.ModuleNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleNotFound)
				{
					return AbilityUseResultType.ModuleNotFound;
				}
				switch (effectiveTypeData.Type)
				{
				case AbilityType.PutItemInLayaway:
					systemModule8.IsOnLayaway = true;
					break;
				case AbilityType.RemoveItemFromLayaway:
					systemModule8.IsOnLayaway = false;
					break;
				}
				if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				break;
			}
			case AbilityType.Whistle:
			case AbilityType.ToggleStealth:
			case AbilityType.DoHacking:
			case AbilityType.Virus:
			case AbilityType.SelfDestruct:
			case AbilityType.DeploySentryTurret:
			case AbilityType.DeployMine:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				GameEntity gameEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				WorldMapTile worldMapTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (Result.IsBeingGeneratedByThisProcess)
				{
					playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					if (gameEntity != null)
					{
						ActionReplay actionReplay = ActionReplay.Create_ExecuteAbility(gameEntity, worldMapTile, effectiveTypeData.Type, QueuedAbilityUse.MessageID);
						actionReplay.IsFromDirectOrder = true;
						if (!actionReplay.IsValidToExecute())
						{
							string value = Language.Current.GetValue("AbilityFailure_" + QueuedAbilityUse.AbilityTypeData.Type);
							actionReplay = ActionReplay.Create_PopupMessage(gameEntity, value, "", QueuedAbilityUse.MessageID);
							playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
						}
						else
						{
							playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
							string value2 = Language.Current.GetValue("AbilitySuccess_" + QueuedAbilityUse.AbilityTypeData.Type);
							actionReplay = ActionReplay.Create_PopupMessage(gameEntity, value2, "", QueuedAbilityUse.MessageID);
							playerAccountByPrimaryID.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
						}
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			case AbilityType.RemoveGameEntityFromAI:
			{
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				FactionOwnership newOwner = (FactionOwnership)QueuedAbilityUse.OriginPoint.X;
				GameEntityType newType = (GameEntityType)QueuedAbilityUse.OriginPoint.Y;
				bool flag = QueuedAbilityUse.Magnitude != 1;
				GameEntity gameEntity6 = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (gameEntity6 != null)
				{
					gameEntity6.GetMutable(false).HealthLost = gameEntity6.GetMutable(false).CalculateMaxHealth() + 1000000;
					if (gameEntity6.GetMutable(false).CurrentMapTile != null && gameEntity6.GetMutable(false).CurrentMapTile.GetMutable(false).FogOfWarStateShared != FogOfWarState.NeverSeen)
					{
						Game.Instance.DoStandardDebrisDropSplitInHalf(gameEntity6.CalculateCenterLocationPlusLerp(), gameEntity6.TypeData.Animator.Image, false, gameEntity6.FacingDegreesOfLastOfficialAction);
					}
					if (flag)
					{
						gameEntity6.LogDeathOfMyself(newOwner, newType);
					}
					else
					{
						gameEntity6.iHaveAlreadyLoggedMyDeath = true;
					}
				}
				if (QueuedAbilityUse.TargetPoint.X >= 1 && gameEntity6 != null)
				{
					ActionReplay.DoUnitDeathSound(gameEntity6.TypeData);
				}
				break;
			}
			case AbilityType.PlayExitCrossChunkEffectFromMainMenu:
				if (!HasFadedOut(QueuedAbilityUse, playerAccountByPrimaryID, ForceUseMainMenuBackground: true, MakeEntityInvincible: true, Result))
				{
					return AbilityUseResultType.DeferExecution;
				}
				if (Game.Instance.LocalPlayerAccount == playerAccountByPrimaryID)
				{
					Game.Instance.AddQueuedCrossChunkEffect(new CrossChunkEffect(isStart: false));
				}
				break;
			case AbilityType.QuitGame:
			case AbilityType.QuitGameAndExitToOS:
				if (!HasFadedOut(QueuedAbilityUse, playerAccountByPrimaryID, ForceUseMainMenuBackground: false, MakeEntityInvincible: false, Result))
				{
					return AbilityUseResultType.DeferExecution;
				}
				Game.QuitGameAndTransitionToMainMenu();
				if (effectiveTypeData.Type == AbilityType.QuitGameAndExitToOS)
				{
					Game.Instance.ForceClose();
				}
				return AbilityUseResultType.Success;
			case AbilityType.RenamePlayer:
			{
				PlayerAccount playerAccountByPrimaryID2 = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.TargetPlayerAccountID);
				if (playerAccountByPrimaryID2 != null)
				{
					playerAccountByPrimaryID2.Username = QueuedAbilityUse.StringValueToActOn;
				}
				break;
			}
			case AbilityType.ProcessDisconnectionOfPlayer:
			{
				PlayerAccount playerAccount = playerAccountByPrimaryID;
				if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient && playerAccount != null)
				{
					playerAccount.ServerSaysThisPlayerAccountIsActiveNonSim = false;
				}
				if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost && playerAccount != null)
				{
					Game.Instance.ComposeAndSendIngameChat(string.Format(Language.Current.GetValue("PlayerDisconnected"), playerAccount.GetNameForShowingToOtherPlayers()));
					playerAccount.HandleAccountHasDisconnected();
				}
				break;
			}
			}
		}
		catch (Exception ex)
		{
			if (ex is IntentionallyCausedException)
			{
				throw;
			}
			ZenmevelCharacterBuffer zenmevelCharacterBuffer = new ZenmevelCharacterBuffer();
			zenmevelCharacterBuffer.Add("   ");
			zenmevelCharacterBuffer.Add(ex.Message);
			zenmevelCharacterBuffer.Add("\n\n");
			zenmevelCharacterBuffer.Add(ex.StackTrace);
			ZenmevelDebugging.ProcessAssertionFailure(zenmevelCharacterBuffer.ToString());
			return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
		}
		if (Result.IsBeingGeneratedByThisProcess)
		{
			if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
			{
				Result.CurrentIsConnectedForRelatedPlayerAccount = playerAccountByPrimaryID.DoNotReferenceOnClient_IsConnected;
			}
			else
			{
				Result.CurrentIsConnectedForRelatedPlayerAccount = true;
			}
		}
		else
		{
			playerAccountByPrimaryID.ServerSaysThisPlayerAccountIsActiveNonSim = Result.CurrentIsConnectedForRelatedPlayerAccount;
		}
		return AbilityUseResultType.Success;
	}

	private static void Helper_ClearAllModuleNewFlags()
	{
		for (int i = 0; i < World.Instance.InventoryParts.Count; i++)
		{
			World.Instance.InventoryParts[i].IsNew = false;
		}
		for (int j = 0; j < World.Instance.ArchivedParts.Count; j++)
		{
			World.Instance.ArchivedParts[j].IsNew = false;
		}
		for (int k = 0; k < World.Instance.BuyableParts.Count; k++)
		{
			World.Instance.BuyableParts[k].IsNew = false;
		}
		for (int l = 0; l < World.Instance.BuybackableParts.Count; l++)
		{
			World.Instance.BuybackableParts[l].IsNew = false;
		}
		for (int m = 0; m < World.Instance.AllExoPods.Count; m++)
		{
			ExoPod exoPod = World.Instance.AllExoPods[m];
			for (int n = 0; n < exoPod.Systems.Count; n++)
			{
				EntitySystem entitySystem = exoPod.Systems[n];
				if (entitySystem == null)
				{
					continue;
				}
				for (int num = 0; num < entitySystem.Modules.Count; num++)
				{
					SystemModule systemModule = entitySystem.Modules[num];
					if (systemModule != null)
					{
						systemModule.IsNew = false;
					}
				}
			}
		}
	}

	public static AbilityMultiplayerModelType GetEffectiveMultiplayerModelType(AbilityType AbilityType)
	{
		AbilityMultiplayerModelType multiplayerModelType = GetEffectiveTypeData(AbilityType).MultiplayerModelType;
		if (multiplayerModelType == AbilityMultiplayerModelType.NotApplicable)
		{
			ZenmevelDebugging.ProcessAssertionFailure("GetEffectiveMultiplayerModelType() found a NotApplicable ability: " + AbilityType + "; this is not supported.");
		}
		return multiplayerModelType;
	}

	public static AbilityTypeData GetEffectiveTypeData(AbilityType AbilityType)
	{
		AbilityTypeData result = AbilityTypeData.Lookup[(int)AbilityType];
		return result;
	}
}
