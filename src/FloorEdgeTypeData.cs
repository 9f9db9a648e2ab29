/// <summary>
/// Holds the four edge images (north and south horizontal, east and west vertical) for one floor
/// edge type, and keeps static tables of them. Initialize runs once: it collects the Custom_*
/// directories under Images/Floors/Edges/ in the local application data folder. It then builds one
/// entry per enum value from None up to Length, stores every entry in Lookup by its number, and
/// adds to List only entries that have a HorizN image and aren't marked DoNotUse. The constructor
/// loads images by the type's name, but a type whose name starts with Custom takes the next
/// collected directory instead.
/// </summary>
public class FloorEdgeTypeData
{
    public readonly FloorEdgeType Type;
	public readonly IGameImage HorizN;
	public readonly IGameImage HorizS;
	public readonly IGameImage VertE;
	public readonly IGameImage VertW;
    public readonly bool DoNotUse;

    public static System.Collections.Generic.List<FloorEdgeTypeData> List = new System.Collections.Generic.List<FloorEdgeTypeData>();
    public static FloorEdgeTypeData[] Lookup = new FloorEdgeTypeData[(int)FloorEdgeType.Length];
    private static System.Collections.Generic.List<string> customFilenames = new System.Collections.Generic.List<string>();
    
    public FloorEdgeTypeData( FloorEdgeType Type )
	{
		this.Type = Type;
		switch( this.Type )
		{
			case FloorEdgeType.None:
			case FloorEdgeType.Length:
				break;
			default:
                if (this.Type.ToString().StartsWith("Custom"))
                {
                    // When there are more Custom values than directories, the extras load nothing
                    // and are marked DoNotUse: two directories and three Custom values leave the
                    // third unused.
                    if (customFilenames.Count <= 0)
                    {
                        DoNotUse = true;
                        return;
                    }

                    // The directory's last path segment names the folder the four images load
                    // from.
                    string name = System.IO.Path.GetFileNameWithoutExtension(customFilenames[0]);
                    this.HorizN = Game.Instance.LoadImage( "Floors/Edges/" + name + "/HorizN", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp );
                    this.HorizS = Game.Instance.LoadImage("Floors/Edges/" + name + "/HorizS", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp);
                    this.VertE = Game.Instance.LoadImage("Floors/Edges/" + name + "/VertE", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp);
                    this.VertW = Game.Instance.LoadImage("Floors/Edges/" + name + "/VertW", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp);
                    // Removing the used name hands the next directory to the next Custom value.
                    customFilenames.RemoveAt(0);
                }
                else
                {
                    this.HorizN = Game.Instance.LoadImage( "Floors/Edges/" + this.Type + "/HorizN", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp );
                    this.HorizS = Game.Instance.LoadImage( "Floors/Edges/" + this.Type + "/HorizS", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp );
                    this.VertE = Game.Instance.LoadImage( "Floors/Edges/" + this.Type + "/VertE", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp );
                    this.VertW = Game.Instance.LoadImage( "Floors/Edges/" + this.Type + "/VertW", 128, CompressionType.None, UnityEngine.TextureWrapMode.Clamp );
                }

				break;
		}
    }
    /// <summary>
    /// Guards Initialize so the directory scan and image loading run only once.
    /// </summary>
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;
        customFilenames.Clear();
        customFilenames.AddRange(System.IO.Directory.GetDirectories(Configuration.GetLocalApplicationDataFolder() + "Images/Floors/Edges/", "Custom_*"));

        for( FloorEdgeType Type = FloorEdgeType.None; Type < FloorEdgeType.Length; Type++ )
        {
            FloorEdgeTypeData data = new FloorEdgeTypeData(Type);
            Lookup[(int)Type] = data;

            if (data != null && data.HorizN != null && !data.DoNotUse)
                List.Add(data);
        }
    }
}
