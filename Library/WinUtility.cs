using System;

namespace Library
{
    /// <summary>
    /// Representa a una clase que ofrece métodos útiles para la gestión de Windows
    /// </summary>
    public class WinUtility
    {
        /// <summary>
        /// Procesa todos los mensajes de Windows actualmente en la cola de mensajes
        /// </summary>
        public static void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }
        /// <summary>
        /// Procesa todos los mensajes de una ventana de Windows actualmente en la cola de mensajes
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana</param>
        public static void DoPump(IntPtr hWnd)
        {
            // The key code is kept in a local so the lParam fallback below does not alter the
            // message that gets dispatched.
            int wParam;
            WinMSG msg;
            msg = new WinMSG();
            // This blocks until any message for the thread arrives, because the zero handle and
            // the 0,0 filter accept every window and message. One call handles exactly one
            // message. WM_QUIT is posted again for the application's own loop, and neither it nor
            // an error is dispatched.
            if (!WinAPI.GetMessage(msg, IntPtr.Zero, 0, 0))
            {
                if (msg.message == 18) // WM_QUIT
                    WinAPI.PostMessage(IntPtr.Zero, msg.message, (int)msg.wParam.ToInt64(), 0);
                return;
            }
            // Only messages aimed at a child of hWnd are redirected. Messages for hWnd itself or
            // for other windows pass through unchanged.
            if (WinAPI.IsChild(hWnd, msg.hwnd))
            {
                switch (msg.message)
                {
                    case 256: // WM_KEYDOWN
                    case 257: // WM_KEYUP
                        wParam = (int)msg.wParam.ToInt64();
                        // When wParam is zero the key code is taken from lParam instead.
                        if (wParam == 0)
                        {
                            wParam = (int)msg.lParam.ToInt64();
                        }
                        switch (wParam)
                        {
                            case 9: // VK_TAB
                            case 13: // VK_RETURN
                            case 27: // VK_ESCAPE
                            case 112: // VK_F1
                            case 113: // VK_F2
                            case 114: // VK_F3
                            case 115: // VK_F4
                            case 116: // VK_F5
                            case 117: // VK_F6
                            case 118: // VK_F7
                            case 119: // VK_F8
                            case 120: // VK_F9
                            case 121: // VK_F10
                                // These keys are delivered to the parent window instead of the
                                // focused child, so the parent's handling of Tab, Enter, Esc and
                                // F1 to F10 runs. Both key-down and key-up are redirected.
                                msg.hwnd = hWnd;
                                break;
                        }
                        break;
                }
            }
            // Translation and dispatch still run for every message, redirected or not.
            WinAPI.TranslateMessage(msg);
            WinAPI.DispatchMessage(msg);
        }
    }
}
