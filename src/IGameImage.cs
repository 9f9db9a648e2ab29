using UnityEngine;

/// <summary>
/// NOTE: This is used to potentially present animations... which would have different frames. As a result, not all properties 
/// of this interface represent the same value for all the implementers. Bleh.
/// </summary>
public interface IGameImage {
	/// <summary>
	/// For an animated implementer, some members below can differ from frame to frame.
	/// </summary>
	int ID { get; }
	Material GetMaterial( FinalShaderType ShaderType, bool IsForImmediateDraw );
    Texture2D GetTexture();
	/// <summary>
	/// Returns whether the texture still has to be loaded before drawing.
	/// </summary>
	bool CheckIfNeedsToLoad();
	bool IsImmuneToOverallRotations { get; set; }
	/// <summary>
	/// Check this before calling GetTexture, which may not have a usable texture yet.
	/// </summary>
	bool IsTextureReady { get; }
    bool ShouldSkipSortingBasedOnShader { get; set; }
    bool ShouldInvertSortingBasedOnDrawOrder { get; set; }
    int SpriteWidth { get; }
    int SpriteHalfWidth { get; }
    int SpriteHeight { get; }
    int SpriteHalfHeight { get; }
    string ImageDisplayName { get; }
    void TryToRepairMissingTexture();
    void UnloadTexture();
    TextureWrapMode WrapMode { get; }
    bool UseTextureScale { get;}
    float TextureScale { get; set; }
}
