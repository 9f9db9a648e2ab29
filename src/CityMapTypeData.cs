using UnityEngine;

/// <summary>
/// One entry per city map, built once by Initialize and reached through Lookup by the enum's integer
/// value; the None slot stays null. A new campaign places NodeCountsByType[type] nodes of each type
/// inside NodeArea of the 4096x2400 background.
/// </summary>
public class CityMapTypeData
{
    public CityMapType Type;
    public GameImage Background = null;
    public ZenmevelRectangle NodeArea;
    public readonly int[] NodeCountsByType = new int[(int)CityMapNodeType.Length];

    public static CityMapTypeData[] Lookup = new CityMapTypeData[(int)CityMapType.Length];

    public CityMapTypeData( CityMapType Type )
    {
        this.Type = Type;

        switch ( this.Type )
        {
            case CityMapType.PortCity:
                this.NodeArea = ZenmevelRectangle.Create( 150, 150, 4096 - 300, 2400 - 300 );
                // Every mission type three times, one HQ, one command center and an upgrade node per exo.
                for ( CityMapNodeType Node = CityMapNodeType.None + 1; Node < CityMapNodeType.Length; Node++ )
                    this.NodeCountsByType[(int)Node] = 3;
                this.NodeCountsByType[(int)CityMapNodeType.HomeCommand] = 1;
                this.NodeCountsByType[(int)CityMapNodeType.HomeCommandDefense] = 0;
                this.NodeCountsByType[(int)CityMapNodeType.RobotCommandCenter] = 1;
                this.NodeCountsByType[(int)CityMapNodeType.Bahamut] = 4;
                break;
            default:
                throw new System.Exception( "CityMapTypeData.ctor: no switch case defined for CityMapType '" + this.Type + "'!" );
        }

        this.Background = Game.Instance.LoadImage( "CityMap/Background_" + this.Type, 4096, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
    }

    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( CityMapType Type = CityMapType.None + 1; Type < CityMapType.Length; Type++ )
            Lookup[(int)Type] = new CityMapTypeData( Type );
    }
}
