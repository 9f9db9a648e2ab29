/*
 * These are unit tests for the framework's building blocks: the seeded random generator, the
 * sparse lookup, the text serialization buffers, the gzip compressor, the fixed-point number type,
 * the rectangle geometry and the capped info file. Each test builds its own values and checks them
 * directly, with no game or window involved. The last test writes real files under a redirected
 * data folder.
 */
using System;
using System.IO;
using Xunit;
using ZenmevelExponentialFloatMath;

public class FrameworkTests
{
    [Fact]
    public void MersenneTwisterRepeatsItsSequenceOnlyForTheSameSeed()
    {
        // Seed 42 is used twice and 43 once. The two 42 streams must agree on all eight draws, and
        // the 43 stream must differ in at least one.
        MersenneTwister first = new MersenneTwister( 42 ), again = new MersenneTwister( 42 ), other = new MersenneTwister( 43 );
        int[] a = new int[8], b = new int[8], c = new int[8];
        for ( int i = 0; i < 8; i++ )
        {
            a[i] = first.Next();
            b[i] = again.Next();
            c[i] = other.Next();
        }
        Assert.Equal( a, b );
        Assert.NotEqual( a, c );
    }

    [Fact]
    public void SparseLookupReadsDefaultForAMissingKeyAndShiftsOnRemoval()
    {
        ZenmevelSparseLookup<int, float> lookup = ZenmevelSparseLookup<int, float>.Create();
        // Reading key 7 on an empty lookup gives float's default of 0. The count check after it
        // shows that the read added no pair.
        Assert.Equal( 0f, lookup[7] );
        Assert.Equal( 0, lookup.GetPairCount() );
        lookup[1] = 1f;
        lookup[2] = 2f;
        lookup[3] = 3f;
        // The pairs sit at indices 0, 1 and 2 for keys 1, 2 and 3. Removing key 2 leaves a count
        // of 2 and moves key 3 from index 2 down to index 1.
        lookup.RemovePairByKey( 2 );
        Assert.Equal( 2, lookup.GetPairCount() );
        Assert.Equal( 3, lookup.GetPairByIndex( 1 ).Key );
    }

    [Fact]
    public void NestedTemporaryBuffersRoundTripAnyText()
    {
        // The string holds the separators ';', ':' and '|' and a newline, so the round trip shows
        // that strings are written in a form that survives them.
        string chat = "cmd: a;b:c|\n5:x";
        string text;
        using ( ZenmevelSerializationBuffer outer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
        {
            outer.AddItem( -57 ).AddItem( chat );
            using ( ZenmevelSerializationBuffer inner = ZenmevelSerializationBuffer.AcquireTemporaryBuffer() )
            {
                inner.AddItem( true ).AddItem( 1.5f );
                // AddRaw splices the inner buffer's text in as it stands, so its two items are
                // read back as the outer buffer's third and fourth.
                outer.AddRaw( inner.ToString() );
            }
            text = outer.ToString();
        }
        using ( ZenmevelDeserializationBuffer reader = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer() )
        {
            reader.ClearAndSwitchTo( text );
            // Acquiring and filling a second temporary buffer while reader is in use must leave
            // reader's text and position untouched, and the reads below check that.
            using ( ZenmevelDeserializationBuffer nested = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer() )
                nested.ClearAndSwitchTo( "1;" );
            Assert.Equal( -57, reader.ReadInt32() );
            Assert.Equal( chat, reader.ReadString() );
            Assert.True( reader.ReadBool() );
            Assert.Equal( 1.5f, reader.ReadFloat() );
        }
    }

    [Fact]
    public void CompressorRoundTripsAndPassesPlainTextThroughOnlyWhenAllowed()
    {
        // Three hundred repeated characters give gzip something to shrink. This first check
        // round-trips the text with passthrough off.
        string data = "world " + new string( 'x', 300 );
        Assert.Equal( data, Compressor.DecompressStringGZip( Compressor.CompressStringGZip( data, false ), false ) );
        // With passthrough allowed, text that was never compressed comes back unchanged. With it
        // off, input that is not compressed throws FormatException.
        Assert.Equal( "1.103,1.102", Compressor.DecompressStringGZip( "1.103,1.102", true ) );
        Assert.Throws<FormatException>( () => Compressor.DecompressStringGZip( "1", false ) );
    }

    [Fact]
    public void FIntArithmeticIsExactFixedPoint()
    {
        // One minus FromParts(0, 400), divided by 3, must come out at 0.2 to three decimal places.
        FInt delta = ( FInt.FromParts( 1, 0 ) - FInt.FromParts( 0, 400 ) ) / 3;
        Assert.Equal( 0.2f, delta.ToFloatNonSim(), 3 );
        // Ten over four is 2.5 in fixed point, and times 2 that is exactly 5. Whole-number
        // division would have given 4.
        Assert.Equal( 5, (int)( (FInt)10L / (FInt)4L * 2 ) );
        Assert.True( FInt.Create( 0, false ) < FInt.Smallest );
    }

    [Fact]
    public void RectangleRightAndBottomAreExclusive()
    {
        // The rectangle covers x and y from 0 up to but not including 2. So (1, 1) is inside,
        // while (2, 1) falls on the excluded right edge.
        ZenmevelRectangle rect = ZenmevelRectangle.Create( 0, 0, 2, 2 );
        Assert.True( rect.ContainsPoint( ZenmevelPoint.Create( 1, 1 ) ) );
        Assert.False( rect.ContainsPoint( ZenmevelPoint.Create( 2, 1 ) ) );
        // A 2 by 2 rectangle at (1, 1) shares cell (1, 1) and intersects. One starting at x 2 only
        // touches the right edge and does not intersect.
        Assert.True( rect.IntersectsWith( ZenmevelRectangle.Create( 1, 1, 2, 2 ) ) );
        Assert.False( rect.IntersectsWith( ZenmevelRectangle.Create( 2, 0, 2, 2 ) ) );
    }

    [Fact]
    public void InfoFileStartsOverWhenAnAppendWouldPassItsCap()
    {
        // This points XDG_DATA_HOME at a new temporary directory, so a data folder resolved from
        // it starts without Capped.txt.
        Environment.SetEnvironmentVariable( "XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName );
        Configuration.WriteToInfoFile( "Capped.txt", "12345", true, 8 );
        // Five characters plus three reach the cap of 8 exactly, so this append is kept.
        Configuration.WriteToInfoFile( "Capped.txt", "678", true, 8 );
        Assert.Equal( "12345678", File.ReadAllText( Configuration.GetLocalApplicationDataFolder() + "Capped.txt" ) );
        // One more character would make 9, past the cap of 8, so the file is rewritten holding
        // just this text.
        Configuration.WriteToInfoFile( "Capped.txt", "9", true, 8 );
        Assert.Equal( "9", File.ReadAllText( Configuration.GetLocalApplicationDataFolder() + "Capped.txt" ) );
    }
}
