/*
 * Tests for the player's library helpers and for the ffmpeg-backed thumbnail code. The first class
 * covers media extension matching, the split of protocol-style arguments, parsing with fallbacks,
 * the XML round trip of the recent-file list, the recent-list manager, and hand-over between app
 * instances. The second class builds a real two-second clip by starting "ffmpeg", so those tests
 * need ffmpeg on PATH. Its tests check frame grabs, durations, evenly spaced or mark-based scenes,
 * and scene images shown in the recent list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using ControlLibrary;
using FileThumbnail;
using Xunit;

namespace _3DPlayer.Tests;

public class LibraryTests
{
    [Fact]
    public void MediaExtensions_MatchLowercaseOnly_AndFilterStartsWithAllMedia()
    {
        Assert.True( MediaExtensions.isSupport( ".mp4" ) );
        // Matching is case-sensitive, so the upper-case form of a supported extension is rejected.
        Assert.False( MediaExtensions.isSupport( ".MP4" ) );
        Assert.False( MediaExtensions.isSupport( ".txt" ) );
        Assert.StartsWith( "All Media Files|*.mp4;*.wmv;*.avi;*.flv;*.jpg;", MediaExtensions.Filter );
    }

    [Fact]
    public void ArgumentSplit_PlainArgsUnchanged_ProtocolFormSplit()
    {
        string[] plain = { "/sec", "a.mp4" };
        // Arguments without the prefix come back as the very same array, and the file output is
        // "".
        Assert.Same( plain, Libs.ArgumentSplit( plain, "player3d-args:", out string none ) );
        Assert.Equal( "", none );

        // After unescaping, the switches come before a bracketed list of quoted names. The
        // expected file string drops the quotes, keeps the space in "a b.mp4" and ends in a single
        // '*'.
        string url = "player3d-args:" + Uri.EscapeDataString( "/sec /auto [\"C:\\a b.mp4\"*\"c.mp4\"**]" );
        Assert.Equal( new[] { "/sec", "/auto" }, Libs.ArgumentSplit( new[] { url }, "player3d-args:", out string files ) );
        Assert.Equal( "C:\\a b.mp4*c.mp4*", files );
    }

    [Fact]
    public void CheckValue_ParsesOrFallsBack()
    {
        Assert.Equal( new Version( 3, 8 ), Libs.CheckValue( "3.8", new Version() ) );
        Assert.Equal( new Version( 1, 0 ), Libs.CheckValue( "x", new Version( 1, 0 ) ) );
        // The text comes from the current culture's ToString, so the parse is expected to accept
        // that culture's decimal separator.
        Assert.Equal( 2.5, Libs.CheckValue( 2.5.ToString(), 1.0 ) );
        Assert.Equal( 1.0, Libs.CheckValue( "abc", 1.0 ) );
        Assert.True( Libs.CheckValue( "True", false ) );
        // "yes" is no bool literal, so the fallback true is returned.
        Assert.True( Libs.CheckValue( "yes", true ) );
    }

    [Fact]
    public void MovieList_SaveThenPlayData_KeepsPositionsMarksAndOrder()
    {
        MovieList saved = new MovieList();
        saved.Rep( "a.mp4", TimeSpan.FromSeconds( 12 ), new List<THUMB> { new THUMB( 1000, "1.png" ), new THUMB( 5000, "2.png" ) } );
        // The second Rep of a.mp4 passes null marks. The position becomes 15 s while the 1000 and
        // 5000 ms marks stay.
        saved.Rep( "a.mp4", TimeSpan.FromSeconds( 15 ), null );
        saved.Rep( "b.mp3", TimeSpan.FromSeconds( 3 ), null );
        StringWriter text = new StringWriter();
        // c.avi has no entry, and the count of 2 keeps only b.mp3 and a.mp4.
        using ( XmlWriter w = XmlWriter.Create( text ) ) saved.Save( w, new List<string> { "b.mp3", "a.mp4", "c.avi" }, 2 );

        MovieList read = new MovieList();
        using XmlReader r = XmlReader.Create( new StringReader( text.ToString() + "<!-- after -->" ), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment } );
        r.MoveToContent();
        read.PlayData( r );
        Assert.Equal( XmlNodeType.EndElement, r.NodeType );
        Assert.Equal( new[] { "b.mp3", "a.mp4" }, read.MRUList );
        Assert.Equal( 15000, read.Find( "a.mp4" )!.Position );
        Assert.Equal( new List<long> { 1000, 5000 }, read.Find( "a.mp4" )!.Marks );
        Assert.Empty( read.Find( "b.mp3" )!.Marks );
        Assert.Null( read.Find( "c.avi" ) );
    }

    [Fact]
    public async Task MruManage_MostRecentFirst_NoRepeats_Max_MissingDropped_SceneImages()
    {
        string dir = Directory.CreateTempSubdirectory().FullName;
        string[] f = new string[4];
        for ( int i = 0; i < 4; i++ ) File.WriteAllText( f[i] = Path.Combine( dir, $"{i}.mp4" ), "" );
        string wav = Path.Combine( dir, "s.wav" );
        File.WriteAllText( wav, "" );
        MruManage mru = new MruManage( true );
        mru.Initialize( dir, 3, true, new[] { ".wav" } );

        // The missing gone.mp4 and the second f[0] are dropped, leaving f[0], f[1].
        mru.Create( new List<string> { f[0], Path.Combine( dir, "gone.mp4" ), f[1], f[0] } );
        Assert.Equal( new List<string> { f[0], f[1] }, mru.MRUList );
        mru.Add( f[2] );
        // Trace with max 3: after adding f[2] the list is f2,f0,f1. Re-adding f[1] moves it to the
        // front, giving f1,f2,f0. Adding f[3] pushes f[0] out, giving f3,f1,f2.
        mru.Add( f[1] );
        mru.Add( f[3] );
        Assert.Equal( new List<string> { f[3], f[1], f[2] }, mru.MRUList );

        foreach ( string file in new[] { f[2], wav } )
        {
            Directory.CreateDirectory( Path.Combine( dir, "Scene" ) );
            File.WriteAllText( MruManage.SceneFile( dir, file ), "" );
            mru.Add( file );
        }
        // The adds give wav,f2,f3, and the image update is expected to bring f[2] back to the
        // front.
        await mru.ImageUpdate( f[2], true );
        Assert.Equal( new List<string> { f[2], wav, f[3] }, mru.MRUList );
        Assert.Equal( MruManage.SceneFile( dir, f[2] ), mru.Items[0].Image );
        // .wav was passed as an extension to Initialize, and this entry is expected to get no
        // image although its scene file exists.
        Assert.Null( mru.Items[1].Image );
    }

    [Fact]
    public void CurrentApp_SecondInstanceHandsOverToFirst_KeysApart()
    {
        // A fresh GUID keeps runs from meeting another instance's key.
        string key = "3DPlayerTest" + Guid.NewGuid().ToString( "N" );
        string? got = null;
        Action<string> handler = t => got = t;
        CurrentApp.Received += handler;
        CurrentApp first = new CurrentApp();
        CurrentApp secret = new CurrentApp();
        Assert.True( first.CheckCurrent( key, "", false ) );
        Assert.True( secret.CheckCurrent( key + "Secret", "", false ) );
        // Same key as first, so this instance returns false and its text reaches first's static
        // Received event.
        Assert.False( new CurrentApp().CheckCurrent( key, "a.mp4*>0:01:00", true ) );
        // Delivery may arrive later, so the test polls for up to 10 s.
        Assert.True( System.Threading.SpinWait.SpinUntil( () => got != null, 10000 ) );
        Assert.Equal( "a.mp4*>0:01:00", got );
        first.Close();
        secret.Close();
        CurrentApp.Received -= handler;
    }
}

public class FFmpegTests
{
    private static string Clip()
    {
        string clip = Path.Combine( Directory.CreateTempSubdirectory().FullName, "clip.mp4" );
        using Process p = Process.Start( "ffmpeg", $"-nostdin -loglevel error -f lavfi -i testsrc=duration=2:size=320x240:rate=10 \"{clip}\"" );
        p.WaitForExit();
        return clip;
    }

    /// <summary>
    /// A PNG holds its width as a big-endian int at byte 16, after the 8-byte signature, the 4-byte
    /// chunk length and the "IHDR" type.
    /// </summary>
    private static int PngWidth( string file ) => System.Buffers.Binary.BinaryPrimitives.ReadInt32BigEndian( File.ReadAllBytes( file ).AsSpan( 16, 4 ) );

    [Fact]
    public async Task VideoLibrary_FrameGrabAndDuration()
    {
        string clip = Clip();
        Assert.Equal( 2.0, ( await VideoLibrary.Thumbnail.Duration( clip ) ).TotalSeconds, 1 );
        string png = Path.ChangeExtension( clip, ".png" );
        Assert.True( await VideoLibrary.Thumbnail.Frame( clip, TimeSpan.FromSeconds( 1 ), png, 100, -1 ) );
        Assert.Equal( 100, PngWidth( png ) );
        // A missing input yields false, and Duration of a file that was never written is zero.
        Assert.False( await VideoLibrary.Thumbnail.Frame( Path.ChangeExtension( clip, ".none" ), TimeSpan.Zero, png + "2", 100, -1 ) );
        Assert.Equal( TimeSpan.Zero, await VideoLibrary.Thumbnail.Duration( png + "2" ) );
    }

    [Fact]
    public async Task ThumbnailImage_EvenScenesOrMarks_AndSceneToFileForRecentList()
    {
        string clip = Clip();
        ThumbnailImage thumb = new ThumbnailImage( 4 );
        await thumb.Thumbnail( clip, new List<long>(), 200, 26 );
        Assert.True( thumb.isThumb );
        // For 2000 ms split into 4 scenes of 500 ms, each grab sits mid-scene: 250, 750, 1250,
        // 1750.
        Assert.Equal( new long[] { 250, 750, 1250, 1750 }, thumb.vThumb1.ConvertAll( t => t.Position ) );
        Assert.Equal( 200, PngWidth( thumb.vThumb1[0].Image ) );
        Assert.Equal( 4, thumb.vThumb2.Count );

        await thumb.Thumbnail( clip, new List<long> { 1500, 500 }, 200, 26 );
        // Marks given as 1500, 500 come back sorted.
        Assert.Equal( new long[] { 500, 1500 }, thumb.vThumb1.ConvertAll( t => t.Position ) );

        string dir = Path.GetDirectoryName( clip )!;
        await ThumbnailImage.SceneToFile( clip, dir, TimeSpan.FromSeconds( 1 ), null, 200 );
        MruManage mru = new MruManage( true );
        mru.Initialize( dir, 20, true, Array.Empty<string>() );
        mru.Add( clip );
        // The image written by SceneToFile into dir is picked up as the recent entry's Image.
        Assert.Equal( MruManage.SceneFile( dir, clip ), mru.Items[0].Image );
    }
}
