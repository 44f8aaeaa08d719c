/*
 * Builds and shows a modal about box in code. VersionInfo carries the assembly version and the
 * display settings, and Show3 lays them out in a StackPanel inside a window that sizes to its
 * content and is owned by a native window handle. The dark-mode flag picks white text on a
 * near-black background; otherwise the text is black on the system window brush. The link opens
 * through the shell, and the call returns the window's dialog result.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;

namespace ControlLibrary
{
    public class VersionInfo
    {
        public VersionInfo( Assembly assembly )
        {
            Version = assembly.GetName().Version ?? new Version();
            VersionStr = Version.ToString( 3 );
        }

        public Version Version { get; }
        public string VersionStr { get; }
        public string Title { get; set; } = "";
        public string VectorUrl { get; set; } = "";
        public string Copyright { get; set; } = "";
        public ImageSource? IconImage { get; set; }
        public bool DarkMode { get; set; }
        public bool AutoMode { get; set; }
    }

    /// <summary>A small modal window: icon, title, copyright, the download page as a link, and OK.</summary>
    public class AboutDialog
    {
        private readonly VersionInfo _info;

        public AboutDialog( VersionInfo info ) { _info = info; }

        /// <summary>
        /// Returns what ShowDialog returns; the OK click handler below makes it true. A null text
        /// adds no extra line.
        /// </summary>
        public bool? Show3( nint owner, string? text )
        {
            // One brush serves every text line, so dark mode needs only this flag and the
            // background choice below.
            Brush fore = _info.DarkMode ? Brushes.White : Brushes.Black;
            StackPanel panel = new StackPanel { Margin = new Thickness( 16 ) };
            panel.Children.Add( new Image { Source = _info.IconImage, Width = 48, Height = 48 } );
            panel.Children.Add( new TextBlock { Text = _info.Title, Foreground = fore, FontWeight = FontWeights.Bold, Margin = new Thickness( 0, 8, 0, 0 ) } );
            panel.Children.Add( new TextBlock { Text = _info.Copyright, Foreground = fore } );
            // The same URL is both the visible link text and its target.
            Hyperlink link = new Hyperlink( new Run( _info.VectorUrl ) ) { NavigateUri = new Uri( _info.VectorUrl ) };
            // UseShellExecute hands the URI to the shell, which opens it in the default browser
            // instead of trying to run it as a program file.
            link.RequestNavigate += ( s, e ) => Process.Start( new ProcessStartInfo( e.Uri.AbsoluteUri ) { UseShellExecute = true } );
            panel.Children.Add( new TextBlock( link ) );
            if ( text != null ) panel.Children.Add( new TextBlock { Text = text, Foreground = fore } );
            // IsDefault and IsCancel make Enter and Escape act on this button as well as a click.
            Button ok = new Button { Content = "OK", Width = 80, IsDefault = true, IsCancel = true, Margin = new Thickness( 0, 12, 0, 0 ) };
            panel.Children.Add( ok );

            Window dlg = new Window
            {
                Title = _info.Title,
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Background = _info.DarkMode ? new SolidColorBrush( Color.FromRgb( 32, 32, 32 ) ) : SystemColors.WindowBrush
            };
            // Setting DialogResult closes the modal window and becomes the value ShowDialog
            // returns.
            ok.Click += ( s, e ) => dlg.DialogResult = true;
            // The owner is set from a raw handle through the interop helper, so the owner need not
            // be a WPF Window; CenterOwner then centres the dialog on it.
            new WindowInteropHelper( dlg ).Owner = owner;
            return dlg.ShowDialog();
        }
    }
}
