/*
 * Runs one queued ability use and reports an AbilityUseResultType, in one of two modes chosen by
 * Result.IsBeingGeneratedByThisProcess. When generating, this process validates the request,
 * builds any new data (serialized mission data, new parts, new exo pods, queued action replays)
 * and stores it in Result. When playing back, the same checks run locally, but the ResultType
 * already stored in Result is echoed at each stage. New objects are also taken from Result rather
 * than rebuilt, so every process applies the same change. TryExecute wraps the per-type switch in
 * TryExecuteInner and compares the local outcome with the stored one.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Stateless: every method reads and mutates World.Instance and Game.Instance, so calls must happen
/// on whatever thread owns those singletons.
/// </summary>
public static class Ability
{
	/// <summary>
	/// Decides whether a quit or exit ability may run now or must be deferred. For accounts other
	/// than the local one it always returns true. For the local account the first call queues a
	/// starting CrossChunkEffect and returns false. Later calls return false while
	/// Game.Instance.IsCrossChunkEffectExit is set, and return true once the flag has been set and
	/// that state is no longer active.
	/// </summary>
	private static bool HasFadedOut(QueuedAbilityUse QueuedAbilityUse, PlayerAccount Account, bool ForceUseMainMenuBackground, bool MakeEntityInvincible, AbilityUseResult Result)
	{
		if (Account != Game.Instance.LocalPlayerAccount)
		{
			return true;
		}
		// While IsCrossChunkEffectExit is true this keeps deferring. It also marks the fade as
		// triggered, so a new start effect is never queued on top of it.
		if (Game.Instance.IsCrossChunkEffectExit)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true;
			return false;
		}
		if (!QueuedAbilityUse.hasTriggeredFadeOut)
		{
			QueuedAbilityUse.hasTriggeredFadeOut = true;
			// Any effects already queued are dropped, so the new start effect is the only one
			// pending.
			if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
			{
				Game.Instance.QueuedCrossChunkEffects.Clear();
			}
			Game.Instance.AddQueuedCrossChunkEffect(new CrossChunkEffect(true));
			return false;
		}
		return true;
	}

	/// <summary>
	/// Public entry point. The caller must fill Result.ResultType before playback. Only failure
	/// results produced by the per-type checks, or Success, come back to the caller. An Unknown
	/// result during playback throws here, outside the inner try/catch, so the exception reaches
	/// the caller.
	/// </summary>
	public static AbilityUseResultType TryExecute(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		// Clearing to Unknown means a value left over from an earlier run is never mistaken for
		// this run's result.
		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = AbilityUseResultType.Unknown;
		}
		else if (Result.ResultType == AbilityUseResultType.Unknown)
		{
			throw new Exception("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": IsActuallySimulatingThisAsChunkOwner is false but Result.ResultType has not been populated!");
		}
		// TryExecuteInner reads Result.ResultType during playback to echo the owner's earlier
		// failures, so it must still hold the owner's value at this point.
		AbilityUseResultType resultType = TryExecuteInner(QueuedAbilityUse, Result);
		// The generator's local outcome becomes the authoritative result that later playback
		// compares against.
		if (Result.IsBeingGeneratedByThisProcess)
		{
			Result.ResultType = resultType;
		}
		else if (Result.ResultType != resultType)
		{
			// A playback outcome that differs from the owner's is tolerated only if the ability
			// type lists it as harmless. In that case the owner's type is returned. Example: owner
			// Success, client EntityNotFound, and EntityNotFound is not listed, so the result is
			// ExceptionOccurredDoNotEchoUnderAnyCircumstances.
			if (!QueuedAbilityUse.AbilityTypeData.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Contains(resultType))
			{
				// The assertion is raised only in developer mode. Outside it the mismatch still
				// turns into the exception result, but silently.
				if (Game.Instance.IsDeveloperMode)
				{
					ZenmevelDebugging.ProcessAssertionFailure("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": client's result type '" + resultType + "' does not match owner's result type '" + Result.ResultType + "'");
				}
				return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
			}
		}
		// On generation this is the value just stored. On playback it is the owner's value, which
		// may differ from the local result only when the allowed-list check passed.
		return Result.ResultType;
	}

	/// <summary>
	/// The switch follows one pattern throughout. Each local check returns its failure, and during
	/// playback the following line returns that same failure whenever the owner reported it, even
	/// if the local check passed. Only a path that falls out of the switch reaches the
	/// connection-state sync at the bottom and returns Success. Every early return skips that sync.
	/// </summary>
	private static AbilityUseResultType TryExecuteInner(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
	{
		// The effective type data is fetched by enum value, and its Type drives the switch.
		AbilityTypeData effectiveTypeData = GetEffectiveTypeData(QueuedAbilityUse.AbilityTypeData.Type);
		// During playback this lookup is also what the sync at the bottom writes to.
		PlayerAccount sendingAccount = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.SendingPlayerAccountID);
		try
		{
			// Any non-intentional exception thrown inside the switch is caught below and converted
			// into ExceptionOccurredDoNotEchoUnderAnyCircumstances.
			switch (effectiveTypeData.Type)
			{
			// Magnitude holds the city map node ID. The generator builds the mission and stores it
			// serialized in Result.PreSerializedData. Both sides then clear level data and load
			// that string, so the generator's state is rebuilt through the same path clients use.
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
				// Passing null means no exo is excluded from the balance check, as far as this
				// call shows.
				if (!World.Instance.GetAreAllExosPowerBalanced(null))
				{
					return AbilityUseResultType.ExoNotPowerBalanced;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoNotPowerBalanced)
				{
					return AbilityUseResultType.ExoNotPowerBalanced;
				}
				// Clears mission data and closes any open result window before the new mission is
				// built or loaded.
				World.Instance.ClearAllMissionLevelData();
				MissionResultWindow.Instance.ForceClose();
				// The node checks run only on the generator. Playback cannot re-derive them and
				// relies on the owner's result type in the else branch.
				if (Result.IsBeingGeneratedByThisProcess)
				{
					CityMapNode cityMapNode = World.Instance.FindCityMapNodeByID(QueuedAbilityUse.Magnitude);
					if (cityMapNode == null)
					{
						return AbilityUseResultType.CityMapNodeNotFound;
					}
					if (cityMapNode.TypeData.MissionMapType == MissionMapType.None)
					{
						return AbilityUseResultType.CityMapNodeHasNoMission;
					}
					if (cityMapNode.State != CityMapNodeState.NotAttempted)
					{
						return AbilityUseResultType.CityMapNodeCompleted;
					}
					// The node is rejected when its fog-of-war distance exceeds the commander's
					// effective deployment range. Example: distance 4 with range 3 gives
					// CiityMapNodeInFog.
					if (cityMapNode.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange())
					{
						return AbilityUseResultType.CiityMapNodeInFog;
					}
					// IsNew flags are cleared before the mission is generated, and the playback
					// branch clears them too, so both sides match.
					Helper_ClearAllModuleNewFlags();
					// The seed comes from Configuration.PermanentRandom. A false return throws,
					// and the catch below turns that into the exception result.
					if (!World.Instance.GenerateNewMission(cityMapNode.PrimaryKeyID, Configuration.PermanentRandom.Next()))
					{
						throw new Exception("Panic! Could Not Create Mission!");
					}
					// The temporary buffer must be released in finally even if serialization
					// throws, because it is acquired from a shared pool.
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
					// Playback echoes the node failures that only the generator could detect.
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
				// A second clear runs right before loading, so the deserialized mission starts
				// from empty level data on every process.
				World.Instance.ClearAllMissionLevelData();
				ZenmevelDeserializationBuffer zenmevelDeserializationBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
				try
				{
					// Both generator and playback load from PreSerializedData. On playback this
					// string must have arrived with Result.
					zenmevelDeserializationBuffer.ClearAndSwitchTo(Result.PreSerializedData);
					World.Instance.DeserializeMissionDataFrom(zenmevelDeserializationBuffer, Configuration.GetCurrentWorldVersion(), true);
				}
				finally
				{
					ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
				}
				// Post-creation logic and viewport centering run after the data is fully
				// deserialized.
				World.Instance.PerformPostMissionCreationOrDeserializationLogic();
				World.Instance.CenterViewportOnCurrentExo();
				break;
			}
			// IntMagnitude is the acting entity ID and TargetPoint.X is the destination tile's
			// primary key. The only effect is one queued move replay on the sending account.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				// If the default mutable data has no tile, it is first refreshed from the
				// GetMutable(false) copy. Only if it is still tileless does the EntityHasNoTile
				// check fail.
				if (actingEntity.GetMutable().CurrentMapTile == null)
				{
					actingEntity.GetMutable(false).CopyTo(actingEntity.GetMutable());
				}
				AIMutableGameEntityData mutable = actingEntity.GetMutable();
				if (mutable.CurrentMapTile == null)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityHasNoTile)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				WorldMapTile targetTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (targetTile == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				// Both the entry test and the one-turn reach test must pass. These are evaluated
				// on playback too, so a client with differing map state gets a mismatch in
				// TryExecute.
				if (!targetTile.GetCanBeEnteredBy(actingEntity, false, true, true))
				{
					return AbilityUseResultType.EntityCannotEnterTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityCannotEnterTile)
				{
					return AbilityUseResultType.EntityCannotEnterTile;
				}
				if (!targetTile.GetCanEntityMoveHereInOneTurn(actingEntity, false))
				{
					return AbilityUseResultType.EntityCannotPathThere;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityCannotPathThere)
				{
					return AbilityUseResultType.EntityCannotPathThere;
				}
				// Queuing happens only on the generator. Only the generator can fail on replay
				// capacity or replay validity, so playback just echoes those two results.
				if (Result.IsBeingGeneratedByThisProcess)
				{
					// Clearing first means each direct order replaces anything still queued for
					// that account rather than adding to it.
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay = ActionReplay.Create_MoveSingle(actingEntity, targetTile, QueuedAbilityUse.MessageID);
					if (!actionReplay.IsValidToExecute())
					{
						return AbilityUseResultType.ActionIsNotValidToExecute;
					}
					// The replay is flagged as a direct order, and it is only added after passing
					// IsValidToExecute.
					actionReplay.IsFromDirectOrder = true;
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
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
			// Same flow as the move order, but with no tile. It queues a single wait replay for
			// the acting entity.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					if (actingEntity != null)
					{
						ActionReplay actionReplay = ActionReplay.Create_Wait(actingEntity, QueuedAbilityUse.MessageID);
						actionReplay.IsFromDirectOrder = true;
						sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			// The target tile must be a door or a hackable computer. Either one passes the
			// WorldMapTileIsNotDoor check.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				// This check reads the GetMutable(false) data directly, with no refresh step like
				// the move order's.
				if (actingEntity.GetMutable(false).CurrentMapTile == null)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityHasNoTile)
				{
					return AbilityUseResultType.EntityHasNoTile;
				}
				WorldMapTile targetTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (targetTile == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				AIMutableMapTileData targetTileData = targetTile.GetMutable(false);
				if (!targetTile.GetIsDoor(false) && !targetTileData.TypeData.IsHackableComputer)
				{
					return AbilityUseResultType.WorldMapTileIsNotDoor;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileIsNotDoor)
				{
					return AbilityUseResultType.WorldMapTileIsNotDoor;
				}
				// Builds and queues one hack replay.
				if (Result.IsBeingGeneratedByThisProcess)
				{
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay = ActionReplay.Create_Hack(actingEntity, targetTile, QueuedAbilityUse.MessageID);
					actionReplay.IsFromDirectOrder = true;
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			// Both shot variants share this case. OriginPoint.X is the primary key of the firing
			// system on the acting entity, and the shot variant is picked from the ability type.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				WorldMapTile targetTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (targetTile == null)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.WorldMapTileNotFound)
				{
					return AbilityUseResultType.WorldMapTileNotFound;
				}
				// The system is looked up on the acting entity itself, so an ID belonging to
				// another entity yields SystemNotFound.
				EntitySystem entitySystem = actingEntity.FindSystemByPrimaryKeyID(QueuedAbilityUse.OriginPoint.X);
				if (entitySystem == null)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				// No failure code is returned when the system cannot fire. If the loop condition
				// is false, nothing is queued and the case still falls through to Success.
				AIMutableSystemData systemData = entitySystem.GetMutable(false);
				if (Result.IsBeingGeneratedByThisProcess)
				{
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					// The system needs positive attack power, range and ammo, must not be
					// disabled, and must be able to shoot the tile now. The ground-shot flag is
					// true only for the GroundShot variant.
					while (systemData.GetEffectiveAttackPower() > 0 && systemData.GetEffectiveAttackRange() > 0 && systemData.CalculateCurrentAmmo() > 0 && systemData.IsDisabled == 0 && World.Instance.GetCanEntityShootAtTileNow(actingEntity, entitySystem, targetTile, false, effectiveTypeData.Type == AbilityType.DirectAttackOrderFromPlayer_GroundShot, overkill: false, isDummyTarget: false))
					{
						switch (effectiveTypeData.Type)
						{
						case AbilityType.DirectAttackOrderFromPlayer_DirectShot:
						{
							ActionReplay actionReplay = ActionReplay.Create_AttackTile_DirectShot(actingEntity, targetTile, entitySystem, QueuedAbilityUse.MessageID, QueuedAbilityUse.RelatedBool);
							actionReplay.IsFromDirectOrder = true;
							sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
							break;
						}
						case AbilityType.DirectAttackOrderFromPlayer_GroundShot:
						{
							ActionReplay actionReplay = ActionReplay.Create_AttackTile_GroundShot(actingEntity, targetTile, entitySystem, QueuedAbilityUse.MessageID, QueuedAbilityUse.RelatedBool);
							actionReplay.IsFromDirectOrder = true;
							sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
							break;
						}
						}
						// The break after the inner switch ends the while after one pass, so at
						// most one attack replay is queued per call.
						break;
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			// TargetPoint.X is passed to Create_SwitchToExo. An invalid replay is reported as
			// PlayerCannotAddActionReplay, not ActionIsNotValidToExecute.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (Result.IsBeingGeneratedByThisProcess)
				{
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					ActionReplay actionReplay = ActionReplay.Create_SwitchToExo(actingEntity, QueuedAbilityUse.TargetPoint.X);
					if (!actionReplay.IsValidToExecute())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					actionReplay.IsFromDirectOrder = true;
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			// Only processes other than the single-player/host process append the carried replays
			// to the official list. On the host this case changes nothing.
			case AbilityType.SendActionReplays:
				if (World.Instance.HasTrialExpiredForThisGame)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.TrialExceeded)
				{
					return AbilityUseResultType.TrialExceeded;
				}
				// Replays are appended in the order they were carried. A null list is skipped.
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
			// The mission conclusion is applied to the node the mission came from, if that node
			// still exists. Victory below mirrors this with true.
			case AbilityType.DeclareMissionDefeat:
			{
				World.Instance.HandleLocalMissionLoss();
				CityMapNode cityMapNode = World.Instance.FindCityMapNodeByID(World.Instance.MissionFromCityMapNodeID);
				if (cityMapNode != null)
				{
					cityMapNode.ProcessConclusionOfMission(false);
				}
				break;
			}
			case AbilityType.DeclareMissionVictory:
			{
				World.Instance.HandleLocalMissionVictory();
				CityMapNode cityMapNode = World.Instance.FindCityMapNodeByID(World.Instance.MissionFromCityMapNodeID);
				if (cityMapNode != null)
				{
					cityMapNode.ProcessConclusionOfMission(true);
				}
				break;
			}
			// Campaign outcomes have no checks and always fall through to Success.
			case AbilityType.DeclareCampaignDefeat:
				World.Instance.HandleLocalCampaignLoss();
				break;
			case AbilityType.DeclareCampaignVictory:
				World.Instance.HandleLocalCampaignVictory();
				break;
			// On generation, the requested type, rarity and node type come from OriginPoint.X,
			// OriginPoint.Y and TargetPoint.X. Playback takes the part already built in
			// Result.NewlyCreatedSystemModule.
			case AbilityType.GrantRandomSystemPart:
			{
				SystemModule systemModule;
				if (Result.IsBeingGeneratedByThisProcess)
				{
					SystemModuleType systemModuleType = SystemModuleType.None;
					// Only values from 1 to Length-1 are accepted. Example: OriginPoint.X of 0 or
					// of Length leaves the type at None.
					if (QueuedAbilityUse.OriginPoint.X > 0 && QueuedAbilityUse.OriginPoint.X < (int)SystemModuleType.Length)
					{
						systemModuleType = (SystemModuleType)QueuedAbilityUse.OriginPoint.X;
					}
					SystemModuleRarity systemModuleRarity = SystemModuleRarity.None;
					if (QueuedAbilityUse.OriginPoint.Y > 0 && QueuedAbilityUse.OriginPoint.Y < (int)SystemModuleRarity.Length)
					{
						systemModuleRarity = (SystemModuleRarity)QueuedAbilityUse.OriginPoint.Y;
					}
					CityMapNodeType cityMapNodeType = CityMapNodeType.None;
					if (QueuedAbilityUse.TargetPoint.X > 0 && QueuedAbilityUse.TargetPoint.X < (int)CityMapNodeType.Length)
					{
						cityMapNodeType = (CityMapNodeType)QueuedAbilityUse.TargetPoint.X;
					}
					systemModule = World.Instance.GenerateNewRandomLootPart(systemModuleType, cityMapNodeType, systemModuleRarity);
					// RelatedBool decides whether the new part is flagged as new.
					systemModule.IsNew = QueuedAbilityUse.RelatedBool;
					Result.NewlyCreatedSystemModule = systemModule;
				}
				else
				{
					// The same object stored by the generator is added here, so both sides hold
					// the same part.
					systemModule = Result.NewlyCreatedSystemModule;
				}
				// The part always goes into inventory, followed by a local message. During a
				// mission that has already ended, the message is added to the result window;
				// during a mission still running, a sound plays instead.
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
				// Floating text is shown only if IntMagnitude names an entity that is currently on
				// a map tile.
				GameEntity entity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (entity != null)
				{
					if (entity.GetMutable(false).CurrentMapTile != null)
					{
						entity.AddFloatingText(systemModule.GetDisplayName(), ColorMath.White);
					}
				}
				// Open windows are told about the change so their displayed lists refresh.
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
			// IntMagnitude is the store slot, valid from 0 to the commander's max store parts
			// minus 1. A slot on layaway is never replaced.
			case AbilityType.PopulateBuyableItem:
			{
				int storeIndex = QueuedAbilityUse.IntMagnitude;
				if (storeIndex < 0 || storeIndex >= World.Instance.CommanderData.GetMaxNumberOfStoreParts())
				{
					return AbilityUseResultType.StoreIndexInvalid;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.StoreIndexInvalid)
				{
					return AbilityUseResultType.StoreIndexInvalid;
				}
				SystemModule currentPart = null;
				// A slot past the current list end has no current part and counts as empty.
				if (storeIndex < World.Instance.BuyableParts.Count)
				{
					currentPart = World.Instance.BuyableParts[storeIndex];
				}
				if (currentPart != null && currentPart.IsOnLayaway)
				{
					return AbilityUseResultType.StoreIndexIsOnLayaway;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.StoreIndexIsOnLayaway)
				{
					return AbilityUseResultType.StoreIndexIsOnLayaway;
				}
				SystemModule newPart;
				if (Result.IsBeingGeneratedByThisProcess)
				{
					// An occupied slot is rerolled at its current part's rarity. An empty slot
					// uses the commander's next store rarity.
					SystemModuleRarity rarity = ((currentPart != null) ? currentPart.RarityData.Type : World.Instance.CommanderData.GetRarityOfNextStoreItem());
					if (rarity != SystemModuleRarity.None)
					{
						newPart = World.Instance.GenerateNewRandomLootPart(SystemModuleType.None, CityMapNodeType.None, rarity, isSilent: false, isPartForStore: true);
						Result.NewlyCreatedSystemModule = newPart;
					}
					else
					{
						// A rarity of None yields no part, and the store is left unchanged while
						// the ability still succeeds.
						newPart = null;
					}
				}
				else
				{
					newPart = Result.NewlyCreatedSystemModule;
				}
				if (newPart != null)
				{
					// Replacing keeps the slot position, but a slot past the end is appended.
					// Example: with 2 parts and index 4, the part lands at position 2.
					if (storeIndex < World.Instance.BuyableParts.Count)
					{
						World.Instance.BuyableParts[storeIndex] = newPart;
					}
					else
					{
						World.Instance.BuyableParts.Add(newPart);
					}
					if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
					{
						StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
					}
				}
				break;
			}
			// Magnitude is the exo pod ID. The pod must have an UpgradesIntoType other than None,
			// and that type's data is looked up by enum value.
			case AbilityType.TransformExoIntoEpicVersion:
			{
				ExoPod exoPod = World.Instance.FindExoPodByID(QueuedAbilityUse.Magnitude);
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
				// The upgrade messages are posted before the new pod is built or fetched, on both
				// generator and playback.
				GameEntityTypeData gameEntityTypeData = GameEntityTypeData.Lookup[(int)exoPod.ChassisTypeData.UpgradesIntoType];
				ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("ExoUpgraded"), gameEntityTypeData.Name), ColorMath.White);
				MissionResultWindow.Instance.AddResultListLine(string.Format(Language.Current.GetValue("ExoUpgraded"), gameEntityTypeData.Name));
				ExoPod upgradedExoPod;
				// Only the generator builds the upgraded pod. It copies the name and moves
				// installed modules across, so playback reuses Result.NewlyCreatedExoPod.
				if (Result.IsBeingGeneratedByThisProcess)
				{
					upgradedExoPod = ExoPod.CreateNewOnServerOnly(exoPod.ChassisTypeData.UpgradesIntoType);
					upgradedExoPod.Name = exoPod.Name;
					Result.NewlyCreatedExoPod = upgradedExoPod;
					// Each old system is matched to the first new system of the same type. Failing
					// that, for Propulsion, Shields, Computer and Reactor, it takes the first new
					// system of the same category. Other systems with no type match keep their
					// modules.
					for (int j = 0; j < exoPod.Systems.Count; j++)
					{
						EntitySystem entitySystem = exoPod.Systems[j];
						if (entitySystem == null)
						{
							continue;
						}
						EntitySystem matchingSystem = null;
						for (int k = 0; k < upgradedExoPod.Systems.Count; k++)
						{
							EntitySystem candidateSystem = upgradedExoPod.Systems[k];
							if (candidateSystem.TypeData.Type == entitySystem.TypeData.Type)
							{
								matchingSystem = candidateSystem;
								break;
							}
							// The category match is tested per candidate, so a category match
							// earlier in the list wins over an exact type match later in it.
							switch (entitySystem.TypeData.Category)
							{
							case EntitySystemCategory.Propulsion:
							case EntitySystemCategory.Shields:
							case EntitySystemCategory.Computer:
							case EntitySystemCategory.Reactor:
								if (candidateSystem.TypeData.Category == entitySystem.TypeData.Category)
								{
									matchingSystem = candidateSystem;
								}
								break;
							}
							if (matchingSystem != null)
							{
								break;
							}
						}
						if (matchingSystem == null)
						{
							continue;
						}
						// Modules keep their slot index: slot l on the old system moves into slot
						// l on the matched one. The old slot is set to null and the parent is
						// reset.
						for (int l = 0; l < entitySystem.Modules.Count; l++)
						{
							SystemModule systemModule = entitySystem.Modules[l];
							if (systemModule != null)
							{
								matchingSystem.Modules[l] = systemModule;
								systemModule.SetParentSystem(matchingSystem);
								entitySystem.Modules[l] = null;
							}
						}
					}
				}
				else
				{
					upgradedExoPod = Result.NewlyCreatedExoPod;
				}
				// Any entry for the upgraded pod is removed first, so it appears only once once it
				// takes the old pod's position. If the old pod is not in the list, IndexOf returns
				// -1 and the indexer throws, which the catch converts to the exception result.
				World.Instance.AllExoPods.Remove(upgradedExoPod);
				World.Instance.AllExoPods[World.Instance.AllExoPods.IndexOf(exoPod)] = upgradedExoPod;
				break;
			}
			case AbilityType.ElapseDays:
				// Magnitude and IntMagnitude are passed through. The two boolean arguments are
				// true when OriginPoint.Y, and OriginPoint.X respectively, are zero.
				World.Instance.ElapseDays(QueuedAbilityUse.Magnitude, QueuedAbilityUse.OriginPoint.Y == 0, QueuedAbilityUse.IntMagnitude, QueuedAbilityUse.OriginPoint.X == 0);
				break;
			// Allowed only outside a mission. Magnitude is the pod ID, TargetPoint.X the system
			// index, TargetPoint.Y the module slot and OriginPoint.X the inventory part ID.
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
				int exoPodID = QueuedAbilityUse.Magnitude;
				int systemIndex = QueuedAbilityUse.TargetPoint.X;
				int moduleSlotIndex = QueuedAbilityUse.TargetPoint.Y;
				int partID = QueuedAbilityUse.OriginPoint.X;
				ExoPod exoPod = World.Instance.FindExoPodByID(exoPodID);
				if (exoPod == null)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ExoNotFound)
				{
					return AbilityUseResultType.ExoNotFound;
				}
				EntitySystem targetSystem = exoPod.GetSystemByIndex(systemIndex);
				if (targetSystem == null)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
				{
					return AbilityUseResultType.SystemNotFound;
				}
				if (moduleSlotIndex < 0 || moduleSlotIndex >= targetSystem.Modules.Count)
				{
					return AbilityUseResultType.ModuleSlotNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleSlotNotFound)
				{
					return AbilityUseResultType.ModuleSlotNotFound;
				}
				// Any module already in the slot returns to inventory before the new part is
				// looked up. So an unknown part ID just empties the slot, and the old module's own
				// ID reinstalls it.
				SystemModule previousModule = targetSystem.Modules[moduleSlotIndex];
				if (previousModule != null)
				{
					targetSystem.Modules[moduleSlotIndex] = null;
					previousModule.SetParentSystem(null);
					World.Instance.InventoryParts.Add(previousModule);
				}
				SystemModule newModule = World.Instance.FindPartByID(SystemModuleStorageType.Inventory, partID);
				if (newModule != null)
				{
					World.Instance.InventoryParts.Remove(newModule);
					targetSystem.Modules[moduleSlotIndex] = newModule;
					newModule.SetParentSystem(targetSystem);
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
			// These four cases move a part between storage lists. Archive and Unarchive have no
			// fallback storage. Buy falls back from Buyable to Buybackable, and Sell falls back
			// from Inventory to Archive. IntMagnitude is the part ID.
			case AbilityType.ArchivePart:
			case AbilityType.UnarchivePart:
			case AbilityType.BuyItem:
			case AbilityType.SellItem:
			{
				SystemModuleStorageType fromStorage = SystemModuleStorageType.None;
				SystemModuleStorageType fallbackFromStorage = SystemModuleStorageType.None;
				SystemModuleStorageType toStorage = SystemModuleStorageType.None;
				switch (effectiveTypeData.Type)
				{
				case AbilityType.ArchivePart:
					fromStorage = SystemModuleStorageType.Inventory;
					toStorage = SystemModuleStorageType.Archive;
					break;
				case AbilityType.UnarchivePart:
					fromStorage = SystemModuleStorageType.Archive;
					toStorage = SystemModuleStorageType.Inventory;
					break;
				case AbilityType.BuyItem:
					fromStorage = SystemModuleStorageType.Buyable;
					fallbackFromStorage = SystemModuleStorageType.Buybackable;
					toStorage = SystemModuleStorageType.Inventory;
					break;
				case AbilityType.SellItem:
					fromStorage = SystemModuleStorageType.Inventory;
					fallbackFromStorage = SystemModuleStorageType.Archive;
					toStorage = SystemModuleStorageType.Buybackable;
					break;
				}
				int partID = QueuedAbilityUse.IntMagnitude;
				// The fallback is tried only if the primary storage has no such part. fromStorage
				// is then updated so the removal below uses the list the part was actually found
				// in.
				SystemModule systemModule = World.Instance.FindPartByID(fromStorage, partID);
				if (systemModule == null)
				{
					fromStorage = fallbackFromStorage;
					systemModule = World.Instance.FindPartByID(fromStorage, partID);
				}
				if (systemModule == null)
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
					// A purchase costing more than the current credits is rejected. A cost equal
					// to the credits is allowed, leaving 0.
					if (systemModule.CalculateCurrencyCost(isSelling: false) > World.Instance.Credits)
					{
						return AbilityUseResultType.ModuleTooExpensive;
					}
					if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ModuleTooExpensive)
					{
						return AbilityUseResultType.ModuleTooExpensive;
					}
					World.Instance.Credits -= systemModule.CalculateCurrencyCost(isSelling: false);
					break;
				case AbilityType.SellItem:
					World.Instance.Credits += systemModule.CalculateCurrencyCost(isSelling: true);
					break;
				}
				// The part is removed from its source list and appended to the end of the target
				// list.
				List<SystemModule> fromList = World.Instance.GetPartListByStorageType(fromStorage);
				List<SystemModule> toList = World.Instance.GetPartListByStorageType(toStorage);
				fromList.Remove(systemModule);
				toList.Add(systemModule);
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
			// Only parts in the Buyable list can change layaway state. Setting the flag is
			// idempotent, so repeating the ability changes nothing.
			case AbilityType.PutItemInLayaway:
			case AbilityType.RemoveItemFromLayaway:
			{
				int partID = QueuedAbilityUse.IntMagnitude;
				SystemModule systemModule = World.Instance.FindPartByID(SystemModuleStorageType.Buyable, partID);
				if (systemModule == null)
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
					systemModule.IsOnLayaway = true;
					break;
				case AbilityType.RemoveItemFromLayaway:
					systemModule.IsOnLayaway = false;
					break;
				}
				if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
				{
					StoreWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
				}
				break;
			}
			// These abilities all queue an ability replay for the acting entity. The target tile
			// may be null, since no null check is applied to TargetPoint.X's tile here.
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
				GameEntity actingEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (actingEntity == null)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.EntityNotFound)
				{
					return AbilityUseResultType.EntityNotFound;
				}
				WorldMapTile targetTile = World.Instance.FindMapTileByPrimaryKeyID(QueuedAbilityUse.TargetPoint.X);
				if (Result.IsBeingGeneratedByThisProcess)
				{
					sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Clear();
					if (!sendingAccount.QueuedActionReplaysForAccount_ServerOnly_CanAdd())
					{
						return AbilityUseResultType.PlayerCannotAddActionReplay;
					}
					if (actingEntity != null)
					{
						ActionReplay actionReplay = ActionReplay.Create_ExecuteAbility(actingEntity, targetTile, effectiveTypeData.Type, QueuedAbilityUse.MessageID);
						actionReplay.IsFromDirectOrder = true;
						// An invalid ability queues only a failure popup. A valid one queues the
						// ability replay followed by a success popup. The popup text key is
						// AbilityFailure_ or AbilitySuccess_ followed by the ability type name.
						if (!actionReplay.IsValidToExecute())
						{
							actionReplay = ActionReplay.Create_PopupMessage(actingEntity, Language.Current.GetValue("AbilityFailure_" + QueuedAbilityUse.AbilityTypeData.Type), "", QueuedAbilityUse.MessageID);
							sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
						}
						else
						{
							sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
							actionReplay = ActionReplay.Create_PopupMessage(actingEntity, Language.Current.GetValue("AbilitySuccess_" + QueuedAbilityUse.AbilityTypeData.Type), "", QueuedAbilityUse.MessageID);
							sendingAccount.QueuedActionReplaysForAccount_ServerOnly_Add(actionReplay);
						}
					}
				}
				else if (Result.ResultType == AbilityUseResultType.PlayerCannotAddActionReplay)
				{
					return AbilityUseResultType.PlayerCannotAddActionReplay;
				}
				break;
			}
			// OriginPoint.X is read as the killer faction and OriginPoint.Y as the killer type.
			// Magnitude 1 suppresses the death log, and IntMagnitude is the entity ID.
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
				FactionOwnership killerFaction = (FactionOwnership)QueuedAbilityUse.OriginPoint.X;
				GameEntityType killerType = (GameEntityType)QueuedAbilityUse.OriginPoint.Y;
				bool shouldLogDeath = QueuedAbilityUse.Magnitude != 1;
				GameEntity removedEntity = World.Instance.FindGameEntityByID(QueuedAbilityUse.IntMagnitude);
				if (removedEntity != null)
				{
					// HealthLost is set far past max health. Example: max health 50 gives
					// HealthLost 1,000,050.
					removedEntity.GetMutable(false).HealthLost = removedEntity.GetMutable(false).CalculateMaxHealth() + 1000000;
					// Debris is spawned only if the entity is on a tile whose shared fog state is
					// not NeverSeen.
					if (removedEntity.GetMutable(false).CurrentMapTile != null && removedEntity.GetMutable(false).CurrentMapTile.GetMutable(false).FogOfWarStateShared != FogOfWarState.NeverSeen)
					{
						Game.Instance.DoStandardDebrisDropSplitInHalf(removedEntity.CalculateCenterLocationPlusLerp(), removedEntity.TypeData.Animator.Image, false, removedEntity.FacingDegreesOfLastOfficialAction);
					}
					// When logging is suppressed, the entity is marked as already logged, so a
					// later log call can tell its death was handled.
					if (shouldLogDeath)
					{
						removedEntity.LogDeathOfMyself(killerFaction, killerType);
					}
					else
					{
						removedEntity.iHaveAlreadyLoggedMyDeath = true;
					}
				}
				// The death sound plays only when TargetPoint.X is at least 1 and the entity was
				// found.
				if (QueuedAbilityUse.TargetPoint.X >= 1 && removedEntity != null)
				{
					ActionReplay.DoUnitDeathSound(removedEntity.TypeData);
				}
				break;
			}
			case AbilityType.PlayExitCrossChunkEffectFromMainMenu:
				// A false return defers this ability until the fade sequence allows it. Once
				// allowed, only the local account queues the closing effect.
				if (!HasFadedOut(QueuedAbilityUse, sendingAccount, ForceUseMainMenuBackground: true, MakeEntityInvincible: true, Result))
				{
					return AbilityUseResultType.DeferExecution;
				}
				if (Game.Instance.LocalPlayerAccount == sendingAccount)
				{
					Game.Instance.AddQueuedCrossChunkEffect(new CrossChunkEffect(isStart: false));
				}
				break;
			case AbilityType.QuitGame:
			case AbilityType.QuitGameAndExitToOS:
				if (!HasFadedOut(QueuedAbilityUse, sendingAccount, ForceUseMainMenuBackground: false, MakeEntityInvincible: false, Result))
				{
					return AbilityUseResultType.DeferExecution;
				}
				// Returns Success directly, so the connection-state sync at the bottom is skipped
				// for both quit types. The OS exit variant also force-closes the game.
				Game.QuitGameAndTransitionToMainMenu();
				if (effectiveTypeData.Type == AbilityType.QuitGameAndExitToOS)
				{
					Game.Instance.ForceClose();
				}
				return AbilityUseResultType.Success;
			// TargetPlayerAccountID chooses the account. An unknown ID is ignored and still
			// succeeds.
			case AbilityType.RenamePlayer:
			{
				PlayerAccount targetAccount = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.TargetPlayerAccountID);
				if (targetAccount != null)
				{
					targetAccount.Username = QueuedAbilityUse.StringValueToActOn;
				}
				break;
			}
			case AbilityType.ProcessDisconnectionOfPlayer:
			{
				// A multiplayer client marks the sender inactive. The host instead announces the
				// disconnection in chat and hands the account its disconnect handling.
				if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient && sendingAccount != null)
				{
					sendingAccount.ServerSaysThisPlayerAccountIsActiveNonSim = false;
				}
				if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost && sendingAccount != null)
				{
					Game.Instance.ComposeAndSendIngameChat(string.Format(Language.Current.GetValue("PlayerDisconnected"), sendingAccount.GetNameForShowingToOtherPlayers()));
					sendingAccount.HandleAccountHasDisconnected();
				}
				break;
			}
			}
		}
		catch (Exception ex)
		{
			// Intentionally caused exceptions propagate to the caller. All others are logged with
			// message and stack trace and reported as
			// ExceptionOccurredDoNotEchoUnderAnyCircumstances.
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
		// Reached only on the success path. The generator records the sender's connection state in
		// Result: the host reads its real value, and any other generating process records true.
		// Playback copies that value onto its own account.
		if (Result.IsBeingGeneratedByThisProcess)
		{
			if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
			{
				Result.CurrentIsConnectedForRelatedPlayerAccount = sendingAccount.DoNotReferenceOnClient_IsConnected;
			}
			else
			{
				Result.CurrentIsConnectedForRelatedPlayerAccount = true;
			}
		}
		else
		{
			sendingAccount.ServerSaysThisPlayerAccountIsActiveNonSim = Result.CurrentIsConnectedForRelatedPlayerAccount;
		}
		return AbilityUseResultType.Success;
	}

	/// <summary>
	/// Clears IsNew on every part in the inventory, archive, buyable and buyback lists, and on
	/// every module installed in any exo pod. Null systems and empty module slots are skipped.
	/// </summary>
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
				for (int moduleIndex = 0; moduleIndex < entitySystem.Modules.Count; moduleIndex++)
				{
					SystemModule systemModule = entitySystem.Modules[moduleIndex];
					if (systemModule != null)
					{
						systemModule.IsNew = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// NotApplicable raises an assertion but is still returned, so callers must handle it
	/// themselves.
	/// </summary>
	public static AbilityMultiplayerModelType GetEffectiveMultiplayerModelType(AbilityType AbilityType)
	{
		AbilityMultiplayerModelType multiplayerModelType = GetEffectiveTypeData(AbilityType).MultiplayerModelType;
		if (multiplayerModelType == AbilityMultiplayerModelType.NotApplicable)
		{
			ZenmevelDebugging.ProcessAssertionFailure("GetEffectiveMultiplayerModelType() found a NotApplicable ability: " + AbilityType + "; this is not supported.");
		}
		return multiplayerModelType;
	}

	/// <summary>
	/// Indexes the lookup table by the enum's integer value, so the table must hold an entry for
	/// every AbilityType.
	/// </summary>
	public static AbilityTypeData GetEffectiveTypeData(AbilityType AbilityType)
	{
		return AbilityTypeData.Lookup[(int)AbilityType];
	}
}
