using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An animation from a folder of numbered frames (Images/&lt;folder&gt;/1.png, 2.png ...), stepped
/// FramesPerSecond times a second by UpdateNonSim and looping.
/// </summary>
public class OtherAnimator
{
    public readonly List<GameImage> Images = new List<GameImage>();
    public readonly float FramesPerSecond;
    private readonly bool neverUnload;
    private float frame = 0f;

    private OtherAnimator( float FramesPerSecond, bool NeverUnload )
    {
        this.FramesPerSecond = FramesPerSecond;
        this.neverUnload = NeverUnload;
    }

    public IGameImage Image { get { return this.Images[(int)this.frame]; } }

    /// <summary>
    /// Frames is the count the folder should hold: frames missing from it (or a missing folder)
    /// still get their image, which fails to load and draws nothing.
    /// </summary>
    public static OtherAnimator Create( string FolderName, int Frames, bool LoadImmediately, float FramesPerSecond, CompressionType Compression,
        TextureWrapMode WrapMode = TextureWrapMode.Clamp, int DesiredImageSize = 128, SpriteDict SpriteDict = SpriteDict.d128, bool NeverUnload = false )
    {
        OtherAnimator result = new OtherAnimator( FramesPerSecond, NeverUnload );
        Game.Instance.FillAnimationList( result.Images, FolderName, DesiredImageSize, LoadImmediately, Compression, WrapMode );
        for ( int i = result.Images.Count + 1; i <= Frames; i++ )
            result.Images.Add( Game.Instance.LoadImageRaw( "Images/" + FolderName + "/" + i, DesiredImageSize, LoadImmediately, Compression, WrapMode ) );
        return result;
    }

    public void UpdateNonSim()
    {
        this.frame = ( this.frame + Game.Instance.GameDeltaTime * this.FramesPerSecond ) % this.Images.Count;
    }

    public void PreloadAllImages()
    {
        foreach ( GameImage image in this.Images )
            image.CheckIfNeedsToLoad();
    }

    public void UnloadAllImages()
    {
        if ( this.neverUnload )
            return;
        foreach ( GameImage image in this.Images )
            image.UnloadTexture();
    }
}
