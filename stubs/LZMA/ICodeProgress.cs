// Stand-in for the LZMA SDK (SevenZip.Compression.LZMA): progress callback taken by the coders.
namespace SevenZip
{
    public interface ICodeProgress
    {
        void SetProgress(long inSize, long outSize);
    }
}
