using System;
using UnityEngine;

/// <summary>
/// The MonoBehaviour the engine runs: it starts Game, drives it once a frame from Update and once per
/// GUI pass from OnGUI, and writes unexpected errors to MysteryErrors.txt in the per-user folder.
/// </summary>
public class MainCameraLogic : MonoBehaviour
{
    public static MainCameraLogic Instance;

    /// <summary>
    /// The look of the engine's own text fields; Game.InitializeGUIIfNotInitialized gives it its images.
    /// </summary>
    public GUISkin CurrentSkin = new GUISkin();

    private bool isFirstGUICallOfFrame = false;

    public void Awake()
    {
        Instance = this;
        Application.RegisterLogCallback(delegate (string Message, string StackTrace, LogType Type)
        {
            this.LogWritten(Message, StackTrace, Type, null);
        });
    }

    public void Start()
    {
        Game game = Game.Instance;
        game.DoFirstFixedUpdateInitialization();
        game.LoadFirstCriticalData();

        game.MainCameraCamera = this.gameObject.AddComponent<Camera>();
        game.MainCameraCamera.orthographic = true;
        for (int i = 0; i < game.soundObjs.Length; i++)
        {
            game.soundObjs[i] = new GameObject("Sound" + i);
            game.soundObjs[i].AddComponent<AudioSource>();
        }
        game.musicObj = new GameObject("Music");
        game.musicObj.AddComponent<AudioSource>();

        game.ssNormal = Shader.Find("Zenmevel/Normal");
        game.ssAdditive = Shader.Find("Zenmevel/Additive");
        game.ssPartialBlend = Shader.Find("Zenmevel/PartialBlend");
        game.ssMultiplicative = Shader.Find("Zenmevel/Multiplicative");
        game.ssInverseAdditive = Shader.Find("Zenmevel/InverseAdditive");
        game.ssInverseAdditiveWithAlpha = Shader.Find("Zenmevel/InverseAdditiveWithAlpha");
        game.ssInverseSubtractive = Shader.Find("Zenmevel/InverseSubtractive");
        game.ssExperimental = Shader.Find("Zenmevel/Experimental");
        game.ssExperimentalCutoff = Shader.Find("Zenmevel/ExperimentalCutoff");
        game.ssHSV = Shader.Find("Zenmevel/HSV");
        game.ssHSVAdditive = Shader.Find("Zenmevel/HSVAdditive");

        if (!game.HasStartedInit)
            game.InitializeGame();
    }

    public void Update()
    {
        Game game = Game.Instance;
        this.isFirstGUICallOfFrame = true;
        CountFrame();

        // The per-frame debugger (NumberOfDebuggingStepsRemaining: -1 off, 0 holding, above 0 the
        // frames still to run) steps the simulation by a fixed time.
        bool runSimulation = game.HasFinishedInit && !game.FreezeGameLoop && game.NumberOfDebuggingStepsRemaining != 0;
        game.GameDeltaTime = Time.deltaTime;
        if (game.NumberOfDebuggingStepsRemaining > 0)
        {
            game.GameDeltaTime = game.DebuggingStepGameDeltaTime;
            game.NumberOfDebuggingStepsRemaining--;
        }

        game.ActualWidth = Game.GetScreenWidth();
        game.ActualHeight = Game.GetScreenHeight();
        game.SetOrthographicPerfect();

        game.CheckInput();
        if (game.CurrentMultiStageProcess != MultiStageProcessType.None)
            game.ContinueMultiStageProcess();
        game.UpdateStreaming();
        if (runSimulation)
            game.ProcessSimStep();
        game.DoNetworkHandling();
        game.UpdateNonFixedAnimations();
        game.InitializeGUIIfNotInitialized();
        game.UpdateDisplay(true);
    }

    /// <summary>
    /// Counts the frame; each time Time.time passes a whole second, that second's count joins the last
    /// four (Game.FramesPerSecond, newest first) and Game.AverageFramesPerSecond becomes their mean.
    /// </summary>
    private static void CountFrame()
    {
        Game.numberOfFrames++;
        if ((int)Time.time <= Game.lastUpdateSecond)
            return;
        Game.lastUpdateSecond = (int)Time.time;
        Array.Copy(Game.FramesPerSecond, 0, Game.FramesPerSecond, 1, Game.FramesPerSecond.Length - 1);
        Game.FramesPerSecond[0] = Game.numberOfFrames;
        Game.numberOfFrames = 0;
        int seconds = 0, frames = 0;
        foreach (int count in Game.FramesPerSecond)
            if (count > 0)
            {
                seconds++;
                frames += count;
            }
        Game.AverageFramesPerSecond = (float)frames / seconds;
    }

    public void OnGUI()
    {
        Game.IsFirstOnGUICallOfGUIFrame = this.isFirstGUICallOfFrame;
        this.isFirstGUICallOfFrame = false;
        Game.IsLastOnGUICallBeforeActualRepaint = Event.current.type == EventType.Repaint;

        // Hands Event.current to ZenmevelMouseInput.
        Game.Instance.CheckMouseInputFromGUIBeforeDrawGUI();
        Game.Instance.CheckMouseInputFromGUIAfterDrawGUI();
        // Lets ContinueMultiStageProcess run the next step: one step per GUI frame.
        Game.Instance.SetLastGUIMultiStageProcess();
    }

    public void OnApplicationFocus(bool HasFocus)
    {
        Game.ApplicationHasFocus = HasFocus;
        if (HasFocus)
            Game.Instance.ClearAllInputDueToHavingRecentlyRegainedFocus();
    }

    public void OnApplicationQuit()
    {
        Game.Instance.IsApplicationExiting = true;
        Game.Instance.PreQuitHandling();
    }

    /// <summary>
    /// Errors, assertions and exceptions go to MysteryErrors.txt; plain log lines and warnings do not.
    /// </summary>
    public void LogWritten(string Message, string StackTrace, LogType Type, Exception Exception)
    {
        if (Type == LogType.Log || Type == LogType.Warning)
            return;
        Configuration.WriteToErrorFile("MysteryErrors.txt", Type + ": " + Message, StackTrace);
    }
}
