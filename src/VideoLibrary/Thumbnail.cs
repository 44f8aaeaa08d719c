using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace VideoLibrary
{
    /// <summary>Frame grabs and durations by running ffmpeg.</summary>
    public static class Thumbnail
    {
        private static string _ffmpeg = "ffmpeg";

        /// <summary>The folder of ffmpeg; "" for the one on PATH.</summary>
        public static void SetFFmpegPath( string path )
        {
            _ffmpeg = string.IsNullOrEmpty( path ) ? "ffmpeg" : Path.Combine( path, "ffmpeg" );
        }

        /// <summary>
        /// Writes the frame at pos of file into outFile (PNG), scaled to width or height (the other -1 keeps
        /// the aspect), or fitted in width×height when both are given. False when ffmpeg made no picture.
        /// </summary>
        public static async Task<bool> Frame( string file, TimeSpan pos, string outFile, int width, int height, CancellationToken ct = default )
        {
            string scale = $"scale={width}:{height}" + ( width > 0 && height > 0 ? ":force_original_aspect_ratio=decrease" : "" );
            var (code, _) = await Run( ct, "-y", "-ss", pos.TotalSeconds.ToString( "F3", CultureInfo.InvariantCulture ), "-i", file,
                                       "-frames:v", "1", "-vf", scale, outFile );
            return code == 0 && File.Exists( outFile );
        }

        /// <summary>The length of file as ffmpeg reports it; zero when it reports none.</summary>
        public static async Task<TimeSpan> Duration( string file, CancellationToken ct = default )
        {
            var (_, err) = await Run( ct, "-i", file );
            Match m = Regex.Match( err, @"Duration: (\d+):(\d+):(\d+(\.\d+)?)" );
            if ( !m.Success ) return TimeSpan.Zero;
            return new TimeSpan( int.Parse( m.Groups[1].Value ), int.Parse( m.Groups[2].Value ), 0 )
                 + TimeSpan.FromSeconds( double.Parse( m.Groups[3].Value, CultureInfo.InvariantCulture ) );
        }

        private static async Task<(int, string)> Run( CancellationToken ct, params string[] args )
        {
            ProcessStartInfo psi = new ProcessStartInfo( _ffmpeg ) { UseShellExecute = false, CreateNoWindow = true, RedirectStandardError = true };
            psi.ArgumentList.Add( "-nostdin" );
            psi.ArgumentList.Add( "-hide_banner" );
            foreach ( string a in args ) psi.ArgumentList.Add( a );
            try
            {
                using Process p = Process.Start( psi )!;
                Task<string> err = p.StandardError.ReadToEndAsync();
                try { await p.WaitForExitAsync( ct ); }
                catch ( OperationCanceledException ) { p.Kill(); return (-1, ""); }
                return (p.ExitCode, await err);
            }
            catch ( Win32Exception ) { return (-1, ""); }     // no ffmpeg
        }
    }
}
