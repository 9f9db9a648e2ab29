using UnityEngine;

/// <summary>
/// DontDrawAtAll is 0, so a zero-initialised shader type draws nothing.
/// </summary>
public enum FinalShaderType
{
    DontDrawAtAll,
    Normal, //using plain NGUI atlases, affected appropriately by PanelManager nesting
    Additive,
    Experimental,
    ExperimentalCutoff,
    InverseAdditive,
    InverseAdditiveWithAlpha,
    Multiplicative,
    HSV,
    HSVAdditive,
    PartialBlend,
    InverseSubtractive
}
