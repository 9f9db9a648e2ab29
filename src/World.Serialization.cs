/*
 * Writes a campaign as one flat run of values: scalar fields, count-prefixed lists and nested
 * records, then a flag followed by the mission section when a mission is running. The stream
 * carries no field names or section markers, so a value added, removed or reordered in one method
 * and not at the same point in its partner shifts every later read. The readers append to the
 * world's collections and leave follow-up work to PerformPostWorldDeserializationDataPatchup,
 * which applies difficulty stats and, inside a mission, resets the AI copies, chooses a selected
 * exo, updates fog of war and autosaves ironman campaigns. Both directions pass their network flag
 * to every nested serializer unchanged.
 */
using System.Collections.Generic;
using CustomLogic;

/// <summary>
/// The serialized form of a campaign and of its mission: save files and the world a host sends to a
/// joining client hold the campaign, then the mission when one runs; a new mission is always read
/// back from its own serialized form (Ability.cs), on the host too. Each reader takes the fields in
/// the order its writer put them.
/// </summary>
public partial class World
{
    public void SerializeWorldMetadataTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The current world version is always written first. The reader hands it to the nested
        // readers. Enums are stored as their integer values, so reordering an enum changes what
        // older saves mean.
        Buffer.AddItem( (int)Configuration.GetCurrentWorldVersion() )
            .AddItem( (int)this.CityMapType )
            .AddItem( (int)this.Difficulty.Difficulty )
            .AddItem( (int)this.CommanderData.Type )
            .AddItem( this.IsIronman )
            .AddItem( this.IsMultiplayer )
            .AddItem( this.AutosaveName )
            .AddItem( this.Credits )
            .AddItem( this.DaysLeft )
            .AddItem( this.HQHealth )
            .AddItem( this.ManufacturingLevel )
            .AddItem( this.TotalScore )
            .AddItem( this.WorldSecondActuallyPlayed )
            .AddItem( (int)this.DetectedCampaignEnd )
            .AddItem( this.CampaignAchievementData.HasHQEverTakenDamage )
            .AddItem( this.CampaignAchievementData.HasAnyExoEverBeenDestroyed )
            .AddItem( this.GlobalLastCityMapNodePrimaryKeyID )
            .AddItem( this.GlobalLastEntitySystemPrimaryKeyID )
            .AddItem( this.GlobalLastExoPodPrimaryKeyID )
            .AddItem( this.GlobalLastGameEntityPrimaryKeyID )
            .AddItem( this.GlobalLastMapTilePrimaryKeyID );
        // Each list is written as its count followed by its entries; for example, two enabled
        // conducts become 2 followed by two ints.
        Buffer.AddItem( this.EnabledConducts.Count );
        for ( int i = 0; i < this.EnabledConducts.Count; i++ )
            Buffer.AddItem( (int)this.EnabledConducts[i] );
        Buffer.AddItem( this.CurrentLevelByRobotIndex.Length );
        for ( int i = 0; i < this.CurrentLevelByRobotIndex.Length; i++ )
            Buffer.AddItem( this.CurrentLevelByRobotIndex[i] );
        Buffer.AddItem( this.PotionConsequencesByPotionIndex.Length );
        // Each index writes its consequence and then its known flag, so PotionIndexesKnown must be
        // at least as long as PotionConsequencesByPotionIndex.
        for ( int i = 0; i < this.PotionConsequencesByPotionIndex.Length; i++ )
            Buffer.AddItem( (int)this.PotionConsequencesByPotionIndex[i] ).AddItem( this.PotionIndexesKnown[i] );
        Buffer.AddItem( this.LastMissionBots.Length );
        for ( int i = 0; i < this.LastMissionBots.Length; i++ )
            Buffer.AddItem( (int)this.LastMissionBots[i].TypeData.Type ).AddItem( this.LastMissionBots[i].CountForLastMission );

        Buffer.AddItem( this.AllPlayerAccounts.Count );
        for ( int i = 0; i < this.AllPlayerAccounts.Count; i++ )
            this.AllPlayerAccounts[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        Buffer.AddItem( this.AllExoPods.Count );
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
            this.AllExoPods[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        Buffer.AddItem( this.AllCityMapNodes.Count );
        for ( int i = 0; i < this.AllCityMapNodes.Count; i++ )
            this.AllCityMapNodes[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        // Every storage type from Inventory through Buybackable, inclusive, writes its own count
        // and parts. No tag names the storage, so the loop order is the layout.
        for ( SystemModuleStorageType Storage = SystemModuleStorageType.Inventory; Storage <= SystemModuleStorageType.Buybackable; Storage++ )
        {
            List<SystemModule> Parts = this.GetPartListByStorageType( Storage );
            Buffer.AddItem( Parts.Count );
            for ( int i = 0; i < Parts.Count; i++ )
                Parts[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        }

        // This flag tells the reader whether a mission section follows.
        Buffer.AddItem( this.GetIsInMission() );
        if ( this.GetIsInMission() )
            this.SerializeMissionDataTo( Buffer, IsForSendingOverNetwork );
    }

    /// <summary>Into a cleared world (ClearAllState).</summary>
    public void DeserializeWorldMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork )
    {
        // The version is used only by the nested readers below; the scalar fields here are always
        // read the same way.
        WorldSerializationVersion Version = (WorldSerializationVersion)InputBuffer.ReadInt32();
        this.CityMapType = (CityMapType)InputBuffer.ReadInt32();
        // Difficulty and commander come back as indices into their Lookup tables. Those tables
        // must be built before loading, and an index outside them throws.
        this.Difficulty = GeneralDifficultyData.Lookup[InputBuffer.ReadInt32()];
        this.CommanderData = CommanderTypeData.Lookup[InputBuffer.ReadInt32()];
        this.IsIronman = InputBuffer.ReadBool();
        this.IsMultiplayer = InputBuffer.ReadBool();
        this.AutosaveName = InputBuffer.ReadString();
        this.Credits = InputBuffer.ReadInt32();
        this.DaysLeft = InputBuffer.ReadInt32();
        this.HQHealth = InputBuffer.ReadInt32();
        this.ManufacturingLevel = InputBuffer.ReadInt32();
        this.TotalScore = InputBuffer.ReadInt32();
        this.WorldSecondActuallyPlayed = InputBuffer.ReadFloat();
        this.DetectedCampaignEnd = (GameEndType)InputBuffer.ReadInt32();
        this.CampaignAchievementData.HasHQEverTakenDamage = InputBuffer.ReadBool();
        this.CampaignAchievementData.HasAnyExoEverBeenDestroyed = InputBuffer.ReadBool();
        this.GlobalLastCityMapNodePrimaryKeyID = InputBuffer.ReadInt32();
        this.GlobalLastEntitySystemPrimaryKeyID = InputBuffer.ReadInt32();
        this.GlobalLastExoPodPrimaryKeyID = InputBuffer.ReadInt32();
        this.GlobalLastGameEntityPrimaryKeyID = InputBuffer.ReadInt32();
        this.GlobalLastMapTilePrimaryKeyID = InputBuffer.ReadInt32();
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            this.EnabledConducts.Add( (ConductType)InputBuffer.ReadInt32() );
        // Robot types added since the save keep level 0.
        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
        {
            int Level = InputBuffer.ReadInt32();
            // Saved levels past the current array are still read, which keeps the buffer aligned.
            // For example, 12 saved levels with 10 robot types reads all 12 and keeps the first
            // 10.
            if ( i < this.CurrentLevelByRobotIndex.Length )
                this.CurrentLevelByRobotIndex[i] = Level;
        }
        Count = InputBuffer.ReadInt32();
        // Unlike robot levels, the potion arrays are rebuilt at the saved length rather than
        // fitted to the current one.
        this.PotionConsequencesByPotionIndex = new PotionConsequenceType[Count];
        this.PotionIndexesKnown = new bool[Count];
        for ( int i = 0; i < Count; i++ )
        {
            this.PotionConsequencesByPotionIndex[i] = (PotionConsequenceType)InputBuffer.ReadInt32();
            this.PotionIndexesKnown[i] = InputBuffer.ReadBool();
        }
        this.LastMissionBots = new LastMissionBot[InputBuffer.ReadInt32()];
        for ( int i = 0; i < this.LastMissionBots.Length; i++ )
        {
            this.LastMissionBots[i] = new LastMissionBot();
            // Bot types are resolved through GameEntityTypeData.Lookup, which must already be
            // filled.
            this.LastMissionBots[i].TypeData = GameEntityTypeData.Lookup[InputBuffer.ReadInt32()];
            this.LastMissionBots[i].CountForLastMission = InputBuffer.ReadInt32();
        }

        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            this.AllPlayerAccounts.Add( PlayerAccount.DeserializeFrom( InputBuffer, Version, IsLoadingFromNetwork, Configuration.GetCurrentGameVersion() ) );
        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            this.AllExoPods.Add( ExoPod.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, Version ) );
        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            this.AllCityMapNodes.Add( CityMapNode.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, Version ) );
        // Parts are appended to each storage list in the same order they were written.
        for ( SystemModuleStorageType Storage = SystemModuleStorageType.Inventory; Storage <= SystemModuleStorageType.Buybackable; Storage++ )
        {
            List<SystemModule> Parts = this.GetPartListByStorageType( Storage );
            Count = InputBuffer.ReadInt32();
            for ( int i = 0; i < Count; i++ )
                Parts.Add( SystemModule.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, Version, null ) );
        }

        if ( InputBuffer.ReadBool() )
            this.DeserializeMissionDataFrom( InputBuffer, Version, IsLoadingFromNetwork );
    }

    /// <summary>
    /// The mission's state, its layout, every tile with the unit on it, the exos waiting off the map
    /// with the key of their pod, and what the mission achievements have noted.
    /// </summary>
    public void SerializeMissionDataTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // Written before the map definition, this flag tells the reader whether one follows.
        Buffer.AddItem( this.MissionFromCityMapNodeID )
            .AddItem( this.MapRandomSeed )
            .AddItem( this.RobotPopulation )
            .AddItem( (int)this.DetectedMissionEnd )
            .AddItem( this.FreeRespawnsUsedThisMission )
            .AddItem( this.CurrentMissionMapDefinition != null );
        if ( this.CurrentMissionMapDefinition != null )
            this.CurrentMissionMapDefinition.SerializeTo( Buffer, IsForSendingOverNetwork );
        // Every tile is written, each carrying the unit that stands on it.
        Buffer.AddItem( this.AllMapTilesAbsolutelyEverything.Count );
        for ( int i = 0; i < this.AllMapTilesAbsolutelyEverything.Count; i++ )
            this.AllMapTilesAbsolutelyEverything[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        // Only pods with an off-map incarnation are written. Each one is keyed by its pod ID so
        // the reader can attach it to a pod the campaign section already loaded.
        List<ExoPod> Waiting = this.AllExoPods.FindAll( Pod => Pod.CurrentMissionIncarnationNotOnTheMap != null );
        Buffer.AddItem( Waiting.Count );
        for ( int i = 0; i < Waiting.Count; i++ )
        {
            Buffer.AddItem( Waiting[i].PrimaryKeyID );
            Waiting[i].CurrentMissionIncarnationNotOnTheMap.SerializeTo( Buffer, IsForSendingOverNetwork );
        }
        // The achievement flags come first, then a count-prefixed list of exo types.
        Buffer.AddItem( this.MissionAchievementData.HasUsedStandardWeapon )
            .AddItem( this.MissionAchievementData.HasKilledBossWithOtherThanPistol )
            .AddItem( this.MissionAchievementData.ExoTypesThatActed.Count );
        for ( int i = 0; i < this.MissionAchievementData.ExoTypesThatActed.Count; i++ )
            Buffer.AddItem( (int)this.MissionAchievementData.ExoTypesThatActed[i] );
    }

    /// <summary>
    /// Into a world without a mission (ClearAllMissionLevelData): registers the tiles and their units,
    /// then links each tile to its neighbours and each piece of a multi-tile object to its parent.
    /// </summary>
    public void DeserializeMissionDataFrom( ZenmevelDeserializationBuffer InputBuffer, WorldSerializationVersion DeserializingWorldVersion, bool IsLoadingFromNetwork )
    {
        this.MissionFromCityMapNodeID = InputBuffer.ReadInt32();
        this.MapRandomSeed = InputBuffer.ReadInt32();
        this.RobotPopulation = InputBuffer.ReadInt32();
        this.DetectedMissionEnd = (GameEndType)InputBuffer.ReadInt32();
        this.FreeRespawnsUsedThisMission = InputBuffer.ReadInt32();
        if ( InputBuffer.ReadBool() )
            this.CurrentMissionMapDefinition = MissionMapDefinition.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
        int Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
        {
            WorldMapTile Tile = WorldMapTile.DeserializeFrom( InputBuffer, DeserializingWorldVersion, IsLoadingFromNetwork );
            // Only units standing on tiles go into AllGameEntities here; off-map exos are attached
            // to their pods below instead.
            this.AddMapTile( Tile, false );
            if ( Tile.MutableOfficial.EntityOnThisTile != null )
                this.AllGameEntities.Add( Tile.MutableOfficial.EntityOnThisTile );
        }
        // Runs only after every tile is registered, because a tile's neighbours or multi-tile
        // parent may come later in the stream.
        this.CalculateAdjacencyAndParentTilesOfAllMapTiles();
        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
        {
            // The pod must already exist. It comes from the campaign section, which is why the
            // campaign is read before the mission.
            ExoPod Pod = this.FindExoPodByID( InputBuffer.ReadInt32() );
            Pod.CurrentMissionIncarnationNotOnTheMap = GameEntity.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
        }
        this.MissionAchievementData.HasUsedStandardWeapon = InputBuffer.ReadBool();
        this.MissionAchievementData.HasKilledBossWithOtherThanPistol = InputBuffer.ReadBool();
        Count = InputBuffer.ReadInt32();
        for ( int i = 0; i < Count; i++ )
            this.MissionAchievementData.ExoTypesThatActed.Add( (GameEntityType)InputBuffer.ReadInt32() );
    }

    /// <summary>
    /// After a campaign is read or made on this machine: the unit health of its difficulty, and the
    /// mission's own setup when one runs.
    /// </summary>
    public void PerformPostWorldDeserializationDataPatchup()
    {
        // Unit stats are set on the shared type data, so they apply to every unit of the
        // campaign's difficulty.
        GameEntityTypeData.UpdateUnitStatsForDifficulty( this.Difficulty );
        if ( this.GetIsInMission() )
            this.PerformPostMissionCreationOrDeserializationLogic();
    }

    /// <summary>
    /// The AI copies start from the official state, the first exo on the map is selected unless an
    /// exo is, the exos' fog of war is worked out, and the host of an ironman campaign saves it.
    /// </summary>
    public void PerformPostMissionCreationOrDeserializationLogic()
    {
        // Map tiles and units on the map come first, then the off-map exos, so every AI copy
        // starts from the official state before anything else reads it.
        this.CopyAllMutableFromOfficialToForAI();
        for ( int i = 0; i < this.AllExoPods.Count; i++ )
        {
            if ( this.AllExoPods[i].CurrentMissionIncarnationNotOnTheMap != null )
                this.AllExoPods[i].CurrentMissionIncarnationNotOnTheMap.CopyAllMutableFromOfficialToForAI();
        }
        List<GameEntity> Exos = this.AllExosOnMap;
        // If no local exo is found, the first exo on the map is selected, or -1 when there is
        // none.
        if ( this.GetLocalExoEntity() == null )
            this.LocalSelectedEntityID = Exos.Count > 0 ? Exos[0].PrimaryKeyID : -1;
        this.UpdateFogOfWar();
        // A multiplayer client never saves; the host or a single player saves the ironman campaign
        // under its AutosaveName.
        if ( this.IsIronman && Game.Instance.ProcessMode != ProcessMode.MultiplayerClient )
            SaveGameWindow.Instance.DoSave( this.AutosaveName, true, false );
    }

    /// <summary>The AI copy of every tile and of every unit on the map starts again from the official state.</summary>
    public void CopyAllMutableFromOfficialToForAI()
    {
        // Each tile's official mutable state is copied into its AI state; units then do the same
        // for their own state.
        for ( int i = 0; i < this.AllMapTilesAbsolutelyEverything.Count; i++ )
            this.AllMapTilesAbsolutelyEverything[i].MutableOfficial.CopyTo( this.AllMapTilesAbsolutelyEverything[i].MutableForAI, true );
        for ( int i = 0; i < this.AllGameEntities.Count; i++ )
            this.AllGameEntities[i].CopyAllMutableFromOfficialToForAI();
    }
}
