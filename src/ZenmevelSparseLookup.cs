using System.Collections.Generic;

/// <summary>
/// A small map that keeps its pairs in insertion order, so they can also be walked by index.
/// Reading a key that is absent gives default(ValueType) and adds nothing; setting one adds it.
/// </summary>
public class ZenmevelSparseLookup<KeyType, ValueType>
{
    private readonly List<ZenmevelSparseLookupPair<KeyType, ValueType>> pairs = new List<ZenmevelSparseLookupPair<KeyType, ValueType>>();

    public static ZenmevelSparseLookup<KeyType, ValueType> Create()
    {
        return new ZenmevelSparseLookup<KeyType, ValueType>();
    }

    public ValueType this[KeyType Key]
    {
        get
        {
            int index = this.IndexOf( Key );
            return index < 0 ? default( ValueType ) : this.pairs[index].Value;
        }
        set
        {
            int index = this.IndexOf( Key );
            if ( index >= 0 )
                this.pairs[index].Value = value;
            else
                this.pairs.Add( new ZenmevelSparseLookupPair<KeyType, ValueType> { Key = Key, Value = value } );
        }
    }

    private int IndexOf( KeyType Key )
    {
        EqualityComparer<KeyType> comparer = EqualityComparer<KeyType>.Default;
        for ( int i = 0; i < this.pairs.Count; i++ )
            if ( comparer.Equals( this.pairs[i].Key, Key ) )
                return i;
        return -1;
    }

    public int GetPairCount()
    {
        return this.pairs.Count;
    }

    public ZenmevelSparseLookupPair<KeyType, ValueType> GetPairByIndex( int Index )
    {
        return this.pairs[Index];
    }

    /// <summary>
    /// The pairs after the removed one move down one index.
    /// </summary>
    public void RemovePairByKey( KeyType Key )
    {
        int index = this.IndexOf( Key );
        if ( index >= 0 )
            this.pairs.RemoveAt( index );
    }

    public void Clear()
    {
        this.pairs.Clear();
    }
}
