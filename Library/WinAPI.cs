using System;
using System.Runtime.InteropServices;

namespace Library
{
    /// <summary>
    /// Representa una interfaz con la API de Windows
    /// </summary>
    public class WinAPI
    {
        /// <summary>
        /// Sequential layout keeps the field order the native API expects. Reordering or adding
        /// fields here changes the marshalled struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }
        /// <summary>
        /// The field order left, top, right, bottom must match the native RECT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }
        /// <summary>
        /// WINDOWPLACEMENT nests POINT and RECT by value, so their layouts are part of this one.
        /// Its length field must equal the marshalled size of the whole struct.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WINDOWPLACEMENT
        {
            public int length;
            public int flags;
            public int showCmd;
            public POINT ptMinPosition;
            public POINT ptMaxPosition;
            public RECT rcNormalPosition;
        }
        /// <summary>
        /// This is the private marshalling twin of the public WinMSG class. Every wrapper below
        /// copies field by field between the two, so a field added to one needs the copy code
        /// updated in each wrapper.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            public IntPtr hwnd;
            public Int32 message;
            public IntPtr wParam;
            public IntPtr lParam;
            public Int32 time;
            public POINT pt;
        }

        /// <summary>
        /// Representa a User32.dll
        /// </summary>
        private class User32
        {
            /// <summary>
            /// Recupera el identificador de la ventana superior (de nivel superior) cuyo nombre de clase y nombre de ventana coinciden con las cadenas especificadas
            /// </summary>
            /// <param name="lpClassName">Nombre de la clase o un átomo de clase</param>
            /// <param name="lpWindowName">Nombre de la ventana</param>
            /// <returns>Si la función tiene éxito, el valor devuelto es un identificador para la ventana que tiene el nombre de clase y el nombre de ventana especificados. Si la función falla, el valor devuelto es NULL.</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
            /// <summary>
            /// Establece el estado de visibilidad de la ventana especificada
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana</param>
            /// <param name="nCmdShow">Controla cómo se muestra la ventana</param>
            /// <returns>Si la ventana estaba visible antes de llamar a la función, el valor devuelto es distinto de cero. Si la ventana estaba oculta antes de llamar a la función, el valor devuelto es cero.</returns>
            [DllImport("User32.dll")]
            public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
            /// <summary>
            /// Cambia la posición y las dimensiones de una ventana
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana</param>
            /// <param name="X">Posición de eje X</param>
            /// <param name="Y">Posición de eje Y</param>
            /// <param name="nWidth">Ancho</param>
            /// <param name="nHeight">Alto</param>
            /// <param name="bRepaint">Indica si la ventana se va a repintar</param>
            /// <returns>Si la función se realiza correctamente, el valor devuelto es distinto de cero, si la función no se realiza correctamente su valor será cero</returns>
            [DllImport("User32.dll")]
            public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
            /// <summary>
            /// Devuelve la ventana puesta en primer plano
            /// </summary>
            /// <returns>Si la función se ejecuta correctamente, el valor devuelto es el identificador de la ventana en primer plano, si se produce algún error su valor será NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr GetForegroundWindow();
            /// <summary>
            /// Recupera el identificador de la ventana activa asociada a la cola de mensajes del subproceso que llama
            /// </summary>
            /// <returns>Si la cola de mensajes de la ventana de llamada tiene una ventana activa asociada, el valor devuelto es un identificador de esa ventana, de lo contrario el valor será NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr GetActiveWindow();
            /// <summary>
            /// Activa una ventana. La ventana debe estar conectada a la cola de mensajes del subproceso que llama
            /// </summary>
            /// <param name="hWnd">Puntero a la ventana que se va a activar</param>
            /// <returns>Si la función tiene éxito, el valor devuelto es el identificador de la ventana que anteriormente estaba activada, si se produce algún error su valor será NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr SetActiveWindow(IntPtr hWnd);
            /// <summary>
            /// Recupera el identificador de una ventana que tiene la relación especificada con la ventana indicada
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana</param>
            /// <param name="uCmd">Relación con la ventana especificada</param>
            /// <returns>Si la función tiene éxito, el valor devuelto es un identificador a una ventana; de lo contrario, es NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr GetWindow(IntPtr hWnd, int uCmd);
            /// <summary>
            /// Recupera el estado de visualización y las posiciones restaurada, minimizada y maximizada de la ventana especificada
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana</param>
            /// <param name="lpwndpl">Estructura WINDOWPLACEMENT que recibe la información sobre la posición de la ventana</param>
            /// <returns>Si se produce un error, el valor devuelto es cero</returns>
            [DllImport("User32.dll")]
            public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);
            /// <summary>
            /// Recupera el identificador de la ventana que tiene el foco de teclado. 
            /// La ventana debe estar conectada a la cola de mensajes del subproceso que llama
            /// </summary>
            /// <returns>Si la cola de mensajes del subproceso que llama tiene un foco de teclado asociado a la ventana, el valor devuelto es el identificador de la ventana, de lo contrario el valor será NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr GetFocus();
            /// <summary>
            /// Establece el foco del teclado en la ventana especificada
            /// </summary>
            /// <param name="hWnd">Ventana a la que asigna el foco de teclado</param>
            /// <returns>Si la función tiene éxito, el valor devuelto es el identificador de la ventana que tenía previamente el foco de teclado. Si el parámetro hWnd no identifica una ventana o si la ventana identificada no está conectada a la cola de mensajes del subproceso que llama, el valor devuelto es NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr SetFocus(IntPtr hWnd);
            /// <summary>
            /// Recupera un identificador a la ventana (si existe) que tiene una posición de captura permanente en el subproceso que llama
            /// </summary>
            /// <returns>Si hay una ventana en el thread que llama que tiene una posición de captura permanente, el valor devuelto es el identificador de la ventana de captura, de lo contrario, el valor será NULL</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr GetCapture();
            /// <summary>
            /// Establece la captura del mouse en la ventana especificada que pertenece al subproceso actual
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana que capturará el mouse</param>
            /// <returns>El valor devuelto es una identificación de la ventana que anteriormente tenía el mouse capturado. Si no hay ningún identificador de ventana que tenga la captura del ratón, el valor devuelto es NULL.</returns>
            [DllImport("User32.dll")]
            public static extern IntPtr SetCapture(IntPtr hWnd);
            /// <summary>
            /// Libera la captura del mouse de una ventana en el subproceso actual y restaura el procesamiento normal del mouse. Una ventana que tiene la captura del mouse recibe todos los mensajes del mouse, independientemente de dónde estaba el mouse. 
            /// Solo una ventana a la vez puede capturar el mouse.
            /// </summary>
            /// <returns>Si la función se realiza correctamente, el valor devuelto es distinto de cero, si la función no se realiza correctamente su valor será cero</returns>
            [DllImport("User32.dll")]
            public static extern bool ReleaseCapture();
            /// <summary>
            /// Comprueba si una ventana es una ventana secundaria de la ventana principal especificada
            /// </summary>
            /// <param name="hWndParent">Identificador de la ventana principal</param>
            /// <param name="hWnd">Identificador de la ventana</param>
            /// <returns>Si la ventana es secundaria de la ventana principal, el valor devuelto es distinto de cero. Si la ventana no es secundaria de la ventana principal, el valor devuelto es cero.</returns>
            [DllImport("User32.dll")]
            public static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);
            /// <summary>
            /// Envía el mensaje especificado a una ventana o ventanas
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana o ventanas que recibirán el mensaje</param>
            /// <param name="Msg">Código de identificación del mensaje</param>
            /// <param name="wParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
            /// <param name="lParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
            /// <returns>El valor devuelto especifica los resultados de la operación y depende del mensaje enviado</returns>
            [DllImport("User32.dll")]
            public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
            /// <summary>
            /// Envía el mensaje especificado a una ventana o ventanas
            /// </summary>
            /// <param name="hWnd">Identificador de la ventana o ventanas que recibirán el mensaje</param>
            /// <param name="Msg">Código de identificación del mensaje</param>
            /// <param name="wParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
            /// <param name="lParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
            /// <returns>Si la función se ejecuta correctamente, el valor devuelto es distinto de cero. Si la función no se ejecuta correctamente su valor será cero</returns>
            [DllImport("User32.dll")]
            public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
            /// <summary>
            /// Recupera un mensaje de la cola de mensajes del subproceso que llama. 
            /// La función se espera hasta que esté disponible un mensaje
            /// </summary>
            /// <param name="lpMsg">Referencia a la estructura WinMSG con información del mensaje</param>
            /// <param name="hWnd">Identificador de la ventana cuyos mensajes se recuperan</param>
            /// <param name="wMsgFilterMin">Valor de mensaje mínimo</param>
            /// <param name="wMsgFilterMax">Valor de mensaje máximo</param>
            /// <returns>Si la función recupera un mensaje distinto de WM_QUIT, el valor devuelto es distinto de cero. Si la función recupera el mensaje WM_QUIT, el valor devuelto es cero. Si hay un error, el valor devuelto es -1</returns>
            [DllImport("User32.dll")]
            public static extern int GetMessage(ref MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax);
            /// <summary>
            /// Comprueba "en busca de" mensajes en la cola de mensajes del subproceso que llama y devuelve inmediatamente el control al subproceso que llama. 
            /// La función no espera a que esté disponible un mensaje
            /// </summary>
            /// <param name="lpMsg">Referencia a la estructura WinMSG con información del mensaje</param>
            /// <param name="hWnd">Identificador de la ventana cuyos mensajes se comprueban</param>
            /// <param name="wMsgFilterMin">Valor de mensaje mínimo</param>
            /// <param name="wMsgFilterMax">Valor de mensaje máximo</param>
            /// <param name="wRemoveMsg">Opciones de eliminación de mensaje</param>
            /// <returns>Si hay un mensaje disponible, el valor devuelto es distinto de cero. Si no hay mensajes disponibles, el valor devuelto es 0</returns>
            [DllImport("User32.dll")]
            public static extern bool PeekMessage(ref MSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax, int wRemoveMsg);
            /// <summary>
            /// Determina si un mensaje está destinado a un cuadro de diálogo no modo especificado y, de ser así, lo procesa
            /// </summary>
            /// <param name="hDlg">Identificador de un cuadro de diálogo no modo</param>
            /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
            /// <returns>Si el mensaje se ha atendido, el valor devuelto es distinto de cero. Si el mensaje no se ha atendido, el valor devuelto es cero</returns>
            [DllImport("User32.dll")]
            public static extern bool IsDialogMessage(IntPtr hDlg, ref MSG lpMsg);
            /// <summary>
            /// Produce mensajes WM_CHAR cuando una procesa event key-down event
            /// </summary>
            /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
            /// <returns>Si se ejecuta correctamente, el valor devuelto es distinto de cero</returns>
            [DllImport("User32.dll")]
            public static extern bool TranslateMessage(ref MSG lpMsg);
            /// <summary>
            /// Envía un mensaje a un procedimiento de ventana
            /// </summary>
            /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
            /// <returns>El valor devuelto especifica el resultado del procesamiento del mensaje y depende del mensaje enviado</returns>
            [DllImport("User32.dll")]
            public static extern int DispatchMessage(ref MSG lpMsg);
        }

        /// <summary>
        /// Representa a Gdi32.dll
        /// </summary>
        private class Gdi32
        {
            /// <summary>
            /// Crea una fuente lógica con las características especificadas
            /// </summary>
            /// <param name="nHeight">Alto en unidades lógicas</param>
            /// <param name="nWidth">Ancho medio de caracteres en unidades lógicas</param>
            /// <param name="nEscapement">Ángulo de escape</param>
            /// <param name="nOrientation">Ángulo de orientación</param>
            /// <param name="fnWeight">Grosor</param>
            /// <param name="fdwItalic">Tipografía Itálica</param>
            /// <param name="fdwUnderline">Subrayado</param>
            /// <param name="fdwStrikeOut">Tachado</param>
            /// <param name="fdwCharSet">Conjunto de caracteres</param>
            /// <param name="fdwOutputPrecision">Precisión de salida</param>
            /// <param name="fdwClipPrecision">Precisión de recorte</param>
            /// <param name="fdwQuality">Precisión</param>
            /// <param name="fdwPitchAndFamily">Un campo contiene información de tono</param>
            /// <param name="lpszFace">Un puntero a una cadena nombre terminada por NULL</param>
            /// <returns>Si la función tiene éxito, el valor devuelto es un identificador de la fuente lógica</returns>
            [DllImport("Gdi32.dll")]
            public static extern IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight,
                bool fdwItalic, bool fdwUnderline, bool fdwStrikeOut, int fdwCharSet, int fdwOutputPrecision,
                int fdwClipPrecision, int fdwQuality, int fdwPitchAndFamily, string lpszFace);
            /// <summary>
            /// Realiza una transferencia de bloques de bits de los datos de color correspondiente a un rectángulo de píxeles de un dispositivo a otro HDC (HandleDeviceContextual)
            /// </summary>
            /// <param name="hdcDest">Identificador al contexto de dispositivo (HDC) para el destino</param>
            /// <param name="nXDest">Coordenada "X" de la esquina superior izquierda del rectángulo situado en el destino</param>
            /// <param name="nYDest">Coordenada "Y" de la esquina superior izquierda del rectángulo situado en el destino</param>
            /// <param name="nWidth">Ancho del rectángulo situado en el origen y el destino</param>
            /// <param name="nHeight">Alto del rectángulo situado en el origen y el destino</param>
            /// <param name="hdcSrc">Identificador al contexto de dispositivo (HDC) para el origen</param>
            /// <param name="nXSrc">Coordenada "X" de la esquina superior izquierda del rectángulo situado en el origen</param>
            /// <param name="nYSrc">Coordenada "Y" de la esquina superior izquierda del rectángulo situado en el origen</param>
            /// <param name="dwRop">Código de orden de rasterización. Código de la usada durante la operación para combinar los colores de origen, especificar el color o la brocha de destino y el destino final</param>
            /// <returns>Si la función se ejecuta correctamente, el valor devuelto es distinto de cero. Si la función no se ejecuta correctamente su valor será cero</returns>
            [DllImport("Gdi32.dll")]
            public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
        }

        /// <summary>
        /// Recupera el identificador de la ventana superior (de nivel superior) cuyo nombre de clase y nombre de ventana coinciden con las cadenas especificadas
        /// </summary>
        /// <param name="lpClassName">Nombre de la clase o un átomo de clase</param>
        /// <param name="lpWindowName">Nombre de la ventana</param>
        /// <returns>Si la función tiene éxito, el valor devuelto es un identificador para la ventana que tiene el nombre de clase y el nombre de ventana especificados. Si la función falla, el valor devuelto es NULL.</returns>
        private static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            // FindWindow is private and is only reachable through other members of this class.
            return WinAPI.User32.FindWindow(lpClassName, lpWindowName);
        }
        /// <summary>
        /// Establece el estado de visibilidad de la ventana especificada
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana</param>
        /// <param name="nCmdShow">Controla cómo se muestra la ventana</param>
        /// <returns>Si la ventana estaba visible antes de llamar a la función, el valor devuelto es distinto de cero. Si la ventana estaba oculta antes de llamar a la función, el valor devuelto es cero.</returns>
        public static bool ShowWindow(IntPtr hWnd, int nCmdShow)
        {
            return WinAPI.User32.ShowWindow(hWnd, nCmdShow);
        }
        /// <summary>
        /// Cambia la posición y las dimensiones de una ventana
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana</param>
        /// <param name="X">Posición de eje X</param>
        /// <param name="Y">Posición de eje Y</param>
        /// <param name="nWidth">Ancho</param>
        /// <param name="nHeight">Alto</param>
        /// <param name="bRepaint">Indica si la ventana se va a repintar</param>
        /// <returns>Si la función se realiza correctamente, el valor devuelto es distinto de cero, si la función no se realiza correctamente su valor será cero</returns>
        public static bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, bool bRepaint)
        {
            return WinAPI.User32.MoveWindow(hWnd, X, Y, nWidth, nHeight, bRepaint);
        }
        /// <summary>
        /// Devuelve la ventana puesta en primer plano
        /// </summary>
        /// <returns>Si la función se ejecuta correctamente, el valor devuelto es el identificador de la ventana en primer plano, si se produce algún error su valor será NULL</returns>
        public static IntPtr GetForegroundWindow()
        {
            return WinAPI.User32.GetForegroundWindow();
        }
        /// <summary>
        /// Recupera el identificador de la ventana activa asociada a la cola de mensajes del subproceso que llama
        /// </summary>
        /// <returns>Si la cola de mensajes de la ventana de llamada tiene una ventana activa asociada, el valor devuelto es un identificador de esa ventana, de lo contrario el valor será NULL</returns>
        public static IntPtr GetActiveWindow()
        {
            return WinAPI.User32.GetActiveWindow();
        }
        /// <summary>
        /// Activa una ventana. La ventana debe estar conectada a la cola de mensajes del subproceso que llama
        /// </summary>
        /// <param name="hWnd">Puntero a la ventana que se va a activar</param>
        /// <returns>Si la función tiene éxito, el valor devuelto es el identificador de la ventana que anteriormente estaba activada, si se produce algún error su valor será NULL</returns>
        public static IntPtr SetActiveWindow(IntPtr hWnd)
        {
            return WinAPI.User32.SetActiveWindow(hWnd);
        }
        /// <summary>
        /// Recupera el identificador de una ventana que tiene la relación especificada con la ventana indicada
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana</param>
        /// <param name="uCmd">Relación con la ventana especificada</param>
        /// <returns>Si la función tiene éxito, el valor devuelto es un identificador a una ventana; de lo contrario, es NULL</returns>
        public static IntPtr GetWindow(IntPtr hWnd, int uCmd)
        {
            return WinAPI.User32.GetWindow(hWnd, uCmd);
        }
        /// <summary>
        /// Recupera el estado de visualización y las posiciones restaurada, minimizada y maximizada de la ventana especificada
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana</param>
        /// <param name="lpwndpl">Objeto WinWINDOWPLACEMENT que recibe la información sobre la posición de la ventana</param>
        /// <returns>Si se produce un error, el valor devuelto es cero</returns>
        public static bool GetWindowPlacement(IntPtr hWnd, WinWINDOWPLACEMENT lpwndpl)
        {
            bool ok = false;
            WinAPI.WINDOWPLACEMENT wp;
            wp = new WinAPI.WINDOWPLACEMENT();
            // GetWindowPlacement reads the length field to know the struct size, so it must be set
            // before the call. If it is left at zero the call fails and nothing is copied.
            wp.length = Marshal.SizeOf(wp);
            // The caller's object is a class, so the copies below are visible to the caller. On
            // failure it is left untouched and false is returned.
            if (WinAPI.User32.GetWindowPlacement(hWnd, ref wp))
            {
                lpwndpl.flags = wp.flags;
                lpwndpl.showCmd = wp.showCmd;
                lpwndpl.ptMinPosition.x = wp.ptMinPosition.x;
                lpwndpl.ptMinPosition.y = wp.ptMinPosition.y;
                lpwndpl.ptMaxPosition.x = wp.ptMaxPosition.x;
                lpwndpl.ptMaxPosition.y = wp.ptMaxPosition.y;
                lpwndpl.rcNormalPosition.left = wp.rcNormalPosition.left;
                lpwndpl.rcNormalPosition.top = wp.rcNormalPosition.top;
                lpwndpl.rcNormalPosition.right = wp.rcNormalPosition.right;
                lpwndpl.rcNormalPosition.bottom = wp.rcNormalPosition.bottom;
                ok = true;
            }
            return ok;
        }
        /// <summary>
        /// Recupera el identificador de la ventana que tiene el foco de teclado. 
        /// La ventana debe estar conectada a la cola de mensajes del subproceso que llama
        /// </summary>
        /// <returns>Si la cola de mensajes del subproceso que llama tiene un foco de teclado asociado a la ventana, el valor devuelto es el identificador de la ventana, de lo contrario el valor será NULL</returns>
        public static IntPtr GetFocus()
        {
            return WinAPI.User32.GetFocus();
        }
        /// <summary>
        /// Establece el foco del teclado en la ventana especificada
        /// </summary>
        /// <param name="hWnd">Ventana a la que asigna el foco de teclado</param>
        /// <returns>Si la función tiene éxito, el valor devuelto es el identificador de la ventana que tenía previamente el foco de teclado. Si el parámetro hWnd no identifica una ventana o si la ventana identificada no está conectada a la cola de mensajes del subproceso que llama, el valor devuelto es NULL</returns>
        public static IntPtr SetFocus(IntPtr hWnd)
        {
            return WinAPI.User32.SetFocus(hWnd);
        }
        /// <summary>
        /// Recupera un identificador a la ventana (si existe) que tiene una posición de captura permanente en el subproceso que llama
        /// </summary>
        /// <returns>Si hay una ventana en el thread que llama que tiene una posición de captura permanente, el valor devuelto es el identificador de la ventana de captura, de lo contrario, el valor será NULL</returns>
        public static IntPtr GetCapture()
        {
            return WinAPI.User32.GetCapture();
        }
        /// <summary>
        /// Establece la captura del mouse en la ventana especificada que pertenece al subproceso actual
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana que capturará el mouse</param>
        /// <returns>El valor devuelto es una identificación de la ventana que anteriormente tenía el mouse capturado. Si no hay ningún identificador de ventana que tenga la captura del ratón, el valor devuelto es NULL.</returns>
        public static IntPtr SetCapture(IntPtr hWnd)
        {
            return WinAPI.User32.SetCapture(hWnd);
        }
        /// <summary>
        /// Libera la captura del mouse de una ventana en el subproceso actual y restaura el procesamiento normal del mouse. Una ventana que tiene la captura del mouse recibe todos los mensajes del mouse, independientemente de dónde estaba el mouse. 
        /// Solo una ventana a la vez puede capturar el mouse.
        /// </summary>
        /// <returns>Si la función se realiza correctamente, el valor devuelto es distinto de cero, si la función no se realiza correctamente su valor será cero</returns>
        public static bool ReleaseCapture()
        {
            return WinAPI.User32.ReleaseCapture();
        }
        /// <summary>
        /// Comprueba si una ventana es una ventana secundaria de la ventana principal especificada
        /// </summary>
        /// <param name="hWndParent">Identificador de la ventana principal</param>
        /// <param name="hWnd">Identificador de la ventana</param>
        /// <returns>Si la ventana es secundaria de la ventana principal, el valor devuelto es distinto de cero. Si la ventana no es secundaria de la ventana principal, el valor devuelto es cero.</returns>
        public static bool IsChild(IntPtr hWndParent, IntPtr hWnd)
        {
            return WinAPI.User32.IsChild(hWndParent, hWnd);
        }
        /// <summary>
        /// Envía el mensaje especificado a una ventana o ventanas
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana o ventanas que recibirán el mensaje</param>
        /// <param name="Msg">Código de identificación del mensaje</param>
        /// <param name="wParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <param name="lParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <returns>El valor devuelto especifica los resultados de la operación y depende del mensaje enviado</returns>
        public static int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam)
        {
            return WinAPI.User32.SendMessage(hWnd, Msg, wParam, lParam);
        }
        /// <summary>
        /// Envía el mensaje especificado a una ventana o ventanas
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana o ventanas que recibirán el mensaje</param>
        /// <param name="Msg">Código de identificación del mensaje</param>
        /// <param name="wParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <param name="lParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <returns>Si la función se ejecuta correctamente, el valor devuelto es distinto de cero. Si la función no se ejecuta correctamente su valor será cero</returns>
        public static int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam)
        {
            return WinAPI.User32.PostMessage(hWnd, Msg, wParam, lParam);
        }
        /// <summary>
        /// Envía el mensaje especificado a una ventana o ventanas
        /// </summary>
        /// <param name="hWnd">Identificador de la ventana o ventanas que recibirán el mensaje</param>
        /// <param name="Msg">Código de identificación del mensaje</param>
        /// <param name="wParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <param name="lParam">Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido</param>
        /// <returns>Si la función se ejecuta correctamente, el valor devuelto es distinto de cero. Si la función no se ejecuta correctamente su valor será cero</returns>
        public static int PostMessageW(IntPtr hWnd, int Msg, int wParam, int lParam)
        {
            // PostMessageW has no separate import. It calls the PostMessage wrapper, so both names
            // behave identically.
            return WinAPI.PostMessage(hWnd, Msg, wParam, lParam);
        }
        /// <summary>
        /// Recupera un mensaje de la cola de mensajes del subproceso que llama. 
        /// La función se espera hasta que esté disponible un mensaje
        /// </summary>
        /// <param name="lpMsg">Referencia a la estructura WinMSG con información del mensaje</param>
        /// <param name="hWnd">Identificador de la ventana cuyos mensajes se recuperan</param>
        /// <param name="wMsgFilterMin">Valor de mensaje mínimo</param>
        /// <param name="wMsgFilterMax">Valor de mensaje máximo</param>
        /// <returns>Si la función recupera un mensaje distinto de WM_QUIT, el valor devuelto es true. Si la función recupera el mensaje WM_QUIT o hay un error, el valor devuelto es false</returns>
        public static bool GetMessage(WinMSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax)
        {
            // A fresh native MSG is filled by the call. The caller's WinMSG is then overwritten
            // even when the call returns false, for example on WM_QUIT.
            WinAPI.MSG msg;
            msg = new WinAPI.MSG();
            bool ok = WinAPI.User32.GetMessage(ref msg, hWnd, wMsgFilterMin, wMsgFilterMax) > 0;
            lpMsg.hwnd = msg.hwnd;
            lpMsg.message = msg.message;
            lpMsg.wParam = msg.wParam;
            lpMsg.lParam = msg.lParam;
            lpMsg.time = msg.time;
            lpMsg.pt.x = msg.pt.x;
            lpMsg.pt.y = msg.pt.y;
            return ok;
        }
        /// <summary>
        /// Comprueba "en busca de" mensajes en la cola de mensajes del subproceso que llama y devuelve inmediatamente el control al subproceso que llama. 
        /// La función no espera a que esté disponible un mensaje
        /// </summary>
        /// <param name="lpMsg">Referencia a la estructura WinMSG con información del mensaje</param>
        /// <param name="hWnd">Identificador de la ventana cuyos mensajes se comprueban</param>
        /// <param name="wMsgFilterMin">Valor de mensaje mínimo</param>
        /// <param name="wMsgFilterMax">Valor de mensaje máximo</param>
        /// <param name="wRemoveMsg">Opciones de eliminación de mensaje</param>
        /// <returns>Si hay un mensaje disponible, el valor devuelto es distinto de cero. Si no hay mensajes disponibles, el valor devuelto es 0</returns>
        public static bool PeekMessage(WinMSG lpMsg, IntPtr hWnd, int wMsgFilterMin, int wMsgFilterMax, int wRemoveMsg)
        {
            // All fields are copied back whether or not a message was found. When none was found,
            // the caller sees the zeroed values of the fresh struct.
            WinAPI.MSG msg;
            msg = new WinAPI.MSG();
            bool ok = WinAPI.User32.PeekMessage(ref msg, hWnd, wMsgFilterMin, wMsgFilterMax, wRemoveMsg);
            lpMsg.hwnd = msg.hwnd;
            lpMsg.message = msg.message;
            lpMsg.wParam = msg.wParam;
            lpMsg.lParam = msg.lParam;
            lpMsg.time = msg.time;
            lpMsg.pt.x = msg.pt.x;
            lpMsg.pt.y = msg.pt.y;
            return ok;
        }
        /// <summary>
        /// Determina si un mensaje está destinado a un cuadro de diálogo no modo especificado y, de ser así, lo procesa
        /// </summary>
        /// <param name="hDlg">Identificador de un cuadro de diálogo no modo</param>
        /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
        /// <returns>Si el mensaje se ha atendido, el valor devuelto es distinto de cero. Si el mensaje no se ha atendido, el valor devuelto es cero</returns>
        public static bool IsDialogMessage(IntPtr hDlg, WinMSG lpMsg)
        {
            // The message is copied into the native struct only. Any change the call makes to it
            // is not written back to lpMsg.
            WinAPI.MSG msg;
            msg = new WinAPI.MSG();
            msg.hwnd = lpMsg.hwnd;
            msg.message = lpMsg.message;
            msg.wParam = lpMsg.wParam;
            msg.lParam = lpMsg.lParam;
            msg.time = lpMsg.time;
            msg.pt.x = lpMsg.pt.x;
            msg.pt.y = lpMsg.pt.y;
            return WinAPI.User32.IsDialogMessage(hDlg, ref msg);
        }
        /// <summary>
        /// Produce mensajes WM_CHAR cuando una procesa event key-down event
        /// </summary>
        /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
        /// <returns>Si se ejecuta correctamente, el valor devuelto es distinto de cero</returns>
        public static bool TranslateMessage(WinMSG lpMsg)
        {
            // The message is copied in and then copied back, so the caller's object reflects the
            // native struct after the call.
            WinAPI.MSG msg;
            msg = new WinAPI.MSG();
            msg.hwnd = lpMsg.hwnd;
            msg.message = lpMsg.message;
            msg.wParam = lpMsg.wParam;
            msg.lParam = lpMsg.lParam;
            msg.time = lpMsg.time;
            msg.pt.x = lpMsg.pt.x;
            msg.pt.y = lpMsg.pt.y;
            bool ok = WinAPI.User32.TranslateMessage(ref msg);
            lpMsg.hwnd = msg.hwnd;
            lpMsg.message = msg.message;
            lpMsg.wParam = msg.wParam;
            lpMsg.lParam = msg.lParam;
            lpMsg.time = msg.time;
            lpMsg.pt.x = msg.pt.x;
            lpMsg.pt.y = msg.pt.y;
            return ok;
        }
        /// <summary>
        /// Envía un mensaje a un procedimiento de ventana
        /// </summary>
        /// <param name="lpMsg">Referencia a un mensaje WinMSG recuperado de la cola de mensajes mediante la función GetMessage o PeekMessage</param>
        /// <returns>El valor devuelto especifica el resultado del procesamiento del mensaje y depende del mensaje enviado</returns>
        public static int DispatchMessage(WinMSG lpMsg)
        {
            // This copy is one-way, like IsDialogMessage. The int return is the window procedure's
            // result for that message.
            WinAPI.MSG msg;
            msg = new WinAPI.MSG();
            msg.hwnd = lpMsg.hwnd;
            msg.message = lpMsg.message;
            msg.wParam = lpMsg.wParam;
            msg.lParam = lpMsg.lParam;
            msg.time = lpMsg.time;
            msg.pt.x = lpMsg.pt.x;
            msg.pt.y = lpMsg.pt.y;
            return WinAPI.User32.DispatchMessage(ref msg);
        }
        /// <summary>
        /// Crea una fuente lógica con las características especificadas
        /// </summary>
        /// <param name="nHeight">Alto en unidades lógicas</param>
        /// <param name="nWidth">Ancho medio de caracteres en unidades lógicas</param>
        /// <param name="nEscapement">Ángulo de escape</param>
        /// <param name="nOrientation">Ángulo de orientación</param>
        /// <param name="fnWeight">Grosor</param>
        /// <param name="fdwItalic">Tipografía Itálica</param>
        /// <param name="fdwUnderline">Subrayado</param>
        /// <param name="fdwStrikeOut">Tachado</param>
        /// <param name="fdwCharSet">Conjunto de caracteres</param>
        /// <param name="fdwOutputPrecision">Precisión de salida</param>
        /// <param name="fdwClipPrecision">Precisión de recorte</param>
        /// <param name="fdwQuality">Precisión</param>
        /// <param name="fdwPitchAndFamily">Un campo contiene información de tono</param>
        /// <param name="lpszFace">Un puntero a una cadena nombre terminada por NULL</param>
        /// <returns>Si la función tiene éxito, el valor devuelto es un identificador de la fuente lógica</returns>
        public static IntPtr CreateFont(int nHeight, int nWidth, int nEscapement, int nOrientation, int fnWeight,
            bool fdwItalic, bool fdwUnderline, bool fdwStrikeOut, int fdwCharSet, int fdwOutputPrecision,
            int fdwClipPrecision, int fdwQuality, int fdwPitchAndFamily, string lpszFace)
        {
            // The returned font handle belongs to the caller. This wrapper keeps no reference to
            // it.
            return WinAPI.Gdi32.CreateFont(nHeight, nWidth, nEscapement, nOrientation, fnWeight, fdwItalic,
                fdwUnderline, fdwStrikeOut, fdwCharSet, fdwOutputPrecision, fdwClipPrecision, fdwQuality,
                fdwPitchAndFamily, lpszFace);
        }
        /// <summary>
        /// Realiza una transferencia de bloques de bits de los datos de color correspondiente a un rectángulo de píxeles de un dispositivo a otro HDC (HandleDeviceContextual)
        /// </summary>
        /// <param name="hdcDest">Identificador al contexto de dispositivo (HDC) para el destino</param>
        /// <param name="nXDest">Coordenada "X" de la esquina superior izquierda del rectángulo situado en el destino</param>
        /// <param name="nYDest">Coordenada "Y" de la esquina superior izquierda del rectángulo situado en el destino</param>
        /// <param name="nWidth">Ancho del rectángulo situado en el origen y el destino</param>
        /// <param name="nHeight">Alto del rectángulo situado en el origen y el destino</param>
        /// <param name="hdcSrc">Identificador al contexto de dispositivo (HDC) para el origen</param>
        /// <param name="nXSrc">Coordenada "X" de la esquina superior izquierda del rectángulo situado en el origen</param>
        /// <param name="nYSrc">Coordenada "Y" de la esquina superior izquierda del rectángulo situado en el origen</param>
        /// <param name="dwRop">Código de orden de rasterización. Código de la usada durante la operación para combinar los colores de origen, especificar el color o la brocha de destino y el destino final</param>
        /// <returns>Si la función se ejecuta correctamente, el valor devuelto es distinto de cero. Si la función no se ejecuta correctamente su valor será cero</returns>
        public static bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop)
        {
            // The raster operation code is passed through unchanged. Its meaning comes entirely
            // from the caller.
            return WinAPI.Gdi32.BitBlt(hdcDest, nXDest, nYDest, nWidth, nHeight, hdcSrc, nXSrc, nYSrc, dwRop);
        }
    }
}
