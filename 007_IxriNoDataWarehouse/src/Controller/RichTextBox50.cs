/*
 * A RichTextBox that switches to the newer rich edit control when it is available: CreateParams
 * loads msftedit.dll and, if that succeeds, uses the RICHEDIT50W window class.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IxriNo.DataWarehouse.Controller;

public class RichTextBox50 : RichTextBox
{
    private const string RICH_EDIT_DLL_50 = "msftedit.dll";
    private const string RICH_EDIT_WINDOWS_CLASSNAME_50 = "RICHEDIT50W";

    [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr LoadLibrary(string lpFileName);

    protected override CreateParams CreateParams
    {
        get
        {
            var createParams = base.CreateParams;
            // If the library fails to load, the base window class is kept.
            if (LoadLibrary(RICH_EDIT_DLL_50) != IntPtr.Zero)
                createParams.ClassName = RICH_EDIT_WINDOWS_CLASSNAME_50;
            return createParams;
        }
    }
}
