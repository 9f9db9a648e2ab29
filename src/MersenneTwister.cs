using UnityEngine;
using System;
using ZenmevelExponentialFloatMath;


/// <summary>
/// An implementation of Mersenne Twister 19937.
/// Implemented based on http://en.wikipedia.org/wiki/Mersenne_twister
/// </summary>
public class MersenneTwister
{
    /// <summary>
    /// Divisor 2^32 for the old-style path maps a 32-bit output into [0,1).
    /// </summary>
    private static FInt MaxUIntOldStyle = FInt.Create( 4294967296, true );

    private const int N = 624;
    private const int M = 397;
    /// <summary>
    /// Values are held in long so 32-bit unsigned arithmetic fits without sign problems; masks keep
    /// results within 32 bits.
    /// </summary>
    private const long MATRIX_A = 2567483615; /* 0x9908b0dfUL */
    private const long UPPER_MASK = 2147483648; /* 0x80000000UL */
    private const long LOWER_MASK = 2147483647; /* 0x7fffffffUL */

    private const long TEMPERING_MASK_B = 2636928640; //0x9d2c5680
    private const long TEMPERING_MASK_C = 4022730752; //0xefc60000

    private const float BaseFloatDivisor = 10000f;

    private static long TEMPERING_SHIFT_U( long y ) { return y >> 11; }
    private static long TEMPERING_SHIFT_S( long y ) { return y << 7; }
    private static long TEMPERING_SHIFT_T( long y ) { return y << 15; }
    private static long TEMPERING_SHIFT_L( long y ) { return y >> 18; }

    private readonly long[] mt = new long[N];
    private short mti;
    private static long[] mag01 = { 0x0L, MATRIX_A };

    /// <summary>
    /// the last seed set on this RNG.
    /// </summary>
    public int LastSeed = 0;

    /// <summary>
    /// the number of times this RNG has been accessed since the last seeding
    /// </summary>
    public int GenerationCount = 0;

    //sets initial seeds to mt[N] using
    //the generator Line 25 of Table 1 in
    //[KNUTH 1981, The Art of Computer Programming
    //Vol. 2 (2nd Ed.), pp102]

    /// <summary>
    /// Constructor requiring seed
    /// </summary>
    /// <param name="seed">The seed</param>
    public MersenneTwister( int seed ) { this.ReinitializeWithSeed( seed ); }


    /// <summary>
    /// Reinitializes this random object using the given seed
    /// </summary>
    /// <param name="seed">the seed to use as the basis for random generation</param>
    public void ReinitializeWithSeed( int seed )
    {
        // Negative seeds fold onto positive ones, so seed and -seed give identical sequences;
        // int.MinValue stays negative when negated.
        if ( seed == 0 ) //0 seems to produce always-return-0 behavior, bad
            seed = 1;
        else if ( seed < 0 )
            seed = -seed;
        this.LastSeed = seed;

        // Leaves mti at N, so the first GenerateUInt call regenerates the whole state block before
        // returning anything.
        mt[0] = seed & 0xFFFFFFFF;
        for ( mti = 1; mti < N; mti++ )
        {
            unchecked
            {
                // Each state word is the previous one times 69069, kept to its low 32 bits.
                mt[mti] = (69069 * mt[mti - 1]) & 0xFFFFFFFF;
            }
        }
    }

    /// <summary>
    /// Generates a random unsigned 32 bit int stored in a long
    /// </summary>
    protected long GenerateUInt()
    {
        long y;
        short kk;

        // After N outputs the full 624-word state is twisted again in one pass.
        if ( mti >= N )
        {
            for ( kk = 0; kk < N - M; kk++ )
            {
                y = ( mt[kk] & UPPER_MASK ) | ( mt[kk + 1] & LOWER_MASK );
                mt[kk] = mt[kk + M] ^ ( y >> 1 ) ^ mag01[y & 0x1L];
            }
            for ( ; kk < N - 1; kk++ )
            {
                y = ( mt[kk] & UPPER_MASK ) | ( mt[kk + 1] & LOWER_MASK );
                // M - N is negative, so this wraps the index back to the front of the array.
                mt[kk] = mt[kk + ( M - N )] ^ ( y >> 1 ) ^ mag01[y & 0x1L];
            }
            y = ( mt[N - 1] & UPPER_MASK ) | ( mt[0] & LOWER_MASK );
            mt[N - 1] = mt[M - 1] ^ ( y >> 1 ) ^ mag01[y & 0x1L];

            mti = 0;
        }

        y = mt[mti++];
        y ^= TEMPERING_SHIFT_U( y );
        // Left shifts can push bits past 32, but the masks clear everything above bit 31.
        y ^= TEMPERING_SHIFT_S( y ) & TEMPERING_MASK_B;
        y ^= TEMPERING_SHIFT_T( y ) & TEMPERING_MASK_C;
        // Result is in [0, 2^32) and GenerationCount goes up by one per call, which helps compare
        // runs under the same seed.
        y ^= TEMPERING_SHIFT_L( y );

        this.GenerationCount++;
        return y;
    }

    /// <summary>
    /// default upper bound is int.MaxValue (2147483647)
    /// </summary>
    public int Next()
    {
        return this.Next( int.MaxValue );
    }

    /// <summary>
    /// Generates a random number with the specified upper bound
    /// Lower bound is 0
    /// </summary>
    /// <param name="maxValue">The upper bound</param>
    public int Next( int maxValue )
    {
        if ( maxValue <= 1 )
        {
            if ( maxValue < 0 )
            {
                throw new ArgumentOutOfRangeException();
            }
            return 0;
        }
        // The modulo favours small values slightly when maxValue does not divide 2^32 evenly;
        // maxValue of 0 or 1 returns 0 without using the generator.
        return (int)( this.GenerateUInt() % maxValue );
    }

    /// <summary>
    /// Generates a random number with the specified lower and upper bounds
    /// Note that the upper bounds is exclusive (eg. (1, 7) only generates 1-6)
    /// </summary>
    /// <param name="minValue">The lower bound</param>
    /// <param name="maxValue">The upper bound (exclusive)</param>
    public int Next( int minValue, int maxValue )
    {
        // An empty or reversed range returns minValue without advancing the sequence.
        if ( maxValue <= minValue )
        {
            return minValue;
        }
        return this.Next( maxValue - minValue ) + minValue;

    }

    /// <summary>
    /// Generates a random number with the specified lower and upper bounds
    /// Note that the upper bounds is INCLUSIVE (eg. (1, 7) generates 1-7)
    /// </summary>
    /// <param name="minValue">The lower bound</param>
    /// <param name="maxValue">The upper bound (inclusive)</param>
    public int NextInclus( int minValue, int maxValue )
    {
        // maxValue of int.MaxValue overflows to a negative upper bound, so only minValue comes
        // back.
        return this.Next( minValue, maxValue+1 );
    }



    /// <summary>
    /// Generates a random number with the specified lower and upper bounds
    /// Note that the upper bounds is INCLUSIVE (eg. (1, 7) generates 1-7)
    /// </summary>
    /// <param name="minValue">The lower bound</param>
    /// <param name="maxValue">The upper bound (inclusive)</param>
    public int NextWithInclusiveUpperBound( int minValue, int maxValue )
    {
        return this.Next( minValue, maxValue+1 );
    }

    /// <summary>
    /// true or false
    /// </summary>
    /// <returns></returns>
    public bool NextBool()
    {
        return this.Next( 0, 2 ) == 1;
    }

    public float NextFloat( float MaxValue )
    {
        if ( MaxValue < 0 )
            throw new ArgumentOutOfRangeException();
        // Divides by 10000 and takes the remainder, so outputs land in [0, MaxValue); a MaxValue
        // of 0 yields NaN.
        return (float)( ( this.GenerateUInt() / BaseFloatDivisor ) % MaxValue );
    }
    public float NextFloat( float MinValue, float MaxValue )
    {
        if ( MaxValue <= MinValue )
            return MinValue;
        return this.NextFloat( MaxValue - MinValue ) + MinValue;
    }

    public double NextDouble( double MaxValue )
    {
        if ( MaxValue < 0 )
            throw new ArgumentOutOfRangeException();
        return (double)( ( this.GenerateUInt() / BaseFloatDivisor ) % MaxValue );
    }
    public double NextDouble( double MinValue, double MaxValue )
    {
        if ( MaxValue <= MinValue )
            return MinValue;
        return this.NextDouble( MaxValue - MinValue ) + MinValue;
    }

    /// <summary>
    /// NextOldStyle(int minValue, int maxValue) generates a Random[0,1] then scales it by the range.
    /// No bias, which is better than FMath legacy, but is inconsistent
    /// compared to Next, which does bias, but is consistent with MersenneTwister's output and is recommended for most cases.
    /// If you have legacy code that was written to use FMath.GetRandom,
    /// the NextOldStyle functions will produce the same results if FInt.Create used the
    /// Division method, which it did prior to 9/9/09. Next now uses the simpler Modulus method.
    /// NextOldStyle will be useful, however, if you actually don't want bias.
    /// </summary>
    /// <param name="minValue">The lower bound</param>
    /// <param name="maxValue">The upper bound (exclusive)</param>
    /// <returns></returns>
    public int NextOldStyle( int minValue, int maxValue )
    {
        if ( maxValue < minValue )
            throw new ArgumentOutOfRangeException();
        if ( maxValue == minValue )
            return minValue;
        return this.NextOldStyle( maxValue - minValue ) + minValue;
    }
    public int NextOldStyle( int maxValue )
    {
        if ( maxValue <= 1 )
        {
            if ( maxValue < 0 )
            {
                throw new ArgumentOutOfRangeException();
            }
            return 0;
        }

        // Scaling from [0,1) never reaches maxValue. Example: 0.75 * 10 truncates to 7.
        return (int)(this.NextFIntOldStyle() * maxValue);
    }
    public FInt NextFIntOldStyle()
    {
        return ((FInt)this.GenerateUInt()) / (MaxUIntOldStyle);
    }
}
