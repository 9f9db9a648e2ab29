/*
 * Runs the game's per-frame and per-simulation-step work: non-sim animations and effect lists,
 * image streaming, music and ambience, sound volume, queued abilities, and the building of each
 * drawn frame. The other methods pick shaders and materials, spawn floating text and debris,
 * unload textures and show popups. UpdateStreaming sets LoadingImageCount, and
 * UpdateNonFixedAnimations reads it to decide whether the head cross-chunk effect may advance only
 * while it is fading out. UpdateNonFixedAnimations clears hasUpdatedCrossChunkEffects and
 * UpdateCrossChunkEffects sets it, so the effect queue advances at most once per animation update.
 * Lists whose entries finish are pruned inside the loop that updates them, with the index adjusted
 * so that no entry is skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

//NOTE: Things are all public right now because inconsistent access levels are a lot more trouble than they are worth at this point.
//Once we're actually to, you know, /release/ something, we should change those access levels in the code.
//But, uh, for the moment: Yeah, public = no problem, lol
public partial class Game
{
    //Whether or not this sound is still playing from the last time it played
    public bool IsSoundPotentiallyPlaying(string Filename)
    {
        // A sound counts as playing if its clip started less than 200 ms ago, or less than the
        // clip's length ago. A filename that was never played, a null entry or an entry with no
        // clip counts as not playing. Example: a 1.5 s clip started 0.9 s ago returns true from
        // the second test.
        if (!InstantSounds.ContainsKey(Filename))
            return false;

        RefPair<AudioClip, System.DateTime> Info = InstantSounds[Filename];
        if (Info == null || Info.LeftItem == null)
            return false;

        // The 200 ms window gives true even for clips shorter than that. For example, a 0.05 s
        // clip started 0.1 s ago still counts as playing.
        if (System.DateTime.Now.Subtract(Info.RightItem).TotalMilliseconds < 200)
            return true;
        if (System.DateTime.Now.Subtract(Info.RightItem).TotalSeconds < Info.LeftItem.length)
            return true;

        return false;
    }

    //NOTE: This is an rough, quick, dirty way of doing this, but I doubt that in /practice/ we'd
    //ever actually pick one that was already full.    We're using so few at the moment.
    public static GameObject GetFirstAvailableSoundObject()
    {
        // Scans soundObjs in array order and returns the first slot that exists, has an audio
        // component and is not playing. It returns null when every slot is missing or busy, so
        // callers must handle null.
        GameObject SoundObject;

        for ( int i = 0; i < Instance.soundObjs.Length; i++)
        {
            SoundObject = Instance.soundObjs[i];

            if (SoundObject == null || SoundObject.audio == null || SoundObject.audio.isPlaying)
                continue;

            return SoundObject;
        }

        return null;
    }

    /// <summary>
    /// Picks the settings volume for the category. General and interface sounds share the sound
    /// volume, ambience has its own volume, and both voice types use the voice volume, with loud
    /// voice at 1.5 times that.
    /// </summary>
    public static float GetVolume(SoundType Type, string Filename)
    {
        float Result;
        switch (Type)
        {
            case SoundType.GeneralSound:
                Result = (Game.Instance.GameSettings.EffectiveSoundVolume);
                break;
            case SoundType.Interface:
                Result = (Game.Instance.GameSettings.EffectiveSoundVolume);
                break;
            case SoundType.Ambience:
                Result = (Game.Instance.GameSettings.EffectiveAmbientTrackVolume);
                break;
            case SoundType.VoiceNormal:
                Result = (Game.Instance.GameSettings.EffectiveVoiceTrackVolume);
                break;
            case SoundType.VoiceLoud:
                Result = (Game.Instance.GameSettings.EffectiveVoiceTrackVolume * 1.5f);
                break;
            default:
                // An unlisted SoundType throws instead of playing at some default level.
                throw new Exception("Unknown sound type!");
        }

        // Every category is scaled to 80% and then capped at 1. Examples: loud voice at a voice
        // volume of 0.9 gives 1.35, then 1.08, then 1; a general sound at 1.0 gives 0.8.
        Result *= 0.8f; 
        
        if (Result > 1f)
            Result = 1f;
        return Result;
    }

    public void PlayNewAmbientTrack(string PartialFilename)
    {
        // The old track is destroyed before the new one is built, so currentAmbientTrack never
        // holds more than one ambient track.
        if (currentAmbientTrack != null)
        {
            currentAmbientTrack.Destroy();
            currentAmbientTrack = null;
        }
        currentAmbientTrack = new GameAmbientTrack(PartialFilename, 1f, 1f);
    }

    /// <summary>
    /// Runs once per animation update, outside the fixed simulation step. It always advances the
    /// GUI, fades, main menu panning and the short-lived effect lists. When the loading window
    /// wants to show, it stops after the cross-chunk effect; otherwise it goes on to the world,
    /// machine, map tile and entity updates.
    /// </summary>
    public void UpdateNonFixedAnimations()
    {
        ZenmevelGUIManager.Instance.UpdateNonSim();
        NonWindowFadeDisplayTypeData.UpdateAllNonSim();
        // Cleared here so that the UpdateCrossChunkEffects calls below, and any other calls before
        // the next update, run its body at most once.
        hasUpdatedCrossChunkEffects = false;
        if ( Instance.RunStatus == RunStatus.GameStart )
        {
            // The main menu image pans back and forth within half the spare width of a 2048-wide
            // image. Example: a screen 1920 wide gives (2048-1920)>>1 = 64, so the offset moves by
            // GameDeltaTime*0.5 per update, bouncing between -64 and 64.
            int MaxHalfImageSize = (2048 - GetScreenWidth())>>1;
            
            if ( MainMenuImageIsMovingLeft )
            {
                MainMenuImageOffset -= Instance.GameDeltaTime * 0.5f;
                if ( MainMenuImageOffset <= -MaxHalfImageSize )
                {
                    MainMenuImageOffset = -MaxHalfImageSize;
                    MainMenuImageIsMovingLeft = false;
                }
            }
            else
            {
                MainMenuImageOffset += Instance.GameDeltaTime * 0.5f;
                if ( MainMenuImageOffset >= MaxHalfImageSize )
                {
                    MainMenuImageOffset = MaxHalfImageSize;
                    MainMenuImageIsMovingLeft = true;
                }
            }
        }
        
        
        //remove any old ones
        NonSimFloatingText Txt;
        // The loops below share one pattern: an entry whose update reports it is done (for debris,
        // a RemainingTimeToLive at or below zero) is removed in place. The i-- makes the next pass
        // look at the element that slid into the freed slot, which would otherwise be skipped.
        for ( int i = 0; i < NonSimFloatingTexts.Count; i++ )
        {
            Txt = NonSimFloatingTexts[i];
            if ( !Txt.UpdateNonSim() )
            {
                NonSimFloatingTexts.RemoveAt(i);
                i--;
            }
        }
        for ( int i = 0; i < NonSimEffectsBackground.Count; i++ )
        {
            NonSimEffect Effect = NonSimEffectsBackground[i];
            if ( !Effect.UpdateNonSim() )
            {
                NonSimEffectsBackground.RemoveAt(i);
                i--;
            }
        }
        for ( int i = 0; i < NonSimEffectsPreCentral.Count; i++ )
        {
            NonSimEffect Effect = NonSimEffectsPreCentral[i];
            if ( !Effect.UpdateNonSim() )
            {
                NonSimEffectsPreCentral.RemoveAt(i);
                i--;
            }
        }
        for ( int i = 0; i < NonSimEffectsPreForeground.Count; i++ )
        {
            NonSimEffect Effect = NonSimEffectsPreForeground[i];
            if ( !Effect.UpdateNonSim() )
            {
                NonSimEffectsPreForeground.RemoveAt(i);
                i--;
            }
        }
        for ( int i = 0; i < NonSimDebris.Count; i++ )
        {
            NonSimLargeDebris Debris = NonSimDebris[i];
            Debris.UpdateNonSim();
            if ( Debris.RemainingTimeToLive <= 0 )
            {
                NonSimDebris.RemoveAt(i);
                i--;
            }
        }

        // While the loading window wants to show, only the cross-chunk queue moves, and only for
        // an effect that is already fading out. Entity, machine, map and tile updates are skipped
        // this frame, and CurrentNonSimCycle does not advance.
        if ( LoadingWindow.Instance.WouldBeShownIfNotBlocked )
        {
            UpdateCrossChunkEffects(true);
            CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
            return;
        }









        EntitySystemTypeData.UpdateNonSim();
        World.Instance.ProcessNonSimStepOsOnAllMachines();
        // While UpdateStreaming reports images still loading, the head cross-chunk effect is held
        // unless it is already fading out.
        if( LoadingImageCount > 0 )
            UpdateCrossChunkEffects(true);
        else
            UpdateCrossChunkEffects(false);

        CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
        
        CurrentNonSimCycle++;

        // Wraps back to 0 once it passes 200,000,000, which keeps the counter well inside the int
        // range.
        if (CurrentNonSimCycle > 200000000)
            CurrentNonSimCycle = 0;

        WorldMapEntityDiffuse.Update();        
        // The corrupt-but-enterable diffuse animates only when ReduceVisualStimulation is off; the
        // entity diffuse always animates.
        if (!Instance.GameSettings.ReduceVisualStimulation)
            WorldMapCorruptButEnterableDiffuse.Update();

        for ( int i = 0; i < World.Instance.AllMapTilesInPlay.Count; i++ )
        {
            WorldMapTile Tile = World.Instance.AllMapTilesInPlay[i];
            Tile.UpdateNonSim();
        }
        GameEntityTypeData.UpdateNonSim();
    }
    
    public static int GetScreenWidth()
    {
        return Screen.width;
    }

    public static int GetScreenHeight()
    {
        return Screen.height;
    }

    /// <summary>
    /// Advances only the first queued cross-chunk effect and removes it once its UpdateNonSim
    /// returns true. When MustBeFadingOut or WaitUntilAllAssetsAreLoadedBeforeTryingToDraw is set,
    /// an effect that is not yet fading out is left untouched. CrossChunkEffect.UpdateStaticNonSim
    /// still runs even on a held frame.
    /// </summary>
    public void UpdateCrossChunkEffects(bool MustBeFadingOut)
    {
        if ( hasUpdatedCrossChunkEffects )
            return;
        // The flag stays set until UpdateNonFixedAnimations clears it, so a second call in between
        // returns at once.
        hasUpdatedCrossChunkEffects = true;

        CrossChunkEffect.UpdateStaticNonSim();
        if (QueuedCrossChunkEffects.Count > 0)
        {
            CrossChunkEffect Effect = QueuedCrossChunkEffects[0];
            if ( (MustBeFadingOut || WaitUntilAllAssetsAreLoadedBeforeTryingToDraw) && !Effect.IsFadingOut )
                return;
            if (Effect.UpdateNonSim())
                QueuedCrossChunkEffects.RemoveAt(0);
        }
    }

    public void UpdateStreaming() //called once per FRAME
    {

		ZenmevelAsyncFile.PerFrame(); //let that async class do whatever it wants to in this timeframe

        // RemainingMaxInProgress starts at the cap on concurrent loads, MAX_INPROGRESS_WWW. It is
        // forced to 0 during a cross-chunk exit.
        int HighPriLoadingBeforeStart=0, HighPriLoadingAfterStart=0, RemainingMaxInProgress = MAX_INPROGRESS_WWW;
        if (Instance.IsCrossChunkEffectExit)
            RemainingMaxInProgress = 0;
        LoadingImageCount = 0;

        // During a cross-chunk exit this whole block is skipped. Nothing new starts, finished
        // images stay listed, and LoadingImageCount stays 0.
        if ( GameImage.LoadingGameImages.Count > 0 && !IsCrossChunkEffectExit ) //only do the loading if we have some, FYI
        {
            //see how many high priority ones are there
            GameImage Img;
            // The first pass counts four things. HighPriLoadingBeforeStart counts every
            // high-priority image in the list. Images already loading raise LoadingImageCount and
            // use up slots. HighPriLoadingAfterStart counts high-priority images still waiting to
            // start.
            for (int i = 0; i < GameImage.LoadingGameImages.Count; i++)
            {
                Img = GameImage.LoadingGameImages[i];
                if ( Img.IsHighPriorityLoad )
                    HighPriLoadingBeforeStart++;
                if( Img.IsCurrentlyLoading )
                {
                    LoadingImageCount++;
                    RemainingMaxInProgress--;
                }    
                else
                {
                    if( Img.IsHighPriorityLoad )
                        HighPriLoadingAfterStart++;
                }
            }

            // The second pass starts images while slots remain. Any high-priority image still
            // waiting blocks normal images. Example: with a cap of 4, three images loading and two
            // high-priority images waiting, the one free slot can go only to a high-priority
            // image.
            for (int i = 0; i < GameImage.LoadingGameImages.Count; i++)
            {
                Img = GameImage.LoadingGameImages[i];

                //if it's loading, no no no
                if (Img.IsCurrentlyLoading || Img.CheckLoad())
                {
                    if (Img.CheckLoad())
                    {
                        // A finished image leaves the list, and i-- keeps the index on the element
                        // that moved into this slot.
                        GameImage.LoadingGameImages.RemoveAt(i);
                        i--;
                        continue;
                    }
                }
                else if (RemainingMaxInProgress > 0 && (HighPriLoadingAfterStart <= 0 || Img.IsHighPriorityLoad))
                {
                    //start this one up
                    if (Img.StartLoading())
                    {
                        // Each successful start uses a slot. Starting a high-priority image lowers
                        // the waiting count, so once none are waiting, later normal images in this
                        // same pass may start.
                        RemainingMaxInProgress--;
                        LoadingImageCount++;
                        if ( Img.IsHighPriorityLoad )
                            HighPriLoadingAfterStart--;
                    }
                }
                
                //if it failed to load, that will not trigger a retry, so skip it in the future
                if (Img.FailedToLoad || Img.Data.IsNullFile)
                {
                    GameImage.LoadingGameImages.RemoveAt(i);
                    i--;
                    continue;
                }
            }


        }
        // The published count covers every high-priority image listed at the start of this frame,
        // including ones already loading or finished, not just those still waiting.
        LoadingHighPriorityItems = HighPriLoadingBeforeStart;






        if (!IsUILess)
        {
            // Music is torn down completely when it is disabled or when no music table is loaded.
            if (GameSettings.DisableMusic || MusicTypeData.Lookup == null)
            {
                if (currentMusic != null)
                {
                    currentMusic.Destroy();
                    currentMusic = null;
                }
            }
            else
            {
                // The music type is chosen in priority order: the comic window first, then the
                // main menu, then a mission, else the city map. MusicIsPaused only pauses the
                // chosen track; it never changes the choice.
                bool MusicIsPaused = false;

                //Pick the music for the current state
                if (ComicWindow.Instance.ShouldBeDrawnNextGUIFrame)
                    currentMusicTypeData = MusicTypeData.Lookup[(int)MusicType.Comic];
                else if (RunStatus == RunStatus.GameStart)
                    currentMusicTypeData = MusicTypeData.Lookup[(int)MusicType.MainMenu];
                else
                {
                    if (World.Instance.GetIsInMission())
                        currentMusicTypeData = MusicTypeData.Lookup[(int)MusicType.Mission];
                    else
                        currentMusicTypeData = MusicTypeData.Lookup[(int)MusicType.CityMap];
                }

                if (DateTime.Now < MusicPausedUntil)
                    MusicIsPaused = true;
                if (currentMusicTypeData != null)
                {
                    // A track is replaced when it has finished or when the current state wants a
                    // different music type. MusicType.None leaves nothing playing.
                    if (currentMusic != null && (currentMusic.HasFinishedPlaying || currentMusic.MusicType != currentMusicTypeData.Type))
                    {
                        currentMusic.Destroy();
                        currentMusic = null;
                    }
                    if (currentMusic == null && currentMusicTypeData.Type != MusicType.None)
                    {
                        // Works as a shuffle bag: each name in MusicListFull is used once before
                        // any repeats. When the working list runs out it is refilled from the full
                        // list and shuffled three times with PermanentRandom.
                        if (currentMusicTypeData.MusicListWorking.Count <= 0)
                        {
                            currentMusicTypeData.MusicListWorking.AddRange(currentMusicTypeData.MusicListFull);
                            if (currentMusicTypeData.MusicListWorking.Count > 0)
                            {
                                    Configuration.Randomize(currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom);
                                    Configuration.Randomize(currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom);
                                    Configuration.Randomize(currentMusicTypeData.MusicListWorking, Configuration.PermanentRandom);
                            }
                        }
                        if (currentMusicTypeData.MusicListWorking.Count > 0)
                        {
                            // The name comes off the working list before the in-progress download
                            // check. If the limit is already reached, this pick goes unplayed and
                            // a later call takes the following name.
                            string MusicName = currentMusicTypeData.MusicListWorking[0];
                            currentMusicTypeData.MusicListWorking.RemoveAt(0);
                            if (Instance.inProgressWWWCount < MAX_INPROGRESS_WWW)
                                currentMusic = new GameMusic(MusicName, currentMusicTypeData.Type, 0.2f, 0.005f);
                        }
                    }
                    if (currentMusic != null)
                    {
                        // A track plays only when no multi-stage process runs and MusicPausedUntil
                        // has passed; otherwise Pause(0.2f) is called on every frame.
                        if (Instance.CurrentMultiStageProcess == MultiStageProcessType.None && !MusicIsPaused)
                            currentMusic.EnsurePlaying();
                        else
                            currentMusic.Pause(0.2f);
                    }
                }
            }

            if (currentAmbientTrack != null)
            {
                if (Instance.CurrentMultiStageProcess == MultiStageProcessType.None)
                    currentAmbientTrack.EnsurePlaying();
                else
                    currentAmbientTrack.Pause(0.2f);
                // A completed ambient track is destroyed and cleared. Nothing here restarts it, so
                // a new track only comes through PlayNewAmbientTrack.
                if (currentAmbientTrack.HasCompleted)
                {
                    currentAmbientTrack.Destroy();
                    currentAmbientTrack = null;
                }
            }
        }
        if (!IsUILess)
        {
            // No ambient track survives on the main menu or with sound disabled. This check runs
            // after the play logic above, so such a track is destroyed in the same frame.
            if (GameSettings.DisableSound || Instance.RunStatus == RunStatus.GameStart)
            {
                if (currentAmbientTrack != null)
                {
                    currentAmbientTrack.Destroy();
                    currentAmbientTrack = null;
                }
            }
        }
    }

    /// <summary>
    /// Only AlwaysCompressed changes the texture, through Unity's Texture2D.Compress with
    /// highQuality set to true. Every other type leaves the texture as it is.
    /// </summary>
    public void SetGameImageCompression(CompressionType Type, Texture2D Texture)
    {
        switch (Type)
        {
            case CompressionType.AlwaysCompressed:
                Texture.Compress(true);
                break;
            default:
                //don't do any other compression level (yet)
                break;
        }
    }

    /// <summary>
    /// Maps many ShaderType values onto fewer FinalShaderType values. The lighting and tint
    /// variants of Normal all become Normal. Additive types become Normal when
    /// DisableAdditiveBlending is set. Invalid and InvisibleAffectsLighting become DontDrawAtAll.
    /// </summary>
    public FinalShaderType GetFinalShaderType(ShaderType ShaderType )
    {
        switch ( ShaderType )
        {
            case ShaderType.Normal:
            case ShaderType.NormalAffectsLighting:
            case ShaderType.NormalImmuneToDiffuseOffsets:
            case ShaderType.TintOrthographic:
            case ShaderType.TintPerspective:
                return FinalShaderType.Normal;

            case ShaderType.Additive:
            case ShaderType.AdditiveAffectsLighting:
                if (Instance.GameSettings.DisableAdditiveBlending)
                    return FinalShaderType.Normal;
                return FinalShaderType.Additive;

            case ShaderType.PartialBlend:
                return FinalShaderType.PartialBlend;
            case ShaderType.Multiplicative:
                return FinalShaderType.Multiplicative;

            case ShaderType.InverseAdditive:
                return FinalShaderType.InverseAdditive;
            case ShaderType.InverseAdditiveWithAlpha:
                return FinalShaderType.InverseAdditiveWithAlpha;
            case ShaderType.InverseSubtractive:
                return FinalShaderType.InverseSubtractive;

            case ShaderType.Experimental:
                return FinalShaderType.Experimental;
            case ShaderType.ExperimentalCutoff:
                return FinalShaderType.ExperimentalCutoff;

            case ShaderType.HSV:
                return FinalShaderType.HSV;
            case ShaderType.HSVAdditive:
                return FinalShaderType.HSVAdditive;

            case ShaderType.Invalid:
            case ShaderType.InvisibleAffectsLighting:
                return FinalShaderType.DontDrawAtAll;
            default:
                // An unmapped value is reported through TellTheDeveloper and then treated as not
                // drawn, instead of throwing.
                ZenmevelDebugging.TellTheDeveloper("GetFinalShaderType: no switch definition for ShaderType: " + ShaderType );
                return FinalShaderType.DontDrawAtAll;
        }
    }

    /// <summary>
    /// Returns null when the image has no texture. Otherwise it fetches the next material of the
    /// matching kind from DelayedRenderer, keyed by the image ID and the texture.
    /// </summary>
    public Material GetMaterial( GameImage Img, FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        Texture2D Texture = Img.Texture;
        if ( Texture == null )
            return null; //for the null spritedata
        int id = Img.ID;


        switch ( ShaderType )
        {
            case FinalShaderType.Additive:
                return DelayedRenderer.GetNextMatAdditive(id, Texture);
            case FinalShaderType.Experimental:
                return DelayedRenderer.GetNextMatExperimental(id, Texture);
            case FinalShaderType.ExperimentalCutoff:
                return DelayedRenderer.GetNextMatExperimentalCutoff(id, Texture);
            case FinalShaderType.InverseAdditive:
                return DelayedRenderer.GetNextMatInverseAdditive(id, Texture);
            case FinalShaderType.InverseAdditiveWithAlpha:
                return DelayedRenderer.GetNextMatInverseAdditiveWithAlpha(id, Texture);
            case FinalShaderType.InverseSubtractive:
                return DelayedRenderer.GetNextMatInverseSubtractive(id, Texture);
            case FinalShaderType.Multiplicative:
                return DelayedRenderer.GetNextMatMultiplicative(id, Texture);
            case FinalShaderType.HSV:
                return DelayedRenderer.GetNextMatHSV(id, Texture);
            case FinalShaderType.HSVAdditive:
                return DelayedRenderer.GetNextMatHSVAdditive(id, Texture);
            case FinalShaderType.Normal:
            // DontDrawAtAll is not filtered out here; it gets the same normal material as Normal.
            // Only this kind splits into immediate and delayed materials.
            case FinalShaderType.DontDrawAtAll:
                if ( IsForImmediateDraw )
                    return DelayedRenderer.GetNextMatNormalImmediate(id, Texture);
                else
                    return DelayedRenderer.GetNextMatNormalDelayed(id, Texture);
            case FinalShaderType.PartialBlend:
                return DelayedRenderer.GetNextMatPartialBlend(id, Texture);
        }
        // Any FinalShaderType without a case above ends up here and throws.
        throw new Exception("ShaderType " + ShaderType + " not defined for GetMaterial!");
    }

    public void PingHandling()
    {
    }

    public void SetRunStatus( RunStatus Status )
    {
        RunStatus OldStatus = RunStatus;
        RunStatus = Status;
        // A running game has its HUD: the city bar on the city map, the sidebar in a mission. A window
        // joins the GUI manager only when first touched, and nothing may have touched these yet; from
        // here on each shows itself by its own rule (PerformPreGUILogic).
        if ( Status == RunStatus.Running )
        {
            CityBottomBarWindow.Instance.PerformPreGUILogic();
            MissionSidebarWindow.Instance.PerformPreGUILogic();
        }
    }

    /// <summary>
    /// Runs one simulation step. It returns true only when the step was skipped because
    /// SkipNextFrame was set, and it clears that flag. Every other path does the work and returns
    /// false.
    /// </summary>
    public bool ProcessSimStep()
    {
        if ( World.Instance.SkipNextFrame )
        {
            World.Instance.SkipNextFrame = false; //reset it for next time
            return true;
        }

        if (Cutscene.CurrentScene != null)
        {
            Cutscene.ProcessSimForCurrentCutscene();
        }

        bool IsCheckingTrialLosses = false;
        // Applies the play-time limit on the single-player or host machine. Example: with a limit
        // of 30 and StartedPlayingAt 31 minutes ago, the expiry message is restarted on every step
        // and direct-control changes are skipped below, while the rest of the step still runs.
        if (ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost
          && RunStatus == RunStatus.Running
          && Instance.GameSettings.NumberOfMinutesToAllowPlay > 0
          && World.Instance.StartedPlayingAt < System.DateTime.Now.AddMinutes(-Instance.GameSettings.NumberOfMinutesToAllowPlay))
        {
            ZenmevelGUIManager.Instance.StartCentralScreenMessage(Language.Current.GetValue("NumberOfMinutesToAllowPlay_Expired"), 3f);
            IsCheckingTrialLosses = true;
        }
        if (ProcessMode == ProcessMode.MultiplayerClient)
        {
            // A client that lost the server gets a reconnect prompt at most once per 60 seconds,
            // and only while none of the listed menus is open. LastTriedReconnect is stamped when
            // the prompt opens, not when the player answers it.
            if (DisconnectedFromServer
                && (System.DateTime.Now - LastTriedReconnect).TotalSeconds > 60
                && (!SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame)
                && (!EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame)
                && (!ChatPopup.Instance.ShouldBeDrawnNextGUIFrame)
                && (!InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame)
                && (!EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame))
            {
                LastTriedReconnect = System.DateTime.Now;
                ConfirmPopup.Instance.Show(string.Empty, Language.Current.GetValue("Reconnect"), NetworkClientWrapper.Instance.TryReconnect, null);
            }
        }

        if (World.Instance.GetIsInMission())
        {
            // The countdown drops by GameDeltaTime. On the first step that finds it at or below
            // zero, it draws a new delay between 10 and 25 and plays one random sound from the
            // twelve names. Example: 0.1 left with a delta of 0.2 gives -0.1, and the sound plays
            // on the next step.
            if (TimeRemainingUntilNextAmbientSound > 0f)
                TimeRemainingUntilNextAmbientSound -= GameDeltaTime;
            else
            {
                TimeRemainingUntilNextAmbientSound = Configuration.PermanentRandom.NextFloat(10.0f, 25.0f);
                Instance.PlayRandomSound(SoundType.Ambience, "Ambiance1", "Ambiance2", "Ambiance3", "Ambiance4", "Ambiance5", "Ambiance6", "Ambiance7", "Ambiance8", "Ambiance9", "Ambiance10", "Ambiance11", "Ambiance12");
            }
        }
        RefPair<RefPair<string, SoundType>, float> Data;
        // The queue is walked from the end so that RemoveAt does not shift entries still to be
        // visited. Each entry holds a name and type plus a remaining delay, and it plays once that
        // delay reaches zero or below.
        for (int i = QueuedSounds.Count - 1; i >= 0; i--)
        {
            Data = QueuedSounds[i];
            Data.RightItem -= GameDeltaTime;
            if (Data.RightItem <= 0)
            {
                PlaySound(Data.LeftItem.LeftItem, Data.LeftItem.RightItem);
                QueuedSounds.RemoveAt(i);
            }
        }


        if (ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
        {
            for (int i = 0; i < World.Instance.AllPlayerAccounts.Count; i++)
            {
                PlayerAccount Player = World.Instance.AllPlayerAccounts[i];
                // Only connected players other than the local profile are checked, and the local
                // profile is matched by username.
                if (!Player.DoNotReferenceOnClient_IsConnected)
                    continue;
                if (Player.Username == Instance.CurrentLocalPlayerProfile.ProfileName)
                    continue; //ignore yourself for server-side purposes

                if ( Player.ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity() )
                {
                    // An inactive player keeps reporting true on each step until the disconnection
                    // is processed. The pending check keeps just one disconnection queued per
                    // player.
                    if ( !Instance.GetAreThereAnyPendingAbilityUsesForEntity( Player, AbilityType.ProcessDisconnectionOfPlayer ) )
                    {
                        QueuedAbilityUse DisconnectUse = QueuedAbilityUse.Create( AbilityType.ProcessDisconnectionOfPlayer );
                        DisconnectUse.SendingPlayerAccountID = Player.PlayerPrimaryKeyID;
                        Instance.QueueAbilityUse(DisconnectUse);
                    }
                }
            }
        }

        ZenmevelMouseInput.Instance.UpdateWorldPointFromScreenPoint();

        // Running and Paused steps both close the connection status window, handle queued
        // abilities and run the world's per-step work. Only Running steps handle zoom, mouse
        // scroll, play time and the ironman autosave.
        if (RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused)
        {
            
            if (RunStatus == RunStatus.Running)
            {
                CheckZoom();
                MouseScroll();
                World.Instance.CountPlayTimeAndAutosaveIronman(GameDeltaTime);
            }
            
            if (ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame)
                ConnectionStatusWindow.Instance.Close(true);

            if (!World.Instance.GetIsInMission())
            {
                for (int i = 0; i < World.Instance.AllCityMapNodes.Count; i++)
                    World.Instance.AllCityMapNodes[i].ProcessSim();

                // Victory is declared by queuing an ability, not directly. A client never queues
                // it, and once DetectedCampaignEnd is set nothing more is queued.
                if (Instance.ProcessMode != ProcessMode.MultiplayerClient 
                    && World.Instance.DetectedCampaignEnd == GameEndType.None
                    && World.Instance.GetIsCampaignVictoryConditionSatisfied())
                {
                    QueuedAbilityUse Abil = QueuedAbilityUse.Create(AbilityType.DeclareCampaignVictory);
                    Instance.QueueAbilityUse(Abil);
                }
            }
            if (!IsCheckingTrialLosses && RunStatus != RunStatus.GameStart)
            {
                ProcessChangesFromDirectControls();
            }
            HandleQueuedAbilityUses();
            World.Instance.GeneralPerLoopCleanupOnAllMachines();
            World.Instance.ProcessSimStepOnPrimaryMachineOnly();
            World.Instance.HandlePrimarySimPerTurnStuff();
            World.Instance.ContinuePlayBackOfCurrentActionReplayEntity();
            // Any positive end-of-playback pause time is cleared to 0 on every running or paused
            // step.
            if (World.Instance.PlaybackActionReplayPauseTimeAtEnd > 0)
                World.Instance.PlaybackActionReplayPauseTimeAtEnd = 0;
        }
        return false;
    }

    /// <summary>
    /// Runs queued ability uses in queue order. A use whose TryExecute returns true is cleaned up
    /// and removed. A use that returns false stays queued and is tried again on a later call.
    /// </summary>
    public void HandleQueuedAbilityUses()
    {
        QueuedAbilityUse SingleUse;
        try
        {
            Instance.NumberOfQueuedAbilityUsesProcessedThisStep = 0;
            for (int i = 0; i < queuedAbilityUses.Count; i++)
            {
                Instance.NumberOfQueuedAbilityUsesProcessedThisStep++;
                SingleUse = queuedAbilityUses[i];
                // IsInAbilityDeserializationOrProcessing holds the use being run. The inner
                // finally clears it after each use, even when TryExecute throws. No exception is
                // caught here, so a throw ends the loop and leaves later uses queued.
                Instance.IsInAbilityDeserializationOrProcessing = SingleUse;

                try
                {
                    if (SingleUse.TryExecute())
                    {
                        SingleUse.CleanupAfterUse();
                        queuedAbilityUses.RemoveAt(i);
                        i--;

                        // On a client, the local player's own executed uses that still await the
                        // server are copied to a second list, which is aged below.
                        if (Instance.ProcessMode == ProcessMode.MultiplayerClient
                            && SingleUse.SendingPlayerAccountID == Instance.LocalPlayerAccount.PlayerPrimaryKeyID
                            && SingleUse.IsWaitingOnResponseFromServer)
                        {
                            queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Add(SingleUse);
                        }
                    }
                }
                finally
                {
                    Instance.IsInAbilityDeserializationOrProcessing = null;
                }
            }
        }
        finally
        {
            Instance.IsInAbilityDeserializationOrProcessing = null;
        }
        // Each tracked use gains GameDeltaTime on every call. It is dropped once the server has
        // answered or 60 seconds have built up, for example after 120 calls with a delta of 0.5.
        for (int i = 0; i < queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++)
        {
            SingleUse = queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
            SingleUse.SecondsSinceSentToTheServer += GameDeltaTime;
            if (!SingleUse.IsWaitingOnResponseFromServer
                || SingleUse.SecondsSinceSentToTheServer >= 60f)
            {
                //it's no longer pending, or it has timed out, so remove it
                queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt(i);
                i--;
            }
        }
    }

    public bool NonSimPointsLoggedRecentlyContains( ZenmevelPoint Point )
    {
        // A linear scan over the recently logged points, comparing each with == and ignoring the
        // timestamps.
        for ( int i = 0; i < NonSimPointsLoggedRecently.Count; i++ )
        {
            if (NonSimPointsLoggedRecently[i].LeftItem == Point)
                return true;
        }
        return false;
    }

    public void AddNonSimFloatingText(string Text,
        ZenmevelPoint LocationCenter,
        BitmapFontType FontType,
        float CharacterSize,
        float MovementSpeedY,
        float TimeToLive,
        Color Color,
        DrawLayer Layer,
        DrawIn DrawIn)
    {
        // When the HUD is hidden, nothing is shown and no point is logged.
        if (!Instance.ShowGameHUD)
            return;

        // Texts at the same spot stack instead of overlapping. Each clash moves the point by
        // Mathf.RoundToInt(15/zoom) toward lower Y. Example: zoom 0.5 gives 30 per step, and zoom
        // 2 gives 15/2 = 7.5, which rounds to 8.
        while( NonSimPointsLoggedRecentlyContains( LocationCenter ) )
            LocationCenter.Y -= Mathf.RoundToInt( 15f / zoom );
        
        // The final, shifted point is logged with the current time, so a later text aimed at the
        // same spot is pushed past it.
        NonSimPointsLoggedRecently.Add(RefPair<ZenmevelPoint, System.DateTime>.Create(LocationCenter, System.DateTime.Now));
        NonSimFloatingText Txt = NonSimFloatingText.Create(Text, FontType, CharacterSize, MovementSpeedY, TimeToLive, Layer);
        Txt.DrawIn = DrawIn;
        Txt.LocationCenter = LocationCenter.ToVector2();
        Txt.Color = Color;
        NonSimFloatingTexts.Add(Txt);
    }

    /// <summary>
    /// Returns the same instance so that callers can chain setup calls, as the debris methods below
    /// do.
    /// </summary>
    public NonSimLargeDebris AddNonSimLargeDebris( NonSimLargeDebris LargeDebris )
    {
        NonSimDebris.Add( LargeDebris );
        return LargeDebris;
    }

    public void DoStandardDebrisDrop( ZenmevelPoint LocationCenter, IGameImage Img, bool SlowlyRise, bool ShouldJustFadeOut, bool DoGiantSmite, float RotationDegrees )
    {
        // Direction is a random sign of 1 or -1. It flips both values passed to
        // SetToFlyOffInAnUpwardsDirection, so debris flies to either side.
        int Direction = Configuration.PermanentRandom.NextBool() ? 1 : -1;
        // The flags are tested in priority order: SlowlyRise, then ShouldJustFadeOut, then
        // DoGiantSmite, then the default. The giant smite launches with 800 and 1600 against the
        // default 600 and 1200.
        if (SlowlyRise)
            Instance.AddNonSimLargeDebris(new NonSimLargeDebris(Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0, 2, 0, 999))
                .SetToRiseSlowly(100f, 50f);
        else if ( ShouldJustFadeOut )
            Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0, 2, 0, 999 ) );
        else if( DoGiantSmite )
            Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 300, 1, 0, 999 ) ).SetToFlyOffInAnUpwardsDirection( 800 * Direction, 1600 * Direction );
        else
            Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 200, 0, 0, 0.5f ) ).SetToFlyOffInAnUpwardsDirection( 600 * Direction, 1200 * Direction );
    }

    public void DoStandardDebrisDropSplitInHalf( ZenmevelPoint LocationCenter, IGameImage Img, bool DoGiantSmite, float RotationDegrees )
    {
        // Spawns two pieces at the same position and rotation. One draws from x offset 0 and the
        // other from SpriteHalfWidth, each SpriteHalfWidth wide, and they pass opposite flags to
        // SetToFlyOffInAnUpwardsHalfDirection. The giant smite uses 300 where the normal case uses
        // 200, and 20 where it uses 10.
        if (DoGiantSmite)
        {
            Instance.AddNonSimLargeDebris(new NonSimLargeDebris(Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20, 1.5f, 0, 999))
                .SetToFlyOffInAnUpwardsHalfDirection(300f, 300f, true)
                .SetWhiteness(1, 3)
                .ForceXOffsetAndWidth(0, Img.SpriteHalfWidth);
            Instance.AddNonSimLargeDebris(new NonSimLargeDebris(Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20, 1.5f, 0, 999))
                .SetToFlyOffInAnUpwardsHalfDirection(300f, 300f, false)
                .SetWhiteness(1, 3)
                .ForceXOffsetAndWidth(Img.SpriteHalfWidth, Img.SpriteHalfWidth);
        }
        else
        {
            Instance.AddNonSimLargeDebris(new NonSimLargeDebris(Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10, 1.5f, 0, 999))
                .SetToFlyOffInAnUpwardsHalfDirection(200f, 200f, true)
                .SetWhiteness(1, 3)
                .ForceXOffsetAndWidth(0, Img.SpriteHalfWidth);
            Instance.AddNonSimLargeDebris(new NonSimLargeDebris(Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10, 1.5f, 0, 999))
                .SetToFlyOffInAnUpwardsHalfDirection(200f, 200f, false)
                .SetWhiteness(1, 3)
                .ForceXOffsetAndWidth(Img.SpriteHalfWidth, Img.SpriteHalfWidth);
        }
    }



    public void UnloadAllTextures()
    {
        // GameImage.IsCurrentlyForcingUnloadOfEverything is true only while this loop runs.
        // Texture data without a root texture is skipped, and each image sharing a root texture
        // unloads its own copy.
        GameImage.IsCurrentlyForcingUnloadOfEverything = true;
        for (int i = 0; i < GameImage.AllGameImageTextureDatas.Count; i++ )
        {
            GameImage.TextureData DataUnityTexture = GameImage.AllGameImageTextureDatas[i];
            if (!DataUnityTexture.HasRootTexture)
                continue;

            for (int j = 0; j < DataUnityTexture.ImagesUsingThis.Count; j++)
                DataUnityTexture.ImagesUsingThis[j].UnloadTexture();
        }
        GameImage.IsCurrentlyForcingUnloadOfEverything = false;
    }

    /// <summary>
    /// Builds one frame, and draws nothing when IsUILess is set. The order is: reset the draw cycle
    /// and renderer, draw the game, clear the renderer's lighting flags, draw debug and version
    /// text, register line batches, render the GUI, and finally sort DelayedRenderer.
    /// </summary>
    public void UpdateDisplay(bool IsFullVisualUpdate)
    {
        if (IsUILess)
            return;

        IncrementDrawCycle();
        CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
        NonWindowFadeDisplayTypeData.IncrementDrawCycle();
        DrawGame();
        // The three renderer lighting flags are turned off after DrawGame, so the text and GUI
        // drawn next do not carry them.
        renderer.BaseUseDiffuseAlternative = false;
        renderer.UseDiffuseOffset = false;
        renderer.UseMiddlingLightingModel = false;

        DrawDebugText();

        // Version lines appear on the main menu or in the escape menu, but never while a cutscene
        // is running.
        if ((Instance.RunStatus == RunStatus.GameStart || EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame) && Cutscene.CurrentScene == null)
        {
            versionMessageBufferTop.Add(Language.Start_version).Add(' ').Add(GameVersionString);
            if (Instance.IsDeveloperMode)
            {
                versionMessageBufferTop.Add("  [#f0e938]DEV MODE[#ffffff]");
            }
            if (!Instance.hasFinishedInitializingGUI)
                versionMessageBufferTop.Add(" GUI INIT...");

            if (NetworkServerWrapper.Instance.IsServerRunning)
                versionMessageBufferTop.Add(" (").Add(Language.Start_server).Add(' ').Add(GameSettings.NetworkPort).Add(')');
            if (NetworkClientWrapper.Instance.IsClientRunning)
                versionMessageBufferTop.Add(" (").Add(Language.Start_client).Add(' ').Add(NetworkClientWrapper.Instance.LastPort).Add(')');

            // With the trial line present, the extra newline puts a blank line before the platform
            // line. Without the trial line, the bottom text starts with a single newline.
            if (IsTrialModeEffective)
                versionMessageBufferBottom.Add(Language.Start_trial);
            if (IS_STEAM_VERSION || SteamworksController.IsRunning)
            {
                if( versionMessageBufferBottom.GetLength() > 0 )
                    versionMessageBufferBottom.Add('\n');
                versionMessageBufferBottom.Add('\n').Add(Language.Start_Steam).Add(" (").Add(SteamworksController.PersonaName).Add(')');
            }

            // The top line is drawn at (2,2) in size 14. Fetching its string also empties the
            // buffer, so the next frame rebuilds it from scratch.
            renderer.DrawSpriteText(versionMessageBufferTop.GetStringAndResetForNextUpdate(), 2, 2, 14f, ColorMath.White, BitmapFontType.SpaceExplorerBlackOutline, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuff);
            // Emptied every frame, so the lines written during a process do not pile up for later.
            string bottomText = versionMessageBufferBottom.GetStringAndResetForNextUpdate();
            if( CurrentMultiStageProcess == MultiStageProcessType.None )
                renderer.DrawSpriteText(bottomText, 2, 24, 13f, ColorMath.White, BitmapFontType.SpaceExplorerBlackOutline, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuff);
        }
        // Each line batch is handed to DelayedRenderer under its own DrawLayer; this is skipped
        // when lineBatches is null.
        if (ZenmevelVectorLineBatch.lineBatches != null)
        {
            ZenmevelVectorLineBatch lineBatch;
            for (int i = 0; i < ZenmevelVectorLineBatch.lineBatches.Count; i++)
            {
                lineBatch = ZenmevelVectorLineBatch.lineBatches[i];

                DelayedRenderer.RegisterLineBatchForDrawingInLayer(lineBatch.DrawLayer, lineBatch);
            }
        }

        ZenmevelGUIManager.Instance.Render(renderer);


        
        // Sorting runs last, after the game, text, line batches and GUI have all been registered.
        DelayedRenderer.SortToOptimize();
    }


    public void IncrementDrawCycle()
    {
        // The draw counter wraps to 0 once it passes 200,000. DelayedRenderer usage is reset
        // before anything is drawn, so this frame's GetMaterial calls start from a fresh state.
        drawCycleNonSim++;
        if ( drawCycleNonSim > 200000 )
            drawCycleNonSim = 0;
        DelayedRenderer.ResetUsage();
        ClearDisplay(Color.black);
        renderer.Reset();
    }



    public void ClearDisplay(Color ColorToClearTo)
    {
    }

    public void ShowExternalPopup(string Header, string Text)
    {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false); //we don't want to use the destructive close, so let them see the previous popup while they think about this one
        // Only the external popup replaces a null or empty header with the localized GeneralNotice
        // text. The internal popup passes its header through as given.
        if (Header == null || Header == string.Empty)
            Header = Language.Current.GetValue("GeneralNotice");
        Popup.Instance.Show(Header, Text, false, OptOutType.None);
    }
    public void ShowInternalPopup( string Header, string Text )
    {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false); //we don't want to use the destructive close, so let them see the previous popup while they think about this one
        Popup.Instance.Show(Header, Text, false, OptOutType.None);
    }
    public void ShowOptOutPopup(string Header, string Text, OptOutType OptOutType)
    {
        if (Popup.Instance.ShouldBeDrawnNextGUIFrame)
            Popup.Instance.Close(false); //we don't want to use the destructive close, so let them see the previous popup while they think about this one
        // Works like ShowInternalPopup, except that the caller's OptOutType is passed through
        // instead of OptOutType.None.
        Popup.Instance.Show(Header, Text, false, OptOutType);
    }
}
