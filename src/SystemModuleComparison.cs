using System.Collections.Generic;

/// <summary>
/// A sort option of the part lists: overall quality (rarity, then item level), or the amount of
/// one effect, which also filters the list down to the parts that give it.
/// </summary>
public class SystemModuleComparison
{
    /// <summary>
    /// None compares overall quality.
    /// </summary>
    public readonly ModuleEffectType EffectType;

    private static readonly List<SystemModuleComparison> fullList = new List<SystemModuleComparison>();
    /// <summary>
    /// The options that apply to the parts last given to SetWorkingComparisonsListForModules;
    /// quality always comes first, so it is never empty.
    /// </summary>
    public static readonly List<SystemModuleComparison> WorkingComparisonsList = new List<SystemModuleComparison>();

    private SystemModuleComparison(ModuleEffectType EffectType)
    {
        this.EffectType = EffectType;
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;
        fullList.Add(new SystemModuleComparison(ModuleEffectType.None));
        for (int i = 0; i < ModuleEffectTypeData.ListByDisplayOrder.Count; i++)
        {
            if (ModuleEffectTypeData.ListByDisplayOrder[i].PartMagnitudePerItemLevel > 0f)
                fullList.Add(new SystemModuleComparison(ModuleEffectTypeData.ListByDisplayOrder[i].Type));
        }
        WorkingComparisonsList.Add(fullList[0]);
    }

    public static void SetWorkingComparisonsListForModules(List<SystemModule> Modules, EntitySystemCategory SystemCategory)
    {
        WorkingComparisonsList.Clear();
        for (int i = 0; i < fullList.Count; i++)
        {
            SystemModuleComparison comparison = fullList[i];
            if (comparison.EffectType == ModuleEffectType.None || Modules.Exists(m => comparison.GetIsKept(m, SystemCategory)))
                WorkingComparisonsList.Add(comparison);
        }
    }

    public string GetName()
    {
        return Language.Current.GetValue("SystemModuleComparison_" + (this.EffectType == ModuleEffectType.None ? "Quality" : this.EffectType.ToString()));
    }

    private float GetValueFor(SystemModule Module)
    {
        if (this.EffectType == ModuleEffectType.None)
            return (int)Module.RarityData.Type * 1000 + Module.BaseItemLevel;
        return Module.GetSumOfEffectsOfType(this.EffectType);
    }

    private bool GetIsKept(SystemModule Module, EntitySystemCategory SystemCategory)
    {
        if (SystemCategory != EntitySystemCategory.None && !Module.TypeData.GetCanGoInSystemCategory(SystemCategory))
            return false;
        return this.GetValueFor(Module) > 0f;
    }

    /// <summary>
    /// Drops the parts that cannot go in a system of that category (None: any) or lack the effect.
    /// </summary>
    public void Filter(List<SystemModule> Modules, EntitySystemCategory SystemCategory)
    {
        Modules.RemoveAll(m => !this.GetIsKept(m, SystemCategory));
    }

    /// <summary>
    /// Best first when asked; ties go by key, so the order is the same on every call.
    /// </summary>
    public void Sort(List<SystemModule> Modules, EntitySystemCategory SystemCategory, bool BestFirst)
    {
        Modules.Sort((Left, Right) =>
        {
            int result = this.GetValueFor(Left).CompareTo(this.GetValueFor(Right));
            if (BestFirst) result = -result;
            return result != 0 ? result : Left.PrimaryKeyID.CompareTo(Right.PrimaryKeyID);
        });
    }

    /// <summary>
    /// The list line: name and level, plus the compared amount.
    /// </summary>
    public string GetDisplayStringFor(SystemModule Module, EntitySystemCategory SystemCategory)
    {
        string line = Module.GetDisplayName() + " " + Configuration.GetRomanNumeralStringForInteger(Module.BaseItemLevel);
        if (this.EffectType != ModuleEffectType.None)
            line += " (" + ModuleEffectTypeData.Lookup[(int)this.EffectType].FormatMagnitude(this.GetValueFor(Module)) + ")";
        return line;
    }
}
