/*
 * Runs the camera and the screen-level drawing for the partial Game class: it merges world tiles
 * into large textured rectangles, builds the throttled debug overlay, and moves, clamps and zooms
 * the viewport. Every viewport change, whether smooth panning, edge panning, cursor-anchored zoom
 * or a direct set, ends in ClampViewportCenter and RecalculateViewport. These read the float
 * centre, the zoom and the screen size, and then refresh the rounded centre, the viewport
 * rectangle and the mouse's world point. CheckZoom and MouseScroll are polled each frame and scale
 * their steps by GameDeltaTime. A small GUI-skin initializer retries until its textures have
 * loaded, and a queue of ability uses tracks pending and sent requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

using UnityEngine;

using AssemblyCSharp.Assets.Code.AI_Scripting;

using Debug=UnityEngine.Debug;

public partial class Game
{
    #region Viewport
    /// <summary>
    /// Uses a 2-unit overlay on the flagged sides, 128 by 128 tiles and no offset, then forwards to
    /// the full overload.
    /// </summary>
    private void CrossTileRenderHelper(List<WorldMapTile> workingTiles, IGameImage ImageToDraw, bool FlipX, bool FlipY, float RotationDegrees, bool DoExtraOverlayX, bool DoExtraOverlayY, Color Diffuse, ShaderType ShaderType, DrawLayer DrawLayer)
    {
        this.CrossTileRenderHelper(workingTiles, ImageToDraw, FlipX, FlipY, RotationDegrees, DoExtraOverlayX, DoExtraOverlayY, 2, 128, 128, 0, 0, Diffuse, ShaderType, DrawLayer);
    }
    /// <summary>
    /// Keeps the caller's overlay amount but uses the default 128 by 128 tile size and a zero
    /// offset.
    /// </summary>
    private void CrossTileRenderHelper(List<WorldMapTile> workingTiles, IGameImage ImageToDraw, bool FlipX, bool FlipY, float RotationDegrees, bool DoExtraOverlayX, bool DoExtraOverlayY, int ExtraOverlayAmount, Color Diffuse, ShaderType ShaderType, DrawLayer DrawLayer)
    {
        this.CrossTileRenderHelper(workingTiles, ImageToDraw, FlipX, FlipY, RotationDegrees, DoExtraOverlayX, DoExtraOverlayY, ExtraOverlayAmount, 128, 128, 0, 0, Diffuse, ShaderType, DrawLayer);
    }
    /// <summary>
    /// Covers the given tiles with as few DrawImage calls as it can. It marks tiles with
    /// HasRenderedCTL and greedily grows rectangles east and then south from each unmarked tile.
    /// Growth follows the MapTileToEast and MapTileToSouth links, not membership in workingTiles.
    /// For example, a 3-wide by 2-high block of linked tiles becomes one 384 by 256 draw at the
    /// default size instead of six draws.
    /// </summary>
    private void CrossTileRenderHelper(List<WorldMapTile> workingTiles, IGameImage ImageToDraw, bool FlipX, bool FlipY, float RotationDegrees, bool DoExtraOverlayX, bool DoExtraOverlayY, int ExtraOverlayAmount, int WidthPerTile, int HeightPerTile, int OffsetX, int OffsetY, Color Diffuse, ShaderType ShaderType, DrawLayer DrawLayer)
    {
        // An empty list draws nothing and touches no marks.
        if (workingTiles.Count == 0)
            return;

        //first, clear the mark
        WorldMapTile curTile;
        // Resets the marks first. The merge pass below relies on them to know which tiles are
        // already covered by a rectangle.
        for (int tileIndex = 0; tileIndex < workingTiles.Count; tileIndex++)
        {
            curTile = workingTiles[tileIndex];
            curTile.HasRenderedCTL = false;
        }

        //now check for how many tiles we have to the right
        int columns = 1;
        int curRow = 1;
        int columnsSoFar = 1;

        //now, enumerate and try to create drawing rectangles that use as many as possible
        for (int tileIndex = 0; tileIndex < workingTiles.Count; tileIndex++)
        {
            curTile = workingTiles[tileIndex];
            // Skips any tile that an earlier rectangle absorbed while it extended east or south.
            if (curTile.HasRenderedCTL)
                continue;
            
            curTile.HasRenderedCTL = true;

            //this is our upper-left origin
            WorldMapTile originaCurTile = curTile;

            //this will then go as far as possible in the row
            curRow = 1;
            columns = 1;
            // Extends the first row east until a link is missing or reaches a tile that is already
            // covered. The count of tiles walked fixes the rectangle's width in tiles for every
            // later row.
            while (curTile.MapTileToEast != null && !curTile.MapTileToEast.HasRenderedCTL)
            {
                columns++;
                curTile = curTile.MapTileToEast;
                curTile.HasRenderedCTL = true;
            }

            //we're done with the row, now we need to check all subsequent rows
            WorldMapTile curRowStart = originaCurTile.MapTileToSouth;
            // Adds rows below the origin only while each row can supply the full width of unmarked
            // tiles. The first row that falls short ends the rectangle, which keeps it a true
            // rectangle.
            while (curRowStart != null && !curRowStart.HasRenderedCTL)
            {
                if (!this.CrossTileRenderHelper_DoesHaveSufficientColumnsInRow(curRowStart, columns))
                    break;

                //then we need to go the right distance
                curTile = curRowStart;
                //we know this has sufficient columns
                curTile.HasRenderedCTL = true;
                columnsSoFar = 1;
                // Marks exactly as many tiles as the first row has columns, so tiles further east
                // in this row stay free to start their own rectangle.
                while (curTile.MapTileToEast != null && columnsSoFar < columns)
                {
                    columnsSoFar++;
                    curTile = curTile.MapTileToEast;
                    curTile.HasRenderedCTL = true;
                }

                //tally this and move on to the next row
                curRow++;
                curRowStart = curRowStart.MapTileToSouth;
            }//end of for all the wordmaptile rows


            // With the overlay flags on and ExtraOverlayAmount 2, the rectangle grows by 2 units
            // on each side of the flagged axis. It also shifts up and left by the same 2.
            int extraOverlayX = DoExtraOverlayX ? ExtraOverlayAmount : 0;
            int extraOverlayY = DoExtraOverlayY ? ExtraOverlayAmount : 0;
            int extraOverlayXLeft = DoExtraOverlayX ? ExtraOverlayAmount : 0;
            int extraOverlayYUp = DoExtraOverlayY ? ExtraOverlayAmount : 0;
            // The size comes from the tile counts, not from the tiles' own rectangles. For
            // example, 3 columns by 2 rows at 128 per tile gives 384 by 256 before the overlay.
            int fullWidth = columns * WidthPerTile;
            int fullHeight = curRow * HeightPerTile;
            // Anchors the draw at the origin tile's world rectangle, moved by the caller's offset
            // and pulled back by the overlay margin.
            int x = -extraOverlayXLeft + originaCurTile.MapTileRectangleInWorldCoordinates.X + OffsetX;
            int y = -extraOverlayYUp + originaCurTile.MapTileRectangleInWorldCoordinates.Y + OffsetY;

            //then submit our wonderous creation
            renderer.DrawImage( ImageToDraw, x, y, Diffuse, ShaderType, RotationDegrees, 0, FlipX, FlipY, NextCTLUVX - x, NextCTLUVY - (y + fullHeight - extraOverlayYUp), fullWidth + extraOverlayXLeft + extraOverlayX, fullHeight + extraOverlayYUp + extraOverlayY, false, UVUseType.ExtendedTiled, DrawFrom.UpperLeftGameUnits, AnchorLocation.Center, DrawLayer );
        }//for each tile overall            
    }

    //returns true if there are at least this many columns there, and false if there aren't
    private bool CrossTileRenderHelper_DoesHaveSufficientColumnsInRow(WorldMapTile TileToSearchFrom, int ColumnsRequired)
    {
        // A missing row start, or one already covered, cannot supply any columns.
        if (TileToSearchFrom == null || TileToSearchFrom.HasRenderedCTL)
            return false;

        // The start tile counts as the first column. A row is accepted only from inside the loop,
        // after at least one step east.
        int tilesSoFar = 1;
        while (TileToSearchFrom.MapTileToEast != null && !TileToSearchFrom.MapTileToEast.HasRenderedCTL)
        {
            tilesSoFar++;
            TileToSearchFrom = TileToSearchFrom.MapTileToEast;

            // Returns as soon as enough unmarked tiles are found, without walking the rest of the
            // row.
            if (tilesSoFar >= ColumnsRequired)
                return true; //that's great, we have the number required
        }

        // Reached when the eastward chain ends or hits a covered tile before the required count.
        return false; //it's not great, we don't have it
    }
    /// <summary>
    /// Draws one image per tile at that tile's world origin plus the offset, with no merging,
    /// rotation or flipping.
    /// </summary>
    private void SingleTileRenderHelper(List<WorldMapTile> workingTiles, IGameImage ImageToDraw, int OffsetX, int OfsetY, Color Diffuse, DrawLayer DrawLayer)
    {
        if (workingTiles.Count == 0)
            return;

        WorldMapTile curTile;
        for (int tileIndex = 0; tileIndex < workingTiles.Count; tileIndex++)
        {
            curTile = workingTiles[tileIndex];
            int x = OffsetX + curTile.MapTileRectangleInWorldCoordinates.X;
            int y = OfsetY + curTile.MapTileRectangleInWorldCoordinates.Y;
            renderer.DrawImage( ImageToDraw, x, y, Diffuse, ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftGameUnits, DrawLayer );
        }//for each tile overall            
    }
    #endregion

    #region Debug Text
    /// <summary>
    /// Rebuilds the debug string at most once every 200 ms and caches it in lastDebugText. The
    /// cached text is drawn on every call, so the overlay stays visible between rebuilds.
    /// </summary>
    public void DrawDebugText()
    {
        if ( (DateTime.Now - this.lastDebugTextTime).TotalMilliseconds >= 200 )
        {
            lastDebugTextTime = DateTime.Now;
            // A pending NextDebugText replaces DebugText only while the game is Running. Otherwise
            // it stays queued until a rebuild happens in that state.
            if ( this.NextDebugText != "" ) 
            {
                if ( this.RunStatus == global::RunStatus.Running )
                {
                    this.DebugText = this.NextDebugText;
                    this.NextDebugText = "";
                }
            }
            string debugString = this.DebugText;
            // The full statistics block takes priority. The network performance text is added only
            // when DebugOutputOn is off and NetworkOutputOn is on.
            if ( DebugOutputOn )
            {
                int countImagesActive;
                int countImagesInactive;
                int countImagesCustom;
                int countImagesPermanent;
                GameImage.CountImagesInUnmanagedMemory(out countImagesActive, out countImagesInactive, out countImagesCustom, out countImagesPermanent);

                StringBuilder sb = new StringBuilder();
                sb.AppendLine();
                sb.AppendLine("------------- GAME SPEED -----------------");
                sb.Append( "FPS: " ).Append( AverageFramesPerSecond.ToString("0.0") ).Append( " Delta Time: " ).Append(Game.Instance.GameDeltaTime.ToString("0.0000") ).Append( " Indirect Draws: ").Append( (DelayedRenderer.LastIndirect_RendererCount + DelayedRenderer.LastIndirect_TextCount).ToString()).Append( " Direct Draws: ").Append( (DelayedRenderer.LastDirect_RendererCount + DelayedRenderer.LastDirect_TextCount).ToString()).Append(" Direct Texture Swaps: ").AppendLine( DelayedRenderer.LastDirect_MaterialSetCount.ToString() );
                sb.Append( "NonSimDebris:" ).Append( Instance.NonSimDebris.Count );
                sb.Append( ",NonSimEffectsBackground:" ).Append( Instance.NonSimEffectsBackground.Count );
                sb.Append( ",NonSimEffectsPreCentral:" ).Append( Instance.NonSimEffectsPreCentral.Count );
                sb.Append( ",NonSimEffectsPreForeground:" ).Append( Instance.NonSimEffectsPreForeground.Count );
                sb.Append( ",NonSimFloatingTexts:" ).Append( Instance.NonSimFloatingTexts.Count );
                sb.Append( ",NonSimPointsLoggedRecently:" ).Append( Instance.NonSimPointsLoggedRecently.Count );
                sb.AppendLine();
                // Averages at most the first 10 entries of perfLog_RecentAITimes. The Count > 0
                // guard makes count at least 1, so the division below cannot be by zero.
                if (perfLog_RecentAITimes.Count > 0)
                {
                    sb.Append("Last AI time: ").Append(perfLog_RecentAITimes[0].ToString("0")).Append("ms, average of last 10 AI times: ");
                    float time = 0;
                    int count = 0;
                    for (int i = 0; i < perfLog_RecentAITimes.Count && i < 10; i++)
                    {
                        time += perfLog_RecentAITimes[i];
                        count++;
                    }
                    float effectiveTime = time / count;
                    sb.Append(effectiveTime.ToString("0")).AppendLine("ms");
                } 
                sb.AppendLine("------------- MEMORY -----------------");
                // Passing false to GC.GetTotalMemory reads the current estimate without forcing a
                // collection first.
                sb.Append( "Managed Memory: ").Append( GC.GetTotalMemory(false).ToString( "#,##0" ) ).Append(" / Max Gen: ").Append( GC.MaxGeneration.ToString()).Append(" / Collect0: ").Append( GC.CollectionCount(0).ToString()).Append(" / CollectMax: ").AppendLine( GC.CollectionCount(GC.MaxGeneration).ToString());
                sb.Append( "Active Images In Unmanaged Mem: " ).Append( countImagesActive.ToString("#,##0") ).Append( " / Inactive: " ).Append( countImagesInactive.ToString("#,##0") ).Append( " / Custom: " ).Append( countImagesCustom.ToString("#,##0") ).Append( " / Permanent: " ).Append( countImagesPermanent.ToString("#,##0") ).Append( " / Texture Loads: " ).AppendLine( GameImage.LoadedTextureCallCounts.ToString("#,##0"));
                sb.Append( "NV: ").Append(DelayedRenderer.matNormalVectors.Count.ToString("#,##0")).Append(" ND: ").Append(DelayedRenderer.matNormalDelayeds.Count.ToString("#,##0")).Append(" NI: ").Append(DelayedRenderer.matNormalImmediates.Count.ToString("#,##0")).Append(" A: ").Append(DelayedRenderer.matAdditives.Count.ToString("#,##0")).Append(" E: ").Append(DelayedRenderer.matExperimentals.Count.ToString("#,##0")).Append(" H: ").Append(DelayedRenderer.matHSVs.Count.ToString("#,##0")).Append(" HA: ").Append(DelayedRenderer.matHSVAdditives.Count.ToString("#,##0")).Append(" IA: ").Append(DelayedRenderer.matInverseAdditives.Count.ToString("#,##0")).Append(" IAA: ").Append(DelayedRenderer.matInverseAdditiveWithAlphas.Count.ToString("#,##0")).Append(" IS: ").Append(DelayedRenderer.matInverseSubtractives.Count.ToString("#,##0")).Append(" M: ").Append(DelayedRenderer.matMultiplicatives.Count.ToString("#,##0")).Append(" PB: ").Append(DelayedRenderer.matPartialBlends.Count.ToString("#,##0")).AppendLine();

                sb.AppendLine("------------- COMMANDS -----------------");
                sb.Append( "Total Ability Uses: " ).Append( this.TotalQueuedAbilityUsesThisSession.ToString( "#,##0") ).Append( " / Current Queue: " ).Append( this.queuedAbilityUses.Count.ToString( "#,##0") ).Append( " / Current Waiting-on-response: " ).AppendLine( this.queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count.ToString( "#,##0") );
                sb.Append( "Run status: " ).Append( this.RunStatus ).Append( " Tile count: ").AppendLine( World.Instance.AllMapTilesInPlay.Count + "" );
                sb.Append( " Local replays: " ).Append( LocalPlayerAccount == null ? "0" : LocalPlayerAccount.QueuedActionReplaysForAccount_ServerOnly_Count().ToString() ).Append( " Official replays: " ).Append( World.Instance.OfficialActionReplaysToPlay.Count ).Append( " REPLAY: " ).AppendLine( World.Instance.OfficialActionReplaysToPlay.Count == 0 ? "None" : World.Instance.OfficialActionReplaysToPlay[ 0 ].Type.ToString() );

                sb.AppendLine("------------- MISC STATS -----------------");
                if ( NumberSkippedCallsWhileApplicationDoesNotHaveFocus > 0 )
                    sb.Append( "Skipped Frames While Application Did Not Have Focus: " ).AppendLine( NumberSkippedCallsWhileApplicationDoesNotHaveFocus.ToString("#,##0"));
                if ( NumberEntityUpdatesInMultiplayer > 0 || NumberAbilityUsesInMultiplayer > 0 )
                    sb.Append( "MP Entity Updates: " ).Append( NumberEntityUpdatesInMultiplayer.ToString("#,##0") ).Append( " MP Ability Uses: " ).AppendLine( NumberAbilityUsesInMultiplayer.ToString( "#,##0") );
                sb.Append( "Music: ").Append(currentMusic == null ? "None" : currentMusic.PartialFilename ).Append(" / Ambient: ").Append(currentAmbientTrack == null ? "None" : currentAmbientTrack.PartialFilename ).Append(" / WWWs: ").Append( this.inProgressWWWCount.ToString() ).Append( " / Disk Threads: ").AppendLine( ZenmevelAsyncFile.GetCurrentAsyncCount().ToString() );
                sb.Append( "Screen: ").Append( this.ActualWidth ).Append( "x" ).Append( this.ActualHeight ).Append( " / Viewport: ").Append( this.ViewportWidth).Append("x").AppendLine(this.ViewportHeight.ToString());
                sb.Append( "Viewport Center: " ).Append( this.ViewportCenterX.ToString() ).Append( "x" ).Append( this.ViewportCenterY.ToString() ).Append( " Fades Active: " ).Append( this.QueuedCrossChunkEffects.Count.ToString() ).Append( " Diffuse: " ).Append( renderer.UseDiffuseOffset.ToString() ).Append( "," ).AppendLine( renderer.BaseUseDiffuseAlternative.ToString() );
                if ( IsDeveloperMode )
                    sb.Append( "Robot Count: ").AppendLine( World.Instance.RobotPopulation.ToString() );
                        
                // The hover details are left out on the GameStart screen.
                if ( Instance.RunStatus != global::RunStatus.GameStart )
                {
                    sb.AppendLine("------------- GAME STATE -----------------");
                    sb.Append( "TileBeingHoveredOver: " );
                    if ( WorldMapTile.TileBeingHoveredOver == null )
                        sb.Append( "null").AppendLine();
                    else
                        sb.Append( WorldMapTile.TileBeingHoveredOver.GetMutable(false).TypeData.TileType).Append(",").Append( WorldMapTile.TileBeingHoveredOver.MapTilePrimaryKeyID).AppendLine();

                    sb.Append( "EntityBeingHoveredOver: " );
                    if ( WorldMapTile.EntityBeingHoveredOver == null )
                        sb.Append( "null").AppendLine();
                    else
                        sb.Append( WorldMapTile.EntityBeingHoveredOver.TypeData.Type).Append(",").Append( WorldMapTile.EntityBeingHoveredOver.PrimaryKeyID).AppendLine();

                    sb.Append( "CityMapNodeBeingHoveredOver: " );
                    if ( WorldMapTile.CityMapNodeBeingHoveredOver == null )
                        sb.Append( "null").AppendLine();
                    else
                        sb.Append( WorldMapTile.CityMapNodeBeingHoveredOver.TypeData.Type).Append(",").Append( WorldMapTile.CityMapNodeBeingHoveredOver.PrimaryKeyID).Append(",").Append(WorldMapTile.CityMapNodeBeingHoveredOver.WorkingInt).AppendLine();
                }

                sb.AppendLine();

                debugString += sb.ToString();
            }
            else if ( NetworkOutputOn )
            {
                debugString += "\n\n**************CLIENT**************\n" + NetworkClientWrapper.Instance.GetPerformanceString() + "\n**************SERVER**************\n" + NetworkServerWrapper.Instance.GetPerformanceString();
            }
            lastDebugText = debugString;
        }

        // An empty cached string skips the draw call altogether.
        if (lastDebugText != "")
            renderer.DrawSpriteTextAutosized(lastDebugText, 10, 10, Mathf.FloorToInt(this.ActualWidth - 10), 0, 0, AnchorLocation.DownLeft, ColorMath.LightGray, BitmapFontType.SommetBlackTinyPlain, 11, DrawIn.ScreenUnits, NonWindowFadeDisplayType.DebugText, false, defPanelTextWhite, DrawLayer.DebugText);
    }
    #endregion

    #region Building
    private void WriteDebugBuildingProgessTo(StringBuilder debugStringBuilder)
    {
         
    }
    #endregion

    #region MoveViewport
    
    /// <summary>
    /// Top-left corner and size of the visible world area in world units, as refreshed by
    /// RecalculateViewport.
    /// </summary>
    public int ViewportX { get { return viewportX; } }
    public int ViewportY { get { return viewportY; } }
    public int ViewportWidth { get { return viewportWidth; } }
    public int ViewportHeight { get { return viewportHeight; } }

    /// <summary>
    /// These are the rounded copies of the float centre. They are only updated when the run status
    /// is not GameStart.
    /// </summary>
    public int ViewportCenterX { get { return viewportCenterXRounded ; } }
    public int ViewportCenterY { get { return viewportCenterYRounded ; } }

    /// <summary>
    /// Moves the float centre toward the target at 500 units per second on each axis, or 250 within
    /// 100 units of it, and stops exactly on the target instead of overshooting. For example, with
    /// a GameDeltaTime of 0.02 and the target 1000 units away on X, X moves by 10. Once within 100
    /// units, it moves by 5 per step.
    /// </summary>
    public void SmoothlyMoveCenterTo( int X, int Y )
    {
        float speedX = 500;
        float speedY = 500;
        if ( Mathf.Abs(X - viewportCenterXActual) < 100 )
            speedX = 250;
        if ( Mathf.Abs(Y - viewportCenterYActual) < 100 )
            speedY = 250;
        if ( viewportCenterXActual < X )
        {
            viewportCenterXActual += speedX * Instance.GameDeltaTime;
            if (viewportCenterXActual > X)
                viewportCenterXActual = X;
        }
        else if ( viewportCenterXActual > X )
        {
            viewportCenterXActual -= speedX * Instance.GameDeltaTime;
            if (viewportCenterXActual < X)
                viewportCenterXActual = X;
        }
        if ( viewportCenterYActual < Y )
        {
            viewportCenterYActual += speedY * Instance.GameDeltaTime;
            if (viewportCenterYActual > Y)
                viewportCenterYActual = Y;
        }
        else if (viewportCenterYActual > Y)
        {
            viewportCenterYActual -= speedY * Instance.GameDeltaTime;
            if (viewportCenterYActual < Y)
                viewportCenterYActual = Y;
        }
        // Recalculating also clamps, so a target outside the allowed range leaves the centre
        // resting at the boundary.
        this.RecalculateViewport();
    }

    /// <summary>
    /// Jumps straight to the point with no smoothing. The clamp then happens inside
    /// RecalculateViewport.
    /// </summary>
    public void CenterViewportOn( int X, int Y )
    {
        this.viewportCenterXActual = X;
        this.viewportCenterYActual = Y;
        this.RecalculateViewport();
    }
    /// <summary>
    /// On the city map, the bounds come from a 4096 by 2400 world with a 150-unit margin on the
    /// left, right and bottom sides. For example, a 1024-wide viewport gives X from 362 to 3734.
    /// Everywhere else, the Min and Max fields keep whatever values they already had.
    /// </summary>
    public void ClampViewportCenter()
    {
        if ( ShouldDrawCityMap )
        {
            // These bounds use the current viewportWidth and viewportHeight. Inside
            // RecalculateViewport those values still come from the previous calculation, because
            // the clamp runs before they are updated.
            MinViewportCenterX = ViewportWidth/2;
            MaxViewportCenterX = 4096 - ViewportWidth / 2;
            MinViewportCenterY = ViewportHeight/2;
            MaxViewportCenterY = 2400 - ViewportHeight / 2;
            MinViewportCenterX -= 150;
            MaxViewportCenterX += 150;
            MaxViewportCenterY += 150;
        }

        if (viewportCenterXActual > MaxViewportCenterX)
            viewportCenterXActual = MaxViewportCenterX;
        if (viewportCenterXActual < MinViewportCenterX)
            viewportCenterXActual = MinViewportCenterX;
        if (viewportCenterYActual > MaxViewportCenterY)
            viewportCenterYActual = MaxViewportCenterY;
        if (viewportCenterYActual < MinViewportCenterY)
            viewportCenterYActual = MinViewportCenterY;
    }
    /// <summary>
    /// The explicit clamp here is followed by a second clamp inside RecalculateViewport. Both run
    /// against the same bounds.
    /// </summary>
    public void SetViewportCenter( int CenterX, int CenterY )
    {
        this.viewportCenterXActual = CenterX;
        this.viewportCenterYActual = CenterY;
        this.ClampViewportCenter();
        this.RecalculateViewport();
    }
    /// <summary>
    /// Converts zoom to a world-space size by dividing screen size by zoom. For example, a 1920 by
    /// 1080 screen at zoom 0.5 shows 3840 by 2160 world units. The rectangle is centred on the
    /// rounded centre, with the halves taken by a right shift.
    /// </summary>
    public void RecalculateViewport()
    {        
        ClampViewportCenter();
        viewportWidth = Mathf.RoundToInt( ActualWidth / zoom );
        viewportHeight = Mathf.RoundToInt( ActualHeight / zoom );

        if ( this.RunStatus != RunStatus.GameStart )
        {
            viewportCenterXRounded = Mathf.RoundToInt(viewportCenterXActual);
            viewportCenterYRounded = Mathf.RoundToInt(viewportCenterYActual);
        }

        ViewportRectangle = ZenmevelRectangle.Create(viewportCenterXRounded - (viewportWidth >> 1), viewportCenterYRounded - (viewportHeight >> 1), viewportWidth, viewportHeight); ;
        viewportX = ViewportRectangle.X;
        viewportY = ViewportRectangle.Y;

        // Refreshes the mouse's world position, because the screen-to-world mapping has just
        // changed.
        ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
    }
    #endregion

    #region Zoom
    /// <summary>
    /// Zoom is a scale where 1 is fully in and smaller values show more of the world. On the city
    /// map, zooming out stops at 0.5. Elsewhere it stops at FullMaxZoom.
    /// </summary>
    public static float MaxZoom
    {
        get
        {
            if (ShouldDrawCityMap)
                return 0.5f;

            return FullMaxZoom;
        }
    }
    
    public float Zoom { get { return zoom; } }
	
    /// <summary>
    /// While a target zoom is running in the same direction as the request, returns the target
    /// instead of the current zoom. This lets a further step add onto the pending goal. The
    /// comparison treats Zoom below targetZoom as zooming in.
    /// </summary>
    public float GetEffectiveAdditiveZoom( bool IsForZoomIn )
    {
        if ( isTargetZooming )
        {
            if ( this.Zoom < this.targetZoom == IsForZoomIn )
                return this.targetZoom;
            else
                return zoom;
        }
        else
            return zoom;
    }

    /// <summary>
    /// Records the cursor's screen point, which later cursor-anchored target zooming keeps fixed.
    /// An immediate change cancels any pending target, marks zooming as centred and applies the
    /// value at once. Otherwise CheckZoom moves toward the target at the given speed.
    /// </summary>
    public void SetZoomWithSpeed(float value, bool GoImmediately, bool CenterZoom, float Speed)
    {
        this.nonCenterZoomScreenPoint = ZenmevelMouseInput.Instance.ScreenPoint;
        if ( GoImmediately )
        {
            this.targetZoom = 0;
            this.targetZoomSpeed = 0;
            this.isTargetZooming = false;
            this.isCenterZooming = true;
            this.SetZoomInner( value );
        }
        else
        {
            this.targetZoom = value;
            this.targetZoomSpeed = Speed;
            this.isTargetZooming = true;
            this.isCenterZooming = CenterZoom;
        }
        this.ClampViewportCenter();
    }

    /// <summary>
    /// Limits the zoom to the range from MaxZoom to 1. It recalculates before clamping, so this
    /// second clamp sees the new viewport size.
    /// </summary>
    private void SetZoomInner(float value)
    {
        this.zoom = value;
        if (this.zoom > 1f)
            this.zoom = 1f;
        if (this.zoom < MaxZoom)
            this.zoom = MaxZoom;
        this.RecalculateViewport();
        this.ClampViewportCenter();
    }

    /// <summary>
    /// Called once per frame. It does nothing while a loading screen, a cross-chunk effect, a popup
    /// or an open GUI window is present, so zoom input is ignored in those states.
    /// </summary>
    public void CheckZoom()
    {
        if ( LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( Game.Instance.QueuedCrossChunkEffects.Count > 0 )
            return;

        if ( Popup.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame )
            return;

        if ( ZenmevelGUIManager.Instance.GetHasOpenWindow(false, false, false) )
            return;

        // SmoothZoomIn and SmoothZoomOut zoom in and out. Shift doubles the speed. Any key or mouse
        // zoom cancels a pending target zoom.
        bool zoomIn = ActiveKeyBinds[ (int)KeyBind.SmoothZoomIn ] == InputSource.Keyboard || ActiveKeyBinds[ (int)KeyBind.SmoothZoomIn ] == InputSource.Mouse;
        bool zoomOut = ActiveKeyBinds[ (int)KeyBind.SmoothZoomOut ] == InputSource.Keyboard || ActiveKeyBinds[ (int)KeyBind.SmoothZoomOut ] == InputSource.Mouse;
        if ( zoomIn || zoomOut )
        {
            this.targetZoom = 0;
            this.targetZoomSpeed = 0;
            this.isTargetZooming = false;

            // The speed scales linearly below zoom 0.5. For example, at zoom 0.25 the step is half
            // the configured speed, which keeps far-out zooming from feeling too fast.
            float speed = GameSettings.KeyboardDirectZoomSpeed;
            if ( ActiveKeyBinds[ (int)KeyBind.Shift ] != InputSource.None )
                speed *= 2;
            if ( Zoom < 0.5f )
                speed *= Zoom / 0.5f;

            // Builds up frame time until at least 0.032 seconds have passed, then applies one step
            // sized by the total. For example, 0.04 seconds gathered turns a speed of 2 into a
            // zoom change of 0.08.
            this.accumulatedCheckZoomTicks += this.GameDeltaTime;
            if ( accumulatedCheckZoomTicks < 0.032f )
                return;
            //we multiply by the overall time to keep the speed adjusted for realtime
            speed *= accumulatedCheckZoomTicks;
            if ( speed <= 0 )
                return;

            accumulatedCheckZoomTicks = 0f;
            if (zoomIn)
            {
                // Measures the world point under the cursor before and after the zoom. The centre
                // is then shifted by the difference, so that point stays under the cursor. This is
                // skipped while the CenterOnExo bind is held.
                ZenmevelPoint startingWorldPointForZoomOnCursor = Instance.PointFromCursor(ZenmevelMouseInput.Instance.ScreenPoint);
                float zoomTo = this.Zoom + speed;
                this.SetZoomInner(zoomTo);

                if ( GameSettings.KeyboardZoomInCenterOnCursor && ActiveKeyBinds[(int)KeyBind.CenterOnExo] == InputSource.None )
                {
                    ZenmevelPoint endingWorldPointForZoomOnCursor = Instance.PointFromCursor(ZenmevelMouseInput.Instance.ScreenPoint);
                    int newViewportCenterX = ViewportCenterX + (startingWorldPointForZoomOnCursor.X - endingWorldPointForZoomOnCursor.X);
                    int newViewportCenterY = ViewportCenterY + (startingWorldPointForZoomOnCursor.Y - endingWorldPointForZoomOnCursor.Y);
                    SetViewportCenter(newViewportCenterX, newViewportCenterY);
                }
            }
            else
            {
                // Zooming out by key has no cursor anchoring. The viewport shrinks or grows around
                // its current centre.
                this.SetZoomInner(this.Zoom - speed);
            }
        }
        else
        {
            if ( this.isTargetZooming )
            {
                // Target zooming uses the stored targetZoomSpeed with the same below-0.5 scaling
                // and the same 0.032-second batching as key zooming.
                float speed = this.targetZoomSpeed;
                if ( Zoom < 0.5f )
                    speed *= Zoom / 0.5f;

                this.accumulatedCheckZoomTicks += this.GameDeltaTime;
                if ( accumulatedCheckZoomTicks < 0.032f )
                    return;
                //we multiply by the overall time to keep the speed adjusted for realtime
                speed *= accumulatedCheckZoomTicks;
                if ( speed <= 0 )
                    return;
                accumulatedCheckZoomTicks = 0f;

                if ( Zoom < this.targetZoom)
                {
                    // Anchors on the screen point recorded by SetZoomWithSpeed, not on the live
                    // cursor. The zoom keeps the world point that was under the original click
                    // position.
                    ZenmevelPoint startingWorldPointForZoomOnCursor = Instance.PointFromCursor(nonCenterZoomScreenPoint);
                    float zoomTo = this.Zoom + speed;
                    // Caps the step at the target, and clears the target state once it has been
                    // reached.
                    if (zoomTo >= this.targetZoom)
                        zoomTo = this.targetZoom;
                    this.SetZoomInner(zoomTo);

                    if (zoomTo >= this.targetZoom)
                    {
                        this.targetZoom = 0;
                        this.targetZoomSpeed = 0;
                        this.isTargetZooming = false;
                    }

                    if ( !this.isCenterZooming && ActiveKeyBinds[(int)KeyBind.CenterOnExo] == InputSource.None )
                    {
                        ZenmevelPoint endingWorldPointForZoomOnCursor = Instance.PointFromCursor(nonCenterZoomScreenPoint);
                        int newViewportCenterX = ViewportCenterX + (startingWorldPointForZoomOnCursor.X - endingWorldPointForZoomOnCursor.X);
                        int newViewportCenterY = ViewportCenterY + (startingWorldPointForZoomOnCursor.Y - endingWorldPointForZoomOnCursor.Y);
                        SetViewportCenter(newViewportCenterX, newViewportCenterY);
                    }
                }
                else
                {
                    this.SetZoomInner( this.Zoom - speed );
                    // Zooming out toward a target is always treated as centred from here on. When
                    // the step reaches or passes the target, the zoom snaps to exactly the target
                    // value.
                    this.isCenterZooming = true;
                    if ( this.Zoom <= targetZoom )
                    {
                        this.SetZoomInner( targetZoom );
                        this.targetZoom = 0;
                        this.targetZoomSpeed = 0;
                        this.isTargetZooming = false;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Turns render scaling on only when zoomed out below 1, and always passes the current zoom
    /// along as the scale.
    /// </summary>
    public void ApplyZoomTransform()
    {
        renderer.UseRenderScale = zoom < 1f;
        renderer.RenderScale = zoom;
    }

    /// <summary>
    /// Used for drawing that must ignore zoom. It switches scaling off but leaves RenderScale set
    /// to the current zoom.
    /// </summary>
    public void ApplyNoZoomTransform()
    {
        renderer.UseRenderScale = false;
        renderer.RenderScale = zoom;
    }


    #endregion 

    #region OrdersUI
    /// <summary>
    /// True when the store window or the exo customization window will be drawn next GUI frame.
    /// MouseScroll uses it to block edge panning.
    /// </summary>
    public bool IsBlockingWindowShowing
    {
        get
        {
            if (StoreWindow.Instance.ShouldBeDrawnNextGUIFrame ||
                ExoCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame )
                return true;

            return false;
        }//end get
    }

    #endregion

    #region EdgePanning
    /// <summary>
    /// Pans when the cursor is within 10 pixels of a screen edge. Panning is skipped when the game
    /// is treated as unfocused, when a blocking window is showing, at game start, or when the
    /// settings turn edge panning off for the current mode.
    /// </summary>
    public void MouseScroll()
    {
        if (GetApplicationShouldActAsIfItDoesNotHaveFocus(false, false))
            return;

        if (Instance.IsBlockingWindowShowing)
            return;

        if (RunStatus == RunStatus.GameStart)
            return;

        //if we're in a mission, check to make sure they don't prohibit edge panning
        if ( World.Instance.GetIsInMission() )
        {
            if ( !GameSettings.AllowEdgePanningInMissions )
                return; //if it's turned off, then don't do it
        }
        else //this is a city map that we're doing stuff for
        {
            if ( !GameSettings.AllowEdgePanningInCityMap )
                return;
        }

        //calc how far we would move, corrected for zoom
        int zoomMoveDistance = Mathf.CeilToInt(GameSettings.BasePanSpeed * GameDeltaTime / Zoom);
        if (zoomMoveDistance < 1)
            zoomMoveDistance = 1;

        if ( ActiveKeyBinds[ (int)KeyBind.Shift ] != InputSource.None )
            zoomMoveDistance *= 2;

        int newViewportCenterX = ViewportCenterX;
        int newViewportCenterY = ViewportCenterY;

        if ( ZenmevelMouseInput.Instance.ScreenPoint.X <= 10 )
            newViewportCenterX -= zoomMoveDistance;
        else if ( ZenmevelMouseInput.Instance.ScreenPoint.X >= ActualWidth - 10 )
            newViewportCenterX += zoomMoveDistance;
        
        if ( ZenmevelMouseInput.Instance.ScreenPoint.Y <= 10 )
            newViewportCenterY -= zoomMoveDistance;
        else if (ZenmevelMouseInput.Instance.ScreenPoint.Y >= ActualHeight - 10)
            newViewportCenterY += zoomMoveDistance;

        // Sets the centre only when it would change. SetViewportCenter then clamps it, so panning
        // into a boundary stops there.
        if ( newViewportCenterX != ViewportCenterX || newViewportCenterY != ViewportCenterY )
            SetViewportCenter(newViewportCenterX, newViewportCenterY);
    }
    #endregion
    
    #region MemberFields
    /// <summary>
    /// Reports that the game has no focus, except that when ReturnFalseIfWindowed is set and the
    /// game runs windowed, it always reports false. Without an Instance or settings, the windowed
    /// check is skipped.
    /// </summary>
    public static bool GetApplicationShouldActAsIfItDoesNotHaveFocus(bool ConsiderAutoPauseDisablingToggle, bool ReturnFalseIfWindowed)
    {
        if ( Instance != null && Instance.GameSettings != null )
        {
            if ( ReturnFalseIfWindowed )
            {
                if ( !Instance.GameSettings.IsFullscreen )
                    return false;
            }
        }
        
        return !ApplicationHasFocus;
    }
    #endregion

    #region Custom Window System Nitty Gritty
    /// <summary>
    /// Fills the text field's normal, active and focused backgrounds from guiTextboxActive. It is
    /// meant to be called repeatedly. All three checks run each time so that loading gets queued,
    /// and the method marks itself done only once all three succeed.
    /// </summary>
    public void InitializeGUIIfNotInitialized( )
    {
        if ( hasFinishedInitializingGUI )
            return; //only do this once!

        bool didFail = false;

        if ( !CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.normal, guiTextboxActive ) )
            didFail = true;
        
        if ( !CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.active, guiTextboxActive ) )
            didFail = true;
        
        if ( !CheckForGUIImageInit_GUIStyleStateBackground(MainCameraLogic.Instance.CurrentSkin.textField.focused, guiTextboxActive ) )
            didFail = true;

        if ( didFail )
{
            return; //not everything is loaded yet, so try again next frame
}

        hasFinishedInitializingGUI = true; //if we did not bounce, then mark this as done for all time
    }

    /// <summary>
    /// A null image fails every time. An unloaded texture queues loading and fails so the caller
    /// retries. A loaded texture fills the custom style's background only if it is empty, so an
    /// existing background is kept.
    /// </summary>
    private bool CheckForGUIImageInit_CustomStyleNormalBackground( int CustomStyle, GameImage Image )
    {
        if ( Image == null )
            return false;
        else if ( Image.Texture == null )
        {
            Image.QueueForLoading();
            return false; //ultimately, this is incomplete
        }
        else
        {
            if ( MainCameraLogic.Instance.CurrentSkin.customStyles[CustomStyle].normal.background == null )
                MainCameraLogic.Instance.CurrentSkin.customStyles[CustomStyle].normal.background = Image.Texture;
            return true;
        }
    }
    /// <summary>
    /// Same rules as the custom-style check, applied directly to a GUIStyleState.
    /// </summary>
    private bool CheckForGUIImageInit_GUIStyleStateBackground( GUIStyleState State, GameImage Image )
    {
        if ( Image == null )
            return false;
        else if ( Image.Texture == null )
        {
            Image.QueueForLoading();
            return false; //ultimately, this is incomplete
        }
        else
        {
            if ( State.background == null )
                State.background = Image.Texture;
            return true;
        }
    }
    
    /// <summary>
    /// Moves a rectangle's top-left so that the rectangle fits on screen, with a top margin of 14
    /// pixels. The lower bounds are applied before the upper ones, so an oversized rectangle ends
    /// up pinned to the bottom or right edge. For example, with a screen height of 768, a height of
    /// 200 and Y of 700, Y becomes 568.
    /// </summary>
    public static ZenmevelPoint SnapPointToScreen( int DrawingRectangleWidth, int DrawingRectangleHeight, ZenmevelPoint DrawingRectangleCurrentTopLeft )
    {
        if ( DrawingRectangleCurrentTopLeft.Y < 14 )
            DrawingRectangleCurrentTopLeft.Y = 14;
        if ( DrawingRectangleCurrentTopLeft.Y > Instance.ActualHeight - DrawingRectangleHeight )
            DrawingRectangleCurrentTopLeft.Y = Instance.ActualHeight - DrawingRectangleHeight;
        if ( DrawingRectangleCurrentTopLeft.X < 0 )
            DrawingRectangleCurrentTopLeft.X = 0; 
        if ( DrawingRectangleCurrentTopLeft.X > Instance.ActualWidth - DrawingRectangleWidth )
            DrawingRectangleCurrentTopLeft.X = Instance.ActualWidth - DrawingRectangleWidth;
        return DrawingRectangleCurrentTopLeft;
    }
    /// <summary>
    /// Draws black bars around a 1024 by 704 game area placed at GameUnitsOffsetX and
    /// GameUnitsOffsetY. Each pair is drawn only when half the offset is positive, which means an
    /// offset of at least 2.
    /// </summary>
    private void DrawLetterboxing( bool OverrideGameStart )
    {
        if ( this.RunStatus == RunStatus.GameStart && !OverrideGameStart ) //no need to ever draw the letterboxing for the game start window, as it doesn't use any of what would be behind the letterboxing...just causes anti-aliasing problems
            return;
        //top or bottom first
        int width = 1024;
        int height = 704;
        int halfX = GameUnitsOffsetX >> 1;
        int halfY = GameUnitsOffsetY >> 1;
        if ( halfY > 0 )
        {
            // The horizontal bars span the game area's width plus one unit at each end, placed
            // half-way into the top and bottom margins.
            renderer.DrawLineHorizontal(GameUnitsOffsetX - 1, GameUnitsOffsetX + width + 1, halfY - 1, ZenmevelLineType.Normal, halfY + 1, ColorMath.Black, DrawIn.ScreenUnits,  DrawLayer.LetterboxingLow);
            renderer.DrawLineHorizontal(GameUnitsOffsetX - 1, GameUnitsOffsetX + width + 1, GameUnitsOffsetY + height + halfY + 2, ZenmevelLineType.Normal, halfY + 2, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
        }

        if ( halfX > 0 )
        {
            // The vertical bars run past the top and bottom of the screen by one unit, placed
            // half-way into the side margins.
            renderer.DrawLineVertical(halfX - 1, -1, ActualHeight + 1, ZenmevelLineType.Normal, halfX + 1, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
            renderer.DrawLineVertical(GameUnitsOffsetX + width + halfX + 2, -1, ActualHeight + 1, ZenmevelLineType.Normal, halfX + 2, ColorMath.Black, DrawIn.ScreenUnits, DrawLayer.LetterboxingLow);
        }
    }

    /// <summary>
    /// Assigns the new mode only when it differs from the current one.
    /// </summary>
    public void SetProcessMode( ProcessMode ProcessMode )
    {
        if ( this.ProcessMode == ProcessMode )
            return;

        this.ProcessMode = ProcessMode;
    }
    #endregion

    #region Queued Player Abilities
    /// <summary>
    /// Drops both the requests not yet sent and the ones waiting on a response.
    /// TotalQueuedAbilityUsesThisSession is left unchanged.
    /// </summary>
    public void CancelAllQueuedAbilityUses()
    {
        queuedAbilityUses.Clear();
        queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Clear();
    }
    /// <summary>
    /// Counts a use as pending until it leaves both lists, whether it is queued or already sent.
    /// </summary>
    public bool GetHasQueuedAbilityUses()
    {
        return queuedAbilityUses.Count > 0 || queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count > 0;
    }
    public void QueueAbilityUse(QueuedAbilityUse QueuedAbilityUse)
    {
        QueueAbilityUse(QueuedAbilityUse, false);
    }
    /// <summary>
    /// Every call adds to the session total shown in the debug overlay and appends the use to the
    /// end of the queue.
    /// </summary>
    public void QueueAbilityUse(QueuedAbilityUse QueuedAbilityUse, bool IsToResolveBeingStuckInInvalidChunk)
    {
        TotalQueuedAbilityUsesThisSession++;
        queuedAbilityUses.Add(QueuedAbilityUse);
    }
    /// <summary>
    /// A null account has no pending uses. Otherwise the call goes to the two-argument overload
    /// with null as the second argument.
    /// </summary>
    public bool GetAreThereAnyPendingAbilityUsesForEntity( PlayerAccount Account )
    {
        if ( Account == null )
            return false;

        return GetAreThereAnyPendingAbilityUsesForEntity(Account, null);
    }

    #endregion
}
