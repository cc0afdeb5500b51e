/*
 * Wraps a raw window handle as an IWin32Window so WinForms calls that take an owner window can use
 * it.
 */
using System;
using System.Windows.Forms;

namespace Keysight.STF.Utilities
{
    public class Window32Wrapper : IWin32Window
    {
        IntPtr m_hwnd;

        public Window32Wrapper(IntPtr handle)
        {
            m_hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return m_hwnd; }
        }
    }
}
