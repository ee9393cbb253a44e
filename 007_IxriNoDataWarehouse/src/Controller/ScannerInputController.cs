/*
 * Turns fast keyboard input from a barcode scanner into complete scan codes. KeyDown collects
 * characters in a static buffer shared by all callers and clears it when more than
 * TimeoutMilliseconds have passed since the previous key. It returns the buffer on Enter.
 * KeyEventUtility converts each WPF key into the character that the current keyboard state
 * produces, through user32.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Input;

namespace IxriNo.DataWarehouse.Controller
{
    public class ScannerInputController
    {
        /// <summary>
        /// Maximum gap between the keys of one scan; slower typing restarts the buffer.
        /// </summary>
        public static int TimeoutMilliseconds { get; set; } = 200;
        private static string _buffer = "";
        private static DateTime _lastKeyDown;

        /// <summary>
        /// Returns null except on the Enter that completes a scan. With keys 1, 2, 3, 4 and Enter,
        /// each within 200 ms of the last, it returns "1234". An Enter after only three characters
        /// falls through and yields '\r', which is not buffered, so the three characters stay.
        /// </summary>
        public static string KeyDown(Key key)
        {
            string result = null;
            // On the first call _lastKeyDown is DateTime.MinValue, so the buffer starts empty.
            if (_lastKeyDown.AddMilliseconds(TimeoutMilliseconds) < DateTime.Now)
            {
                // Clear the buffer if the TimeoutMilliseconds has passed since the last input
                _buffer = "";
            }

            if (key == Key.Enter && _buffer.Length >= 4) // this is a workaround: sometimes the scanner just inputs a "return"
            {
                result = _buffer;
                _buffer = "";
            }

            else
            {
                //Get the character from the key
                var ch = KeyEventUtility.GetCharFromKey(key);
                if (ch != 0 && ch != '\r' && ch != '\n')
                    _buffer += ch;
            }

            // Updated after the key is handled, so the next call measures its gap from this key.
            _lastKeyDown = DateTime.Now;
            return result;
        }
    }

    public static class KeyEventUtility
    {
        [DllImport("user32.dll")]
        public static extern int ToUnicode(
            uint wVirtKey,
            uint wScanCode,
            byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr)]
				StringBuilder pwszBuff,
            int cchBuff,
            uint wFlags);

        [DllImport("user32.dll")]
        public static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        public static extern uint MapVirtualKey(uint uCode, MapType uMapType);

        /// <summary>
        /// Win32 map types for MapVirtualKey; only MAPVK_VK_TO_VSC is used here.
        /// </summary>
        public enum MapType : uint
        {
            MAPVK_VK_TO_VSC = 0,
            MAPVK_VSC_TO_VK = 1,
            MAPVK_VK_TO_CHAR = 2,
            MAPVK_VSC_TO_VK_EX = 3,
        }

        /// <summary>
        /// Returns '\0' when the key produces no character. The live keyboard state is passed in,
        /// so Shift and Caps Lock give the shifted character. A ToUnicode result of -1 or 0 leaves
        /// '\0', and a result of one or more characters yields the first one.
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            char ch = '\0';

            var virtualKey = KeyInterop.VirtualKeyFromKey(key);
            var keyboardState = new byte[256];
            KeyEventUtility.GetKeyboardState(keyboardState);

            var scanCode = KeyEventUtility.MapVirtualKey((uint)virtualKey, KeyEventUtility.MapType.MAPVK_VK_TO_VSC);
            var stringBuilder = new StringBuilder(2);

            switch (KeyEventUtility.ToUnicode((uint)virtualKey, scanCode, keyboardState, stringBuilder, stringBuilder.Capacity, 0))
            {
                case -1:
                    break;
                case 0:
                    break;
                case 1:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
                default:
                    {
                        ch = stringBuilder[0];
                        break;
                    }
            }
            return ch;
        }
    }
}
