/*
 * Holds the recognised video, image and music extensions, checks a single extension against them,
 * and builds an open-file dialog filter string from them.
 */
using System;

namespace _3DPlayer
{
    internal class MediaExtensions
    {
        public static readonly string[] Video = { ".mp4", ".wmv", ".avi", ".flv" };
        public static readonly string[] Image = { ".jpg", ".jpeg", ".bmp", ".png", ".gif" };
        public static readonly string[] Music = { ".mp3", ".wma", ".wav" };

        /// <summary>
        /// The match is exact and case-sensitive and includes the leading dot, so ".MP4" or "mp4"
        /// returns false and callers must lower-case first.
        /// </summary>
        public static bool isSupport( string ext )
        {
            return ( 0 <= Array.IndexOf( Video, ext ) || 0 <= Array.IndexOf( Image, ext ) || 0 <= Array.IndexOf( Music, ext ) ); 
        }

        public static string Filter
        {
            get
            {
                string v = string.Empty;
                foreach( string k in Video ) v += "*" + k + ";";
                v = v.TrimEnd(';');

                string i = string.Empty;
                foreach ( string k in Image ) i += "*" + k + ";";
                i = i.TrimEnd(';');

                string s = string.Empty;
                foreach ( string k in Music ) s += "*" + k + ";";
                s = s.TrimEnd(';');

                // Each group is joined with semicolons and its trailing one trimmed; for example,
                // Video gives "*.mp4;*.wmv;*.avi;*.flv". Image types come after the music entry as
                // fixed entries, so the Image array only feeds the All Media Files entry.
                return $"All Media Files|{v};{i};{s}|" +
                                $"Video Files({v})|{v}|" + 
                                $"Music Files({s})|{s}|" +  
                                "JPEG Files(*.jpg;*.jpeg)|*.jpg;*.jpeg|GIF Files(*.gif)|*.gif|BMP Files(*.bmp)|*.bmp|PNG Files(*.png)|*.png";
            }
        }
    }
}
