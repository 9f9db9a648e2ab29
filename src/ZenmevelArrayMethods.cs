public static class ZenmevelArrayMethods
{
    /// <summary>
    /// A null array contains nothing.
    /// </summary>
    public static bool Contains<T>( T[] Array, T Item )
    {
        return Array != null && System.Array.IndexOf( Array, Item ) >= 0;
    }
}
