using System.Collections.Generic;

/// <summary>
/// A named extra that a part of higher rarity rolls beside its main effect (see
/// SystemModuleRarityData.AffixCount). Each adds one exo-wide stat, so it works in any slot;
/// prefixes harden the exo, suffixes sharpen its senses and power.
/// </summary>
public class ModulePrefixOrSuffixTypeData
{
    /// <summary>
    /// Position in List; parts save this.
    /// </summary>
    public readonly int Index;
    public readonly ModulePrefixOrSuffixCateogry Category;
    public readonly ModuleEffectType EffectType;
    public readonly string Name;

    public static readonly List<ModulePrefixOrSuffixTypeData> List = new List<ModulePrefixOrSuffixTypeData>();

    private ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry Category, ModuleEffectType EffectType)
    {
        this.Index = List.Count;
        this.Category = Category;
        this.EffectType = EffectType;
        this.Name = Language.Current.GetValue("ModulePrefixOrSuffix_" + Category + "_" + EffectType);
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Prefix, ModuleEffectType.IncreaseMaxHealth));
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Prefix, ModuleEffectType.IncreaseDamageReduction));
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Prefix, ModuleEffectType.IncreaseAutohealPerTurn));
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Suffix, ModuleEffectType.IncreaseSensorRange));
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Suffix, ModuleEffectType.IncreaseTrapAvoidanceLevel));
        List.Add(new ModulePrefixOrSuffixTypeData(ModulePrefixOrSuffixCateogry.Suffix, ModuleEffectType.IncreasePowerGeneration));
    }

    public static ModulePrefixOrSuffixTypeData PickRandom(ModulePrefixOrSuffixCateogry Category, MersenneTwister Random)
    {
        List<ModulePrefixOrSuffixTypeData> candidates = List.FindAll(d => d.Category == Category);
        return candidates[Random.Next(0, candidates.Count)];
    }
}
