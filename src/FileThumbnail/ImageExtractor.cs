using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace FileThumbnail
{
    public enum ThumbnailType { Preview }

    public partial class ThumbnailImage
    {
        /// <summary>Adds a scene at the media's position to both lists.</summary>
        public async void Favorite( MediaElement media )
        {
            await AddScene( (long)media.Position.TotalMilliseconds, _cts.Token );
        }
    }

    public static class ImageExtractor
    {
        /// <summary>The picture embedded in file, fitted in w×h; null when it has none.</summary>
        public static async Task<BitmapSource?> GetThumbnailAsync( string file, int w, int h, ThumbnailType type )
        {
            string png = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) + ".png" );
            if ( !await VideoLibrary.Thumbnail.Frame( file, TimeSpan.Zero, png, w, h ) ) return null;
            BitmapFrame image = BitmapFrame.Create( new MemoryStream( File.ReadAllBytes( png ) ) );
            File.Delete( png );
            return image;
        }
    }
}
