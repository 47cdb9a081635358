/*
 * Frames text on a stream as lines: a write sends the string followed by a newline, and a read
 * returns the text up to the next newline. Reader and writer are made for each call with leaveOpen
 * set, so the stream stays open and stays with the caller. Failures come back as null or -1 and
 * are logged only when a logger was given.
 */
using System;
using System.IO;
using System.Text;

namespace QuadaNia.Instant.Privilege.Access.Common.IPCCommunication
{
    public class StreamString
    {
        private readonly Stream ioStream;
        private readonly ILoggingService? _logger;

        public StreamString(Stream ioStream)
        {
            this.ioStream = ioStream;
        }

        public StreamString(Stream ioStream, ILoggingService logger)
        {
            this.ioStream = ioStream;
            _logger = logger;
        }

        /// <summary>
        /// Returns null at end of stream as well as on error.
        /// </summary>
        public string? ReadString()
        {
            try
            {
                using (StreamReader streamReader = new StreamReader(ioStream, Encoding.Default, true, 512, true))
                    return streamReader.ReadLine();
            }
            catch (Exception ex)
            {
                if (this._logger != null)
                    _logger.LogDebug("Error reading from pipe:" + ex.ToString());

                return null;
            }
        }

        public int WriteString(string outString)
        {
            try
            {
                using (StreamWriter streamWriter = new StreamWriter(this.ioStream, Encoding.Default, 512, true))
                {
                    streamWriter.AutoFlush = true;
                    streamWriter.WriteLine(outString);
                    return 0;
                }
            }
            catch (Exception ex)
            {
                if (this._logger != null)
                    _logger.LogDebug("Error writing to pipe:" + ex.ToString());

                return -1;
            }
        }
    }
}
