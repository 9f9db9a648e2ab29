/*
 * Builds one record per module type by splitting the enum name into category, effect and variant,
 * and stores it both in Lookup (indexed by type) and in List. Initialize must run before either is
 * read, and a second call does nothing. Each constructor reads a localized name and loads an icon,
 * so Language.Current and Game.Instance must already be ready. GetCanGoInSystemCategory tests the
 * part's single category flag against a system category's mask.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per SystemModuleType, read from its name (Category_Effect_Variant): the slots it fits, the
/// effect it gives, and the variant's strength and power factors. Variants of one line share the
/// icon "ExoParts/Category_Effect".
/// </summary>
public class SystemModuleTypeData
{
    public readonly SystemModuleType Type;
    public readonly string Name;
    public readonly GameImage Icon;
    /// <summary>
    /// A single flag: the part fits a slot whose EligibleModuleCategories hold it.
    /// </summary>
    public readonly SystemModuleCategory Category;
    public readonly ModuleEffectType EffectType;
    public readonly float EffectMultiplier;
    public readonly float PowerMultiplier;
    public readonly bool IsDeprecated = false;

    private static readonly string[] variantNames = { "Standard", "Efficient", "Overcharged", "Prototype" };
    /// <summary>
    /// Parallel to variantNames by index, as are the power factors below.
    /// </summary>
    private static readonly float[] variantEffectMultipliers = { 1f, 0.75f, 1.5f, 2f };
    private static readonly float[] variantPowerMultipliers = { 1f, 0.5f, 2f, 3f };
    /// <summary>
    /// Indexed by EntitySystemCategory: the part categories its slots can take.
    /// </summary>
    private static readonly SystemModuleCategory[] categoriesBySystemCategory = {
        SystemModuleCategory.None,
        SystemModuleCategory.Weapons | SystemModuleCategory.EnergyWeapons | SystemModuleCategory.ProjectileWeapons | SystemModuleCategory.AreaOfEffectWeapons,
        SystemModuleCategory.Propulsion, SystemModuleCategory.Shields, SystemModuleCategory.Computer, SystemModuleCategory.Reactor
    };

    public static readonly SystemModuleTypeData[] Lookup = new SystemModuleTypeData[(int)SystemModuleType.Length];
    public static readonly List<SystemModuleTypeData> List = new List<SystemModuleTypeData>();

    private SystemModuleTypeData(SystemModuleType Type)
    {
        this.Type = Type;
        string name = Type.ToString();
        // The effect is the text between the first and last underscore, so it may hold underscores
        // of its own: "Reactor_X_Y_Efficient" gives category "Reactor", effect "X_Y", variant
        // "Efficient".
        int first = name.IndexOf('_');
        int last = name.LastIndexOf('_');
        this.Category = (SystemModuleCategory)Enum.Parse(typeof(SystemModuleCategory), name.Substring(0, first));
        this.EffectType = (ModuleEffectType)Enum.Parse(typeof(ModuleEffectType), name.Substring(first + 1, last - first - 1));
        // For example, "Efficient" is at index 1, giving an effect factor of 0.75 and a power
        // factor of 0.5.
        int variant = Array.IndexOf(variantNames, name.Substring(last + 1));
        this.EffectMultiplier = variantEffectMultipliers[variant];
        this.PowerMultiplier = variantPowerMultipliers[variant];
        this.Name = Language.Current.GetValue("SystemModuleType_Name_" + name);
        this.Icon = Game.Instance.LoadImage("ExoParts/" + name.Substring(0, last), 64, CompressionType.None, TextureWrapMode.Clamp);
    }

    public bool GetCanGoInSystemCategory(EntitySystemCategory SystemCategory)
    {
        // The mask at index 0 is None, so that system category matches no part.
        return (this.Category & categoriesBySystemCategory[(int)SystemCategory]) != 0;
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized) return;
        HasInitialized = true;
        // None is skipped, so Lookup[0] stays null and List holds only the real types.
        for (SystemModuleType t = SystemModuleType.None + 1; t < SystemModuleType.Length; t++)
        {
            Lookup[(int)t] = new SystemModuleTypeData(t);
            List.Add(Lookup[(int)t]);
        }
    }
}
