/*
 * Checks three asset paths: images loading in the background through a queue that the game's
 * streaming step drains, word wrap measured with the paragraph font, and the cross-chunk fade's
 * length and final darkness. The image test builds a throwaway folder, points the game's current
 * directory at it and then pumps UpdateStreaming until the loading list lets go of the queued
 * images. The other two tests touch no disk: one wraps a fixed sentence to the width of its first
 * two words, the other steps a fade with a fixed frame time.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class ImagesTests
{
    [Fact]
    public void LoadingQueueLoadsPngsAndDropsMissingOrUnreadableFiles()
    {
        // The trailing slash lets every path below be built by plain concatenation with the
        // folder.
        string folder = Path.Combine( Path.GetTempPath(), "ImagesTests" + Path.GetRandomFileName() ) + "/";
        Directory.CreateDirectory( folder + "Images" );
        byte[] png = { 137, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2 };
        File.WriteAllBytes( folder + "Images/ImagesTestsGood.png", png );
        File.WriteAllText( folder + "Images/ImagesTestsBad.png", "not a png" );
        // LoadImage is expected to look under this folder's Images directory, which is why both
        // files are written there first.
        Configuration.CurrentDirectory = folder;
        if ( Game.Instance.GameSettings == null )
            Game.Instance.GameSettings = new GameSettings();

        GameImage missing = Game.Instance.LoadImage( "ImagesTestsMissing", 32, CompressionType.None, TextureWrapMode.Clamp, true );
        GameImage bad = Game.Instance.LoadImage( "ImagesTestsBad", 32, CompressionType.None, TextureWrapMode.Clamp, true );
        GameImage good = Game.Instance.LoadImage( "ImagesTestsGood", 32, CompressionType.None, TextureWrapMode.Clamp, true );
        // Only the two files that exist are waited on; the missing one is expected to leave the
        // loading list at once. The wait is capped at 500 frames of 2 ms sleep each, so a stuck
        // load fails the asserts instead of hanging the run.
        for ( int frame = 0; frame < 500 && ( GameImage.LoadingGameImages.Contains( bad ) || GameImage.LoadingGameImages.Contains( good ) ); frame++ )
        {
            Game.Instance.UpdateStreaming();
            Thread.Sleep( 2 );
        }

        Assert.DoesNotContain( missing, GameImage.LoadingGameImages );
        Assert.DoesNotContain( bad, GameImage.LoadingGameImages );
        Assert.DoesNotContain( good, GameImage.LoadingGameImages );
        // A missing file is expected to leave a null file as its data, while an unreadable one
        // only keeps its texture from becoming ready.
        Assert.True( missing.FailedToLoad && missing.Data.IsNullFile );
        Assert.True( bad.FailedToLoad && !bad.IsTextureReady );
        Assert.Equal( 3, good.SpriteWidth );
        Assert.Equal( 2, good.SpriteHeight );
    }

    [Fact]
    public void WordWrapBreaksAtSpacesWithinTheWidthAndColorTagsTakeNoWidth()
    {
        UnityRenderer renderer = new UnityRenderer();
        // Measured once without tags, then with colour tags around the second word: equal sizes
        // show the tags are skipped when widths are added up.
        ZenmevelSize oneLine = renderer.MeasureSpriteText( "the quick", BitmapFontType.MirForParagraphs, 14 );
        Assert.Equal( oneLine, renderer.MeasureSpriteText( "the [#ff0000]quick[#ffffff]", BitmapFontType.MirForParagraphs, 14 ) );

        string text = "the [#ff0000]quick[#ffffff] brown fox jumps over the lazy dog";
        // The wrap width is exactly that of "the quick", so no later line may be wider than those
        // two words and each break falls at the last space that still fits.
        ZenmevelSize size = renderer.MeasureAndWordWrapSpriteText( ref text, oneLine.Width, BitmapFontType.MirForParagraphs, 14 );

        Assert.Equal( "the [#ff0000]quick[#ffffff]\nbrown fox\njumps\nover the\nlazy dog", text );
        // The first line is the widest one, so the whole block is exactly as wide as it.
        Assert.Equal( oneLine.Width, size.Width );
        // Five lines, each of the single-line height.
        Assert.Equal( 5 * oneLine.Height, size.Height );
    }

    [Fact]
    public void CrossChunkFadeOutEndsAfterItsDurationAndLeavesTheScreenDark()
    {
        Game.Instance.GameDeltaTime = 0.125f;
        CrossChunkEffect fade = new CrossChunkEffect( true );
        // Counting starts at 1 so that the call which reports the end is counted too; the cap of
        // 100 keeps a fade that never ends from looping for ever.
        int frames = 1;
        while ( !fade.UpdateNonSim() && frames < 100 )
            frames++;

        // With 0.125 s per call, a duration of 1 would take 8 calls; the cast truncates any
        // part-frame.
        Assert.Equal( (int)( CrossChunkEffect.DURATION / 0.125f ), frames );
        CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
        Assert.Equal( 1f, CrossChunkEffect.ScreenDarkness );
    }
}
