/*
 * Models one unit or token on the world map and keeps two copies of its changeable state: an
 * official copy and a scratch copy for AI, with GetMutable choosing between them. The factory
 * methods build the entity, place it on a tile and fill its system slots, then copy the requested
 * state into the other so both start equal. SerializeTo and DeserializeFrom write and read only
 * the official state, in a fixed field order, with reads gated by world version. The rest of the
 * class draws the unit each frame and works out facing, health-bar slices, the movement arrow,
 * targeting lines and second-bar abilities from the official state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameEntity
{
        #region Health Bar const
    /// <summary>
    /// Number of slices in a health bar; the same value is also used throughout as the vertical
    /// offset, in game units, between a unit's draw location and the point where its sprite, bars
    /// and lines are centred.
    /// </summary>
    public const int HEALTH_BAR_SLICE_COUNT = 64;
    public const int HEALTH_BAR_SLICE_RED_THRESHOLD = 21;
    public const int HEALTH_BAR_SLICE_YELLOW_THRESHOLD = 42;

    #endregion

    /// <summary>
    /// Shared static data for this entity's type, looked up by the type's integer value; its
    /// SystemSlots count fixes the length of Systems.
    /// </summary>
    public GameEntityTypeData TypeData;
    public readonly int PrimaryKeyID;

    /// <summary>
    /// Returns one of two separate state objects, so that AI simulation can change the scratch copy
    /// without touching the official one; CopyAllMutableFromOfficialToForAI brings them back in
    /// line.
    /// </summary>
    public AIMutableGameEntityData GetMutable(bool IsAIVersion = false)
    {
        if (IsAIVersion)
            return MutableForAI;
        else
            return MutableOfficial;
    }

    private AIMutableGameEntityData MutableForAI = null;
    private AIMutableGameEntityData MutableOfficial = null;

    /// <summary>
    /// Primary key of the exo pod this entity belongs to, or -1 when there is none; GetExoOrNull
    /// and the Exo branch of CreateNewOnServerOnly match it against pod keys.
    /// </summary>
    public int ExoPodID = -1;
    /// <summary>
    /// One entry per system slot of the type, in slot order; a null entry marks an empty slot, and
    /// every loop over this list skips nulls.
    /// </summary>
    public readonly List<EntitySystem> Systems = new List<EntitySystem>();
    #region Slightly Permanent
    /// <summary>
    /// The three fields in this region are written by SerializeTo and read back by DeserializeFrom,
    /// unlike the transient fields below.
    /// </summary>
    public float FacingDegreesOfLastOfficialAction = 0;
    public bool HasEverBeenAlerted = false;
    public bool IsSummonedEnemyUnit = false;
    #endregion

    #region Transient
    public int ServerSideRobotActionsAvailable = 0;
    public string DebugText = null;
    /// <summary>
    /// When this entity is selected, RenderOnWorldMap resolves this value to a system in order to
    /// predict damage against hovered enemies.
    /// </summary>
    public RingMenuItemType LastRingMenuItemType = RingMenuItemType.UseSystem1;
    /// <summary>
    /// Remembers whether robot stealth was active on the last rendered frame, so the appear and
    /// disappear text and voice play only on a change.
    /// </summary>
    private bool wasInvisibleNonSim = false;
    /// <summary>
    /// Stays false until the first RenderOnWorldMap call, so an entity that is already invisible
    /// when first drawn does not announce that it vanished.
    /// </summary>
    private bool hasRunFrame = false;
    /// <summary>
    /// Guards LogDeathOfMyself so repeated calls for the same death count it only once.
    /// </summary>
    public bool iHaveAlreadyLoggedMyDeath = false;
    /// <summary>
    /// Time carried between calls to the on-movement effect profiles; every profile gets it by
    /// reference, so they share and can consume one running total.
    /// </summary>
    private float accumulatedOnMovementSeconds = 0;
    #endregion

    #region Constructors
    /// <summary>
    /// Private so that entities are built only through the factories or DeserializeFrom. Both state
    /// copies are made here, and Systems gets one null per slot so later code can assign by slot
    /// index; if the type lookup gives null, Systems stays empty.
    /// </summary>
    private GameEntity(int PrimaryKeyID, GameEntityType Type)
    {
        this.PrimaryKeyID = PrimaryKeyID;
        this.TypeData = GameEntityTypeData.Lookup[(int)Type];
        this.MutableForAI = new AIMutableGameEntityData(this, true);
        this.MutableOfficial = new AIMutableGameEntityData(this, false);
        if (this.TypeData != null)
        {
            for (int i = 0; i < this.TypeData.SystemSlots.Count; i++)
                this.Systems.Add(null);

            this.TypeData.PreloadAllImages();
        }
    }

    /// <summary>
    /// Gives the entity a fresh key from the world and then fills its systems. A non-Exo entity
    /// gets a new system for each slot whose default type is not None, with any initial cooldown
    /// added to IsDisabled in the requested state only. An Exo entity instead gets deep copies of
    /// its pod's systems, slot by slot, up to the shorter of the two lists.
    /// </summary>
    public static GameEntity CreateNewOnServerOnly(GameEntityType Type, WorldMapTile Tile, FactionOwnership Ownership, int ExoPodID, bool IsForAI, MersenneTwister Random)
    {
        // Keys and new systems come from world counters, so a multiplayer client is refused before
        // it can allocate any of them.
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
            throw new Exception("CreateNewOnServerOnly called on client!");

        GameEntity toReturn = CreateNewWithExistingID(World.Instance.GetNextGameEntityPrimaryKeyID(), null, Type, Tile, Ownership, IsForAI, Random);
        toReturn.ExoPodID = ExoPodID;
        if (toReturn.TypeData.Category != GameEntityCategory.Exo)
        {
            for (int i = 0; i < toReturn.TypeData.SystemSlots.Count; i++)
            {
                EntitySystemSlot systemSlot = toReturn.TypeData.SystemSlots[i];
                if (systemSlot.DefaultSystemType == EntitySystemType.None)
                    continue;

                EntitySystemType desiredSystemType = systemSlot.DefaultSystemType;
                EntitySystem createdSystem = toReturn.Systems[i] = EntitySystem.CreateNewOnServerOnly(desiredSystemType, toReturn);
                AIMutableSystemData mutableCreatedSystem = createdSystem.GetMutable(IsForAI);
                if (createdSystem.TypeData.InitialCooldown > 0)
                    mutableCreatedSystem.IsDisabled += createdSystem.TypeData.InitialCooldown;
            }
        }
        else
        {
            if (toReturn.ExoPodID != -1)
            {
                ExoPod pod = World.Instance.FindExoPodByID(toReturn.ExoPodID);
                if (pod != null)
                {
                    for (int i = 0; i < pod.Systems.Count && i < toReturn.Systems.Count; i++)
                    {
                        EntitySystem systemFromServer = pod.Systems[i];
                        if (systemFromServer == null)
                            continue;

                        toReturn.Systems[i] = systemFromServer.GetDeepCopyFor(toReturn);
                    }
                }
            }
        }
        
        return toReturn;
    }

    /// <summary>
    /// Used both for fresh keys and for keys already known, for example from a server. SystemIDs is
    /// matched to slots by index; slots past its end, or whose default type is None, stay null.
    /// </summary>
    public static GameEntity CreateNewWithExistingID(int EntityID, List<int> SystemIDs, GameEntityType Type, WorldMapTile Tile, FactionOwnership Ownership, bool IsForAI, MersenneTwister Random)
    {
        GameEntity toReturn = new GameEntity(EntityID, Type);
        AIMutableGameEntityData mutable = toReturn.GetMutable(IsForAI);
        mutable.FactionOwnership = Ownership;

        // Tile placement goes through the requested state's tile object and takes the random
        // source, so the tile can make random choices when the entity is added.
        if (Tile != null)
            Tile.GetMutable(IsForAI).AddEntityToTile(toReturn, Random);

        if (SystemIDs != null)
        {
            for (int i = 0; i < toReturn.TypeData.SystemSlots.Count && i < SystemIDs.Count; i++)
            {
                EntitySystemSlot systemSlot = toReturn.TypeData.SystemSlots[i];
                if (systemSlot.DefaultSystemType == EntitySystemType.None)
                    continue;

                EntitySystemType desiredSystemType = systemSlot.DefaultSystemType;
                toReturn.Systems[i] = EntitySystem.CreateNewWithExistingID(SystemIDs[i], desiredSystemType, toReturn);
            }
        }

        // Starting counters are set on the requested state and then copied over, so both states
        // start the same whatever IsForAI was.
        mutable.NumberOfAttacksMade = toReturn.TypeData.StartingNumberOfAttacksMade;
        mutable.NumberOfActionsTaken = 0;

        // The rest of the setup has gone into one state only, so this copy is what makes the other
        // state match it.
        mutable.CopyTo(toReturn.GetMutable(!IsForAI));
        return toReturn;
    }
    #endregion

    #region Serialization
    /// <summary>
    /// Writes fields in exactly the order DeserializeFrom reads them; any change here needs the
    /// same change there, plus a version check for older data. Only the official state and the
    /// persistent fields are written.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem((int)TypeData.Type)
            .AddItem(PrimaryKeyID)
            .AddItem((int)MutableOfficial.FactionOwnership)
            .AddItem(MutableOfficial.HealthLost)
            .AddItem(0) //deprecated
            .AddItem("")//deprecated
            .AddItem(ExoPodID)
            .AddItem(MutableOfficial.ForcedAlertBySentry)
            .AddItem(HasEverBeenAlerted)
            .AddItem(FacingDegreesOfLastOfficialAction)
            .AddItem(MutableOfficial.NumberOfAttacksMade)
            .AddItem(MutableOfficial.NumberOfActionsTaken)
            .AddItem(MutableOfficial.SpentStealthTurns)
            .AddItem(MutableOfficial.SpentHackingPoints)
            .AddItem(MutableOfficial.SpentSentryTurretPoints)
            .AddItem(MutableOfficial.SpentMineLayerPoints)
            .AddItem(MutableOfficial.MissionEffectsAdded)
            .AddItem(MutableOfficial.CurrentlyInStealth)
            .AddItem(MutableOfficial.ParalysisTimeRemaining)
            .AddItem((int)MutableOfficial.CanOnlyMoveInXDirection)
            .AddItem(MutableOfficial.RobotOnly_RobotStealthTimeLeft)
            .AddItem(MutableOfficial.SpentVirusPoints)
            .AddItem(MutableOfficial.BrokeStealthLastTurn)
            .AddItem(MutableOfficial.DamageTakenThatIsEligibleForRegen)
            .AddItem(IsSummonedEnemyUnit);

        // Each list is written as a count followed by its items, so the reader knows how many to
        // read.
        Buffer.AddItem(MutableOfficial.EffectsAppliedForDurationOfMission.Count);
        for (int i = 0; i < MutableOfficial.EffectsAppliedForDurationOfMission.Count; i++)
			MutableOfficial.EffectsAppliedForDurationOfMission[i].SerializeTo(Buffer, IsForSendingOverNetwork);

        Buffer.AddItem(this.Systems.Count);
        for (int i = 0; i < this.Systems.Count; i++)
        {
            if (this.Systems[i] == null)
                Buffer.AddItem(0);
            else
            {
                Buffer.AddItem(1);
                this.Systems[i].SerializeTo(Buffer, IsForSendingOverNetwork);
            }
        }
    }

    /// <summary>
    /// Builds the entity through the private constructor, so Systems already has one null per slot,
    /// then fills only the official state; the AI copy keeps its constructor defaults here. Fields
    /// added in later world versions are read only when the data is at least that version, for
    /// example BrokeStealthLastTurn from V2 and IsSummonedEnemyUnit from V8.
    /// </summary>
    public static GameEntity DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        GameEntityType type = (GameEntityType)InputBuffer.ReadInt32();
        int primaryKey = InputBuffer.ReadInt32();
        GameEntity toReturn = new GameEntity(primaryKey, type);
        toReturn.MutableOfficial.FactionOwnership = (FactionOwnership)InputBuffer.ReadInt32();
        toReturn.MutableOfficial.HealthLost = InputBuffer.ReadInt32();
        // The two placeholder values must still be read so the buffer position stays in step with
        // the writer.
        InputBuffer.ReadInt32();//deprecated
        InputBuffer.ReadString();//deprecated
        toReturn.ExoPodID = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.ForcedAlertBySentry= InputBuffer.ReadBool();
        toReturn.HasEverBeenAlerted = InputBuffer.ReadBool();
        toReturn.FacingDegreesOfLastOfficialAction = InputBuffer.ReadFloat();
        toReturn.MutableOfficial.NumberOfAttacksMade = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.NumberOfActionsTaken = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.SpentStealthTurns = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.SpentHackingPoints = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.SpentSentryTurretPoints = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.SpentMineLayerPoints = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.MissionEffectsAdded = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.CurrentlyInStealth = InputBuffer.ReadBool();
        toReturn.MutableOfficial.ParalysisTimeRemaining = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.CanOnlyMoveInXDirection = (FourDirection)(InputBuffer.ReadInt32());
        toReturn.MutableOfficial.RobotOnly_RobotStealthTimeLeft = InputBuffer.ReadInt32();
        toReturn.MutableOfficial.SpentVirusPoints = InputBuffer.ReadInt32();
        if (DeserializingWorldVersion >= WorldSerializationVersion.V2)
            toReturn.MutableOfficial.BrokeStealthLastTurn = InputBuffer.ReadBool();
        if (DeserializingWorldVersion >= WorldSerializationVersion.V3)
            toReturn.MutableOfficial.DamageTakenThatIsEligibleForRegen = InputBuffer.ReadInt32();
        if (DeserializingWorldVersion >= WorldSerializationVersion.V8)
            toReturn.IsSummonedEnemyUnit = InputBuffer.ReadBool();

        // Data older than V3 holds an extra count-prefixed list of ints at this point; it is read
        // and thrown away to reach the effects list.
        if (DeserializingWorldVersion < WorldSerializationVersion.V3)
        {
            int oldCount = InputBuffer.ReadInt32();
            for (int i = 0; i < oldCount; i++)
                InputBuffer.ReadInt32();
        }

        int count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            ModuleEffect effect = ModuleEffect.DeserializeFrom(InputBuffer, IsLoadingFromNetwork,DeserializingWorldVersion);
            // An effect whose type is marked deprecated is still read in full, which keeps the
            // buffer aligned, but it is not added to the entity.
            if (effect.TypeData.IsDeprecated)
                continue;

            toReturn.MutableOfficial.EffectsAppliedForDurationOfMission.Add(effect);
        }
        
        count = InputBuffer.ReadInt32();
        for (int i = 0; i < count; i++)
        {
            int hasSystem = InputBuffer.ReadInt32();
            if (hasSystem == 0)
                continue;

            EntitySystem system = EntitySystem.DeserializeFrom(InputBuffer, IsLoadingFromNetwork,DeserializingWorldVersion, toReturn);
            // Systems saved beyond the type's current slot count are read, to keep the buffer
            // aligned, and then dropped.
            if (toReturn.Systems.Count > i)
                toReturn.Systems[i] = system;
        }

        // Raises the world's highest used key so that keys issued later do not collide with loaded
        // ones.
        if (toReturn.PrimaryKeyID > World.Instance.GlobalLastGameEntityPrimaryKeyID)
            World.Instance.GlobalLastGameEntityPrimaryKeyID = toReturn.PrimaryKeyID;

        if (!IsLoadingFromNetwork)
        {
            // On loads that are not from the network, an entity without an owner becomes
            // ThirdPartyAggressors.
            if (toReturn.MutableOfficial.FactionOwnership == FactionOwnership.None)
                toReturn.MutableOfficial.FactionOwnership = FactionOwnership.ThirdPartyAggressors;
        }

        return toReturn;
    }
    #endregion

    #region NonSim

    public void UpdateNonSim()
    {
    }

    public bool GetShouldRender()
    {
        return true;
    }

    /// <summary>
    /// Example: tile centre Y 500 and type offset Y 0 give a draw Y of 500 and a centre Y of 436,
    /// after the 64-unit lift.
    /// </summary>
    public ZenmevelPoint CalculateDrawLocationCenterForUnit()
    {
        ZenmevelPoint toReturn = this.CalculateDrawLocation();
        toReturn.Y -= HEALTH_BAR_SLICE_COUNT;
        return toReturn;
    }

    /// <summary>
    /// Uses the centre of the official tile plus the type's position offset; without a tile, it is
    /// the offset added to ZenmevelPoint.ZeroZeroPoint.
    /// </summary>
    public ZenmevelPoint CalculateDrawLocation()
    {
        ZenmevelPoint toReturn = ZenmevelPoint.ZeroZeroPoint;
        if (this.MutableOfficial.CurrentMapTile != null)
        {
            toReturn.X = this.MutableOfficial.CurrentMapTile.MapTileRectangleInWorldCoordinates.CenterX;
            toReturn.Y = this.MutableOfficial.CurrentMapTile.MapTileRectangleInWorldCoordinates.CenterY;
        }
        toReturn.X += this.TypeData.PositionOffsetOnTiles.X;
        toReturn.Y += this.TypeData.PositionOffsetOnTiles.Y;
        return toReturn;
    }

    public ZenmevelPoint CalculateCenterLocationPlusLerp()
    {
        ZenmevelPoint toReturn = this.CalculateDrawLocationPlusLerp();
        toReturn.Y -= HEALTH_BAR_SLICE_COUNT;
        return toReturn;
    }

    /// <summary>
    /// While this entity is the one whose replay is playing, the position recorded in the first
    /// queued replay replaces the tile position, unless that position belongs to a projectile.
    /// </summary>
    public ZenmevelPoint CalculateDrawLocationPlusLerp()
    {
        ZenmevelPoint drawLocation = this.CalculateDrawLocation();
        if (World.Instance.PlaybackActionReplayCurrentEntity == this) //if we're playing official replays
        {
            if (World.Instance.OfficialActionReplaysToPlay.Count > 0)
            {
                ActionReplay currentReplay = World.Instance.OfficialActionReplaysToPlay[0];
                if (currentReplay.ActingEntityPositionHasBeenSet && !currentReplay.ActingEntityPositionIsForProjectile)
                    drawLocation = currentReplay.ActingEntityPosition;
            }
        }
        return drawLocation;
    }

    /// <summary>
    /// Called once per frame. It first handles the robot-stealth announcements; an entity that is
    /// robot-invisible is then not drawn at all. Otherwise it draws, in order, the exhaust,
    /// underglow, faction outline, sprite, health bar, debug text and, for the selected exo, the
    /// movement arrow and targeting lines. Each layer is gated by stealth, deactivation and fog of
    /// war.
    /// </summary>
    public void RenderOnWorldMap(UnityRenderer R, bool ShowUnitAndTokenNames, ZenmevelSparseLookup<int,float> tilesAffectedByAOE)
    {
        // Reads the old flag before setting it, so the very first frame counts as having no
        // earlier frame.
        bool currentHasRunFrame = this.hasRunFrame;
        this.hasRunFrame = true;
        #region Handle Robot Stealth
        if (this.MutableOfficial.RobotOnly_GetEffectiveIsInvisible())
        {
            if (!wasInvisibleNonSim && currentHasRunFrame)
            {
                wasInvisibleNonSim = false;
                AddFloatingText(Language.Current.GetValue("RobotDisappear"), ColorMath.White);
                Game.Instance.QueueRandomSoundBlocking(0, 0.75f, SoundType.VoiceLoud, 1.0f, Configuration.VOICE_ROBOT_TURNING_ON_STEALTH);
            }
            wasInvisibleNonSim = true;
        }
        else
        {
            if (wasInvisibleNonSim)
            {
                wasInvisibleNonSim = false;
                AddFloatingText(Language.Current.GetValue("RobotAppear"), ColorMath.White);
                Game.Instance.QueueRandomSoundBlocking(0, 0.75f, SoundType.VoiceLoud, 1.0f, Configuration.VOICE_ROBOT_STEALTH_APPEARS);
            }
        #endregion

            this.TypeData.PreloadAllImages();
            if (this.TypeData.Animator == null)
                return;

            // Deactivated covers any non-Exo that is not on alert; fog covers both having no tile
            // and a tile not in current vision.
            bool isInvisible = this.MutableOfficial.CurrentlyInStealth;
            bool deactivated = this.TypeData.Category != GameEntityCategory.Exo && this.MutableOfficial.GetEffectiveIsOnAlert() == false;
            bool fog = this.MutableOfficial.CurrentMapTile == null ||
                       this.MutableOfficial.CurrentMapTile.GetMutable(false).FogOfWarStateShared != FogOfWarState.CurrentVision;
            IGameImage actualImage;
            if (isInvisible && TypeData.AnimatorStealth != null)
                actualImage = TypeData.AnimatorStealth.Image;
            else if (deactivated && TypeData.ImageDeactivated != null)
                actualImage = TypeData.ImageDeactivated;
            else
                actualImage = this.TypeData.Animator.Image;
            // If the chosen image is still loading, the entity is skipped this frame.
            if (actualImage.CheckIfNeedsToLoad())
                return;
            // Entities with no tile have already returned above, so drawing always uses the units
            // layer; outlines and arrows go one layer beneath it.
            DrawLayer layer = DrawLayer.WorldMap_GameEntities_TokensBySeries;
            if (this.MutableOfficial.CurrentMapTile == null)
            {
                return;
            }
            else
                layer = DrawLayer.WorldMap_GameEntities_UnitsBySeries;

            ZenmevelPoint drawLocation = this.CalculateDrawLocation();
            if (World.Instance.PlaybackActionReplayCurrentEntity == this) //if we're playing official replays
            {
                if (World.Instance.OfficialActionReplaysToPlay.Count > 0)
                {
                    ActionReplay currentReplay = World.Instance.OfficialActionReplaysToPlay[0];
                    if (currentReplay != null && currentReplay.ActingEntityPositionHasBeenSet && !currentReplay.ActingEntityPositionIsForProjectile)
                        drawLocation = currentReplay.ActingEntityPosition;
                }
            }
            Color drawColor = ColorMath.White;
            // Active enemy units, meaning those not Exo, not player-allied and not in PlayerSquad,
            // turn to face the locally selected entity unless that entity is in stealth.
            if (this.TypeData.Category != GameEntityCategory.Exo && !deactivated && !this.TypeData.ActsLikePlayerAlly && this.MutableOfficial.FactionOwnership != FactionOwnership.PlayerSquad)
            {
                GameEntity selectedEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
                if (selectedEntity != null && !selectedEntity.MutableOfficial.CurrentlyInStealth)
                    this.RotateToFaceEntity(selectedEntity, false);
            }
            if (this.TypeData.AnimatorExhaust != null && !isInvisible && !deactivated && !fog)
            {
                R.DrawImageScaled(this.TypeData.AnimatorExhaust.Image, drawLocation.X, drawLocation.Y + this.TypeData.AnimatorExhaustYOffset - HEALTH_BAR_SLICE_COUNT, drawColor, ShaderType.Normal, this.FacingDegreesOfLastOfficialAction, 0, this.TypeData.AnimatorExhaustScale, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.NonSimEffects_BackgroundBySeries);
            }
                                
            if (!isInvisible && this.TypeData.ImageUnderglow != null && !deactivated && !fog)
            {
                float scale = 0.7f;
                float oscillate = 0.05f;
                // Underglow scale swings between 0.65 and 0.75 around 0.7, following sin(time ×
                // 8).
                R.DrawImageScaled(this.TypeData.ImageUnderglow, drawLocation.X, drawLocation.Y - HEALTH_BAR_SLICE_COUNT, ColorMath.White, ShaderType.Normal, this.FacingDegreesOfLastOfficialAction, 0, scale + Mathf.Sin(Time.time * 8) * oscillate, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, DrawLayer.WorldMap_GameEntities_UnitsUnderlaysBySeries);
            }
            IGameImage use;
            if (fog)
            {
                // Under fog, the sensor image is shown if the type has one; otherwise the first
                // animator frame is used.
                if (this.TypeData.ImageSensor == null)
                    use = this.TypeData.Animator.Images[0];
                else
                    use = this.TypeData.ImageSensor;
            }
            else
                use = actualImage;

            if (this.TypeData.Category != GameEntityCategory.Exo && !deactivated && !this.TypeData.ActsLikePlayerAlly)
            {
                // Outline behind the sprite: blue for PlayerSquad, red otherwise, scaled 1.2 under
                // fog and 1.1 in vision, and drawn one layer below the sprite.
                R.DrawImageScaled(use, drawLocation.X, drawLocation.Y - HEALTH_BAR_SLICE_COUNT, (this.MutableOfficial.FactionOwnership == FactionOwnership.PlayerSquad) ? ColorMath.Blue : ColorMath.Red,
                    (fog ? ShaderType.TintOrthographic : ShaderType.TintPerspective), this.FacingDegreesOfLastOfficialAction, 0, (fog ? 1.2f : 1.1f), false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, (DrawLayer)((int)layer - 1));
            }

            if (fog && this.TypeData.ImageSensor == null)
                drawColor *= ColorMath.FogOfWarGray;

            if (fog && this.TypeData.ImageSensor != null)
            {
                if (deactivated)
                    drawColor *= ColorMath.LightBlue;
            }

            R.DrawImage(use, drawLocation.X, drawLocation.Y - HEALTH_BAR_SLICE_COUNT, drawColor, ShaderType.Normal, this.FacingDegreesOfLastOfficialAction, 0, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, layer);
            float predictedDamage = 0;
            // Damage is predicted only for entities not owned by PlayerSquad, and only while
            // something is selected.
            if (GetEffectiveIsFriendlyToPlayerTeam(false))
            {
            }
            else
            {
                if (World.Instance.LocalSelectedEntityID != -1)
                {
                    GameEntity currentSelected = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
                    if (currentSelected != null)
                    {
                        EntitySystem currentActiveSystem = currentSelected.LastRingMenuItemType.GetSystemFrom(currentSelected, false);
                        if (currentActiveSystem != null)
                        {
                            AIMutableSystemData mutableSys = currentActiveSystem.GetMutable(false);
                            if (mutableSys.GetEffectiveAttackPower() > 0)
                            {
                                float howManyShots;
                                // A single-target weapon hovering over this entity counts as one
                                // shot; a splash weapon takes this tile's value from the
                                // area-of-effect lookup. The tile is known to be non-null here
                                // because null tiles returned earlier.
                                if (mutableSys.GetEffectiveSplashDamageRadius() <= 0 && this == WorldMapTile.EntityBeingHoveredOver)
                                    howManyShots = 1;
                                else if (tilesAffectedByAOE != null)
                                    howManyShots = tilesAffectedByAOE[this.MutableOfficial.CurrentMapTile.MapTilePrimaryKeyID];
                                else
                                    howManyShots = 0;

                                if (howManyShots > 0)
                                {
                                    // Only the two direct attack orders give a prediction; any
                                    // other click result leaves predictedDamage at 0.
                                    switch (Game.Instance.GetAbilityTypeThatWouldResultFromClicking(false))
                                    {
                                        case AbilityType.DirectAttackOrderFromPlayer_GroundShot:
                                        case AbilityType.DirectAttackOrderFromPlayer_DirectShot:
                                            predictedDamage = currentSelected.MutableOfficial.CalculateDamageIDoToHim(this, currentActiveSystem, howManyShots, true);
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // The bar shows only when the unit is hurt or would be hurt by the pending attack, and
            // never under fog; it sits one unit above the lifted centre line.
            if ((this.MutableOfficial.HealthLost > 0 || predictedDamage > 0) && !fog)
            {
                R.DrawImage(GetHealthBarImage(predictedDamage, 0), drawLocation.X, drawLocation.Y - (HEALTH_BAR_SLICE_COUNT + 1), drawColor, ShaderType.Normal, 0, 0, DrawFrom.BottomCenterGameUnits, DrawLayer.WorldMap_NonSimText);
            }
            if (this.DebugText != null && this.DebugText != "")
            {
                R.DrawSpriteText(DebugText, drawLocation.X, drawLocation.Y, 11, ColorMath.White, BitmapFontType.SpaceExplorerBlackOutline, DrawIn.GameUnits, DrawLayer.WorldMap_NonSimText);
            }

            // The movement arrow and targeting lines are drawn only for the locally selected
            // entity, and only if it maps to an exo pod.
            if (this.PrimaryKeyID == World.Instance.LocalSelectedEntityID)
            {
                int exoIndex = this.GetExoIndex();
                if (exoIndex >= 0)
                {
                    if (Game.Instance.GetEffectiveAllowMouseMovement())
                    {
                        // Hovering over the unit itself sets Length, which the switch below treats
                        // the same as North.
                        if (WorldMapTile.EntityBeingHoveredOver == this)
                            Game.Instance.MouseMovementCurrentDirection = FourDirection.Length;
                        else
                        {
                            ZenmevelPoint mouseCoord = Game.Instance.PointToCursor(drawLocation);
                            mouseCoord.Y -= HEALTH_BAR_SLICE_COUNT;
                            // The axis with the larger cursor distance decides the direction.
                            // Example: a cursor 100 units to one side and 20 units off vertically
                            // picks East or West, depending on which side it is on.
                            if (Mathf.Abs(mouseCoord.X - ZenmevelMouseInput.Instance.ScreenPoint.X) > Mathf.Abs(mouseCoord.Y - ZenmevelMouseInput.Instance.ScreenPoint.Y))
                            {
                                if (mouseCoord.X > ZenmevelMouseInput.Instance.ScreenPoint.X)
                                    Game.Instance.MouseMovementCurrentDirection = FourDirection.West;
                                else
                                    Game.Instance.MouseMovementCurrentDirection = FourDirection.East;
                            }
                            else
                            {
                                if (mouseCoord.Y > ZenmevelMouseInput.Instance.ScreenPoint.Y)
                                    Game.Instance.MouseMovementCurrentDirection = FourDirection.North;
                                else
                                    Game.Instance.MouseMovementCurrentDirection = FourDirection.South;
                            }
                        }
                        // The arrow is placed 64 units from the centre toward the chosen direction
                        // and rotated 0, 90, 180 or 270 degrees to match.
                        int offsetX = 0;
                        int offsetY = 0;
                        int rotation = 0;
                        switch (Game.Instance.MouseMovementCurrentDirection)
                        {
                            case FourDirection.South:
                                offsetY = HEALTH_BAR_SLICE_COUNT;
                                rotation = 180;
                                break;
                            case FourDirection.East:
                                offsetX = HEALTH_BAR_SLICE_COUNT;
                                rotation = 90;
                                break;
                            case FourDirection.West:
                                offsetX = -1 * HEALTH_BAR_SLICE_COUNT;
                                rotation = 270;
                                break;
                            default:
                                offsetY = (-1 * HEALTH_BAR_SLICE_COUNT);
                                rotation = 0;
                                break;
                        }
                        R.DrawImage(Game.imgDirectionArrow, drawLocation.X + offsetX, drawLocation.Y - HEALTH_BAR_SLICE_COUNT+offsetY, (drawColor), ShaderType.Normal, rotation, 0, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center, (DrawLayer)(((int)layer) - 1));
                    }

                    if (!this.MutableOfficial.CurrentlyInStealth)
                    {
                        ZenmevelPoint myPos = this.CalculateDrawLocationPlusLerp();
                        myPos.Y -= HEALTH_BAR_SLICE_COUNT;
                        Color attackingLine = ColorMath.FromARGB(140, 255, 0, 0);
                        Color positioningLine = ColorMath.FromARGB(140, 0, 0, 255);
                        // Draws a line from this exo to each non-Exo AI entity that it has seen at
                        // least once, that is willing to attack, has a gun, is not PlayerSquad, is
                        // not robot-invisible and is on alert.
                        for (int i = 0; i < World.Instance.AllGameEntities.Count; i++)
                        {
                            GameEntity other = World.Instance.AllGameEntities[i];
                            if (other.TypeData.DoesNotHaveAI || other.TypeData.Category == GameEntityCategory.Exo)
                                continue;
                            if ((other.MutableOfficial.CurrentMapTile != null && other.MutableOfficial.CurrentMapTile.GetMutable(false).FogOfWarStateByExo[exoIndex] == FogOfWarState.NeverSeen) || (other.MutableOfficial.GetEffectiveShouldNotAttack(true)))
                                continue;

                            EntitySystem gun = other.MutableOfficial.GetBiggestGunICouldFireIfNotDisabled();
                            if (gun == null)
                                continue;

                            if (other.MutableOfficial.FactionOwnership == FactionOwnership.PlayerSquad)
                                continue;
                            if (other.MutableOfficial.RobotOnly_GetEffectiveIsInvisible())
                                continue;
                            if (!other.MutableOfficial.GetEffectiveIsOnAlert())
                                continue;

                            Color drawLine;
                            // Red means the enemy could shoot this exo's tile right now. Blue is
                            // shown, when targeting lasers are turned on, for enemies within their
                            // attack range plus 5 tiles of Manhattan distance.
                            if (World.Instance.GetCanEntityShootAtTileNow(other, gun, this.MutableOfficial.CurrentMapTile, false, true, false, false))
                                drawLine = attackingLine;
                            else if (Game.Instance.GameSettings.ShowTargetingLasers && other.MutableOfficial.GetManhattanTo(this) <= (gun.GetMutable(false).GetEffectiveAttackRange()+5)) //show them within 5+attack radius always
                                drawLine = positioningLine;
                            else
                                continue;

                            ZenmevelPoint other3DPos = other.CalculateDrawLocationPlusLerp();
                            other3DPos.Y -= (HEALTH_BAR_SLICE_COUNT);
                            R.DrawLineAngled(myPos.X, myPos.Y, other3DPos.X, other3DPos.Y, 2, drawLine, ShaderType.Additive, null, AnchorLocation.Length, DrawIn.GameUnits, DrawLayer.WorldMap_GameEntities_UnitsUnderlaysBySeries);
                        }
                    }
                }
            }
         }
    }

    /// <summary>
    /// Splits the 64 slices into filled and highlighted counts for a cached texture. Example for
    /// damage: 50 of 100 health with 30 predicted gives filled 32, highlighted round(19.2) = 19,
    /// leaving 13 filled. Example for healing: 30 heal gives highlighted 19 and projected
    /// round(80/100 × 64) = 51, so filled stays 32.
    /// </summary>
    public GameImage GetHealthBarImage(float predictedDamage, float predictedHealing)
    {
        GameImage image;
        int filledSlices = Mathf.RoundToInt(((float)MutableOfficial.CalculateCurrentHealth() / MutableOfficial.CalculateMaxHealth()) * HEALTH_BAR_SLICE_COUNT);

        int damagedSlices = 0;
        if (predictedDamage > 0)
        {
            damagedSlices = Mathf.RoundToInt(predictedDamage / MutableOfficial.CalculateMaxHealth() * HEALTH_BAR_SLICE_COUNT);
            // The highlight is capped at the filled part and then raised to at least 1, so any
            // nonzero prediction stays visible, even at zero health.
            if (damagedSlices > filledSlices)
                damagedSlices = filledSlices;
            if (damagedSlices < 1)
                damagedSlices = 1;
            filledSlices -= damagedSlices;
            if (filledSlices < 0)
                filledSlices = 0;
            // A unit that would survive keeps at least one filled slice, so the bar never looks
            // empty for a unit that lives.
            if (MutableOfficial.CalculateCurrentHealth() - predictedDamage > 0 && filledSlices < 1)
                filledSlices = 1;
        }
        else if (predictedHealing > 0)
        {
            float currentValue = MutableOfficial.CalculateCurrentHealth();
            float maxValue = MutableOfficial.CalculateMaxHealth();
            damagedSlices = Mathf.RoundToInt(predictedHealing / maxValue * HEALTH_BAR_SLICE_COUNT);
            // Healing is capped so that filled plus highlighted never goes past the full 64
            // slices.
            if (damagedSlices + filledSlices > HEALTH_BAR_SLICE_COUNT)
                damagedSlices = HEALTH_BAR_SLICE_COUNT - filledSlices;
            if (damagedSlices < 1)
                damagedSlices = 1;
            float projectedNewValue = currentValue + predictedHealing;
            if (projectedNewValue > maxValue)
                projectedNewValue = maxValue;
            int projectedSlices = Mathf.RoundToInt(projectedNewValue / maxValue * HEALTH_BAR_SLICE_COUNT);
            filledSlices = projectedSlices - damagedSlices;
        }

        image = ColorMath.GetUnitHealthBarTexture(filledSlices, damagedSlices);

        return image;
    }
    #endregion

    #region Main Logic
    /// <summary>
    /// Position of this entity's pod in the world pod list, or -1 when the entity is not an Exo or
    /// its pod is missing; used to index per-exo fog-of-war states.
    /// </summary>
    public int GetExoIndex()
    {
        ExoPod exo = this.GetExoOrNull();
        return (exo == null) ? -1 : World.Instance.AllExoPods.IndexOf(exo);
    }
    public ExoPod GetExoOrNull()
    {
        if (this.TypeData.Category != GameEntityCategory.Exo) return null;

        for (int i = 0; i < World.Instance.AllExoPods.Count; i++)
        {
            ExoPod exo = World.Instance.AllExoPods[i];
            if (this.ExoPodID == exo.PrimaryKeyID)
                return exo;
        }
        return null;
    }

    /// <summary>
    /// Adds one kill to the profile stats for the killer's faction and one death for this entity's
    /// faction: PlayerSquad maps to Red, RobotArmy to Blue and ThirdPartyAggressors to Yellow. Any
    /// other faction is not counted.
    /// </summary>
    public void LogDeathOfMyself(FactionOwnership OwnershipOfKiller, GameEntityType KillerEntityType)
    {
        if (this.iHaveAlreadyLoggedMyDeath)
            return;
        this.iHaveAlreadyLoggedMyDeath = true;

        switch (OwnershipOfKiller)
        {
            case FactionOwnership.PlayerSquad:
                Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalKills++;
                break;
            case FactionOwnership.RobotArmy:
                Game.Instance.CurrentLocalPlayerProfile.BlueStats.TotalKills++;
                break;
            case FactionOwnership.ThirdPartyAggressors:
                Game.Instance.CurrentLocalPlayerProfile.YellowStats.TotalKills++;
                break;
        }
        switch (this.MutableOfficial.FactionOwnership)
        {
            case FactionOwnership.PlayerSquad:
                Game.Instance.CurrentLocalPlayerProfile.RedStats.TotalDeaths++;
                break;
            case FactionOwnership.RobotArmy:
                Game.Instance.CurrentLocalPlayerProfile.BlueStats.TotalDeaths++;
                break;
            case FactionOwnership.ThirdPartyAggressors:
                Game.Instance.CurrentLocalPlayerProfile.YellowStats.TotalDeaths++;
                break;
        }
    }

    /// <summary>
    /// Always reads the official state, whatever IsForAI is.
    /// </summary>
    public bool GetEffectiveIsFriendlyToPlayerTeam(bool IsForAI)
    {
        return this.MutableOfficial.FactionOwnership == FactionOwnership.PlayerSquad;
    }

    /// <summary>
    /// Makes the AI copy of the entity and of every filled system match the official state, for
    /// example after official changes such as the trap buffs below.
    /// </summary>
    public void CopyAllMutableFromOfficialToForAI()
    {
        this.MutableOfficial.CopyTo(this.MutableForAI);
        for (int i = 0; i < this.Systems.Count; i++)
        {
            EntitySystem sys = this.Systems[i];
            if (sys == null)
                continue;
            else
                sys.CopyAllMutableFromOfficialToForAI();
        }
    }

	/// <summary>
	/// Linear search across the filled slots; returns null if no system has the given key.
	/// </summary>
	public EntitySystem FindSystemByPrimaryKeyID(int SystemID)
	{
        for (int i = 0; i < this.Systems.Count; i++)
        {
            EntitySystem es = this.Systems[i];
            if (es == null) continue;
            if (es.PrimaryKeyID == SystemID)
                return es;
        }
        return null;
	}

    /// <summary>
    /// Adds this frame's delta to the shared accumulator once, then lets each profile spawn from
    /// it. Profiles that stay relative to the entity get a zero offset; the others get the current
    /// lifted, replay-aware centre. Entities in stealth emit nothing and accumulate no time.
    /// </summary>
    public void EmitOnMovementParticleEffects()
    {
        if (this.MutableOfficial.CurrentlyInStealth)
            return;

        if (this.TypeData.OnMovementNonSimEffectSpawningProfiles != null)
        {
            accumulatedOnMovementSeconds += Game.Instance.GameDeltaTime;
            NonSimEffectSpawningProfile profile;
            for (int i = 0; i < TypeData.OnMovementNonSimEffectSpawningProfiles.Count; i++)
            {
                profile = TypeData.OnMovementNonSimEffectSpawningProfiles[i];
                if (profile.ShouldStayRelativeToEntity)
                    profile.CreateEffect(this,ZenmevelPoint.ZeroZeroPoint,0,0, ref accumulatedOnMovementSeconds);
                else
                    profile.CreateEffect(this, this.CalculateCenterLocationPlusLerp(),0,0,ref accumulatedOnMovementSeconds,false);
            }
        }
    }

    /// <summary>
    /// Angle from the chosen state's tile to the target tile, plus 90, plus a wobble between -6 and
    /// 0 that follows sin(time × 20). One wrap in each direction brings the result into 0 to 360.
    /// The result always goes into the shared facing field, and nothing changes if the entity has
    /// no tile.
    /// </summary>
    public void RotateToFaceTile(WorldMapTile Tile, bool IsForAI)
    {
        if (Tile == null) return;

        AIMutableGameEntityData mutable = GetMutable(IsForAI);
        if (mutable.CurrentMapTile != null)
        {
            FacingDegreesOfLastOfficialAction = (float)Mat.AngleBetweenPointsDegreesDouble(mutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint(), Tile.GetWorldCoordinatesAsZenmevelPoint());
            FacingDegreesOfLastOfficialAction += 90;
            FacingDegreesOfLastOfficialAction += -3 + Mathf.Sin(Time.time * 20) * 3;
            if (FacingDegreesOfLastOfficialAction >= 360)
                FacingDegreesOfLastOfficialAction -= 360;
            if (FacingDegreesOfLastOfficialAction < 0)
                FacingDegreesOfLastOfficialAction += 360;
        }
    }
    /// <summary>
    /// Same approach as RotateToFaceTile, but it uses draw locations, follows a target that is
    /// being replayed, and wobbles only between -1 and 0; IsForAI is not read.
    /// </summary>
    public void RotateToFaceEntity(GameEntity Entity, bool IsForAI)
    {
        if (Entity == null) return;

        ZenmevelPoint otherDrawLoc = Entity.CalculateDrawLocation();
        if (World.Instance.PlaybackActionReplayCurrentEntity == Entity) //if we're playing official replays
        {
            if (World.Instance.OfficialActionReplaysToPlay.Count > 0)
            {
                ActionReplay currentReplay = World.Instance.OfficialActionReplaysToPlay[0];
                if (currentReplay.ActingEntityPositionHasBeenSet && !currentReplay.ActingEntityPositionIsForProjectile)
                    otherDrawLoc = currentReplay.ActingEntityPosition;
            }
        }
        FacingDegreesOfLastOfficialAction = (float)Mat.AngleBetweenPointsDegreesDouble(CalculateDrawLocation(), otherDrawLoc);
        FacingDegreesOfLastOfficialAction += 90;
        FacingDegreesOfLastOfficialAction += -0.5f + Mathf.Sin(Time.time * 10)*0.5f;
        if (FacingDegreesOfLastOfficialAction >= 360)
            FacingDegreesOfLastOfficialAction -= 360;
        if (FacingDegreesOfLastOfficialAction < 0)
            FacingDegreesOfLastOfficialAction += 360;
    }
    #endregion

    #region Second Bar
    /// <summary>
    /// Second-bar slots are packed: each ability takes the next index only when its unit stat is
    /// above 0, in the order stealth, hacking, virus, sentry, mine, self-destruct. Example: a unit
    /// with only hacking and mine stats gets DoHacking at 0, DeployMine at 1 and None from 2 on.
    /// Indexes outside 0 to 5 return None.
    /// </summary>
    public AbilityType GetSecondBarAbilityTypeByIndex(int Index)
    {
        AIMutableGameEntityData em = this.GetMutable(false);

        switch (Index)
        {
            case 0:
            case 1:
            case 2:
            case 3:
            case 4:
            case 5:
                int toAdvance = Index;
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseMaxStoredStealthTurns) > 0)
                {
                    if (toAdvance <= 0)
                        return AbilityType.ToggleStealth;
                    toAdvance--;
                }
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseMaxHackingPoints) > 0)
                {
                    if (toAdvance == 0)
                        return AbilityType.DoHacking;
                    toAdvance--;
                }
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseVirusLevel) > 0)
                {
                    if (toAdvance == 0)
                        return AbilityType.Virus;
                    toAdvance--;
                }
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseMaxSentryTurretPoints) > 0)
                {
                    if (toAdvance == 0)
                        return AbilityType.DeploySentryTurret;
                    toAdvance--;
                }
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseMaxMineLayerPoints) > 0)
                {
                    if (toAdvance == 0)
                        return AbilityType.DeployMine;
                    toAdvance--;
                }
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseSelfDestructionLevel) > 0)
                {
                    if (toAdvance == 0)
                        return AbilityType.SelfDestruct;
                    toAdvance--;
                }
                break;
        }

        return AbilityType.None;
    }
    /// <summary>
    /// Stealth has three states: selected while active, unselected when another stealth action is
    /// allowed, and disabled otherwise. Every other ability is shown as selected while it has
    /// capacity left, or while self-destruct has a level above 0.
    /// </summary>
    public RingMenuItemStatus GetMenuItemStatusOfAbility(AbilityType Ability)
    {
        AIMutableGameEntityData em = this.MutableOfficial;

        switch (Ability)
        {
            case AbilityType.ToggleStealth:
                if (em.CurrentlyInStealth)
                    return RingMenuItemStatus.Selected;
                else if (em.GetEffectiveCanDoAnotherStealthAction())
                    return RingMenuItemStatus.Unselected;
                return RingMenuItemStatus.Disabled;
            case AbilityType.DoHacking:
                if (em.GetEffectiveHackingRemainingCapacity() > 0)
                    return RingMenuItemStatus.Selected;
                return RingMenuItemStatus.Disabled;
            case AbilityType.Virus:
                if (em.GetEffectiveVirusRemainingCapacity() > 0)
                    return RingMenuItemStatus.Selected;
                return RingMenuItemStatus.Disabled;
            case AbilityType.SelfDestruct:
                if (em.GetUnitScopeStatInt(ModuleEffectType.IncreaseSelfDestructionLevel) > 0)
                    return RingMenuItemStatus.Selected;
                return RingMenuItemStatus.Disabled;
            case AbilityType.DeploySentryTurret:
                if (em.GetEffectiveSentryTurretRemainingCapacity() > 0)
                    return RingMenuItemStatus.Selected;
                return RingMenuItemStatus.Disabled;
            case AbilityType.DeployMine:
                if (em.GetEffectiveMineRemainingCapacity() > 0)
                    return RingMenuItemStatus.Selected;
                return RingMenuItemStatus.Disabled;
            default:
                return RingMenuItemStatus.Disabled;
        }
    }

    public string GetAbilityButtonText(AbilityType Ability)
    {
        AIMutableGameEntityData em = this.MutableOfficial;
        switch (Ability)
        {
            case AbilityType.ToggleStealth:
                // Stored stealth turns minus spent turns, floored at 0. Example: 3 stored and 1
                // spent shows "2".
                int possible = em.GetUnitScopeStatInt(ModuleEffectType.IncreaseMaxStoredStealthTurns) - em.SpentStealthTurns;
                if (possible < 0) possible = 0;
                return possible.ToString();
            case AbilityType.DoHacking:
                return em.GetEffectiveHackingRemainingCapacity().ToString();
            case AbilityType.Virus:
                return em.GetEffectiveVirusRemainingCapacity().ToString();
            case AbilityType.SelfDestruct:
                return "";
            case AbilityType.DeploySentryTurret:
                return em.GetEffectiveSentryTurretRemainingCapacity().ToString();
            case AbilityType.DeployMine:
                return em.GetEffectiveMineRemainingCapacity().ToString();
            default:
                return "";
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Text is shown on the entity's official tile and is dropped if the entity has none.
    /// </summary>
    public void AddFloatingText(string Text, Color TextColor, float NonStandardDuration)
    {
        WorldMapTile tile = this.GetMutable(false).CurrentMapTile;
        if (tile == null) return;
        tile.AddFloatingText(Text, TextColor, NonStandardDuration);
    }
    public void AddFloatingText(string Text, Color TextColor)
    {
        WorldMapTile tile = this.GetMutable(false).CurrentMapTile;
        if (tile == null) return;
        tile.AddFloatingText(Text, TextColor);
    }

    /// <summary>
    /// Boosts from the spawner go onto this entity as mission effects. The strength boost raises
    /// both attack power and max health, the latter scaled by the type's base health; for example,
    /// 0.25 × 200 adds 50. The effects are added to the official state only and then copied to the
    /// AI state.
    /// </summary>
    public void ApplyTrapSkillBuffsToNewSentryTurret(AIMutableGameEntityData SpawnerMutable)
    {
        float strengthBoost = SpawnerMutable.GetEffectiveSpawnedUnitStrengthBoost();
        int rangeBoost = SpawnerMutable.GetEffectiveSpawnedUnitRangeBoost();
        float ammoBoost = SpawnerMutable.GetEffectiveSpawnedUnitAmmoBoost();
        if (strengthBoost > 0)
        {
            this.MutableOfficial.AddMissionEffect(ModuleEffectType.IncreaseAttackPower, strengthBoost);
            this.MutableOfficial.AddMissionEffect(ModuleEffectType.IncreaseMaxHealth, strengthBoost * this.TypeData.MaxHealth);
        }
        if (rangeBoost > 0)
            this.MutableOfficial.AddMissionEffect(ModuleEffectType.IncreaseAttackRange, rangeBoost);
        if (ammoBoost > 0)
            this.MutableOfficial.AddMissionEffect(ModuleEffectType.IncreaseAmmoCapacity, ammoBoost);

        CopyAllMutableFromOfficialToForAI();
    }

    /// <summary>
    /// Exo entities use their pod's name if the pod is found; otherwise the type's computed name is
    /// used.
    /// </summary>
    public string GetNameForMessageLog()
    { 
        string toReturn = TypeData.CalculateName();
        if (TypeData.Category == GameEntityCategory.Exo)
        {
            ExoPod exomech = GetExoOrNull();
            if (exomech != null)
                toReturn = exomech.Name;
        }
        return toReturn;
    }
    #endregion
}
