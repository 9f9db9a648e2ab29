/*
 * Each test starts a fresh easy campaign on the city map, works the HUD windows through the GUI
 * tests' mouse path, and gives the previous run status back afterwards. Its own ClickAt handles
 * whatever abilities a click queued and renders again, so each check sees the world after those
 * abilities ran. Window controls are reached by their non-public field names through reflection.
 * Parts come from a generator with a fixed seed, so every run gets the same part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The city bar, the store and the mission sidebar, clicked and hovered as a player would.
/// </summary>
public class HudTests : IDisposable
{
    private readonly ExoPod pod;
    /// <summary>
    /// This holds the status Prepare returned, which Dispose hands back to Clear.
    /// </summary>
    private readonly RunStatus statusBefore;

    /// <summary>A new campaign on the city map, as the new-world popup starts it.</summary>
    public HudTests()
    {
        this.statusBefore = TestGame.Prepare();
        Game.Instance.ActualWidth = Screen.width = 1280;
        Game.Instance.ActualHeight = Screen.height = 800;
        TestGame.StartCampaign( GeneralDifficulty.Easy, GameEntityType.PlayerChassis_Assault1, GameEntityType.PlayerChassis_Science1, GameEntityType.None, new List<ConductType>() );
        // This drops whatever the campaign start left queued, so the first HandleQueuedAbilityUses
        // in a test runs only what that test's clicks queued.
        Game.Instance.CancelAllQueuedAbilityUses();
        World.Instance.ThisSessionOptOutStatuses[(int)OptOutType.CustomizationAndLootHotTips] = true;
        pod = World.Instance.AllExoPods[0];
        // A frame lays out the city windows before any test reads their bounds.
        GuiTests.Frame();
    }

    public void Dispose()
    {
        // Clear restores the status saved before the campaign, and one frame then renders with
        // that state before the next test.
        TestGame.Clear( this.statusBefore );
        GuiTests.Frame();
    }

    /// <summary>
    /// Presses and releases a button over the middle of the rect, runs a frame, then runs the
    /// abilities the click queued.
    /// </summary>
    private static void ClickAt( Rect Bounds, int Button = 0 )
    {
        GuiTests.ClickAt( Bounds, Button );
        // Handling the queue right after the click and then rendering again makes each check see
        // the world changed by the click and the windows redrawn from it.
        Game.Instance.HandleQueuedAbilityUses();
        GuiTests.Frame();
    }

    /// <summary>The screen rect of the first tile of a flow grid.</summary>
    private static Rect FirstTile( object Window, string Name )
    {
        Rect grid = Field<AbstractZenmevelControl>( Window, Name ).lastAdjustedScreenBounds;
        // This takes 74 by 74 at the grid's top-left corner, which lands on the first tile as long
        // as tiles are that size and start at the corner.
        return new Rect( grid.x, grid.y, 74, 74 );
    }

    /// <summary>A window's own control (or array of them).</summary>
    internal static T Field<T>( object Window, string Name )
    {
        // The lookup covers non-public instance fields of the window's runtime type, but not
        // private fields of its base classes. A wrong name makes GetField return null, so the call
        // then throws NullReferenceException.
        return (T)Window.GetType().GetField( Name, BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( Window );
    }

    private static SystemModule NewPart()
    {
        // A new generator seeded with 1 is made for each call, so the part rolled is the same in
        // every test run.
        return SystemModule.CreateNewOnServerOnly( SystemModuleType.Weapons_IncreaseAttackPower_Standard, SystemModuleRarity.Common, 1, new MersenneTwister( 1 ) );
    }

    [Fact]
    public void TheCityBarsCustomizationAndStoreButtonsOpenThoseWindows()
    {
        // One click on the customization button both opens its window and hides the city bar.
        ClickAt( Field<ZenmevelButton>( CityBottomBarWindow.Instance, "customizeButton" ).lastAdjustedScreenBounds );
        Assert.True( ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.False( CityBottomBarWindow.Instance.ShouldBeDrawnNextGUIFrame );

        ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        GuiTests.Frame();
        ClickAt( Field<ZenmevelButton>( CityBottomBarWindow.Instance, "storeButton" ).lastAdjustedScreenBounds );
        Assert.True( StoreWindow.Instance.ShouldBeDrawnNextGUIFrame );
    }

    [Fact]
    public void APartGoesIntoAnEmptySlotComesOutAgainAndIsSold()
    {
        SystemModule part = NewPart();
        World.Instance.InventoryParts.Add( part );
        EntitySystem weapon = pod.GetSystemByIndex( pod.GetSystemIndexFromWeaponIndex( 0 ) );
        // The pod's first weapon system starts with no module in slot 0.
        Assert.Null( weapon.Modules[0] );
        ExoCustomizationWindow.Instance.Show( 0 );
        GuiTests.Frame();
        ZenmevelButton[][] slots = Field<ZenmevelButton[][]>( ExoCustomizationWindow.Instance, "WeaponSystemModuleSlots" );

        // Clicking the first inventory tile picks the part up, and clicking slot [0][0] places it,
        // which leaves the inventory empty.
        ClickAt( FirstTile( ExoCustomizationWindow.Instance, "mergedInventory_flowButtons" ) );
        ClickAt( slots[0][0].lastAdjustedScreenBounds );
        Assert.Same( part, weapon.Modules[0] );
        Assert.Empty( World.Instance.InventoryParts );

        // Button 1 is the right button in Unity's numbering. It takes the part out of the slot and
        // back into the inventory.
        ClickAt( slots[0][0].lastAdjustedScreenBounds, 1 );
        Assert.Null( weapon.Modules[0] );
        Assert.Equal( new[] { part }, World.Instance.InventoryParts );

        ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
        StoreWindow.Instance.Show();
        GuiTests.Frame();
        // Clicking the owned part in the store sells it, and the part joins the buyback list. The
        // credit check holds only if there were no credits before the sale.
        ClickAt( FirstTile( StoreWindow.Instance, "ownedFlowButtons" ) );
        Assert.Equal( new[] { part }, World.Instance.BuybackableParts );
        Assert.Equal( part.CalculateCurrencyCost( true ), World.Instance.Credits );
    }

    [Fact]
    public void APartIsBoughtWithEnoughCreditsAndNotWithout()
    {
        SystemModule part = NewPart();
        World.Instance.BuyableParts.Add( part );
        // The credits are set one short of the price, so the first click leaves the part for sale.
        World.Instance.Credits = part.CalculateCurrencyCost( false ) - 1;
        StoreWindow.Instance.Show();
        GuiTests.Frame();

        ClickAt( FirstTile( StoreWindow.Instance, "forSaleFlowButtons" ) );
        Assert.Equal( new[] { part }, World.Instance.BuyableParts );

        // Now the credits exactly match the price, so the purchase moves the part to the inventory
        // and leaves 0 credits.
        World.Instance.Credits++;
        ClickAt( FirstTile( StoreWindow.Instance, "forSaleFlowButtons" ) );
        Assert.Equal( new[] { part }, World.Instance.InventoryParts );
        Assert.Equal( 0, World.Instance.Credits );
    }

    [Fact]
    public void AClickWithTheLayawayKeyHeldPutsAStorePartOnLayawayAndTakesItOff()
    {
        SystemModule part = NewPart();
        World.Instance.BuyableParts.Add( part );
        World.Instance.Credits = part.CalculateCurrencyCost( false );
        StoreWindow.Instance.Show();
        GuiTests.Frame();

        // The binding and axis data are loaded first, so CheckInput can match the held LeftAlt to
        // a binding.
        KeyBindData.Initialize();
        CustomAxisInternalData.Initialize();
        CustomAxisData.Initialize();
        Input.KeysHeld.Add( KeyCode.LeftAlt ); //LayawayModifier, read as the frame's Update reads it
        Game.Instance.CheckInput();
        // The first click with the modifier held sets layaway and the second takes it off. Credits
        // stay at the full price because nothing is bought.
        ClickAt( FirstTile( StoreWindow.Instance, "forSaleFlowButtons" ) );
        Assert.True( part.IsOnLayaway );
        ClickAt( FirstTile( StoreWindow.Instance, "forSaleFlowButtons" ) );
        // Releasing the key and clearing key downs keeps the held modifier from reaching the input
        // of later frames.
        Input.KeysHeld.Clear();
        Game.Instance.ClearKeyDownsForBeginningOfNewStep();
        Assert.False( part.IsOnLayaway );
        Assert.Equal( new[] { part }, World.Instance.BuyableParts );
        Assert.Equal( part.CalculateCurrencyCost( false ), World.Instance.Credits );
    }

    [Fact]
    public void APodWithEmptySystemSlotsSkipsThemInItsStatsAndItsCustomization()
    {
        // This is the power the pod makes minus its reactor's base balance, which is the value
        // expected once the reactor slot is empty.
        int power = pod.GetPowerGenerated() - pod.Systems[pod.GetSystemIndexForCategory( EntitySystemCategory.Reactor )].TypeData.BasePowerBalance;
        int secondWeapon = pod.GetSystemIndexFromWeaponIndex( 1 ), health = pod.GetEffectiveMaxHealth();
        pod.Systems[pod.GetSystemIndexForCategory( EntitySystemCategory.Reactor )] = null; //as a save with these slots empty loads them
        pod.Systems[pod.GetSystemIndexFromWeaponIndex( 0 )] = null;
        // With weapon 0's slot empty, weapon index 0 now resolves to the slot that held the second
        // weapon. The reactor category is no longer found and gives -1.
        Assert.Equal( secondWeapon, pod.GetSystemIndexFromWeaponIndex( 0 ) );
        Assert.Equal( -1, pod.GetSystemIndexForCategory( EntitySystemCategory.Reactor ) );
        Assert.Equal( power, pod.GetPowerGenerated() );
        // Max health must stay what it was with both systems present.
        Assert.Equal( health, pod.GetEffectiveMaxHealth() );

        ExoCustomizationWindow.Instance.Show( 0 );
        GuiTests.Frame();
        ZenmevelButton[] reactorSlots = Field<ZenmevelButton[]>( ExoCustomizationWindow.Instance, "ReactorSystemModuleSlots" );
        // With no reactor, the customization window hides the reactor's module slot buttons.
        Assert.False( reactorSlots[0].IsVisible );
        ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
    }

    [Fact]
    public void HoveringASidebarWeaponSetsItsRangeOverlayFlag()
    {
        QueuedAbilityUse start = QueuedAbilityUse.Create( AbilityType.StartMissionAtCityMapNode );
        // This picks the first city node that has a mission map and whose fog-of-war distance is
        // within the commander's deployment range. Its PrimaryKeyID goes in Magnitude as the node
        // to start at.
        start.Magnitude = World.Instance.AllCityMapNodes.Find( Node => Node.TypeData.MissionMapType != MissionMapType.None
            && Node.GetFogOfWarDistance() <= World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() ).PrimaryKeyID;
        Game.Instance.QueueAbilityUse( start );
        // The ability is queued and handled directly, not through a click, and the frame after it
        // shows the mission sidebar in place of the city bar.
        Game.Instance.HandleQueuedAbilityUses();
        GuiTests.Frame();
        Assert.True( MissionSidebarWindow.Instance.ShouldBeDrawnNextGUIFrame );
        Assert.False( CityBottomBarWindow.Instance.ShouldBeDrawnNextGUIFrame );

        // Hovering weapon button 0 for one frame must record UseSystem1 as the sidebar's weapon
        // mouseover.
        GuiTests.MoveTo( Field<ZenmevelButton[]>( MissionSidebarWindow.Instance, "weaponButtons" )[0].lastAdjustedScreenBounds );
        GuiTests.Frame();
        Assert.Equal( RingMenuItemType.UseSystem1, MissionSidebarWindow.Instance.HadWeaponIndexMouseoverSinceLastCheck );
    }
}
