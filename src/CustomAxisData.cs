using UnityEngine;

/// <summary>
/// One direction of an engine axis, which a KeyBind can use as if it were a key.
/// </summary>
public class CustomAxisData
{
    public CustomAxis Type;
    public CustomAxisInternalData Internal;
    public bool IsPositive;

    public static readonly CustomAxisData[] Lookup = new CustomAxisData[(int)CustomAxis.Length];

    /// <summary>
    /// After CustomAxisInternalData.Initialize.
    /// </summary>
    public static void Initialize()
    {
        for (CustomAxis type = CustomAxis.None + 1; type < CustomAxis.Length; type++)
        {
            CustomAxisData data = new CustomAxisData();
            data.Type = type;
            if (type <= CustomAxis.Down)
            {
                data.Internal = CustomAxisInternalData.Lookup[(int)(type <= CustomAxis.Right ? CustomAxisInternal.Horizontal : CustomAxisInternal.Vertical)];
                data.IsPositive = type == CustomAxis.Right || type == CustomAxis.Up;
            }
            else
            {
                // From the 3rd axis on, the members come in pairs, positive first, one pair per axis.
                int step = type - CustomAxis.Positive3rd;
                data.Internal = CustomAxisInternalData.Lookup[(int)CustomAxisInternal.a3rd + step / 2];
                data.IsPositive = step % 2 == 0;
            }
            Lookup[(int)type] = data;
        }
    }

    /// <summary>
    /// How far the axis is pushed in this direction, from 0 to 1.
    /// </summary>
    public float GetMagnitude()
    {
        float value = Input.GetAxis(this.Internal.UnityAxisName);
        return Mathf.Max(this.IsPositive ? value : -value, 0f);
    }
}
