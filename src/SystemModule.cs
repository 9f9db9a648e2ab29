using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A part: goes into a module slot of an EntitySystem, or waits in one of the World's part lists.
/// Its effects, power and price follow from its type, rarity, item level and affixes, so only
/// those are saved. Part keys come from the same counter as system keys.
/// </summary>
public class SystemModule
{
    public readonly int PrimaryKeyID;
    public readonly SystemModuleTypeData TypeData;
    public readonly SystemModuleRarityData RarityData;
    public readonly int BaseItemLevel;
    public readonly ModulePrefixOrSuffixTypeData Prefix;
    public readonly ModulePrefixOrSuffixTypeData Suffix;
    public bool IsNew = false;
    public bool IsOnLayaway = false;
    public readonly List<ModuleEffect> Effects = new List<ModuleEffect>();
    /// <summary>
    /// Positive for reactor parts, which generate power; negative for all others, which use it.
    /// </summary>
    public readonly int PowerBalanceImpact;
    public EntitySystem ParentSystem = null;

    private SystemModule(int PrimaryKeyID, SystemModuleType Type, SystemModuleRarity Rarity, int BaseItemLevel, int PrefixIndex, int SuffixIndex)
    {
        this.PrimaryKeyID = PrimaryKeyID;
        this.TypeData = SystemModuleTypeData.Lookup[(int)Type];
        this.RarityData = SystemModuleRarityData.Lookup[(int)Rarity];
        this.BaseItemLevel = BaseItemLevel;
        if (PrefixIndex >= 0) this.Prefix = ModulePrefixOrSuffixTypeData.List[PrefixIndex];
        if (SuffixIndex >= 0) this.Suffix = ModulePrefixOrSuffixTypeData.List[SuffixIndex];

        // Example: a level 4 Rare Overcharged Shields_IncreaseMaxHealth part gives
        // 10 * 4 * 1.4 * 1.5 = 84 max health; each affix adds half of the level * rarity strength.
        float strength = BaseItemLevel * this.RarityData.EffectMultiplier;
        this.AddEffect(this.TypeData.EffectType, strength * this.TypeData.EffectMultiplier);
        if (this.Prefix != null) this.AddEffect(this.Prefix.EffectType, strength / 2f);
        if (this.Suffix != null) this.AddEffect(this.Suffix.EffectType, strength / 2f);

        int power = Mathf.RoundToInt(this.TypeData.PowerMultiplier * (3 + BaseItemLevel));
        this.PowerBalanceImpact = this.TypeData.Category == SystemModuleCategory.Reactor ? 2 * power : -power;
    }

    private void AddEffect(ModuleEffectType Type, float Strength)
    {
        this.Effects.Add(ModuleEffect.Create(Type, EntitySystemCategory.None, Strength * ModuleEffectTypeData.Lookup[(int)Type].PartMagnitudePerItemLevel));
    }

    /// <summary>
    /// Makes a part that did not exist before; the rarity decides how many affixes it rolls.
    /// </summary>
    public static SystemModule CreateNewOnServerOnly(SystemModuleType Type, SystemModuleRarity Rarity, int BaseItemLevel, MersenneTwister Random)
    {
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
            throw new Exception("CreateNewOnServerOnly called on client!");
        int affixes = SystemModuleRarityData.Lookup[(int)Rarity].AffixCount;
        int prefix = affixes >= 1 ? ModulePrefixOrSuffixTypeData.PickRandom(ModulePrefixOrSuffixCateogry.Prefix, Random).Index : -1;
        int suffix = affixes >= 2 ? ModulePrefixOrSuffixTypeData.PickRandom(ModulePrefixOrSuffixCateogry.Suffix, Random).Index : -1;
        return new SystemModule(World.Instance.GetNextEntitySystemPrimaryKeyID(), Type, Rarity, BaseItemLevel, prefix, suffix);
    }

    /// <summary>
    /// DeserializeFrom reads the fields in this order.
    /// </summary>
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem(this.PrimaryKeyID)
            .AddItem((int)this.TypeData.Type)
            .AddItem((int)this.RarityData.Type)
            .AddItem(this.BaseItemLevel)
            .AddItem(this.Prefix == null ? -1 : this.Prefix.Index)
            .AddItem(this.Suffix == null ? -1 : this.Suffix.Index)
            .AddItem(this.IsNew)
            .AddItem(this.IsOnLayaway);
    }

    public static SystemModule DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion, EntitySystem ParentSystem)
    {
        int primaryKey = InputBuffer.ReadInt32();
        SystemModuleType type = (SystemModuleType)InputBuffer.ReadInt32();
        SystemModuleRarity rarity = (SystemModuleRarity)InputBuffer.ReadInt32();
        int level = InputBuffer.ReadInt32();
        int prefix = InputBuffer.ReadInt32();
        SystemModule toReturn = new SystemModule(primaryKey, type, rarity, level, prefix, InputBuffer.ReadInt32());
        toReturn.IsNew = InputBuffer.ReadBool();
        toReturn.IsOnLayaway = InputBuffer.ReadBool();
        toReturn.ParentSystem = ParentSystem;
        if (primaryKey > World.Instance.GlobalLastEntitySystemPrimaryKeyID)
            World.Instance.GlobalLastEntitySystemPrimaryKeyID = primaryKey;
        return toReturn;
    }

    /// <summary>
    /// Same key and contents, owned by the given system.
    /// </summary>
    public SystemModule GetDeepCopyFor(EntitySystem System)
    {
        SystemModule toReturn = new SystemModule(this.PrimaryKeyID, this.TypeData.Type, this.RarityData.Type, this.BaseItemLevel,
            this.Prefix == null ? -1 : this.Prefix.Index, this.Suffix == null ? -1 : this.Suffix.Index);
        toReturn.IsNew = this.IsNew;
        toReturn.IsOnLayaway = this.IsOnLayaway;
        toReturn.ParentSystem = System;
        return toReturn;
    }

    public void SetParentSystem(EntitySystem System)
    {
        this.ParentSystem = System;
    }

    public void CopyAllMutableFromOfficialToForAI()
    {
        // A part holds nothing that differs between the official and the AI copies: its effects
        // are read through its system's mutable data.
    }

    public void PreloadAllImages()
    {
        if (this.TypeData.Icon != null) this.TypeData.Icon.CheckIfNeedsToLoad();
    }

    public float GetSumOfEffectsOfType(ModuleEffectType Type)
    {
        float toReturn = 0f;
        for (int i = 0; i < this.Effects.Count; i++)
        {
            if (this.Effects[i].TypeData.Type == Type)
                toReturn += this.Effects[i].Magnitude;
        }
        return toReturn;
    }

    public bool GetIsEligibleToGoIn(EntitySystem System)
    {
        if (System == null) return false;
        for (int i = 0; i < System.TypeData.ModuleSlots.Count; i++)
        {
            if ((System.TypeData.ModuleSlots[i].EligibleModuleCategories & this.TypeData.Category) != 0)
                return true;
        }
        return false;
    }

    public int GetEffectivePowerGeneration(bool IsForAI)
    {
        return this.PowerBalanceImpact > 0 ? this.PowerBalanceImpact : 0;
    }

    /// <summary>
    /// As a positive value, lowered by the ReducesSystemPowerUsage effects of the system it sits
    /// in (as EntitySystem.GetEffectivePowerConsumption counts it); never below 0. The
    /// TriplePowerCost conduct triples it.
    /// </summary>
    public int GetEffectivePowerConsumption(bool IsForAI)
    {
        if (this.PowerBalanceImpact >= 0) return 0;
        int reduction = 0;
        if (this.ParentSystem != null)
            reduction = Mathf.RoundToInt(this.ParentSystem.GetMutable(IsForAI).GetSumOfAllEffectsOfType(ModuleEffectType.ReducesSystemPowerUsage));
        int consumption = -this.PowerBalanceImpact - reduction;
        if (World.Instance.EnabledConducts.Contains(ConductType.TriplePowerCost))
            consumption *= 3;
        return consumption > 0 ? consumption : 0;
    }

    /// <summary>
    /// The store price; a sale brings the commander's share of it.
    /// </summary>
    public int CalculateCurrencyCost(bool isSelling)
    {
        int cost = 20 * this.BaseItemLevel * this.RarityData.PriceMultiplier;
        if (isSelling)
            cost = Mathf.RoundToInt(cost * World.Instance.CommanderData.SellingThingsToStorePriceMultiplier);
        return cost;
    }

    public string GetDisplayName()
    {
        string name = this.TypeData.Name;
        if (this.Prefix != null) name = this.Prefix.Name + " " + name;
        if (this.Suffix != null) name = name + " " + this.Suffix.Name;
        return name;
    }

    /// <summary>
    /// The part's tooltip: name and level in its rarity colour, slot kind, effects, power and
    /// (if asked) the price it would sell or buy for.
    /// </summary>
    public void WriteStatsToBuffer(ZenmevelCharacterDoubleBuffer Buffer, bool IncludeName, bool ShowSellPrice, bool IncludePrice, string MainColor, string SecondaryColor, EntitySystemCategory SystemContext)
    {
        if (IncludeName)
            Buffer.Add(this.RarityData.ColorString + this.GetDisplayName() + " " + Configuration.GetRomanNumeralStringForInteger(this.BaseItemLevel) + "\n");
        Buffer.Add(SecondaryColor + Language.Current.GetValue("SystemModuleCategory_Name_" + this.TypeData.Category) + "\n" + MainColor);
        for (int i = 0; i < this.Effects.Count; i++)
        {
            this.Effects[i].WriteOneLineDescriptionToBuffer(Buffer, SystemContext);
            Buffer.Add("\n");
        }
        Buffer.Add(string.Format(Language.Current.GetValue(this.PowerBalanceImpact > 0 ? "PartPowerGeneration" : "PartPowerConsumption"), Math.Abs(this.PowerBalanceImpact)));
        if (IncludePrice)
            Buffer.Add("\n" + SecondaryColor + string.Format(Language.Current.GetValue(ShowSellPrice ? "PartSellPrice" : "PartBuyPrice"), this.CalculateCurrencyCost(ShowSellPrice)));
    }
}
