using System.Collections.Generic;
using System.IO;

/// <summary>
/// The text shown to the player, by key. A key that no table holds is shown as the key itself.
/// </summary>
public class Language
{
    public static Language Current = new Language();

    private readonly Dictionary<string, string> values = new Dictionary<string, string>();

    public static string Start_version { get { return Current.GetValue( "Start_version" ); } }
    public static string Start_server { get { return Current.GetValue( "Start_server" ); } }
    public static string Start_client { get { return Current.GetValue( "Start_client" ); } }
    public static string Start_trial { get { return Current.GetValue( "Start_trial" ); } }
    public static string Start_Steam { get { return Current.GetValue( "Start_Steam" ); } }

    /// <summary>
    /// Loads RuntimeData/Language/[code].txt, lines of Key=Value, when that file exists.
    /// </summary>
    public static void Initialize( string LanguageCode )
    {
        Language Result = new Language();
        string path = Configuration.CurrentDirectory + "Language/" + LanguageCode + ".txt";
        if ( File.Exists( path ) )
            foreach ( string line in File.ReadAllLines( path ) )
            {
                int split = line.IndexOf( '=' );
                if ( split > 0 )
                    Result.values[line.Substring( 0, split )] = line.Substring( split + 1 );
            }
        Current = Result;
    }

    public string GetValue( string Key )
    {
        string value;
        return this.values.TryGetValue( Key, out value ) ? value : Key;
    }

    public string GetValueIfExists( string Key )
    {
        string value;
        return this.values.TryGetValue( Key, out value ) ? value : "";
    }
}
