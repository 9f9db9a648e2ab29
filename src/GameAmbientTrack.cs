using UnityEngine;

/// <summary>
/// A track (a voice, ambience) on its own audio source. EnsurePlaying, called each frame, starts it
/// and raises the volume by FadeInSpeed a frame up to MaxVolume; Pause lowers it by its speed to
/// silence. A track whose clip cannot be had has completed at once.
/// </summary>
public class GameAmbientTrack
{
    public readonly string PartialFilename;
    private readonly GameObject audioObject;
    private readonly AudioSource source;
    private readonly float maxVolume, fadeInSpeed;
    private float level = 0f;
    private bool hasStarted = false;

    public GameAmbientTrack( string PartialFilename, float MaxVolume, float FadeInSpeed )
    {
        this.PartialFilename = PartialFilename;
        this.maxVolume = MaxVolume;
        this.fadeInSpeed = FadeInSpeed;
        this.audioObject = new GameObject( PartialFilename );
        this.source = this.audioObject.AddComponent<AudioSource>();
        this.source.clip = Resources.Load( PartialFilename ) as AudioClip;
        Game.Instance.audioObjects.Add( this.audioObject );
    }

    public bool HasCompleted
    {
        get { return this.source.clip == null || ( this.hasStarted && !this.source.isPlaying ); }
    }

    public void EnsurePlaying()
    {
        this.SetLevel( this.level + this.fadeInSpeed );
        if ( !this.hasStarted )
            this.source.Play();
        this.hasStarted = true;
    }

    public void Pause( float FadeOutSpeed )
    {
        this.SetLevel( this.level - FadeOutSpeed );
    }

    private void SetLevel( float Level )
    {
        this.level = Mathf.Clamp01( Level );
        this.source.volume = this.level * this.maxVolume;
    }

    public void Destroy()
    {
        this.source.Stop();
        Game.Instance.audioObjects.Remove( this.audioObject );
        Object.Destroy( this.audioObject );
    }
}
