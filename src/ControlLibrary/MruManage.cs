/*
 * Keeps the recent-files list, most recent first, with at most the set number of entries. Each
 * entry is paired with the path of its scene image when one exists. Initialize must set the work
 * folder, the limit, the existence check and the excluded extensions before Create or Add, because
 * image paths are looked up with them. The image name comes from the file path through SceneFile,
 * which ThumbnailImage.SceneToFile also uses, so both sides agree on where the picture is.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace ControlLibrary
{
    /// <summary>Recent files, most recent first, each with the scene image written for it.</summary>
    public class MruManage
    {
        public class MruItem
        {
            public string File = "";
            public string? Image;
        }

        private readonly bool _image;
        private string _workPath = "";
        /// <summary>
        /// The limit is 20 until Initialize sets another.
        /// </summary>
        private int _max = 20;
        private bool _exists;
        private string[] _noImageExts = Array.Empty<string>();

        public List<MruItem> Items { get; } = new List<MruItem>();

        public List<string> MRUList => Items.ConvertAll( i => i.File );

        public MruManage( bool image ) { _image = image; }

        /// <summary>The scene image of a file in folder: the name ThumbnailImage.SceneToFile writes and ImageUpdate shows.</summary>
        public static string SceneFile( string folder, string file ) =>
            Path.Combine( folder, "Scene", Convert.ToHexString( SHA1.HashData( Encoding.UTF8.GetBytes( file.ToLowerInvariant() ) ) ) + ".png" );

        public void Initialize( string workPath, int max, bool exists, string[] noImageExts )
        {
            _workPath = workPath;
            _max = max;
            _exists = exists;
            _noImageExts = noImageExts;
        }

        /// <summary>
        /// Rebuilds the list in the given order until it holds max entries. It skips duplicates
        /// (ignoring case) and, when exists is set, files that are missing. An empty list clears
        /// it.
        /// </summary>
        public void Create( List<string> list )
        {
            Items.Clear();
            foreach ( string file in list )
            {
                if ( Items.Count >= _max ) break;
                if ( ( _exists && !System.IO.File.Exists( file ) ) || Find( file ) != null ) continue;
                Items.Add( new MruItem { File = file, Image = ImageOf( file ) } );
            }
        }

        public void Add( string file )
        {
            MruItem? item = Find( file );
            if ( item != null ) Items.Remove( item );
            // An existing entry moves to the front and keeps its image; a new one has its image
            // looked up.
            Items.Insert( 0, item ?? new MruItem { File = file, Image = ImageOf( file ) } );
            // Drops the oldest entries beyond max, e.g. with max 20 and 21 items the last one
            // goes.
            if ( Items.Count > _max ) Items.RemoveRange( _max, Items.Count - _max );
        }

        /// <summary>
        /// Refreshes the image path after a scene image was written, and with top also moves the
        /// entry to the front. Unknown files are ignored, and the task is already complete when
        /// returned.
        /// </summary>
        public Task ImageUpdate( string file, bool top )
        {
            MruItem? item = Find( file );
            if ( item != null )
            {
                item.Image = ImageOf( file );
                if ( top )
                {
                    Items.Remove( item );
                    Items.Insert( 0, item );
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Paths compare without regard to case.
        /// </summary>
        private MruItem? Find( string file ) => Items.Find( i => string.Equals( i.File, file, StringComparison.OrdinalIgnoreCase ) );

        private string? ImageOf( string file )
        {
            // The extension is lowercased with its leading dot, as Path.GetExtension gives it, so
            // noImageExts entries must have that form, e.g. ".mp3".
            if ( !_image || 0 <= Array.IndexOf( _noImageExts, Path.GetExtension( file ).ToLower() ) ) return null;
            string image = SceneFile( _workPath, file );
            // Null while no image has been written for the file.
            return System.IO.File.Exists( image ) ? image : null;
        }
    }
}
