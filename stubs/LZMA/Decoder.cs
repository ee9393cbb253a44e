// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA): raw LZMA decoder, handing on to SharpCompress.
using System;
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    public class Decoder
    {
        private byte[] _properties;

        /// <summary>
        /// Takes the five property bytes (lc/lp/pb and dictionary size) in front of the stream.
        /// </summary>
        public void SetDecoderProperties(byte[] properties)
        {
            if (properties == null || properties.Length < 5 || properties[0] >= 9 * 5 * 5)
            {
                throw new ArgumentException("Invalid LZMA properties.");
            }
            _properties = properties;
        }

        /// <summary>
        /// Decodes outSize bytes of raw LZMA data from inStream into outStream. inSize is not used
        /// (the stream ends with outSize bytes, or at an end marker when outSize is -1).
        /// </summary>
        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            if (_properties == null)
            {
                throw new InvalidOperationException("SetDecoderProperties was not called.");
            }
            using (var lzma = new LzmaStream(_properties, new KeepOpenStream(inStream), -1, outSize))
            {
                byte[] buffer = new byte[1 << 16];
                long total = 0;
                int read;
                while ((outSize < 0 || total < outSize) && (read = lzma.Read(buffer, 0, buffer.Length)) > 0)
                {
                    outStream.Write(buffer, 0, read);
                    total += read;
                    progress?.SetProgress(-1, total);
                }
                if (outSize >= 0 && total < outSize)
                {
                    throw new EndOfStreamException("LZMA data ends before the announced size.");
                }
            }
        }
    }
}
