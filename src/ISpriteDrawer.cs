/*
 * Declares three ways to submit a single sprite draw. They differ only in how much flip, skew,
 * size and UV control the caller supplies. Each takes the image both by ID and as an IGameImage,
 * along with a shader type, position, rotation, scale, tint and hue shift.
 */
using UnityEngine;

/// <summary>
/// Interface for sharing sprite drawing across projects
/// </summary>
public interface ISpriteDrawer {

    /// <summary>
    /// The minimal form, with no flip, skew or UV arguments.
    /// </summary>
    void SetUVUseTypeNone(
        int GameImageID,
        IGameImage Image,
        FinalShaderType FinalShaderType,
        Vector3 Position,
        Quaternion Quaternion,
        Vector3 Scale,
        Color DiffuseColor,
        float HueShift);

    /// <summary>
    /// Adds X and Y flip flags and an IZenmevelSkews for skewing the quad.
    /// </summary>
    void SetUVUseTypeBasic(
        int GameImageID,
        IGameImage Image,
        FinalShaderType FinalShaderType,
        Vector3 Position,
        Quaternion Quaternion,
        Vector3 Scale,
        Color DiffuseColor,
        bool FlipX,
        bool FlipY,
        IZenmevelSkews BasicSkews,
        float HueShift);

    /// <summary>
    /// Adds an explicit draw width and height, UV coordinates and a TileType on top of the basic
    /// form.
    /// </summary>
    void SetUVUseTypeExtended(
        int GameImageID,
        IGameImage Image,
        FinalShaderType FinalShaderType,
        Vector3 Position,
        Quaternion Quaternion,
        Vector3 Scale,
        Color DiffuseColor,
        bool FlipX,
        bool FlipY,
        IZenmevelSkews BasicSkews,
        float DrawWidth,
        float DrawHeight,
        float UVX,
        float UVY,
        float HueShift,
        TileType TileType);

}
