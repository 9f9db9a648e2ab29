/*
 * Builds one fixed descriptor per ModuleEffectType and a display order for them. Initialize must
 * run before Lookup or ListByDisplayOrder is read. The constructor sets each type's flags and
 * per-level magnitude, and where a stat can be shown it also sets a delegate that reads the stat's
 * current value from a system's mutable data. The weapon stats read the system's effective values.
 * Other stats a part can give read the summed effect, from the system itself or from its parent
 * exo. FormatMagnitude uses the same IsPercentage flag to turn a magnitude into text.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One per ModuleEffectType, the deprecated slots included (they only carry IsDeprecated, so old
/// saves can skip their effects).
/// </summary>
public class ModuleEffectTypeData
{
    public readonly ModuleEffectType Type;
    public readonly bool IsDeprecated = false;
    /// <summary>
    /// System-scope stats are summed per system (weapon stats); the others are summed over the
    /// whole exo (ExoPod.GetUnitScopeStat).
    /// </summary>
    public readonly bool IsSystemScopeStat = false;
    /// <summary>
    /// The shown stat starts from a value outside the effects (the weapon's own power, range,
    /// splash and ammo), so it is read through SystemStatsValueIntDelegate.
    /// </summary>
    public readonly bool IsStatWithNonEffectBase = false;
    /// <summary>
    /// The magnitude is a fraction: 0.25 means +25%.
    /// </summary>
    public readonly bool IsPercentage = false;
    /// <summary>
    /// Set only for MovementDisabled, IncreaseAlertCausingRange and AttackDisabled.
    /// </summary>
    public readonly bool SystemStatsShowIncreaseInRed = false;
    /// <summary>
    /// The exo-wide stat that multiplies this one (ExoPod.GetUnitScopeStat); the enhancing stats
    /// are enhanced by nothing, so the chain ends after one step.
    /// </summary>
    public readonly ModuleEffectType IsEnhancedByThisExoScopeStat = ModuleEffectType.None;
    /// <summary>
    /// Only IncreaseMaxHealth sets it.
    /// </summary>
    public readonly bool ExoScopeEnhancementAppliesToBaseValueToo = false;
    /// <summary>
    /// What a part gives per item level at strength 1; 0 for effects no part carries.
    /// </summary>
    public readonly float PartMagnitudePerItemLevel = 0f;
    /// <summary>
    /// The key is the fixed prefix plus the enum name, e.g.
    /// "ModuleEffect_Stat_IncreaseAttackRange".
    /// </summary>
    public readonly string SystemStatsLocaKey;
    public readonly EntitySystem.HelperDelegate_GetIntValueFromMutable SystemStatsValueIntDelegate = null;
    public readonly EntitySystem.HelperDelegate_GetFloatValueFromMutable SystemStatsValueFloatDelegate = null;
    /// <summary>
    /// True exactly when one of the two value delegates was set.
    /// </summary>
    public readonly bool StatDrawsInPartComparisonBlock;

    /// <summary>
    /// Indexed by (int)Type, with None at 0; stays empty until Initialize runs.
    /// </summary>
    public static readonly ModuleEffectTypeData[] Lookup = new ModuleEffectTypeData[(int)ModuleEffectType.Length];
    /// <summary>
    /// Exo-wide stats first, then the system-specific ones, then the effects no part gives.
    /// Deprecated types are left out.
    /// </summary>
    public static readonly List<ModuleEffectTypeData> ListByDisplayOrder = new List<ModuleEffectTypeData>();

    private ModuleEffectTypeData(ModuleEffectType Type)
    {
        this.Type = Type;
        this.SystemStatsLocaKey = "ModuleEffect_Stat_" + Type;
        // Types not named in this switch keep every default: not deprecated, no scope, magnitude 0
        // and no delegates.
        switch (Type)
        {
            case ModuleEffectType.Deprecated_DoNotReuse_1:
            case ModuleEffectType.Deprecated_DoNotReuse_2:
            case ModuleEffectType.Deprecated_DoNotReuse_3:
            case ModuleEffectType.Deprecated_DoNotReuse_4:
                this.IsDeprecated = true;
                break;
            case ModuleEffectType.IncreaseAttackPower:
                // The chained assignment sets all three flags to true.
                this.IsSystemScopeStat = this.IsStatWithNonEffectBase = this.IsPercentage = true;
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAttackPower_ExoWide;
                this.PartMagnitudePerItemLevel = 0.05f;
                // Effective attack power is a float, so it is rounded for the int label.
                this.SystemStatsValueIntDelegate = m => Mathf.RoundToInt(m.GetEffectiveAttackPower());
                break;
            case ModuleEffectType.IncreaseAttackRange:
                this.IsSystemScopeStat = this.IsStatWithNonEffectBase = true;
                this.PartMagnitudePerItemLevel = 0.2f;
                this.SystemStatsValueIntDelegate = m => m.GetEffectiveAttackRange();
                break;
            case ModuleEffectType.IncreaseAreaOfEffect:
                this.IsSystemScopeStat = this.IsStatWithNonEffectBase = true;
                this.PartMagnitudePerItemLevel = 0.2f;
                this.SystemStatsValueIntDelegate = m => m.GetEffectiveSplashDamageRadius();
                break;
            case ModuleEffectType.IncreaseAmmoCapacity:
                this.IsSystemScopeStat = this.IsStatWithNonEffectBase = true;
                this.PartMagnitudePerItemLevel = 1f;
                this.SystemStatsValueIntDelegate = m => m.GetEffectiveMaxAmmo();
                break;
            case ModuleEffectType.ReducesSystemPowerUsage:
            case ModuleEffectType.AOEType_Diagonal:
            case ModuleEffectType.AOEType_Line:
            case ModuleEffectType.AOEType_Radial:
                this.IsSystemScopeStat = true;
                this.PartMagnitudePerItemLevel = 1f;
                break;
            // It has no per-level magnitude, so it gets no value delegate and stays out of the
            // comparison block.
            case ModuleEffectType.IncreaseAttackPowerCumulative:
                this.IsSystemScopeStat = this.IsPercentage = true;
                break;
            case ModuleEffectType.MissesEveryXShots:
            case ModuleEffectType.AttackDisabled:
                this.IsSystemScopeStat = true;
                // Both types are system-scope, but only AttackDisabled shows a rise in red.
                this.SystemStatsShowIncreaseInRed = Type == ModuleEffectType.AttackDisabled;
                break;
            case ModuleEffectType.MovementDisabled:
            case ModuleEffectType.IncreaseAlertCausingRange:
                this.SystemStatsShowIncreaseInRed = true;
                break;
            case ModuleEffectType.IncreaseMaxHealth:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllShieldStats_ExoWide;
                this.ExoScopeEnhancementAppliesToBaseValueToo = true;
                this.PartMagnitudePerItemLevel = 10f;
                break;
            case ModuleEffectType.IncreaseAutohealPerTurn:
            case ModuleEffectType.IncreaseDamageReduction:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllShieldStats_ExoWide;
                this.PartMagnitudePerItemLevel = 2f;
                break;
            case ModuleEffectType.IncreaseMaxStoredStealthTurns:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllPropulsionStats_ExoWide;
                this.PartMagnitudePerItemLevel = 1f;
                break;
            case ModuleEffectType.IncreaseTrapAvoidanceLevel:
            case ModuleEffectType.IncreaseSelfDestructionLevel:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllPropulsionStats_ExoWide;
                this.PartMagnitudePerItemLevel = 0.5f;
                break;
            case ModuleEffectType.IncreaseMaxHackingPoints:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllComputerStats_ExoWide;
                this.PartMagnitudePerItemLevel = 1f;
                break;
            case ModuleEffectType.IncreaseSensorRange:
            case ModuleEffectType.IncreaseVirusLevel:
            case ModuleEffectType.IncreaseMaxSentryTurretPoints:
            case ModuleEffectType.IncreaseMaxMineLayerPoints:
                this.IsEnhancedByThisExoScopeStat = ModuleEffectType.IncreaseAllComputerStats_ExoWide;
                this.PartMagnitudePerItemLevel = 0.5f;
                break;
            // Percentages at 0.02 per level: a level-5 part gives 0.1, shown as "+10%".
            case ModuleEffectType.IncreaseAttackPower_ExoWide:
            case ModuleEffectType.IncreaseAllShieldStats_ExoWide:
            case ModuleEffectType.IncreaseAllPropulsionStats_ExoWide:
            case ModuleEffectType.IncreaseAllComputerStats_ExoWide:
            case ModuleEffectType.IncreasePowerGeneration:
                this.IsPercentage = true;
                this.PartMagnitudePerItemLevel = 0.02f;
                break;
        }
        // Every stat a part can give gets a value for the comparison lines: system stats from the
        // system, the others from the exo that holds it.
        if (this.PartMagnitudePerItemLevel > 0f && this.SystemStatsValueIntDelegate == null)
        {
            if (this.IsPercentage)
                this.SystemStatsValueFloatDelegate = m => this.GetStatValue(m);
            else
                this.SystemStatsValueIntDelegate = m => Mathf.RoundToInt(this.GetStatValue(m));
        }
        this.StatDrawsInPartComparisonBlock = this.SystemStatsValueIntDelegate != null || this.SystemStatsValueFloatDelegate != null;
    }

    /// <summary>
    /// System-scope stats sum over this system alone; the others are the exo-wide total, or 0 when
    /// the system has no parent exo.
    /// </summary>
    private float GetStatValue(AIMutableSystemData Mutable)
    {
        if (this.IsSystemScopeStat)
            return Mutable.GetSystemScopeStat(this.Type, 0f);
        ExoPod exo = Mutable.ParentSystem.GetParentExo();
        return exo == null ? 0f : exo.GetUnitScopeStat(this.Type, 0f);
    }

    /// <summary>
    /// Plain text of a magnitude: "+25%" for fractions, "+3" or "+2.5" otherwise.
    /// </summary>
    public string FormatMagnitude(float Magnitude)
    {
        // Zero counts as non-negative and gets "+", while negative numbers carry their own "-".
        string sign = Magnitude >= 0f ? "+" : "";
        if (this.IsPercentage)
            return sign + (Magnitude * 100f).ToString("0") + "%";
        // Whole numbers drop the decimal, so 3 gives "+3" and 2.5 gives "+2.5".
        return sign + Magnitude.ToString("0.#");
    }

    /// <summary>
    /// Grouped as shield, propulsion and computer stats, each followed by its exo-wide booster,
    /// then power generation and exo-wide attack, then the weapon stats and the AOE and power-usage
    /// effects.
    /// </summary>
    private static readonly ModuleEffectType[] displayOrder = new ModuleEffectType[] {
        ModuleEffectType.IncreaseMaxHealth, ModuleEffectType.IncreaseDamageReduction, ModuleEffectType.IncreaseAutohealPerTurn, ModuleEffectType.IncreaseAllShieldStats_ExoWide,
        ModuleEffectType.IncreaseMaxStoredStealthTurns, ModuleEffectType.IncreaseTrapAvoidanceLevel, ModuleEffectType.IncreaseSelfDestructionLevel, ModuleEffectType.IncreaseAllPropulsionStats_ExoWide,
        ModuleEffectType.IncreaseSensorRange, ModuleEffectType.IncreaseMaxHackingPoints, ModuleEffectType.IncreaseVirusLevel, ModuleEffectType.IncreaseMaxSentryTurretPoints,
        ModuleEffectType.IncreaseMaxMineLayerPoints, ModuleEffectType.IncreaseAllComputerStats_ExoWide, ModuleEffectType.IncreasePowerGeneration, ModuleEffectType.IncreaseAttackPower_ExoWide,
        ModuleEffectType.IncreaseAttackPower, ModuleEffectType.IncreaseAttackRange, ModuleEffectType.IncreaseAreaOfEffect, ModuleEffectType.IncreaseAmmoCapacity,
        ModuleEffectType.ReducesSystemPowerUsage, ModuleEffectType.AOEType_Diagonal, ModuleEffectType.AOEType_Line, ModuleEffectType.AOEType_Radial
    };

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        // Later calls return at once, so Lookup is never rebuilt and the list gets no duplicates.
        if (HasInitialized) return;
        HasInitialized = true;
        // Starts at None, so Lookup[0] holds a descriptor too.
        for (ModuleEffectType t = ModuleEffectType.None; t < ModuleEffectType.Length; t++)
            Lookup[(int)t] = new ModuleEffectTypeData(t);
        for (int i = 0; i < displayOrder.Length; i++)
            ListByDisplayOrder.Add(Lookup[(int)displayOrder[i]]);
        // Starts after None, so None never enters the list; the remaining types are appended in
        // enum order, and Contains skips those already placed by displayOrder.
        for (ModuleEffectType t = ModuleEffectType.None + 1; t < ModuleEffectType.Length; t++)
        {
            if (!Lookup[(int)t].IsDeprecated && !ListByDisplayOrder.Contains(Lookup[(int)t]))
                ListByDisplayOrder.Add(Lookup[(int)t]);
        }
    }
}
