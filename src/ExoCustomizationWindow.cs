/*
 * A single editor window that shows one exo pod's module slots next to a scrolling list of spare,
 * equipped or archived parts. Slot and list clicks become queued InstallSystemModule, sell,
 * archive and unarchive ability uses. SubclassInit builds every control once and wires their
 * delegates. SubclassPreRender then runs each frame: it re-lays out for the screen size, rebuilds
 * the stat text and restyles slot buttons from shared selection fields. Click and mouseover
 * delegates write that state (the selected slot, the part held on the cursor, the hovered slot and
 * a short-lived list hover), and the instruction, comparison and styling code reads it. Show, the
 * pod-switch methods and the public refresh hook all end in
 * ReinitializeSlotsFromCurrentlyViewedExo, because slot visibility, icons and the part list are
 * refreshed only there.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenmevelColors = ColorMath;

/// <summary>
/// Fills the Subclass* hooks of AbstractZenmevelWindow. The constructor is private and the static
/// Instance field holds the one object, which is why the part-list mouseover below reaches
/// ModuleMouseover through Instance.
/// </summary>
public class ExoCustomizationWindow : AbstractZenmevelWindow {
    #region Large/Small layout constants
    //flow button constants
    const int FLOW_BUTTONS_HEIGHT_LARGE = 454;
    /// <summary>
    /// Small-mode size of the part list, 324 by 366, against 372 by 454 in large mode.
    /// DoSmallLayout and DoLargeLayout write these into the flow buttons' bounds, and the list's
    /// right edge in turn sets where the slot grid starts (see GetTopLeftOfSlotArea).
    /// </summary>
    const int FLOW_BUTTONS_HEIGHT_SMALL = 366;
    const int FLOW_BUTTONS_WIDTH_LARGE = 372;
    const int FLOW_BUTTONS_WIDTH_SMALL = 324;
    //exo panel contants
    const int CURRENT_EXO_LABEL_HEIGHT_LARGE = 290;
    /// <summary>
    /// The small portrait is half the large one on each axis, 145 high by 128 wide. This matches
    /// the 0.5 TextureScale that DoSmallLayout sets on CurrentExoLabel, so the same portrait image
    /// fits.
    /// </summary>
    const int CURRENT_EXO_LABEL_HEIGHT_SMALL = CURRENT_EXO_LABEL_HEIGHT_LARGE / 2;
    const int CURRENT_EXO_LABEL_WIDTH_LARGE = 256;
    const int CURRENT_EXO_LABEL_WIDTH_SMALL = CURRENT_EXO_LABEL_WIDTH_LARGE / 2;
    #endregion


    /// <summary>
    /// A thing that gets drawn behind the Reactor/Shield/Propulsion/Computer panels
    /// </summary>
    protected static GameImage imgReactorCore, imgShields, imgPropulsionSystem, imgComputerSystem;



    //used for external references
    public static ExoCustomizationWindow Instance = new ExoCustomizationWindow();
    /// <summary>
    /// Static text buffer used by ModuleMouseover to build one tooltip: instruction text first,
    /// then the part's stats. The result is handed on through GetStringAndResetForNextUpdate.
    /// </summary>
    private static readonly ZenmevelCharacterDoubleBuffer moduleMouseoverBuffer = new ZenmevelCharacterDoubleBuffer();
    /// <summary>
    /// Constructor for the Exo Customization Window.
    /// </summary>
    private ExoCustomizationWindow() : base() {
        // Only window-level flags are set here. The buttons, labels and stat sets are created
        // later, in SubclassInit.
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        CanBeAutoClosed = false;
        OverrideBackgroundStyle = Game.defPanelTextWhite;
        ToolbarTextCharacterSize = 14f;
        ToolbarTextFont = BitmapFontType.SpaceExplorerBlackOutline;
        ShouldDrawUnderlyingBox = false;
        SuppressAutoSnappingToScreen = true;
    }

    protected override void SubclassReinitializeForNewGame() {
        // Sets the viewed pod back to index 0 and clears every hover, click and held-part field,
        // so that none of them refers to a slot or part from before. The chosen list tab,
        // mergedInventory_ShowingListType, is left unchanged.
        CurrentlyViewingExoIndex = 0;

        //set merged inventory defaults
        mergedInventory_HoverSystemIndex = -1;
        mergedInventory_HoverSlotIndex = -1;
        mergedInventory_InventoryItemHasMouseoverForXSeconds = 0;
        mergedInventory_ClickedSystemIndex = -1;
        mergedInventory_ClickedSlotIndex = -1;
        mergedInventory_ClickedInventoryModule = null;
        mergedInventory_HoveredInventoryModule = null;
        mergedInventory_HoveredArchiveModule = null;
        mergedInventory_JustRightClickArchivedSomething = false;
    }

    /// <summary>
    /// Index into World.Instance.AllExoPods. It is not range-checked when set, so
    /// GetCurrentlyViewedExo returns null for any out-of-range value, and most callers stop on that
    /// null.
    /// </summary>
    private int CurrentlyViewingExoIndex = 0;

    /// <summary>
    /// Jagged array: five weapon systems, each given three slot buttons in SubclassInit. The outer
    /// index is the weapon's position among the weapons, not its system index;
    /// exo.GetSystemIndexFromWeaponIndex converts it and returns -1 when the pod has fewer weapons.
    /// </summary>
    private readonly ZenmevelButton[][] WeaponSystemModuleSlots = new ZenmevelButton[5][];  //5 arrays of 3
    /// <summary>
    /// Four reactor slot buttons, placed as a 2x2 grid by the large layout and in one row by the
    /// small layout. As in the other non-weapon arrays, button i stands for module slot i of the
    /// pod's system of that category.
    /// </summary>
    private readonly ZenmevelButton[] ReactorSystemModuleSlots = new ZenmevelButton[2 * 2];   //2x2
    private readonly ZenmevelButton[] ShieldSystemModuleSlots = new ZenmevelButton[3];    //3 horizontal
    private readonly ZenmevelButton[] PropulsionSystemModuleSlots = new ZenmevelButton[3];    //3 horizontal
    private readonly ZenmevelButton[] ComputerSystemModuleSlots = new ZenmevelButton[5];    //5 horizontal

    /// <summary>
    /// Combined stat list: every stat helper adds each line here as well as to its own section set.
    /// SetMergedInventoryVisibility shows it only when the merged inventory is hidden; both layout
    /// methods pass true, so it stays hidden under either layout.
    /// </summary>
    private ZenmevelButtonTextlineSet StatsButtonSet = null; //used in small mode
    private ZenmevelLabel CurrentExoLabel = null;
    private ZenmevelLabel ExoNameLabel = null;
    private ZenmevelButton NextExoButton = null;
    private ZenmevelButton PreviousExoButton = null;
    private ZenmevelButton CustomizationButton = null;
    private ZenmevelButton StoreButton = null;
    private ZenmevelButton StripExoButton = null;
    private ZenmevelButton AutoEquipButton = null;
    private ZenmevelButton WarpInExoButton = null;
    ZenmevelButton cityMapButton = null;
    
    #region Inventory Stuff
    /// <summary>
    /// Which parts list the flow buttons show. It also decides what a right-click does
    /// (mergedInventory_GetRightClickAction) and whether a left-click can pick a part up, which
    /// only the Unequipped list allows.
    /// </summary>
    private InventoryListType mergedInventory_ShowingListType = InventoryListType.Unequipped;
    /// <summary>
    /// [0] is unequipped, [1] is equipped, [2] is archived
    /// </summary>
    private readonly ZenmevelButton[] mergedInventory_listPickingButtons = new ZenmevelButton[(int)InventoryListType.Length];

    /// <summary>
    /// holds all of the buttons for a flow set of one of unequipped/equipped/archived
    /// </summary>
    private ZenmevelFlowButtons mergedInventory_flowButtons = null;

    #region Comparison Stuff
    private ZenmevelLabel mergedInventory_comparisonLabel = null;
    /// <summary>
    /// Sort and filter choice for the part list. Its selected comparison also ranks candidates in
    /// auto-equip. Its item list is rebuilt from the displayed parts each time
    /// mergedInventory_ReinitializeFlowButtons runs.
    /// </summary>
    private ZenmevelSingleSelectDropdown<SystemModuleComparison> mergedInventory_comparisonSelect = null;
    #endregion
    #region Stats Lines
    //initial lines for all the stats/property lines
    private ZenmevelButtonTextlineSet mergedInventory_MainStatLines = null;    //xp, health, money accrued, repair cost (replaced by continue)
    private ZenmevelButtonTextlineSet mergedInventory_ShieldStatLine = null;   //shield regeneration, damage reduction 
    private ZenmevelButtonTextlineSet mergedInventory_PropulsionStatLines = null;  //stealth turns, half-teleport,self destruct, trap detection
    private ZenmevelButtonTextlineSet mergedInventory_ComputerStatLines = null;    //sensor range,  hacking stuffs, viruses, misc
    //And then from there, the individual weapon slots, each of which gets their own basic stat line (not including special names, note)
    private ZenmevelButtonTextlineSet mergedInventory_Weapon1Lines = null;
    private ZenmevelButtonTextlineSet mergedInventory_Weapon2Lines = null;
    private ZenmevelButtonTextlineSet mergedInventory_Weapon3Lines = null;
    private ZenmevelButtonTextlineSet mergedInventory_Weapon4Lines = null;
    private ZenmevelButtonTextlineSet mergedInventory_Weapon5Lines = null;
    #endregion
    #region Flow Buttons Stuff
    /// <summary>
    /// Slot under the mouse this frame, as an index into exo.Systems plus a slot index. Slot
    /// mouseover delegates set it, and the end of every SubclassPreRender resets it to -1, so a
    /// value is seen only while the mouse stays on a slot.
    /// </summary>
    private int mergedInventory_HoverSystemIndex = -1;
    private int mergedInventory_HoverSlotIndex = -1;
    /// <summary>
    /// Countdown in seconds. It is set to 0.2 on every part-list mouseover and lowered by
    /// GameDeltaTime in each SubclassPreRender. While it is above zero,
    /// Helper_SetLastInstructionMembers treats the mouse as being on the list; at zero the hovered
    /// spare part is dropped.
    /// </summary>
    private float mergedInventory_InventoryItemHasMouseoverForXSeconds = 0;
    /// <summary>
    /// Slot the player selected by clicking, as a system index and a slot index, or -1 when none is
    /// selected. It is set only through mergedInventory_SetClickedSlot, which also refilters the
    /// part list to parts eligible for that system.
    /// </summary>
    private int mergedInventory_ClickedSystemIndex = -1;
    private int mergedInventory_ClickedSlotIndex = -1;
    /// <summary>
    /// Part picked up from the list and held on the cursor, or null when nothing is held. A later
    /// click on an eligible slot installs it; most right-clicks and tab clicks just drop it.
    /// </summary>
    private SystemModule mergedInventory_ClickedInventoryModule = null;
    /// <summary>
    /// Spare part under the mouse in the Unequipped list. It is kept until the countdown above runs
    /// out, so the mouse can move from the list to a slot and still see the comparison.
    /// </summary>
    private SystemModule mergedInventory_HoveredInventoryModule = null;
    /// <summary>
    /// Part under the mouse in the Equipped or Archived lists. The Archived instruction text reads
    /// it for its cost parameter.
    /// </summary>
    private SystemModule mergedInventory_HoveredArchiveModule = null;
    /// <summary>
    /// Static list reused to collect the modules installed on every pod that is not permanently
    /// dead, for the Equipped tab. mergedInventory_GetDisplayedPartsList clears and refills it.
    /// </summary>
    private static readonly List<SystemModule> mergedInventory_stored_EquippedModules = new List<SystemModule>();
    /// <summary>
    /// To make it so that you can right click to auto-archive, and then do another right click if you were wrong
    /// </summary>
    private bool mergedInventory_JustRightClickArchivedSomething = false;
    #endregion
    #endregion

    /// <summary>
    /// Scratch buffer for the one-line descriptions of the chassis' inherent effects. It is cleared
    /// at the start of each stat rebuild in SubclassPreRender.
    /// </summary>
    private readonly ZenmevelCharacterDoubleBuffer tooltipBuffer = new ZenmevelCharacterDoubleBuffer();

    /// <summary>
    /// Initialize the Exo Customization Window.
    /// </summary>
    protected override void SubclassInit() {
        // Positions are set by hand in DoSmallLayout and DoLargeLayout, so the base window's
        // automatic layout is turned off.
        autoLayoutEnabled = false;

        //load the things that we draw
        imgReactorCore = Game.Instance.LoadImage("CustomizationPortraits/ReactorCore", CURRENT_EXO_LABEL_WIDTH_LARGE, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
        // The four backdrop images are static and are loaded again each time this runs. Only
        // RenderBackdropsAndOnMouseModule draws them, and only in the large layout.
        imgShields = Game.Instance.LoadImage("CustomizationPortraits/Shields", CURRENT_EXO_LABEL_WIDTH_LARGE, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
        imgPropulsionSystem = Game.Instance.LoadImage("CustomizationPortraits/PropulsionSystem", CURRENT_EXO_LABEL_WIDTH_LARGE, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
        imgComputerSystem = Game.Instance.LoadImage("CustomizationPortraits/ComputerSystem", CURRENT_EXO_LABEL_WIDTH_LARGE, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

        //init all the weapons
        for (int i = 0; i < WeaponSystemModuleSlots.Length; i++)
            WeaponSystemModuleSlots[i] = new ZenmevelButton[3];
        // Builds three buttons per weapon, all starting with no text or image.
        // ReinitializeSlotsFromCurrentlyViewedExo later fills in icons and hides the buttons the
        // viewed pod has no slot for.
        for (int WeaponIndex = 0; WeaponIndex < WeaponSystemModuleSlots.Length; WeaponIndex++) {
            for (int ModuleIndex = 0; ModuleIndex < WeaponSystemModuleSlots[WeaponIndex].Length; ModuleIndex++) {
                // The delegates capture copies of the loop counters. A C# for-loop variable is
                // shared by every anonymous method created in the loop, so capturing WeaponIndex
                // directly would make every button see its final value, 5.
                int weaponIndexForDelegate = WeaponIndex;
                int moduleIndexForDelegate = ModuleIndex;
                ZenmevelButton toAdd = WeaponSystemModuleSlots[WeaponIndex][ModuleIndex] = this.AddButton(64, 64, "", delegate(bool WasRightClick) {
                    // Slot clicks are ignored during a mission. The mouseover delegate below has
                    // no such check, so tooltips still work in missions.
                    if (World.Instance.GetIsInMission()) return; //can't click on them while in missions

                    ExoPod exo = GetCurrentlyViewedExo();
                    if (exo == null) return;
                    // The weapon position is mapped to a system index on each click rather than
                    // once, so the same button follows whichever pod is being viewed. A result of
                    // -1 means that pod has no weapon at this position.
                    int systemIndex = exo.GetSystemIndexFromWeaponIndex(weaponIndexForDelegate);
                    if (systemIndex == -1) return;

                    Helper_DoSlotClickBehavior(WasRightClick, systemIndex, moduleIndexForDelegate);
                });

                toAdd.SetMouseoverDelegate(delegate() {
                    ExoPod exo = GetCurrentlyViewedExo();
                    if (exo == null) return;
                    int systemIndex = exo.GetSystemIndexFromWeaponIndex(weaponIndexForDelegate);
                    if (systemIndex == -1) return;

                    Helper_DoSlotMouseoverBehavior(systemIndex, moduleIndexForDelegate);
                });
            }
        }

        // Same click and mouseover wiring for the four non-weapon arrays. These look up their
        // system by category instead of by weapon position.
        Helper_InitSystemButtons(ReactorSystemModuleSlots, EntitySystemCategory.Reactor);
        Helper_InitSystemButtons(ShieldSystemModuleSlots, EntitySystemCategory.Shields);
        Helper_InitSystemButtons(PropulsionSystemModuleSlots, EntitySystemCategory.Propulsion);
        Helper_InitSystemButtons(ComputerSystemModuleSlots, EntitySystemCategory.Computer);

        //init all the labels
        this.CurrentExoLabel = this.AddLabel(CURRENT_EXO_LABEL_WIDTH_LARGE, CURRENT_EXO_LABEL_HEIGHT_LARGE, "");
        // Exo name line. The large overflow allowance keeps long names on one line, and clicking
        // the label opens a rename popup.
        this.ExoNameLabel = this.AddLabel(300, 20, "");
        this.ExoNameLabel.CenterHorizontally = false;
        this.ExoNameLabel.AllowedOverflowWidthBuffer = 2000;//this is just so that it doesn't word wrap if the names are like, really long
        this.ExoNameLabel.SetClickDelegate(delegate(bool RightClick) {
            ExoPod exo = GetCurrentlyViewedExo();
            if (exo == null) return;

            TextboxInputPopup.Instance.Show(Language.Current.GetValue("RenameExoInstructions"), exo.Name, delegate(string Input) {
                if (Input.Length <= 0) return false; //return false to error out, and show the popup again
                if (Input.Length > 15) return false; //same

                // An accepted name of 1 to 15 characters is written onto the pod captured when the
                // label was clicked, even if the viewed pod has changed while the popup was open.
                exo.Name = Input;
                return true;    //true to clear any errors
            },
            null, false);
        });

        //init all the stats-box buttons, used by small mode
        StatsButtonSet = AddButtonTextlineSet(280, 220, null, null);
        // Stat lines whose Tag is a description string get a tooltip through
        // StatLineMouseoverLogic. The same handler is attached to every stat set below.
        StatsButtonSet.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        StatsButtonSet.CenterTextHorizontally = false;

        //layout the exo switching buttons
        this.NextExoButton = AddButton(130, 26, Language.Current.GetValue("NextExo"), delegate(bool RightClick) {
           DoNextExoButtonLogic();
        });
        this.PreviousExoButton = AddButton(130, 26, Language.Current.GetValue("PreviousExo"), delegate(bool RightClick) {
            DoPreviousExoButtonLogic();
        });

        //layout the other buttons
        this.cityMapButton = AddButton(110, 26, Language.Current.GetValue("ReturnToCityMap"), delegate(bool RightClick) {
            // Leaving through this button runs Close, which also resets the selection state. The
            // Store button below only hides the window and keeps that state.
            Close();
        });

        this.CustomizationButton = AddButton(110, 26, Language.Current.GetValue("ReturnToCustomization"), delegate(bool RightClick) {
        });
        this.CustomizationButton.UnselectedStyle = this.CustomizationButton.SelectedStyle = Game.defButtonHighlighted;
        this.StoreButton = AddButton(110, 26, Language.Current.GetValue("SwitchToStore"), delegate(bool RightClick) {
            this.ShouldBeDrawnNextGUIFrame = false; //close the customization window display (does NOT clear the currently-viewed one, since the other show works the same way)
            StoreWindow.Instance.Show();
        });
        this.WarpInExoButton = AddButton(250, 52, Language.Current.GetValue("WarpInExo"), BitmapFontType.SpaceExplorerGiant, delegate(bool RightClick) {
            ExoPod exo = GetCurrentlyViewedExo();
            // Warp-in needs an incarnation of this pod that exists in the mission but is not on
            // the map; without one the click does nothing. SubclassPreRender also hides the button
            // unless that condition holds.
            if (exo.CurrentMissionIncarnationNotOnTheMap == null) return;

            Game.Helper_DoSwitchToExo(exo);
            this.ShouldBeDrawnNextGUIFrame = false; //close the customization window (does NOT clear the currently-viewed one, since the other show works the same way)
        });
        // These giant-font settings are overwritten by DoSmallLayout or DoLargeLayout, which set
        // height 26, character size 14 and no text offset. SubclassPreRender calls one of them
        // every frame.
        this.WarpInExoButton.CharacterSize = 30;
        this.WarpInExoButton.TextOffset.Y = -18;

        // Strip-all asks for confirmation first. The pod is looked up again inside the callback,
        // so the removal applies to whichever pod is viewed when the player confirms.
        this.StripExoButton = AddButton(160, 26, Language.Current.GetValue("RemoveAllParts"), delegate(bool RightClick) {
            ConfirmPopup.Instance.Show(Language.Current.GetValue("RemoveAllParts_Confirm_Header"),
                Language.Current.GetValue("RemoveAllParts_Confirm_Body"),
                delegate(bool RClicked) {
                    if (World.Instance.GetIsInMission()) return;//not while in combat

                    ExoPod exo = GetCurrentlyViewedExo();
                    if (exo == null) return;

                    // Walks every system and every filled slot and queues one removal per module;
                    // a pod with three filled slots gets three queued uses.
                    for (int SystemIndex = 0; SystemIndex < exo.Systems.Count; SystemIndex++) {
                        EntitySystem system = exo.GetSystemByIndex(SystemIndex);
                        if (system == null) continue;
                        for (int ModuleIndex = 0; ModuleIndex < system.Modules.Count; ModuleIndex++) {
                            SystemModule mod = system.Modules[ModuleIndex];
                            if (mod == null) continue;

                            //for each module, create the ability use
                            QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.InstallSystemModule);
                            // InstallSystemModule encoding used throughout this class: Magnitude
                            // is the pod's key, TargetPoint is (system index, slot index), and
                            // OriginPoint.X is the part's key, or -1 to empty the slot.
                            use.Magnitude = exo.PrimaryKeyID;
                            use.TargetPoint.X = SystemIndex;
                            use.TargetPoint.Y = ModuleIndex;
                            use.OriginPoint.X = -1;
                            Game.Instance.QueueAbilityUse(use);
                        }
                    }
                }, null);
        });
        // Each click queues at most one install (see DoOneAutoEquipStep), so filling several empty
        // slots takes several clicks.
        this.AutoEquipButton = AddButton(160, 26, Language.Current.GetValue("AutoEquip"), delegate(bool RightClick) {
            DoOneAutoEquipStep();
        });

        this.AutoEquipButton.SetMouseoverDelegate(delegate() {
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("AutoEquip_Tooltip"), TooltipLinePriorityType.Normal);
        });

        //now construct the merged-inventory objects
        for (InventoryListType listType = InventoryListType.Unequipped; listType < InventoryListType.Length; listType++) {
            // One tab button per InventoryListType value below Length. The enum value serves as
            // the array index and as the suffix of the label key.
            InventoryListType listTypeForDelegate = listType;
            mergedInventory_listPickingButtons[(int)listType] = AddButton(110, 26, Language.Current.GetValue("InventoryListType_" + listType), delegate(bool RightClick) {
                if (mergedInventory_ShowingListType == listTypeForDelegate) return;  //noop

                if (mergedInventory_ClickedInventoryModule != null) {
                    //we have something swapped, so clicking another tab button just takes it off the mouse
                    mergedInventory_ClickedInventoryModule = null;
                    return;
                }

                // Only a real tab change rebuilds the part list. While a part is held, the first
                // tab click just drops it and a second click switches the tab.
                mergedInventory_ShowingListType = listTypeForDelegate;
                mergedInventory_ReinitializeFlowButtons();
            });
        }
        // Part list. The click delegate picks parts up, installs them into a selected slot and
        // handles right-click actions. The mouseover delegate records the hovered part and shows
        // its tooltip. Each line's Tag is the SystemModule it shows, set in
        // mergedInventory_ReinitializeFlowButtons.
        mergedInventory_flowButtons = AddFlowButtons(FLOW_BUTTONS_WIDTH_LARGE, FLOW_BUTTONS_HEIGHT_LARGE, 74, 74, null,
        delegate(TextLine line, bool IsDoubleClick, bool IsRightClick) {
            if (World.Instance.GetIsInMission()) return;//not while in combat

            if (line.Tag == null) return;
            if (!(line.Tag is SystemModule)) return;
            SystemModule module = (SystemModule)line.Tag;

            // Right-click: if a part is held, it is only dropped. Otherwise the tab's right-click
            // action is queued with the clicked part's key; the Equipped tab has no action.
            if (IsRightClick) {
                if (mergedInventory_ClickedInventoryModule != null) {
                    //currently ignore right click on some other item if we're holding one
                    mergedInventory_ClickedInventoryModule = null;
                    return;
                } else {
                    //nothing being moved, so do the right click action
                    AbilityType rightClickAction = mergedInventory_GetRightClickAction();
                    if (rightClickAction == AbilityType.None) return;

                    QueuedAbilityUse rightClickAbilityUse = QueuedAbilityUse.Create(rightClickAction);
                    rightClickAbilityUse.IntMagnitude = module.PrimaryKeyID;
                    // The flag is set on the Unequipped tab whether the action is sell or archive.
                    // The window's right mouse-up delegate then clears the flag instead of
                    // clearing the selected slot, so the slot selection survives that release.
                    Game.Instance.QueueAbilityUse(rightClickAbilityUse);

                    //don't forget to set flag if we're trying to archive...
                    if (mergedInventory_ShowingListType == InventoryListType.Unequipped)
                        mergedInventory_JustRightClickArchivedSomething = true;
                }
            } else {
                // Left-click does nothing outside the Unequipped tab. On that tab, the part goes
                // straight into the selected slot when it fits there; otherwise it toggles being
                // held.
                if (mergedInventory_ShowingListType == InventoryListType.Unequipped) {
                    //Hey, did we have something selected? If so, we should be auto-swapping that out there instead of pulling it onto the mouse!
                    if (module != null && mergedInventory_ClickedSystemIndex != -1 && mergedInventory_ClickedSlotIndex != -1) {
                        ExoPod exo = GetCurrentlyViewedExo();
                        if (exo != null) {
                            //now get the system we wish to switch in
                            EntitySystem system = exo.GetSystemByIndex(mergedInventory_ClickedSystemIndex);
                            if (system != null) {
                                // The stored slot index is checked again against the system's
                                // current slot count, because the pod may have changed since the
                                // slot was selected.
                                if (mergedInventory_ClickedSlotIndex >= 0 && mergedInventory_ClickedSlotIndex < system.Modules.Count) {
                                    if (module.GetIsEligibleToGoIn(system)) {
                                        //this is stuff we put in
                                        QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.InstallSystemModule);
                                        use.Magnitude = exo.PrimaryKeyID;
                                        use.TargetPoint.X = mergedInventory_ClickedSystemIndex;
                                        use.TargetPoint.Y = mergedInventory_ClickedSlotIndex;
                                        use.OriginPoint.X = module.PrimaryKeyID;
                                        Game.Instance.QueueAbilityUse(use);
                                        // After the install is queued, the selection is cleared.
                                        // Passing (-1,-1) while (2,1) is selected goes through
                                        // mergedInventory_SetClickedSlot, which also rebuilds the
                                        // part list without the slot filter.
                                        mergedInventory_SetClickedSlot(-1, -1);
                                        mergedInventory_ClickedInventoryModule = null;
                                        return; //NOTE intentional early out here
                                    }
                                }
                            }
                        }
                    }

                    // Reached when no slot is selected or the part does not fit it. Clicking the
                    // held part again drops it; clicking a different part replaces it on the
                    // cursor.
                    if (mergedInventory_ClickedInventoryModule == module)
                        mergedInventory_ClickedInventoryModule = null;
                    else
                        mergedInventory_ClickedInventoryModule = module;
                }
            }
        },
        delegate(TextLine line) {
            // Restarts the 0.2-second hover countdown on every mouseover callback, including lines
            // that carry no part.
            mergedInventory_InventoryItemHasMouseoverForXSeconds = 0.2f;

            if (line.Tag == null) return;
            if (!(line.Tag is SystemModule)) return;
            SystemModule module = (SystemModule)line.Tag;

            // Unequipped hovers feed the stat comparison through
            // mergedInventory_HoveredInventoryModule. Other tabs set only the archive field and
            // null the inventory one, so their hovers do not drive the '=>' comparison.
            if (mergedInventory_ShowingListType == InventoryListType.Unequipped) {
                mergedInventory_HoveredInventoryModule = module;
                mergedInventory_HoveredArchiveModule = null;
            } else {
                mergedInventory_HoveredInventoryModule = null;
                mergedInventory_HoveredArchiveModule = module;
            }

            // With a slot selected, the tooltip is written for that system's category; otherwise
            // EntitySystemCategory.None is passed.
            EntitySystemCategory systemContext = EntitySystemCategory.None;
            if (mergedInventory_ClickedSystemIndex >= 0) {
                ExoPod exo = GetCurrentlyViewedExo();
                EntitySystem system = exo.GetSystemByIndex(mergedInventory_ClickedSystemIndex);
                if (system != null)
                    systemContext = system.TypeData.Category;
            }
            Instance.ModuleMouseover(module, false, systemContext);
        });
        mergedInventory_flowButtons.SpacingBetweenRowsY = 20;
        mergedInventory_flowButtons.TextOffsetY = -22;

        mergedInventory_comparisonLabel = AddAutosizedOneLineLabel(Language.Current.GetValue("SortBy"), BitmapFontType.SpaceExplorerBlackOutline, 13f);

        // Changing the sort choice rebuilds the part list. Each item is labelled with its
        // comparison's GetName.
        this.mergedInventory_comparisonSelect = this.AddSingleSelect<SystemModuleComparison>(340, 26, null,
            delegate(SystemModuleComparison NewSelection) {
                mergedInventory_ReinitializeFlowButtons();
            }, delegate(SystemModuleComparison Item) {
                return Item.GetName();
            });
        
        // Stat panel sizes. In the small layout the top row is 240+10+190+10+160+10+150 = 770
        // pixels wide from x=10, and the five weapon panels are 5*170+4*10 = 890 pixels wide; both
        // fit inside the 1024-pixel window.
        int MainStatWidth = 160 + 80;
        int ShieldStatWidth = 190;
        int PropulsionStatWidth = 160;
        int ComputerStatWidth = 150;
        int WeaponStatWidth = 170;
        int MainStatHeight = 136;
        int SubsystemAndWeaponHeight = 120;

        //the main info
        mergedInventory_MainStatLines = this.AddButtonTextlineSet(MainStatWidth, MainStatHeight, null, null);
        // Every stat set gets the same three settings: tooltips from string tags, left-aligned
        // text and no word wrap.
        mergedInventory_MainStatLines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_MainStatLines.CenterTextHorizontally = false;
        mergedInventory_MainStatLines.SuppressWordWrap = true;

        //and everything else
        mergedInventory_ShieldStatLine = this.AddButtonTextlineSet(ShieldStatWidth, MainStatHeight, null, null);
        mergedInventory_ShieldStatLine.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_ShieldStatLine.CenterTextHorizontally = false;
        mergedInventory_ShieldStatLine.SuppressWordWrap = true;

        mergedInventory_PropulsionStatLines = this.AddButtonTextlineSet(PropulsionStatWidth, MainStatHeight, null, null);
        mergedInventory_PropulsionStatLines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_PropulsionStatLines.CenterTextHorizontally = false;
        mergedInventory_PropulsionStatLines.SuppressWordWrap = true;

        mergedInventory_ComputerStatLines = this.AddButtonTextlineSet(ComputerStatWidth, MainStatHeight, null, null);
        mergedInventory_ComputerStatLines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_ComputerStatLines.CenterTextHorizontally = false;
        mergedInventory_ComputerStatLines.SuppressWordWrap = true;

        mergedInventory_Weapon1Lines = this.AddButtonTextlineSet(WeaponStatWidth, SubsystemAndWeaponHeight, null, null);
        mergedInventory_Weapon1Lines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_Weapon1Lines.CenterTextHorizontally = false;
        mergedInventory_Weapon1Lines.SuppressWordWrap = true;

        mergedInventory_Weapon2Lines = this.AddButtonTextlineSet(WeaponStatWidth, SubsystemAndWeaponHeight, null, null);
        mergedInventory_Weapon2Lines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_Weapon2Lines.CenterTextHorizontally = false;
        mergedInventory_Weapon2Lines.SuppressWordWrap = true;

        mergedInventory_Weapon3Lines = this.AddButtonTextlineSet(WeaponStatWidth, SubsystemAndWeaponHeight, null, null);
        mergedInventory_Weapon3Lines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_Weapon3Lines.CenterTextHorizontally = false;
        mergedInventory_Weapon3Lines.SuppressWordWrap = true;

        mergedInventory_Weapon4Lines = this.AddButtonTextlineSet(WeaponStatWidth, SubsystemAndWeaponHeight, null, null);
        mergedInventory_Weapon4Lines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_Weapon4Lines.CenterTextHorizontally = false;
        mergedInventory_Weapon4Lines.SuppressWordWrap = true;

        mergedInventory_Weapon5Lines = this.AddButtonTextlineSet(WeaponStatWidth, SubsystemAndWeaponHeight, null, null);
        mergedInventory_Weapon5Lines.SetItemMouseoverDelegate(StatLineMouseoverLogic);
        mergedInventory_Weapon5Lines.CenterTextHorizontally = false;
        mergedInventory_Weapon5Lines.SuppressWordWrap = true;

        // handle right mouse button release inside the window
        // this should deselect parts if we have any selected without having to handle it
        // in every individual module button's right click handler
        this.MouseUpInsideThisWindowDelegate = delegate(bool WasRightClick) {
            // Releasing the right button anywhere in the window undoes one thing, checked in this
            // order: drop a held part; else consume the flag left by a right-click archive; else
            // clear the selected slot.
            if (WasRightClick) {
                if (mergedInventory_ClickedInventoryModule != null) {
                    mergedInventory_ClickedInventoryModule = null;
                }
                else if (mergedInventory_JustRightClickArchivedSomething) {
                    mergedInventory_JustRightClickArchivedSomething = false;
                }
                else {
                    mergedInventory_SetClickedSlot(-1, -1);
                }
            }
        };

        // Runs last because it positions and shows every control created above. After this,
        // SubclassPreRender chooses the layout again every frame.
        DoSmallLayout();
    }

    /// <summary>
    /// Steps backward through AllExoPods, wrapping from 0 to the last index and skipping
    /// permanently dead pods, for at most four steps. Example with pods 0..5, starting at 4: if 3,
    /// 2 and 1 are dead it stops on 0; if 0 is dead as well, it still stops there.
    /// </summary>
    private void DoPreviousExoButtonLogic()
    {
        for (int attempts = 4; attempts > 0; attempts--)
        {
            CurrentlyViewingExoIndex--;
            if (CurrentlyViewingExoIndex < 0)
                CurrentlyViewingExoIndex = World.Instance.AllExoPods.Count - 1;
            if (!GetCurrentlyViewedExo().IsPermanentlyDead)
            {
                //not dead, we can stop here
                break;
            }
        }

        //done!
        ReinitializeSlotsFromCurrentlyViewedExo();
    }

    /// <summary>
    /// Mirror of the method above going forward, wrapping from the last index to 0, with the same
    /// four-step limit. Both methods end by refreshing the slot buttons and the part list for the
    /// new pod.
    /// </summary>
    private void DoNextExoButtonLogic()
    {
        for (int attempts = 4; attempts > 0; attempts--)
        {
            CurrentlyViewingExoIndex++;
            if (CurrentlyViewingExoIndex >= World.Instance.AllExoPods.Count)
                CurrentlyViewingExoIndex = 0;
            if (!GetCurrentlyViewedExo().IsPermanentlyDead)
            {
                //not dead, we can stop here
                break;
            }
        }

        //done!
        ReinitializeSlotsFromCurrentlyViewedExo();
    }

    /// <summary>
    /// Records the hovered slot for this frame and shows the installed part's tooltip. Empty slots
    /// still set the hover indices, so the instruction text and the comparison work for them, but
    /// they get no part tooltip here.
    /// </summary>
    private void Helper_DoSlotMouseoverBehavior(int SystemIndex, int SlotIndex) {
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return;

        EntitySystem system = exo.GetSystemByIndex(SystemIndex);
        if (system == null) return;
        if (SlotIndex < 0 || SlotIndex >= system.Modules.Count) return;
        
        //ok, so now all our mouseover stuff here
        mergedInventory_HoverSystemIndex = exo.Systems.IndexOf(system);
        mergedInventory_HoverSlotIndex = SlotIndex;

        SystemModule mod = system.Modules[SlotIndex];
        if (mod == null) return;

        // Chooses where the tooltip is anchored. In the large layout, systems after index 2 count
        // as low on screen. In the small layout every non-weapon system does, since their rows sit
        // below the two weapon rows.
        bool inLowerHalfOfScreen;
        if (GetEffectiveShouldUseLargeLayout())
            inLowerHalfOfScreen = SystemIndex > 2;
        else
            inLowerHalfOfScreen = system.TypeData.Category != EntitySystemCategory.Weapon;

        this.ModuleMouseover(mod, inLowerHalfOfScreen, system.TypeData.Category);
    }

    /// <summary>
    /// Shared click handler for all slot buttons. Right-click drops a held part, or else queues
    /// removal of the slot's part and clears the selection. Left-click installs a held part if it
    /// is eligible, or else selects or unselects the slot.
    /// </summary>
    private void Helper_DoSlotClickBehavior(bool WasRightClick, int SystemIndex, int SlotIndex) {
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return;
        EntitySystem system = exo.GetSystemByIndex(SystemIndex);
        if (system == null) return;

        if (WasRightClick) {
            if (mergedInventory_ClickedInventoryModule != null) {
                //currently ignore right click on some other item if we're holding one
                mergedInventory_ClickedInventoryModule = null;
                return;
            } else {
                //not doing the inventory clicking logic, so just remove whatever is here!
                QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.InstallSystemModule);
                use.Magnitude = exo.PrimaryKeyID;
                use.TargetPoint.X = exo.Systems.IndexOf(system);
                use.TargetPoint.Y = SlotIndex;
                use.OriginPoint.X = -1;  //remove
                Game.Instance.QueueAbilityUse(use);
                mergedInventory_SetClickedSlot(-1, -1);
                return;
            }
        }

        //clicking icons on the slots
        if (mergedInventory_ClickedInventoryModule != null) {
            SystemModule mod = mergedInventory_ClickedInventoryModule;
            // A held part that is not eligible stays on the cursor, and the click changes nothing.
            if (mod.GetIsEligibleToGoIn(system)) {
                mergedInventory_ClickedInventoryModule = null;
                QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.InstallSystemModule);
                use.Magnitude = exo.PrimaryKeyID;
                use.TargetPoint.X = exo.Systems.IndexOf(system);
                use.TargetPoint.Y = SlotIndex;
                use.OriginPoint.X = mod.PrimaryKeyID;
                Game.Instance.QueueAbilityUse(use);
                mergedInventory_SetClickedSlot(-1, -1);
            }
        }
        else {
            // With nothing held, this toggles the selection: clicking the selected slot again
            // reaches mergedInventory_SetClickedSlot, which turns a repeated selection into
            // (-1,-1).
            mergedInventory_SetClickedSlot(exo.Systems.IndexOf(system), SlotIndex);
        }
    }

    /// <summary>
    /// Tooltip for a stat line: the drawn text, a blank line, then the line's Tag string. Lines
    /// without a string Tag show nothing.
    /// </summary>
    private void StatLineMouseoverLogic(TextLine Item) {
        if (Item.Tag == null || !(Item.Tag is string)) return;

        Vector2 pos;
        pos.x = ZenmevelMouseInput.Instance.ScreenPoint.X;
        pos.y = ZenmevelMouseInput.Instance.ScreenPoint.Y;
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(Item.DrawnText + "\n\n" + Item.Tag + "\n", BitmapFontType.MirForParagraphs, 13f, TooltipLinePriorityType.Normal, 0, 0, TooltipAnchoringType.None, 600);
    }

    /// <summary>
    /// Fits a 1024x720 window. The tabs and part list sit on the left, the slot grid starts right
    /// of the list, stat panels fill the bottom, and the action buttons line the bottom edge.
    /// Positions are set from the window's top-left, so order matters only where a position reads
    /// another control's xMax or yMax.
    /// </summary>
    private void DoSmallLayout() {
        //non-mergedInventory button setup
        this.SetMergedInventoryVisibility(true);
 
        this.SetWidth(1024);
        this.SetHeight(720);
        this.CenterWindow();

        // Tabs are laid in a row 4 pixels apart, each starting at the previous tab's xMax; with
        // 110-pixel tabs they start at x = 10, 124 and 238.
        ZenmevelPoint TopLeft = ZenmevelPoint.Create(10, 10);
        this.mergedInventory_listPickingButtons[0].childBounds.x = TopLeft.X;
        this.mergedInventory_listPickingButtons[0].childBounds.y = TopLeft.Y;
        for (int i = 1; i < this.mergedInventory_listPickingButtons.Length; i++) {
            this.mergedInventory_listPickingButtons[i].childBounds.x = this.mergedInventory_listPickingButtons[i - 1].childBounds.xMax + 4;
            this.mergedInventory_listPickingButtons[i].childBounds.y = TopLeft.Y;
        }
        this.mergedInventory_flowButtons.childBounds.width = FLOW_BUTTONS_WIDTH_SMALL;
        this.mergedInventory_flowButtons.childBounds.height = FLOW_BUTTONS_HEIGHT_SMALL;
        // The list starts 8 pixels below the tabs. Its right edge, 20 + 324 = 344 here, sets the
        // origin of the slot grid.
        this.mergedInventory_flowButtons.childBounds.x = TopLeft.X + 10;
        this.mergedInventory_flowButtons.childBounds.y = this.mergedInventory_listPickingButtons[0].childBounds.yMax + 8;

        this.mergedInventory_comparisonLabel.childBounds.x = TopLeft.X;
        // The sort label and its dropdown stack directly below the list.
        this.mergedInventory_comparisonLabel.childBounds.y = this.mergedInventory_flowButtons.childBounds.yMax + 2;
        this.mergedInventory_comparisonSelect.childBounds.x = TopLeft.X;
        this.mergedInventory_comparisonSelect.childBounds.y = this.mergedInventory_comparisonLabel.childBounds.yMax;
        
        //the exo
        int slotx = 40;
        // Origin from GetTopLeftOfSlotArea is (322, 64) with the small list width; the next line
        // raises it by 20 to y = 44.
        ZenmevelPoint CustomizationTopLeft = GetTopLeftOfSlotArea();
        CustomizationTopLeft.Y = CustomizationTopLeft.Y - 20;
        int SlotSize = 64;
        int Padding = 4;
        // Slot pitch is 64 + 4 = 68 pixels. A weapon group is 3*68 + 12 = 216 wide, and rows are
        // 68 + 30 = 98 apart, leaving room for the titles written above each system's first slot.
        int fullWidth = SlotSize + Padding;
        int maxWidth = fullWidth * 3 +12;
        int heightPerRow = fullWidth + 30;
        // Weapons 0-2 share the top row and weapons 3-4 the second row. Each group starts 216
        // pixels after the previous one, and all are shifted right by slotx = 40. Weapon 1, slot 2
        // lands at x = 322 + 216 + 136 + 40 = 714, y = 44.
        for (int WeaponIndex = 0; WeaponIndex < WeaponSystemModuleSlots.Length; WeaponIndex++) {
            for (int ModuleIndex = 0; ModuleIndex < WeaponSystemModuleSlots[WeaponIndex].Length; ModuleIndex++) {
                ZenmevelButton button = WeaponSystemModuleSlots[WeaponIndex][ModuleIndex];
                ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
                switch (WeaponIndex) {
                    case 0:
                        pos.X = CustomizationTopLeft.X + (fullWidth * ModuleIndex);
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 1:
                        pos.X = CustomizationTopLeft.X + maxWidth + (fullWidth * ModuleIndex);
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 2:
                        pos.X = CustomizationTopLeft.X + ((maxWidth) * 2) + (fullWidth * ModuleIndex);
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 3:
                        pos.X = CustomizationTopLeft.X  + (fullWidth * ModuleIndex);
                        pos.Y = CustomizationTopLeft.Y + heightPerRow;
                        break;
                    case 4:
                        pos.X = CustomizationTopLeft.X + maxWidth + (fullWidth * ModuleIndex);
                        pos.Y = CustomizationTopLeft.Y + heightPerRow;
                        break;
                }
                button.childBounds.x = pos.X + slotx;
                button.childBounds.y = pos.Y;
            }
        }
        // Third row: shields from the left, computer starting one group width over. Fourth row:
        // propulsion on the left and reactor starting 216 pixels over, with the four reactor slots
        // in one line.
        for (int ModuleIndex = 0; ModuleIndex < ShieldSystemModuleSlots.Length;ModuleIndex++)
        {
            ZenmevelButton button = ShieldSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + (fullWidth * ModuleIndex);
            pos.Y = CustomizationTopLeft.Y + (heightPerRow * 2);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for (int ModuleIndex = 0; ModuleIndex < ComputerSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = ComputerSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + maxWidth + (fullWidth * ModuleIndex);
            pos.Y = CustomizationTopLeft.Y + (heightPerRow * 2);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for (int ModuleIndex = 0; ModuleIndex < PropulsionSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = PropulsionSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + (fullWidth * ModuleIndex);
            pos.Y = CustomizationTopLeft.Y + (heightPerRow * 3);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for(int ModuleIndex=0;ModuleIndex<ReactorSystemModuleSlots.Length;ModuleIndex++)
        {
            ZenmevelButton button = ReactorSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + maxWidth + (fullWidth * ModuleIndex);
            pos.Y = CustomizationTopLeft.Y + (heightPerRow * 3);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }

        //charts
        cityMapButton.childBounds.x = TopLeft.X;
        // Bottom-edge buttons: y = 720 - 26 + 4 = 698, using the 26-pixel height given when they
        // were added, so they hang 4 pixels past the window's bottom.
        cityMapButton.childBounds.y = Bounds.height - cityMapButton.childBounds.height + 4;
        
        int statLineSpacing = 10;

        //Starting at the main one
        this.mergedInventory_MainStatLines.childBounds.x = TopLeft.X;
        // Top stat row at 720 - 136 - 120 + 24 = 488. The weapon row below starts at 488 + 136 -
        // 29 = 595, overlapping the last 29 pixels of the panels above.
        this.mergedInventory_MainStatLines.childBounds.y = Bounds.height - this.mergedInventory_MainStatLines.childBounds.height - this.mergedInventory_Weapon1Lines.childBounds.height + 24;

        this.mergedInventory_ShieldStatLine.childBounds.x = this.mergedInventory_MainStatLines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_ShieldStatLine.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_PropulsionStatLines.childBounds.x = this.mergedInventory_ShieldStatLine.childBounds.xMax + statLineSpacing;
        this.mergedInventory_PropulsionStatLines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_ComputerStatLines.childBounds.x = this.mergedInventory_PropulsionStatLines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_ComputerStatLines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_Weapon1Lines.childBounds.x = this.mergedInventory_MainStatLines.childBounds.x;
        this.mergedInventory_Weapon1Lines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.yMax - 29;

        this.mergedInventory_Weapon2Lines.childBounds.x = this.mergedInventory_Weapon1Lines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_Weapon2Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon3Lines.childBounds.x = this.mergedInventory_Weapon2Lines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_Weapon3Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon4Lines.childBounds.x = this.mergedInventory_Weapon3Lines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_Weapon4Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon5Lines.childBounds.x = this.mergedInventory_Weapon4Lines.childBounds.xMax + statLineSpacing;
        this.mergedInventory_Weapon5Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        //and those other bits
        this.CurrentExoLabel.childBounds.width = CURRENT_EXO_LABEL_WIDTH_SMALL;
        // Small mode draws the 128x145 portrait label at half texture scale.
        this.CurrentExoLabel.childBounds.height = CURRENT_EXO_LABEL_HEIGHT_SMALL;
        this.CurrentExoLabel.UseTextureScale = true;
        this.CurrentExoLabel.TextureScale = 0.5f;

        // The portrait sits 10 pixels from the right edge, at x = 1024 - 128 - 10 = 886, with its
        // bottom 30 pixels below the top of the weapon row: y = 595 - 145 + 30 = 480.
        this.CurrentExoLabel.childBounds.x = Bounds.width - CurrentExoLabel.childBounds.width - 10;
        this.CurrentExoLabel.childBounds.y = (this.mergedInventory_Weapon1Lines.childBounds.y) - this.CurrentExoLabel.childBounds.height + 30;

        // The name label goes 150 pixels left of and 40 pixels above the portrait, at (736, 440).
        this.ExoNameLabel.childBounds.x = this.CurrentExoLabel.childBounds.x - 150;
        this.ExoNameLabel.childBounds.y = this.CurrentExoLabel.childBounds.y - 40;

        int Spacing = 7;
        // City map, customization, store and warp-in chain rightward from the left edge, 7 pixels
        // apart and then 10 before warp-in.
        this.CustomizationButton.childBounds.x = cityMapButton.childBounds.xMax + Spacing;
        this.CustomizationButton.childBounds.y = cityMapButton.childBounds.y;

        this.StoreButton.childBounds.x = this.CustomizationButton.childBounds.xMax + Spacing;
        this.StoreButton.childBounds.y = cityMapButton.childBounds.y;

        // Warp-in is reset to normal button size and font here and in DoLargeLayout; its bottom
        // lines up with the store button's bottom.
        this.WarpInExoButton.childBounds.height = 26;
        this.WarpInExoButton.FontType = BitmapFontType.SpaceExplorerBlackOutline;
        this.WarpInExoButton.CharacterSize = 14;
        this.WarpInExoButton.TextOffset.Y = 0;

        this.WarpInExoButton.childBounds.x = this.StoreButton.childBounds.xMax + 10;
        this.WarpInExoButton.childBounds.y = this.StoreButton.childBounds.yMax - this.WarpInExoButton.childBounds.height;

        // Next, previous, strip and auto-equip chain leftward from the right edge, at x = 890,
        // 757, 594 and 431 in the 1024-wide window.
        this.NextExoButton.childBounds.x = this.Bounds.width - NextExoButton.childBounds.width - 4;
        this.NextExoButton.childBounds.y = cityMapButton.childBounds.y;

        this.PreviousExoButton.childBounds.x = NextExoButton.childBounds.x - this.PreviousExoButton.childBounds.width - 3;
        this.PreviousExoButton.childBounds.y = cityMapButton.childBounds.y;

        this.StripExoButton.childBounds.x = PreviousExoButton.childBounds.x - this.StripExoButton.childBounds.width - 3;
        this.StripExoButton.childBounds.y = cityMapButton.childBounds.y;

        this.AutoEquipButton.childBounds.x = StripExoButton.childBounds.x - this.AutoEquipButton.childBounds.width - 3;
        this.AutoEquipButton.childBounds.y = cityMapButton.childBounds.y;
    }

    /// <summary>
    /// Shows and enables all merged-inventory controls together, and shows the combined
    /// StatsButtonSet only when they are hidden, so the two stat views never appear at once.
    /// </summary>
    private void SetMergedInventoryVisibility(bool newValue) {
        for (int i = 0; i < mergedInventory_listPickingButtons.Length; i++) {
            ZenmevelButton button = mergedInventory_listPickingButtons[i];
            button.IsVisible = button.IsEnabled = newValue;
        }
        mergedInventory_comparisonLabel.IsVisible = mergedInventory_comparisonLabel.IsEnabled = newValue;
        mergedInventory_comparisonSelect.IsVisible = mergedInventory_comparisonSelect.IsEnabled = newValue;
        mergedInventory_flowButtons.IsVisible = mergedInventory_flowButtons.IsEnabled = newValue;

        mergedInventory_MainStatLines.IsVisible = mergedInventory_MainStatLines.IsEnabled = newValue;
        mergedInventory_ShieldStatLine.IsVisible = mergedInventory_ShieldStatLine.IsEnabled = newValue;
        mergedInventory_PropulsionStatLines.IsVisible = mergedInventory_PropulsionStatLines.IsEnabled = newValue;
        mergedInventory_ComputerStatLines.IsVisible = mergedInventory_ComputerStatLines.IsEnabled = newValue;
        mergedInventory_Weapon1Lines.IsVisible = mergedInventory_Weapon1Lines.IsEnabled = newValue;
        mergedInventory_Weapon2Lines.IsVisible = mergedInventory_Weapon2Lines.IsEnabled = newValue;
        mergedInventory_Weapon3Lines.IsVisible = mergedInventory_Weapon3Lines.IsEnabled = newValue;
        mergedInventory_Weapon4Lines.IsVisible = mergedInventory_Weapon4Lines.IsEnabled = newValue;
        mergedInventory_Weapon5Lines.IsVisible = mergedInventory_Weapon5Lines.IsEnabled = newValue;

        StatsButtonSet.IsVisible = StatsButtonSet.IsEnabled = !newValue;
    }

    /// <summary>
    /// Fits a 1280x768 window. The list and bottom buttons are placed as in the small layout, but
    /// the slots form a ring around the reactor on a 74-pixel grid, and the portrait is shown at
    /// full size.
    /// </summary>
    private void DoLargeLayout() {
        //non-mergedInventory button setup
        this.SetMergedInventoryVisibility(true);
        
        this.SetWidth(1280);
        this.SetHeight(768);
        this.CenterWindow();
        
        ZenmevelPoint TopLeft = ZenmevelPoint.Create(10, 10);
        this.mergedInventory_listPickingButtons[0].childBounds.x = TopLeft.X;
        this.mergedInventory_listPickingButtons[0].childBounds.y = TopLeft.Y;
        for (int i = 1; i < this.mergedInventory_listPickingButtons.Length; i++) {
            this.mergedInventory_listPickingButtons[i].childBounds.x = this.mergedInventory_listPickingButtons[i - 1].childBounds.xMax + 4;
            this.mergedInventory_listPickingButtons[i].childBounds.y = TopLeft.Y;
        }
        this.mergedInventory_flowButtons.childBounds.width = FLOW_BUTTONS_WIDTH_LARGE;
        this.mergedInventory_flowButtons.childBounds.height = FLOW_BUTTONS_HEIGHT_LARGE;
        this.mergedInventory_flowButtons.childBounds.x = TopLeft.X + 10;
        this.mergedInventory_flowButtons.childBounds.y = this.mergedInventory_listPickingButtons[0].childBounds.yMax + 8;

        this.mergedInventory_comparisonLabel.childBounds.x = TopLeft.X;
        this.mergedInventory_comparisonLabel.childBounds.y = this.mergedInventory_flowButtons.childBounds.yMax + 2;
        this.mergedInventory_comparisonSelect.childBounds.x = TopLeft.X;
        this.mergedInventory_comparisonSelect.childBounds.y = this.mergedInventory_comparisonLabel.childBounds.yMax;
        
        //the exo
        int slotx = 56;
        // Computer slots skip the slotx shift and use sloty = -56 instead, the negative of slotx.
        int sloty = -slotx;
        // Origin from GetTopLeftOfSlotArea is (370, 64) with the 372-wide list; there is no upward
        // shift here.
        ZenmevelPoint CustomizationTopLeft = GetTopLeftOfSlotArea();
        
        int SlotSize = 64;
        int Padding = 10;
        // Grid pitch is 64 + 10 = 74. Weapons 0-2 fill columns 0-2, 4-6 and 8-10 of the top row;
        // weapon 3 runs down column 0 and weapon 4 down column 10, rows 2-4, matching the rotated
        // portraits. Weapon 1, slot 2 lands at x = 370 + 74*6 + 56 = 870.
        for (int WeaponIndex = 0; WeaponIndex < WeaponSystemModuleSlots.Length; WeaponIndex++) {
            for (int ModuleIndex = 0; ModuleIndex < WeaponSystemModuleSlots[WeaponIndex].Length; ModuleIndex++) {
                ZenmevelButton button = WeaponSystemModuleSlots[WeaponIndex][ModuleIndex];
                ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
                switch (WeaponIndex) {
                    case 0:
                        pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * ModuleIndex;
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 1:
                        pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * (ModuleIndex + 4);
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 2:
                        pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * (ModuleIndex + 8);
                        pos.Y = CustomizationTopLeft.Y;
                        break;
                    case 3:
                        pos.X = CustomizationTopLeft.X;
                        pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * (ModuleIndex + 2);
                        break;
                    case 4:
                        pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 10;
                        pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * (ModuleIndex + 2);
                        break;
                }

                button.childBounds.x = pos.X + slotx;
                button.childBounds.y = pos.Y;
            }
        }
        // Reactor slots sit at grid cells (4,2), (6,2), (4,4) and (6,4). Shields take column 2 and
        // propulsion column 8, rows 2-4, on either side of the reactor.
        for (int ModuleIndex = 0; ModuleIndex < ReactorSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = ReactorSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            switch (ModuleIndex)
            {
                case 0:
                    pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 4;
                    pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * 2;
                    break;
                case 1:
                    pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 6;
                    pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * 2;
                    break;
                case 2:
                    pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 4;
                    pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * 4;
                    break;
                case 3:
                    pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 6;
                    pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * 4;
                    break;
            }

            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for (int ModuleIndex = 0; ModuleIndex < ShieldSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = ShieldSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 2;
            pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * (2 + ModuleIndex);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for (int ModuleIndex = 0; ModuleIndex < PropulsionSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = PropulsionSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            pos.X = CustomizationTopLeft.X + (SlotSize + Padding) * 8;
            pos.Y = CustomizationTopLeft.Y + (SlotSize + Padding) * (2 + ModuleIndex);
            button.childBounds.x = pos.X + slotx;
            button.childBounds.y = pos.Y;
        }
        for (int ModuleIndex = 0; ModuleIndex < ComputerSystemModuleSlots.Length; ModuleIndex++)
        {
            ZenmevelButton button = ComputerSystemModuleSlots[ModuleIndex];
            ZenmevelPoint pos = ZenmevelPoint.ZeroZeroPoint;
            // Computer slots use row 6, columns 3-7, with a flat 40-pixel shift. Slot 0: x = 40 +
            // 370 + 222 = 632, y = 64 + 444 - 56 = 452.
            pos.X = 40 + CustomizationTopLeft.X + ((SlotSize + Padding) * (3 + ModuleIndex));
            pos.Y = CustomizationTopLeft.Y + ((SlotSize + Padding) * 6);
            button.childBounds.x = pos.X;
            button.childBounds.y = pos.Y + sloty;
        }


        //and those other bits
        cityMapButton.childBounds.x = TopLeft.X;
        cityMapButton.childBounds.y = Bounds.height - cityMapButton.childBounds.height + 4;

        // Large mode uses the 256x290 portrait at texture scale 1.
        this.CurrentExoLabel.childBounds.width = CURRENT_EXO_LABEL_WIDTH_LARGE;
        this.CurrentExoLabel.childBounds.height = CURRENT_EXO_LABEL_HEIGHT_LARGE;
        this.CurrentExoLabel.UseTextureScale = false;
        this.CurrentExoLabel.TextureScale = 1f;

        // The portrait's bottom meets the bottom-button row: x = 1280 - 256 - 10 = 1014, y = 746 -
        // 290 = 456. The name label then goes 20 pixels right and 250 down inside it, at (1034,
        // 706).
        this.CurrentExoLabel.childBounds.x = Bounds.width - CurrentExoLabel.childBounds.width - 10;
        this.CurrentExoLabel.childBounds.y = this.cityMapButton.childBounds.y - this.CurrentExoLabel.childBounds.height;

        this.ExoNameLabel.childBounds.x = this.CurrentExoLabel.childBounds.x + 20;
        this.ExoNameLabel.childBounds.y = this.CurrentExoLabel.childBounds.y + 250;

        //Starting at the main one
        this.mergedInventory_MainStatLines.childBounds.x = TopLeft.X;
        // Stat rows at 768 - 136 - 120 + 24 = 536 and 536 + 136 - 29 = 643, with 10-pixel gaps
        // between panels.
        this.mergedInventory_MainStatLines.childBounds.y = Bounds.height - this.mergedInventory_MainStatLines.childBounds.height - this.mergedInventory_Weapon1Lines.childBounds.height + 24;

        this.mergedInventory_ShieldStatLine.childBounds.x = this.mergedInventory_MainStatLines.childBounds.xMax + 10;
        this.mergedInventory_ShieldStatLine.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_PropulsionStatLines.childBounds.x = this.mergedInventory_ShieldStatLine.childBounds.xMax + 10;
        this.mergedInventory_PropulsionStatLines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_ComputerStatLines.childBounds.x = this.mergedInventory_PropulsionStatLines.childBounds.xMax + 10;
        this.mergedInventory_ComputerStatLines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.y;

        this.mergedInventory_Weapon1Lines.childBounds.x = this.mergedInventory_MainStatLines.childBounds.x;
        this.mergedInventory_Weapon1Lines.childBounds.y = this.mergedInventory_MainStatLines.childBounds.yMax - 29;

        this.mergedInventory_Weapon2Lines.childBounds.x = this.mergedInventory_Weapon1Lines.childBounds.xMax + 10;
        this.mergedInventory_Weapon2Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon3Lines.childBounds.x = this.mergedInventory_Weapon2Lines.childBounds.xMax + 10;
        this.mergedInventory_Weapon3Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon4Lines.childBounds.x = this.mergedInventory_Weapon3Lines.childBounds.xMax + 10;
        this.mergedInventory_Weapon4Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        this.mergedInventory_Weapon5Lines.childBounds.x = this.mergedInventory_Weapon4Lines.childBounds.xMax + 10;
        this.mergedInventory_Weapon5Lines.childBounds.y = this.mergedInventory_Weapon1Lines.childBounds.y;

        int Spacing = 7;
        this.CustomizationButton.childBounds.x = cityMapButton.childBounds.xMax + Spacing;
        this.CustomizationButton.childBounds.y = cityMapButton.childBounds.y;

        this.StoreButton.childBounds.x = this.CustomizationButton.childBounds.xMax + Spacing;
        this.StoreButton.childBounds.y = cityMapButton.childBounds.y;

        this.WarpInExoButton.childBounds.height = 26;
        this.WarpInExoButton.FontType = BitmapFontType.SpaceExplorerBlackOutline;
        this.WarpInExoButton.CharacterSize = 14;
        this.WarpInExoButton.TextOffset.Y = 0;

        this.WarpInExoButton.childBounds.x = this.StoreButton.childBounds.xMax + 10;
        this.WarpInExoButton.childBounds.y = this.StoreButton.childBounds.yMax - this.WarpInExoButton.childBounds.height;

        this.NextExoButton.childBounds.x = this.Bounds.width - NextExoButton.childBounds.width - 4;
        this.NextExoButton.childBounds.y = cityMapButton.childBounds.y;
        
        this.PreviousExoButton.childBounds.x = NextExoButton.childBounds.x - this.PreviousExoButton.childBounds.width - 3;
        this.PreviousExoButton.childBounds.y = cityMapButton.childBounds.y;

        this.StripExoButton.childBounds.x = PreviousExoButton.childBounds.x - this.StripExoButton.childBounds.width - 3;
        this.StripExoButton.childBounds.y = cityMapButton.childBounds.y;

        this.AutoEquipButton.childBounds.x = StripExoButton.childBounds.x - this.AutoEquipButton.childBounds.width - 3;
        this.AutoEquipButton.childBounds.y = cityMapButton.childBounds.y;
    }

    // This method returns the 'inner' top left point of the actual module slot area,
    // which starts just to the right of the flow buttons
    private ZenmevelPoint GetTopLeftOfSlotArea() {
        // X is the list's right edge minus 22 pixels, and Y is fixed at 64.
        int Left = Mathf.RoundToInt(mergedInventory_flowButtons.childBounds.xMax) - 22; //XMax is the right border, minus the width of that border, minus the scrollbar width
        return ZenmevelPoint.Create(Left, 64);
    }

    /// <summary>
    /// Hides the window and calls ReinitializeForNewGame. This class's
    /// SubclassReinitializeForNewGame override is the hook that resets the viewed index to 0 and
    /// clears all selection fields.
    /// </summary>
    private void Close() {
        ShouldBeDrawnNextGUIFrame = false;
        ReinitializeForNewGame();
    }

    /// <summary>
    /// Fills one non-weapon slot array with 64-pixel buttons. The click delegate finds the system
    /// with GetSystemOfCategory and IndexOf, and the mouseover delegate with
    /// GetSystemIndexForCategory; both hand the shared slot handlers an index into exo.Systems.
    /// </summary>
    private void Helper_InitSystemButtons(ZenmevelButton[] buttonArray, EntitySystemCategory systemCategory) {
        for (int moduleIndex = 0; moduleIndex < buttonArray.Length; moduleIndex++) {
            int moduleIndexForDelegate = moduleIndex;
            EntitySystemCategory systemCategoryForDelegate = systemCategory;

            ZenmevelButton localButton = buttonArray[moduleIndex] = AddButton(64, 64, "", delegate(bool WasRightClick) {
                if (World.Instance.GetIsInMission()) return; //don't allow if in combat

                ExoPod exo = GetCurrentlyViewedExo();
                if (exo == null) return;
                EntitySystem system = exo.GetSystemOfCategory(systemCategoryForDelegate);
                if (system == null) return;

                Helper_DoSlotClickBehavior(WasRightClick, exo.Systems.IndexOf(system), moduleIndexForDelegate);
            });

            localButton.SetMouseoverDelegate(delegate() {
                ExoPod exo = GetCurrentlyViewedExo();
                if (exo == null) return;
                int systemIndex = exo.GetSystemIndexForCategory(systemCategoryForDelegate);
                if (systemIndex < 0) return;

                Helper_DoSlotMouseoverBehavior(systemIndex, moduleIndexForDelegate);
            });
        }
    }

    /// <summary>
    /// Returns null for an empty pod list or any out-of-range index; callers treat null as nothing
    /// to show.
    /// </summary>
    private ExoPod GetCurrentlyViewedExo() {
        if (CurrentlyViewingExoIndex < 0 || CurrentlyViewingExoIndex >= World.Instance.AllExoPods.Count)
            return null;
        return World.Instance.AllExoPods[CurrentlyViewingExoIndex];
    }

    /// <summary>
    /// Draws the system backdrop images and weapon portraits behind the slots, plus the weapon
    /// mouseover text, and returns at once outside the large layout. Positions are the window
    /// bounds plus the first slot's offset, so they match only after this frame's layout has run.
    /// </summary>
    public void RenderBackdropsAndOnMouseModule(UnityRenderer R)
    {
        if (!GetEffectiveShouldUseLargeLayout())
        {
            //nothing to render if we're using a small layout right now
            return;
        }

        //Render Core
        if(ReactorSystemModuleSlots[0].IsVisible)
        {
            // Offsets such as -24/-32 put each image's top-left up and to the left of the first
            // slot. Each image is drawn only while that first slot is visible, which
            // ReinitializeSlotsFromCurrentlyViewedExo allows only when the pod has that system
            // with at least one slot.
            int X = Mathf.RoundToInt(this.Bounds.x + ReactorSystemModuleSlots[0].childBounds.x - 24);
            int Y = Mathf.RoundToInt(this.Bounds.y + ReactorSystemModuleSlots[0].childBounds.y - 32);
            R.DrawImage(imgReactorCore, X, Y, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted2);
        }

        //Render Computer System
        if (ComputerSystemModuleSlots[0].IsVisible) R.DrawImage(imgComputerSystem, Mathf.RoundToInt(this.Bounds.x + ComputerSystemModuleSlots[0].childBounds.x - 72), Mathf.RoundToInt(this.Bounds.y + ComputerSystemModuleSlots[0].childBounds.y - 8), DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted2);

        //Render Shield System
        if (ShieldSystemModuleSlots[0].IsVisible) R.DrawImage(imgShields, Mathf.RoundToInt(this.Bounds.x + ShieldSystemModuleSlots[0].childBounds.x - 34), Mathf.RoundToInt(this.Bounds.y + ShieldSystemModuleSlots[0].childBounds.y - 32), DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted2);

        //Render Propulsion System
        if (PropulsionSystemModuleSlots[0].IsVisible) R.DrawImage(imgPropulsionSystem, Mathf.RoundToInt(this.Bounds.x + PropulsionSystemModuleSlots[0].childBounds.x - 34), Mathf.RoundToInt(this.Bounds.y + PropulsionSystemModuleSlots[0].childBounds.y - 32), DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted2);

        //Render All the portraits!!!
        RenderBackdropForWeapon(R, 0, true);
        // Weapons 0-2 sit in the top row and are drawn flat; weapons 3 and 4 run down the side
        // columns and are drawn rotated 90 degrees.
        RenderBackdropForWeapon(R, 1, true);
        RenderBackdropForWeapon(R, 2, true);
        RenderBackdropForWeapon(R, 3, false);
        RenderBackdropForWeapon(R, 4, false);
    }

    /// <summary>
    /// Draws one weapon system's portrait near its first slot. If the mouse is inside the
    /// portrait's area, it adds a tooltip listing attack power, range, the optional splash radius
    /// and area type, max ammo, and the weapon categories the system's first slot accepts.
    /// </summary>
    public void RenderBackdropForWeapon(UnityRenderer R, int WeaponIndex, bool IsHorizontal)
    {
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return;
        int systemIndex = exo.GetSystemIndexFromWeaponIndex(WeaponIndex);	//relative to the entire set of systems

        if (systemIndex == -1) return;
        EntitySystem system = exo.GetSystemByIndex(systemIndex);
        if (system == null) return;
        if (system.TypeData.Portrait == null) return;

        if (!WeaponSystemModuleSlots[WeaponIndex][0].IsVisible) return;

        // Vertical portraits start 64 pixels left of and 64 pixels below the flat position.
        int X = Mathf.RoundToInt(this.Bounds.x + WeaponSystemModuleSlots[WeaponIndex][0].childBounds.x - 34 + (IsHorizontal ? 0 : -64));
        int Y = Mathf.RoundToInt(this.Bounds.y + WeaponSystemModuleSlots[WeaponIndex][0].childBounds.y - 32 + (IsHorizontal ? 0 : 64));
        // For the rotated case the hit rectangle swaps sprite width and height, then moves right
        // and up by half the sprite height so that it covers the rotated image. Example: a sprite
        // 200 wide and 60 high gives a 60x200 rectangle shifted by 30 each way.
        int ImageWidth = IsHorizontal ? system.TypeData.Portrait.SpriteWidth : system.TypeData.Portrait.SpriteHeight;
        int ImageHeight = IsHorizontal ? system.TypeData.Portrait.SpriteHeight : system.TypeData.Portrait.SpriteWidth;
        ZenmevelRectangle rect = ZenmevelRectangle.Create(X, Y, ImageWidth, ImageHeight);

        if (!IsHorizontal)
        {
            rect.X = rect.X + system.TypeData.Portrait.SpriteHalfHeight;
            rect.Y = rect.Y - system.TypeData.Portrait.SpriteHalfHeight;
        }

        // Drawn with rotation 0 or 90; the rectangle above is used only for hit-testing the mouse.
        R.DrawImage(system.TypeData.Portrait, X, Y, ShaderType.Normal, IsHorizontal ? 0 : 90, 0, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted2);

        //also render an on-mouse text, if we're mousing over it
        if (rect.ContainsPoint(ZenmevelMouseInput.Instance.ScreenPoint))
        {
            AIMutableSystemData sys = system.GetMutable(false);
            int splashDamageRadius = sys.GetEffectiveSplashDamageRadius();
            string weaponStats;
            // Two localized formats. The AOE one takes six arguments: name, attack, range, splash
            // radius, area type and max ammo. The other leaves out the radius and area type.
            if (splashDamageRadius > 0)
            {
                weaponStats = string.Format(Language.Current.GetValue("ExoCustomizationWindow_WeaponMouseoverTooltip_WithAOE"), system.TypeData.Name, sys.GetEffectiveAttackPower(), sys.GetEffectiveAttackRange(), splashDamageRadius, sys.GetEffectiveAreaOfEffectType(), sys.GetEffectiveMaxAmmo());
            }
            else
            {
                weaponStats = string.Format(Language.Current.GetValue("ExoCustomizationWindow_WeaponMouseoverTooltip_WithoutAOE"), system.TypeData.Name, sys.GetEffectiveAttackPower(), sys.GetEffectiveAttackRange(), sys.GetEffectiveMaxAmmo());
            }

            // The category text comes only from the first module slot of the system's type.
            if (system.TypeData.ModuleSlots.Count > 0)
            {
                SystemModuleSlot slot = system.TypeData.ModuleSlots[0];
                // The temporary buffer has to be released whatever happens, hence the try/finally
                // around its use.
                ZenmevelCharacterBuffer temporaryBuffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                try
                {
                    int humanizationNeedHelper = 0;
                    // catVal steps through the single bits 1, 2, 4 up to 128. Only the three
                    // weapon categories that are set in the slot's EligibleModuleCategories mask
                    // are listed, joined with ", ".
                    for (int catVal = 1; catVal < 256; catVal = catVal << 1)
                    {
                        SystemModuleCategory cat = (SystemModuleCategory)catVal;
                        switch (cat)
                        {
                            case SystemModuleCategory.AreaOfEffectWeapons:
                            case SystemModuleCategory.EnergyWeapons:
                            case SystemModuleCategory.ProjectileWeapons:
                                if ((slot.EligibleModuleCategories & cat) == 0) continue;

                                if (humanizationNeedHelper > 0) temporaryBuffer.Add(", ");
                                humanizationNeedHelper++;
                                temporaryBuffer.Add(Language.Current.GetValue("SystemModuleCategory_Name_" + cat));
                                break;
                        }
                    }
                    // One matching category uses the singular heading; two or three use the plural
                    // one.
                    if (humanizationNeedHelper > 0)
                    {
                        weaponStats += ("\n");
                        if (humanizationNeedHelper == 1) weaponStats += Language.Current.GetValue("ExoCustomizationWindow_WeaponCategorization_Singular");
                        else weaponStats += Language.Current.GetValue("ExoCustomizationWindow_WeaponCategorization");
                        weaponStats += temporaryBuffer.ToString();
                    }
                }
                finally
                {
                    ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                }
            }
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(weaponStats, TooltipLinePriorityType.Normal);
        }
    }

    /// <summary>
    /// Per-frame update. With no pod viewed it returns false without calling the base. Otherwise it
    /// re-lays out for the current screen size, adds the instruction tooltip and rebuilds every
    /// stat set. It then restyles slot buttons and list entries, sets the mission-dependent
    /// buttons, clears this frame's hover and advances the hover countdown.
    /// </summary>
    protected override bool SubclassPreRender() {
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return false;

        //recalculate based on ActualWidth, Height, to see if we need to swap layouts
        if (GetEffectiveShouldUseLargeLayout())
            DoLargeLayout();
        else
            DoSmallLayout();

        // Comparison target: the hovered slot takes priority over the selected one, and the held
        // part over the hovered list part. With no slot hovered or selected, the index stays -1.
        int selectedSystemIndex = mergedInventory_HoverSystemIndex;
        int selectedSlotIndex = mergedInventory_HoverSlotIndex;
        if (selectedSystemIndex == -1) {
            selectedSystemIndex = mergedInventory_ClickedSystemIndex;
            selectedSlotIndex = mergedInventory_ClickedSlotIndex;
        }

        SystemModule selectedSlotSystemModule = mergedInventory_ClickedInventoryModule;
        if (selectedSlotSystemModule == null) selectedSlotSystemModule = mergedInventory_HoveredInventoryModule;
        #region instruction text

        string instructionText;
        string instructionTextParam;
        InstructionTextSource instructionTextSource;
        // The return value says whether stat lines should show '=>' comparison values.
        bool doMoneyMove = Helper_SetLastInstructionMembers(out instructionText, out instructionTextParam, out instructionTextSource);
        
        #endregion

        #region instruction text draw

        if (instructionText != "")
        {
            // None and UnfilledSlot texts become a tooltip line of their own, with the parameter
            // filled into the format string.
            switch (instructionTextSource)
            {
                default:

                    break;
                case InstructionTextSource.None:
                case InstructionTextSource.UnfilledSlot:
                    ZenmevelGUIManager.Instance.AddLineToNextTooltip(string.Format(instructionText, instructionTextParam), TooltipLinePriorityType.Normal);
                    break;
                case InstructionTextSource.FilledSlot:
                case InstructionTextSource.InventoryItem:
                    //we're adding this earlier, during the mouseover step
                    break;
            }
        }

        #endregion

        #region showExoAndName

        // Portrait and name are refreshed every frame, so a rename shows at once.
        CurrentExoLabel.Image = exo.ChassisTypeData.Portrait;
        ExoNameLabel.SetText(string.Format(Language.Current.GetValue("ExoNameLabel"), exo.Name), BitmapFontType.SpaceExplorerBlackOutline, 15);
        BitmapFontType Smallfont = BitmapFontType.MirForParagraphs;
        float SmallfontSize = 13;
        #endregion

        #region showGeneralStats

        // All stat sets are cleared and refilled every frame. Each helper below adds the same
        // TextLine to StatsButtonSet and to one section set.
        StatsButtonSet.ClearItems();
        mergedInventory_MainStatLines.ClearItems();
        mergedInventory_PropulsionStatLines.ClearItems();
        mergedInventory_ShieldStatLine.ClearItems();
        mergedInventory_ComputerStatLines.ClearItems();

        mergedInventory_Weapon1Lines.ClearItems();
        mergedInventory_Weapon2Lines.ClearItems();
        mergedInventory_Weapon3Lines.ClearItems();
        mergedInventory_Weapon4Lines.ClearItems();
        mergedInventory_Weapon5Lines.ClearItems();

        tooltipBuffer.Clear();

        // In a mission the pod's live entity is used when one exists: first its off-map
        // incarnation, then the entity found by the pod's key.
        GameEntity exoEntity = null;
        if (World.Instance.GetIsInMission())
        {
            exoEntity = exo.CurrentMissionIncarnationNotOnTheMap;
            if(exoEntity==null)
                exoEntity = World.Instance.GetEntityInMissionByExoPodID(exo.PrimaryKeyID);
        }

        int health;
        int maxHealth;
        if(exoEntity == null)
        {
            maxHealth = exo.GetEffectiveMaxHealth();
            // Outside missions, health uses the shields left at the end of the last mission, with
            // -1 meaning full; in a mission with no entity found it is 0. Example: max 120 and
            // ShieldsAtEndOfLastMission of -1 give 120.
            health = World.Instance.GetIsInMission() ? 0 : exo.ShieldsAtEndOfLastMission == -1 ? maxHealth : exo.ShieldsAtEndOfLastMission;
        }
        else
        {
            health = exoEntity.GetMutable(false).CalculateCurrentHealth();
            maxHealth = exoEntity.GetMutable(false).CalculateMaxHealth();
        }

        #region Power

        // Power balance is generated minus consumed. The delegate ignores its argument; it is
        // passed to GetWhatStatWouldBeWithModuleSwap, and that call's result is shown after '=>'
        // when it differs.
        EntitySystem.HelperDelegate_GetIntValueFromMutable getCurrentValue = delegate(AIMutableSystemData Item) {
            return exo.GetPowerGenerated() - exo.GetPowerConsumed();
        };

        int powerGenerated = exo.GetPowerGenerated();
        int powerConsumed = exo.GetPowerConsumed();
        int currentValue = getCurrentValue(null);
        // Positive balances get a '+': 8 shows as "+8", 0 as "0" and -3 as "-3".
        string CurrentValueDisplay = (currentValue > 0 ? "+" : "") + currentValue;

        string PowerBalanceString = string.Format(Language.Current.GetValue("ExoStats_PowerBalance"), powerConsumed, powerGenerated, CurrentValueDisplay);
        if (doMoneyMove)
        {
            int otherValue = currentValue;
            EntitySystem HoverOverSystem = exo.GetSystemByIndex(selectedSystemIndex);
            if (HoverOverSystem != null) otherValue = HoverOverSystem.GetWhatStatWouldBeWithModuleSwap(HoverOverSystem, selectedSlotIndex, selectedSlotSystemModule, getCurrentValue);

            if (currentValue != otherValue)
            {
                string colorStr = ZenmevelColors.WhiteString;
                if (otherValue > currentValue) colorStr = ZenmevelColors.LightGreenString;
                else if (otherValue < currentValue) colorStr = ZenmevelColors.LightRedString;
                PowerBalanceString = PowerBalanceString + (colorStr + " => (" + (otherValue > 0 ? "+" : "") + otherValue + ")" + ZenmevelColors.WhiteString);
            }
        }

        // Colour of the power line: light red when negative, orange when at most a fifth of
        // generation, white otherwise. The fifth uses integer division: 50 generated and 42
        // consumed give 8 <= 10, so orange.
        UnityEngine.Color powerAndHealthColor = ZenmevelColors.White;
        if (currentValue < 0) powerAndHealthColor = ZenmevelColors.LightRed;
        else if (currentValue <= powerGenerated / 5) powerAndHealthColor = ZenmevelColors.LightOrange;
        Helper_AddTextLineToStatsSets(mergedInventory_MainStatLines, powerAndHealthColor, PowerBalanceString, Language.Current.GetValue("ExoStats_PowerBalance_Desc"));

        #endregion

        #region InherentEffects
        // Chassis inherent effects get a prefix line and then one line each. Each effect is
        // written into tooltipBuffer and read back with GetStringAndResetForNextUpdate before the
        // next effect is written.
        if (exo.ChassisTypeData.InherentEffects.Count > 0)
        {
            Helper_AddTextLineToStatsSets(mergedInventory_MainStatLines, Language.Current.GetValue("InherentEffectPrefix"));
            for (int effectIDX = 0; effectIDX < exo.ChassisTypeData.InherentEffects.Count; effectIDX++)
            {
                ModuleEffect effect = exo.ChassisTypeData.InherentEffects[effectIDX];
                effect.WriteOneLineDescriptionToBuffer(tooltipBuffer, EntitySystemCategory.None);
                Helper_AddTextLineToStatsSets(mergedInventory_MainStatLines, tooltipBuffer.GetStringAndResetForNextUpdate(), Language.Current.GetValue("ModuleEffect_Desc_" + effect.TypeData.Type));
            }
        }
        #endregion

        #region Health

        // Blank spacer lines go only into StatsButtonSet, to separate sections in the combined
        // view.
        StatsButtonSet.AddItem(new TextLine(" ", Smallfont, SmallfontSize, ZenmevelColors.White));
        Helper_AddTextLineToStatsSets(mergedInventory_ShieldStatLine, Language.Current.GetValue("ExoCustomizationWindow_StatsBlock_ShieldRelatedSectionHeader"));

        // The health line shows the maximum: the live entity's in a mission, otherwise the pod's.
        // So currentHealth below holds a maximum value.
        getCurrentValue = delegate(AIMutableSystemData Item)
        {
            if (exoEntity == null)
                return exo.GetEffectiveMaxHealth();
            else
                return exoEntity.GetMutable(false).CalculateMaxHealth();
        };

        int currentHealth = getCurrentValue(null);
        int otherHealth = currentHealth;
        if (doMoneyMove)
        {
            EntitySystem HoverOverSystem = exo.GetSystemByIndex(selectedSystemIndex);
            if (HoverOverSystem != null) otherHealth = HoverOverSystem.GetWhatStatWouldBeWithModuleSwap(HoverOverSystem, selectedSlotIndex, selectedSlotSystemModule, getCurrentValue);
        }

        // The '=>' suffix is green when the swap raises the value and red when it lowers it; for
        // example, 100 becoming 120 appends a green " => 120".
        string healthString = string.Format(Language.Current.GetValue("ExoStats_HealthNoCurrent"),  currentHealth);
        if (currentHealth != otherHealth)
        {
            string colorStr = ZenmevelColors.WhiteString;
            if (otherHealth > currentHealth) colorStr = ZenmevelColors.LightGreenString;
            else if (otherHealth < currentHealth) colorStr = ZenmevelColors.LightRedString;
            healthString = healthString + (colorStr + " => " + otherHealth + ZenmevelColors.WhiteString);
        }

        Helper_AddTextLineToStatsSets(mergedInventory_ShieldStatLine, healthString, Language.Current.GetValue("ExoStats_Health_Desc"));

        #endregion

        #region showShield

        // These section lines come from Helper_WriteStatLine_Int, which reads whole-pod values and
        // applies the same '=>' comparison.
        Helper_WriteStatLine_Int(mergedInventory_ShieldStatLine, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseDamageReduction, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_ShieldStatLine, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseAutohealPerTurn, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);

        #endregion

        #region showPropulsions
        StatsButtonSet.AddItem(new TextLine(" ", Smallfont, SmallfontSize, ZenmevelColors.White));

        Helper_AddTextLineToStatsSets(mergedInventory_PropulsionStatLines, Language.Current.GetValue("ExoCustomizationWindow_StatsBlock_PropulsionRelatedSectionHeader"));
        Helper_WriteStatLine_Int(mergedInventory_PropulsionStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseMaxStoredStealthTurns, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_PropulsionStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseTrapAvoidanceLevel, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_PropulsionStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseSelfDestructionLevel, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        #endregion

        #region showInformations

        StatsButtonSet.AddItem(new TextLine(" ", Smallfont, SmallfontSize, ZenmevelColors.White));

        Helper_AddTextLineToStatsSets(mergedInventory_ComputerStatLines, Language.Current.GetValue("ExoCustomizationWindow_StatsBlock_ComputerRelatedSectionHeader"));
        Helper_WriteStatLine_Int(mergedInventory_ComputerStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseSensorRange, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_ComputerStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseMaxHackingPoints, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_ComputerStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseVirusLevel, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_ComputerStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseMaxSentryTurretPoints, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        Helper_WriteStatLine_Int(mergedInventory_ComputerStatLines, exo, Smallfont, SmallfontSize, ModuleEffectType.IncreaseMaxMineLayerPoints, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        #endregion

        #region showWeapons
        // One weapon panel per weapon system. The switch keys on the system's index i in
        // exo.Systems, and any index above 4 keeps the Weapon1Lines default.
        for (int i = 0; i < exo.Systems.Count; i++)
        {
            EntitySystem sys = exo.GetSystemByIndex(i);
            if (sys == null || sys.TypeData.Category != EntitySystemCategory.Weapon)
                continue;

            StatsButtonSet.AddItem(new TextLine(" ", Smallfont, SmallfontSize, ZenmevelColors.White));
            ZenmevelButtonTextlineSet currentMergedInventory_Weapon = mergedInventory_Weapon1Lines;

            switch (i)
            {
                case 0:
                    currentMergedInventory_Weapon = mergedInventory_Weapon1Lines;
                    break;
                case 1:
                    currentMergedInventory_Weapon = mergedInventory_Weapon2Lines;
                    break;
                case 2:
                    currentMergedInventory_Weapon = mergedInventory_Weapon3Lines;
                    break;
                case 3:
                    currentMergedInventory_Weapon = mergedInventory_Weapon4Lines;
                    break;
                case 4:
                    currentMergedInventory_Weapon = mergedInventory_Weapon5Lines;
                    break;
            }

            Helper_AddTextLineToStatsSets(currentMergedInventory_Weapon, "[#666666]" + sys.TypeData.Name + ":");
            Helper_WriteSystemStatLine_Int(currentMergedInventory_Weapon, sys, Smallfont, SmallfontSize, ModuleEffectType.IncreaseAttackPower, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
            Helper_WriteSystemStatLine_Int(currentMergedInventory_Weapon, sys, Smallfont, SmallfontSize, ModuleEffectType.IncreaseAttackRange, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
            // The splash radius line is listed only for weapons whose type data has a splash
            // distance above zero.
            if (sys.TypeData.AreaOfEffect_SplashDamageDistance > 0) Helper_WriteSystemStatLine_Int(currentMergedInventory_Weapon, sys, Smallfont, SmallfontSize, ModuleEffectType.IncreaseAreaOfEffect, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
            Helper_WriteSystemStatLine_Int(currentMergedInventory_Weapon, sys, Smallfont, SmallfontSize, ModuleEffectType.IncreaseAmmoCapacity, doMoneyMove, selectedSlotSystemModule, selectedSystemIndex, selectedSlotIndex);
        }
        #endregion

        #endregion

        //all the non-weapon system buttons
        Helper_PerFrameLogicForNonWeaponSystems(ReactorSystemModuleSlots, EntitySystemCategory.Reactor, exo);
        // Restyles the non-weapon slots and writes each system's title above its first slot.
        Helper_PerFrameLogicForNonWeaponSystems(PropulsionSystemModuleSlots, EntitySystemCategory.Propulsion, exo);
        Helper_PerFrameLogicForNonWeaponSystems(ShieldSystemModuleSlots, EntitySystemCategory.Shields, exo);
        Helper_PerFrameLogicForNonWeaponSystems(ComputerSystemModuleSlots, EntitySystemCategory.Computer, exo);

        //all the individual weapon buttons
        for (int weaponIndex = 0; weaponIndex < WeaponSystemModuleSlots.Length; weaponIndex++) {
            // Weapon slots follow these styling rules in order: dark when the held part cannot go
            // in this system; dark when another slot is selected; otherwise the module's rarity
            // style, or clear when the slot is empty.
            int systemIndex = exo.GetSystemIndexFromWeaponIndex(weaponIndex);	//relative to the entire set of systems
            if (systemIndex == -1) continue;
            EntitySystem system = exo.GetSystemByIndex(systemIndex);

            for (int moduleIndex = 0; moduleIndex < WeaponSystemModuleSlots[weaponIndex].Length; moduleIndex++) {
                ZenmevelButton button = WeaponSystemModuleSlots[weaponIndex][moduleIndex];
                if (!button.IsVisible) continue;

                if (system != null && mergedInventory_ClickedInventoryModule != null && !mergedInventory_ClickedInventoryModule.GetIsEligibleToGoIn(system)) {
                    //we don't qualify
                    button.UnselectedStyle = button.SelectedStyle = Game.defButtonDark;
                    button.OverallDiffuse = ZenmevelColors.DarkGray;
                    continue;
                }
                // A selected slot dims all the others. With (3,1) selected, every slot of the
                // other systems and slots 0 and 2 of system 3 turn dark.
                if (system != null && mergedInventory_ClickedInventoryModule == null && ((mergedInventory_ClickedSystemIndex != -1 && mergedInventory_ClickedSystemIndex != exo.Systems.IndexOf(system)) || (mergedInventory_ClickedSlotIndex != -1 && mergedInventory_ClickedSlotIndex != moduleIndex))) {
                    //we're not the right slot
                    button.UnselectedStyle = button.SelectedStyle = Game.defButtonDark;
                    button.OverallDiffuse = ZenmevelColors.DarkGray;
                    continue;
                }

                // Only visible buttons get this far. ReinitializeSlotsFromCurrentlyViewedExo shows
                // a button only when its index was below system.Modules.Count when it last ran.
                if (system != null && system.Modules[moduleIndex] != null) {
                    button.UnselectedStyle = button.SelectedStyle = system.Modules[moduleIndex].RarityData.defNormal;
                    button.OverallDiffuse = ZenmevelColors.White;
                } else {
                    //nothing here
                    button.UnselectedStyle = button.SelectedStyle = Game.defButtonClear;
                    button.OverallDiffuse = ZenmevelColors.White;
                }
            }

            if (!WeaponSystemModuleSlots[weaponIndex][0].IsVisible) continue;
            SetTextForSystemFirstSlotButton(system, WeaponSystemModuleSlots[weaponIndex][0]);
        }

        //and the flow buttons in the overall scrolling set
        //I don't like doing this even once a frame, but don't have a great way to do it on a schedule
        //so... yeah
        List<TextLine> allItems = mergedInventory_flowButtons.GetItems();
        // List entries are greyed while a different part is held. The held part stays white, and
        // so does every entry when nothing is held.
        for (int i = 0; i < allItems.Count; i++) {
            TextLine t = allItems[i];
            if (t.Tag == null) continue;
            if (!(t.Tag is SystemModule)) continue;
            SystemModule module = (SystemModule)t.Tag;

            if (mergedInventory_ClickedInventoryModule != null && mergedInventory_ClickedInventoryModule != module) {
                t.OverallDiffuse = ZenmevelColors.DarkGray;
            }
            else {
                t.OverallDiffuse = ZenmevelColors.White;
            }
        }
                
        // Warp-in appears only in a mission, for a pod with an off-map incarnation, and only when
        // the CannotManuallySwitchExos conduct is off.
        WarpInExoButton.IsEnabled = WarpInExoButton.IsVisible = World.Instance.GetIsInMission() && exo.CurrentMissionIncarnationNotOnTheMap != null && !World.Instance.EnabledConducts.Contains(ConductType.CannotManuallySwitchExos);

        // Strip, auto-equip, customization and store are hidden and disabled during missions, and
        // the left button's text switches to returning to the mission.
        this.StripExoButton.IsVisible = this.StripExoButton.IsEnabled = !World.Instance.GetIsInMission();
        this.AutoEquipButton.IsVisible = this.AutoEquipButton.IsEnabled = !World.Instance.GetIsInMission();
        this.CustomizationButton.IsVisible = this.CustomizationButton.IsEnabled = !World.Instance.GetIsInMission();
        this.StoreButton.IsVisible = this.StoreButton.IsEnabled = !World.Instance.GetIsInMission();
        this.cityMapButton.SetText(Language.Current.GetValue(World.Instance.GetIsInMission() ? "ReturnToMission" : "ReturnToCityMap"));

        CenterWindow();

        // Hover indices are cleared after use, so a slot counts as hovered only while its
        // mouseover delegate keeps setting them.
        mergedInventory_HoverSystemIndex = -1;
        mergedInventory_HoverSlotIndex = -1;

        // Countdown example: with 0.05-second frames, the 0.2 countdown lasts four frames after
        // the last list mouseover. Reaching zero clears the hovered spare part; the hovered
        // archive part is kept.
        if (mergedInventory_InventoryItemHasMouseoverForXSeconds > 0)
            mergedInventory_InventoryItemHasMouseoverForXSeconds -= Game.Instance.GameDeltaTime;
        if (mergedInventory_InventoryItemHasMouseoverForXSeconds <= 0) {
            //mergedInventory_InventoryItemHasMouseoverForXSeconds should lag behind so that you can move between them and the buttons
            mergedInventory_InventoryItemHasMouseoverForXSeconds = 0;
            mergedInventory_HoveredInventoryModule = null;
        }

        return base.SubclassPreRender();
    }

    /// <summary>
    /// Chooses the instruction text, its format parameter and its source, and returns whether stat
    /// comparisons should show. A hovered slot takes priority; only when no slot is hovered does
    /// the list-hover countdown pick a text by tab. All outputs start empty or None, so an empty
    /// text means no instruction.
    /// </summary>
    private bool Helper_SetLastInstructionMembers(out string mergedInventory_LastInstructionText, out string mergedInventory_LastInstructionTextParam, out InstructionTextSource mergedInventory_LastInstructionTextSource) {
        mergedInventory_LastInstructionText = "";
        mergedInventory_LastInstructionTextSource = InstructionTextSource.None;
        mergedInventory_LastInstructionTextParam = "";

        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return false;

        bool doMoneyMove = false;
        SystemModule selectedSlotSystemModule = mergedInventory_ClickedInventoryModule;
        if (selectedSlotSystemModule == null) selectedSlotSystemModule = mergedInventory_HoveredInventoryModule;

        // hovering over available module slot
        // the sequence is not completely straightforward because the player can 
        // be holding a module, previously hoving over an inventory item to know 
        // the cost of dropping it
        //
        // 1. always check if mouse is hovering on a module slot first and don't do anything special with inventory items
        //    e.g. not showing cost and description for dropping module, it will cost nothing outside of mission
        // 2. look for a chosen inventory item
        // 3. show instruction to drop installed module if no inventory item hovered yet
        // 4. do the same with chosen module and hovered *installed* module but compare attached item categories

        EntitySystem hoverSystem = exo.GetSystemByIndex(mergedInventory_HoverSystemIndex);

        if (hoverSystem != null) {
            SystemModule hoverModule = hoverSystem.GetModuleByIndex(mergedInventory_HoverSlotIndex);

            // Empty slot with nothing held: the text depends on whether this empty slot is also
            // the selected one, and no comparison is shown.
            if (hoverModule == null && mergedInventory_ClickedInventoryModule == null) {
                // vacant module clicked
                if (mergedInventory_ClickedSystemIndex == mergedInventory_HoverSystemIndex &&
                    mergedInventory_ClickedSlotIndex == mergedInventory_HoverSlotIndex) {
                    // select any inventory module to install it into already highlited module slot
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSelectedEmptySlotWithNothingOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.UnfilledSlot;
                }
                else {
                    // select any inventory module to install it into highlited module slot
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverEmptySlotWithNothingOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.UnfilledSlot;
                }
            }
            else if (hoverModule != null) {
                // something installed already, we're not looking at the cost of moving a module at all
                // that happens between inventories in the alternative branch of execution
                if (selectedSlotSystemModule == null) {
                    if (mergedInventory_ClickedSystemIndex == mergedInventory_HoverSystemIndex &&
                        mergedInventory_ClickedSlotIndex == mergedInventory_HoverSlotIndex) {
                        // do not render the price label, the player hovers their selected installed
                        // module and does not hold anything on cursor
                        mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSelectedSlotWithNothingOnCursor");
                        mergedInventory_LastInstructionTextSource = InstructionTextSource.FilledSlot;
                    }
                    else {
                        // do not render the price label, the player hovers an installed module and does not hold anything
                        mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSlotWithNothingOnCursor");
                        mergedInventory_LastInstructionTextSource = InstructionTextSource.FilledSlot;
                    }
                    // Filled slot with no held or hovered spare part: the comparison is still
                    // turned on.
                    doMoneyMove = true;
                }
                else if (selectedSlotSystemModule.GetIsEligibleToGoIn(hoverSystem)) {
                    // render the price label, the player hovers installed module and holds a module that 
                    // can be installed in the highlited slot
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSlotWithEligibleModuleOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.FilledSlot;
                    // The held or hovered part fits this filled slot, so the swap comparison is
                    // on. If it does not fit, the next branch shows a warning and the comparison
                    // stays off.
                    doMoneyMove = true;
                }
                else {
                    // do not hide price because it's the only place in the UI that hints
                    // which module should be dropped onto a trash bin
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSlotWithNonEligibleModuleOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.FilledSlot;
                }
            }
            else if (mergedInventory_ClickedInventoryModule != null) {
                // Empty slot with a held part: the comparison is on only when the part fits the
                // hovered system.
                if (mergedInventory_ClickedInventoryModule.GetIsEligibleToGoIn(hoverSystem)) {
                    doMoneyMove = true;
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverEmptySlotWithNonEligibleModuleOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.UnfilledSlot;
                }
                else {
                    doMoneyMove = false;
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverSlotWithNonEligibleModuleOnCursor");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.FilledSlot;
                }
            }
        }
        else {
            // With no slot hovered, the list branch runs only while the hover countdown is live,
            // that is, within 0.2 seconds of a list mouseover.
            if (mergedInventory_InventoryItemHasMouseoverForXSeconds > 0) {
                if (mergedInventory_ShowingListType == InventoryListType.Unequipped) {
                    // Unequipped tab. A fitting part with a selected slot gets the locator text
                    // and the comparison; a held part alone gets its own text. Otherwise the
                    // hovered part's currency cost fills the parameter, with thousands separators
                    // (12345 becomes "12,345").
                    EntitySystem system = exo.GetSystemByIndex(mergedInventory_ClickedSystemIndex);

                    if (system != null && selectedSlotSystemModule != null && selectedSlotSystemModule.GetIsEligibleToGoIn(system))
                    {
                        //show the locator text
                        mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverUnequippedPartWithSelectedSlot");
                        mergedInventory_LastInstructionTextSource = InstructionTextSource.InventoryItem;
                        doMoneyMove = true;//need to render cost of upgrading a piece
                    }
                    else if (mergedInventory_ClickedInventoryModule != null)
                    {
                        mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverUnequippedPartWithSelectedPart");
                        mergedInventory_LastInstructionTextSource = InstructionTextSource.InventoryItem;
                    }
                    else
                    {
                        mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverUnequippedPartWithoutSelectedPart");
                        mergedInventory_LastInstructionTextSource = InstructionTextSource.InventoryItem;
                        // The literal "null" becomes the parameter when no spare part is hovered.
                        if (mergedInventory_HoveredInventoryModule != null) mergedInventory_LastInstructionTextParam = mergedInventory_HoveredInventoryModule.CalculateCurrencyCost(true).ToString("#,##0");
                        else mergedInventory_LastInstructionTextParam = "null";
                    }
                }
                else if (mergedInventory_ShowingListType == InventoryListType.Equipped) {
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverEquippedPart");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.InventoryItem;
                }
                else if (mergedInventory_ShowingListType == InventoryListType.Archived) {
                    mergedInventory_LastInstructionText = Language.Current.GetValue("ExoCustomizationWindow_InstructionsWhenMousingOverArchivePart");
                    mergedInventory_LastInstructionTextSource = InstructionTextSource.InventoryItem;
                    // The Archived tab shows the hovered archive part's cost the same way;
                    // Equipped has no parameter.
                    if (mergedInventory_HoveredArchiveModule != null) mergedInventory_LastInstructionTextParam = mergedInventory_HoveredArchiveModule.CalculateCurrencyCost(true).ToString("#,##0");
                    else mergedInventory_LastInstructionTextParam = "null";
                }
            }
        }

        return doMoneyMove;
    }

    /// <summary>
    /// Three overloads: text only; text plus a description, which StatLineMouseoverLogic shows; and
    /// coloured text plus a description. Each adds a single TextLine instance to both
    /// StatsButtonSet and the given section set.
    /// </summary>
    private void Helper_AddTextLineToStatsSets(ZenmevelButtonTextlineSet altSet, string textLineContent) {
        TextLine toAdd = new TextLine(textLineContent, BitmapFontType.MirForParagraphs, 13f, ZenmevelColors.White);
        StatsButtonSet.AddItem(toAdd);
        altSet.AddItem(toAdd);
    }
    private void Helper_AddTextLineToStatsSets(ZenmevelButtonTextlineSet altSet, string textLineContent, string tooltipContent) {
        TextLine toAdd = new TextLine(textLineContent, BitmapFontType.MirForParagraphs, 13f, ZenmevelColors.White, tooltipContent);
        StatsButtonSet.AddItem(toAdd);
        altSet.AddItem(toAdd);
    }
    private void Helper_AddTextLineToStatsSets(ZenmevelButtonTextlineSet altSet, UnityEngine.Color TextColor, string textLineContent, string tooltipContent) {
        TextLine toAdd = new TextLine(textLineContent, BitmapFontType.MirForParagraphs, 13f, TextColor, tooltipContent);
        StatsButtonSet.AddItem(toAdd);
        altSet.AddItem(toAdd);
    }

    /// <summary>
    /// Whole-pod stat line. Stats with a non-effect base read it through the type's delegate from
    /// system 0's mutable data; other stats round the pod's unit-scope stat. With the comparison
    /// on, the value after the swap in the compared system and slot is appended when it differs.
    /// </summary>
    private void Helper_WriteStatLine_Int(ZenmevelButtonTextlineSet altSet, ExoPod exo, BitmapFontType font, float fontSize,
        ModuleEffectType effectType, bool doingComparison, SystemModule comparisonModule, int comparisonSystemIndex, int comparisonSlotIndex) {
        // Lookup is indexed by the effect type's integer value.
        ModuleEffectTypeData typeData = ModuleEffectTypeData.Lookup[(int)effectType];

        int rawBaseValue;
        if (typeData.IsStatWithNonEffectBase)
            rawBaseValue = typeData.SystemStatsValueIntDelegate(exo.GetSystemByIndex(0).GetMutable(false));
        else
            rawBaseValue = Mathf.RoundToInt(exo.GetUnitScopeStat(effectType, 0));
        int otherValue = rawBaseValue;

        if (doingComparison) {
            EntitySystem system = exo.GetSystemByIndex(comparisonSystemIndex);
            if (system != null)
                otherValue = system.GetWhatStatWouldBeWithModuleSwap_Int(system, comparisonSlotIndex, comparisonModule, effectType);
        }

        string baseValueText = Mathf.RoundToInt(rawBaseValue).ToString();
        // The localized format gets the value as {0}. The description key ModuleEffect_Desc_<type>
        // becomes the line's tooltip.
        string locaString = string.Format(Language.Current.GetValue(typeData.SystemStatsLocaKey), baseValueText);
        if (rawBaseValue != otherValue) {
            string colorStr = ZenmevelColors.WhiteString;
            if (otherValue > rawBaseValue) colorStr = ZenmevelColors.LightGreenString;
            else if (otherValue < rawBaseValue) colorStr = ZenmevelColors.LightRedString;
            locaString = locaString + (colorStr + " => " + otherValue + ZenmevelColors.WhiteString);
        }
        TextLine newLine = new TextLine(locaString, font, fontSize, ZenmevelColors.White, Language.Current.GetValue("ModuleEffect_Desc_" + effectType));
        StatsButtonSet.AddItem(newLine);
        altSet.AddItem(newLine);
    }

    /// <summary>
    /// Per-weapon version: base values come from this system's mutable data. The comparison system
    /// is fetched by index from the same parent pod and passed alongside this system. For ammo
    /// capacity, the current ammo is passed as {1}.
    /// </summary>
    private void Helper_WriteSystemStatLine_Int(ZenmevelButtonTextlineSet altSet, EntitySystem system, BitmapFontType font, float fontSize,
        ModuleEffectType effectType, bool doingComparison, SystemModule comparisonModule, int comparisonSystemIndex, int comparisonSlotIndex) {
        ModuleEffectTypeData typeData = ModuleEffectTypeData.Lookup[(int)effectType];

        int rawBaseValue;
        if (typeData.IsStatWithNonEffectBase)
            rawBaseValue = typeData.SystemStatsValueIntDelegate(system.GetMutable(false));
        else
            rawBaseValue = Mathf.RoundToInt(system.GetMutable(false).GetSystemScopeStat(effectType, 0));
        int otherValue = rawBaseValue;

        if (doingComparison) {
            EntitySystem otherSystem = system.GetParentExo().GetSystemByIndex(comparisonSystemIndex);
            if (otherSystem != null)
                otherValue = system.GetWhatStatWouldBeWithModuleSwap_Int(otherSystem, comparisonSlotIndex, comparisonModule, effectType);
        }

        string baseValueText = Mathf.RoundToInt(rawBaseValue).ToString();
        string currentAmmoText = "";
        if (effectType == ModuleEffectType.IncreaseAmmoCapacity) currentAmmoText = system.GetMutable(false).CalculateCurrentAmmo().ToString();
        string locaString = string.Format(Language.Current.GetValue(typeData.SystemStatsLocaKey), baseValueText, currentAmmoText);
        if (rawBaseValue != otherValue) {
            string colorStr = ZenmevelColors.WhiteString;
            if (otherValue > rawBaseValue) colorStr = ZenmevelColors.LightGreenString;
            else if (otherValue < rawBaseValue) colorStr = ZenmevelColors.LightRedString;
            locaString = locaString + (colorStr + " => " + otherValue + ZenmevelColors.WhiteString);
        }
        TextLine newLine = new TextLine(locaString, font, fontSize, ZenmevelColors.White, Language.Current.GetValue("ModuleEffect_Desc_" + effectType));
        StatsButtonSet.AddItem(newLine);
        altSet.AddItem(newLine);
    }

    /// <summary>
    /// Writes a system's title above its first slot: the weapon type name, or the localized
    /// category name for other systems. A disabled suffix in light red is added when IsDisabled is
    /// nonzero. The text height is measured so that the negative Y offset places the text right
    /// above the button.
    /// </summary>
    private static void SetTextForSystemFirstSlotButton(EntitySystem system, ZenmevelButton button) {
        AIMutableSystemData fauxAI = system.GetMutable(false);

        button.FontType = BitmapFontType.SpaceExplorerBlackOutline;
        button.CharacterSize = 13;
       
		string Title;
        if (system.TypeData.Category == EntitySystemCategory.Weapon) {
            Title = system.TypeData.Name;
        } else {
            Title = Language.Current.GetValue("EntitySystemCategory_" + system.TypeData.Category);
        }
        if (fauxAI.IsDisabled != 0) {
            Title += Language.Current.GetValue("SystemDisabledSuffix");
            button.TextColor = ColorMath.LightRed;
        } else {
            button.TextColor = ColorMath.White;
        }
        ZenmevelSize fontSize = ZenmevelGUIManager.Instance.MeasureSpriteTextViaRenderer(Title, button.FontType, button.CharacterSize);
        button.SetText(Title);
        button.TextOffset.X = 0;
        button.TextOffset.Y = -(fontSize.Height);//floats just above the button
        button.SuppressNormalFontDrawOffset = true;
    }

    /// <summary>
    /// Per-frame styling for one non-weapon slot array, using the same rules and order as the
    /// weapon loop in SubclassPreRender.
    /// </summary>
    private void Helper_PerFrameLogicForNonWeaponSystems(ZenmevelButton[] buttonArray, EntitySystemCategory systemCategory, ExoPod exo) {
        EntitySystem system = exo.GetSystemOfCategory(systemCategory);

        for (int i = 0; i < buttonArray.Length; i++) {
            ZenmevelButton button = buttonArray[i];
            if (!button.IsVisible) continue;

            if (system != null && mergedInventory_ClickedInventoryModule != null && !mergedInventory_ClickedInventoryModule.GetIsEligibleToGoIn(system)) {
                //we don't qualify
                button.UnselectedStyle = button.SelectedStyle = Game.defButtonDark;
                button.OverallDiffuse = ZenmevelColors.DarkGray;
                continue;
            }
            if (system != null && mergedInventory_ClickedInventoryModule == null && ((mergedInventory_ClickedSystemIndex != -1 && mergedInventory_ClickedSystemIndex != exo.Systems.IndexOf(system)) || (mergedInventory_ClickedSlotIndex != -1 && mergedInventory_ClickedSlotIndex != i))) {
                //we're not the right slot
                button.UnselectedStyle = button.SelectedStyle = Game.defButtonDark;
                button.OverallDiffuse = ZenmevelColors.DarkGray;
                continue;
            }

            if (system != null && system.Modules[i] != null) {
                button.UnselectedStyle = button.SelectedStyle = system.Modules[i].RarityData.defNormal;
                button.OverallDiffuse = ZenmevelColors.White;
            } else {
                //nothing here
                button.UnselectedStyle = button.SelectedStyle = Game.defButtonClear;
                button.OverallDiffuse = ZenmevelColors.White;
            }
        }

        // The title is written on the first button even when that button is hidden; a pod without
        // this system has none.
        if (system != null)
            SetTextForSystemFirstSlotButton(system, buttonArray[0]);
    }

    /// <summary>
    /// Reopens at the remembered pod index, going through the same checks and refresh as Show.
    /// </summary>
    public void ReShow()
    {
        Show(CurrentlyViewingExoIndex);
    }

    /// <summary>
    /// Entry point. It creates the controls on first use and refuses to open while the mission
    /// result window is showing. It then selects the pod, refreshes its slots and part list, and
    /// marks the window for drawing. The hot-tips popup appears unless the player has opted out.
    /// </summary>
    public void Show(int ExoIndex) {
        if (!HasInitialized) Init();
        if (MissionResultWindow.Instance.ShouldBeDrawnNextGUIFrame) return;//can't switch to this while in the mission reward box

        CurrentlyViewingExoIndex = ExoIndex;
        ReinitializeSlotsFromCurrentlyViewedExo();

        ShouldBeDrawnNextGUIFrame = true;

        if (!World.Instance.GetEffectiveOptOut(OptOutType.CustomizationAndLootHotTips))
            Game.Instance.ShowOptOutPopup(Language.Current.GetValue("HotTips_Header_CustomizationAndLoot"),
                                            Language.Current.GetValue("HotTips_Body_CustomizationAndLoot"), 
                                            OptOutType.CustomizationAndLootHotTips);

        //this is to prevent the highlighted button from showing up the first time you open it after a mission
        //basically, it has to open the window at least once.
        Game.Instance.LocalPlayerAccount.HaveViewedExoCustomizationWindowSinceEndOfLastMission = true;
    }

    /// <summary>
    /// Brings the slot buttons in line with the viewed pod. Buttons are hidden for systems the pod
    /// lacks and beyond a system's slot count; present slots get the part's icon, rarity style and
    /// base item level. It ends by rebuilding the part list, so call it after anything changes the
    /// pod or the viewed index.
    /// </summary>
    private void ReinitializeSlotsFromCurrentlyViewedExo() {
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return;

        //for each system
        bool visibilityForNonPresentSlots = false;

        #region Weapon Systems

        for (int weaponIndex = 0; weaponIndex < WeaponSystemModuleSlots.Length; weaponIndex++) {
            int systemIndex = exo.GetSystemIndexFromWeaponIndex(weaponIndex);	//relative to the entire set of systems
            // No weapon at this position: all three buttons are hidden and cleared.
            if (systemIndex == -1) {
                //not in the set of weapons, so we need to turn off all the buttons for this weapon
                for (int moduleIndex = 0; moduleIndex < WeaponSystemModuleSlots[weaponIndex].Length; moduleIndex++) {
                    ZenmevelButton button = WeaponSystemModuleSlots[weaponIndex][moduleIndex];
                    button.MiddleImage = null;
                    button.IsVisible = button.IsEnabled = visibilityForNonPresentSlots;
                    button.SelectedStyle = button.UnselectedStyle = null;
                    button.SetOverlayText("");
                }
            } else {
                EntitySystem system = exo.GetSystemByIndex(systemIndex);

                //for each weapon slot
                for (int moduleIndex = 0; moduleIndex < WeaponSystemModuleSlots[weaponIndex].Length; moduleIndex++) {
                    ZenmevelButton button = WeaponSystemModuleSlots[weaponIndex][moduleIndex];

                    // A system with two slots hides its third button; buttons appear only for
                    // indices below Modules.Count.
                    if (moduleIndex >= system.Modules.Count) {
                        //there's not a module in this slot at all, so hide the button
                        button.MiddleImage = null;
                        button.IsVisible = button.IsEnabled = visibilityForNonPresentSlots;
                        button.SelectedStyle = button.UnselectedStyle = null;
                        button.SetOverlayText("");
                        continue;
                    } else {
                        button.IsVisible = button.IsEnabled = true;
                    }

                    if (system.Modules[moduleIndex] != null) {
                        button.MiddleImage = system.Modules[moduleIndex].TypeData.Icon;
                        button.SelectedStyle = system.Modules[moduleIndex].RarityData.defNormal;
                        button.UnselectedStyle = system.Modules[moduleIndex].RarityData.defNormal;
                        // Level overlay: the part's BaseItemLevel as a Roman numeral, drawn 25
                        // pixels down.
                        button.SetOverlayText(Configuration.GetRomanNumeralStringForInteger(system.Modules[moduleIndex].BaseItemLevel));
                        button.OverlayTextOffset.Y = 25;
                    } else {
                        //nothing here
                        button.MiddleImage = null;
                        button.SelectedStyle = Game.defButtonClear;
                        button.UnselectedStyle = Game.defButtonClear;
                        button.SetOverlayText("");
                    }
                }
            }
        }
        #endregion

        #region Non-Weapon Systems
        Helper_PopulateSlotsForSystem(exo, visibilityForNonPresentSlots, EntitySystemCategory.Reactor, ReactorSystemModuleSlots);
        Helper_PopulateSlotsForSystem(exo, visibilityForNonPresentSlots, EntitySystemCategory.Shields, ShieldSystemModuleSlots);
        Helper_PopulateSlotsForSystem(exo, visibilityForNonPresentSlots, EntitySystemCategory.Propulsion, PropulsionSystemModuleSlots);
        Helper_PopulateSlotsForSystem(exo, visibilityForNonPresentSlots, EntitySystemCategory.Computer, ComputerSystemModuleSlots);
        #endregion
        
        mergedInventory_ReinitializeFlowButtons();
    }

    /// <summary>
    /// Non-weapon counterpart of the weapon loop above, keyed by category. Unlike that loop, it
    /// also clears the button's main text, which SetTextForSystemFirstSlotButton sets on the first
    /// slot.
    /// </summary>
    private static void Helper_PopulateSlotsForSystem(ExoPod exo, bool visibilityForNonPresentSlots, EntitySystemCategory systemCategory, ZenmevelButton[] buttonArray) {
        int systemIndex = exo.GetSystemIndexForCategory(systemCategory);
        if (systemIndex == -1) {
            for (int moduleIndex = 0; moduleIndex < buttonArray.Length; moduleIndex++) {
                ZenmevelButton button = buttonArray[moduleIndex];
                button.MiddleImage = null;
                button.IsVisible = button.IsEnabled = visibilityForNonPresentSlots;
                button.SelectedStyle = button.UnselectedStyle = null;
                button.SetText("");
                button.SetOverlayText("");
            }
        } else {
            EntitySystem system = exo.GetSystemByIndex(systemIndex);
            for (int moduleIndex = 0; moduleIndex < buttonArray.Length; moduleIndex++) {
                ZenmevelButton button = buttonArray[moduleIndex];
                if (moduleIndex >= system.Modules.Count) {
                    //there's not a module in this slot at all, so hide the button
                    button.MiddleImage = null;
                    button.IsVisible = button.IsEnabled = visibilityForNonPresentSlots;
                    button.SelectedStyle = button.UnselectedStyle = null;
                    button.SetText("");
                    button.SetOverlayText("");
                    continue;
                } else {
                    button.IsVisible = button.IsEnabled = true;
                }

                if (system.Modules[moduleIndex] != null) {
                    button.MiddleImage = system.Modules[moduleIndex].TypeData.Icon;
                    button.SelectedStyle = system.Modules[moduleIndex].RarityData.defNormal;
                    button.UnselectedStyle = system.Modules[moduleIndex].RarityData.defNormal;
                    button.OverlayTextOffset.Y = 25;
                    button.SetOverlayText(Configuration.GetRomanNumeralStringForInteger(system.Modules[moduleIndex].BaseItemLevel));
                } else {
                    //nothing here
                    button.MiddleImage = null;
                    button.SelectedStyle = Game.defButtonClear;
                    button.UnselectedStyle = Game.defButtonClear;
                    button.SetText("");
                    button.SetOverlayText("");
                }
            }
        }
    }
    #region Inventory Window
    /// <summary>
    /// Public refresh hook that rebuilds the slot buttons and the part list from the pod's current
    /// state.
    /// </summary>
    public void HandleNotificationOfChangeFromAbilityProcessing() {
        //what else could have happened
        this.ReinitializeSlotsFromCurrentlyViewedExo();
    }

    /// <summary>
    /// Receive the hover over a piece of machinery
    /// </summary>
    public void ModuleMouseover(SystemModule Item, bool AnchorUp, EntitySystemCategory SystemContext) {
        // Outside missions, the instruction for filled slots and list items goes at the top of the
        // part tooltip, since SubclassPreRender skips those two sources.
        if (!World.Instance.GetIsInMission()) {
            string instructionText;
            string instructionTextParam;
            InstructionTextSource instructionTextSource;
            this.Helper_SetLastInstructionMembers(out instructionText, out instructionTextParam, out instructionTextSource);

            if (instructionText != "") {
                switch (instructionTextSource) {
                    case InstructionTextSource.FilledSlot:
                    case InstructionTextSource.InventoryItem:
                        moduleMouseoverBuffer.Add(string.Format(instructionText, instructionTextParam)).Add("\n\n");
                        break;
                }
            }
        }

        // Then come the part's stats, or a "no module" line. The third argument is true when the
        // Sell bind reports an input source.
        if (Item == null)
            moduleMouseoverBuffer.Add(Language.Current.GetValue("NoModule"));
        else
            Item.WriteStatsToBuffer(moduleMouseoverBuffer, true, Game.Instance.ActiveKeyBinds[(int)KeyBind.Sell] != InputSource.None, true, ZenmevelColors.WhiteString, ZenmevelColors.GrayString, SystemContext);

        // AnchorUp true anchors the tooltip down from the top; false anchors it up from the
        // bottom.
        ZenmevelGUIManager.Instance.AddLineToNextTooltip(moduleMouseoverBuffer.GetStringAndResetForNextUpdate(), BitmapFontType.MirForParagraphs, 13f, TooltipLinePriorityType.Normal, AnchorUp ? TooltipAnchoringType.DownFromTop : TooltipAnchoringType.UpFromBottom);
    }
    #endregion

    #region Keybinds and mouse wheel input for changing exos
    /// <summary>
    /// The cancel/menu key closes the window, with the reset in Close, and reports the key as
    /// handled; other binds return false.
    /// </summary>
    protected override bool CustomHandleKeyboard(KeyBind Bind) {
        switch (Bind) {
            case KeyBind.OpenMenuSlashCancel:
                this.Close();
                return true;
        }
        return false;
    }

    /// <summary>
    /// Wheel down (negative) goes to the next pod and wheel up to the previous one; zero does
    /// nothing. Input is ignored until initialization has built the slot arrays.
    /// </summary>
    public void HandleMouseWheel(float MouseWheelDelta)
    {
        if (!HasInitialized) return;

        if (MouseWheelDelta < 0)
        {
            DoNextExoButtonLogic();
        }
        else if (MouseWheelDelta > 0)
        {
            DoPreviousExoButtonLogic();
        }
    }
    #endregion

    #region AutoEquip

    /// <summary>
    /// Auto-equip based on the current sort order for the dropdown
    /// Works through each exo module in order, and compares all fit. 
    /// </summary>
    private void DoOneAutoEquipStep() {
        // One auto-equip click. It copies the spare inventory, filters and sorts the copy by the
        // chosen comparison across all categories, and tries it. If no install was found, it tries
        // the unfiltered inventory. Finally it clears the slot selection, which also rebuilds the
        // part list.
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo == null) return;

        //first, prepare a list of the various modules
        //that are in inventory, filtered and sorted by the current comparison
        List<SystemModule> ComparedList = new List<SystemModule>();

        #region Fill and Filter list
        // Copying into ComparedList keeps Filter and Sort from reordering
        // World.Instance.InventoryParts itself.
        List<SystemModule> Inventory = World.Instance.InventoryParts;
        for (int moduleIndex = 0; moduleIndex < Inventory.Count; moduleIndex++) {
            SystemModule module = Inventory[moduleIndex];
            ComparedList.Add(module);
        }
        mergedInventory_comparisonSelect.GetSelectedItem().Filter(ComparedList, EntitySystemCategory.None);
        mergedInventory_comparisonSelect.GetSelectedItem().Sort(ComparedList, EntitySystemCategory.None, true);
        #endregion

        bool success = Helper_AutoEquipTryWithModuleList(exo, ComparedList);

        // The fallback is used when the filtered list yields no qualifying spot, for example when
        // the filter removed every part that fits.
        if (!success)
        {
            //fall back to the unfiltered inventory
            success = Helper_AutoEquipTryWithModuleList(exo, World.Instance.InventoryParts);
        }

        mergedInventory_SetClickedSlot(-1, -1);
    }

    /// <summary>
    /// Searches every part, system and empty slot for the best install and queues it. A spot
    /// qualifies when the part is eligible for the system, the slot is empty, and the power balance
    /// after the install is not both negative and below the current balance. Among qualifying
    /// spots, the part ranked earliest by the comparison, filtered and sorted for that system's
    /// category, wins; ties keep the first spot found.
    /// </summary>
    private bool Helper_AutoEquipTryWithModuleList(ExoPod exo,List<SystemModule> ModulesToTry)
    {
        // The delegate ignores its argument and returns the pod's power balance; CurrentValue is
        // the balance before any change.
        EntitySystem.HelperDelegate_GetIntValueFromMutable getCurrentValue = delegate(AIMutableSystemData Item) {
            return exo.GetPowerGenerated() - exo.GetPowerConsumed();
        };

        int CurrentValue = getCurrentValue(null);

        List<SystemModule> ComparedList = new List<SystemModule>();

        int bestSysModID = -1;
        int bestSysModRank = -1;
        int bestSlotSys = -1;
        int bestSlotLoc = -1;

        //Find the best move!
        for (int comparisonIdx = 0; comparisonIdx < ModulesToTry.Count; comparisonIdx++)
        {
            SystemModule module = ModulesToTry[comparisonIdx];

            //Try out for all Slots
            for (int systemIdx = 0; systemIdx < exo.Systems.Count; systemIdx++)
            {
                EntitySystem system = exo.GetSystemByIndex(systemIdx);

                //Check if the piece should fit first
                if (!module.GetIsEligibleToGoIn(system))
                    continue;

                for (int slotPosIDX =0; slotPosIDX < system.Modules.Count; slotPosIDX++)
                {
                    //Check if the piece fits in this slot
                    if (system.Modules[slotPosIDX] != null)
                        continue;

                    int candidateValue = system.GetWhatStatWouldBeWithModuleSwap(system, slotPosIDX, module, getCurrentValue);
                    // Example: current balance +5 and candidate -2: since -2 < 0 and -2 < 5, the
                    // spot is skipped. Current -4 and candidate -2: the candidate is not below the
                    // current balance, so it is kept.
                    if (candidateValue < 0 && candidateValue < CurrentValue)
                        //They will take any power into account here, so
                        //if there's a power loss or the power's already maxed out
                        //forget about it
                        continue;

                    //else we know it's a candidate, so let's rank it and store for comparison
                    ComparedList.Clear();
                    // The ranking list is rebuilt from ModulesToTry for each candidate, so the
                    // ranking uses this system's category.
                    ComparedList.AddRange(ModulesToTry);
                    mergedInventory_comparisonSelect.GetSelectedItem().Filter(ComparedList, system.TypeData.Category);
                    mergedInventory_comparisonSelect.GetSelectedItem().Sort(ComparedList, system.TypeData.Category, true);
                    int candidateListIDX = ComparedList.IndexOf(module); //This one is a potential candidate, so it gets stored for the final grand round
                    if (candidateListIDX == -1)
                        continue;   //shouldn't happen, but just in case...

                    // A lower list index is better, and the strict '<' keeps the earlier spot on a
                    // tie. Example: part A at rank 3 in a weapon slot beats part B at rank 5 in a
                    // reactor slot.
                    if (bestSysModRank == -1 || candidateListIDX < bestSysModRank)
                    {
                        bestSysModID = module.PrimaryKeyID;
                        bestSysModRank = candidateListIDX;
                        bestSlotSys = systemIdx;
                        bestSlotLoc = slotPosIDX;
                    }
                }
            }
        }

        // bestSysModID holds the part's PrimaryKeyID. It stays -1 only when no empty eligible slot
        // produced a candidate.
        if (bestSysModID != -1)
        {
            // Queues a single install with the usual encoding; the pod itself changes only when
            // the ability is processed.
            QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.InstallSystemModule);
            use.Magnitude = exo.PrimaryKeyID;
            use.TargetPoint.X = bestSlotSys;
            use.TargetPoint.Y = bestSlotLoc;
            use.OriginPoint.X = bestSysModID;
            Game.Instance.QueueAbilityUse(use);

            return true;
        }

        //Would not find an option in the current sorting order
        return false;
    }
    #endregion

    /// <summary>
    /// The large layout needs at least 1280x768: 1366x768 qualifies, 1280x720 does not.
    /// </summary>
    public bool GetEffectiveShouldUseLargeLayout() {
        if (Game.Instance.ActualWidth < 1280) return false;
        if (Game.Instance.ActualHeight < 768) return false;

        return true;
    }

    #region mergedInventory_internal
    /// <summary>
    /// Rebuilds the part list for the current tab. When a slot is selected, parts not eligible for
    /// its system are left out. The comparison dropdown is given a fresh list for these parts,
    /// keeping the old choice if it is still offered and otherwise taking the first item. That
    /// choice then filters, sorts and labels the entries, and finally the active tab is
    /// highlighted.
    /// </summary>
    private void mergedInventory_ReinitializeFlowButtons() {
        SystemModuleComparison theOldComparison = this.mergedInventory_comparisonSelect.GetSelectedItem();
        this.mergedInventory_comparisonSelect.SetItems(null);

        List<SystemModule> ComparedList = new List<SystemModule>();
        EntitySystem system = null;
        ExoPod exo = GetCurrentlyViewedExo();
        if (exo != null) system = exo.GetSystemByIndex(mergedInventory_ClickedSystemIndex);

        List<SystemModule> Inventory = mergedInventory_GetDisplayedPartsList();
        for (int moduleIndex = 0; moduleIndex < Inventory.Count; moduleIndex++) {
            SystemModule module = Inventory[moduleIndex];

            //Don't show the ones that won't fit
            if (system != null && !module.GetIsEligibleToGoIn(system)) continue;
            
            ComparedList.Add(module);
        }

        // Builds the shared WorkingComparisonsList for these parts. An old choice missing from it
        // is dropped, and the first item is selected instead.
        SystemModuleComparison.SetWorkingComparisonsListForModules(ComparedList, EntitySystemCategory.None);
        if (!SystemModuleComparison.WorkingComparisonsList.Contains(theOldComparison)) theOldComparison = null; //don't carry an old item across, if it got removed
        this.mergedInventory_comparisonSelect.SetItems(SystemModuleComparison.WorkingComparisonsList);
        this.mergedInventory_comparisonSelect.SetSelectedItem(theOldComparison);
        this.mergedInventory_comparisonSelect.SetSelectionToFirstItemIfCurrentlyNull();

        this.mergedInventory_comparisonSelect.GetSelectedItem().Filter(ComparedList, EntitySystemCategory.None);
        this.mergedInventory_comparisonSelect.GetSelectedItem().Sort(ComparedList, EntitySystemCategory.None, true);

        //now transform these modules in to lines for the flow buttons
        List<TextLine> lines = new List<TextLine>();
        for (int moduleIndex = 0; moduleIndex < ComparedList.Count; moduleIndex++) {
            SystemModule module = ComparedList[moduleIndex];
            // Each entry's title is the rarity colour code followed by the comparison's display
            // text. The icon and the module, as Tag, go with it, and new parts get an overlay
            // image.
            string title = module.RarityData.ColorString + this.mergedInventory_comparisonSelect.GetSelectedItem().GetDisplayStringFor(module, EntitySystemCategory.None);
            TextLine toAdd = new TextLine(module.TypeData.Icon, title, BitmapFontType.SpaceExplorerBlackOutline, 13f, ZenmevelColors.White, 500, module);
            if (module.IsNew) toAdd.OverlayImage = Game.imgNewText;
            toAdd.AddBackgroundBoxTypes(module.RarityData.defNormal, module.RarityData.defHighlighted);
            lines.Add(toAdd);
        }
        this.mergedInventory_flowButtons.SetItems(lines);

        //and now reset the colors of all the buttons to their unselected
        mergedInventory_stored_EquippedModules.Clear();
        // The highlighted style marks the tab being shown; the other tabs use the plain button
        // style.
        for (InventoryListType listType = InventoryListType.Unequipped; listType < InventoryListType.Length; listType++) {
            ZenmevelButton button = this.mergedInventory_listPickingButtons[(int)listType];
            button.UnselectedStyle = button.SelectedStyle = (this.mergedInventory_ShowingListType == listType ? Game.defButtonHighlighted : Game.defButton);
        }
    }

    /// <summary>
    /// Right-click action per tab: Unequipped archives and Archived unarchives, or both sell when
    /// the Sell bind reports an input source. Equipped, and any other value, give None.
    /// </summary>
    private AbilityType mergedInventory_GetRightClickAction() {
        switch (mergedInventory_ShowingListType) {
            case InventoryListType.Unequipped:
                if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Sell] != InputSource.None)
                    return AbilityType.SellItem;
                else
                    return AbilityType.ArchivePart;
            case InventoryListType.Equipped:
                return AbilityType.None;
            case InventoryListType.Archived:
                if (Game.Instance.ActiveKeyBinds[(int)KeyBind.Sell] != InputSource.None)
                    return AbilityType.SellItem;
                else
                    return AbilityType.UnarchivePart;
        }
        return AbilityType.None;
    }
    /// <summary>
    /// Unequipped and Archived return the world's own lists, so callers copy them before sorting.
    /// Equipped gathers the installed parts of every pod that is not dead into the static list. Any
    /// other value returns null.
    /// </summary>
    private List<SystemModule> mergedInventory_GetDisplayedPartsList() {
        switch (mergedInventory_ShowingListType) {
            case InventoryListType.Unequipped:
                return World.Instance.InventoryParts;
            case InventoryListType.Equipped:
                mergedInventory_stored_EquippedModules.Clear();
                for (int exoIndex = 0; exoIndex < World.Instance.AllExoPods.Count; exoIndex++) {
                    ExoPod exo = World.Instance.AllExoPods[exoIndex];
                    if (exo.IsPermanentlyDead) continue;
                    for (int systemIndex = 0; systemIndex < exo.Systems.Count; systemIndex++) {
                        EntitySystem system = exo.Systems[systemIndex];
                        if (system == null) continue;
                        for (int moduleIndex = 0; moduleIndex < system.Modules.Count; moduleIndex++) {
                            SystemModule module = system.Modules[moduleIndex];
                            if (module == null) continue;
                            mergedInventory_stored_EquippedModules.Add(module);
                        }
                    }
                }
                return mergedInventory_stored_EquippedModules;
            case InventoryListType.Archived:
                return World.Instance.ArchivedParts;
        }
        return null;
    }
    /// <summary>
    /// Selecting the already-selected slot unselects it: with (2,1) selected, a call with (2,1)
    /// gives (-1,-1), and a repeated (-1,-1) stays (-1,-1). Every call rebuilds the part list,
    /// since the selected system filters it.
    /// </summary>
    public void mergedInventory_SetClickedSlot(int SystemIndex, int SlotIndex) {
        if (SystemIndex == mergedInventory_ClickedSystemIndex && SlotIndex == mergedInventory_ClickedSlotIndex) {
            //never allow double-selecting a slot
            SystemIndex = -1;
            SlotIndex = -1;
        }

        this.mergedInventory_ClickedSystemIndex = SystemIndex;
        this.mergedInventory_ClickedSlotIndex = SlotIndex;

        mergedInventory_ReinitializeFlowButtons();
    }
    #endregion
}
