using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WelraVia
{
    /// <summary>
    /// Frames strings on a pipe: each one is encrypted to Base64, sent as UTF-8 and ended with
    /// '\0'.
    /// </summary>
    internal class StringStream : IDisposable
    {
        /// <summary>
        /// Message mode exists only on Windows; elsewhere pipes run in byte mode and each message
        /// ends at a '\0'.
        /// </summary>
        internal static readonly bool IsMessageModeSupported = Environment.OSVersion.Platform == PlatformID.Win32NT;

        private readonly PipeStream _pipeIoStream;
        private readonly UnicodeEncoding _streamEncoding;
        private readonly IEncrypter _encrypter;

        private readonly CancellationToken _cancellationToken;

        public StringStream(PipeStream pipeIoStream, IEncrypter encrypter, CancellationToken cancellationToken)
        {
            _pipeIoStream = pipeIoStream;
            _encrypter = encrypter;
            _cancellationToken = cancellationToken;
            _streamEncoding = new UnicodeEncoding();
        }

        public async Task<string> ReadStringAsync()
        {
            if (!_pipeIoStream.IsConnected)
            {
                throw new Exception("Not connected");
            }

            //Trying to read few data thus creating stringBuilder
            var msgBuilder = new StringBuilder();
            //Predefined size array
            byte[] msgBuffer = new byte[255];
            int bytesRead;
            string part;

            //do-While since we want to start reading immediately
            do
            {
                //ReadAsync
                bytesRead = await _pipeIoStream.ReadAsync(msgBuffer, 0, msgBuffer.Length, _cancellationToken);
                if (bytesRead == 0) throw new IOException("Pipe closed"); //the peer closed its end
                //buffer array decoded with utf-8 encoder
                part = Encoding.UTF8.GetString(msgBuffer, 0, bytesRead);
                //appending string from array
                msgBuilder.Append(part);
                //resetting array
                msgBuffer = new byte[msgBuffer.Length];
            } while (IsMessageModeSupported
                         ? !_pipeIoStream.IsMessageComplete //message complete flag
                         : part.IndexOf('\0') < 0); //terminator not yet read

            //Converting stringBuilder to string
            var cypherText = msgBuilder.ToString();
            // Only the text before the first terminator is decrypted; in message mode the
            // terminator is the message's last character.
            int terminatorIndex = cypherText.IndexOf('\0');
            if (terminatorIndex >= 0)
            {
                cypherText = cypherText.Substring(0, terminatorIndex);
            }
            return _encrypter.DecryptString(cypherText);
        }

        /// <summary>
        /// Throws when the pipe is not connected. In message mode it returns only after the peer
        /// has read every byte written.
        /// </summary>
        public async Task WriteStringAsync(string message)
        {
            if (!_pipeIoStream.IsConnected)
            {
                throw new Exception("Not connected");
            }

            //Converting string to byte array
            var cypherText = _encrypter.EncryptString(message);
            // The terminator is written on every platform; message mode does not need it for
            // framing, and the reader strips it.
            var messageBytes = Encoding.UTF8.GetBytes(cypherText + '\0');
            //WriteAsync
            await _pipeIoStream.WriteAsync(messageBytes, 0, messageBytes.Length, _cancellationToken);
            //FlushAsync
            await _pipeIoStream.FlushAsync(_cancellationToken);
            //Wait for collection of pipe packets
            if (IsMessageModeSupported) _pipeIoStream.WaitForPipeDrain();
        }

        public void Dispose()
        {
            // Disposing also closes the pipe that was passed in, so the owner must not use that
            // pipe afterwards.
            _pipeIoStream?.Dispose();
        }
    }
}
