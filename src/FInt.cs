namespace ZenmevelExponentialFloatMath
{
    /// <summary>
    /// A fixed-point number held in a long with 12 fraction bits (1 is 4096), so the same
    /// arithmetic gives the same result on every machine, unlike float.
    /// </summary>
    public struct FInt
    {
        public const int SHIFT_AMOUNT = 12;
        public long RawValue;

        /// <summary>
        /// The smallest positive value, 1/4096.
        /// </summary>
        public static readonly FInt Smallest = Create( 1, false );

        /// <summary>
        /// With UseMultiple the value is a whole number; without it, it is taken as the raw value.
        /// </summary>
        public static FInt Create( long StartingValue, bool UseMultiple )
        {
            FInt Result;
            Result.RawValue = UseMultiple ? StartingValue << SHIFT_AMOUNT : StartingValue;
            return Result;
        }

        /// <summary>
        /// PostDecimal is in thousandths: FromParts( 0, 400 ) is 0.4.
        /// </summary>
        public static FInt FromParts( int PreDecimal, int PostDecimal )
        {
            return Create( PreDecimal, true ) + Create( PostDecimal, true ) / 1000;
        }

        public float ToFloatNonSim()
        {
            return (float)this.RawValue / ( 1 << SHIFT_AMOUNT );
        }

        public static explicit operator FInt( long Value ) { return Create( Value, true ); }
        public static explicit operator int( FInt Value ) { return (int)( Value.RawValue >> SHIFT_AMOUNT ); }

        public static FInt operator +( FInt A, FInt B ) { return Create( A.RawValue + B.RawValue, false ); }
        public static FInt operator -( FInt A, FInt B ) { return Create( A.RawValue - B.RawValue, false ); }
        public static FInt operator *( FInt A, int B ) { return Create( A.RawValue * B, false ); }
        public static FInt operator /( FInt A, int B ) { return Create( A.RawValue / B, false ); }
        public static FInt operator /( FInt A, FInt B ) { return Create( ( A.RawValue << SHIFT_AMOUNT ) / B.RawValue, false ); }
        public static bool operator <( FInt A, FInt B ) { return A.RawValue < B.RawValue; }
        public static bool operator >( FInt A, FInt B ) { return A.RawValue > B.RawValue; }
    }
}
