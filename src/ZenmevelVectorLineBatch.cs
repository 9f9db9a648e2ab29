using System.Collections.Generic;

/// <summary>
/// A batch of vector lines drawn together in one layer. lineBatches stays null until a batch exists.
/// </summary>
public class ZenmevelVectorLineBatch
{
    public static List<ZenmevelVectorLineBatch> lineBatches = null;

    public DrawLayer DrawLayer;
}
