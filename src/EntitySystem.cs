using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class EntitySystem {
  public readonly int PrimaryKeyID;

  /// <summary>What type of system is this.</summary>
  public EntitySystemTypeData TypeData;
  //ok...so...I want to have cached the official player systems for all my systems mutable data...as well as all the systems mutable data.
  private AIMutableSystemData MutableOfficial;
  private AIMutableSystemData MutableAI;

  /// <summary>The modules can run anywhere from 6 to 10.  They should all be the same size.</summary>
  public readonly List<SystemModule> Modules = new List<SystemModule>();
  /// <summary>If this is for a system on an entity, then this will be set and point at that entity.  This could be a FUBAR or a BISON or anything that has systems.</summary>
  public GameEntity ParentEntity = null;

  #region constructor and factory
  private EntitySystem( int PrimaryKeyID, EntitySystemType Type, GameEntity ParentEntity ) {
    this.PrimaryKeyID = PrimaryKeyID;
    TypeData = EntitySystemTypeData.Lookup[(int)Type];
    MutableOfficial = new AIMutableSystemData( this, false );
    MutableAI = new AIMutableSystemData( this, true );
    SetParentEntity( ParentEntity );
    // One null entry per slot from the type data, so Modules.Count is fixed by the type and an
    // empty slot is null.
    for ( int i = 0; i < TypeData.ModuleSlots.Count; i++ )
      Modules.Add( null );
    PreloadAllImages();
  }
  /// <summary>This is used to make a new chunk of data that did not *EXIST* before.  Will call CreateNewPostProcessing, which will be overridden by subclasses for more complex stuff, before the return.</summary>
  public static EntitySystem CreateNewOnServerOnly( EntitySystemType Type, GameEntity ParentEntity ) {
    // New primary keys are only handed out outside multiplayer client mode; a client calling this
    // gets an exception.
    if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
      throw new Exception( "CreateNewOnServerOnly called on client!" );

    int NewPrimaryKeyID = World.Instance.GetNextEntitySystemPrimaryKeyID();
    EntitySystem ToReturn = CreateNewWithExistingID( NewPrimaryKeyID, Type, ParentEntity );
    return ToReturn;
  }
  /// <summary>This is used to make a new EntitySystem with an existing primary key ID in the case that it was already present in the file (or somesuch).  It will call CreateNewPostProcessing, which will be overridden by subclasses for more complex stuff, before the return.</summary>
  public static EntitySystem CreateNewWithExistingID( int ID, EntitySystemType Type, GameEntity ParentEntity ) {
    EntitySystem ToReturn = new EntitySystem( ID, Type, ParentEntity );
    ToReturn.CreateNewPostProcessing();
    return ToReturn;
  }
  private void CreateNewPostProcessing() {
    //this is just to prevent lint errors and possible future use... nothing to do here for now
  }
  #endregion
  #region serialize, debug graph, overrides
  /// <summary>
  /// DeserializeFrom reads the fields in exactly this order. Each slot is written as a 0 or 1 flag,
  /// and a module's data follows only after a 1. Change both methods together.
  /// </summary>
  public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork ) {
    Buffer
      .AddItem( (int)TypeData.Type )
      .AddItem( PrimaryKeyID )
      .AddItem( MutableOfficial.AmmoSpent )
      .AddItem( MutableOfficial.IsDisabled );
    Buffer.AddItem( Modules.Count );
    for ( int i = 0; i < Modules.Count; i++ ) {
      if ( Modules[i] == null ) {
        Buffer.AddItem( 0 );
        continue;
      }
      Buffer.AddItem( 1 );
      Modules[i]
        .SerializeTo( Buffer, IsForSendingOverNetwork );
    }
  }
  /// <summary>
  /// Slots come from the type data, not from the file. A deprecated module, or a slot index past
  /// the current slot count, is read and then dropped, so the following data stays aligned and that
  /// slot stays empty.
  /// </summary>
  public static EntitySystem DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion, GameEntity ParentEntity ) {
    EntitySystemType Type = (EntitySystemType)InputBuffer.ReadInt32();
    int PrimaryKeyID = InputBuffer.ReadInt32();
    EntitySystem ToReturn = new EntitySystem( PrimaryKeyID, Type, ParentEntity );
    ToReturn
      .MutableOfficial
      .AmmoSpent = InputBuffer.ReadInt32();
    ToReturn
      .MutableOfficial
      .IsDisabled = InputBuffer.ReadInt32();
    int Count = InputBuffer.ReadInt32();
    for ( int i = 0; i < Count; i++ ) {
      int HasModuleInSlot = InputBuffer.ReadInt32();
      if ( HasModuleInSlot == 0 ) continue;

      SystemModule Module = SystemModule.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion, ToReturn );
      if ( Module.TypeData.IsDeprecated ) continue;

      if ( ToReturn.Modules.Count > i )
        ToReturn.Modules[i]
          = Module;
    }
    // Raises the world's last-used key so that IDs handed out later never clash with loaded ones.
    if ( ToReturn.PrimaryKeyID > World.Instance.GlobalLastEntitySystemPrimaryKeyID )
      World.Instance.GlobalLastEntitySystemPrimaryKeyID = ToReturn.PrimaryKeyID;
    return ToReturn;
  }
  public void PreloadAllImages() {
    TypeData
      .PreloadAllImages();
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      //this is the one place this can happen, as we have to initialize the slots with blanks so it knows how many there are, but then
      //we want blanks in that case, obviously
      if ( Module == null ) continue;

      Module
        .PreloadAllImages();
    }
  }
  #endregion
  #region data extraction and calculation
  /// <summary>This is used to get pretty much *ALL* data relating to a system.  Just pass in a bool saying whether you want the AI version or the Official version.</summary>
  public AIMutableSystemData GetMutable( bool IsForAI ) {
    return IsForAI ? MutableAI : MutableOfficial;
  }
  /// <summary>
  /// Empty slots are skipped. Only modules that are present get their AI copy refreshed.
  /// </summary>
  public void CopyAllMutableFromOfficialToForAI() {
    MutableOfficial
      .CopyTo( MutableAI );
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      //no need to copy empty slots
      if ( Module == null ) continue;

      Module
        .CopyAllMutableFromOfficialToForAI();
    }
  }
  #endregion
  public SystemModule FindModuleByPrimaryKeyID( int ModuleID ) {
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      if ( Module == null ) continue;
      if ( Module.PrimaryKeyID != ModuleID )
        continue;
      return Module;
    }
    return null;
  }
  public void SetParentEntity( GameEntity Entity ) {
    ParentEntity = Entity;
  }
  /// <summary>
  /// The copy keeps the same PrimaryKeyID and gets module copies owned by it. Its mutable data is
  /// built new, not copied from this system.
  /// </summary>
  public EntitySystem GetDeepCopyFor( GameEntity Entity ) {
    EntitySystem ToReturn = new EntitySystem( PrimaryKeyID, TypeData.Type, Entity );
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      if ( Module == null ) continue;

      ToReturn.Modules[i]
        = Module
          .GetDeepCopyFor( ToReturn );
    }
    return ToReturn;
  }
  /// <summary>
  /// This one list is shared by every call and cleared at the start of each. Callers must use the
  /// returned list before calling WriteStatsToLabelArray again.
  /// </summary>
  private static readonly List<ModuleEffectType> result_WriteStatsToLabelArray
    = new List<ModuleEffectType>();


  /// <summary>
  /// Fills labels from NextBufferIndex onward, in display order, for each stat that the comparison
  /// block draws. Returns the effect types that got a line. It stops once the labels run out, so
  /// later stats are silently left out.
  /// </summary>
  public List<ModuleEffectType> WriteStatsToLabelArray( ZenmevelDoubleBufferedLabel[] BufferLabels, int NextBufferIndex, SystemModule ProposedModule, int ProposedModuleSlotIndex, params ModuleEffectType[] AlwaysDrawTheseTypes ) {
    result_WriteStatsToLabelArray.Clear();
    bool IsFirstExoWideLine = true;
    bool IsFirstSystemSpecificLine = true;

    for ( int i = 0; i < ModuleEffectTypeData.ListByDisplayOrder.Count; i++ ) {
      ModuleEffectTypeData TypeData = ModuleEffectTypeData.ListByDisplayOrder[i];
      if ( !TypeData.StatDrawsInPartComparisonBlock )
        continue;

      string PrefixString = "";
      // Subheaders are only added when no types are forced. A forced list therefore gives bare
      // stat lines.
      if ( AlwaysDrawTheseTypes == null || AlwaysDrawTheseTypes.Length <= 0 ) {
        if ( IsFirstExoWideLine && !TypeData.IsSystemScopeStat )
          PrefixString = Language.Current.GetValue( "ExoWideStatsSubHeader" );
        if ( IsFirstSystemSpecificLine && TypeData.IsSystemScopeStat )
          PrefixString = Language.Current.GetValue( "SystemSpecificStatsSubHeader" );
      }
      bool Drew = false;
      if ( TypeData.SystemStatsValueIntDelegate != null ) {
        Drew = Helper_CheckForWritingStatAndComparisonToBuffer(
          BufferLabels,
          ref NextBufferIndex,
          ProposedModule,
          ProposedModuleSlotIndex,
          TypeData.SystemStatsLocaKey,
          TypeData.SystemStatsValueIntDelegate,
          TypeData.SystemStatsShowIncreaseInRed,
          PrefixString,
          ZenmevelArrayMethods.Contains<ModuleEffectType>( AlwaysDrawTheseTypes, TypeData.Type )
          );
      } else if ( TypeData.SystemStatsValueFloatDelegate != null ) {
        Drew = Helper_CheckForWritingStatAndComparisonToBuffer(
          BufferLabels,
          ref NextBufferIndex,
          ProposedModule,
          ProposedModuleSlotIndex,
          TypeData.SystemStatsLocaKey,
          TypeData.SystemStatsValueFloatDelegate,
          TypeData.SystemStatsShowIncreaseInRed,
          PrefixString,
          ZenmevelArrayMethods.Contains<ModuleEffectType>( AlwaysDrawTheseTypes, TypeData.Type )
          );
      }
      if ( Drew ) result_WriteStatsToLabelArray.Add( TypeData.Type );
      // Only the first drawn line of each group gets its subheader. A drawn system-scope line also
      // clears the exo-wide flag, so an exo-wide line after it gets no header.
      if ( Drew ) {
        IsFirstExoWideLine = false;
        if ( IsFirstSystemSpecificLine && TypeData.IsSystemScopeStat )
          IsFirstSystemSpecificLine = false;
      }
      if ( NextBufferIndex >= BufferLabels.Length )
        break;
    }
    return result_WriteStatsToLabelArray;
  }
  private bool Helper_CheckForWritingStatAndComparisonToBuffer( ZenmevelDoubleBufferedLabel[] BufferLabels, ref int NextBufferIndex, SystemModule ProposedModule, int ProposedModuleSlotIndex, string locaKey, EntitySystem.HelperDelegate_GetIntValueFromMutable valueDelegate, bool ShowIncreaseInRed, string PrefixStringIfActuallyDrawingLine, bool DrawEvenIfNoChange ) {
    bool ProposedModuleSlotIndexIsValid = ProposedModuleSlotIndex >= 0 && ProposedModuleSlotIndex < Modules.Count;
    int CurrentStatValue = valueDelegate( this.MutableOfficial );
    int ProposedStatValueWhenEquipped;
    if ( ProposedModuleSlotIndexIsValid )
      ProposedStatValueWhenEquipped
        = GetWhatStatWouldBeWithModuleSwap(
          this,
          ProposedModuleSlotIndex,
          ProposedModule,
          valueDelegate );
    else
      ProposedStatValueWhenEquipped
        = CurrentStatValue;

    return Helper_CheckForWritingStatToBuffer( BufferLabels, ref NextBufferIndex, CurrentStatValue, ProposedStatValueWhenEquipped, locaKey, ShowIncreaseInRed,
                                               PrefixStringIfActuallyDrawingLine, DrawEvenIfNoChange );
  }
  public int GetWhatStatWouldBeWithModuleSwap_Int( EntitySystem SystemWithSlot, int ProposedModuleSlotIndex, SystemModule ProposedModule, ModuleEffectType EffectType ) {
    EntitySystem.HelperDelegate_GetIntValueFromMutable valueDelegate = ModuleEffectTypeData.Lookup[(int)EffectType].SystemStatsValueIntDelegate;
    return GetWhatStatWouldBeWithModuleSwap( SystemWithSlot, ProposedModuleSlotIndex, ProposedModule, valueDelegate );
  }
  /// <summary>
  /// Previews a stat by putting ProposedModule into the slot for a moment, reading the value, and
  /// then putting everything back. Callers see no lasting change, but the slot and both modules'
  /// parent systems are changed while the delegate runs. The value is always read from this
  /// system's official mutable data. An index outside the slots returns 0.
  /// </summary>
  public int GetWhatStatWouldBeWithModuleSwap( EntitySystem SystemWithSlot, int ProposedModuleSlotIndex, SystemModule ProposedModule, EntitySystem.HelperDelegate_GetIntValueFromMutable valueDelegate ) {
    if ( ProposedModuleSlotIndex < 0 || ProposedModuleSlotIndex >= SystemWithSlot.Modules.Count )
      return 0;

    SystemModule extantModule = SystemWithSlot.Modules[ProposedModuleSlotIndex];
    // A module that may not go in this system is treated as an empty slot, so the preview shows
    // the stat with the slot cleared.
    if ( ProposedModule != null && !ProposedModule.GetIsEligibleToGoIn( SystemWithSlot ) )
      ProposedModule = null;

    // The slot is filled before the parents are reassigned, and the restore below runs in reverse
    // order. This leaves the extant module owned by this system again and the proposed module with
    // no parent.
    SystemWithSlot.Modules[ProposedModuleSlotIndex] = ProposedModule;
    if ( extantModule != null ) extantModule.SetParentSystem( null );
    if ( ProposedModule != null ) ProposedModule.SetParentSystem( SystemWithSlot );

    int valueWouldBe = valueDelegate( MutableOfficial );

    if ( extantModule != null ) extantModule.SetParentSystem( SystemWithSlot );
    if ( ProposedModule != null ) ProposedModule.SetParentSystem( null );
    SystemWithSlot.Modules[ProposedModuleSlotIndex] = extantModule;

    return valueWouldBe;
  }
  public float GetWhatStatWouldBeWithModuleSwap_Float( EntitySystem SystemWithSlot, int ProposedModuleSlotIndex, SystemModule ProposedModule, ModuleEffectType EffectType ) {
    EntitySystem.HelperDelegate_GetFloatValueFromMutable valueDelegate = ModuleEffectTypeData.Lookup[(int)EffectType].SystemStatsValueFloatDelegate;
    return GetWhatStatWouldBeWithModuleSwap( SystemWithSlot, ProposedModuleSlotIndex, ProposedModule, valueDelegate );
  }
  /// <summary>
  /// Float twin of the int preview above, with the same temporary swap and restore. Keep the two in
  /// step.
  /// </summary>
  public float GetWhatStatWouldBeWithModuleSwap( EntitySystem SystemWithSlot, int ProposedModuleSlotIndex, SystemModule ProposedModule, EntitySystem.HelperDelegate_GetFloatValueFromMutable valueDelegate ) {
    // An index outside the slots returns 0f, not the current value.
    if ( ProposedModuleSlotIndex < 0 || ProposedModuleSlotIndex >= SystemWithSlot.Modules.Count )
      return 0f;

    SystemModule extantModule = SystemWithSlot.Modules[ProposedModuleSlotIndex];
    if ( ProposedModule != null && !ProposedModule.GetIsEligibleToGoIn( SystemWithSlot ) )
      ProposedModule = null;

    SystemWithSlot.Modules[ProposedModuleSlotIndex] = ProposedModule;
    if ( extantModule != null ) extantModule.SetParentSystem( null );
    if ( ProposedModule != null ) ProposedModule.SetParentSystem( SystemWithSlot );

    float valueWouldBe = valueDelegate( MutableOfficial );

    if ( extantModule != null ) extantModule.SetParentSystem( SystemWithSlot );
    if ( ProposedModule != null ) ProposedModule.SetParentSystem( null );
    SystemWithSlot.Modules[ProposedModuleSlotIndex] = extantModule;

    return valueWouldBe;
  }

  /// <summary>
  /// Int stat line. Skipped when the value does not change, unless it is forced. It is always
  /// skipped when both values are 0. Returns true whenever it used at least one label.
  /// </summary>
  private static bool Helper_CheckForWritingStatToBuffer( ZenmevelDoubleBufferedLabel[] BufferLabels, ref int NextBufferIndex, int currentStatValue, int proposedStatValue, string statLocaKey,
                                                          bool ShowIncreaseInRed, string PrefixStringIfActuallyDrawingLine, bool DrawEvenIfNoChange ) {
    if ( currentStatValue == proposedStatValue && !DrawEvenIfNoChange ) return false;
    if ( currentStatValue == 0 && proposedStatValue == 0 ) return false;

    // The prefix takes a label of its own with no tooltip. If that uses the last label, the stat
    // line is dropped but true is still returned.
    if ( PrefixStringIfActuallyDrawingLine != "" ) {
      BufferLabels[NextBufferIndex].Buffer.Add( PrefixStringIfActuallyDrawingLine );
      BufferLabels[NextBufferIndex].SetMouseoverDelegate( null );
      if ( ++NextBufferIndex >= BufferLabels.Length )
        return true;
    }

    BufferLabels[NextBufferIndex].Buffer.Add( string.Format( Language.Current.GetValue( statLocaKey ), currentStatValue ) );
    if ( currentStatValue != proposedStatValue ) {
      string proposedColor = ColorMath.WhiteString;
      // With ShowIncreaseInRed, going up is shown red and going down green, for stats where lower
      // is better.
      if ( proposedStatValue > currentStatValue ) proposedColor = ShowIncreaseInRed ? ColorMath.LightRedString : ColorMath.LightGreenString;
      else if ( proposedStatValue < currentStatValue ) proposedColor = ShowIncreaseInRed ? ColorMath.LightGreenString : ColorMath.LightRedString;
      BufferLabels[NextBufferIndex].Buffer.Add( proposedColor ).Add( " =>" ).Add( proposedStatValue ).Add( ColorMath.WhiteString );
    }

    // The tooltip shows only the current value, not the proposed one.
    BufferLabels[NextBufferIndex].SetMouseoverDelegate( () => {
      ZenmevelGUIManager.Instance.AddLineToNextTooltip( string.Format( Language.Current.GetValue( statLocaKey ), currentStatValue ) + "\n\n" + Language.Current.GetValue( statLocaKey + "_Desc" ),
                                                     TooltipLinePriorityType.Normal );
    } );
    NextBufferIndex++;

    return true;
  }
  private bool Helper_CheckForWritingStatAndComparisonToBuffer( ZenmevelDoubleBufferedLabel[] BufferLabels, ref int NextBufferIndex, SystemModule ProposedModule, int ProposedModuleSlotIndex, string locaKey, EntitySystem.HelperDelegate_GetFloatValueFromMutable valueDelegate, bool ShowIncreaseInRed, string PrefixStringIfActuallyDrawingLine, bool DrawEvenIfNoChange ) {
    bool ProposedModuleSlotIndexIsValid = ProposedModuleSlotIndex >= 0 && ProposedModuleSlotIndex < Modules.Count;
    float CurrentStatValue = valueDelegate( this.MutableOfficial );
    float ProposedStatValueWhenEquipped;
    if ( ProposedModuleSlotIndexIsValid )
      ProposedStatValueWhenEquipped
        = GetWhatStatWouldBeWithModuleSwap( this, ProposedModuleSlotIndex, ProposedModule, valueDelegate );
    else
      ProposedStatValueWhenEquipped
        = CurrentStatValue;

    return Helper_CheckForWritingStatToBuffer( BufferLabels, ref NextBufferIndex, CurrentStatValue, ProposedStatValueWhenEquipped, locaKey, ShowIncreaseInRed, PrefixStringIfActuallyDrawingLine, DrawEvenIfNoChange );
  }

  /// <summary>
  /// Float stat line, shown as a whole percentage: 0.255 is shown as "26". Skipped when the value does
  /// not change, unless it is forced; unlike the int version, a forced line is drawn at 0 too.
  /// </summary>
  private static bool Helper_CheckForWritingStatToBuffer( ZenmevelDoubleBufferedLabel[] BufferLabels, ref int NextBufferIndex, float currentStatValue, float proposedStatValue, string statLocaKey,
                                                          bool ShowIncreaseInRed, string PrefixStringIfActuallyDrawingLine, bool DrawEvenIfNoChange ) {
    if ( currentStatValue == proposedStatValue && !DrawEvenIfNoChange )
      return false;

    if (PrefixStringIfActuallyDrawingLine != "") {
      BufferLabels[NextBufferIndex].Buffer.Add(PrefixStringIfActuallyDrawingLine);
      BufferLabels[NextBufferIndex].SetMouseoverDelegate(null);
      if (++NextBufferIndex >= BufferLabels.Length)
        return true;
    }

    // The value is multiplied by 100 and formatted with "0", so the localized format string gets a
    // rounded string, not a number.
    BufferLabels[NextBufferIndex].Buffer.Add( string.Format( Language.Current.GetValue( statLocaKey ), ( currentStatValue * 100f).ToString( "0" ) ) );
    if ( currentStatValue != proposedStatValue ) {
      string proposedColor = ColorMath.WhiteString;
      if ( proposedStatValue > currentStatValue ) proposedColor = ShowIncreaseInRed ? ColorMath.LightRedString : ColorMath.LightGreenString;
      else if ( proposedStatValue < currentStatValue ) proposedColor = ShowIncreaseInRed ? ColorMath.LightGreenString : ColorMath.LightRedString;
      BufferLabels[NextBufferIndex].Buffer.Add( proposedColor ).Add( " =>" ).Add( ( proposedStatValue * 100f ).ToString( "0" ) ).Add( ColorMath.WhiteString );
    }

    BufferLabels[NextBufferIndex].SetMouseoverDelegate( () => {
      ZenmevelGUIManager.Instance.AddLineToNextTooltip( string.Format( Language.Current.GetValue( statLocaKey ), ( currentStatValue * 100f ).ToString( "0" ) ) + "\n\n" + Language.Current.GetValue( statLocaKey + "_Desc" ),
        TooltipLinePriorityType.Normal );
    } );
    NextBufferIndex++;

    return true;
  }
  public delegate int HelperDelegate_GetIntValueFromMutable( AIMutableSystemData Mutable );
  public delegate float HelperDelegate_GetFloatValueFromMutable( AIMutableSystemData Mutable );

  /// <summary>Note that this returns power consumption as a *POSITIVE* value!</summary>
  public int GetEffectivePowerConsumption() {
    int Reduction = Mathf.RoundToInt(GetMutable(false).GetSumOfAllEffectsOfType(ModuleEffectType.ReducesSystemPowerUsage));
    int TotalConsumption = 0;
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      if ( Module == null ) continue;
      if ( Module.PowerBalanceImpact >= 0 ) continue; //we want to check for negative only here

      int Adjusted = -Module.PowerBalanceImpact - Reduction;
      if ( Adjusted <= 0 ) continue; //so we don't accidentally wind up adding something instead
      TotalConsumption += Adjusted;
    }
    return TotalConsumption;
  }
  /// <summary>
  /// Generation gets no reduction. Modules with an impact of zero count toward neither total.
  /// </summary>
  public int GetEffectivePowerGeneration() {
    int TotalGeneration = 0;
    for ( int i = 0; i < Modules.Count; i++ ) {
      SystemModule Module = Modules[i];
      if ( Module == null ) continue;
      if ( Module.PowerBalanceImpact <= 0 ) continue; //we want to check for positive only here

      TotalGeneration += Module.PowerBalanceImpact;
    }
    return TotalGeneration;
  }
  /// <summary>
  /// Prefers the parent entity; otherwise falls back to the exo pod that holds this system. Returns
  /// null when neither exists.
  /// </summary>
  public GameEntityTypeData GetEffectiveParentEntityTypeData() {
    if ( ParentEntity != null ) return ParentEntity.TypeData;
    ExoPod Exo = GetParentExo();
    if ( Exo != null ) return Exo.ChassisTypeData;
    return null; //should not be reachable!
  }
  public List<EntitySystem> GetEffectiveParentSystemList() {
    if ( ParentEntity != null ) return ParentEntity.Systems;
    ExoPod Exo = GetParentExo();
    if ( Exo != null ) return Exo.Systems;
    return null; //should not be reachable!
  }
  /// <summary>
  /// Linear search over every exo pod, matched by PrimaryKeyID rather than by reference. Returns
  /// null when no pod holds a system with this ID.
  /// </summary>
  public ExoPod GetParentExo() {
    for ( int i = 0; i < World.Instance.AllExoPods.Count; i++ ) {
      ExoPod Exo = World.Instance.AllExoPods[i];
      for ( int j = 0; j < Exo.Systems.Count; j++ ) {
        EntitySystem System = Exo.Systems[j];
        if ( System == null || System.PrimaryKeyID != this.PrimaryKeyID ) continue;
        return Exo;
      }
    }
    return null;
  }
  public SystemModule GetModuleByIndex( int Index ) {
    if ( Index < 0 || Index >= Modules.Count ) return null;
    return Modules[Index];
  }


  /// <summary>This returns a map of each tile affected by the AOE of the system (which could be just one tile if there is no AOE effect). The keys are the primary key ids of the map tiles on the
  /// current planetside world, and the values are multipliers, where 1 means full damage.  AIs do have the ability to set this so they can take the default one and look at alternate modes
  /// for potential things to do.</summary>
  public ZenmevelSparseLookup<int, float> GetTilesAffectedByAOE( bool IsForAI, WorldMapTile TargetTile, bool UsingAlternateFireMode ) {
    ZenmevelSparseLookup<int, float> ToReturn = ZenmevelSparseLookup<int, float>.Create();
    AIMutableGameEntityData entData = ParentEntity.GetMutable( IsForAI );
    AIMutableSystemData sysData = this.GetMutable( IsForAI );

    // These are read before the null check on the shooter's tile, so they run even when the method
    // returns empty.
    int spreadRadius = sysData.GetMaxAreaToCheckForSplashRadius();
    WorldMapTile baseTargetTile = sysData.GetBaseTileForSplash( TargetTile );
    AOEType aoeType = sysData.GetEffectiveAreaOfEffectType();
    if ( entData.CurrentMapTile == null )
      return ToReturn; //nothing to do here!

    #region Process each configuration type
    switch ( aoeType ) {
      case AOEType.Radial:
      case AOEType.Conical: //same algorithm as direct
      case AOEType.Ring: { //ditto
          // Breadth-first spread from the target tile. j carries over between rings, so ring i
          // only expands the tiles added during ring i-1. Tiles already marked are never
          // overwritten, which keeps the nearest, strongest multiplier.
          ToReturn[TargetTile.MapTilePrimaryKeyID] = 1f;

          int j = 0;
          for ( int i = 0; i < spreadRadius; i++ ) {
            int pairCount = ToReturn.GetPairCount();
            int distance = i + 1;
            // pairCount is captured before the loop, so tiles added in this pass wait for the next
            // ring.
            for ( ; j < pairCount; j++ ) { //note: this is being done as a for loop, so the j being cached out of the parent can happen!
              ZenmevelSparseLookupPair<int, float> pair = ToReturn.GetPairByIndex( j );
              WorldMapTile thisTile = World.Instance.FindMapTileByPrimaryKeyID( pair.Key );

              for ( FourDirection dir = FourDirection.North; dir < FourDirection.Length; dir++ ) {
                WorldMapTile thisNeighbor = thisTile.GetNeighborByDirection( dir );
                if ( thisNeighbor == null ) continue;
                if ( thisNeighbor.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) continue;
                if ( ToReturn[thisNeighbor.MapTilePrimaryKeyID] != 0.0f ) continue;

                float value = 0f;
                switch ( aoeType ) {
                  case AOEType.Radial:
                    value = Configuration.GetSplashDamageMultiplierForDistance( distance );
                    break;
                  case AOEType.Ring:
                    // Ring only gives a value at exactly spreadRadius. Tiles nearer than that are
                    // marked -1, so the spread goes on through them, and dropped at the end.
                    value = distance != spreadRadius ? -1f : Configuration.GetSplashDamageMultiplierForDistance( distance );
                    break;
                  case AOEType.Conical:
                    //if it is closer than the target tile is, we're not going to hit it!
                    if ( thisNeighbor.GetManhattanTo( entData ) < TargetTile.GetManhattanTo( entData ) )
                      continue;
                    value = Configuration.GetSplashDamageMultiplierForDistance( distance );
                    break;
                }
                if ( value == 0f )
                  continue;

                ToReturn[thisNeighbor.MapTilePrimaryKeyID] = value;
              }
            }
          }
          for ( int i = ToReturn.GetPairCount() - 1; i >= 0; i-- )
            if ( ToReturn.GetPairByIndex( i ).Value < 0f )
              ToReturn.RemovePairByKey( ToReturn.GetPairByIndex( i ).Key );
          break;
        }
      // The axis is chosen from the larger of the offsets from shooter to target. For example,
      // shooter (0,0) and target (2,5) give a vertical line. Alternate fire turns the line to lie
      // across that axis.
      case AOEType.Line: { //only direct splash config this way
          int dx = Mathf.Abs( entData.CurrentMapTile.WorldMapCoordinateCol - baseTargetTile.WorldMapCoordinateCol );
          int dy = Mathf.Abs( entData.CurrentMapTile.WorldMapCoordinateRow - baseTargetTile.WorldMapCoordinateRow );
          //whether this is vertical or not
          bool vertical = dy > dx;
          if ( UsingAlternateFireMode )
            vertical = !vertical;

          int plus1minus2 = 0;
          for ( plus1minus2 = 0; plus1minus2 < 2; plus1minus2++ ) {
            // Both passes start at i = 0, so the target tile is written twice with the multiplier
            // for distance 0. Each direction stops at the first missing or out-of-bounds tile.
            for ( int i = 0; i <= spreadRadius; i++ ) {
              int dir = i;
              if ( plus1minus2 == 1 )
                dir = -dir;
              ZenmevelPoint coord = TargetTile.GetWorldCoordinatesAsZenmevelPoint();
              if ( vertical )
                coord.Y += dir;
              else
                coord.X += dir;
              WorldMapTile tile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( coord );
              if ( tile == null ) break;
              if ( tile.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) break;//going out of bounds means this direction is done

              float value = Configuration.GetSplashDamageMultiplierForDistance( i );
              if ( value <= 0f )
                continue;

              ToReturn[tile.MapTilePrimaryKeyID] = value;
            }
          }
          break;
        }
      case AOEType.Diagonal: { //only direct splash config this way
          for ( int plus1minus2 = 0; plus1minus2 < 4; plus1minus2++ ) {
            // Four diagonal arms, one per pass with the signs (+,+), (-,+), (+,-) and (-,-). Here
            // i stops short of spreadRadius, while in Line it goes up to and including it.
            for ( int i = 0; i < spreadRadius; i++ ) {
              int dirX = i;
              int dirY = i;
              if ( plus1minus2 == 1 || plus1minus2 == 3 )
                dirX = -dirX;
              if ( plus1minus2 == 2 || plus1minus2 == 3 )
                dirY = -dirY;
              ZenmevelPoint coord = TargetTile.GetWorldCoordinatesAsZenmevelPoint();
              coord.X += dirX;
              coord.Y += dirY;
              WorldMapTile tile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( coord );
              if ( tile == null ) break;
              if ( tile.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) break;//going out of bounds means this direction is done

              float value = Configuration.GetSplashDamageMultiplierForDistance( i );
              if ( value <= 0f )
                continue;

              ToReturn[tile.MapTilePrimaryKeyID] = value;
            }
          }
          break;
        }
      // Cone that grows out from the shooter's own tile. Example: manhattan 4 with range 8 gives a
      // percent of 0.5 and a cone multiplier of 0.665. A splash radius of 3 then gives a
      // half-angle of 3*10*0.665 = 19.95 degrees, clamped to between 10 and 120.
      case AOEType.ShotgunConical: {
          int manhattanToTarget = entData.CurrentMapTile.GetManhattanTo( TargetTile );
          int attackRange = sysData.GetEffectiveAttackRange();
          float percentBasedOnRange = (float)manhattanToTarget / attackRange;
          float additionalConeMultiplier = 0.33f + percentBasedOnRange * 0.67f; //the greater percentage of the range, the wider the area hit
          int splashDamageRadius = sysData.GetEffectiveSplashDamageRadius();
          float maxDegreesToHitAtAllInWholeDegrees = sysData.GetEffectiveSplashDamageRadius() * 10 * additionalConeMultiplier;
          if ( maxDegreesToHitAtAllInWholeDegrees < 10 )
            maxDegreesToHitAtAllInWholeDegrees = 10;
          if ( maxDegreesToHitAtAllInWholeDegrees > 120 )
            maxDegreesToHitAtAllInWholeDegrees = 120;
          float degreesFromTarget = (float)Mat.AngleBetweenPointsDegreesDouble( entData.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint(), TargetTile.GetWorldCoordinatesAsZenmevelPoint() );
          //the further out from the origin, the stronger the damage
          float falloffPerCircle = ( 0.75f * ( 0.33f + 0.66f * percentBasedOnRange ) ) / splashDamageRadius;

          ToReturn[entData.CurrentMapTile.MapTilePrimaryKeyID] = 1f;
          int j = 0;
          for ( int i = 0; i < spreadRadius; i++ ) {
            int pairCount = ToReturn.GetPairCount();
            int distance = i + 1;
            for ( ; j < pairCount; j++ ) { //note: this is being done as a for loop, so the j being cached out of the parent can happen!
              ZenmevelSparseLookupPair<int, float> pair = ToReturn.GetPairByIndex( j );
              WorldMapTile thisTile = World.Instance.FindMapTileByPrimaryKeyID( pair.Key );

              for ( FourDirection dir = FourDirection.North; dir < FourDirection.Length; dir++ ) {
                WorldMapTile thisNeighbor = thisTile.GetNeighborByDirection( dir );
                if ( thisNeighbor == null ) continue;
                if ( thisNeighbor.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) continue;
                if ( ToReturn[thisNeighbor.MapTilePrimaryKeyID] > 0.0f ) continue;

                float degreesToThisTile = (float)Mat.AngleBetweenPointsDegreesDouble( entData.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint(), thisNeighbor.GetWorldCoordinatesAsZenmevelPoint() );
                //calculate the logical difference in the positions, properly wrapping them around 360
                float deltaAGoingUpFromTheChecked;
                if ( degreesFromTarget <= degreesToThisTile )
                  deltaAGoingUpFromTheChecked = degreesToThisTile - degreesFromTarget;
                else
                  deltaAGoingUpFromTheChecked = 360 - degreesFromTarget + degreesToThisTile;
                float deltaBGoingDownFromTheChecked;
                if ( degreesFromTarget >= degreesToThisTile )
                  deltaBGoingDownFromTheChecked = degreesFromTarget - degreesToThisTile;
                else
                  deltaBGoingDownFromTheChecked = degreesFromTarget + ( 360 - degreesToThisTile );

                float smallerDelta;
                if ( deltaAGoingUpFromTheChecked <= deltaBGoingDownFromTheChecked )
                  smallerDelta = deltaAGoingUpFromTheChecked;
                else
                  smallerDelta = deltaBGoingDownFromTheChecked;

                //if this tile wasnt in the range, and thus wasnt in the cone, it does 0 damage, and is not in our AOE at all
                float value;
                if ( smallerDelta > maxDegreesToHitAtAllInWholeDegrees ) {
                  value = 0;
                } else {
                  value = 1f - falloffPerCircle * distance;
                  if ( value < 0.2f ) value = 0.2f;
                }
                // Tiles outside the cone are stored as 0, not left out. They stay in the pair
                // list, so the spread can still go through them, and they are not visited twice.
                ToReturn[thisNeighbor.MapTilePrimaryKeyID] = value;
              }
            }
          }
          // Removing a pair shifts the later ones down, so i is stepped back to look at the same
          // index again.
          for ( int i = 0; i < ToReturn.GetPairCount(); i++ ) {
            ZenmevelSparseLookupPair<int, float> pair = ToReturn.GetPairByIndex( i );
            if ( pair.Value <= 0f ) {
              ToReturn.RemovePairByKey( pair.Key );
              i--;
            }
          }
          // The shooter's own tile was only a seed and is never hit.
          ToReturn.RemovePairByKey( entData.CurrentMapTile.MapTilePrimaryKeyID );
          break;
        }
      case AOEType.VolatizerConical: {
          //this one starts by finding a special "attack range length line" out of the target, and then marks
          //any single tile it could possibly hit with a full multiplier.  Then, like standard conical, it calculates "outward" for those
          //same tiles for 500 tiles or whatever, and then marks them
          int attackRange = sysData.GetEffectiveAttackRange();
          // Steps from the shooter toward the target in increments normalized by manhattan
          // distance. For example, an offset of (3,-1) gives steps of (0.75,-0.25). When shooter
          // and target share a tile, the line runs along +X.
          int dxToTarget = TargetTile.WorldMapCoordinateCol - entData.CurrentMapTile.WorldMapCoordinateCol;
          int dyToTarget = TargetTile.WorldMapCoordinateRow - entData.CurrentMapTile.WorldMapCoordinateRow;
          int manhattanDistance = entData.CurrentMapTile.GetManhattanTo( TargetTile );
          float incrementX = 1f;
          float incrementY = 0f;
          if ( manhattanDistance > 0 ) {
            incrementX = (float)dxToTarget / manhattanDistance;
            incrementY = (float)dyToTarget / manhattanDistance;
          }
          float accumX = 0f;
          float accumY = 0f;
          //note that the attack range we calculate out to here is going to be like 55, not 13...note that this is the config *BEFORE* the volatizer
          //reduction...so this will be just barely enough to actually cross the board
          for ( int i = 0; i < attackRange; i++ ) { //note: this just picks out all the main tiles...then down below we process the secondary splash based on that
            accumX += incrementX;
            accumY += incrementY;
            int tileCol = Mathf.FloorToInt( entData.CurrentMapTile.WorldMapCoordinateCol + accumX );
            int tileRow = Mathf.FloorToInt( entData.CurrentMapTile.WorldMapCoordinateRow + accumY );
            WorldMapTile tile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates( tileCol, tileRow );
            if ( tile == null ) break;
            if ( tile.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) break;//going out of bounds means this direction is done
            if ( tile == entData.CurrentMapTile ) continue;
            if ( ToReturn[tile.MapTilePrimaryKeyID] > 0f ) continue;

            ToReturn[tile.MapTilePrimaryKeyID] = 1f; //at 1f, it is defacto the same as base splash
          }

          //now that the seed has been set, we can go back through and do the splash config based on these seeds, just as above
          int splashDamageRadius = sysData.GetEffectiveSplashDamageRadius();
          // numProcessed carries over between rings, as j does above. The seeds are the first
          // frontier.
          int numProcessed = 0;
          for ( int i = 0; i < splashDamageRadius; i++ ) {
            int pairCount = ToReturn.GetPairCount();
            for ( ; numProcessed < pairCount; numProcessed++ ) { //note: this is being done as a for loop, so the count being cached out of the parent can happen!
              ZenmevelSparseLookupPair<int, float> pair = ToReturn.GetPairByIndex( numProcessed );
              WorldMapTile thisTile = World.Instance.FindMapTileByPrimaryKeyID( pair.Key );

              for ( FourDirection dir = FourDirection.North; dir < FourDirection.Length; dir++ ) {
                WorldMapTile thisNeighbor = thisTile.GetNeighborByDirection( dir );
                if ( thisNeighbor == null ) continue;
                if ( thisNeighbor.GetMutable( IsForAI ).TypeData.SpecialFunction == WorldMapTileSpecialFunction.OutOfBounds ) continue;
                if ( thisNeighbor == entData.CurrentMapTile ) continue;
                if ( ToReturn[thisNeighbor.MapTilePrimaryKeyID] > 0.0f ) continue;

                // Ring i gives 1/(i+2): 0.5, then 0.333, then 0.25, then 0.2 and below, floored at
                // 0.2.
                float value = 1f / ( i + 2 );
                if ( value < 0.2f ) value = 0.2f;

                ToReturn[thisNeighbor.MapTilePrimaryKeyID] = value;
              }
            }
          }

          break;
        }
      // Any other type returns the lookup with no tiles at all.
      default: //single target will never have multiple affected tiles, so it is ok to give up and return the base in that case
        return ToReturn;
    }
    #endregion
    return ToReturn;
  }
}
