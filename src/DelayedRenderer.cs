/*
 * Pools Unity materials per shader kind, so per-frame drawing reuses the same Material objects
 * instead of creating new ones each frame. Each GetNextMat call takes the next slot of its pool.
 * ResetUsage runs at the start of a frame: it rewinds every pool, turns the counts of the frame
 * just ended into the Last statistics, and drops the registered line batches. Line batches collect
 * through RegisterLineBatchForDrawingInLayer, and SortToOptimize puts them in layer order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out materials from one pool per kind of shader, anew each frame, and keeps the line
/// batches registered for the frame. A pool grows to the most materials one frame has used.
/// </summary>
public static class DelayedRenderer
{
    public class MaterialPool : List<Material>
    {
        /// <summary>
        /// Index of the next material to hand out, and so the number handed out since the last
        /// ResetUsage.
        /// </summary>
        public int Used;

        public Material GetNext( Shader Shader, Texture2D Texture )
        {
            // The pool grows only when every existing material is already in use this frame.
            // Example: a pool of 3 asked for 5 materials in one frame adds 2 and keeps all 5
            // afterwards.
            if ( this.Used == this.Count )
                this.Add( new Material( Shader ) );
            // A reused material keeps the shader it was created with; only its texture is
            // replaced. It is handed out again after the next ResetUsage, so callers should hold
            // it for the current frame only.
            Material material = this[this.Used++];
            material.mainTexture = Texture;
            return material;
        }
    }

    public static readonly MaterialPool matNormalVectors = new MaterialPool(), matNormalDelayeds = new MaterialPool(),
        matNormalImmediates = new MaterialPool(), matAdditives = new MaterialPool(), matExperimentals = new MaterialPool(),
        matExperimentalCutoffs = new MaterialPool(), matHSVs = new MaterialPool(), matHSVAdditives = new MaterialPool(),
        matInverseAdditives = new MaterialPool(), matInverseAdditiveWithAlphas = new MaterialPool(),
        matInverseSubtractives = new MaterialPool(), matMultiplicatives = new MaterialPool(), matPartialBlends = new MaterialPool();
    /// <summary>
    /// ResetUsage rewinds only the pools listed here. A new pool must be added to this array too,
    /// or its Used never returns to 0 and it grows every frame.
    /// </summary>
    private static readonly MaterialPool[] allPools = { matNormalVectors, matNormalDelayeds, matNormalImmediates, matAdditives,
        matExperimentals, matExperimentalCutoffs, matHSVs, matHSVAdditives, matInverseAdditives, matInverseAdditiveWithAlphas,
        matInverseSubtractives, matMultiplicatives, matPartialBlends };

    /// <summary>
    /// Counts of the last whole frame. The stand-in draws no text directly, so LastDirect_TextCount stays 0.
    /// </summary>
    public static int LastIndirect_RendererCount, LastIndirect_TextCount, LastDirect_RendererCount, LastDirect_TextCount, LastDirect_MaterialSetCount;
    /// <summary>
    /// Texts drawn so far this frame.
    /// </summary>
    public static int Indirect_TextCount;

    private static readonly List<KeyValuePair<DrawLayer, ZenmevelVectorLineBatch>> lineBatches = new List<KeyValuePair<DrawLayer, ZenmevelVectorLineBatch>>();

    public static Material GetNextMatNormalDelayed( int ID, Texture2D Texture ) { return matNormalDelayeds.GetNext( Game.Instance.ssNormal, Texture ); }
    public static Material GetNextMatNormalImmediate( int ID, Texture2D Texture ) { return matNormalImmediates.GetNext( Game.Instance.ssNormal, Texture ); }
    public static Material GetNextMatAdditive( int ID, Texture2D Texture ) { return matAdditives.GetNext( Game.Instance.ssAdditive, Texture ); }
    public static Material GetNextMatExperimental( int ID, Texture2D Texture ) { return matExperimentals.GetNext( Game.Instance.ssExperimental, Texture ); }
    public static Material GetNextMatExperimentalCutoff( int ID, Texture2D Texture ) { return matExperimentalCutoffs.GetNext( Game.Instance.ssExperimentalCutoff, Texture ); }
    public static Material GetNextMatHSV( int ID, Texture2D Texture ) { return matHSVs.GetNext( Game.Instance.ssHSV, Texture ); }
    public static Material GetNextMatHSVAdditive( int ID, Texture2D Texture ) { return matHSVAdditives.GetNext( Game.Instance.ssHSVAdditive, Texture ); }
    public static Material GetNextMatInverseAdditive( int ID, Texture2D Texture ) { return matInverseAdditives.GetNext( Game.Instance.ssInverseAdditive, Texture ); }
    public static Material GetNextMatInverseAdditiveWithAlpha( int ID, Texture2D Texture ) { return matInverseAdditiveWithAlphas.GetNext( Game.Instance.ssInverseAdditiveWithAlpha, Texture ); }
    public static Material GetNextMatInverseSubtractive( int ID, Texture2D Texture ) { return matInverseSubtractives.GetNext( Game.Instance.ssInverseSubtractive, Texture ); }
    public static Material GetNextMatMultiplicative( int ID, Texture2D Texture ) { return matMultiplicatives.GetNext( Game.Instance.ssMultiplicative, Texture ); }
    public static Material GetNextMatPartialBlend( int ID, Texture2D Texture ) { return matPartialBlends.GetNext( Game.Instance.ssPartialBlend, Texture ); }

    public static void RegisterLineBatchForDrawingInLayer( DrawLayer Layer, ZenmevelVectorLineBatch LineBatch )
    {
        lineBatches.Add( new KeyValuePair<DrawLayer, ZenmevelVectorLineBatch>( Layer, LineBatch ) );
    }

    /// <summary>
    /// Puts the frame's line batches in layer order, bottommost first.
    /// </summary>
    public static void SortToOptimize()
    {
        // List.Sort is not stable, so batches that share a layer may change their relative order.
        lineBatches.Sort( ( a, b ) => a.Key.CompareTo( b.Key ) );
    }

    /// <summary>
    /// Starts a frame: the frame that ended gives the Last* counts, and every pool starts over.
    /// </summary>
    public static void ResetUsage()
    {
        LastDirect_RendererCount = LastDirect_MaterialSetCount = matNormalImmediates.Used;
        // Starting at minus the immediate count makes the sum below cover every other pool.
        // Example: 4 immediate and 10 additive materials give LastDirect 4 and LastIndirect 10.
        LastIndirect_RendererCount = -matNormalImmediates.Used;
        foreach ( MaterialPool pool in allPools )
        {
            LastIndirect_RendererCount += pool.Used;
            pool.Used = 0;
        }
        LastIndirect_TextCount = Indirect_TextCount;
        Indirect_TextCount = 0;
        lineBatches.Clear();
    }
}
