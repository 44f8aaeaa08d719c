/*
 * The main player window. It opens one or more files as a play list, drives the Player control,
 * and reacts to its open, end, failure and activity events. A 250 ms timer keeps the controls and
 * scene lists in step. Settings.Default is both the data context and the store for volume, zoom,
 * rate, remembered position and the recent list. On open, the saved position and marks are
 * applied; on close, they go back through MovieList, and a scene image through ThumbnailImage,
 * before the window placement is saved. Files arrive from the command line, the open dialog, drag
 * and drop, the recent menu or a later start through CurrentApp.Received.
 */
using ControlLibrary;
using FileThumbnail;
using Microsoft.Win32;
using _3DPlayer.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shell;
using System.Windows.Threading;

namespace _3DPlayer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Drives the play button text, the scene rebinds and the position slider.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds( 250 ) };
        /// <summary>
        /// The files of the current list; _playIndex is the one playing.
        /// </summary>
        private List<string> _playList = new List<string>();
        private int _playIndex;
        /// <summary>
        /// The scene count last bound to the lists, compared on each tick.
        /// </summary>
        private int _sceneCount;
        /// <summary>
        /// True while the slider is held, so the timer does not move it under the mouse.
        /// </summary>
        private bool _seeking;
        /// <summary>
        /// Set on the first pass of Window_Closing, so the second pass skips straight to saving.
        /// </summary>
        private bool _closed;

        public MainWindow()
        {
            InitializeComponent();
            DataContext = Settings.Default;
            Player.EventMedia += Player_EventMedia;
            CurrentApp.Received += HandOver;
            _timer.Tick += Timer_Tick;
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            Settings s = Settings.Default;
            // Stored as "left,top,width,height,max" in invariant format. Any missing or bad number
            // rejects the whole placement, and the window keeps its XAML size.
            double[] place = Array.ConvertAll( s.MainWindow.Split( ',' ), v => double.TryParse( v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d ) ? d : double.NaN );
            if ( place.Length == 5 && !place.Any( double.IsNaN ) )
            {
                (Left, Top, Width, Height) = (place[0], place[1], place[2], place[3]);
                // The bounds are set first, so restoring from maximized returns to them.
                if ( place[4] == 1 ) WindowState = WindowState.Maximized;
            }
            Player.isMuted = s.VolumeMute;
            MuteButton.Content = s.VolumeMute ? Properties.Resources.T_Unmute : Properties.Resources.T_Mute;
            SetZoom( s.Zoom );
            RateBox.ItemsSource = new[] { 0.5, 0.75, 1.0, 1.25, 1.5, 2.0 };
            // The saved rate shows as selected only when it equals one of these values exactly.
            RateBox.SelectedItem = s.Playrate;

            Topmost = App.Playback == PlayStyle.Top;
            if ( App.Playback == PlayStyle.Check )
            {
                DrawingGroup check = new DrawingGroup();
                check.Children.Add( new GeometryDrawing( Brushes.White, null, new RectangleGeometry( new Rect( 0, 0, 16, 16 ) ) ) );
                check.Children.Add( new GeometryDrawing( Brushes.LightGray, null, Geometry.Parse( "M0,0H8V8H0Z M8,8H16V16H8Z" ) ) );
                Player.Background = new DrawingBrush( check ) { TileMode = TileMode.Tile, Viewport = new Rect( 0, 0, 16, 16 ), ViewportUnits = BrushMappingMode.Absolute };
            }
            else Player.Background = Brushes.Black;
            if ( App.SecretMode ) Icon = BitmapFrame.Create( new Uri( "pack://application:,,,/Images/secret2.ico" ) );

            _timer.Start();
            // Files from the start arguments are separated by '*'; with none, nothing is opened.
            OpenList( App.argName.Split( '*', StringSplitOptions.RemoveEmptyEntries ) );
        }

        /// <summary>A later start's "files>time": opened like the command line, and this window brought up.</summary>
        private void HandOver( string text )
        {
            // The text after the last '>' is the start time, e.g. "a.mp4*b.mp4>0:01:30" gives
            // files a.mp4 and b.mp4 at 1 min 30 s. Without '>', i is -1, so the whole text is
            // tried as a time, fails, and the time is zero.
            int i = text.LastIndexOf( '>' );
            App.StartTime = TimeSpan.TryParse( text.Substring( i + 1 ), out TimeSpan ts ) ? ts : TimeSpan.Zero;
            OpenList( ( i < 0 ? text : text.Substring( 0, i ) ).Split( '*', StringSplitOptions.RemoveEmptyEntries ) );
            if ( WindowState == WindowState.Minimized ) WindowState = WindowState.Normal;
            Activate();
        }

        /// <summary>
        /// Replaces the play list and starts at its first file; an empty array leaves the current
        /// file playing.
        /// </summary>
        private async void OpenList( string[] files )
        {
            if ( files.Length == 0 ) return;
            _playList = files.ToList();
            await PlayFile( 0 );
        }

        /// <summary>
        /// The index must lie within _playList.
        /// </summary>
        private async Task PlayFile( int index )
        {
            _playIndex = index;
            await Player.OpenMedia( _playList[index] );
        }

        private async void Player_EventMedia( object sender, MediaEventArgs e )
        {
            Settings s = Settings.Default;
            switch ( e.State )
            {
                case MediaEventArgs.EndState.Open:
                    string file = Player.Path;
                    Title = Path.GetFileName( file ) + " - " + Properties.Resources.AppName;
                    Player.Play();
                    // Without the speed setting, each file starts at the normal rate.
                    if ( !s.Speed ) s.Playrate = 1.0;
                    // Setting the box fires Rate_Changed, which returns at once because Playrate
                    // already matches.
                    RateBox.SelectedItem = s.Playrate;
                    await Player.SpeedSet( s.Playrate );
                    Player.Volume = s.Volume / 100;
                    Player.isMuted = s.VolumeMute;
                    MovieList.Movie? movie = s.MovieList.Find( file );
                    // A handed-in start time wins over the remembered position. It is then
                    // cleared, so it applies to this open only.
                    if ( App.StartTime != TimeSpan.Zero ) Player.Position = App.StartTime;
                    else if ( s.Position && movie != null ) Player.Position = TimeSpan.FromMilliseconds( movie.Position );
                    App.StartTime = TimeSpan.Zero;
                    s.MRUManage.Add( file );
                    if ( File.Exists( file ) ) JumpList.AddToRecentCategory( file );
                    // Scenes are built at the saved marks, or at evenly spaced positions when
                    // there are none.
                    if ( Player.isVideo ) await Player.Thumbnail( movie?.Marks ?? new List<long>() );
                    RefreshScenes();
                    break;
                case MediaEventArgs.EndState.Ended:
                    // GIFs always loop; other files loop only with Repeat set.
                    if ( s.Repeat || Player.isGif )
                    {
                        Player.Position = TimeSpan.Zero;
                        Player.Play();
                    }
                    else if ( _playIndex + 1 < _playList.Count ) await PlayFile( _playIndex + 1 );
                    else Player.Stop();
                    break;
                case MediaEventArgs.EndState.Failed:
                    RefreshScenes();
                    MessageBox.Show( this, Properties.Resources.E_Play + "\n" + e.Message, Properties.Resources.AppName );
                    break;
                case MediaEventArgs.EndState.Active:
                    // Activity with the left button held drags the window.
                    if ( Mouse.LeftButton == MouseButtonState.Pressed ) DragMove();
                    break;
            }
        }

        private void Timer_Tick( object? sender, EventArgs e )
        {
            PlayButton.Content = Player.isPlaying && !Player.isPaused ? Properties.Resources.T_Puse : Properties.Resources.T_Play;
            // Scenes are added while the build runs, so a changed count triggers a rebind.
            if ( Player.vThumb1.Count != _sceneCount ) RefreshScenes();
            // With no playback controls, or while seeking, the slider and time text are left
            // alone.
            if ( !Player.UseControl || _seeking ) return;
            PosSlider.Maximum = Player.PlayTime;
            PosSlider.Value = Player.Position.TotalMilliseconds;
            // Shown as h:mm:ss, e.g. 0:01:30 / 1:02:05.
            TimeText.Text = $"{Player.Position:h\\:mm\\:ss} / {TimeSpan.FromMilliseconds( Player.PlayTime ):h\\:mm\\:ss}";
        }

        private void RefreshScenes()
        {
            _sceneCount = Player.vThumb1.Count;
            // The same List objects are assigned again, so clearing ItemsSource first makes the
            // controls show the new items.
            SceneList.ItemsSource = null;
            SceneList.ItemsSource = Player.vThumb1;
            SceneStrip.ItemsSource = null;
            SceneStrip.ItemsSource = Player.vThumb2;
            // Both lists hide for non-video files or when there are no scenes.
            SceneList.Visibility = SceneStrip.Visibility = Player.isVideo && _sceneCount > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Scene_Selected( object sender, SelectionChangedEventArgs e )
        {
            ListBox list = (ListBox)sender;
            if ( list.SelectedItem is not THUMB thumb ) return;
            Player.Position = TimeSpan.FromMilliseconds( thumb.Position );
            // Clearing the selection lets the same scene be picked again.
            list.SelectedIndex = -1;
        }

        private void Scene_Click( object sender, RoutedEventArgs e ) => Player.Favorite();

        private void Play_Click( object sender, RoutedEventArgs e )
        {
            if ( Player.isPlaying && !Player.isPaused ) Player.Pause();
            else Player.Play();
        }

        private void Pos_Down( object sender, MouseButtonEventArgs e ) => _seeking = true;

        private void Pos_Up( object sender, MouseButtonEventArgs e )
        {
            Player.Position = TimeSpan.FromMilliseconds( PosSlider.Value );
            _seeking = false;
        }

        private void Move_Click( object sender, RoutedEventArgs e )
        {
            // TimeSpan parsing takes "1:30" as 1 h 30 min; "0:01:30" is 90 s. Text that does not
            // parse is ignored.
            if ( TimeSpan.TryParse( TimeBox.Text, out TimeSpan ts ) ) Player.Position = ts;
        }

        private async void Rate_Changed( object sender, SelectionChangedEventArgs e )
        {
            // Ignores non-numeric items and the echo from setting the box in code.
            if ( RateBox.SelectedItem is not double rate || rate == Settings.Default.Playrate ) return;
            Settings.Default.Playrate = rate;
            await Player.SpeedSet( rate );
        }

        private void Volume_Changed( object sender, RoutedPropertyChangedEventArgs<double> e ) => Player.Volume = e.NewValue / 100;

        private void Mute_Click( object sender, RoutedEventArgs e )
        {
            Player.isMuted = Settings.Default.VolumeMute = !Settings.Default.VolumeMute;
            MuteButton.Content = Player.isMuted ? Properties.Resources.T_Unmute : Properties.Resources.T_Mute;
        }

        /// <summary>
        /// Each notch up multiplies the zoom by 1.1 and each notch down divides by it, e.g. 1.0,
        /// then 1.1, then 1.21.
        /// </summary>
        private void Zoom_Wheel( object sender, MouseWheelEventArgs e ) => SetZoom( Settings.Default.Zoom * ( e.Delta > 0 ? 1.1 : 1 / 1.1 ) );

        private void SetZoom( double zoom )
        {
            Settings.Default.Zoom = zoom;
            Player.RenderTransform = new ScaleTransform( zoom, zoom );
        }

        private void Ctrl_Click( object sender, RoutedEventArgs e ) => Bar.Visibility = Bar.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;

        private void Close_Click( object sender, RoutedEventArgs e )
        {
            // Stops and releases the file, then rebinds so the scene lists hide.
            Player.Stop();
            Player.Release();
            RefreshScenes();
            Title = Properties.Resources.AppName;
        }

        private void Open_Click( object sender, RoutedEventArgs e )
        {
            OpenFileDialog dlg = new OpenFileDialog { Filter = MediaExtensions.Filter, Multiselect = true, InitialDirectory = Settings.Default.MediaPath };
            if ( dlg.ShowDialog( this ) != true ) return;
            // Remembers the folder of the first selected file for the next dialog.
            Settings.Default.MediaPath = Path.GetDirectoryName( dlg.FileName ) ?? "";
            OpenList( dlg.FileNames );
        }

        private void Window_Drop( object sender, DragEventArgs e )
        {
            // Only dropped files whose lowercase extension is supported are opened.
            if ( e.Data.GetData( DataFormats.FileDrop ) is string[] files )
                OpenList( files.Where( f => MediaExtensions.isSupport( Path.GetExtension( f ).ToLower() ) ).ToArray() );
        }

        private void Menu_Opened( object sender, RoutedEventArgs e )
        {
            SingleItem.IsChecked = Settings.Default.SingleMode;
            MultiItem.IsChecked = !Settings.Default.SingleMode;
            RecentMenu.Items.Clear();
            foreach ( MruManage.MruItem item in Settings.Default.MRUManage.Items )
            {
                MenuItem mi = new MenuItem { Header = Path.GetFileName( item.File ), ToolTip = item.File };
                // The bytes are read in full first, so the menu does not keep the scene file open.
                if ( item.Image != null ) mi.Icon = new Image { Source = BitmapFrame.Create( new MemoryStream( File.ReadAllBytes( item.Image ) ) ), Width = 48 };
                // Each handler captures its own item, because a foreach variable is new on every
                // pass.
                mi.Click += ( o, a ) => OpenList( new[] { item.File } );
                RecentMenu.Items.Add( mi );
            }
        }

        /// <summary>
        /// Create with an empty list clears the recent list.
        /// </summary>
        private void MruDel_Click( object sender, RoutedEventArgs e ) => Settings.Default.MRUManage.Create( new List<string>() );

        private void Media_Click( object sender, RoutedEventArgs e ) => App.MediaShortCut( Player.Path, false );

        private void SendTo_Click( object sender, RoutedEventArgs e )
        {
            App.SendToFile( this, false, false );
            App.SendToFile( this, true, false );
        }

        private void SendToDel_Click( object sender, RoutedEventArgs e )
        {
            App.SendToFile( this, false, true );
            App.SendToFile( this, true, true );
        }

        /// <summary>
        /// Which menu item sent the click decides the mode.
        /// </summary>
        private void Mode_Click( object sender, RoutedEventArgs e ) => Settings.Default.SingleMode = sender == SingleItem;

        /// <summary>
        /// The native handle lets AboutDialog own its window from this one.
        /// </summary>
        private void About_Click( object sender, RoutedEventArgs e ) => App.AboutDlg( new WindowInteropHelper( this ).Handle );

        /// <summary>Saves the current file's position and scenes as OpenMedia does, then the placement and settings.</summary>
        private async void Window_Closing( object sender, CancelEventArgs e )
        {
            Settings s = Settings.Default;
            string file = Player.Path;
            // Only the first pass saves playback, and only for a video or music file that is open.
            if ( !_closed && file.Length > 0 && ( Player.isVideo || Player.isMusic ) )
            {
                // An unfinished scene build leaves isThumb false, so Rep gets null and keeps the
                // earlier marks.
                Player.Cancel();
                Player.Pause();
                TimeSpan pos = Player.Position;
                s.MovieList.Rep( file, pos, Player.isVideo && Player.isThumb ? Player.vThumb1 : null );
                if ( Player.isVideo )
                {
                    // Closes again once the scene image is written.
                    e.Cancel = _closed = true;
                    // The image is 200 px wide and goes under the shared name that MruManage looks
                    // up.
                    await ThumbnailImage.SceneToFile( file, App.WorkPath, pos, null, 200 );
                    // Picks up the new image and moves the file to the top of the recent list.
                    await s.MRUManage.ImageUpdate( file, true );
                    // Closing again runs this handler with _closed set, so it goes on to save the
                    // placement.
                    Close();
                    return;
                }
            }
            Rect rb = RestoreBounds;
            // Uses invariant format to match the parse in Window_Loaded. RestoreBounds gives the
            // normal-size bounds even while the window is maximized.
            s.MainWindow = FormattableString.Invariant( $"{rb.Left},{rb.Top},{rb.Width},{rb.Height},{( WindowState == WindowState.Maximized ? 1 : 0 )}" );
            s.SaveSetting();
        }
    }
}
