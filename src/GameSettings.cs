using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's settings for this installation, kept in Settings.txt in the per-user folder as one
/// "Field=Value" line per public field: lists, flags and dictionary keys comma-separated, a
/// StatisticSet's fields as "Field.Field=Value". A field missing from the file keeps its default.
/// </summary>
public class GameSettings
{
    private const string FILENAME = "Settings.txt";

    #region Display
    public bool IsFullscreen = false;
    public int FullscreenWidth = 1920;
    public int FullscreenHeight = 1080;
    public int FullscreenPreferredRefreshRate = 60;
    //the size of the layout Game centres on the screen, above Game.MIN_WIDTH x MIN_HEIGHT
    public int WindowWidth = 1024;
    public int WindowHeight = 768;
    public bool UseVSync = true;
    public bool DisableAdditiveBlending = false;
    public bool DisableFog = false;
    public bool DisableInternalWallMachinery = false;
    public bool ReduceVisualStimulation = false;
    public bool ShowTargetingLasers = true;
    /// <summary>
    /// 0 to 100: below 100 the fog of war is drawn at this percent.
    /// </summary>
    public int FogOfWarDimness = 60;
    public FollowType UnitPlaybacks_FollowType = FollowType.AutoFollow;
    #endregion

    #region Sound (volumes from 0 to 1)
    public bool DisableMusic = false;
    public bool DisableSound = false;
    public float EffectiveSoundVolume = 0.8f;
    public float EffectiveAmbientTrackVolume = 0.5f;
    public float EffectiveVoiceTrackVolume = 0.8f;
    #endregion

    #region Controls
    /// <summary>
    /// Made from the defaults and BoundKeys1/2 by KeyBindData.Initialize; until then no key is read.
    /// </summary>
    [NonSerialized]
    public InputBindings Bindings = null;
    /// <summary>
    /// Indexed by KeyBind: the Key1 and Key2 of every bind, saved when one is changed on
    /// InputBindingsMenu; empty until then, which leaves the defaults.
    /// </summary>
    public readonly List<KeyCode> BoundKeys1 = new List<KeyCode>();
    public readonly List<KeyCode> BoundKeys2 = new List<KeyCode>();
    [NonSerialized]
    public ControlMode CurrentControlMode = ControlMode.KeyboardAction;
    public int DoubleTapMilliseconds = 300;
    //world units per second at zoom 1
    public int BasePanSpeed = 800;
    //steps of the wheel's zoom table; Game.DoZoom needs at least 6
    public int ZoomIncrements = 30;
    public float WheelZoomSpeed = 2f;
    public float KeyboardDirectZoomSpeed = 1f;
    public bool MouseZoomInCenterOnCursor = true;
    public bool KeyboardZoomInCenterOnCursor = false;
    public bool AllowMouseMovement = true;
    //off by default, as the game starts in a window
    public bool AllowEdgePanningInMissions = false;
    public bool AllowEdgePanningInCityMap = false;
    #endregion

    #region Network
    public int NetworkPort = 28960;
    public int MaximumTransmissionUnit = 1400;
    public bool SimulateLatency = false;
    public int LastMaxConnectedPlayers = 4;
    #endregion

    #region Last choices, offered again next time
    public string LastProfileNameSelected = "";
    public CityMapType LastMapType = CityMapType.PortCity;
    public CommanderType LastCommanderType = CommanderType.Axis;
    public GeneralDifficulty LastGeneralDifficulty = GeneralDifficulty.Easy;
    public GameEntityType LastExoType1 = GameEntityType.PlayerChassis_Assault1;
    public GameEntityType LastExoType2 = GameEntityType.PlayerChassis_Sniper1;
    public GameEntityType LastExoType3 = GameEntityType.PlayerChassis_Tank1;
    public GameEntityType LastExoType4 = GameEntityType.PlayerChassis_Science1;
    public bool LastIronman = false;
    public readonly List<ConductType> LastConducts = new List<ConductType>();
    #endregion

    public string AudioCheck = "";
    //0 means no limit
    public int NumberOfMinutesToAllowPlay = 0;
    /// <summary>
    /// Indexed by OptOutType: popups dismissed for good.
    /// </summary>
    public readonly bool[] OptOutStatuses = new bool[(int)OptOutType.Length];
    public readonly Dictionary<AchievementType, bool> CompletedAchievementsSteam = new Dictionary<AchievementType, bool>();
    public StatisticSet AllTimeStatistics = new StatisticSet(StatisticsSetType.PerInstallation);

    /// <summary>
    /// The saved settings, or the defaults when none were saved.
    /// </summary>
    public static GameSettings LoadFromDisk()
    {
        GameSettings settings = new GameSettings();
        ReadFieldsFromFile(settings, Configuration.GetLocalApplicationDataFolder() + FILENAME);
        return settings;
    }

    public void SaveToDisk()
    {
        WriteFieldsToFile(this, Configuration.GetLocalApplicationDataFolder() + FILENAME);
    }

    /// <summary>
    /// Writes the public instance fields of Target, except [NonSerialized] ones, in the format above.
    /// </summary>
    public static void WriteFieldsToFile(object Target, string Path)
    {
        StringBuilder text = new StringBuilder();
        AppendFields(text, "", Target);
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
        File.WriteAllText(Path, text.ToString());
    }

    private static void AppendFields(StringBuilder Text, string Prefix, object Target)
    {
        foreach (FieldInfo field in Target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.IsNotSerialized)
                continue;
            object value = field.GetValue(Target);
            if (value is StatisticSet)
            {
                AppendFields(Text, Prefix + field.Name + ".", value);
                continue;
            }
            if (value is IDictionary)
                value = ((IDictionary)value).Keys;
            Text.Append(Prefix).Append(field.Name).Append('=');
            if (value is IEnumerable && !(value is string))
                Text.Append(string.Join(",", ((IEnumerable)value).Cast<object>()));
            else
                Text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            Text.AppendLine();
        }
    }

    /// <summary>
    /// Sets the fields of Target that the file names; does nothing when there is no file. Names this
    /// version does not have are skipped.
    /// </summary>
    public static void ReadFieldsFromFile(object Target, string Path)
    {
        if (!File.Exists(Path))
            return;
        foreach (string line in File.ReadAllLines(Path))
        {
            int equals = line.IndexOf('=');
            if (equals < 0)
                continue;
            object owner = Target;
            FieldInfo field = null;
            foreach (string name in line.Substring(0, equals).Split('.'))
            {
                if (field != null)
                    owner = field.GetValue(owner);
                field = owner.GetType().GetField(name);
                if (field == null)
                    break;
            }
            if (field != null)
                SetField(owner, field, line.Substring(equals + 1));
        }
    }

    private static void SetField(object Owner, FieldInfo Field, string Text)
    {
        object current = Field.GetValue(Owner);
        string[] items = Text.Length == 0 ? new string[0] : Text.Split(',');
        if (current is Array)
        {
            Array array = (Array)current;
            for (int i = 0; i < items.Length && i < array.Length; i++)
                array.SetValue(Parse(Field.FieldType.GetElementType(), items[i]), i);
        }
        else if (current is IList)
        {
            ((IList)current).Clear();
            foreach (string item in items)
                ((IList)current).Add(Parse(Field.FieldType.GetGenericArguments()[0], item));
        }
        else if (current is IDictionary)
        {
            //the dictionaries saved here only mark their keys
            ((IDictionary)current).Clear();
            foreach (string item in items)
                ((IDictionary)current)[Parse(Field.FieldType.GetGenericArguments()[0], item)] = true;
        }
        else
            Field.SetValue(Owner, Parse(Field.FieldType, Text));
    }

    private static object Parse(Type Type, string Text)
    {
        if (Type.IsEnum)
            return Enum.Parse(Type, Text);
        return Convert.ChangeType(Text, Type, CultureInfo.InvariantCulture);
    }
}
