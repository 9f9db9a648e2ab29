using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// The effects a particle pattern spawns, per frame while its owner moves or flies and once when it
/// dies or hits, read from RuntimeData/ParticlePatterns.txt. Unit and weapon types keep references
/// to these lists, so a reload refills the same lists and they see the new data.
/// </summary>
public class ParticlePatternData
{
    public readonly List<NonSimEffectSpawningProfile> PerFrameNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();
    public readonly List<NonSimEffectSpawningProfile> OnDeathNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();

    public static ParticlePatternData[] Lookup = new ParticlePatternData[(int)ParticlePattern.Length];

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( ParticlePattern Pattern = ParticlePattern.None + 1; Pattern < ParticlePattern.Length; Pattern++ )
            Lookup[(int)Pattern] = new ParticlePatternData();
        ReadAllExternalConfigurationDataFromDisk();
    }

    /// <summary>
    /// Each line that is not empty or a # comment reads
    /// Pattern,PerFrame|OnDeath,EffectTypeName,SecondsBetweenEffects,ShouldStayRelativeToEntity.
    /// </summary>
    public static void ReadAllExternalConfigurationDataFromDisk()
    {
        for ( int i = 1; i < Lookup.Length; i++ )
        {
            Lookup[i].PerFrameNonSimEffectSpawningProfiles.Clear();
            Lookup[i].OnDeathNonSimEffectSpawningProfiles.Clear();
        }
        string[] Lines = File.ReadAllLines( Configuration.CurrentDirectory + "ParticlePatterns.txt" );
        for ( int i = 0; i < Lines.Length; i++ )
        {
            string Line = Lines[i].Trim();
            if ( Line == "" || Line.StartsWith( "#" ) )
                continue;
            string[] Parts = Line.Split( ',' );
            ParticlePatternData Data = Lookup[(int)Enum.Parse( typeof( ParticlePattern ), Parts[0].Trim() )];
            NonSimEffectSpawningProfile Profile = new NonSimEffectSpawningProfile( NonSimEffectTypeData.Lookup[Parts[2].Trim()],
                float.Parse( Parts[3], CultureInfo.InvariantCulture ), bool.Parse( Parts[4].Trim() ) );
            if ( Parts[1].Trim() == "PerFrame" )
                Data.PerFrameNonSimEffectSpawningProfiles.Add( Profile );
            else
                Data.OnDeathNonSimEffectSpawningProfiles.Add( Profile );
        }
    }
}
