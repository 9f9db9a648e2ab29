using UnityEngine;

/// <summary>
/// A colour that blends from each colour of a list to the next, SecondsPerColor apiece, and back to
/// the first.
/// </summary>
public class ColorCycle
{
    public Color Current;
    private readonly float secondsPerColor;
    private readonly Color[] colors;
    private float position = 0f;

    public ColorCycle( float SecondsPerColor, Color[] Colors )
    {
        this.secondsPerColor = SecondsPerColor;
        this.colors = Colors;
        this.Current = Colors[0];
    }

    public void Update()
    {
        this.position = ( this.position + Game.Instance.GameDeltaTime / this.secondsPerColor ) % this.colors.Length;
        int index = (int)this.position;
        this.Current = Color.Lerp( this.colors[index], this.colors[( index + 1 ) % this.colors.Length], this.position - index );
    }
}
