using System.Collections.Generic;

/// <summary>
/// One track list per music type, reached through Lookup by the enum's integer value; the None slot
/// stays null. Game.UpdateStreaming refills MusicListWorking from MusicListFull, shuffled, whenever
/// it runs empty and plays tracks off its front, so none repeats until all have played.
/// </summary>
public class MusicTypeData
{
    public MusicType Type;
    public readonly List<string> MusicListFull = new List<string>();
    public readonly List<string> MusicListWorking = new List<string>();

    public static MusicTypeData[] Lookup = new MusicTypeData[(int)MusicType.Length];

    public MusicTypeData( MusicType Type )
    {
        this.Type = Type;

        int TrackCount;
        switch ( this.Type )
        {
            case MusicType.MainMenu: TrackCount = 2; break;
            case MusicType.Mission: TrackCount = 4; break;
            case MusicType.CityMap: TrackCount = 2; break;
            case MusicType.Comic: TrackCount = 1; break;
            default:
                throw new System.Exception( "MusicTypeData.ctor: no switch case defined for MusicType '" + this.Type + "'!" );
        }
        // Track names are the type name plus a number, e.g. "Mission3".
        for ( int i = 1; i <= TrackCount; i++ )
            this.MusicListFull.Add( this.Type.ToString() + i );
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( MusicType Type = MusicType.None + 1; Type < MusicType.Length; Type++ )
            Lookup[(int)Type] = new MusicTypeData( Type );
    }
}
