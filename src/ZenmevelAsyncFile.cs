using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

/// <summary>
/// A file read on a background thread. The result shows only at PerFrame, on the thread that
/// runs the frames, so callers never see a read finish part way through a frame.
/// </summary>
public class ZenmevelAsyncFile
{
    private static readonly List<ZenmevelAsyncFile> inProgress = new List<ZenmevelAsyncFile>();
    private static bool isShutDown = false;

    public readonly string FullPath;
    public bool IsDone = false;
    /// <summary>
    /// The file's bytes once done; null if the read failed.
    /// </summary>
    public byte[] Data = null;
    private Task<byte[]> task;

    private ZenmevelAsyncFile( string FullPath )
    {
        this.FullPath = FullPath;
    }

    /// <summary>
    /// After ShutdownAllPermanently the read is done at once, without data.
    /// </summary>
    public static ZenmevelAsyncFile StartReading( string FullPath )
    {
        ZenmevelAsyncFile Result = new ZenmevelAsyncFile( FullPath );
        if ( isShutDown )
        {
            Result.IsDone = true;
            return Result;
        }
        Result.task = Task.Run( () => File.ReadAllBytes( FullPath ) );
        inProgress.Add( Result );
        return Result;
    }

    public static void PerFrame()
    {
        for ( int i = inProgress.Count - 1; i >= 0; i-- )
        {
            ZenmevelAsyncFile file = inProgress[i];
            if ( !file.task.IsCompleted )
                continue;
            if ( file.task.Status == TaskStatus.RanToCompletion )
                file.Data = file.task.Result;
            file.IsDone = true;
            inProgress.RemoveAt( i );
        }
    }

    public static int GetCurrentAsyncCount()
    {
        return inProgress.Count;
    }

    /// <summary>
    /// For quitting: reads still running are abandoned and no new one starts.
    /// </summary>
    public static void ShutdownAllPermanently()
    {
        isShutDown = true;
        inProgress.Clear();
    }
}
