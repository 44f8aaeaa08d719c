/*
 * Remembers, for each media file, where playback stopped and its scene marks, and writes and reads
 * them as a PlayList element of Movie elements in the settings XML. Rep updates the in-memory map.
 * Save writes one entry for each of the first count files of the given recent list. PlayData
 * refills the map and MRUList from the reader. File keys ignore case, so paths that differ only in
 * case share one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using FileThumbnail;

namespace ControlLibrary
{
    /// <summary>Per file: the last position and the scene marks (ms), kept in the settings' PlayList element.</summary>
    public class MovieList
    {
        public class Movie
        {
            /// <summary>
            /// Milliseconds from the start of the file.
            /// </summary>
            public long Position;
            public List<long> Marks = new List<long>();
        }

        private readonly Dictionary<string, Movie> _movies = new Dictionary<string, Movie>( StringComparer.OrdinalIgnoreCase );

        public List<string> MRUList { get; } = new List<string>();

        /// <summary>
        /// Returns null for a file with no entry.
        /// </summary>
        public Movie? Find( string file ) => _movies.GetValueOrDefault( file );

        /// <summary>
        /// Creates the entry on first use. A null thumbs list leaves the existing marks, so only
        /// the position changes.
        /// </summary>
        public void Rep( string file, TimeSpan pos, List<THUMB>? thumbs )
        {
            if ( !_movies.TryGetValue( file, out Movie? movie ) ) _movies[file] = movie = new Movie();
            movie.Position = (long)pos.TotalMilliseconds;
            // Replaces the marks with the scene positions in list order.
            if ( thumbs != null ) movie.Marks = thumbs.Select( t => t.Position ).ToList();
        }

        public void Save( XmlWriter writer, List<string> mruList, int count )
        {
            writer.WriteStartElement( "PlayList" );
            // A file with no entry is still written, with position 0 and no marks; a count larger
            // than the list writes all of it.
            foreach ( string file in mruList.Take( count ) )
            {
                Movie movie = Find( file ) ?? new Movie();
                writer.WriteStartElement( "Movie" );
                writer.WriteAttributeString( "File", file );
                writer.WriteAttributeString( "Position", $"{movie.Position}" );
                // Marks are joined with spaces, e.g. 1000 and 5000 give "1000 5000".
                writer.WriteAttributeString( "Marks", string.Join( " ", movie.Marks ) );
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>Reads the PlayList element the reader stands on, up to its end.</summary>
        public void PlayData( XmlReader reader )
        {
            MRUList.Clear();
            // An empty <PlayList/> has no end tag, so reading on would run past it.
            if ( reader.IsEmptyElement ) return;
            // Stops at the matching end tag; nodes other than Movie elements are skipped.
            while ( reader.Read() && !( reader.NodeType == XmlNodeType.EndElement && reader.Name == "PlayList" ) )
            {
                if ( reader.NodeType != XmlNodeType.Element || reader.Name != "Movie" ) continue;
                string file = reader.GetAttribute( "File" ) ?? "";
                Movie movie = new Movie();
                // An absent or bad Position leaves 0, because TryParse writes 0 when it fails.
                long.TryParse( reader.GetAttribute( "Position" ), out movie.Position );
                foreach ( string mark in ( reader.GetAttribute( "Marks" ) ?? "" ).Split( ' ', StringSplitOptions.RemoveEmptyEntries ) )
                {
                    // Marks that do not parse are dropped.
                    if ( long.TryParse( mark, out long ms ) ) movie.Marks.Add( ms );
                }
                // A repeated file overwrites its earlier entry but is added to MRUList again.
                _movies[file] = movie;
                MRUList.Add( file );
            }
        }
    }
}
