using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The kinds of short-lived effect (smoke, dust, sparks, blasts) that particle patterns spawn,
/// looked up by the name RuntimeData/ParticlePatterns.txt gives them. Each plays the frames of
/// "Particles/Name" over its lifetime.
/// </summary>
public class NonSimEffectTypeData
{
    public OtherAnimator Animator;
    public float SecondsToLive;

    public static readonly Dictionary<string, NonSimEffectTypeData> Lookup = new Dictionary<string, NonSimEffectTypeData>();

    private NonSimEffectTypeData( string Name, int Frames, float SecondsToLive )
    {
        this.SecondsToLive = SecondsToLive;
        this.Animator = OtherAnimator.Create( "Particles/" + Name, Frames, false, Frames / SecondsToLive, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, 64, SpriteDict.d64 );
        Lookup[Name] = this;
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        new NonSimEffectTypeData( "Smoke", 8, 1.5f );
        new NonSimEffectTypeData( "Dust", 8, 1.2f );
        new NonSimEffectTypeData( "Spark", 4, 0.3f );
        new NonSimEffectTypeData( "Blast", 8, 0.6f );
        new NonSimEffectTypeData( "GreenBlast", 8, 0.6f );
        new NonSimEffectTypeData( "BlueBlast", 8, 0.6f );
    }

    public void PreloadAllImages()
    {
        this.Animator.PreloadAllImages();
    }
}
