/*
 * Holds one persistent exo: its chassis type, name, per-slot systems and survival state.
 * CreateNewOnServerOnly draws a fresh ID and fills every slot with that slot's default system.
 * CreateNewWithExistingID registers the exo in World.Instance.AllExoPods. DeserializeFrom reads
 * back what SerializeTo writes, in the same order, and skips fields that predate the saved world
 * version. During a mission, slot lookups and power totals read the mission entity's systems when
 * that entity can be found, and the stored Systems list otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExoPod
{
    /// <summary>
    /// DeserializeFrom raises the world's last-used exo ID to at least this value, so IDs drawn
    /// later do not collide with loaded ones.
    /// </summary>
    public readonly int PrimaryKeyID;
    public readonly GameEntityTypeData ChassisTypeData;
    public string Name;
    public readonly List<EntitySystem> Systems = new List<EntitySystem>();

    /// <summary>
    /// When set, GetEntityInMission returns this entity before trying the by-ID lookup.
    /// </summary>
    public GameEntity CurrentMissionIncarnationNotOnTheMap = null;

    public bool IsPermanentlyDead = false;
    public bool SlotWasEmptyAtTheBeginningOfTheGame = false;

    /// <summary>
    /// Stays -1 until a value is stored, including for saves older than
    /// ShieldsPreservedBetweenMissions.
    /// </summary>
    public int ShieldsAtEndOfLastMission = -1;

    /// <summary>
    /// Fills Systems with one null entry per chassis slot, so index i in Systems matches
    /// ChassisTypeData.SystemSlots[i]; callers fill the slots afterwards.
    /// </summary>
    private ExoPod( int PrimaryKeyID, GameEntityType ChassisType )
    {
        this.PrimaryKeyID = PrimaryKeyID;
        this.ChassisTypeData = GameEntityTypeData.Lookup[(int)ChassisType];

        for ( int i = 0; i < this.ChassisTypeData.SystemSlots.Count; i++ )
            this.Systems.Add( null );

        this.PreloadAllImages();
    }
    /// <summary>
    /// Can only be called on the server (or in single player)!
    /// </summary>
    public static ExoPod CreateNewOnServerOnly( GameEntityType ChassisType )
    {
        // A multiplayer client throws here, so only the server or single player draws new IDs and
        // default systems.
        if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            throw new Exception( "CreateNewOnServerOnly called on client!" );
        ExoPod result = ExoPod.CreateNewWithExistingID(
            World.Instance.GetNextExoPodPrimaryKeyID(),
            ChassisType
            );
        for ( int i = 0; i < result.ChassisTypeData.SystemSlots.Count; i++ )
            result.Systems[i] = EntitySystem.CreateNewOnServerOnly(
                result.ChassisTypeData.SystemSlots[i].DefaultSystemType, null );
        // The name is built after CreateNewWithExistingID has added this exo to AllExoPods, so the
        // count in GenerateDefaultName stops at this entry and covers only earlier exos.
        result.Name = result.GenerateDefaultName();
        return result;
    }
    public static ExoPod CreateNewWithExistingID( int ExoID, GameEntityType ChassisType )
    {
        ExoPod result = new ExoPod( ExoID, ChassisType );
        result.CreateNewPostProcessing();
        // DeserializeFrom builds its exo without this step, so a loaded exo is not added to
        // AllExoPods here.
        World.Instance.AllExoPods.Add( result );
        return result;
    }
    private void CreateNewPostProcessing()
    {

    }
    /// <summary>
    /// Writes chassis type, ID, dead flag, shields, name and the empty-at-start flag, then the slot
    /// count and, per slot, a presence bool followed by the system when present; DeserializeFrom
    /// reads fields in exactly this order.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        Buffer.AddItem( (int)ChassisTypeData.Type );
        Buffer.AddItem( this.PrimaryKeyID );

        Buffer.AddItem( IsPermanentlyDead );
        Buffer.AddItem( ShieldsAtEndOfLastMission );
        Buffer.AddItem( Name );
        Buffer.AddItem( SlotWasEmptyAtTheBeginningOfTheGame );

        Buffer.AddItem( Systems.Count );
        for ( int i = 0; i < Systems.Count; i++ )
        {
            Buffer.AddItem( Systems[i] != null );
            if ( Systems[i] != null )
                Systems[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        }
    }
    public static ExoPod DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion )
    {
        GameEntityType ChassisType = (GameEntityType)InputBuffer.ReadInt32();
        int ExoID = InputBuffer.ReadInt32();

        // Uses the private constructor directly, so slots start null and stay null unless a system
        // is read for them below.
        ExoPod result = new ExoPod( ExoID, ChassisType );
        if ( DeserializingWorldVersion >= WorldSerializationVersion.ExoPodPermDead )
            result.IsPermanentlyDead = InputBuffer.ReadBool();
        if ( DeserializingWorldVersion >= WorldSerializationVersion.ShieldsPreservedBetweenMissions )
            result.ShieldsAtEndOfLastMission = InputBuffer.ReadInt32();
        // For saves without names, GenerateDefaultName runs while this exo is not yet in
        // AllExoPods, so its loop never reaches the break and counts every living exo of the same
        // chassis; with two already listed, the name gets " #3".
        if ( DeserializingWorldVersion >= WorldSerializationVersion.CustomExoPodNames )
            result.Name = InputBuffer.ReadString();
        else
            result.Name = result.GenerateDefaultName();
        // Saves without this flag use the dead flag as its value.
        if ( DeserializingWorldVersion >= WorldSerializationVersion.SlotEmptyOnStart )
            result.SlotWasEmptyAtTheBeginningOfTheGame = InputBuffer.ReadBool();
        else
            result.SlotWasEmptyAtTheBeginningOfTheGame = result.IsPermanentlyDead;

        int SystemCount = InputBuffer.ReadInt32();
        for ( int i = 0; i < SystemCount; i++ )
        {
            if ( !InputBuffer.ReadBool() )
                continue; //there is no module here

            EntitySystem NewSystem = EntitySystem.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion, null );
            // A saved system past the chassis slot count is still read, which keeps the buffer
            // position right, but it is then dropped.
            if ( result.Systems.Count > i )
                result.Systems[i] = NewSystem;
        }

        //either way, reset the last id
        if ( result.PrimaryKeyID > World.Instance.GlobalLastExoPodPrimaryKeyID )
            World.Instance.GlobalLastExoPodPrimaryKeyID = result.PrimaryKeyID;

        return result;
    }
    public void PreloadAllImages()
    {
        this.ChassisTypeData.PreloadAllImages();
    }

    /// <summary>
    /// An out-of-range index returns null, the same result as an empty slot.
    /// </summary>
    public EntitySystem GetSystemByIndex( int index )
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();
        if ( index < 0 || index >= BaseSystemList.Count )
            return null;
        return BaseSystemList[index];
    }

    private List<EntitySystem> GetEffectiveSystemList()
    {
        List<EntitySystem> BaseSystemList = null;
        // If the mission entity cannot be found, the stored Systems list is used instead.
        if ( World.Instance.GetIsInMission() )
        {
            GameEntity entity = this.GetEntityInMission();
            if ( entity != null )
                BaseSystemList = entity.Systems;
        }
        if ( BaseSystemList == null )
            BaseSystemList = this.Systems;
        return BaseSystemList;
    }

    public GameEntity GetEntityInMission()
    {
        if ( this.CurrentMissionIncarnationNotOnTheMap != null )
        {
            return this.CurrentMissionIncarnationNotOnTheMap;
        }

        //this is only valid in a mission
        return World.Instance.GetEntityInMissionByExoPodID( this.PrimaryKeyID );
    }
    /// <summary>
    /// WeaponIndex counts only non-null weapon systems; with slots [weapon, empty, shield, weapon],
    /// WeaponIndex 1 returns slot 3, and an index past the last weapon returns -1.
    /// </summary>
    public int GetSystemIndexFromWeaponIndex( int WeaponIndex )
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        int WeaponCounter = -1;
        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            if ( BaseSystemList[i] == null || BaseSystemList[i].TypeData.Category != EntitySystemCategory.Weapon )
                continue;

            WeaponCounter++;

            if ( WeaponCounter == WeaponIndex )
                return i; //found it!
        }
        return -1; //failed
    }

    /// <summary>
    /// Returns the first matching slot, skipping empty slots, or -1 when none matches.
    /// </summary>
    public int GetSystemIndexForCategory( EntitySystemCategory Category )
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            if ( BaseSystemList[i] == null || BaseSystemList[i].TypeData.Category != Category )
                continue;
            return i; //found it!
        }
        return -1; //failed
    }

    internal EntitySystem GetSystemOfCategory( EntitySystemCategory Category )
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            if ( BaseSystemList[i] == null || BaseSystemList[i].TypeData.Category != Category )
                continue;
            return BaseSystemList[i]; //found it!
        }
        return null; //failed
    }

    /// <summary>
    /// Searches by the system's own ID and skips empty slots.
    /// </summary>
    public EntitySystem FindSystemByID( int ID )
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            if ( BaseSystemList[i] != null && BaseSystemList[i].PrimaryKeyID == ID )
                return BaseSystemList[i]; //found it!
        }
        return null; //failed
    }

    /// <summary>
    /// Each system's base power balance is always added, even when negative, plus modules with
    /// positive impact; the total is then scaled by 1 plus the unit-scope IncreasePowerGeneration
    /// bonus, so 40 with a 0.25 bonus gives 50.
    /// </summary>
    public int GetPowerGenerated()
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        int PowerGenerated = 0;
        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            EntitySystem es = BaseSystemList[i];
            if ( es == null ) continue;

            PowerGenerated += es.TypeData.BasePowerBalance;
            for ( int w = 0; w < es.Modules.Count; w++ )
            {
                SystemModule em = es.Modules[w];
                if ( em == null ) continue;
                if ( em.PowerBalanceImpact <= 0 ) continue;
                PowerGenerated += em.GetEffectivePowerGeneration( false );
            }
        }

        float PerChassisPowerMulti = this.GetUnitScopeStat( ModuleEffectType.IncreasePowerGeneration, 0f );
        // The bonus is summed with base 0, so it acts purely as a multiplier here.
        PowerGenerated = Mathf.RoundToInt( PowerGenerated + PowerGenerated * PerChassisPowerMulti );

        return PowerGenerated;
    }
    /// <summary>
    /// Counts only modules with negative impact and positive effective consumption; base system
    /// balances are counted in GetPowerGenerated, not here.
    /// </summary>
    public int GetPowerConsumed()
    {
        List<EntitySystem> BaseSystemList = this.GetEffectiveSystemList();

        int PowerConsumed = 0;
        for ( int i = 0; i < BaseSystemList.Count; i++ )
        {
            EntitySystem es = BaseSystemList[i];
            if ( es == null ) continue;
            for ( int w = 0; w < es.Modules.Count; w++ )
            {
                SystemModule em = es.Modules[w];
                if ( em == null ) continue;
                if ( em.PowerBalanceImpact >= 0 ) continue;
                int consumption = em.GetEffectivePowerConsumption( false );
                if ( consumption <= 0 ) continue;
                PowerConsumed += consumption;
            }
        }

        return PowerConsumed;
    }

    public int GetEffectiveMaxHealth()
    {
        int MaxHealth = this.ChassisTypeData.MaxHealth;

        // The chassis health is passed as BaseValue, so an enhancement that also applies to the
        // base scales it; with 100 base, a 20 bonus and a 0.5 enhancer, the result is 20 × 1.5 +
        // 100 × 0.5 = 80 added, giving 180.
        MaxHealth += Mathf.RoundToInt( this.GetUnitScopeStat( ModuleEffectType.IncreaseMaxHealth, MaxHealth ) );

        return MaxHealth;
    }

    /// <summary>
    /// Sums one effect across all stored systems plus the chassis's own effects, then applies any
    /// enhancing stat. Uses Systems, not the in-mission list, and skips empty slots.
    /// </summary>
    public float GetUnitScopeStat( ModuleEffectType StatType, float BaseValue )
    {
        // A system-scope stat only logs a warning, and the sum is still computed.
        ModuleEffectTypeData metd = ModuleEffectTypeData.Lookup[(int)StatType];
        if ( metd.IsSystemScopeStat )
            ZenmevelDebugging.ZenmevelDebugLog( "Warning! GetUnitScopeStat called on system-scope stat " + metd.Type );

        float Result = 0;
        for ( int i = 0; i < this.Systems.Count; i++ )
            if ( this.Systems[i] != null )
                Result += this.Systems[i].GetMutable( false ).GetSumOfAllEffectsOfType( StatType );

        //also add in intrinsic effects
        Result += this.ChassisTypeData.GetSumOfInherentEffectsOfType( StatType );

        if ( metd.IsEnhancedByThisExoScopeStat != ModuleEffectType.None )
        {
            // The enhancing stat is itself summed recursively with a base of 0.
            float MultiplyerBonus = this.GetUnitScopeStat( metd.IsEnhancedByThisExoScopeStat, 0 );
            Result *= ( 1f + MultiplyerBonus );
            if ( metd.ExoScopeEnhancementAppliesToBaseValueToo )
                Result += BaseValue * MultiplyerBonus;
        }

        return Result;
    }

    /// <summary>
    /// Counts living exos of the same chassis listed before this one; the first gets the bare
    /// category name, and later ones get " #n" with n = count + 1, so the second becomes " #2".
    /// </summary>
    public string GenerateDefaultName()
    {
        int countSoFar = 0;
        foreach ( ExoPod e in World.Instance.AllExoPods )
        {
            if ( e == this )
                break;
            if ( e.IsPermanentlyDead )
                continue;
            if ( e.ChassisTypeData.Type != this.ChassisTypeData.Type )
                continue;
            countSoFar++;
        }

        string name = this.ChassisTypeData.ExoCategoryName;
        if ( countSoFar > 0 )
            name += " #" + ( countSoFar + 1 );

        return name;
    }
}
