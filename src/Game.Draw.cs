/*
 * Draws each frame of the game and keeps the orthographic camera matched to the screen's pixel
 * size. It also tracks queued cross-chunk transition effects. DrawGame first holds off while
 * assets load and the front transition is not fading out. It then either hands the frame to an
 * active cutscene, or draws a backdrop (launcher art on the start screen, inventory art behind
 * blocking windows, otherwise the world map), followed by non-simulation texts, effects and
 * debris. Zoom and no-zoom transforms are switched around each group, and IsRendering blocks
 * reentry, with a finally block clearing it.
 */
using UnityEngine;
using System;
using System.IO;
public partial class Game
{
    /// <summary>
    /// Makes one world unit equal one screen pixel, recomputing only when ActualWidth or
    /// ActualHeight changed since the last call.
    /// </summary>
    public void SetOrthographicPerfect()
    {
        if (Instance == null || Instance.MainCameraCamera == null)
        {
            return;
        }
        if ( LastWidth != ActualWidth
             || LastHeight != ActualHeight )
        {
            // The new size is stored first, so later calls at the same size skip all of this.
            LastWidth = ActualWidth;
            LastHeight = ActualHeight;
            // With a pixel height of 1080, orthographicSize becomes 540, so the view spans 1080
            // units top to bottom.
            Instance.MainCameraCamera.orthographicSize = Instance.MainCameraCamera.pixelHeight / 2f;
            // Centers the camera on the pixel rectangle, at (960, 540, -1) for 1920x1080, so world
            // (0,0) lands on the screen's lower-left corner.
            var pos = new Vector3( Instance.MainCameraCamera.pixelWidth / 2f, Instance.MainCameraCamera.pixelHeight / 2f, -1 );
            Instance.MainCameraCamera.transform.position = pos;
            // Music and sound objects are moved to the same point as the camera.
            if ( Instance.musicObj != null )
                Instance.musicObj.transform.position = pos;
            foreach ( var soundObj in Instance.soundObjs )
            {
                if ( soundObj != null )
                    soundObj.transform.position = pos;
            }
            foreach ( var audioObject in audioObjects )
            {
                audioObject.transform.position = pos;
            }


            // Runs only after the camera has been moved.
            Vector.SetCamera( true );
        }
    }
    /// <summary>
    /// Effects are appended, and IsCrossChunkEffectExit reads index 0, so the oldest queued effect
    /// counts as the current one.
    /// </summary>
    public void AddQueuedCrossChunkEffect(CrossChunkEffect Effect)
    {
        this.QueuedCrossChunkEffects.Add(Effect);
    }

    public bool IsCrossChunkEffectExit
    {
        get
        {
            // An empty queue counts as not exiting.
            if (QueuedCrossChunkEffects.Count == 0)
                return false;

            return QueuedCrossChunkEffects[0].IsFadingOut;
        }
    }

    public ZenmevelRectangle GetViewportRectangle()
    {
        ZenmevelRectangle Result = ZenmevelRectangle.Create(ViewportX, ViewportY, ViewportWidth, ViewportHeight);
        return Result;
    }

    public static bool ShouldDrawCityMap
    {
        get
        {
            return !World.Instance.GetIsInMission();
        }
    }
    public void DrawGame()
    {
        // While the wait flag is set, frames are skipped unless the front transition is fading
        // out.
        if (
            WaitUntilAllAssetsAreLoadedBeforeTryingToDraw == true &&
            IsCrossChunkEffectExit == false)
        {
            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();

            // The counter is not reset while items remain, so drawing resumes on the 31st call
            // that finds RemainingItems at zero: the count reaches 31, passes 30, and the flag
            // clears.
            if (Instance.RemainingItems == 0)
            {
                WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount + 1;
                if (WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount > 30)
                {
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = false;
                    WaitUntilAllAssetsAreLoadedBeforeTryingToDrawSuccessCount = 0;
                }
            }
            return;
        }

        // If the renderer counted 3 calls last cycle, this value steps 1, 2, 3 and then wraps to
        // 1.
        UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle++;
        if (UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle > UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle )
            UnityRenderer.Debug_NumberOfDrawImageCallsToHonorThisCycle = 1;
        UnityRenderer.Debug_NumberOfDrawImageCallsLastCycle = 0;
        UnityRenderer.Debug_NumberOfDrawImageCallsHonoredThisCycle = 0;

        // Returning here, before IsRendering is set, leaves the outer call's guard in place.
        if (IsRendering)
            return;
        IsRendering = true;
        ApplyNoZoomTransform();
        try
        {
            // A cutscene replaces the whole frame. Its early return still passes through finally.
            if ( Cutscene.CurrentScene != null )
            {
                Cutscene.DrawCutscene( renderer );
                DrawLetterboxing( true );
                return;
            }

            RecalculateViewport();

            bool drawLauncherImage = false;
            if ( Instance.RunStatus == RunStatus.GameStart &&
                 !LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame &&
                 Instance.CurrentMultiStageProcess == MultiStageProcessType.None &&
                 imgMainMenu.CheckIfNeedsToLoad() == false
            )
            {
                drawLauncherImage = true;
                // Alpha rises by 0.5 per second of game time, so it reaches 1 after two seconds.
                MainMenuImageAlpha += Instance.GameDeltaTime * 0.5f;
                // Cover scaling from a 1920x1080 base: at 1600x1200 the width gives about 0.83,
                // and 0.83 × 1080 = 900 < 1200, so the scale becomes 1200/1080 ≈ 1.11 to fill the
                // height.
                var scale = ActualWidth / 1920f;
                if ( scale * 1080f < ActualHeight ) scale = ActualHeight / 1080f;
                renderer.DrawImageScaled( imgMainMenu, 0, 0, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                                ShaderType.Normal, 0, 0, scale, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted );
                if ( MainMenu.Instance.ShouldBeDrawnNextGUIFrame )
                {
                    // Draws a 512-pixel sketch in the bottom-right corner and a 1024-wide logo
                    // centered 10 pixels from the top.
                    Instance.renderer.DrawImage( mainMenuSketch, Instance.ActualWidth - 512, Instance.ActualHeight - 512, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                                ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted );
                    Instance.renderer.DrawImage( gameLogo, Mathf.RoundToInt( ( Instance.ActualWidth - 1024 ) / 2 ), 10, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                                ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted );
                }
            }

            ClampViewportCenter();
            var right = this.ViewportX + this.ViewportWidth;
            var top = this.ViewportY + this.ViewportHeight;

            if ( Instance.RunStatus != RunStatus.GameStart )
            {
                if(Instance.IsBlockingWindowShowing &&
                   imgInventoryScreen.CheckIfNeedsToLoad() == false &&
                   imgNextToInventory.CheckIfNeedsToLoad() == false)
                {
                    drawLauncherImage = true;
                    MainMenuImageAlpha += Instance.GameDeltaTime * 0.5f;
                    var scale = ActualWidth / 1920f;
                    // Same cover rule, but on a 1920x1280 base.
                    if(scale * 1280f < ActualHeight) scale = ActualHeight / 1280f;
                    renderer.DrawImageScaled( imgInventoryScreen, 0, 0, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                                    ShaderType.Normal, 0, 0, scale, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted );

                    // The side images wrap around the store window when it is showing, otherwise
                    // around the exo customization window.
                    AbstractZenmevelWindow adjacentWindow = ExoCustomizationWindow.Instance;
                    if(StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
                        adjacentWindow = StoreWindow.Instance;


                    // Side art is scaled by height only.
                    var imgScaleY = ActualHeight / 1280f;

                    var offset = -50 * imgScaleY;
                    var imgWidth = 768 * imgScaleY;
                    // At height 1280 (scale 1) on a 1920-wide screen, thisx is 1162. If the
                    // window's xMax is 1200, then 1162 - 50 < 1200, so thisx becomes 1250 and the
                    // art clears the window.
                    var thisx = ActualWidth + 10 - imgWidth;
                    if(thisx + offset < adjacentWindow.Bounds.xMax) thisx = adjacentWindow.Bounds.xMax - offset;
                    renderer.DrawImageScaled( imgNextToInventory, Mathf.RoundToInt( thisx), 0, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                        ShaderType.Normal, 0, 0, imgScaleY, DrawFrom.UpperLeftScreen, DrawLayer.PreGUI_FreestandingStuffUnsorted );

                    // The left copy starts 10 pixels off-screen and is pushed left when its right
                    // edge, less the offset, would cross the window's left edge.
                    thisx = -10;
                    if(thisx + imgWidth - offset > adjacentWindow.Bounds.x) thisx = adjacentWindow.Bounds.x - imgWidth + offset;
                    renderer.DrawImageScaled( imgNextToInventory, Mathf.RoundToInt( thisx), 0, ColorMath.FromAlphaAndColor( ColorMath.White, MainMenuImageAlpha ),
                        ShaderType.Normal, 0, 0, imgScaleY, true, false, false, DrawFrom.UpperLeftScreen, AnchorLocation.Center, DrawLayer.PreGUI_FreestandingStuffUnsorted );

                    // Backdrops come from the exo window only when the store is not shown.
                    if(!StoreWindow.Instance.ShouldBeDrawnNextGUIFrame)
                        ExoCustomizationWindow.Instance.RenderBackdropsAndOnMouseModule( renderer );
                } 
                else
                {
                    // The map is drawn under zoom, then no-zoom is restored for the screen-space
                    // items that follow.
                    ApplyZoomTransform();
                    DrawWorldMap();
                    ApplyNoZoomTransform();


                }
            }
            // Resetting alpha makes the fade start again the next time a backdrop appears.
            if ( drawLauncherImage == false )
                MainMenuImageAlpha = 0;
        

            // Floating texts are drawn before zoom is applied, so they stay in screen space.
            for ( int i = 0; i < NonSimFloatingTexts.Count; i++ )
            {
                var item = NonSimFloatingTexts[i];
                item.Render( renderer );
            }
        
            // Effects render in zoomed space, and each list goes to its own draw layer.
            ApplyZoomTransform();
        
            for ( int i = 0; i < NonSimEffectsBackground.Count; i++ )
            {
                var item = NonSimEffectsBackground[i];
                item.Render( renderer, DrawLayer.NonSimEffects_BackgroundBySeries );
            }
            for ( int i = 0; i < NonSimEffectsPreCentral.Count; i++ )
            {
                var item = NonSimEffectsPreCentral[i];
                item.Render( renderer, DrawLayer.NonSimEffects_PreCenterEntitiesBySeries );
            }
            for ( int i = 0; i < NonSimEffectsPreForeground.Count; i++ )
            {
                var item = NonSimEffectsPreForeground[i];
                item.Render( renderer, DrawLayer.NonSimEffects_PreCentralTileLayersBySeries );
            }

            // Drops entries whose RightItem time is at least two seconds old. Walking backward
            // keeps RemoveAt from skipping the next entry.
            var cutoff = DateTime.Now.AddSeconds( -2 );
            for ( int i = NonSimPointsLoggedRecently.Count - 1; i >= 0; i-- )
            {
                if ( NonSimPointsLoggedRecently[i].RightItem <= cutoff )
                    NonSimPointsLoggedRecently.RemoveAt( i );
            }

            for ( int i = 0; i < NonSimDebris.Count; i++ )
            {
                var item = NonSimDebris[i];
                item.Render( renderer );
            }
            // Restores no-zoom and turns off the diffuse offset for whatever draws next.
            ApplyNoZoomTransform();
            renderer.UseDiffuseOffset = false;
        }
        finally
        {
            // Clears the guard on every exit path, including cutscene returns and exceptions.
            IsRendering = false;
        }
    }
}
