// Stand-in for the Unity engine (UnityEngine.Debug and LogType): log lines go to standard error and to the
// callback registered with Application.RegisterLogCallback.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log( object message ) { Write( message, LogType.Log ); }
        public static void LogWarning( object message ) { Write( message, LogType.Warning ); }
        public static void LogError( object message ) { Write( message, LogType.Error ); }
        public static void LogException( Exception exception ) { Write( exception, LogType.Exception ); }

        private static void Write( object message, LogType type )
        {
            string text = message == null ? "Null" : message.ToString();
            Console.Error.WriteLine( text );
            if ( Application.logCallback != null )
                Application.logCallback( text, Environment.StackTrace, type );
        }
    }
}
