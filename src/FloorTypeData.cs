/// <summary>
/// Only returns custom art categories if that folder has art.
/// </summary>
public class FloorTypeData
{
	public readonly FloorType Type;
	public readonly IGameImage Image;
    public readonly bool DoNotUse;

	/// <summary>
	/// Seeded with a fixed 0, so its sequence is the same on every run.
	/// </summary>
	public static MersenneTwister random = new MersenneTwister( 0 );

    public static System.Collections.Generic.List<FloorTypeData> List = new System.Collections.Generic.List<FloorTypeData>();
    public static FloorTypeData[] Lookup = new FloorTypeData[(int)FloorType.Length];
    private static System.Collections.Generic.List<string> customFilenames = new System.Collections.Generic.List<string>();

    /// <summary>
    /// Loads one floor image per type, named after the type; None and Length load nothing. Types
    /// whose names start with Custom take the next PNG collected by Initialize, by file name
    /// without extension, and load uncompressed. Built-in floors always load compressed.
    /// </summary>
    public FloorTypeData( FloorType Type )
	{
		this.Type = Type;
		switch( this.Type )
		{
			case FloorType.None:
			case FloorType.Length:
				break;
			default:
                if (this.Type.ToString().StartsWith("Custom"))
                {
                    // Custom values beyond the number of collected PNGs are marked DoNotUse and
                    // get no image.
                    if (customFilenames.Count <= 0)
                    {
                        DoNotUse = true;
                        return;
                    }

                    Image = Game.Instance.LoadImage("Floors/" + System.IO.Path.GetFileNameWithoutExtension(customFilenames[0]), 1024, CompressionType.None, UnityEngine.TextureWrapMode.Clamp);
                    customFilenames.RemoveAt(0);
                }
                else
                {
                    Image = Game.Instance.LoadImage("Floors/" + this.Type, 1024, CompressionType.AlwaysCompressed, UnityEngine.TextureWrapMode.Clamp);
                }
				break;
		}
	}
    private static bool HasInitialized = false;
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;
        customFilenames.Clear();
        // Collects the Custom_*.png files in Images/Floors/ under the local application data
        // folder; the constructor consumes them in collection order.
        customFilenames.AddRange(System.IO.Directory.GetFiles(Configuration.GetLocalApplicationDataFolder() + "Images/Floors/", "Custom_*.png"));

        for( FloorType Type = FloorType.None; Type < FloorType.Length; Type++ )
        {
            FloorTypeData data = new FloorTypeData(Type);
            Lookup[(int)Type] = data;

            // Lookup holds an entry for every type; List keeps only those with an image that
            // aren't marked DoNotUse.
            if (data != null && data.Image != null && !data.DoNotUse)
                List.Add(data);
        }
    }
}
