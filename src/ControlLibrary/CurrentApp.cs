using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace ControlLibrary
{
    /// <summary>
    /// One instance per key: the first holds a named mutex and listens on a named pipe of the same name;
    /// a later one can hand its text over through that pipe.
    /// </summary>
    public class CurrentApp
    {
        /// <summary>Each text a later instance hands over, raised on the thread that called CheckCurrent.</summary>
        public static event Action<string>? Received;

        private Mutex? _mutex;
        private CancellationTokenSource? _cts;

        public bool CheckCurrent( string key, string text, bool send )
        {
            _mutex = new Mutex( true, key, out bool first );
            if ( first )
            {
                _cts = new CancellationTokenSource();
                SynchronizationContext? ctx = SynchronizationContext.Current;
                CancellationToken ct = _cts.Token;
                Task.Run( () => Listen( key, ctx, ct ) );
                return true;
            }
            _mutex.Dispose();
            _mutex = null;
            if ( send )
            {
                using NamedPipeClientStream client = new NamedPipeClientStream( ".", key, PipeDirection.Out );
                client.Connect( 5000 );
                using StreamWriter writer = new StreamWriter( client );
                writer.Write( text );
            }
            return false;
        }

        private static async Task Listen( string key, SynchronizationContext? ctx, CancellationToken ct )
        {
            while ( !ct.IsCancellationRequested )
            {
                using NamedPipeServerStream server = new NamedPipeServerStream( key, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
                try { await server.WaitForConnectionAsync( ct ); }
                catch ( OperationCanceledException ) { return; }
                using StreamReader reader = new StreamReader( server );
                string text = await reader.ReadToEndAsync( ct );
                if ( ctx != null ) ctx.Post( _ => Received?.Invoke( text ), null );
                else Received?.Invoke( text );
            }
        }

        public void Close()
        {
            _cts?.Cancel();
            _mutex?.ReleaseMutex();
            _mutex?.Dispose();
            _mutex = null;
        }
    }
}
