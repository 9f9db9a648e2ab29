/// <summary>
/// One per rarity from Common up: how parts of it look, how strong and dear they are and how many
/// prefixes and suffixes they roll.
/// </summary>
public class SystemModuleRarityData
{
    /// <summary>
    /// Each rarity pairs two sprite definitions: defNormal for normal drawing and defHighlighted
    /// for the highlighted state.
    /// </summary>
    public readonly SystemModuleRarity Type;
    public readonly Sprite9PartMeshDefinition defNormal;
    public readonly Sprite9PartMeshDefinition defHighlighted;
    /// <summary>
    /// Markup prefix placed before text drawn in this rarity's colour; the constructor gives each
    /// rarity its own value.
    /// </summary>
    public readonly string ColorString;
    /// <summary>
    /// Strength factor, rising with rarity: 1, 1.2, 1.4, 1.7, then 2 for Legendary.
    /// </summary>
    public readonly float EffectMultiplier;
    /// <summary>
    /// Price factor, doubling at every step: 1, 2, 4, 8, 16, so a Legendary part costs sixteen
    /// times its Common price.
    /// </summary>
    public readonly int PriceMultiplier;
    /// <summary>
    /// 0: none; 1: a prefix; 2: a prefix and a suffix.
    /// </summary>
    public readonly int AffixCount;

    /// <summary>
    /// Indexed by the rarity's integer value. Every slot is null until Initialize runs, so Lookup
    /// must not be read before then.
    /// </summary>
    public static readonly SystemModuleRarityData[] Lookup = new SystemModuleRarityData[(int)SystemModuleRarity.Length];

    private SystemModuleRarityData(SystemModuleRarity Type)
    {
        this.Type = Type;
        switch (Type)
        {
            case SystemModuleRarity.Common:
                // The Game sprite definitions are read when this entry is built, so they must be
                // loaded before Initialize; the readonly fields keep whatever they held at that
                // moment.
                this.defNormal = Game.defCommon; this.defHighlighted = Game.defCommonHighlighted;
                this.ColorString = "[#ffffff]"; this.EffectMultiplier = 1f; this.PriceMultiplier = 1; this.AffixCount = 0;
                break;
            case SystemModuleRarity.Uncommon:
                this.defNormal = Game.defUncommon; this.defHighlighted = Game.defUncommonHighlighted;
                this.ColorString = "[#5fe35f]"; this.EffectMultiplier = 1.2f; this.PriceMultiplier = 2; this.AffixCount = 1;
                break;
            case SystemModuleRarity.Rare:
                this.defNormal = Game.defRare; this.defHighlighted = Game.defRareHighlighted;
                this.ColorString = "[#5a9cff]"; this.EffectMultiplier = 1.4f; this.PriceMultiplier = 4; this.AffixCount = 2;
                break;
            case SystemModuleRarity.Epic:
                this.defNormal = Game.defEpic; this.defHighlighted = Game.defEpicHighlighted;
                this.ColorString = "[#c86bff]"; this.EffectMultiplier = 1.7f; this.PriceMultiplier = 8; this.AffixCount = 2;
                break;
            case SystemModuleRarity.Legendary:
                this.defNormal = Game.defLegendary; this.defHighlighted = Game.defLegendaryHighlighted;
                this.ColorString = "[#ffa030]"; this.EffectMultiplier = 2f; this.PriceMultiplier = 16; this.AffixCount = 2;
                break;
        }
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized) return;
        // The flag is set before the table is built, so any later call returns at once and keeps
        // the first entries.
        HasInitialized = true;
        // Walks every enum value from Common up to the one before Length and builds one entry for
        // each.
        for (SystemModuleRarity r = SystemModuleRarity.Common; r < SystemModuleRarity.Length; r++)
            Lookup[(int)r] = new SystemModuleRarityData(r);
    }
}
