/// <summary>
/// Marks an entry as Prefix or Suffix, with None as 0.
/// </summary>
public enum ModulePrefixOrSuffixCateogry
{
    None,
    Prefix,
    Suffix
}
