using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One png under RuntimeData (or, failing that, the per-user folder, where custom floors live).
/// The file is read in the background once the image is queued; UpdateStreaming starts the reads
/// and drops each image from LoadingGameImages when it has loaded or failed. A failed image stays
/// without a texture and draws nothing.
/// </summary>
public class GameImage : IGameImage
{
    public static Dictionary<string, GameImage> GameImagesClamp = new Dictionary<string, GameImage>();
    public static Dictionary<string, GameImage> GameImagesRepeat = new Dictionary<string, GameImage>();
    public static List<GameImage> LoadingGameImages = new List<GameImage>();
    public static List<TextureData> AllGameImageTextureDatas = new List<TextureData>();
    /// <summary>
    /// Raised while every texture is unloaded, so that permanent ones go too.
    /// </summary>
    public static bool IsCurrentlyForcingUnloadOfEverything = false;
    public static int LoadedTextureCallCounts = 0;
    private static int lastID = 0;

    /// <summary>
    /// The texture in memory and the images drawing it.
    /// </summary>
    public class TextureData
    {
        public Texture2D RootTexture;
        public bool HasRootTexture { get { return this.RootTexture != null; } }
        public List<GameImage> ImagesUsingThis = new List<GameImage>();
        /// <summary>
        /// No file exists for this texture, in either folder.
        /// </summary>
        public bool IsNullFile;
        public bool IsFromUserFolder;
    }

    public readonly TextureData Data = new TextureData();
    public int DesiredImageSize;
    public bool IsHighPriorityLoad = true;
    public bool IsCurrentlyLoading;
    public bool FailedToLoad;
    /// <summary>
    /// Loaded on creation; UnloadTexture keeps it unless everything is being unloaded.
    /// </summary>
    public readonly bool IsPermanent;
    private readonly string relativePath;
    private readonly CompressionType compression;
    private readonly bool shouldLoadEvenOnServer;
    private ZenmevelAsyncFile read;

    /// <summary>
    /// Name is a path under RuntimeData without ".png" when NameIsFullPath, else a name under Images/.
    /// </summary>
    public GameImage( string Name, bool NameIsFullPath, CompressionType Compression, TextureWrapMode WrapMode, bool ShouldLoadEvenOnServer, bool LoadImmediately )
    {
        this.ID = ++lastID;
        this.relativePath = ( NameIsFullPath ? "" : "Images/" ) + Name + ".png";
        this.compression = Compression;
        this.WrapMode = WrapMode;
        this.shouldLoadEvenOnServer = ShouldLoadEvenOnServer;
        this.IsPermanent = LoadImmediately;
        this.Data.ImagesUsingThis.Add( this );
        AllGameImageTextureDatas.Add( this.Data );
        if ( LoadImmediately )
            this.QueueForLoading();
    }

    public int ID { get; private set; }
    public Texture2D Texture { get { return this.Data.RootTexture; } }
    public Texture2D GetTexture() { return this.Texture; }
    public bool IsTextureReady { get { return this.Texture != null; } }
    public int SpriteWidth { get { return this.Texture == null ? 0 : this.Texture.width; } }
    public int SpriteHalfWidth { get { return this.SpriteWidth / 2; } }
    public int SpriteHeight { get { return this.Texture == null ? 0 : this.Texture.height; } }
    public int SpriteHalfHeight { get { return this.SpriteHeight / 2; } }
    public string ImageDisplayName { get { return this.relativePath; } }
    public TextureWrapMode WrapMode { get; private set; }
    public bool IsImmuneToOverallRotations { get; set; }
    public bool ShouldSkipSortingBasedOnShader { get; set; }
    public bool ShouldInvertSortingBasedOnDrawOrder { get; set; }
    public float TextureScale { get; set; } = 1f;
    public bool UseTextureScale { get { return this.TextureScale != 1f; } }

    public Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw )
    {
        return Game.Instance.GetMaterial( this, ShaderType, IsForImmediateDraw );
    }

    /// <summary>
    /// Adds the image to the loading list unless it has its texture, failed, is listed already,
    /// or this is a server without a UI and the image is not needed there.
    /// </summary>
    public void QueueForLoading()
    {
        if ( this.Texture != null || this.FailedToLoad || LoadingGameImages.Contains( this ) )
            return;
        if ( Game.IsUILess && !this.shouldLoadEvenOnServer )
            return;
        LoadingGameImages.Add( this );
    }

    /// <summary>
    /// True while the texture is missing; queues it, so the first draw or preload starts the load.
    /// </summary>
    public bool CheckIfNeedsToLoad()
    {
        if ( this.Texture != null )
            return false;
        this.QueueForLoading();
        return true;
    }

    /// <summary>
    /// Starts reading the file. A missing file marks the image failed and returns false.
    /// </summary>
    public bool StartLoading()
    {
        string file = Configuration.CurrentDirectory + this.relativePath;
        this.Data.IsFromUserFolder = !File.Exists( file );
        if ( this.Data.IsFromUserFolder )
            file = Configuration.GetLocalApplicationDataFolder() + this.relativePath;
        if ( !File.Exists( file ) )
        {
            this.Data.IsNullFile = true;
            this.FailedToLoad = true;
            return false;
        }
        this.read = ZenmevelAsyncFile.StartReading( file );
        this.IsCurrentlyLoading = true;
        return true;
    }

    /// <summary>
    /// True once the image is done: loaded, or failed. Makes the texture when the read has finished.
    /// </summary>
    public bool CheckLoad()
    {
        if ( this.read != null && this.read.IsDone )
        {
            Texture2D texture = new Texture2D( 2, 2 );
            if ( this.read.Data != null && texture.LoadImage( this.read.Data ) )
            {
                texture.wrapMode = this.WrapMode;
                Game.Instance.SetGameImageCompression( this.compression, texture );
                this.Data.RootTexture = texture;
                LoadedTextureCallCounts++;
            }
            else
                this.FailedToLoad = true;
            this.read = null;
            this.IsCurrentlyLoading = false;
        }
        return this.Texture != null || this.FailedToLoad;
    }

    public void UnloadTexture()
    {
        if ( this.IsPermanent && !IsCurrentlyForcingUnloadOfEverything )
            return;
        this.Data.RootTexture = null;
    }

    /// <summary>
    /// A texture that came out without a size is dropped and read again.
    /// </summary>
    public void TryToRepairMissingTexture()
    {
        this.Data.RootTexture = null;
        this.QueueForLoading();
    }

    /// <summary>
    /// Textures in memory: custom (from the per-user folder), permanent, and the other active ones;
    /// inactive counts the images without a texture.
    /// </summary>
    public static void CountImagesInUnmanagedMemory( out int Active, out int Inactive, out int Custom, out int Permanent )
    {
        Active = Inactive = Custom = Permanent = 0;
        foreach ( TextureData data in AllGameImageTextureDatas )
        {
            if ( !data.HasRootTexture )
                Inactive++;
            else if ( data.IsFromUserFolder )
                Custom++;
            else if ( data.ImagesUsingThis[0].IsPermanent )
                Permanent++;
            else
                Active++;
        }
    }
}
