/*
 * Wraps a templated WPF control that shows either a MediaElement or an Image, which holds music
 * covers and a drawn placeholder. OnApplyTemplate must run first: it finds the two template parts,
 * hooks the media events and paints the placeholder, and until then the playback members do
 * nothing or return defaults. OpenMedia stores the outgoing file's position and thumbnails in the
 * shared Settings lists before loading the next file. The opened, ended, failed and mouse-down
 * handlers report back to the host through EventMedia. The isPlaying and isPaused flags are set by
 * this class's own calls and handlers rather than read from the MediaElement.
 */
using ControlLibrary;
using FileThumbnail;
using _3DPlayer.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

#nullable disable warnings

namespace _3DPlayer
{
    public class MediaFrame : ContentControl
    {
        /// <summary>
        /// Raised with an EndState; Open and Failed carry the file path, while Ended and Active
        /// carry an empty message.
        /// </summary>
        public delegate void EventMediaHandler(object sender, MediaEventArgs e);

        public event EventMediaHandler EventMedia;

        private string _fileName = string.Empty;
        private Image _image;
        private MediaElement _media;
        private ThumbnailImage _thumb;
        public  ThumbnailImage Thumb { get { return _thumb; } }

        public Color Color1 { get; set; }
        public Color Color2 { get; set; }

        public bool   isVideo     { get; private set; }
        public bool   isMusic     { get; private set; }
        public bool   isGif       { get; private set; }
        public bool   isPlaying   { get; private set; }
        public bool   isPaused    { get; private set; }
        public bool   isMuted 
        {
            get => _media?.IsMuted ?? false;
            set
            {
                if ( _media != null ) _media.IsMuted =  value;
            }
        }

        /// <summary>
        /// Only video and music count; images and GIFs are excluded even though they also load
        /// through the MediaElement.
        /// </summary>
        public bool UseControl { get => isVideo || isMusic; }

        public double Volume
        {
            get => _media?.Volume ?? 0d;
            set
            {
                if ( _media != null ) _media.Volume = value;
            }
        }
        public double SpeedRatio { get => _media?.SpeedRatio ?? 1.0d; }

        /// <summary>
        /// Resets the rate to 1.0 first and, when playback is running, pauses for 100 ms before
        /// applying the new value and resuming; a paused or stopped element only receives the new
        /// ratio.
        /// </summary>
        public async Task SpeedSet( double value )
        {
            if( _media == null ) return;

            _media.SpeedRatio = 1.0d;
            bool isPl = isPlaying && !isPaused;
            if ( isPl ) _media.Pause();
            await Task.Delay(100);
            _media.SpeedRatio = value;
            if ( isPl ) _media.Play();
        }

        public TimeSpan Position 
        {
            get => _media?.Position ?? TimeSpan.Zero;
            set
            {
                if( _media == null ) return;

                // While playing, seeks between a Pause and a Play; otherwise only the position is
                // set, so a paused element stays paused.
                if( isPlaying&&!isPaused )
                {
                    _media.Pause();
                    _media.Position = value;
                    _media.Play();
                }
                else _media.Position = value;
            }
        }

        public double PlayTime
        {
            get
            {
                // Gives milliseconds, or 0 until the element reports a duration; for example, a
                // 90-second file gives 90000.
                if( _media != null ) return _media.NaturalDuration.HasTimeSpan? _media.NaturalDuration.TimeSpan.TotalMilliseconds : 0d;
                else                 return 0d;
            }
        }

        public string Path
        {
            get
            {
                // Empty whenever no source is loaded, including after a failure or Release, even
                // though _fileName still holds the last name.
                if ( null != _media?.Source ) return _fileName;
                else                          return string.Empty;
            }
        }

        /// <summary>
        /// These forward to the ThumbnailImage created in the constructor, so they work before the
        /// template is applied.
        /// </summary>
        public bool isThumb { get => _thumb.isThumb; }
        public List<THUMB> vThumb1 { get => _thumb.vThumb1; }
        public List<THUMB> vThumb2 { get => _thumb.vThumb2; }

        public MediaFrame()
        {
            DefaultStyleKey = typeof(MediaFrame);
            _thumb = new ThumbnailImage(10);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            _image = this.GetTemplateChild("image") as Image;
            _media = this.GetTemplateChild("media") as MediaElement;
            // If either named part is missing, the method returns before any event is hooked,
            // leaving every member that checks for null inert.
            if( _image == null || _media == null ) return;

            _media.MediaOpened += new System.Windows.RoutedEventHandler(media_MediaOpened);
            _media.MediaEnded  += new System.Windows.RoutedEventHandler(media_MediaEnded);
            _media.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(media_MediaFailed);
            this.MouseDown += new System.Windows.Input.MouseButtonEventHandler(frame_MouseDown);

            DrawingVisual dv = new DrawingVisual();
            // The placeholder is a 242 by 242 bitmap at 96 dpi: a radial gradient from white at
            // the centre through Color2 at 30% to Color1 at the edge, with the title at (36, 90).
            // Color1 and Color2 must be set before the template applies, or they keep their
            // default value.
            RenderTargetBitmap rtb = new RenderTargetBitmap(242, 242, 96, 96, PixelFormats.Default);
            DrawingContext dc = dv.RenderOpen();

            RadialGradientBrush brush = new RadialGradientBrush();
            brush.GradientOrigin = new Point(0.5, 0.5);
            brush.GradientStops.Add(new GradientStop(Colors.White, 0.0));
            brush.GradientStops.Add(new GradientStop(Color2, 0.3));
            brush.GradientStops.Add(new GradientStop(Color1, 1.0));
            Pen bordPen = new Pen(brush, 1);
            Rect r = new Rect(0, 0, 242, 242);
            dc.DrawRectangle(brush, bordPen, r);
            FormattedText drawtext = new FormattedText("3D Player", CultureInfo.GetCultureInfo("en"), FlowDirection.LeftToRight, new Typeface("Arial"), 38.0, Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            Point pt = new Point(36, 90);
            dc.DrawText(drawtext, pt);

            dc.Close();

            rtb.Render(dv);
            _image.Source = rtb;
        }

        public async Task OpenMedia( string strName )
        {
            if( _media == null ) return;

            // The flags are overwritten next, so the previous file's kind is kept here to decide
            // what to save for it.
            bool bOldVideo  = isVideo;
            bool bOldMusic  = isMusic;
            // Lower-casing lets the case-sensitive array lookups match names such as CLIP.MP4.
            string strExt = System.IO.Path.GetExtension(strName).ToLower();
            isVideo = 0 <= Array.IndexOf( MediaExtensions.Video, strExt );
            isMusic = 0 <= Array.IndexOf( MediaExtensions.Music, strExt );
            isGif   = (".gif" == strExt);

            // For an outgoing video or music file, thumbnail work is cancelled and playback is
            // paused before the position is read. Both kinds store that position in MovieList.
            // Video also stores its thumbnail list when one exists, writes a scene image at that
            // position and refreshes the recent-file image.
            if( bOldMusic || bOldVideo )
            {
                _thumb.Cancel();
                _media.Pause();
                string file = _fileName;
                TimeSpan pos = _media.Position;       
                if ( bOldMusic )
                {
                    Settings.Default.MovieList.Rep(file, pos, null);
                }
                if ( bOldVideo )
                {
                    Settings.Default.MovieList.Rep(file, pos, _thumb.isThumb ? _thumb.vThumb1 : null);

                    await ThumbnailImage.SceneToFile( file, App.WorkPath, pos, null,200 );
                    await Settings.Default.MRUManage.ImageUpdate( file, true );
                }
            }

            _fileName = strName;
            _media.Stop();
            // Scrubbing, which renders frames while a paused element seeks, is enabled only for
            // video.
            _media.ScrubbingEnabled = isVideo;
            // Source is cleared and then set from Libs.MediaUri, and Play is called on the element
            // directly, so isPlaying and isPaused are not changed here.
            _media.Source = null;
            _media.Source = Libs.MediaUri( strName );
            _media.Play();
        }

        /// <summary>
        /// Runs when the element has opened the file. For music, a 400 by 400 preview from
        /// ImageExtractor, or the packaged music image when none is returned, is shown in the Image
        /// and the MediaElement is hidden; every other kind shows the MediaElement. Open is raised
        /// last with Path.
        /// </summary>
        private async void media_MediaOpened(object sender, System.Windows.RoutedEventArgs e)
        {
            MediaElement media = sender as MediaElement;
            if( media == null || _image == null || _media == null ) return;

            media.ToolTip = Path;
            isPaused = false;
            if( isMusic )
            {
                _image.Source = await ImageExtractor.GetThumbnailAsync(_fileName, 400, 400,ThumbnailType.Preview);
                if( _image.Source == null )
                {
                    _image.Source = new BitmapImage(new Uri("pack://application:,,,/images/music.png"));
                }
                _image.ToolTip = Path;

                _image.Visibility = System.Windows.Visibility.Visible;
                _media.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                _image.ToolTip = null;
                _image.Visibility = System.Windows.Visibility.Collapsed;
                _media.Visibility = System.Windows.Visibility.Visible;
            }
            EventMedia?.Invoke(this, new MediaEventArgs(MediaEventArgs.EndState.Open, Path));
        }

        private void media_MediaEnded(object sender, System.Windows.RoutedEventArgs e)
        {
            EventMedia?.Invoke( this, new MediaEventArgs( MediaEventArgs.EndState.Ended ) );
        }

        /// <summary>
        /// Resets every kind and play flag and clears the source, which empties Path, so the failed
        /// name is sent from _fileName instead.
        /// </summary>
        private void media_MediaFailed(object sender, System.Windows.RoutedEventArgs e)
        {
            MediaElement media = sender as MediaElement;
            if( media == null || _image == null || _media == null ) return;

            isPlaying = false;
            isPaused  = false;
            isGif     = false;
            isVideo = false;
            isMusic = false;
            _image.Visibility = System.Windows.Visibility.Visible;
            _media.Visibility = System.Windows.Visibility.Collapsed;
            media.ToolTip = string.Empty;
            media.Source = null;
            EventMedia?.Invoke( this, new MediaEventArgs( MediaEventArgs.EndState.Failed, _fileName ) );
        }

        /// <summary>
        /// The flags are set even when no element exists.
        /// </summary>
        public void Play()
        {
            _media?.Play();
            isPlaying = true;
            isPaused = false;
        }

        public void Stop()
        {
            _media?.Stop();
            isPlaying = false;
            isPaused  = false;
        }

        /// <summary>
        /// The element is paused only when the control is not already paused; isPaused is cleared
        /// again by Play, Stop, a newly opened file or a failure.
        /// </summary>
        public void Pause()
        {
            if( !isPaused ) _media?.Pause();
            isPaused = true;
        }

        /// <summary>
        /// Only detaches the source; the play flags are left as they are.
        /// </summary>
        public void Release()
        {
            if ( _media != null ) _media.Source = null;
        }

        public void Cancel() { _thumb.Cancel(); }

        /// <summary>
        /// Uses Path, so with no loaded source the file name passed on is empty.
        /// </summary>
        public async Task Thumbnail( List<long> vMark ) { await _thumb.Thumbnail(Path, vMark, 200, 26); }

        /// <summary>
        /// Acts only for video; ThumbnailImage receives the MediaElement itself.
        /// </summary>
        public void Favorite()
        {
            if( isVideo ) _thumb.Favorite(_media);
        }

        private void frame_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            EventMedia?.Invoke( this, new MediaEventArgs( MediaEventArgs.EndState.Active ) );
        }
    }

    /// <summary>
    /// Carries the state and a message, which defaults to empty.
    /// </summary>
    public class MediaEventArgs
    {
        public enum EndState { Active, Open, Destroy, Ended, Failed }

        public MediaEventArgs( EndState state, string msg = "" )
        {
            State = state;
            Message = msg;
        }

        public EndState State { get; private set; }

        public string Message { get; private set; }
    }
}
