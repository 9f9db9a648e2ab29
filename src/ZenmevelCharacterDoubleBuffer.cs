/// <summary>
/// A character buffer that is written anew for each update: the text written is taken out with
/// GetStringAndResetForNextUpdate, and the next update starts empty.
/// </summary>
public class ZenmevelCharacterDoubleBuffer : ZenmevelCharacterBuffer
{
    public string GetStringAndResetForNextUpdate()
    {
        string Result = this.ToString();
        this.Clear();
        return Result;
    }

    /// <summary>
    /// Drops whatever an earlier update wrote and did not take out.
    /// </summary>
    public void EnsureResetForNextUpdate()
    {
        this.Clear();
    }
}
