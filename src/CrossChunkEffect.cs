using UnityEngine;

/// <summary>
/// The screen fade of a move between chunks (main menu, city map, mission). A fade-out darkens the
/// screen over DURATION seconds and a fade-in clears it; Game queues them and advances the head.
/// </summary>
public class CrossChunkEffect
{
    public const float DURATION = 0.5f;

    /// <summary>
    /// How dark the screen is drawn, from 0 (clear) to 1 (black), as the last updated effect left it.
    /// </summary>
    public static float ScreenDarkness = 0f;
    private static CrossChunkEffect lastEffect = null;

    public readonly bool IsFadingOut;
    private float progress = 0f;

    /// <param name="isStart">True fades out, as a move starts; false fades back in.</param>
    public CrossChunkEffect( bool isStart )
    {
        this.IsFadingOut = isStart;
    }

    /// <summary>
    /// Advances the fade; true once it has finished.
    /// </summary>
    public bool UpdateNonSim()
    {
        lastEffect = this;
        this.progress = Mathf.Min( 1f, this.progress + Game.Instance.GameDeltaTime / DURATION );
        return this.progress >= 1f;
    }

    /// <summary>
    /// With nothing queued the last effect is forgotten, so a finished fade-out does not keep the
    /// screen dark.
    /// </summary>
    public static void UpdateStaticNonSim()
    {
        if ( Game.Instance.QueuedCrossChunkEffects.Count == 0 )
            lastEffect = null;
    }

    public static void SetRenderVariablesFromLastCrossChunkEffect()
    {
        if ( lastEffect == null )
            ScreenDarkness = 0f;
        else
            ScreenDarkness = lastEffect.IsFadingOut ? lastEffect.progress : 1f - lastEffect.progress;
    }
}
