/*
 * Adapts a WPF data object so that dropped virtual files can be read like ordinary data formats.
 * GetData routes each request: the two descriptor formats are parsed from raw bytes into names,
 * and "FileContents" first reads those names only to learn how many files there are. It then asks
 * the COM side of the same object for each file by index. Whatever medium comes back (stream,
 * storage or global memory) is copied into a MemoryStream, and the medium is released. The only
 * state is the wrapped object, which must also implement the COM IDataObject interface for
 * contents to be read.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using IComDataObject = System.Runtime.InteropServices.ComTypes.IDataObject;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Reads virtual files dropped from Outlook (mails and attachments), which arrive without a
    /// path: "FileGroupDescriptorW" / "FileGroupDescriptor" give the file names (string[]),
    /// "FileContents" the content of every file (MemoryStream[], same order). Any other format is
    /// passed on to the wrapped data object.
    /// </summary>
    public class OutlookDataObject
    {
        /// <summary>
        /// Byte length of one wide-character descriptor entry; entry i starts at 4 + i * 592.
        /// </summary>
        private const int FileDescriptorWSize = 592;
        /// <summary>
        /// Byte length of one ANSI descriptor entry, used the same way as the wide size.
        /// </summary>
        private const int FileDescriptorASize = 332;
        /// <summary>
        /// Byte offset of the name field inside each entry.
        /// </summary>
        private const int FileNameOffset = 72;
        /// <summary>
        /// Name field length in characters; the wide form reads twice as many bytes (520).
        /// </summary>
        private const int MaxPath = 260;

        /// <summary>
        /// Wrapped object; formats not handled below are passed straight to it, and
        /// ReadFileContents casts it to the COM interface.
        /// </summary>
        private readonly System.Windows.IDataObject _data;

        public OutlookDataObject(System.Windows.IDataObject data)
        {
            _data = data;
        }

        public object GetData(string format)
        {
            switch (format)
            {
                case "FileGroupDescriptorW":
                    return ReadFileNames(format, true);
                case "FileGroupDescriptor":
                    return ReadFileNames(format, false);
                case "FileContents":
                    // Prefers the wide descriptor, falls back to ANSI, and ends at 0 when neither
                    // is present, which yields an empty array; a descriptor count of 2 gives an
                    // array of two streams for indexes 0 and 1.
                    int count = (ReadFileNames("FileGroupDescriptorW", true) ?? ReadFileNames("FileGroupDescriptor", false) ?? new string[0]).Length;
                    var contents = new MemoryStream[count];
                    // Each file is fetched by its own COM call; an exception for one index
                    // propagates, so no partially filled array is returned.
                    for (int i = 0; i < count; i++)
                        contents[i] = ReadFileContents(i);
                    return contents;
                default:
                    return _data.GetData(format);
            }
        }

        /// <summary>
        /// The descriptor is a count followed by one FILEDESCRIPTOR per file; the name sits at the
        /// end of each entry (260 characters, UTF-16 or ANSI).
        /// </summary>
        private string[] ReadFileNames(string format, bool unicode)
        {
            // Null when the format is missing or not delivered as a MemoryStream, which lets the
            // "FileContents" count fall back to the other descriptor.
            if (!_data.GetDataPresent(format) || !(_data.GetData(format) is MemoryStream stream))
                return null;

            byte[] bytes = stream.ToArray();
            // The first four bytes hold the number of entries that follow.
            int count = BitConverter.ToInt32(bytes, 0);
            int entrySize = unicode ? FileDescriptorWSize : FileDescriptorASize;
            var names = new string[count];
            for (int i = 0; i < count; i++)
            {
                // Skips the 4-byte count, the earlier entries and the fields before the name; wide
                // entry 1 starts its name at 4 + 592 + 72 = 668.
                int start = 4 + i * entrySize + FileNameOffset;
                // Always decodes the whole fixed-length field, so the text holds the name followed
                // by padding.
                string name = unicode
                    ? Encoding.Unicode.GetString(bytes, start, MaxPath * 2)
                    : Encoding.Default.GetString(bytes, start, MaxPath);
                // Cuts at the first null character; a field without one is kept whole.
                int end = name.IndexOf('\0');
                names[i] = end >= 0 ? name.Substring(0, end) : name;
            }
            return names;
        }

        /// <summary>
        /// Asks the OLE data object for the index-th file's content, which Outlook hands over as a
        /// stream (attachments), a storage (mails, written out as a compound file) or global memory.
        /// </summary>
        private MemoryStream ReadFileContents(int index)
        {
            var comData = (IComDataObject)_data;
            // lindex selects which file's content is wanted; the same index order as the
            // descriptor names is assumed.
            var format = new FORMATETC
            {
                cfFormat = (short)System.Windows.DataFormats.GetDataFormat("FileContents").Id,
                dwAspect = DVASPECT.DVASPECT_CONTENT,
                lindex = index,
                ptd = IntPtr.Zero,
                tymed = TYMED.TYMED_ISTREAM | TYMED.TYMED_ISTORAGE | TYMED.TYMED_HGLOBAL
            };

            // The source picks one of the three requested media; the switch below handles
            // whichever one it chose.
            comData.GetData(ref format, out STGMEDIUM medium);
            try
            {
                switch (medium.tymed)
                {
                    case TYMED.TYMED_ISTREAM:
                        return ReadStream((IStream)Marshal.GetObjectForIUnknown(medium.unionmember));
                    case TYMED.TYMED_ISTORAGE:
                        return ReadStorage((IStorage)Marshal.GetObjectForIUnknown(medium.unionmember));
                    case TYMED.TYMED_HGLOBAL:
                        return ReadGlobal(medium.unionmember);
                    default:
                        // Even for this unsupported medium the finally block still releases it.
                        throw new NotSupportedException("FileContents as " + medium.tymed);
                }
            }
            finally
            {
                // Safe to free here because every branch has already copied the bytes into a
                // managed MemoryStream.
                ReleaseStgMedium(ref medium);
            }
        }

        private static MemoryStream ReadStream(IStream stream)
        {
            // Flag 1 asks for the statistics without the element name; only the size is used.
            stream.Stat(out STATSTG stat, 1);
            var buffer = new byte[stat.cbSize];
            // The read count is not requested (null pointer).
            stream.Read(buffer, buffer.Length, IntPtr.Zero);
            Marshal.ReleaseComObject(stream);
            return new MemoryStream(buffer);
        }

        private static MemoryStream ReadGlobal(IntPtr hGlobal)
        {
            // The handle must be locked to get a readable pointer; it is unlocked in the finally
            // block, even if copying fails.
            IntPtr pointer = GlobalLock(hGlobal);
            try
            {
                var buffer = new byte[(int)GlobalSize(hGlobal)];
                Marshal.Copy(pointer, buffer, 0, buffer.Length);
                return new MemoryStream(buffer);
            }
            finally
            {
                GlobalUnlock(hGlobal);
            }
        }

        /// <summary>
        /// Copies the storage into a new compound file kept in memory and returns its bytes (the
        /// form of a .msg file).
        /// </summary>
        private static MemoryStream ReadStorage(IStorage source)
        {
            // The in-memory compound file lives on a new global block that is freed together with
            // lockBytes when it is released below.
            Marshal.ThrowExceptionForHR(CreateILockBytesOnHGlobal(IntPtr.Zero, true, out ILockBytes lockBytes));
            try
            {
                const int StgmCreateReadWriteShareExclusive = 0x00001000 | 0x00000002 | 0x00000010;
                Marshal.ThrowExceptionForHR(StgCreateDocfileOnILockBytes(lockBytes, StgmCreateReadWriteShareExclusive, 0, out IStorage target));
                // Copies every element of the dropped storage, since no exclusions are passed.
                source.CopyTo(0, null, IntPtr.Zero, target);
                // Flushing and committing both happen before the size is read, so that the bytes
                // read below contain the copied storage.
                lockBytes.Flush();
                target.Commit(0);

                lockBytes.Stat(out STATSTG stat, 1);
                var buffer = new byte[stat.cbSize];
                // ReadAt takes its read count as a raw pointer, so room for one int is allocated
                // and freed in the finally block.
                IntPtr read = Marshal.AllocCoTaskMem(sizeof(int));
                try
                {
                    lockBytes.ReadAt(0, buffer, buffer.Length, read);
                }
                finally
                {
                    Marshal.FreeCoTaskMem(read);
                }
                Marshal.ReleaseComObject(target);
                return new MemoryStream(buffer);
            }
            finally
            {
                Marshal.ReleaseComObject(lockBytes);
                // The dropped storage is released here, so it cannot be used after this method
                // returns.
                Marshal.ReleaseComObject(source);
            }
        }

        /// <summary>
        /// For a ComImport interface the methods are called by vtable slot, so their declared order
        /// must match the COM interface; reordering would call the wrong method.
        /// </summary>
        [ComImport, Guid("0000000b-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IStorage
        {
            void CreateStream(string name, int mode, int reserved1, int reserved2, out IStream stream);
            void OpenStream(string name, IntPtr reserved1, int mode, int reserved2, out IStream stream);
            void CreateStorage(string name, int mode, int reserved1, int reserved2, out IStorage storage);
            void OpenStorage(string name, IStorage priority, int mode, IntPtr exclude, int reserved, out IStorage storage);
            void CopyTo(int excludeCount, [MarshalAs(UnmanagedType.LPArray)] Guid[] exclude, IntPtr snbExclude, IStorage destination);
            void MoveElementTo(string name, IStorage destination, string newName, int flags);
            void Commit(int commitFlags);
            void Revert();
            void EnumElements(int reserved1, IntPtr reserved2, int reserved3, out object enumerator);
            void DestroyElement(string name);
            void RenameElement(string oldName, string newName);
            void SetElementTimes(string name, ref System.Runtime.InteropServices.ComTypes.FILETIME created, ref System.Runtime.InteropServices.ComTypes.FILETIME accessed, ref System.Runtime.InteropServices.ComTypes.FILETIME modified);
            void SetClass(ref Guid clsid);
            void SetStateBits(int stateBits, int mask);
            void Stat(out STATSTG stat, int statFlag);
        }

        [ComImport, Guid("0000000a-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface ILockBytes
        {
            /// <summary>
            /// SizeParamIndex lets the marshaller copy count bytes back into the managed buffer.
            /// </summary>
            void ReadAt(long offset, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] buffer, int count, IntPtr read);
            void WriteAt(long offset, IntPtr buffer, int count, IntPtr written);
            void Flush();
            void SetSize(long size);
            void LockRegion(long offset, long count, int lockType);
            void UnlockRegion(long offset, long count, int lockType);
            void Stat(out STATSTG stat, int statFlag);
        }

        [DllImport("ole32.dll")]
        private static extern int CreateILockBytesOnHGlobal(IntPtr hGlobal, bool deleteOnRelease, out ILockBytes lockBytes);

        [DllImport("ole32.dll")]
        private static extern int StgCreateDocfileOnILockBytes(ILockBytes lockBytes, int mode, int reserved, out IStorage storage);

        [DllImport("ole32.dll")]
        private static extern void ReleaseStgMedium(ref STGMEDIUM medium);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GlobalLock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern bool GlobalUnlock(IntPtr hMem);

        [DllImport("kernel32.dll")]
        private static extern UIntPtr GlobalSize(IntPtr hMem);
    }
}
