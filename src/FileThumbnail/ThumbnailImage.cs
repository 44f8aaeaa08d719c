using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ControlLibrary;

namespace FileThumbnail
{
    /// <summary>A scene: its position (ms) and its image file.</summary>
    public class THUMB
    {
        public THUMB( long position, string image )
        {
            Position = position;
            Image = image;
        }

        public long Position { get; }
        public string Image { get; }
    }

    /// <summary>The scene images of one video: vThumb1 for the scene list, vThumb2 for the small strip.</summary>
    public partial class ThumbnailImage
    {
        private readonly int _count;
        private readonly string _folder = Path.Combine( Path.GetTempPath(), "3DPlayer" );
        private CancellationTokenSource _cts = new CancellationTokenSource();
        private string _path = "";
        private int _width;
        private int _height;

        public bool isThumb { get; private set; }
        public List<THUMB> vThumb1 { get; } = new List<THUMB>();
        public List<THUMB> vThumb2 { get; } = new List<THUMB>();

        public ThumbnailImage( int count ) { _count = count; }

        /// <summary>Builds the scenes of path at marks, or at count evenly spaced positions when marks is empty.</summary>
        public async Task Thumbnail( string path, List<long> marks, int width, int height )
        {
            Cancel();
            CancellationTokenSource cts = _cts = new CancellationTokenSource();
            isThumb = false;
            vThumb1.Clear();
            vThumb2.Clear();
            (_path, _width, _height) = (path, width, height);

            List<long> positions = new List<long>( marks );
            if ( positions.Count == 0 )
            {
                double ms = ( await VideoLibrary.Thumbnail.Duration( path, cts.Token ) ).TotalMilliseconds;
                for ( int i = 0; i < _count && ms > 0; i++ ) positions.Add( (long)( ms * ( 2 * i + 1 ) / ( 2 * _count ) ) );
            }
            foreach ( long pos in positions )
            {
                if ( !await AddScene( pos, cts.Token ) ) return;
            }
            isThumb = true;
        }

        /// <summary>Stops a build; the lists keep what was built.</summary>
        public void Cancel() => _cts.Cancel();

        /// <summary>Adds the scene at pos (ms) of the current file to both lists, in order of position.</summary>
        private async Task<bool> AddScene( long pos, CancellationToken ct )
        {
            Directory.CreateDirectory( _folder );
            string name = Path.Combine( _folder, Guid.NewGuid().ToString( "N" ) );
            TimeSpan ts = TimeSpan.FromMilliseconds( pos );
            bool ok = await VideoLibrary.Thumbnail.Frame( _path, ts, name + "_1.png", _width, -1, ct )
                   && await VideoLibrary.Thumbnail.Frame( name + "_1.png", TimeSpan.Zero, name + "_2.png", -1, _height, ct );
            if ( ct.IsCancellationRequested ) return false;
            if ( ok )
            {
                int i = vThumb1.FindIndex( t => t.Position > pos );
                vThumb1.Insert( i < 0 ? vThumb1.Count : i, new THUMB( pos, name + "_1.png" ) );
                vThumb2.Insert( i < 0 ? vThumb2.Count : i, new THUMB( pos, name + "_2.png" ) );
            }
            return true;
        }

        /// <summary>Writes one scene image of file at pos into folder; name null gives the shared name of MruManage.SceneFile.</summary>
        public static async Task SceneToFile( string file, string folder, TimeSpan pos, string? name, int width )
        {
            string outFile = name == null ? MruManage.SceneFile( folder, file ) : Path.Combine( folder, name );
            Directory.CreateDirectory( Path.GetDirectoryName( outFile )! );
            await VideoLibrary.Thumbnail.Frame( file, pos, outFile, width, -1 );
        }
    }
}
