/*
 * Windows shell work: shortcut files made through the WScript.Shell COM object, Send To entries,
 * the app's menu theme mode, the jump list, and the process DPI awareness. Without store data,
 * links point at this exe with its arguments. With store data, they go through explorer.exe with
 * the protocol URL, or through a batch file that starts it. ColorTheme keeps the loaded library
 * handle between DllHook and DllFree.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Shell;

namespace ControlLibrary
{
    public static partial class Libs
    {
        /// <summary>
        /// Copies a resource out to path only once; an existing file is left as it is.
        /// </summary>
        public static void CopyModuleIcon( string path, string packUri )
        {
            if ( File.Exists( path ) ) return;
            using Stream src = Application.GetResourceStream( new Uri( packUri ) ).Stream;
            using FileStream dst = File.Create( path );
            src.CopyTo( dst );
        }

        /// <summary>A .lnk at data.linkFile: to this exe with argment, or with store to explorer.exe and the protocol.</summary>
        public static void CreateShortCut( ShortData data, StoreData? store )
        {
            // Without store data, both the target and the icon are the running exe, and iconNo
            // picks the icon inside it.
            if ( store == null ) MakeLink( data.linkFile, Environment.ProcessPath!, data.argment, data.description, Environment.ProcessPath!, data.iconNo );
            else MakeLink( data.linkFile, "explorer.exe", store.protocol + Uri.EscapeDataString( data.argment + " " + store.files ),
                           data.description, store.moduleIcon, 0 );
        }

        /// <summary>Creates or deletes data.linkFile in the user's Send To folder; with an owner a message box tells the result.</summary>
        public static void SendToFile( ShortData data, StoreData? store, bool delete, Window? owner )
        {
            // Here linkFile is a name inside the Send To folder; CreateShortCut uses it as given.
            string link = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.SendTo ), data.linkFile );
            string msg;
            try
            {
                if ( delete )
                {
                    // File.Delete does not throw for a missing file, so removing an entry that is
                    // not there still reports success.
                    File.Delete( link );
                    // The batch file exists only for the store form, so it is removed only then.
                    if ( store != null ) File.Delete( data.batchFile );
                    msg = data.japan ? "送るから削除しました。" : "Removed from Send To.";
                }
                else
                {
                    if ( store == null ) MakeLink( link, Environment.ProcessPath!, data.argment, data.description, Environment.ProcessPath!, data.iconNo );
                    else
                    {
                        // The words URL-encoded (% doubled for cmd), so that only the quoted files hold spaces.
                        File.WriteAllText( data.batchFile, store.cmd + "\r\nstart \"\" " + store.protocol
                                           + Uri.EscapeDataString( data.argment + " " ).Replace( "%", "%%" ) + store.files + "\r\n" );
                        // The link runs the batch file with no arguments of its own and shows the
                        // module icon.
                        MakeLink( link, data.batchFile, "", data.description, store.moduleIcon, 0 );
                    }
                    msg = data.japan ? "送るに登録しました。" : "Added to Send To.";
                }
            }
            catch ( Exception ex ) { msg = ex.Message; }
            // Failures become the message text too. With an owner the user sees either outcome;
            // without one both pass silently.
            if ( owner != null ) MessageBox.Show( owner, msg, data.appName );
        }

        /// <summary>
        /// Works late-bound through dynamic. IconLocation takes "path,index", e.g. "C:\app.exe,0".
        /// </summary>
        private static void MakeLink( string linkFile, string target, string args, string description, string icon, int iconNo )
        {
            // The ProgID is resolved at run time, and the ! assumes it is registered.
            dynamic shell = Activator.CreateInstance( Type.GetTypeFromProgID( "WScript.Shell" )! )!;
            dynamic lnk = shell.CreateShortcut( linkFile );
            lnk.TargetPath = target;
            lnk.Arguments = args;
            lnk.Description = description;
            lnk.IconLocation = icon + "," + iconNo;
            lnk.Save();
        }
    }

    /// <summary>The app's preferred mode in uxtheme.dll (ordinals 135 SetPreferredAppMode, 136 FlushMenuThemes), so menus follow it.</summary>
    public static class ColorTheme
    {
        private delegate int SetPreferredAppMode( int mode );
        private delegate void FlushMenuThemes();
        private static IntPtr _dll;

        [DllImport( "kernel32.dll" )]
        private static extern IntPtr GetProcAddress( IntPtr module, IntPtr ordinal );

        /// <summary>
        /// Keeps the loaded handle in _dll for DllFree. The functions are reached by ordinal
        /// through GetProcAddress. When dark is set, auto is ignored.
        /// </summary>
        public static void DllHook( bool dark, bool auto )
        {
            _dll = NativeLibrary.Load( "uxtheme.dll" );
            int mode = dark ? 2 : auto ? 1 : 0;     // ForceDark, AllowDark (follows Windows), Default
            Marshal.GetDelegateForFunctionPointer<SetPreferredAppMode>( GetProcAddress( _dll, 135 ) )( mode );
            // The flush comes after the mode is set, so menus that were already themed take up the
            // new mode.
            Marshal.GetDelegateForFunctionPointer<FlushMenuThemes>( GetProcAddress( _dll, 136 ) )();
        }

        public static void DllFree()
        {
            // A second call finds _dll zero and does nothing.
            if ( _dll != IntPtr.Zero ) NativeLibrary.Free( _dll );
            _dll = IntPtr.Zero;
        }
    }

    public static class JumpAPI
    {
        [DllImport( "shell32.dll", CharSet = CharSet.Unicode )]
        private static extern int SetCurrentProcessExplicitAppUserModelID( string appId );

        /// <summary>
        /// The methods are listed in their vtable order; reordering them would call the wrong
        /// slots.
        /// </summary>
        [ComImport, Guid( "12337d35-94c6-48a0-bce7-6a9c69d4d600" ), InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
        private interface IApplicationDestinations
        {
            void SetAppID( [MarshalAs( UnmanagedType.LPWStr )] string appId );
            void RemoveDestination( [MarshalAs( UnmanagedType.IUnknown )] object punk );
            void RemoveAllDestinations();
        }

        [ComImport, Guid( "86c14003-4d6b-4ef3-a7b4-0506663b2e68" )]
        private class ApplicationDestinations { }

        /// <summary>
        /// Setting the explicit AppUserModelID first ties the jump list and its Recent category to
        /// appId. The WPF jump list then starts with no items of its own.
        /// </summary>
        public static void CreateJumpList( string appId )
        {
            SetCurrentProcessExplicitAppUserModelID( appId );
            JumpList jl = new JumpList { ShowRecentCategory = true };
            JumpList.SetJumpList( Application.Current, jl );
            jl.Apply();
        }

        public static void ClearJumpList( string appId )
        {
            // new on the ComImport class creates the COM object, and the cast asks it for the
            // interface.
            IApplicationDestinations dest = (IApplicationDestinations)new ApplicationDestinations();
            // The app ID must be set before clearing, so that the lists cleared are the ones for
            // appId.
            dest.SetAppID( appId );
            try { dest.RemoveAllDestinations(); }
            catch ( COMException ) { }      // nothing to remove
        }
    }

    public static class Win32API
    {
        /// <summary>
        /// -4 is the value the API takes as the per-monitor v2 context.
        /// </summary>
        public enum DPI_AWARENESS_CONTEXT { PER_MONITOR_AWARE_V2 = -4 }

        [DllImport( "user32.dll", EntryPoint = "SetProcessDpiAwarenessContext" )]
        private static extern bool SetContext( IntPtr value );

        /// <summary>
        /// The enum value is widened to a pointer-sized value, so -4 stays -4. The call returns
        /// false on failure, such as when the process awareness is already set.
        /// </summary>
        public static bool SetProcessDpiAwarenessContext( DPI_AWARENESS_CONTEXT value ) => SetContext( (IntPtr)(int)value );
    }
}
