/// <summary>
/// A music track of one MusicType, played like an ambient track.
/// </summary>
public class GameMusic : GameAmbientTrack
{
    public readonly MusicType MusicType;

    public GameMusic( string PartialFilename, MusicType MusicType, float MaxVolume, float FadeInSpeed )
        : base( PartialFilename, MaxVolume, FadeInSpeed )
    {
        this.MusicType = MusicType;
    }

    public bool HasFinishedPlaying { get { return this.HasCompleted; } }
}
