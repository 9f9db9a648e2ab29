/*
 * Checks part and unit tables and the part rules built on them: slot eligibility, power balance
 * and store prices. The constructor initializes the tables in a fixed order, clears World.Instance
 * and sets CommanderType.Axis with a new player account, so each test starts from the same world.
 * Helpers create parts with a fixed seed, find an exo's system by category and install a part by
 * linking both ways. Use sends sell and buy orders through Ability.TryExecute as that account.
 */
using System.IO;
using Xunit;

public class TablesPartsTests
{
    private readonly PlayerAccount account;

    public TablesPartsTests()
    {
        // Startup order (Game.cs), as far as these tables need it.
        ModuleEffectTypeData.Initialize();
        AbilityTypeData.Initialize();
        GameEntityTypeData.Initialize();
        EntitySystemTypeData.Initialize();
        SystemModuleRarityData.Initialize();
        ModulePrefixOrSuffixTypeData.Initialize();
        SystemModuleTypeData.Initialize();
        CommanderTypeData.Initialize();
        // Clearing the shared world after the tables are built leaves no state from earlier tests.
        World.Instance.ClearAllState();
        // The store test's sell price depends on this commander.
        World.Instance.CommanderData = CommanderTypeData.Lookup[(int)CommanderType.Axis];
        // The account's key is sent with every order in Use.
        account = PlayerAccount.CreateBrandNew( "Tester" );
    }

    private static SystemModule NewPart( SystemModuleType Type )
    {
        // Common rarity and seed 1 make each part come out the same on every run.
        return SystemModule.CreateNewOnServerOnly( Type, SystemModuleRarity.Common, 1, new MersenneTwister( 1 ) );
    }

    private static EntitySystem Sys( ExoPod Exo, EntitySystemCategory Category )
    {
        // Indexes Systems by the position GetSystemIndexForCategory reports for the category.
        return Exo.Systems[Exo.GetSystemIndexForCategory( Category )];
    }

    private static void Install( EntitySystem System, int Slot, SystemModule Part )
    {
        // Both the slot and the part's parent link are set, so each side can be reached from the
        // other.
        System.Modules[Slot] = Part;
        Part.SetParentSystem( System );
    }

    [Fact]
    public void EveryUnitTypeHasTheExhaustAndSystemDataOfItsCategoryInEachSlotAndTheExportListsEveryRatedUnit()
    {
        for ( GameEntityType Type = GameEntityType.None + 1; Type < GameEntityType.Length; Type++ )
        {
            // Every unit type must share the one animBasicExhaust object, checked by reference.
            Assert.Same( GameEntityTypeData.animBasicExhaust, GameEntityTypeData.Lookup[(int)Type].AnimatorExhaust );
            foreach ( EntitySystemSlot Slot in GameEntityTypeData.Lookup[(int)Type].SystemSlots )
                Assert.Equal( Slot.Category, EntitySystemTypeData.Lookup[(int)Slot.DefaultSystemType].Category );
        }
        // Writes the CSV into the local application data folder, where it is read back below.
        GameEntityTypeData.DoBalanceExport_BotStats();
        string Export = File.ReadAllText( Configuration.GetLocalApplicationDataFolder() + "BalanceInfo_BotStats.csv" );
        foreach ( GameEntityTypeData Data in GameEntityTypeData.RobotsWithLevels_All )
            Assert.Contains( "\n" + Data.Type + ",", Export );
    }

    [Fact]
    public void APartFitsOnlySlotsOfItsCategory()
    {
        // Science1: Volatizer (energy and area weapon), Pistol (projectile weapon), propulsion,
        // shields, computer, reactor.
        ExoPod Exo = ExoPod.CreateNewOnServerOnly( GameEntityType.PlayerChassis_Science1 );
        SystemModule Energy = NewPart( SystemModuleType.EnergyWeapons_IncreaseAttackRange_Standard );
        SystemModule Shield = NewPart( SystemModuleType.Shields_IncreaseMaxHealth_Standard );
        // Systems[0] is the Volatizer named in the comment above, an energy weapon; Systems[1] is
        // the pistol.
        Assert.True( Energy.GetIsEligibleToGoIn( Exo.Systems[0] ) );
        Assert.False( Energy.GetIsEligibleToGoIn( Exo.Systems[1] ) );
        Assert.True( Shield.GetIsEligibleToGoIn( Sys( Exo, EntitySystemCategory.Shields ) ) );
        Assert.False( Shield.GetIsEligibleToGoIn( Exo.Systems[0] ) );
        // A shields part fits the shields system only, not the weapon or the reactor.
        Assert.False( Shield.GetIsEligibleToGoIn( Sys( Exo, EntitySystemCategory.Reactor ) ) );
    }

    [Fact]
    public void PowerBalanceCountsGenerationAndConsumption()
    {
        ExoPod Exo = ExoPod.CreateNewOnServerOnly( GameEntityType.PlayerChassis_Science1 );
        Assert.Equal( 80, Exo.GetPowerGenerated() );
        Assert.Equal( 0, Exo.GetPowerConsumed() );
        // A level 1 reactor part adds 8 and a 2% bonus: (80 + 8) * 1.02 rounds to 90.
        Install( Sys( Exo, EntitySystemCategory.Reactor ), 0, NewPart( SystemModuleType.Reactor_IncreasePowerGeneration_Standard ) );
        // Two level 1 weapon parts use 4 each, less the 1 one of them saves each part of its system.
        Install( Exo.Systems[0], 0, NewPart( SystemModuleType.Weapons_IncreaseAttackPower_Standard ) );
        Install( Exo.Systems[0], 1, NewPart( SystemModuleType.Weapons_ReducesSystemPowerUsage_Standard ) );
        Assert.Equal( 90, Exo.GetPowerGenerated() );
        // The two weapon parts use 4 + 4, less 1 for each of the two parts in that system: 8 - 2 =
        // 6.
        Assert.Equal( 6, Exo.GetPowerConsumed() );
    }

    private AbilityUseResultType Use( AbilityType Type, SystemModule Part )
    {
        QueuedAbilityUse Use = QueuedAbilityUse.Create( Type );
        Use.SendingPlayerAccountID = account.PlayerPrimaryKeyID;
        Use.IntMagnitude = Part.PrimaryKeyID;
        // The order runs at once through Ability.TryExecute instead of through the queue, and its
        // result type is returned.
        return Ability.TryExecute( Use, new AbilityUseResult { IsBeingGeneratedByThisProcess = true } );
    }

    [Fact]
    public void SellingAddsThePriceToTheCreditsAndBuyingTakesIt()
    {
        SystemModule Part = NewPart( SystemModuleType.Computer_IncreaseSensorRange_Standard );
        World.Instance.InventoryParts.Add( Part );
        World.Instance.Credits = 100;
        // Axis sells at 75% of the price of 20.
        Assert.Equal( AbilityUseResultType.Success, Use( AbilityType.SellItem, Part ) );
        // 75% of 20 is 15, so 100 + 15 = 115, and the sold part moves to the buyback list.
        Assert.Equal( 115, World.Instance.Credits );
        Assert.Contains( Part, World.Instance.BuybackableParts );
        Assert.Equal( AbilityUseResultType.Success, Use( AbilityType.BuyItem, Part ) );
        // Buying back costs the full 20: 115 - 20 = 95.
        Assert.Equal( 95, World.Instance.Credits );
        Assert.Contains( Part, World.Instance.InventoryParts );
        Use( AbilityType.SellItem, Part );
        // The part is sold again, then the credits are set to 19, one below the price.
        World.Instance.Credits = 19;
        Assert.Equal( AbilityUseResultType.ModuleTooExpensive, Use( AbilityType.BuyItem, Part ) );
        // A refused buy leaves the credits unchanged.
        Assert.Equal( 19, World.Instance.Credits );
    }
}
