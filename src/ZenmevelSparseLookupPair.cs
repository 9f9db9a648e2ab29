/// <summary>
/// A key and a value held together in two mutable public fields.
/// </summary>
public class ZenmevelSparseLookupPair<KeyType, ValueType>
{
    public KeyType Key;
    public ValueType Value;
}
