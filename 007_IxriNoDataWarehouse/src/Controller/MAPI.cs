/*
 * Collects recipients and attachment paths in two lists, then SendMailPopup builds a MapiMessage
 * and hands it to MAPISendMail with the logon-UI and dialog flags, returning the MAPI code
 * unchanged. GetRecipients and GetAttachments copy the lists into one unmanaged block each and
 * write the element counts straight into the message. FreeArray releases both blocks in a finally,
 * whether the call returns or throws. Add recipients and attachments before sending; the lists are
 * never cleared, so a second send on the same instance includes them again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Hands a prepared mail to the default mail program through Simple MAPI (MAPI32.DLL), which
    /// shows it in its compose window. Recipients and attachments are collected first; the result
    /// of SendMailPopup is the MAPI return code, 0 meaning success.
    /// </summary>
    public class MAPI
    {
        /// <summary>
        /// MAPI_LOGON_UI lets MAPI show a logon dialog when it needs one; MAPI_DIALOG opens the
        /// compose window instead of sending straight away.
        /// </summary>
        private const int MAPI_LOGON_UI = 0x00000001;
        private const int MAPI_DIALOG = 0x00000008;
        /// <summary>
        /// Simple MAPI recipient classes: 1 puts the address in To, 3 in Bcc.
        /// </summary>
        private const int MAPI_TO = 1;
        private const int MAPI_BCC = 3;

        private readonly List<MapiRecipDesc> _recipients = new List<MapiRecipDesc>();
        private readonly List<string> _attachments = new List<string>();

        public bool AddRecipientTo(string email)
        {
            // The "SMTP:" prefix has MAPI take the address as it is, without looking it up in an
            // address book; the bare address serves as the display name.
            _recipients.Add(new MapiRecipDesc { recipClass = MAPI_TO, name = email, address = "SMTP:" + email });
            // Always true; the address is not checked.
            return true;
        }

        public bool AddRecipientBCC(string email)
        {
            _recipients.Add(new MapiRecipDesc { recipClass = MAPI_BCC, name = email, address = "SMTP:" + email });
            return true;
        }

        public void AddAttachment(string strAttachmentFileName)
        {
            _attachments.Add(strAttachmentFileName);
        }

        public int SendMailPopup(string strSubject, string strBody)
        {
            return SendMail(strSubject, strBody, MAPI_LOGON_UI | MAPI_DIALOG);
        }

        private int SendMail(string strSubject, string strBody, int how)
        {
            MapiMessage msg = new MapiMessage();
            msg.subject = strSubject;
            msg.noteText = strBody;

            // The out arguments write into the message fields; with an empty list the pointer is
            // IntPtr.Zero and the count stays 0.
            msg.recips = GetRecipients(out msg.recipCount);
            msg.files = GetAttachments(out msg.fileCount);
            try
            {
                // No session and no parent window are passed; the last argument is reserved and
                // must be 0.
                return MAPISendMail(IntPtr.Zero, IntPtr.Zero, msg, how, 0);
            }
            finally
            {
                // Freed with the counts stored in the message, which match what GetRecipients and
                // GetAttachments allocated.
                FreeArray(msg.recips, typeof(MapiRecipDesc), msg.recipCount);
                FreeArray(msg.files, typeof(MapiFileDesc), msg.fileCount);
            }
        }

        private IntPtr GetRecipients(out int recipCount)
        {
            recipCount = 0;
            if (_recipients.Count == 0)
            {
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf(typeof(MapiRecipDesc));
            // One contiguous block holds the structures back to back, which is the array layout
            // MAPI reads through recips.
            IntPtr intPtr = Marshal.AllocHGlobal(_recipients.Count * size);

            IntPtr ptr = intPtr;
            foreach (MapiRecipDesc mapiDesc in _recipients)
            {
                // false, because the fresh block holds no earlier structure to release; the string
                // copies made here are released later by FreeArray.
                Marshal.StructureToPtr(mapiDesc, ptr, false);
                ptr = IntPtr.Add(ptr, size);
            }

            recipCount = _recipients.Count;
            return intPtr;
        }

        private IntPtr GetAttachments(out int fileCount)
        {
            fileCount = 0;
            if (_attachments.Count == 0)
            {
                return IntPtr.Zero;
            }

            int size = Marshal.SizeOf(typeof(MapiFileDesc));
            IntPtr intPtr = Marshal.AllocHGlobal(_attachments.Count * size);

            // One descriptor is reused, since StructureToPtr copies its current field values on
            // each call.
            MapiFileDesc mapiFileDesc = new MapiFileDesc();
            // -1 tells MAPI not to place the attachment at a position in the body text.
            mapiFileDesc.position = -1;
            IntPtr ptr = intPtr;

            foreach (string strAttachment in _attachments)
            {
                // name is the file name MAPI shows; path is the full path it reads the file from.
                mapiFileDesc.name = Path.GetFileName(strAttachment);
                mapiFileDesc.path = strAttachment;
                Marshal.StructureToPtr(mapiFileDesc, ptr, false);
                ptr = IntPtr.Add(ptr, size);
            }

            fileCount = _attachments.Count;
            return intPtr;
        }

        private static void FreeArray(IntPtr array, Type type, int count)
        {
            if (array == IntPtr.Zero)
            {
                return;
            }

            int size = Marshal.SizeOf(type);
            IntPtr ptr = array;
            for (int i = 0; i < count; i++)
            {
                // DestroyStructure releases the unmanaged string copies in each element;
                // FreeHGlobal then frees only the block itself.
                Marshal.DestroyStructure(ptr, type);
                ptr = IntPtr.Add(ptr, size);
            }
            Marshal.FreeHGlobal(array);
        }

        [DllImport("MAPI32.DLL")]
        private static extern int MAPISendMail(IntPtr sess, IntPtr hwnd, MapiMessage message, int flg, int rsv);

        /// <summary>
        /// Sequential Ansi layout matching the native structure, so the field order and types must
        /// stay as they are; as a class it is marshaled by reference.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position;
            public string path;
            public string name;
            public IntPtr type;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }
    }
}
