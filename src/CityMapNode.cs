/*
 * Represents one node of the campaign city map: its type data, location, square bounds, mission
 * state, optional EXO upgrade type, two display flags and the IDs of linked neighbor nodes. The
 * create methods register a node in World.Instance.AllCityMapNodes and reshuffle that list.
 * SerializeTo and DeserializeFrom use one fixed field order, with some fields gated by world
 * version. Neighbors are stored as IDs and turned into node references on first use. A cached
 * breadth-first fog-of-war distance drives Render, CalculateShouldDraw and
 * ProcessConclusionOfMission, and ProcessConclusionOfMission clears that cache on every node after
 * applying a mission's outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CityMapNode
{
    /// <summary>
    /// Set only by the constructor; it is the value stored in other nodes' neighbor lists and the
    /// value used to draw each link only once.
    /// </summary>
    public readonly int PrimaryKeyID;
    /// <summary>
    /// Not readonly because ProcessSim and ProcessConclusionOfMission swap a HomeCommand node's
    /// data for HomeCommandDefense once the days run out.
    /// </summary>
    public CityMapNodeTypeData TypeData;
    /// <summary>
    /// Center of the node; Bounds is derived from it, so SetBounds must be called again after it
    /// changes.
    /// </summary>
    public ZenmevelPoint Location;
    /// <summary>
    /// Square centered on Location, filled in by SetBounds; Render draws icons and links from its
    /// center.
    /// </summary>
    public ZenmevelRectangle Bounds;
    /// <summary>
    /// Only NotAttempted non-HQ nodes let the fog-of-war search pass through them; any other state
    /// ends the search.
    /// </summary>
    public CityMapNodeState State = CityMapNodeState.NotAttempted;
    /// <summary>
    /// None means no upgrade; any other value changes the icon and, on victory, queues epic
    /// transforms for matching EXOs.
    /// </summary>
    public GameEntityType UpgradesExoType = GameEntityType.None;

    /// <summary>
    /// CAUTION: In a multiplayer compatible region ONLY
    /// </summary>
    private readonly List<int> NeighborNodeIDs = new List<int>();
    
    /// <summary>
    /// Set by ProcessConclusionOfMission on nodes that came into deployment range because of the
    /// mission; Render then draws the "new" overlay unless the node is finished.
    /// </summary>
    public bool IsNewlyAccessible = false;
    /// <summary>
    /// When set, Render draws the tag image under the node's icon, as long as the state is not
    /// Destroyed, Lost or Won.
    /// </summary>
    public bool IsTagged = false;
   
    /// <summary>
    /// Casts the type enum to an index into CityMapNodeTypeData.Lookup. Location and Bounds are
    /// left for the caller to fill in.
    /// </summary>
    private CityMapNode( int PrimaryKeyID, CityMapNodeType Type )
    {
        this.PrimaryKeyID = PrimaryKeyID;
        this.TypeData = CityMapNodeTypeData.Lookup[(int)Type];
	    PreloadAllImages();
    }

    /// <summary>
    /// Takes a fresh ID from the world counter, so it refuses to run on a multiplayer client.
    /// </summary>
    public static CityMapNode CreateNewOnServerOnly( CityMapNodeType Type, ZenmevelPoint Location )
    {
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient ) throw new Exception("CreateNewOnServerOnly called on client!");
        CityMapNode ToReturn = CreateNewWithExistingID( World.Instance.GetNextCityMapNodePrimaryKeyID(), Type, Location );
        return ToReturn;
    }
    /// <summary>
    /// Adds the node to the world list and then shuffles the whole list with PermanentRandom, so a
    /// node's index in AllCityMapNodes can change each time a node is created.
    /// </summary>
    public static CityMapNode CreateNewWithExistingID( int NodeID, CityMapNodeType Type, ZenmevelPoint Location )
    {
        CityMapNode ToReturn = new CityMapNode( NodeID, Type );
        ToReturn.Location = Location;
        ToReturn.SetBounds();
        World.Instance.AllCityMapNodes.Add( ToReturn );
        Configuration.Randomize( World.Instance.AllCityMapNodes, Configuration.PermanentRandom );
        return ToReturn;
    }

    /// <summary>
    /// Field order is type, ID, X, Y, state, upgrade type, IsNewlyAccessible, IsTagged, neighbor
    /// count, then the neighbor IDs. DeserializeFrom reads in the same order. Bounds is not written
    /// because it is rebuilt from Location.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem((int)this.TypeData.Type)
            .AddItem( this.PrimaryKeyID )
            .AddItem( this.Location.X )
            .AddItem( this.Location.Y )
            .AddItem( (int)this.State )
            .AddItem( (int)this.UpgradesExoType )
            .AddItem( this.IsNewlyAccessible )
            .AddItem( this.IsTagged );
        // The count prefix tells the reader how many neighbor IDs follow.
        Buffer.AddItem( this.NeighborNodeIDs.Count );
        for ( int i = 0; i < this.NeighborNodeIDs.Count; i++ )
            Buffer.AddItem( this.NeighborNodeIDs[i] );
    }

    /// <summary>
    /// Unlike CreateNewWithExistingID, this does not add the node to
    /// World.Instance.AllCityMapNodes. The two bools are read only for saves at or after the named
    /// versions; older data leaves them false.
    /// </summary>
    public static CityMapNode DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
    {
            CityMapNodeType Type = (CityMapNodeType)InputBuffer.ReadInt32();
            int PrimaryKeyID = InputBuffer.ReadInt32();
        
        // The constructor runs before Location is known, so bounds have to be set further down.
        CityMapNode ToReturn = new CityMapNode( PrimaryKeyID, Type );
            ToReturn.Location.X = InputBuffer.ReadInt32();
            ToReturn.Location.Y = InputBuffer.ReadInt32();
            ToReturn.State = (CityMapNodeState)InputBuffer.ReadInt32();
            ToReturn.UpgradesExoType = (GameEntityType)InputBuffer.ReadInt32();
            if ( DeserializingWorldVersion >= WorldSerializationVersion.RolledBackMissileBoats )
                ToReturn.IsNewlyAccessible = InputBuffer.ReadBool();
            if ( DeserializingWorldVersion >= WorldSerializationVersion.MissileBoatNavyCampaignAdded )
                ToReturn.IsTagged = InputBuffer.ReadBool();

            // Must come after Location is read, because the bounds are computed from it.
            ToReturn.SetBounds();

            // Only IDs are read. NeighborNodes stays null until the first neighbor lookup resolves
            // them through the world.
            int MaxI = InputBuffer.ReadInt32();
            for ( int i = 0; i < MaxI; i++ )
            {
                int NeighborID = InputBuffer.ReadInt32();
                ToReturn.NeighborNodeIDs.Add( NeighborID );
            }

            // Keeps GlobalLastCityMapNodePrimaryKeyID at least as high as every ID loaded so far.
            if ( ToReturn.PrimaryKeyID > World.Instance.GlobalLastCityMapNodePrimaryKeyID )
                World.Instance.GlobalLastCityMapNodePrimaryKeyID = ToReturn.PrimaryKeyID;

        return ToReturn;
    }

    public void PreloadAllImages()
    {
        this.TypeData.PreloadAllImages();
    }

    /// <summary>
    /// Large nodes get a 96-unit square and others a 64-unit square, both centered on Location. For
    /// example, a small node at (100,200) gets top-left (68,168) with width and height 64.
    /// </summary>
    public void SetBounds()
    {
        if ( this.TypeData.IsLargeNode )
        {
            this.Bounds.X = this.Location.X - 48;
            this.Bounds.Y = this.Location.Y - 48;
            this.Bounds.Width = 96;
            this.Bounds.Height = 96;
        }
        else
        {
            this.Bounds.X = this.Location.X - 32;
            this.Bounds.Y = this.Location.Y - 32;
            this.Bounds.Width = 64;
            this.Bounds.Height = 64;
        }
    }

    /// <summary>
    /// Links both nodes both ways in the ID lists and in the reference lists, and ignores a
    /// self-link. The Contains checks matter because EnsureNeighborReferenceListIsInitialized may
    /// build the reference list from IDs that already include the new neighbor.
    /// </summary>
    public void AddNeighbor( CityMapNode OtherNode )
    {
        if ( this == OtherNode ) return;
        if ( !this.NeighborNodeIDs.Contains( OtherNode.PrimaryKeyID ) )
            this.NeighborNodeIDs.Add( OtherNode.PrimaryKeyID );
        if ( !OtherNode.NeighborNodeIDs.Contains( this.PrimaryKeyID ) )
            OtherNode.NeighborNodeIDs.Add( this.PrimaryKeyID );
        this.EnsureNeighborReferenceListIsInitialized();
        OtherNode.EnsureNeighborReferenceListIsInitialized();
        if ( !this.NeighborNodes.Contains( OtherNode ) )
            this.NeighborNodes.Add( OtherNode );
        if ( !OtherNode.NeighborNodes.Contains( this ) )
            OtherNode.NeighborNodes.Add( this );
    }
    /// <summary>
    /// Counts the ID list, which is the list that gets serialized.
    /// </summary>
    public int GetNeighborCount()
    {
        return this.NeighborNodeIDs.Count;
    }
    /// <summary>
    /// Returns null for an index outside the reference list. Otherwise it returns whatever the
    /// world lookup gave when the list was built.
    /// </summary>
    public CityMapNode GetNeighborByIndex( int Index )
    {
        this.EnsureNeighborReferenceListIsInitialized();
        if ( Index < 0 || Index >= this.NeighborNodes.Count ) return null;
        return this.NeighborNodes[Index];
    }

    /// <summary>
    /// Built lazily from NeighborNodeIDs; null means it has not been built yet.
    /// </summary>
    private List<CityMapNode> NeighborNodes = null;
    /// <summary>
    /// Builds the list only once. If an ID cannot be resolved at that moment, the lookup result is
    /// stored as it is and never retried.
    /// </summary>
    private void EnsureNeighborReferenceListIsInitialized()
    {
        if ( this.NeighborNodes == null )
        {
            this.NeighborNodes = new List<CityMapNode>();
            for ( int i = 0; i < this.NeighborNodeIDs.Count; i++ )
                this.NeighborNodes.Add( World.Instance.FindCityMapNodeByID( this.NeighborNodeIDs[i] ) );
        }
    }
    
    /// <summary>
    /// CAUTION: server-only data
    /// </summary>
    public void ProcessSim()
    {
        // After the campaign days run out, HomeCommand becomes HomeCommandDefense. The switch below then only
        // resets HomeCommand or HomeCommandDefense nodes, so they stay attemptable.
        if ( World.Instance.DaysLeft <= 0 )
        {
            //fixup HQ nodes to have the correct actual type
            switch (this.TypeData.Type)
            {
                // This runs on every sim tick while no days are left, so a HomeCommand node is
                // retyped the first time it is processed.
                case CityMapNodeType.HomeCommand:
                    this.TypeData = CityMapNodeTypeData.Lookup[(int)CityMapNodeType.HomeCommandDefense];
                    break;
            }
        }
        
        // Comes after the retype, so a node retyped on this tick is also reset.
        switch ( this.TypeData.Type )
        {
            case CityMapNodeType.HomeCommand:
            case CityMapNodeType.HomeCommandDefense:
                if ( this.State != CityMapNodeState.NotAttempted )
                    this.State = CityMapNodeState.NotAttempted;
                break;
        }
    }

    public void Render( UnityRenderer R, bool HasOpenWindowOrMouseIsOverWindow )
    {
        // Hovering (with no window in the way) sets alpha to 0.8. An attempted node after the days
        // run out multiplies alpha by 0.6, giving 0.48 when both apply.
        Color Color = ColorMath.White;
        if ( WorldMapTile.CityMapNodeBeingHoveredOver == this && !HasOpenWindowOrMouseIsOverWindow )
            Color.a = 0.8f;
        if ( World.Instance.DaysLeft <= 0 && this.State != CityMapNodeState.NotAttempted )
            Color.a *= 0.6f;


        GameImage Image = this.TypeData.Icon;
        bool IsSuppressed = false;
        bool MaybeNewlyAccessible = this.IsNewlyAccessible;
        bool IsCustomIcon = false;
        // Finished states use a completion image and never show the "new" overlay. Any other state
        // keeps the type icon, subject to range and upgrade checks.
        switch ( this.State )
        {
            case CityMapNodeState.Destroyed:
                Image = Game.imgMissionComplete_Cratered;
                MaybeNewlyAccessible = false;
                break;
            case CityMapNodeState.Lost:
                Image = Game.imgMissionComplete_Failed;
                MaybeNewlyAccessible = false;
                break;
            case CityMapNodeState.Won:
                Image = Game.imgMissionComplete_Success;
                MaybeNewlyAccessible = false;
                break;
            default:
                // A node beyond deployment range shows its "potential" icon and a "Locked" label.
                if ( this.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() )
                {
                    Image = this.TypeData.IconPotential;
                    IsSuppressed = true;
                }

                if (this.IsTagged)
                    IsCustomIcon = true;

                // The upgrade icon replaces the one chosen above. Its path is built from the EXO
                // type name, with "_Potential" added when the node is out of range.
                if ( this.UpgradesExoType != GameEntityType.None )
                {
                    GameEntityTypeData Data = GameEntityTypeData.Lookup[(int)this.UpgradesExoType];
                    Image = Game.Instance.LoadImage( "CityMap/Bahamut_" + Data.Type + (IsSuppressed ? "_Potential" : ""), 128, CompressionType.None, TextureWrapMode.Clamp );
                }
                break;
        }
        // A missing image skips the rest of drawing, links included.
        if ( Image == null ) return;
        
        // Drawn first on the same layer and at the same center, so the node icon goes on top of
        // it.
        if ( IsCustomIcon )
        {
            R.DrawImage( Game.imgTag, this.Bounds.CenterX, this.Bounds.CenterY,
                Color, ShaderType.Normal, 0f, 0f, DrawFrom.CenterGameUnits, DrawLayer.CityMapNodesBySeries );
        }

        R.DrawImage( Image, this.Bounds.CenterX, this.Bounds.CenterY,
            Color, ShaderType.Normal, 0f, 0f, DrawFrom.CenterGameUnits, DrawLayer.CityMapNodesBySeries );

        if ( MaybeNewlyAccessible )
        {
            R.DrawImage( Game.imgNewText, this.Bounds.CenterX, this.Bounds.CenterY, ColorMath.White,
                ShaderType.Normal, 0f, 0f, DrawFrom.CenterGameUnits, DrawLayer.CityMapNodesBySeries );
        }
        
        
        // The label is centered horizontally under the bottom edge of the bounds.
        if ( IsSuppressed )
        {
            string LockedText = Language.Current.GetValue("Locked");
            ZenmevelSize TextSize = R.MeasureSpriteText( LockedText, BitmapFontType.SpaceExplorerBlackOutline, 15f );
            R.DrawSpriteText( LockedText,
                             this.Bounds.CenterX - TextSize.Width / 2, this.Bounds.Bottom,
                             15f, ColorMath.White, BitmapFontType.SpaceExplorerColoredBlackOutline,
                             DrawIn.GameUnits, DrawLayer.CityMapNodesBySeries );
        }

        ZenmevelPoint MyCenterPoint = this.Bounds.CalculateCenterPoint();
        // Draws one link per neighbor from this node's center.
        for ( int i = 0; i < this.GetNeighborCount(); i++ )
        {
            CityMapNode OtherNode = this.GetNeighborByIndex( i );
            bool ShouldDraw = OtherNode.CalculateShouldDraw();
                
            // When both ends are drawable, only the end with the lower ID draws the link, so a
            // pair is drawn once. When the other end is hidden, this node always draws its own
            // stub.
            if ( OtherNode.PrimaryKeyID <= this.PrimaryKeyID && ShouldDraw )
                continue; //don't draw this twice
            // After the days run out but before a campaign end is detected, links to hidden nodes
            // are left out entirely instead of being drawn as stubs.
            if ( World.Instance.DaysLeft <= 0 && World.Instance.DetectedCampaignEnd == GameEndType.None &&
                 !ShouldDraw )
                continue;
            ZenmevelPoint OtherLocation = OtherNode.Bounds.CalculateCenterPoint();
            // A hidden neighbor gets a line only halfway: for example, this node at (0,0) and the
            // neighbor at (100,40) give an end point of (50,20).
            if ( !ShouldDraw )
            {
                //Averaged location
                OtherLocation.X = ( OtherLocation.X + MyCenterPoint.X ) / 2;
                OtherLocation.Y = ( OtherLocation.Y + MyCenterPoint.Y ) / 2;
            }
            
            // A 2-unit white line at alpha 140 of 255, on the link layer.
            R.DrawLineAngled( MyCenterPoint.X, MyCenterPoint.Y, OtherLocation.X, OtherLocation.Y, 
                            2, ColorMath.FromARGB( 140, 255, 255, 255 ), AnchorLocation.Length, DrawIn.GameUnits, 
                            DrawLayer.CityMapLinksBySeries );
        }
    }

    /// <summary>
    /// After the days run out and before a campaign end is detected, only HQ nodes are drawable.
    /// Otherwise a node is drawable when its fog distance is at most the scouting range plus one. A
    /// search that hits nothing stops at range plus two, so such a node stays hidden.
    /// </summary>
    public bool CalculateShouldDraw()
    {
        if ( World.Instance.DaysLeft <= 0 && World.Instance.DetectedCampaignEnd == GameEndType.None )
        {
            switch ( this.TypeData.Type )
            {
                case CityMapNodeType.HomeCommand:
                case CityMapNodeType.HomeCommandDefense:
                    //skip this one, it's the only node anyone can see yet
                    break;
                default:
                    return false;
            }
        }

        return this.GetFogOfWarDistance() <= World.Instance.CommanderData.GetEffectiveCityMapScoutingRangeBeyondDirect() + 1;
        
    }

    /// <summary>
    /// Order matters: snapshot visibility, report and score, update EXOs, queue loot, change
    /// states, apply the end-of-days wipe, clear fog caches, queue day elapse, then mark newly
    /// visible nodes.
    /// </summary>
    public void ProcessConclusionOfMission( bool WasVictory )
    {
        //first, save a list of nodes we can see; we'll use this later to determine
        //which things to mark as "new".
        List<CityMapNode> VisibleBeforeMission = new List<CityMapNode>();
        // Every IsNewlyAccessible flag is cleared here, so only nodes revealed by this mission
        // carry it afterwards.
        for ( int i = 0; i < World.Instance.AllCityMapNodes.Count; i++ )
        {
            CityMapNode Node = World.Instance.AllCityMapNodes[i];
            Node.IsNewlyAccessible = false;
            if ( Node.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() )
                continue;
            //otherwise, this node is visible!
            VisibleBeforeMission.Add( Node );
        }

        if ( WasVictory )
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("MissionWon"), this.TypeData.Name ), ColorMath.White );
            MissionResultWindow.Instance.AddResultListLine(
                string.Format( Language.Current.GetValue( "MissionWon" ), this.TypeData.Name ) );
            // Winning and losing each add their own score value from the type data.
            World.Instance.TotalScore += this.TypeData.MissionScoreFromWinning;
        }
        else
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("MissionLost"), this.TypeData.Name ), ColorMath.White );
            MissionResultWindow.Instance.AddResultListLine(
                string.Format( Language.Current.GetValue( "MissionLost" ), this.TypeData.Name ) );
            World.Instance.TotalScore += this.TypeData.MissionScoreFromLosing;
        }



        //Reset EXO status.
        if (World.Instance.EnabledConducts.Contains(ConductType.OnlyReplenishAmmoEtcOnLoss))
        {
            // This pass over the EXOs happens only under the OnlyReplenishAmmoEtcOnLoss conduct.
            for (int i = 0; i < World.Instance.AllExoPods.Count; i++)
            {
                ExoPod Exo = World.Instance.AllExoPods[i];
                if ( WasVictory )
                {

                    //On a win, surviving EXOs keep their current health; the others are permanently dead.
                    GameEntity OwnEntity = Exo.GetEntityInMission();
                    // The entity may be missing; that counts the same as zero health and marks the
                    // EXO permanently dead.
                    AIMutableGameEntityData OwnEntityMutable = OwnEntity == null ? null : OwnEntity.GetMutable();
                    if (OwnEntity == null || OwnEntityMutable.CalculateCurrentHealth() <= 0)
                        Exo.IsPermanentlyDead = true;
                    else
                        Exo.ShieldsAtEndOfLastMission = OwnEntityMutable.CalculateCurrentHealth();

                }
                else
                {
                    // A loss restores every EXO, including those dead before, and -1 is written to
                    // their shields.
                    Exo.IsPermanentlyDead = false;
                    Exo.ShieldsAtEndOfLastMission = -1;
                }
            }
        }

        if ( WasVictory )
        {
            World.Instance.MissionAchievementData.CheckForAchievementsFromThisMission( this.TypeData.Type );
            // Loot is queued only outside the multiplayer client.
            if ( Game.Instance.ProcessMode != ProcessMode.MultiplayerClient )
            {
                // The reward scales with the number of remaining map tiles of the named type, for
                // example 3 tiles with a magnitude of 2 queue 6 part grants.
                if ( this.TypeData.PartsRewardBasedOnRemainingNumberOfTile != WorldMapTileType.None )
                {
                    int Count = World.Instance.GetCountOfMapTilesThatMeet( delegate( WorldMapTile Tile )
                    {
                        return Tile.GetMutable().TypeData.TileType == this.TypeData.PartsRewardBasedOnRemainingNumberOfTile;
                    } );
                    if ( Count > 0 )
                    {
                        MissionResultWindow.Instance.AddResultListLine(
                            string.Format( Language.Current.GetValue( "LootObtainedHeader_FromSavedTiles" ), WorldMapTileTypeData.Lookup[(int)this.TypeData.PartsRewardBasedOnRemainingNumberOfTile].Name, Count ) );
                        for ( int i = 0; i < Count; i++ )
                        {
                            for ( int j = 0; j < this.TypeData.PartsRewardMagnitude; j++ )
                            {
                                QueuedAbilityUse NewQueue = QueuedAbilityUse.Create( AbilityType.GrantRandomSystemPart );
                                NewQueue.IntMagnitude = -1;
                                NewQueue.OriginPoint.Y = (int)this.TypeData.MinimumRarityToGrant; //we're smuggling this in this way
                                NewQueue.TargetPoint.X = (int)this.TypeData.Type; //we're smuggling this in this way
                                NewQueue.RelatedBool = true; //we're smuggling this in this way
                                Game.Instance.QueueAbilityUse( NewQueue );
                            }
                        }
                    }
                }
                else
                {
                    // When no tile type is set, the reward scales with the number of EXOs whose
                    // entity is present and above zero health.
                    int Count = 0;
                    for ( int i = 0; i < World.Instance.AllExoPods.Count; i++ )
                    {
                        ExoPod Exo = World.Instance.AllExoPods[i];
                        GameEntity Entity = Exo.GetEntityInMission();
                        if ( Entity == null || Entity.GetMutable().CalculateCurrentHealth() <= 0 ) continue;
                        Count++;
                    }
                    if ( Count > 0 )
                    {
                        MissionResultWindow.Instance.AddResultListLine(
                            string.Format( Language.Current.GetValue( "LootObtainedHeader_FromSurvivingExos" ), Count ) );
                        for ( int i = 0; i < Count; i++ )
                        {
                            for ( int j = 0; j < this.TypeData.PartsRewardMagnitude; j++ )
                            {
                                QueuedAbilityUse NewQueue = QueuedAbilityUse.Create( AbilityType.GrantRandomSystemPart );
                                NewQueue.IntMagnitude = -1;
                                NewQueue.OriginPoint.Y = (int)this.TypeData.MinimumRarityToGrant; //we're smuggling this in this way
                                NewQueue.TargetPoint.X = (int)this.TypeData.Type; //we're smuggling this in this way
                                NewQueue.RelatedBool = true; //we're smuggling this in this way
                                Game.Instance.QueueAbilityUse( NewQueue );
                            }
                        }
                    }
                }
            }
            
            // Each living EXO whose chassis matches the upgrade type gets its own transform, with
            // the pod's ID carried in Magnitude.
            if ( this.UpgradesExoType != GameEntityType.None )
            {
                //upgrade all matching EXOs to the epic version
                for ( int i = 0; i < World.Instance.AllExoPods.Count; i++ )
                {
                    ExoPod ExoData = World.Instance.AllExoPods[i];
                    if ( ExoData.IsPermanentlyDead ) continue;
                    if ( ExoData.ChassisTypeData.Type != this.UpgradesExoType ) continue;
                    
                    QueuedAbilityUse NewQueue = QueuedAbilityUse.Create( AbilityType.TransformExoIntoEpicVersion );
                    NewQueue.Magnitude = ExoData.PrimaryKeyID;
                    Game.Instance.QueueAbilityUse( NewQueue );
                }
            }

            // Salvage raises HQ health by one while it is below the difficulty maximum; at the
            // maximum it lowers the manufacturing level instead.
            if (this.TypeData.Type == CityMapNodeType.Salvage)
            {
                if (World.Instance.HQHealth < World.Instance.Difficulty.MaxHQHealth)
                {
                    World.Instance.HQHealth++;
                    ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("HQHealthIncreased"), World.Instance.HQHealth), ColorMath.White);
                    MissionResultWindow.Instance.AddResultListLine(string.Format(Language.Current.GetValue("HQHealthIncreased"), World.Instance.HQHealth));
                }
                else
                {
                    // The cut is the smaller of 12 and twice the daily increase, capped so the
                    // level never drops below 1 from a start of 1 or more. For example, a daily
                    // increase of 4 gives 8; at level 5 the cap makes it 4, leaving level 1.
                    int magnitude = 12;
                    if (magnitude > World.Instance.Difficulty.ManufacturingLevelIncreasesPerDay * 2)
                        magnitude = World.Instance.Difficulty.ManufacturingLevelIncreasesPerDay * 2;
                    if (magnitude >= World.Instance.ManufacturingLevel)
                        magnitude = World.Instance.ManufacturingLevel - 1;
                    World.Instance.ManufacturingLevel -= magnitude;
                    if (magnitude > 0)
                    {
                        string text = string.Format(Language.Current.GetValue("HQHealthStayedSame_ReducedManufacturing"), magnitude);
                        ZenmevelGUIManager.Instance.AddLocalMessage(text, ColorMath.White);
                        MissionResultWindow.Instance.AddResultListLine(text);
                    }
                    else
                    {
                        ZenmevelGUIManager.Instance.AddLocalMessage(Language.Current.GetValue("HQHealthStayedSame"), ColorMath.White);
                        MissionResultWindow.Instance.AddResultListLine(Language.Current.GetValue("HQHealthStayedSame"));
                    }
                }
            }

            // Set after loot is queued. A FuelDepot win then marks every unattempted neighbor
            // Destroyed.
            this.State = CityMapNodeState.Won;
            if ( this.TypeData.Type == CityMapNodeType.FuelDepot )
            {
                for ( int i = 0; i < this.GetNeighborCount(); i++ )
                {
                    CityMapNode Node = this.GetNeighborByIndex( i );
                    if ( Node.State != CityMapNodeState.NotAttempted ) continue;
                    Node.State = CityMapNodeState.Destroyed;
                }
            }
        }
        else
        {
            // Every loss costs one HQ health. Defeat is queued only outside the client and only if
            // no campaign end has been detected yet.
            World.Instance.HQHealth -= 1;
            World.Instance.CampaignAchievementData.HasHQEverTakenDamage = true;
            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue("HQHealthReduced"), World.Instance.HQHealth ), ColorMath.White );
            MissionResultWindow.Instance.AddResultListLine(
                string.Format( Language.Current.GetValue( "HQHealthReduced" ), World.Instance.HQHealth ) );

            if ( Game.Instance.ProcessMode != ProcessMode.MultiplayerClient &&
                 World.Instance.DetectedCampaignEnd == GameEndType.None &&
                 World.Instance.GetIsCampaignDefeatConditionSatisfied() )
                Game.Instance.QueueAbilityUse( QueuedAbilityUse.Create( AbilityType.DeclareCampaignDefeat ) );

            // Type data can keep a lost node's state as it was, leaving it NotAttempted if it had
            // not been attempted before.
            if ( !this.TypeData.NeverMarkLost )
                this.State = CityMapNodeState.Lost;
        }

        // Once days run out, every unattempted non-HQ node is destroyed so none can be attacked;
        // HomeCommand is retyped to HomeCommandDefense, matching the fixup in ProcessSim.
        if ( World.Instance.DaysLeft <= 0 )
        {
            //fixup the nodes so that we don't allow attacking ANY nodes; we're now in the home terrain, and
            //doing a simple turn of a campaign.
            for ( int i = 0; i < World.Instance.AllCityMapNodes.Count; i++ )
            {
                // HQ nodes are skipped in the wipe but still retyped, as in ProcessSim.
                CityMapNode Node = World.Instance.AllCityMapNodes[i];
                if ( Node.TypeData.IsHQNode )
                {
                    //Don't wipe out the HQ node, but also don't include it in
                    //the general node wipe
                    if ( Node.TypeData.Type == CityMapNodeType.HomeCommand )
                        Node.TypeData = CityMapNodeTypeData.Lookup[(int)CityMapNodeType.HomeCommandDefense];
                    continue;
                }

                if ( Node.State != CityMapNodeState.NotAttempted ) continue;
                Node.State = CityMapNodeState.Destroyed;
            }
        }

        //iterate and wipe out the cached distance for every node; this is the most convenient
        //way to trigger a red screen
        for ( int i = 0; i < World.Instance.AllCityMapNodes.Count; i++ )
            World.Instance.AllCityMapNodes[i].stored_FogOfWarDistance = -1;

        // Under the ShorterCampaign conduct a 1-day mission takes 2 days and flags the
        // achievement.
        int DaysToElapse = this.TypeData.DaysToElapseOnEnd;
        //City Skip Achievement
        bool AchievementJustCompleted = false;
        if ( DaysToElapse == 1 && World.Instance.EnabledConducts.Contains(ConductType.ShorterCampaign))
        {
            DaysToElapse = 2;
            AchievementJustCompleted = true;
        }
        
        // Magnitude carries the day count. IntMagnitude is the sum of X, Y, ID and the type value,
        // for example (120,340), ID 7 and type 3 give 470. OriginPoint.X is 1 only for a win on a
        // type that does not grant levels after the mission, and OriginPoint.Y carries the
        // achievement flag.
        QueuedAbilityUse ElapseDaysQueue = QueuedAbilityUse.Create( AbilityType.ElapseDays );
        ElapseDaysQueue.Magnitude = DaysToElapse;
        ElapseDaysQueue.IntMagnitude = this.Location.X + this.Location.Y + this.PrimaryKeyID + (int)this.TypeData.Type;
        ElapseDaysQueue.OriginPoint.X = ( this.TypeData.AreLevelsGrantedAfterThisMission || !WasVictory ) ? 0 : 1;
        ElapseDaysQueue.OriginPoint.Y = AchievementJustCompleted ? 1 : 0;
        // Only queued outside the multiplayer client.
        if ( Game.Instance.ProcessMode != ProcessMode.MultiplayerClient )
            Game.Instance.QueueAbilityUse( ElapseDaysQueue );

        //now test everything again for visibility.
        for ( int i = 0; i < World.Instance.AllCityMapNodes.Count; i++ )
        {
            // The fog caches were cleared above, so these distances reflect the new node states;
            // any node within deployment range now that was not in the snapshot is marked new.
            CityMapNode Node = World.Instance.AllCityMapNodes[i];
            if ( Node.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() )
                continue;
            //otherwise, this node is visible!
            if ( VisibleBeforeMission.Contains( Node ) ) continue;
            Node.IsNewlyAccessible = true;
        }
    }

    #region Workers
    /// <summary>
    /// Scratch list shared by every node; GetFogOfWarDistance clears it before and after each
    /// search.
    /// </summary>
    private static readonly List<CityMapNode> temp_GetFogOfWarDistance = new List<CityMapNode>();
    /// <summary>
    /// -1 means not yet computed; ProcessConclusionOfMission resets every node to -1.
    /// </summary>
    private int stored_FogOfWarDistance = -1;
    /// <summary>
    /// Breadth-first search from this node that counts passes until an attempted or HQ node is in
    /// the list, capped at scouting range plus two. If this node is itself attempted the result is
    /// 0. If a direct neighbor is the HQ, pass 0 adds it and pass 1 finds it, giving 1.
    /// </summary>
    public int GetFogOfWarDistance()
    {
        if ( this.stored_FogOfWarDistance == -1 )
        {
            temp_GetFogOfWarDistance.Clear();
            temp_GetFogOfWarDistance.Add( this );
            int Distance = 0;
            for ( ; Distance < World.Instance.CommanderData.GetEffectiveCityMapScoutingRangeBeyondDirect() + 2; Distance++ )
            {
                int Count = temp_GetFogOfWarDistance.Count; //setting this so that new stuff we add doesn't get check this loop
                bool HitEnemy = false;
                // Each pass rescans from index 0, so a node added on pass d is first tested on
                // pass d+1, which is why a hit counts one more than its hop count.
                for ( int x = 0; x < Count; x++ )
                {
                    CityMapNode Node = temp_GetFogOfWarDistance[x];
                    if ( Node.State != CityMapNodeState.NotAttempted || Node.TypeData.IsHQNode )
                    {
                        //if we hit an enemy, we're done. Don't scan any of its neighbors
                        HitEnemy = true;
                        break;
                    }
					
                    for ( int y = 0; y < Node.GetNeighborCount(); y++ )
                    {
                        CityMapNode Neighbor = Node.GetNeighborByIndex( y );
                        // Contains is a linear scan, so each pass costs time that grows with the
                        // square of the list size.
                        if ( temp_GetFogOfWarDistance.Contains( Neighbor ) ) continue; //don't re-add the same thing over and over
                        temp_GetFogOfWarDistance.Add( Neighbor );
                    }
                }

                if ( HitEnemy )
                {
                    break;
                }
            }
            // The result stays cached until something sets the field back to -1.
            this.stored_FogOfWarDistance = Distance;
            temp_GetFogOfWarDistance.Clear();
        }

        return this.stored_FogOfWarDistance;
    }

    /// <summary>
    /// 0 is the smallest result the search can produce, so the node passes the range comparisons in
    /// this class until the cache is reset.
    /// </summary>
    public void Debug_SuppressFogOfWar()
    {
        this.stored_FogOfWarDistance = 0;
    }
    #endregion

    public delegate bool EvaluatorDelegate( CityMapNode ItemToEvaluate );
    #region Pathfinding Variables
    /// <summary>
    /// Per-node scratch fields for searches; SerializeTo does not write them, so they do not
    /// survive a save or a network transfer.
    /// </summary>
    public int TempPathfinding_CumulativeCost = 0;
    public CityMapNode TempPathfinding_ParentTile = null;
    public int TempPathfinding_PathfindingCall = 0;
    public bool TempPathfinding_InOpenList = false;
    public bool TempPathfinding_InClosedList = false;
    #endregion

    /// <summary>
    /// More unserialized scratch values, public so that code outside the node can write them.
    /// </summary>
    public int WorkingInt = 0;
    public int WorkingDistance = 0;
    public int WorkingDistance2 = 0;
    public int DuringMapgen_DistanceToHQ = 0;
    public bool WorkingHasBeenChecked = false;
}
