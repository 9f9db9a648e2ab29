/// <summary>
/// One of the engine's input axes, by the name it has in the engine's input settings.
/// </summary>
public class CustomAxisInternalData
{
    public CustomAxisInternal Type;
    public string UnityAxisName;

    public static readonly CustomAxisInternalData[] Lookup = new CustomAxisInternalData[(int)CustomAxisInternal.Length];

    public static void Initialize()
    {
        for (CustomAxisInternal type = CustomAxisInternal.None + 1; type < CustomAxisInternal.Length; type++)
        {
            CustomAxisInternalData data = new CustomAxisInternalData();
            data.Type = type;
            // "Horizontal" and "Vertical", then "3rd axis" to "8th axis", then the mouse wheel.
            if (type == CustomAxisInternal.Scrollwheel)
                data.UnityAxisName = "Mouse ScrollWheel";
            else if (type <= CustomAxisInternal.Vertical)
                data.UnityAxisName = type.ToString();
            else
                data.UnityAxisName = type.ToString().Substring(1) + " axis";
            Lookup[(int)type] = data;
        }
    }
}
