/*
 * Small shared helpers: a property-change base for view models, the folder for app data, the UI
 * culture, the shapes of shortcut and store data, and the parsing of start arguments.
 * GetStoreLocal and ArgumentSplit cover running from a package. The first finds the package's
 * local data folder from the exe path. The second unpacks the protocol form of the command line
 * into words and a "*"-ended file list. The CheckValue overloads turn setting text into typed
 * values, falling back when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ControlLibrary
{
    /// <summary>
    /// In MainWindow, Top keeps the window topmost, Check draws a checkerboard behind the player,
    /// and any other style gives a black background.
    /// </summary>
    public enum PlayStyle { Dark, Top, Check }

    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged, named after the calling property, only when the new value
        /// differs by the type's default equality. The return value tells the caller whether
        /// anything changed.
        /// </summary>
        protected bool SetProperty<T>( ref T field, T value, [CallerMemberName] string? name = null )
        {
            if ( EqualityComparer<T>.Default.Equals( field, value ) ) return false;
            field = value;
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( name ) );
            return true;
        }
    }

    public static class AssemblyData
    {
        public static string GetFilePath( Assembly assembly, string store )
        {
            // An empty store means the folder of the assembly file, or "" when there is none; a
            // given store folder is created if missing and returned.
            if ( string.IsNullOrEmpty( store ) ) return Path.GetDirectoryName( assembly.Location ) ?? "";
            Directory.CreateDirectory( store );
            return store;
        }
    }

    public static class Lang
    {
        public static CultureInfo SetCultureInfo( string lang )
        {
            // An empty lang keeps the current UI culture; a name that is not a known culture makes
            // the CultureInfo constructor throw.
            CultureInfo ci = string.IsNullOrEmpty( lang ) ? CultureInfo.CurrentUICulture : new CultureInfo( lang );
            // Only the calling thread's UI culture is changed.
            Thread.CurrentThread.CurrentUICulture = ci;
            return ci;
        }
    }

    public static partial class Libs
    {
        public class ShortData
        {
            public string appName = "";
            public string linkFile = "";
            public string batchFile = "";
            public string description = "";
            public string argment = "";
            public bool japan;
            public int iconNo;
        }

        /// <summary>
        /// In Shell.cs, protocol prefixes the launch URL, moduleIcon is the icon file, files is
        /// appended to the arguments, and cmd is the batch file's first line.
        /// </summary>
        public class StoreData
        {
            public string protocol = "";
            public string moduleIcon = "";
            public string files = "";
            public string cmd = "";
        }

        /// <summary>
        /// True when exePath lies in a WindowsApps folder; store is then the package's local data folder
        /// (…\Packages\{packageName}_{publisher id}\LocalState), else "".
        /// </summary>
        public static bool GetStoreLocal( string exePath, string packageName, out string store )
        {
            store = "";
            string[] dirs = exePath.Split( '\\', '/' );
            int i = Array.FindIndex( dirs, d => d.Equals( "WindowsApps", StringComparison.OrdinalIgnoreCase ) );
            // No WindowsApps part, or no folder after it, means the exe is not in a package.
            if ( i < 0 || i + 1 >= dirs.Length ) return false;
            string[] pkg = dirs[i + 1].Split( '_' );
            // The last '_' piece is taken as the publisher id: in the example that is "abc123",
            // giving ...\Packages\{packageName}_abc123\LocalState.
            store = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ),
                                  "Packages", packageName + "_" + pkg[^1], "LocalState" );
            return true;
        }

        /// <summary>
        /// Splits the protocol form "protocol:words [file*file*…]" (URL-encoded) into its words and the
        /// file list "file*file*". Other arguments come back unchanged, with files "".
        /// </summary>
        public static string[] ArgumentSplit( string[] args, string protocol, out string files )
        {
            files = "";
            // Only the first argument is checked, and the prefix match ignores case; any other
            // input comes back as the same array.
            if ( args.Length == 0 || !args[0].StartsWith( protocol, StringComparison.OrdinalIgnoreCase ) ) return args;

            // The whole rest is unescaped first, so encoded brackets, stars and spaces are found
            // by the searches below.
            string rest = Uri.UnescapeDataString( args[0].Substring( protocol.Length ) );
            int open = rest.IndexOf( '[' );
            if ( 0 <= open )
            {
                int close = rest.IndexOf( ']', open );
                // A missing ']' takes the list to the end of the text.
                string list = close < 0 ? rest.Substring( open + 1 ) : rest.Substring( open + 1, close - open - 1 );
                foreach ( string item in list.Split( '*' ) )
                {
                    string file = item.Trim().Trim( '"' );
                    // Each kept file ends with '*', e.g. [a.mp4 * "b c.mp4"] gives "a.mp4*b
                    // c.mp4*"; blank items drop out.
                    if ( file.Length > 0 ) files += file + "*";
                }
                rest = rest.Substring( 0, open );
            }
            // Only the text before '[' is split into words, on spaces with empties removed, e.g.
            // "open  x [..]" gives {"open", "x"}.
            return rest.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
        }

        public static Version CheckValue( string text, Version fallback ) => Version.TryParse( text, out Version? v ) ? v : fallback;

        /// <summary>
        /// Only null falls back; an empty string is kept.
        /// </summary>
        public static string CheckValue( string text, string fallback ) => text ?? fallback;

        /// <summary>
        /// Parsing uses the current culture, so the decimal separator must match it.
        /// </summary>
        public static double CheckValue( string text, double fallback ) => double.TryParse( text, out double v ) ? v : fallback;

        public static bool CheckValue( string text, bool fallback ) => bool.TryParse( text, out bool v ) ? v : fallback;

        /// <summary>
        /// An absolute URI is used as it is; any other text is taken as a file path and made full
        /// against the current directory.
        /// </summary>
        public static Uri MediaUri( string path ) => Uri.TryCreate( path, UriKind.Absolute, out Uri? uri ) ? uri : new Uri( Path.GetFullPath( path ) );
    }
}
