using UnityEngine;
using System;
using System.Collections.Generic;
using AssemblyCSharp;
using System.Linq;
using ZenmevelTypes;
#if UNITY_STANDALONE_WIN
using Steamworks;
#endif

#region game

public partial class Game 
{
    #region DrawWorldMap
    private void DrawWorldMap()
    {
        if (RunStatus == RunStatus.Invalid || LocalPlayerAccount == null)
        {
            ZenmevelDebugging.ZenmevelDebugLog("no player account!", Verbosity.Displayed);
            return;
        }

        if (Instance.GameSettings.UnitPlaybacks_FollowType == FollowType.AutoFollow)
            World.Instance.CenterOnCurrentPlaybackUnit(true);
        else
            World.Instance.CenterOnCurrentSelectedUnit(true, false);

        ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();
        WorldMapTile.CityMapNodeBeingHoveredOver = null;
        WorldMapTile.TileBeingHoveredOver = null;
        WorldMapTile.EntityBeingHoveredOver = null;

        bool shouldSuppressOverlay = ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true) || ZenmevelMouseInput.Instance.InsideGUIWindow || !Instance.ShowGameHUD;

        //do the tile bits
        tilesToDraw.Clear();
        if (ShouldDrawCityMap)
        {
            renderer.DrawImage(CityMapTypeData.Lookup[(int)World.Instance.CityMapType].Background, 0, 0, DrawFrom.UpperLeftGameUnits, DrawLayer.WorldMap_FloorBySeries);
        }
        else
        {
            MaxViewportCenterX = 0;
            MinViewportCenterX = 0;
            MaxViewportCenterY = 0;
            MinViewportCenterY = 0;

            //Now go through the map tiles and figure out which ones to draw
            ZenmevelRectangle FuzzTarget = ViewportRectangle;
            FuzzTarget.X -= 150;
            FuzzTarget.Width += 300;
            FuzzTarget.Y -= 150;
            FuzzTarget.Height += 300;

            for (int i = 0; i < World.Instance.AllMapTilesAbsolutelyEverything.Count; i++)
            {
                WorldMapTile mapTile = World.Instance.AllMapTilesAbsolutelyEverything[i];
                mapTile.DisplayOverlayType = DisplayOverlayType.None;
                mapTile.DisplayOverlayScale = 1f;
                mapTile.CalculateShouldDraw();
                if (mapTile.MapTileRectangleInWorldCoordinates.IntersectsWith(FuzzTarget) 
                    || mapTile.HasLargeImage)
                    tilesToDraw.Add(mapTile);

                if (mapTile.MapTileRectangleInWorldCoordinates.Right > MaxViewportCenterX)
                    MaxViewportCenterX = mapTile.MapTileRectangleInWorldCoordinates.Right;

                if (mapTile.MapTileRectangleInWorldCoordinates.X < MinViewportCenterX)
                    MinViewportCenterX = mapTile.MapTileRectangleInWorldCoordinates.X;

                if (mapTile.MapTileRectangleInWorldCoordinates.Bottom > MaxViewportCenterY)
                    MaxViewportCenterY = mapTile.MapTileRectangleInWorldCoordinates.Bottom;

                if (mapTile.MapTileRectangleInWorldCoordinates.Y < MinViewportCenterY)
                    MinViewportCenterY = mapTile.MapTileRectangleInWorldCoordinates.Y;
            }
        }

        if (HasCenteredViewportAccumulatedTime < 1 && World.Instance.AllCityMapNodes.Count > 0)
        {
            World.Instance.CenterOnCurrentSelectedUnit(false, true);
            HasCenteredViewportAccumulatedTime += Instance.GameDeltaTime;
        }

        if (Zoom < MaxZoom)
            zoom = MaxZoom;

        if (ShouldDrawCityMap)
        {
            for (int i = 0; i < World.Instance.AllCityMapNodes.Count; i++)
            {
                CityMapNode node = World.Instance.AllCityMapNodes[i];
                if (!node.CalculateShouldDraw())
                    continue;
                if (node.Bounds.ContainsPoint(ZenmevelMouseInput.Instance.WorldPoint))
                {
                    WorldMapTile.CityMapNodeBeingHoveredOver = node;
                    break;
                }
            }

            for (int i = 0; i < World.Instance.AllCityMapNodes.Count; i++)
            {
                CityMapNode node = World.Instance.AllCityMapNodes[i];
                if (!node.CalculateShouldDraw())
                    continue;
                node.Render(renderer, shouldSuppressOverlay);
            }
        }
        else
        {
            //find out where the mouse is
            ZenmevelPoint mapPoint = TranslateNonIsometricWorldMapCoordinatesToIsometricWorldMapTileCoordinates(ZenmevelMouseInput.Instance.WorldPoint);
            WorldMapTile hoveredTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(mapPoint);
            if(hoveredTile != null && hoveredTile.GetMutable(false).FogOfWarStateShared == FogOfWarState.NeverSeen) //don't allow hovering on no fog of war tiles
                hoveredTile = null;
            
            for (int i = 0; i < World.Instance.AllGameEntities.Count; i++)
            {
                GameEntity entity = World.Instance.AllGameEntities[i];
                if (WorldMapTile.EntityBeingHoveredOver == null)
                {
                    if (hoveredTile != null && hoveredTile.MutableOfficial.EntityOnThisTile == entity && hoveredTile.GetMutable(false).FogOfWarStateShared != FogOfWarState.NeverSeen && !entity.GetMutable(false).RobotOnly_GetEffectiveIsInvisible())
                        WorldMapTile.EntityBeingHoveredOver = entity; //if the mouse is hovering over the tile, and the hovered tile has something on it, that thing is considered for hovering purposes. This allows you more to involve clicking on a block rather than trying to find a really small exo
                }

                if (WorldMapTile.EntityBeingHoveredOver != null && World.Instance.LocalSelectedEntityID == -1)
                {
                    break;
                }
            }

            if (WorldMapTile.EntityBeingHoveredOver == null)
                WorldMapTile.TileBeingHoveredOver = hoveredTile;

            ZenmevelSparseLookup<int, float> weaponAOEDict = null;
            GameEntity exoEntity = World.Instance.GetLocalExoEntity();

            if (exoEntity != null)
            {
                AIMutableGameEntityData exoMutable = exoEntity.GetMutable(false);

                if (MissionSidebarWindow.Instance.HadAbilityMouseoverSinceLastCheck != AbilityType.None)
                {
                    if (Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeEnemyAttackRanges] == InputSource.None)
                    {
                        int range = 0;
                        if (MissionSidebarWindow.Instance.HadAbilityMouseoverSinceLastCheck == AbilityType.Whistle)
                            range = exoMutable.GetUnitScopeStatInt(ModuleEffectType.IncreaseSensorRange);
                        else if (MissionSidebarWindow.Instance.HadAbilityMouseoverSinceLastCheck == AbilityType.SelfDestruct)
                            range = 4;

                        if(range > 0)
                        {
                            List<WorldMapTile> tiles = World.Instance.FillWorkingTilesInRange(exoEntity, exoMutable.CurrentMapTile, false,
                                                                                          range, false, false, true, null,
                                                                                          WorkingTilesInRangeUsage.WorldMapDisplay);

                            for(int i = 0; i < tiles.Count; i++)
                                tiles[i].DisplayOverlayType = DisplayOverlayType.EnemyAttack;
                            World.Instance.ReleaseWorkingTilesResult(WorkingTilesInRangeUsage.WorldMapDisplay);
                        }   
                    }
                    MissionSidebarWindow.Instance.HadAbilityMouseoverSinceLastCheck = AbilityType.None;
                }
                else if (MissionSidebarWindow.Instance.HadWeaponIndexMouseoverSinceLastCheck != RingMenuItemType.Length)
                {
                    if (Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeEnemyAttackRanges] == InputSource.None)
                    {
                        EntitySystem weaponSystem = MissionSidebarWindow.Instance.HadWeaponIndexMouseoverSinceLastCheck.GetSystemFrom(exoEntity, false);

                        if (weaponSystem != null)
                        {
                            int range = weaponSystem.GetMutable(false).GetEffectiveAttackRange();
                            if(range > 0)
                            {
                                ZenmevelPoint locationHere = exoMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint();

                                for (int x = -range; x <= range; x++)
                                {
                                    for (int y = -range; y <= range; y++)
                                    {
                                        WorldMapTile targetTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(locationHere.X + x, locationHere.Y + y);

                                        if (targetTile == null) //skip
                                            continue;

                                        if (!World.Instance.GetCanEntityShootAtTileNow(exoEntity, weaponSystem,
                                                                                        targetTile, false, true, false, false))
                                            continue;

                                        targetTile.DisplayOverlayType = DisplayOverlayType.PlayerAttack_RangeDisplay;
                                    }
                                }
                            }
                        }
                    }
                    MissionSidebarWindow.Instance.HadWeaponIndexMouseoverSinceLastCheck = RingMenuItemType.Length;
                }    
                else
                {
                    if (Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeEnemyDetectionRanges] != InputSource.None)
                    {
                        if (WorldMapTile.EntityBeingHoveredOver != null
                            && WorldMapTile.EntityBeingHoveredOver != exoEntity)
                        {
                            AIMutableGameEntityData entityMutable = WorldMapTile.EntityBeingHoveredOver.GetMutable(false);
                            if ((entityMutable.GetEffectiveAlertConditionType() & AlertConditionType.LineOfSightOnPlayerUnit) == AlertConditionType.LineOfSightOnPlayerUnit)
                            {
                                int range = World.Instance.Difficulty.EnemyAlertRange + entityMutable.GetUnitScopeStatInt(ModuleEffectType.IncreaseAlertCausingRange);

                                ZenmevelPoint hisLocation = entityMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint();

                                for (int x = -range; x <= range; x++)
                                {
                                    for (int y = -range; y <= range; y++)
                                    {
                                        WorldMapTile targetTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(hisLocation.X + x, hisLocation.Y + y);

                                        if (targetTile == null) //skip
                                            continue;

                                        if (targetTile.GetManhattanTo(entityMutable) > range)
                                            continue;

                                        {
                                            if (!World.Instance.IsLineOfSightBetweenPoints(false, entityMutable.CurrentMapTile,
                                                                                           targetTile, WorldMapTile.EntityBeingHoveredOver)
                                                && !World.Instance.IsSecondaryAlertsLineOfSightBetweenPoints(false, entityMutable.CurrentMapTile,
                                                                                                             targetTile))
                                                continue;
                                        }

                                        targetTile.DisplayOverlayType = DisplayOverlayType.EnemyDetection;
                                        targetTile.DisplayOverlayScale = 1f;
                                    }
                                }
                            }
                        }
                    }
                    
                    if (Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeEnemyAttackRanges] != InputSource.None)
                    {
                        WorldMapTile controlCentroid = null;
                        int centerRange = 0;

                        if (WorldMapTile.EntityBeingHoveredOver != null
                            && WorldMapTile.EntityBeingHoveredOver != exoEntity)
                        {
                            AIMutableGameEntityData entityMutable = WorldMapTile.EntityBeingHoveredOver.GetMutable(false);
                            if (entityMutable.CurrentMapTile != null)
                            {
                                EntitySystem allGunsIfPossible = entityMutable.GetBiggestGunICouldFireIfNotDisabled();
                                if (WorldMapTile.EntityBeingHoveredOver.TypeData.DisplayAOESplashRangeInsteadOfAttackRangeWhenControlHeld
                                    || WorldMapTile.EntityBeingHoveredOver.TypeData.DisplayEMPRangeInsteadOfAttackRangeWhenControlHeld)
                                {
                                    if (entityMutable.CurrentMapTile != null)
                                    {
                                        if (WorldMapTile.EntityBeingHoveredOver.TypeData.DisplayAOESplashRangeInsteadOfAttackRangeWhenControlHeld
                                            && allGunsIfPossible != null)
                                        {
                                            centerRange = allGunsIfPossible.GetMutable(false).GetEffectiveSplashDamageRadius();
                                            controlCentroid = entityMutable.CurrentMapTile;
                                        }
                                        else if (WorldMapTile.EntityBeingHoveredOver.TypeData.DisplayEMPRangeInsteadOfAttackRangeWhenControlHeld)
                                        {
                                            centerRange = WorldMapTile.EntityBeingHoveredOver.TypeData.EMPOnDeath_Range;
                                            controlCentroid = entityMutable.CurrentMapTile;
                                        }
                                    }
                                }
                                else if (allGunsIfPossible != null)
                                {
                                    ZenmevelPoint hisLocation = entityMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint();
                                    int range = allGunsIfPossible.GetMutable(false).GetEffectiveAttackRange();
                                    
                                    for (int x = -range; x <= range; x++)
                                    {
                                        for (int y = -range; y <= range; y++)
                                        {
                                            WorldMapTile targetTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(hisLocation.X + x, hisLocation.Y + y);

                                            if (targetTile == null) //skip
                                                continue;

                                            if (!World.Instance.GetCanEntityShootAtTileNow(WorldMapTile.EntityBeingHoveredOver, allGunsIfPossible,
                                                                                            targetTile, false, true, false, false))
                                                continue;

                                            targetTile.DisplayOverlayType = DisplayOverlayType.EnemyAttack;
                                        }
                                    }
                                }
                            }
                        }
                        else if (WorldMapTile.TileBeingHoveredOver != null 
                            && WorldMapTile.TileBeingHoveredOver.MutableOfficial.TypeData.AlertsEnemiesWithinXFloodRangeWhenExoStandsOnIt > 0)
                        {
                            centerRange = WorldMapTile.TileBeingHoveredOver.MutableOfficial.TypeData.AlertsEnemiesWithinXFloodRangeWhenExoStandsOnIt;
                            controlCentroid = WorldMapTile.TileBeingHoveredOver;
                        }

                        if (centerRange > 0 && controlCentroid != null)
                        {
                            List<WorldMapTile> tiles = World.Instance.FillWorkingTilesInRange(null, controlCentroid, false, centerRange,
                                                                                              false, false, true, null, WorkingTilesInRangeUsage.Tile_RenderBackgroundCheckForOverlay);

                            for (int i = 0; i < tiles.Count; i++)
                                tiles[i].DisplayOverlayType = DisplayOverlayType.EnemyAttack;
                            World.Instance.ReleaseWorkingTilesResult(WorkingTilesInRangeUsage.Tile_RenderBackgroundCheckForOverlay);
                        }
                    }
                    WorldMapTile controlObject = null;
                    if (WorldMapTile.TileBeingHoveredOver != null)
                        controlObject = WorldMapTile.TileBeingHoveredOver;
                    else if (WorldMapTile.EntityBeingHoveredOver != null)
                        controlObject = WorldMapTile.EntityBeingHoveredOver.GetMutable(false).CurrentMapTile;

                    if (controlObject != null)
                    {

                        bool showExpanded = Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] != InputSource.None,
                             doingFire = Instance.ActiveKeyBinds[(int)KeyBind.AltFireModifier_HoldForAlternateFire] != InputSource.None;

                        EntitySystem weaponSystem = exoEntity.LastRingMenuItemType.GetSystemFrom(exoEntity, false);
                        if (weaponSystem != null 
                            && weaponSystem.TypeData.Category == EntitySystemCategory.Weapon)
                        {
                            if (World.Instance.GetCanEntityShootAtTileNow(exoEntity, weaponSystem, 
                                                                          controlObject, false, showExpanded, true, false))
                            {
                                //show the current AOE for the weapon, as if it were shot at the item under the mouse
                                weaponAOEDict = weaponSystem.GetTilesAffectedByAOE(
                                                                    false, controlObject, doingFire);

                                //now, with this reflecting the mouse as its target, for bonus credit highlight a bunch of things in a zone around where it's being centered
                                //that aren't actually eligible to be hit
                                AIMutableSystemData systemMutable = weaponSystem.GetMutable(false);
                                int maxRadius = systemMutable.GetMaxAreaToCheckForSplashRadius();
                                WorldMapTile baseTileForSplash = systemMutable.GetBaseTileForSplash(controlObject);

                                if (maxRadius <= 0)
                                {
                                    baseTileForSplash.DisplayOverlayType = DisplayOverlayType.PlayerAttack_EligibleAndInRange;
                                    baseTileForSplash.DisplayOverlayScale = 1f;
                                }
                                else
                                {
                                    ZenmevelPoint baseLocationHere = baseTileForSplash.GetWorldCoordinatesAsZenmevelPoint();

                                    for(int x = -maxRadius; x <= maxRadius; x++)
                                    {
                                        for (int y = -maxRadius; y <= maxRadius; y++)
                                        {
                                            WorldMapTile targetTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(baseLocationHere.X + x, baseLocationHere.Y + y);

                                            if (targetTile == null) //skip
                                                continue;

                                            switch(targetTile.DisplayOverlayType)
                                            {
                                                case DisplayOverlayType.None:
                                                case DisplayOverlayType.PlayerAttack_AOESplash:
                                                    break;
                                                case DisplayOverlayType.EnemyAttack:
                                                    if (doingFire && weaponSystem.TypeData.AreaOfEffect_Type == AOEType.Line)
                                                        break;
                                                    else
                                                        continue;
                                                default:
                                                    continue;
                                            }

                                            if (weaponAOEDict[targetTile.MapTilePrimaryKeyID] <= 0f)
                                                continue; //skip, even if it's in range

                                            targetTile.DisplayOverlayType = DisplayOverlayType.PlayerAttack_AOESplash;
                                            targetTile.DisplayOverlayScale = weaponAOEDict[targetTile.MapTilePrimaryKeyID];
                                        }
                                    }
                                }
                            }
                            else if (World.Instance.GetCanEntityShootAtTileNow(exoEntity, weaponSystem, 
                                                                               controlObject, false, showExpanded, true, true))
                            {
                                if (controlObject.DisplayOverlayType == DisplayOverlayType.None) //we might have already been set as the AOE, which overrides this
                                    controlObject.DisplayOverlayType = DisplayOverlayType.PlayerAttack_EligibleButOutOfRange;
                            }
                        }
                    }

                    if (Instance.ActiveKeyBinds[(int)KeyBind.HoldToSeeAttackRangesAndGroundFire] != InputSource.None)
                    {
                        exoMutable = exoEntity.GetMutable(false);
                        
                        EntitySystem weaponSystem = exoEntity.LastRingMenuItemType.GetSystemFrom(exoEntity, false);
                        if (exoMutable.CurrentMapTile != null 
                            && weaponSystem != null 
                            && weaponSystem.TypeData.Category == EntitySystemCategory.Weapon)
                        {
                            ZenmevelPoint locationHere = exoMutable.CurrentMapTile.GetWorldCoordinatesAsZenmevelPoint();
                            int range = weaponSystem.GetMutable(false).GetEffectiveAttackRange();
                            for (int x = -range; x <= range; x++)
                            {
                                for (int y = -range; y <= range; y++)
                                {
                                    WorldMapTile targetTile = World.Instance.FindMapTileAtWorldMapLocationInWorldMapCoordinates(locationHere.X + x, locationHere.Y + y);

                                    if (targetTile == null) //skip
                                        continue;
                                    
                                    if (targetTile.DisplayOverlayType != DisplayOverlayType.None)
                                        continue; //we've already been set for something more important; skip it

                                    if (targetTile == exoMutable.CurrentMapTile)
                                        continue; //skip this one so that it doesn't say we can shoot ourselves

                                    if (!World.Instance.GetCanEntityShootAtTileNow(exoEntity, weaponSystem,
                                                                                    targetTile, false, true, false, false))
                                        continue;

                                    targetTile.DisplayOverlayType = DisplayOverlayType.PlayerAttack_RangeDisplay;
                                }
                            }
                        }
                    }
                }
            }

            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                mapTile.RenderBackground(renderer, shouldSuppressOverlay, false, weaponAOEDict);
            }

            #region render
            FloorTypeData.random.ReinitializeWithSeed(World.Instance.MapRandomSeed + World.Instance.MissionFromCityMapNodeID); //always the same each frame
            CurrentFloorData = FloorTypeData.List[FloorTypeData.random.Next(0, FloorTypeData.List.Count)];
            CurrentFloorEdgeData = FloorEdgeTypeData.List[FloorTypeData.random.Next(0, FloorEdgeTypeData.List.Count)];
            imgFog.CheckIfNeedsToLoad();

            #region floor stuff
            workingTilesA.Clear();
            workingTilesB.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.ShouldRenderFloor
                    && mapTile.MutableOfficial.FogOfWarStateShared != FogOfWarState.SeenButNoCurrentVision
                    && mapTile.MutableOfficial.FogOfWarStateShared != FogOfWarState.SeenButNoCurrentVisionButBotsCanShootYouFromIt)
                    workingTilesA.Add(mapTile);
                else if (mapTile.ShouldRenderFloor
                    && (mapTile.MutableOfficial.FogOfWarStateShared == FogOfWarState.SeenButNoCurrentVision
                     || mapTile.MutableOfficial.FogOfWarStateShared == FogOfWarState.SeenButNoCurrentVisionButBotsCanShootYouFromIt))
                    workingTilesB.Add(mapTile);
            }

            Color fowColor = ColorMath.FogOfWarGray;
            if (Instance.GameSettings.FogOfWarDimness < 100)
            {
                float intensity = Instance.GameSettings.FogOfWarDimness / 100f;
                if (intensity >= 0f)
                {
                    if (fowColor.r < 1f)
                    {
                        float diff = 1f - fowColor.r;
                        diff *= intensity;
                        fowColor.r = 1f - diff;
                    }
                    if (fowColor.g < 1f)
                    {
                        float diff = 1f - fowColor.g;
                        diff *= intensity;
                        fowColor.g = 1f - diff;
                    }
                    if (fowColor.b < 1f)
                    {
                        float diff = 1f - fowColor.b;
                        diff *= intensity;
                        fowColor.b = 1f - diff;
                    }
                }
            }

            CrossTileRenderHelper(workingTilesA, CurrentFloorData.Image,
                                  false, false, 0,
                                  true, true,
                                  ColorMath.White, ShaderType.Normal,
                                  DrawLayer.WorldMap_FloorBySeries);
            CrossTileRenderHelper(workingTilesB, CurrentFloorData.Image,
                                  false, false, 0,
                                  true, true,
                                  fowColor, ShaderType.Normal,
                                  DrawLayer.WorldMap_FloorFogOfWarBySeries);
            if (!Instance.GameSettings.DisableFog)
            {
                FogUVX += 60f * Instance.GameDeltaTime;
                FogUVY += 10f * Instance.GameDeltaTime;
                while (FogUVX > 1024)
                    FogUVX -= 1024;
                while (FogUVY > 1024)
                    FogUVY -= 1024;
                NextCTLUVX = FogUVX;
                NextCTLUVY = FogUVY;
                CrossTileRenderHelper(workingTilesA, imgFog,
                                      false, false, 0,
                                      true, true,
                                      ColorMath.White, ShaderType.Normal,
                                      DrawLayer.WorldMap_LargeDebrisBySeries);
                CrossTileRenderHelper(workingTilesB, imgFog,
                                      false, false, 0,
                                      true, true,
                                      ColorMath.FogOfWarGray, ShaderType.Normal,
                                      DrawLayer.WorldMap_LargeDebrisBySeries);
                NextCTLUVX = 0;
                NextCTLUVY = 0;
            }
            #endregion floor stuff
            #region exploratory
            workingTilesA.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++) //now the exploratory cursor
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.GetShouldHaveExploratoryCrosshair())
                    workingTilesA.Add(mapTile);
            }
            Color flashColor;
            if (Instance.GameSettings.ReduceVisualStimulation)
                flashColor = ColorMath.White;
            else
                flashColor = new Color( 0.6f + Mathf.Sin(Time.time * 8f) * 0.4f, 0.6f + Mathf.Sin(Time.time * 5f) * 0.4f, 0.6f + Mathf.Sin(Time.time * 12f) * 0.4f );
            SingleTileRenderHelper(workingTilesA, imgUnexploredBoundary, (-64), (-64), flashColor,
                                   DrawLayer.WorldMap_FogOfWarHighBySeries);
            #endregion exploratory
            #region boundary and bottom edge
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                mapTile.ShouldRenderCeilingBorder = false;
                if (mapTile.ShouldRenderCeiling)
                {
                    //only call it a boundary if it has at least one visible floor neighbor
                    if (!((mapTile.MapTileToNorth == null || !mapTile.MapTileToNorth.ShouldRenderFloor || mapTile.MapTileToNorth.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToSouth == null || !mapTile.MapTileToSouth.ShouldRenderFloor || mapTile.MapTileToSouth.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToEast == null || !mapTile.MapTileToEast.ShouldRenderFloor || mapTile.MapTileToEast.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToWest == null || !mapTile.MapTileToWest.ShouldRenderFloor || mapTile.MapTileToWest.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)))
                        mapTile.ShouldRenderCeilingBorder = true;
                    else if (!((mapTile.MapTileToNorth == null || mapTile.MapTileToNorth.MapTileToEast == null 
                                        || !mapTile.MapTileToNorth.MapTileToEast.ShouldRenderFloor 
                                        || mapTile.MapTileToNorth.MapTileToEast.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToNorth == null || mapTile.MapTileToNorth.MapTileToWest == null 
                                        || !mapTile.MapTileToNorth.MapTileToWest.ShouldRenderFloor 
                                        || mapTile.MapTileToNorth.MapTileToWest.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToSouth == null || mapTile.MapTileToSouth.MapTileToEast == null 
                                        || !mapTile.MapTileToSouth.MapTileToEast.ShouldRenderFloor 
                                        || mapTile.MapTileToSouth.MapTileToEast.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)
                        && (mapTile.MapTileToSouth == null || mapTile.MapTileToSouth.MapTileToWest == null 
                                        || !mapTile.MapTileToSouth.MapTileToWest.ShouldRenderFloor 
                                        || mapTile.MapTileToSouth.MapTileToWest.MutableOfficial.FogOfWarStateShared == FogOfWarState.NeverSeen)))
                        mapTile.ShouldRenderCeilingBorder = true;
                }
            }

            if (Instance.GameSettings.DisableInternalWallMachinery)
            {
                workingTilesA.Clear();
                for (int i = 0, max = tilesToDraw.Count; i < max; i++)
                {
                    WorldMapTile mapTile = tilesToDraw[i];
                    if (mapTile.ShouldRenderCeilingBorder || mapTile.ShouldRenderCeiling)
                        workingTilesA.Add(mapTile);
                }
                CrossTileRenderHelper(workingTilesA, imgWallBoundary,
                                      false, false, 0,
                                      true, true, 2,
                                      ColorMath.Black, ShaderType.Normal,
                                      DrawLayer.WorldMap_CeilingHigherBySeries);
            }
            else
            {
                workingTilesA.Clear();
                workingTilesB.Clear();
                for (int i = 0, max = tilesToDraw.Count; i < max; i++)
                {
                    WorldMapTile mapTile = tilesToDraw[i];
                    if (mapTile.ShouldRenderCeilingBorder)
                        workingTilesA.Add(mapTile);
                    else if (mapTile.ShouldRenderCeiling)
                        workingTilesB.Add(mapTile);
                }
                CrossTileRenderHelper(workingTilesA, imgWallBoundary,
                                      false, false, 0,
                                      true, true, 2, 
                                      ColorMath.DarkestGray, ShaderType.Normal,
                                      DrawLayer.WorldMap_CeilingHigherBySeries);
                CrossTileRenderHelper(workingTilesB, imgWallBoundary,
                                      false, false, 0,
                                      true, true, 2,
                                      ColorMath.Black, ShaderType.Normal,
                                      DrawLayer.WorldMap_CeilingHigherBySeries);
            }
            #endregion boundary and bottom edge
            #region ceiling edges
            workingTilesA.Clear();
            workingTilesB.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.ShouldRenderFloor && (mapTile.MapTileToNorth == null || mapTile.MapTileToNorth.ShouldRenderCeiling))
                {
                    workingTilesA.Add(mapTile);
                }
            }
            CrossTileRenderHelper(workingTilesA, CurrentFloorEdgeData.HorizN,
                                  false, false, 0,
                                  true, false, 8,
                                  128, 32, 0, 0,
                                  ColorMath.White, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);
            CrossTileRenderHelper(workingTilesB, CurrentFloorEdgeData.HorizN,
                                  false, false, 0,
                                  true, false, 8,
                                  128, 32, 0, 0,
                                  ColorMath.FogOfWarGray, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);

            workingTilesA.Clear();
            workingTilesB.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.ShouldRenderFloor && (mapTile.MapTileToSouth == null || mapTile.MapTileToSouth.ShouldRenderCeiling))
                {
                    workingTilesA.Add(mapTile);
                }
            }
            CrossTileRenderHelper(workingTilesA, CurrentFloorEdgeData.HorizS,
                                  false, false, 0,
                                  true, false, 8,
                                  128, 32, 0, 96,
                                  ColorMath.White, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);
            CrossTileRenderHelper(workingTilesB, CurrentFloorEdgeData.HorizS,
                                  false, false, 0,
                                  true, false, 8,
                                  128, 32, 0, 96,
                                  ColorMath.FogOfWarGray, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);

            workingTilesA.Clear();
            workingTilesB.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.ShouldRenderFloor && (mapTile.MapTileToEast == null || mapTile.MapTileToEast.ShouldRenderCeiling))
                {
                    workingTilesA.Add(mapTile);
                }
            }
            CrossTileRenderHelper(workingTilesA, CurrentFloorEdgeData.VertE,
                                  false, false, 0,
                                  false, true, 8,
                                  32, 128, 96, 0,
                                  ColorMath.White, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);
            CrossTileRenderHelper(workingTilesB, CurrentFloorEdgeData.VertE,
                                  false, false, 0,
                                  false, true, 8,
                                  32, 128, 96, 0,
                                  ColorMath.FogOfWarGray, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);

            workingTilesA.Clear();
            workingTilesB.Clear();
            for (int i = 0, max = tilesToDraw.Count; i < max; i++)
            {
                WorldMapTile mapTile = tilesToDraw[i];
                if (mapTile.ShouldRenderFloor && (mapTile.MapTileToWest == null || mapTile.MapTileToWest.ShouldRenderCeiling))
                {
                    workingTilesA.Add(mapTile);
                }
            }
            CrossTileRenderHelper(workingTilesA, CurrentFloorEdgeData.VertW,
                                  false, false, 0,
                                  false, true, 8,
                                  32, 128, 0, 0,
                                  ColorMath.White, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);
            CrossTileRenderHelper(workingTilesB, CurrentFloorEdgeData.VertW,
                                  false, false, 0,
                                  false, true, 8,
                                  32, 128, 0, 0,
                                  ColorMath.FogOfWarGray, ShaderType.Normal,
                                  DrawLayer.WorldMap_CeilingHighBySeries);
            #endregion ceiling edges
            #region unit playback
            tilesToDraw.Clear();
            if (World.Instance.PlaybackActionReplayCurrentEntity != null
                && World.Instance.OfficialActionReplaysToPlay.Count > 0)
            {
                ActionReplay actionReplay = World.Instance.OfficialActionReplaysToPlay[0];
                if (actionReplay.ActingEntityPositionIsForProjectile
                    && actionReplay.ActingEntitySystem.TypeData.RangedAttackBeam != null)
                {
                    //this is a ranged attack beam! That means we're going to be drawing something rather longer than one tile
                    ZenmevelPoint start = actionReplay.ActingEntity.CalculateDrawLocation(),
                               end = actionReplay.TargetTileEffective.CalculateCenterPoint();
                    start.Y -= 64; //the shots look better coming from slightly higher up, as if from the barrel of the gun
                    if(actionReplay.ActingEntitySystem.TypeData.WaveAroundRangedAttackBeam)
                    {
                        start.X += Mathf.RoundToInt(-10f + Mathf.Sin(Time.time * 5f) * 10f);
                        start.Y += Mathf.RoundToInt(-15f + Mathf.Sin(Time.time * 6f) * 15f);
                        end.X += Mathf.RoundToInt(-40f + Mathf.Sin(Time.time * 10f) * 40f);
                        end.Y += Mathf.RoundToInt(-60f + Mathf.Sin(Time.time * 15f) * 60f);
                    }
                    float radiusOfBeam = 0.1f + actionReplay.TimeProgressNonSim;
                    if (radiusOfBeam > 1f)
                        radiusOfBeam = 1f;
                    if (start.Y == end.Y)
                        start.Y--; //just so that the beam doesn't warp out of existence if it is a straight line horizontally
                    renderer.DrawLineAngled(start.X, start.Y, end.X, end.Y, actionReplay.ActingEntitySystem.TypeData.RangedAttackBeam.SpriteHeight * radiusOfBeam,
                                            Color.white, ShaderType.Additive, actionReplay.ActingEntitySystem.TypeData.RangedAttackBeam, 0, 0,
                                            UVUseType.ExtendedStretched, DrawIn.GameUnits, true, true, 
                                            AnchorLocation.Length, DrawLayer.WorldMap_LargeDebrisBySeries);
                }
                else if (actionReplay.ActingEntityPositionHasBeenSet
                    && actionReplay.ActingEntityPositionIsForProjectile
                    && actionReplay.ActingEntitySystem.TypeData.RangedAttackAnimator != null
                    && !actionReplay.HasDoneThePassTheHalfwayPointAction) //this part is entirely rendering based, which is why we put the check for whether the action replay has been passed
                {
                    renderer.DrawImage(actionReplay.ActingEntitySystem.TypeData.RangedAttackAnimator.Image,
                                        actionReplay.ActingEntityPosition.X, actionReplay.ActingEntityPosition.Y, ColorMath.White, 
                                        ShaderType.Normal, actionReplay.AngleForProjectile, 0f, false, false, false, DrawFrom.CenterGameUnits, AnchorLocation.Center,
                                        DrawLayer.WorldMap_LargeDebrisBySeries);
                }
            }
            #endregion unit playback
            #endregion render
        }
    }
    #endregion DrawWorldMap
}
#endregion
