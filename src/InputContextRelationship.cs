/// <summary>
/// How one input context relates to another: none, overrides, or overridden by.
/// </summary>
public enum InputContextRelationship
{
    None,
    Overrides,
    OverridedBy
}
