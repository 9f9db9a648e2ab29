/*
 * Handles per-frame player input. It caches images and hands out sprite objects, rebuilds the
 * active input-binding contexts each frame, tracks mouse panning and GUI mouse events, and turns
 * clicks and movement into orders. Left and right clicks run through OnLeftMouseDownFirst or
 * OnRightMouseDownFirst into InnerCheckForClickAction, which starts missions, tags city map nodes,
 * or routes to the attack helpers. Movement runs through Helper_GiveMovementOrder, which may
 * divert to a hack prompt or a mine warning before ordering the move. Outside a multiplayer
 * client, moves and hacks become ActionReplay entries on the local account; attacks, waits,
 * whistles and client-side moves or hacks become queued ability uses. Shared state includes
 * ActiveKeyBinds, KeyBindsActiveLastStep, LocalSelectedEntityID and the hovered tile and entity
 * statics on WorldMapTile.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Lidgren.Network;
using Steamworks;
using CustomLogic;
using Random = System.Random;

public partial class Game
{
    /// <summary>
    /// Looks up the cache that matches the wrap mode, so clamp and repeat versions of one texture
    /// name are cached separately. On a hit the cached image is returned unchanged, and
    /// DesiredImageSize, Compression and LoadImmediately from this call are ignored. The first call
    /// for a given name and mode sets them.
    /// </summary>
    public GameImage LoadImageRaw( string TextureLookupName, int DesiredImageSize, bool LoadImmediately, CompressionType Compression = CompressionType.DefaultForScaledTexture, TextureWrapMode WrapMode = TextureWrapMode.Repeat, bool ShouldLoadEvenOnServer = false )
    {
        if ( WrapMode == TextureWrapMode.Clamp )
        {
            if ( GameImage.GameImagesClamp.ContainsKey( TextureLookupName ) )
                return GameImage.GameImagesClamp[TextureLookupName];
        }
        else
        {
            if ( GameImage.GameImagesRepeat.ContainsKey( TextureLookupName ) )
                return GameImage.GameImagesRepeat[TextureLookupName];
        }

        GameImage gameImage = new GameImage( TextureLookupName, true, Compression, WrapMode, ShouldLoadEvenOnServer, LoadImmediately );
        // A new image is always marked as not high priority and given the requested size before it
        // is cached.
        gameImage.IsHighPriorityLoad = false;
        gameImage.DesiredImageSize = DesiredImageSize;
        // The image is stored under the same wrap-mode cache that was checked above, so the next
        // call with this name and mode is a cache hit.
        if ( WrapMode == TextureWrapMode.Clamp )
            GameImage.GameImagesClamp[TextureLookupName] = gameImage;
        else
            GameImage.GameImagesRepeat[TextureLookupName] = gameImage;
        return gameImage;
    }

    /// <summary>
    /// Returns the one spriteObjectList held by this Game for every ready image, not a list per
    /// image. Null tells the callers below to draw nothing: no image, a texture not yet ready, or
    /// sprite dimensions that stay zero or negative.
    /// </summary>
    public SpriteObjectList GetSpriteListForImage(IGameImage Img )
    {
        if ( Img == null ) return null;
        if ( !Img.IsTextureReady ) return null;
        if ( Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0 )
        {
            // One repair attempt is made when either sprite dimension is not positive. If a
            // dimension is still not positive afterwards, the image is treated as unusable for
            // this call.
            Img.TryToRepairMissingTexture();
            if (Img.SpriteWidth <= 0 || Img.SpriteHeight <= 0)
                return null;
        }
        return this.spriteObjectList;
    }
    /// <summary>
    /// UseDrawMeshNow selects the list's single direct object; otherwise the list's
    /// GetNextSpriteObjectNone supplies one. The basic and extended variants below follow the same
    /// pattern.
    /// </summary>
    public SpriteObjectNone GetSpriteNoneForImage( IGameImage Img, bool UseDrawMeshNow )
    {
        SpriteObjectList spriteObjectList = this.GetSpriteListForImage(Img);
        if ( spriteObjectList == null )
            return null;
        if ( UseDrawMeshNow )
            return spriteObjectList.SpriteObjectNoneDirect;
        return spriteObjectList.GetNextSpriteObjectNone();
    }
    public SpriteObjectBasic GetSpriteBasicForImage( IGameImage Img, bool UseDrawMeshNow )
    {
        SpriteObjectList spriteObjectList = this.GetSpriteListForImage( Img );
        if ( spriteObjectList == null )
            return null;
        if ( UseDrawMeshNow )
            return spriteObjectList.SpriteObjectBasicDirect;
        return spriteObjectList.GetNextSpriteObjectBasic();
    }
    public SpriteObjectExtended GetSpriteExtendedForImage( IGameImage Img, bool UseDrawMeshNow )
    {
        SpriteObjectList spriteObjectList = this.GetSpriteListForImage( Img );
        if ( spriteObjectList == null )
            return null;
        if ( UseDrawMeshNow )
            return spriteObjectList.SpriteObjectExtendedDirect;
        return spriteObjectList.GetNextSpriteObjectExtended();
    }

    /// <summary>
    ///  Called once an official quit is finalized, early.  This saves user configuration.
    /// Note that recent testing suggests that this may get called multiple times (sigh, unity), so make sure this always remains a safe method to call multiple times
    /// </summary>    
    public void PreQuitHandling()
    {
        // Exceptions from the async file shutdown are swallowed so that saving settings and
        // shutting Steamworks down still run afterwards.
        try
        {
            ZenmevelAsyncFile.ShutdownAllPermanently();
        }
        catch ( Exception )
        {
            //unity can potentially crash/close in the next line otherwise
        }
        // GameSettings can be null, for example before settings exist, so saving is skipped rather
        // than throwing.
        if ( Instance.GameSettings != null )
            Instance.GameSettings.SaveToDisk();
        SteamworksController.Shutdown();
    }

    public void ForceClose()
    {
        // The editor and web-player platforms listed do nothing at all: no save, no Steamworks
        // shutdown, no quit. Every other platform saves settings and shuts Steamworks down, then
        // calls Application.Quit as the last step.
        switch ( Configuration.GetApplicationPlatform() )
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXWebPlayer:
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.WindowsEditor:
                break;
            default:                                
                if (Instance.GameSettings != null)
                    Instance.GameSettings.SaveToDisk();
                SteamworksController.Shutdown();
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// Runs once per frame. It refreshes the mouse location and resets HasGivenOrderThisFrame
    /// before anything can give an order. Input is processed only when the Steam overlay is hidden,
    /// the loading window will not draw, and no cross-chunk effects are queued. Otherwise all input
    /// state is wiped.
    /// </summary>
    public void CheckInput()
    {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        Game.HasGivenOrderThisFrame = false;

        if ( !SteamworksController.IsOverlayActive && !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame &&
                Game.Instance.QueuedCrossChunkEffects.Count <= 0 )
        {
            // With no settings or bindings, the contexts are left as they were last frame and no
            // keys are checked.
            if ( Instance.GameSettings != null && Instance.GameSettings.Bindings != null )
            {
                // Every context is cleared first, so a context set last frame cannot linger into
                // this one.
                for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ )
                    InputBindings.ActiveInputContexts[i] = false;
                InputBindings.ActiveInputContexts[(int)InputBindingContext.Standard] = true;
                InputBindings.ActiveInputContexts[(int)InputBindingContext.BlockingUIIsOpen] = ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null;
                // Example: mid-mission with a window taking keyboard input gives Standard,
                // BlockingUIIsOpen and MissionInProgress true, and the two derived mission
                // contexts false. At GameStart only Standard, plus BlockingUIIsOpen when such a
                // window exists, can be true.
                if ( Instance.RunStatus != RunStatus.GameStart )
                {                    
                    InputBindings.ActiveInputContexts[(int)InputBindingContext.MissionInProgress] = true;
                    InputBindings.ActiveInputContexts[(int)InputBindingContext.MissionInProgressWithNoBlockingUI] =
                        InputBindings.ActiveInputContexts[(int)InputBindingContext.MissionInProgress] &&
                         !InputBindings.ActiveInputContexts[(int)InputBindingContext.BlockingUIIsOpen];
                    // The async-activities context always equals the no-blocking-UI context; it is
                    // set from it directly.
                    InputBindings.ActiveInputContexts[(int)InputBindingContext.MissionInProgressWithAsyncActivities] =
                        InputBindings.ActiveInputContexts[(int)InputBindingContext.MissionInProgressWithNoBlockingUI];
                }
                // All contexts for this frame are set before the bindings check keys.
                Instance.GameSettings.Bindings.CheckKeys();
            }
        }
        else
            ClearAllInputDueToHavingRecentlyRegainedFocus();
    }

    /// <summary>
    /// Resets every context flag, the current and last-step bind arrays, pending direct-control
    /// presses, GUI alias activations, raw key-code flags, Unity's input axes, and the bindings'
    /// pending-fire and suppression lists. After this, no key counts as held or freshly pressed.
    /// CheckInput calls it on every frame that input is suppressed.
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus()
    {
        for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ )
            InputBindings.ActiveInputContexts[i] = false;

        for ( int i = 0; i < ActiveKeyBinds.Length; i++ )
        {
            ActiveKeyBinds[i] = InputSource.None;
            KeyBindsActiveLastStep[i] = InputSource.None;
        }
        for ( int i = 0; i < DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress.Length; i++ )
            DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[i] = InputSource.None;
        KeyBindsActivatedByGUIAliasLastFrame.Clear();
        for ( int i = 0; i < ActiveKeyboardKeyCodes.Length; i++ )
            ActiveKeyboardKeyCodes[i] = false;
        Input.ResetInputAxes();
        InputBindings.CheckKeys_keyboardBindingsToFire.Clear();
        InputBindings.CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();
    }

    /// <summary>
    /// Runs before the GUI draws. It reads the mouse position from the GUI event, forwards
    /// scrolling, closes an open dropdown when a press lands outside it, and pans the view while
    /// the pan binding is held.
    /// </summary>
    public void CheckMouseInputFromGUIBeforeDrawGUI()
    {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromGUI();

        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.ScrollWheel )
        {
            // The wheel delta is negated. A delta.y of 3 calls MouseWheel with -3, and a zero
            // delta makes no call.
            float wheelY = -ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y;
            if ( wheelY != 0 ) Instance.MouseWheel( wheelY );
        }
        // Events that are not mouse events stop here, so the dropdown and panning logic below runs
        // only for mouse events.
        if (!ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse ) return;
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown )
        {
            // A mouse-down outside the dropdown's window bounds closes the dropdown and the active
            // textbox. A press inside leaves them open.
            if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null &&
                 !ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains( ZenmevelMouseInput.Instance.ScreenPoint.ToVector2() ) )
            {
                ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
            }
        }

        if ( Instance.ActiveKeyBinds[(int)KeyBind.HoldToPanViaMouse] != InputSource.None )
        {
            // The -9999 sentinel means no earlier position since the press, so the first event
            // after the press only records where the mouse is.
            if ( lastMiddleDragPoint != ZenmevelMouseInput.Instance.ScreenPoint && lastMiddleDragPoint.X != -9999 )
            {
                //they're moving around, there was an old position, and it is not due to that value being reset when the button is released
                //so let's change the view accordingly                
                int xDiff = ZenmevelMouseInput.Instance.ScreenPoint.X - lastMiddleDragPoint.X;
                int yDiff = ZenmevelMouseInput.Instance.ScreenPoint.Y - lastMiddleDragPoint.Y;
                // Example: the mouse moves from (100,200) to (110,195), giving xDiff 10 and yDiff
                // -5. The new center is ViewportCenterX minus
                // GetWorldDistanceFromScreenDistance(10), and ViewportCenterY minus
                // GetWorldDistanceFromScreenDistance(-5), so the view moves against the mouse.
                if ( xDiff != 0 || yDiff != 0 )
                    this.SetViewportCenter( this.ViewportCenterX - this.GetWorldDistanceFromScreenDistance( xDiff ),
                                            this.ViewportCenterY - this.GetWorldDistanceFromScreenDistance( yDiff ) );
            }
            // Stored after each event, so the next difference is measured from this event and not
            // from the original press point.
            lastMiddleDragPoint = ZenmevelMouseInput.Instance.ScreenPoint;
        }
        else
            //setting this to a constant indicates "just clicked" when it is set, or "not pressed" when not pressed
            //it should always immediately get reset to the real value the following frame though... any long-term use could lead to it being stuck though
            lastMiddleDragPoint = ZenmevelPoint.Create( -9999, -9999 );
    }

    /// <summary>
    /// Runs after the GUI draws, and raw GUI zones get the mouse input first.
    /// </summary>
    public void CheckMouseInputFromGUIAfterDrawGUI()
    {
        bool usedUpInputForGUIZoneOverlaps = ZenmevelRawGUIManager.Instance.LetZonesProcessMouseInput( ZenmevelMouseInput.Instance );        
        // When a zone used the input, all four unhandled-press flags are cleared. Code that checks
        // them, such as the click handlers below, then treats the press as already handled.
        if ( usedUpInputForGUIZoneOverlaps )
        {
            //they used it up in a raw gui zone, so it is overriding the GUI's control
            ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownOngoingEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownOngoingEvent = false;
        }

        // Next-mouse-up listeners only see a mouse-up with a recognized click type that no raw
        // zone consumed.
        if ( ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
             ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseUp &&
             ZenmevelMouseInput.Instance.ForGUI_GetClickType() != ClickType.Unrecognized &&
             !usedUpInputForGUIZoneOverlaps )
        {
            if ( ZenmevelRawGUIManager.Instance.LetNextMouseUpListenersProcessMouseUp( ZenmevelMouseInput.Instance ) )
                return;
        }
    }

    /// <summary>
    /// Copies each current binding into KeyBindsActiveLastStep before clearing it. After this call,
    /// the last-step array holds exactly what was active during the step that just ended. The loop
    /// runs to KeyBind.Length, so both arrays must have at least that many entries.
    /// </summary>
    public void ClearKeyDownsForBeginningOfNewStep()
    {
        for ( int i = 0; i < (int)KeyBind.Length; i++ )
        {
            KeyBindsActiveLastStep[i] = ActiveKeyBinds[i];
            ActiveKeyBinds[i] = InputSource.None;
        }
        for ( int i = 0; i < ActiveKeyboardKeyCodes.Length; i++ )
            ActiveKeyboardKeyCodes[i] = false;
    }
    public void OnAnyKeyDown()
    {
    }

    /// <summary>
    /// True when the menu is showing, or when the loading, input-binding editor or chat popup will
    /// draw next GUI frame.
    /// </summary>
    public bool ShouldDisableInput
    {
        get
        {
            return Instance.IsMenuShowing || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame || EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                ChatPopup.Instance.ShouldBeDrawnNextGUIFrame;
        }
    }

    /// <summary>
    /// Acts only while the game is Running, and checks cases in priority order. An open
    /// quick-confirm popup is cancelled by the left click. Any open window, or a pointer inside a
    /// GUI window, ignores the click without consuming it. Otherwise the click may order a wait,
    /// select a friendly entity, or perform a click action. If none applies, it clears the
    /// selection.
    /// </summary>
    public void OnLeftMouseDownFirst()
    {
        if ( Instance.RunStatus != RunStatus.Running )
            return;
        if ( QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
        {
            QuickConfirmPopup.Instance.HandleCancelClick();
            // The second argument of this consume call is true; the game-world branches below pass
            // false.
            if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent )
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, true );
            return;
        }
        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) || ZenmevelMouseInput.Instance.InsideGUIWindow )
            return;
        // FourDirection.Length means no movement direction. A click on the player's own exo with
        // mouse movement allowed queues a wait. The wait is issued for whatever entity
        // LocalSelectedEntityID names.
        if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent && Instance.GetEffectiveAllowMouseMovement() &&
             Instance.MouseMovementCurrentDirection == FourDirection.Length && World.Instance.GetLocalExoEntity() != null &&
             WorldMapTile.EntityBeingHoveredOver == World.Instance.GetLocalExoEntity() )
        {
            Game.Helper_DoActualLocalWaitLogic();
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, false );
            return;
        }
        // These branches all require the press to be unhandled. If a raw zone already cleared that
        // flag, every branch fails and the click falls through to deselection.
        if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent && WorldMapTile.EntityBeingHoveredOver != null &&
             WorldMapTile.EntityBeingHoveredOver.GetEffectiveIsFriendlyToPlayerTeam( false ))
        {
            World.Instance.LocalSelectedEntityID = WorldMapTile.EntityBeingHoveredOver.PrimaryKeyID;
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, false );
            return;
        }
        if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent && CheckForClickAction( true ) )
        {
            ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, false );
            return;
        }

        // Nothing claimed the click, so the selection is cleared with -1, the same no-selection
        // value ClearAllSelectionFields uses.
        World.Instance.LocalSelectedEntityID = -1;
        ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, false );
    }

    /// <summary>
    /// While the button stays held during a running mission, each call issues a fresh movement
    /// order toward the current mouse direction. Nothing here limits how often that happens.
    /// </summary>
    public void OnLeftMouseDownOngoing()
    {
        if ( Instance.RunStatus != RunStatus.Running )
            return;
        if ( !World.Instance.GetIsInMission() )
            return;
        if ( Instance.GetEffectiveAllowMouseMovement() && Instance.MouseMovementCurrentDirection != FourDirection.Length )
            Game.Helper_GiveMovementOrder( Instance.MouseMovementCurrentDirection );
    }
    /// <summary>
    /// All three gates must pass: the user setting, no GUI blocking game interaction, and being in
    /// a mission. GameSettings is read without a null check, so settings must already be loaded.
    /// </summary>
    public bool GetEffectiveAllowMouseMovement()
    {
        if ( !Instance.GameSettings.AllowMouseMovement )
            return false;
        if ( ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() )
            return false;
        if ( !World.Instance.GetIsInMission() )
            return false;
        return true;
    }
    /// <summary>
    /// -1 is the no-selection value that InnerCheckForClickAction tests before handling right-click
    /// attacks.
    /// </summary>
    public void ClearAllSelectionFields()
    {
        World.Instance.LocalSelectedEntityID = -1;
    }
    /// <summary>
    /// Player actions are checked before the popup, so a player whose actions are disallowed cannot
    /// confirm a quick-confirm popup by right-clicking. Outside the popup branch the press is never
    /// consumed. A claimed click action keeps the current selection; anything else clears it.
    /// </summary>
    public void OnRightMouseDownFirst()
    {
        if ( Instance.RunStatus != RunStatus.Running )
            return;
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return;
        if ( QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
        {
            QuickConfirmPopup.Instance.HandleConfirmClick();
            if ( ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent )
                ZenmevelMouseInput.Instance.ConsumeMouseDownEvent( false, true );
            return;
        }
        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow( false, true, true ) ||
             ZenmevelMouseInput.Instance.InsideGUIWindow )
            return;
        bool didSuccessfullyClickWithoutDeselectingOtherThings = false;
        if ( CheckForClickAction( false ) )
        {
            didSuccessfullyClickWithoutDeselectingOtherThings = true;
        }
        if ( !didSuccessfullyClickWithoutDeselectingOtherThings )
            Instance.ClearAllSelectionFields();
    }

    /// <summary>
    /// Runs the click logic for real. GetAbilityTypeThatWouldResultFromClicking below runs the same
    /// logic as a dry run, so a preview and an actual click follow the same rules.
    /// </summary>
    public bool CheckForClickAction( bool IsLeft )
    {
        AbilityType abilityTypeThatWouldResult;
        return InnerCheckForClickAction( IsLeft, false, out abilityTypeThatWouldResult );
    }

    /// <summary>
    /// Dry run: nothing is queued, toggled or shown. Only the ability type the click would produce
    /// is returned, or None.
    /// </summary>
    public AbilityType GetAbilityTypeThatWouldResultFromClicking(bool IsLeft)
    {
        AbilityType abilityTypeThatWouldResult;
        InnerCheckForClickAction(IsLeft, true, out abilityTypeThatWouldResult);
        return abilityTypeThatWouldResult;
    }

    /// <summary>
    /// Returns whether the click was claimed, not whether an order was queued. For example,
    /// right-clicking an enemy with a disabled weapon returns true after only showing a message.
    /// The out value is None unless a mission start or an attack would result. When
    /// DoNotActuallyExecuteAction is true, every side effect is skipped.
    /// </summary>
    public bool InnerCheckForClickAction( bool IsLeft, bool DoNotActuallyExecuteAction, 
        out AbilityType AbilityTypeThatWouldResult )
    {
        AbilityTypeThatWouldResult = AbilityType.None;

        if ( ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame() )
            return false;
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return false;
        
        AbilityTypeThatWouldResult = AbilityType.None;
        
        bool clickActionSuccessfullyDone = false;

        // A hovered city map node takes precedence over entity targeting. It only reacts while the
        // campaign has not ended, the node is NotAttempted, and no mission result window will
        // draw.
        if (WorldMapTile.CityMapNodeBeingHoveredOver != null)
        {
            //they're over a city map node, so this is about selecting it to move there, or tagging it
            if ( World.Instance.DetectedCampaignEnd == GameEndType.None &&
                    WorldMapTile.CityMapNodeBeingHoveredOver.State == CityMapNodeState.NotAttempted &&
                    !MissionResultWindow.Instance.ShouldBeDrawnNextGUIFrame )
            {
                clickActionSuccessfullyDone = true;
                // Right-click toggles the node's tag. A left-click beyond the deployment range
                // claims the click but does nothing. Example: fog distance 4 against range 3
                // returns true with ability None.
                if ( !IsLeft )
                {
                    if ( !DoNotActuallyExecuteAction )
                        WorldMapTile.CityMapNodeBeingHoveredOver.IsTagged = !WorldMapTile.CityMapNodeBeingHoveredOver.IsTagged;
                }
                else if ( WorldMapTile.CityMapNodeBeingHoveredOver.GetFogOfWarDistance() > World.Instance.CommanderData.GetEffectiveCityMapDeploymentRange() )
                {
                    //it is beyond the deployment range, so clicking doesn't do anything, it's too far away
                }
                else
                {
                    AbilityTypeThatWouldResult = AbilityType.StartMissionAtCityMapNode;
                    if ( !DoNotActuallyExecuteAction )
                    {
                        // The temporary buffer collects power-mismatch details for the popup body.
                        // The finally block releases it even if showing the popup throws.
                        ZenmevelCharacterBuffer powerMismatchBuffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
                        try
                        {
                            // The mission is queued only when every exo's power is balanced;
                            // otherwise the popup explains why and nothing is queued.
                            if ( !World.Instance.GetAreAllExosPowerBalanced( powerMismatchBuffer ) )
                            {
                                Popup.Instance.Show( Language.Current.GetValue( "CannotStartMission_PowerImbalance_Header" ),
                                    Language.Current.GetValue( "CannotStartMission_PowerImbalance_Body" ) +
                                    "\n" + powerMismatchBuffer.ToString(),
                                    false,
                                    OptOutType.None );
                            }
                            else
                            {
                                QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.StartMissionAtCityMapNode );
                                // The node ID is sent as the Magnitude of the ability use.
                                Use.Magnitude = WorldMapTile.CityMapNodeBeingHoveredOver.PrimaryKeyID;
                                Game.Instance.QueueAbilityUse( Use );
                            }
                        }
                        finally
                        {
                            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
                        }
                    }
                }
            }
        }        
        else if ( !IsLeft && World.Instance.LocalSelectedEntityID != -1 )
        {
            GameEntity localEntity = World.Instance.FindGameEntityByID( World.Instance.LocalSelectedEntityID, false );
            if ( localEntity != null )
            {
                AIMutableGameEntityData localEntityData = localEntity.GetMutable( false );
                // The weapon used is the system from the entity's last ring-menu choice. Its ammo
                // and disabled state decide whether a shot is possible.
                EntitySystem lastSelectedSystem = localEntity.LastRingMenuItemType.GetSystemFrom( localEntity, false );
                AIMutableSystemData lastSelectedSystemData = lastSelectedSystem.GetMutable( false );

                // Out-of-ammo feedback comes before any target check, so it plays even when the
                // pointer is over neither an entity nor a tile.
                if ( lastSelectedSystemData.CalculateCurrentAmmo() <= 0 )
                {
                    //no ammo, do nothing
                    if ( !DoNotActuallyExecuteAction )
                    {
                        Instance.PlaySound( "OutOfAmmo", SoundType.GeneralSound );
                        localEntity.AddFloatingText( Language.Current.GetValue( "OutOfAmmo" ), ColorMath.White );
                    }
                }

                // A hovered entity standing on a tile wins over a bare tile, and its tile becomes
                // the target. This branch re-checks ammo and passes false as the fifth shot-check
                // argument. The tile branch passes the ground-fire key state there instead.
                if ( WorldMapTile.EntityBeingHoveredOver != null &&
                     WorldMapTile.EntityBeingHoveredOver.GetMutable( false ).CurrentMapTile != null )
                {
                    clickActionSuccessfullyDone = true;
                    if ( lastSelectedSystemData.IsDisabled != 0 )
                    {
                        if ( !DoNotActuallyExecuteAction )
                            ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue( "CannotUseDisabledWeapon" ), lastSelectedSystem.TypeData.Name ), ColorMath.LightRed );
                    }
                    else if ( lastSelectedSystemData.CalculateCurrentAmmo() > 0 &&
                              World.Instance.GetCanEntityShootAtTileNow( localEntity, lastSelectedSystem, WorldMapTile.EntityBeingHoveredOver.GetMutable( false ).CurrentMapTile, false, false, false, false ) )
                    {
                        // Holding HoldToSeeAttackRangesAndGroundFire chooses a ground shot over a
                        // direct shot. Helper_DoClickAttackOrderLogic uses the same rule when it
                        // actually orders.
                        if ( Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] !=
                             InputSource.None )
                            AbilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_GroundShot;
                        else
                            AbilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_DirectShot;

                        WorldMapTile targetTile =
                            WorldMapTile.EntityBeingHoveredOver.GetMutable( false ).CurrentMapTile;
                        // The helper re-checks the shot using the held-key state and may ask for
                        // confirmation before anything is queued.
                        if ( !DoNotActuallyExecuteAction)
                            Game.Helper_DoClickAttackOrderLogic( lastSelectedSystem, localEntity, targetTile);
                    }
                }
                else if ( WorldMapTile.TileBeingHoveredOver != null )
                {
                    clickActionSuccessfullyDone = true;
                    if ( lastSelectedSystemData.IsDisabled != 0 )
                    {
                        if ( !DoNotActuallyExecuteAction )
                            ZenmevelGUIManager.Instance.AddLocalMessage(string.Format(Language.Current.GetValue("CannotUseDisabledWeapon"), lastSelectedSystem.TypeData.Name), ColorMath.LightRed);
                    }
                    else if ( World.Instance.GetCanEntityShootAtTileNow( localEntity, lastSelectedSystem, WorldMapTile.TileBeingHoveredOver, false, 
                        Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] != InputSource.None, false, false ) )
                    {
                        if ( Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] !=
                             InputSource.None )
                            AbilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_GroundShot;
                        else
                            AbilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_DirectShot;

                        WorldMapTile targetTile =
                            WorldMapTile.TileBeingHoveredOver;
                        if ( !DoNotActuallyExecuteAction )
                            Game.Helper_DoClickAttackOrderLogic( lastSelectedSystem, localEntity, targetTile );
                    }
                }            
            }
        }

        return clickActionSuccessfullyDone;
    }

    /// <summary>
    /// True means normal movement must stop: a hack is pending or prompted, replays are still
    /// playing, or hacking is blocked as too costly. False means this tile is no hack target and
    /// the move logic should continue. This includes the case where player actions are disallowed.
    /// </summary>
    private static bool Helper_CheckForHackAction( GameEntity Entity, WorldMapTile Tile )
    {
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return false;
        if ( Instance.GetAreThereAnyPendingAbilityUsesForEntity( Instance.LocalPlayerAccount, AbilityType.DirectHackOrderFromPlayer ) )
            return true;
        if ( World.Instance.OfficialActionReplaysToPlay.Count > 0 )
            return true;

        // wasBlockedLastCheck is reset on every call that reaches this point. The too-expensive
        // message therefore shows on the first blocked attempt and is skipped for immediate
        // repeats. Example: three blocked presses in a row show one message, but a call in between
        // that gets this far allows it to show again.
        bool wasBlockedLastSameCheck = wasBlockedLastCheck;
        wasBlockedLastCheck = false;

        AIMutableMapTileData Data = Tile.GetMutable( false );
        if ( !Tile.GetIsDoor( false ) && !Data.TypeData.IsHackableComputer )
            return false;
        // Doors this entity can open are walked through, not hacked, so movement continues.
        if ( Tile.GetIsDoorThatCanBeOpenedBy( Entity, false ) )
            return false; //you don't hack open doors, you can just walk through it

        AIMutableGameEntityData EntityData = Entity.GetMutable( false );
        WorldMapTile OriginTile = EntityData.CurrentMapTile;
        if ( OriginTile == null ) return false;
        // Only adjacent tiles can be hacked: a Manhattan distance of 2 or more returns false, so a
        // tile two steps away is treated as an ordinary move target.
        if ( OriginTile.GetManhattanTo( Tile ) > 1 )
            return false;

        int hackingAvailable = EntityData.GetEffectiveHackingRemainingCapacity();
        int howMuchHackingRequired = Tile.GetHackingCost( false );
        // Example: 3 hacking available against a cost of 5 shows the message with those numbers
        // and returns true, blocking the move.
        if ( howMuchHackingRequired > hackingAvailable )
        {
            if ( !wasBlockedLastSameCheck )
                ZenmevelGUIManager.Instance.AddLocalMessage( string.Format( Language.Current.GetValue(
                    Data.TypeData.LocaKeyForHackRequiredButTooExpensive ), hackingAvailable, howMuchHackingRequired ), ColorMath.White );
            wasBlockedLastCheck = true;
            return true;    //we can't do anything at all!!!!
        }

        // Copies the entity ID and the tile for the delegate. When the popup is confirmed, the
        // entity is looked up again by that ID.
        int entityIDForDelegate = Entity.PrimaryKeyID;
        WorldMapTile tileForDelegate = Tile;
        ZenmevelButtonClickDelegate handlerForClick = delegate (bool WasRightClick)
        {
            Game.HasGivenOrderThisFrame = true;
            // A multiplayer client asks the host, as with a move.
            if ( Instance.ProcessMode == ProcessMode.MultiplayerClient )
            {
                QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.DirectHackOrderFromPlayer );
                Use.IntMagnitude = entityIDForDelegate;
                Use.TargetPoint.X = tileForDelegate.MapTilePrimaryKeyID;
                Game.Instance.QueueAbilityUse( Use );
                return;
            }
            // The replay gets a seed from PermanentRandom. It is queued only if it is still valid
            // when the confirmation is clicked.
            ActionReplay replay = ActionReplay.Create_Hack( World.Instance.FindGameEntityByID( entityIDForDelegate ), tileForDelegate, Configuration.PermanentRandom.Next() );
            if ( replay.IsValidToExecute( false ) )
            {
                replay.IsFromDirectOrder = true;
                Game.Instance.LocalPlayerAccount.QueuedActionReplaysForAccount_ServerOnly_Add( replay );
            }
        };

        //alright, you can go ahead with hacking, but first prompt!
        string potiontype = Language.Current.GetValue( "PotionTerminalDescriptionSuffix_Unknown" );
        // The potion text stays the unknown text unless the index is known and its consequence is
        // not None.
        if ( World.Instance.GetIsPotionIndexKnown( Data.TypeData.OnHackingCausesPotionConsequenceIndex ) )
        {
            PotionConsequenceType type = World.Instance.GetPotionConsequenceForIndex( Data.TypeData.OnHackingCausesPotionConsequenceIndex );
            if ( type != PotionConsequenceType.None )
                potiontype = Language.Current.GetValue( "TriggeredPotionEffect_" + type );
        }
        // The format arguments are available hacking, required hacking and potion text, in that
        // order. No cancel handler is passed.
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "Hack_ConfirmHeader" ),
            string.Format( Language.Current.GetValue( Data.TypeData.LocaKeyForHackConfirmation ),
            hackingAvailable, howMuchHackingRequired, potiontype ), handlerForClick, null );

        // The hack itself happens only if the popup is confirmed; returning true just keeps the
        // move from happening.
        return true;
    }

    /// <summary>
    /// Sets HasGivenOrderThisFrame even when it returns early. It then finds the exo's tile and the
    /// neighbor in the given direction, turns to face it, and checks for a hack. It then requires
    /// the tile to be enterable and reachable in one turn, warns about mines, and finally orders
    /// the move.
    /// </summary>
    private static void Helper_GiveMovementOrder( FourDirection Direction )
    {
        Game.HasGivenOrderThisFrame = true;

        GameEntity localEntity = World.Instance.GetLocalExoEntity();
        if ( localEntity == null )
            return;
        WorldMapTile localEntityLocation = localEntity.GetMutable( false ).CurrentMapTile;
        if ( localEntityLocation == null )
            return;

        WorldMapTile targetTile = localEntityLocation.GetNeighborByDirection( Direction );
        if ( targetTile == null ) return;

        //we want to always face this way, even if a move is not taken - it's a subtle UI tweak, but an important one
        localEntity.RotateToFaceTile( targetTile, false );

        if ( Helper_CheckForHackAction( localEntity, targetTile ) )
            return; //it's a hack, not a move, the hack pops up a confirm, so they'll never go to the move logic        

        //not even going to confirm about this, we can't do it, period, so we don't need confirmations (that act as a walk-around), for other direction issues
        //e.g. head-on collisions etc
        if ( !targetTile.GetCanBeEnteredBy( localEntity, false, true, true ) )
            return;
        if ( !targetTile.GetCanEntityMoveHereInOneTurn( localEntity, false ) )
            return;

        string headerOnMove = "";
        string bodyOnMove = "";
        AIMutableMapTileData mineData = targetTile.GetMutable(false);
        // Only tiles that do damage and then disappear count as mines here. GetTileLevel takes no
        // arguments, so every mine is compared against the same level.
        if ( mineData.TypeData.DamagesEntityByAmountWhenAnyUnitStandsOnIt > 0 &&
                mineData.TypeData.ShouldDisappearAfterDoingDamage )
        {
            AIMutableGameEntityData Data = localEntity.GetMutable(false);

            int tileLevel = WorldMapTile.GetTileLevel();
            int entityLevel = Data.GetUnitScopeStatInt(ModuleEffectType.IncreaseTrapAvoidanceLevel);
            // Example: avoidance level 1 against tile level 2 asks for confirmation with those two
            // numbers. Level 2 or higher moves without asking.
            if ( entityLevel < tileLevel )
            {
                headerOnMove = Language.Current.GetValue("WouldGetHitByMine_ConfirmHeader");
                bodyOnMove = string.Format(Language.Current.GetValue("WouldGetHitByMine_ConfirmBody"), entityLevel, tileLevel);
            }
        }
        // An empty header means no warning. Otherwise the move waits for the popup's confirm, and
        // cancelling does nothing.
        if ( headerOnMove.Length > 0 )
        {
            ZenmevelButtonClickDelegate handlerForClick = delegate (bool WasRightClick)
            {
                Game.Helper_DoPostConfirmMoveOrderLogic( localEntity, targetTile );
            };
            ConfirmPopup.Instance.Show( headerOnMove, bodyOnMove, handlerForClick, null );
            return;
        }

        Helper_DoPostConfirmMoveOrderLogic( localEntity, targetTile );

    }

    /// <summary>
    /// Outside a multiplayer client, a validated move replay is queued on the local account, and an
    /// invalid one is dropped silently. A client instead queues a movement request with the entity
    /// ID in IntMagnitude and the tile ID in TargetPoint.X.
    /// </summary>
    private static void Helper_DoPostConfirmMoveOrderLogic( GameEntity localEntity, WorldMapTile targetTile )
    {
        if ( Instance.ProcessMode != ProcessMode.MultiplayerClient )
        {
            ActionReplay replay = ActionReplay.Create_MoveSingle( localEntity, targetTile, Configuration.PermanentRandom.Next() );
            if ( !replay.IsValidToExecute( false ) )
                return;
            replay.IsFromDirectOrder = true;
            Instance.LocalPlayerAccount.QueuedActionReplaysForAccount_ServerOnly_Add( replay );
        }
        else
        {
            QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.KeySingleTileMovementOrderFromPlayer );
            Use.IntMagnitude = localEntity.PrimaryKeyID;
            Use.TargetPoint.X = targetTile.MapTilePrimaryKeyID;
            Game.Instance.QueueAbilityUse( Use );
        }
    }
    /// <summary>
    /// Re-checks permission and shot legality at the moment of ordering. The ground-shot flag and
    /// the alternate-fire flag come from keys held right now. Confirmation is requested only if the
    /// area of effect includes the local exo's own tile.
    /// </summary>
    private static void Helper_DoClickAttackOrderLogic( EntitySystem WithSystem, GameEntity ByEntity, WorldMapTile AgainstTile )
    {
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return;
        if ( World.Instance.GetCanEntityShootAtTileNow( ByEntity, WithSystem, AgainstTile, false, 
            Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] != InputSource.None, false, false ) )
        {
            AbilityType abilityTypeThatWouldResult;
            bool useGroundShot = Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] != InputSource.None;
            if ( useGroundShot )
                abilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_GroundShot;
            else
                abilityTypeThatWouldResult = AbilityType.DirectAttackOrderFromPlayer_DirectShot;
            bool usingAlternateFireMode = Instance.ActiveKeyBinds[(int)KeyBind.AltFireModifier_HoldForAlternateFire] != InputSource.None;
            bool hitsLocalEntity = false;
            GameEntity localEntity = World.Instance.GetLocalExoEntity();
            if ( localEntity != null )
            {
                AIMutableGameEntityData localData = localEntity.GetMutable( false );
                if ( localData.CurrentMapTile != null )
                {
                    // The area-of-effect result is indexed by map tile primary key ID, and any
                    // value above 0 counts as a hit. It must cover the exo's tile ID.
                    if ( WithSystem.GetTilesAffectedByAOE( false, AgainstTile, usingAlternateFireMode )
                                        [localData.CurrentMapTile.MapTilePrimaryKeyID] > 0 )
                        hitsLocalEntity = true;
                }
            }
            if ( hitsLocalEntity )
            {
                ZenmevelButtonClickDelegate handlerForClick = delegate (bool WasRightClick)
                {
                    Game.Helper_DoPostConfirmAttackOrderLogic( WithSystem, ByEntity, AgainstTile, abilityTypeThatWouldResult, usingAlternateFireMode );
                };
                ConfirmPopup.Instance.Show( Language.Current.GetValue( "WouldHitSelf_ConfirmHeader" ),
                    Language.Current.GetValue( "WouldHitSelf_ConfirmBody" ), handlerForClick, null );
            }
            else
                Game.Helper_DoPostConfirmAttackOrderLogic( WithSystem, ByEntity, AgainstTile, abilityTypeThatWouldResult, usingAlternateFireMode );
        }
    }

    /// <summary>
    /// Encodes the attack request: shooter ID in IntMagnitude, system ID in OriginPoint.X, tile ID
    /// in TargetPoint.X, and alternate fire in RelatedBool.
    /// </summary>
    private static void Helper_DoPostConfirmAttackOrderLogic( EntitySystem WithSystem, GameEntity ByEntity, WorldMapTile AgainstTile, AbilityType abilityTypeThatWouldResult, bool usingAlternateFireMode )
    {
        QueuedAbilityUse Use = QueuedAbilityUse.Create( abilityTypeThatWouldResult);
        Use.IntMagnitude = ByEntity.PrimaryKeyID;
        Use.OriginPoint.X = WithSystem.PrimaryKeyID;
        Use.TargetPoint.X = AgainstTile.MapTilePrimaryKeyID;
        Use.RelatedBool = usingAlternateFireMode;
        Game.Instance.QueueAbilityUse( Use );        
    }

    /// <summary>
    /// Queues a wait for the selected entity. It does nothing if no entity is selected or player
    /// actions are disallowed. The whistle helper below follows the same steps.
    /// </summary>
    public static void Helper_DoActualLocalWaitLogic()
    {
        GameEntity localEntity = World.Instance.FindGameEntityByID( World.Instance.LocalSelectedEntityID, false );
        if ( localEntity == null )
            return;
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return;

        QueuedAbilityUse Use = QueuedAbilityUse.Create(AbilityType.WaitOrderFromPlayer);
        Use.IntMagnitude = localEntity.PrimaryKeyID;
        Game.Instance.QueueAbilityUse( Use );
    }

    public static void Helper_DoActualLocalWhistleLogic()
    {
        GameEntity localEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
        if ( localEntity == null )
            return;
        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return;

        QueuedAbilityUse Use = QueuedAbilityUse.Create( AbilityType.Whistle );
        Use.IntMagnitude = localEntity.PrimaryKeyID;
        Game.Instance.QueueAbilityUse( Use );
    }

    /// <summary>
    /// For abilities aimed at the tile in front, the facing of the entity's last official action
    /// picks the tile. Only facings within 30 degrees of a cardinal count. Anything else, a missing
    /// tile, or closed terrain when open terrain is required shows a message and queues nothing.
    /// DoHacking goes to the hack check instead. A targetTile of -1 leaves TargetPoint.X unset.
    /// </summary>
    public static void Helper_DoActualLocalSecondBarAbilityLogic( AbilityType Ability )
    {
        int targetTile = -1;

        if ( Instance.LocalPlayerAccount.ShouldDisallowPlayerActions )
            return;
        GameEntity localEntity = World.Instance.FindGameEntityByID(World.Instance.LocalSelectedEntityID, false);
        if ( localEntity == null )
            return;

        AIMutableGameEntityData localEntityData = localEntity.GetMutable( false );
        // The lookup table is indexed by the ability's enum value.
        AbilityTypeData typeData = AbilityTypeData.Lookup[(int)Ability];

        if ( typeData.TargetsTileDirectlyInFrontOfUser )
        {
            FourDirection forwardDirection = GetFourDirectionOfLastOfficialAction( localEntity, false );
            WorldMapTile forwardTile = null;
            if ( forwardDirection != FourDirection.Length && localEntityData.CurrentMapTile != null )
                forwardTile = localEntityData.CurrentMapTile.GetNeighborByDirection( forwardDirection );

            if ( forwardTile == null ||
                    (!forwardTile.MutableOfficial.TypeData.IsOpenTerrain && typeData.RequiresOpenTerrainIfTargetingDirectlyInFront) )
            {
                ZenmevelGUIManager.Instance.AddLocalMessage(
                    string.Format( Language.Current.GetValue( "UnableToUseTargetOnTileInFrontOfExoAbility" ) , typeData.Name ), ColorMath.LightRed);
                return;
            }

            if ( Ability == AbilityType.DoHacking )
            {
                Helper_CheckForHackAction( localEntity, forwardTile );
                return;
            }

            targetTile = forwardTile.MapTilePrimaryKeyID;
        }

        QueuedAbilityUse Use = QueuedAbilityUse.Create(Ability);
        Use.IntMagnitude = localEntity.PrimaryKeyID;
        if ( targetTile != -1 )
            Use.TargetPoint.X = targetTile;
        Game.Instance.QueueAbilityUse( Use );
    }

    /// <summary>
    /// Maps facing degrees to a direction: within 30 degrees of 0, 90, 180 or 270 gives that
    /// direction. Other angles give Length, or the nearest cardinal when AlwaysReturnACardinal is
    /// set. Examples: 100 gives East, 40 gives Length or North, and 50 gives Length or East.
    /// Negative values take the below-45 branch; values above 360 give Length.
    /// </summary>
    private static FourDirection GetFourDirectionOfLastOfficialAction( GameEntity Entity, bool AlwaysReturnACardinal )
    {
        FourDirection direction = FourDirection.Length;
        if ( Entity.FacingDegreesOfLastOfficialAction >= 0 && Entity.FacingDegreesOfLastOfficialAction <= 30 )
            direction = FourDirection.North;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 45 )
            direction = AlwaysReturnACardinal ? FourDirection.North : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 60 )
            direction = AlwaysReturnACardinal ? FourDirection.East : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction <= 120 )
            direction = FourDirection.East;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 135 )
            direction = AlwaysReturnACardinal ? FourDirection.East : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 150 )
            direction = AlwaysReturnACardinal ? FourDirection.South : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction <= 210 )
            direction = FourDirection.South;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 225 )
            direction = AlwaysReturnACardinal ? FourDirection.South : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 240 )
            direction = AlwaysReturnACardinal ? FourDirection.West : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction <= 300 )
            direction = FourDirection.West;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 315 )
            direction = AlwaysReturnACardinal ? FourDirection.West : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction < 330 )
            direction = AlwaysReturnACardinal ? FourDirection.North : FourDirection.Length;
        else if ( Entity.FacingDegreesOfLastOfficialAction >= 330 && Entity.FacingDegreesOfLastOfficialAction <= 360 )
            direction = FourDirection.North;
        return direction;
    }
}
