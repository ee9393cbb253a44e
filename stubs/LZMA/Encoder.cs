// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA): raw LZMA encoder, handing on to SharpCompress.
using System.IO;
using SharpCompress.Compressors.LZMA;

namespace SevenZip.Compression.LZMA
{
    /// <summary>
    /// Writes a raw LZMA stream (lc=3, lp=0, pb=2, 4 MiB dictionary, no end marker), the form the
    /// SDK's encoder writes with its defaults. The caller writes the properties and the size
    /// header itself.
    /// </summary>
    public class Encoder
    {
        private const int DictionarySize = 1 << 22;
        private const int NumFastBytes = 32;

        private static LzmaEncoderProperties CreateProperties()
        {
            return new LzmaEncoderProperties(false, DictionarySize, NumFastBytes);
        }

        public void WriteCoderProperties(Stream outStream)
        {
            using (var probe = new LzmaStream(CreateProperties(), false, new MemoryStream()))
            {
                byte[] properties = probe.Properties;
                outStream.Write(properties, 0, properties.Length);
            }
        }

        public void Code(Stream inStream, Stream outStream, long inSize, long outSize, ICodeProgress progress)
        {
            using (var lzma = new LzmaStream(CreateProperties(), false, new KeepOpenStream(outStream)))
            {
                byte[] buffer = new byte[1 << 16];
                long total = 0;
                int read;
                while ((inSize < 0 || total < inSize) && (read = inStream.Read(buffer, 0, inSize < 0 ? buffer.Length : (int)System.Math.Min(buffer.Length, inSize - total))) > 0)
                {
                    lzma.Write(buffer, 0, read);
                    total += read;
                    progress?.SetProgress(total, -1);
                }
            }
        }
    }
}
