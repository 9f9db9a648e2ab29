/// <summary>
/// A scene that takes over the screen: while CurrentScene is set, the game draws only the scene,
/// steps it every simulation step, and swallows every key but cancel, which ends it.
/// </summary>
public abstract class Cutscene
{
    public static Cutscene CurrentScene = null;

    public static void DrawCutscene( UnityRenderer R )
    {
        CurrentScene.Draw( R );
    }

    public static void ProcessSimForCurrentCutscene()
    {
        CurrentScene.ProcessSim();
    }

    public void End()
    {
        if ( CurrentScene == this )
            CurrentScene = null;
    }

    protected abstract void Draw( UnityRenderer R );
    protected abstract void ProcessSim();
}
