using System;

namespace Library
{
    /// <summary>
    /// Esteructura para trabajar con Windows MSG
    /// </summary>
    public class WinMSG
    {
        /// <summary>
        /// Identificador de la ventana
        /// </summary>
        public IntPtr hwnd;
        /// <summary>
        /// Mensaje
        /// </summary>
        public int message;
        /// <summary>
        /// Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido
        /// </summary>
        public IntPtr wParam;
        /// <summary>
        /// Información adicional usada en el procesamiento de mensajes, dependen del mensaje recibido
        /// </summary>
        public IntPtr lParam;
        /// <summary>
        /// Tiempo en el que se publicó el mensaje. Esto se mide en milisegundos comenzando desde cuando se iniciado el sistema
        /// </summary>
        public int time;
        /// <summary>
        /// Posición del cursor en la pantalla cuando se publicó el mensaje. 
        /// Las coordenadas están en relación con la posición de la esquina superior izquierda de la pantalla
        /// </summary>
        public WinPOINT pt = new WinPOINT();
    }
}
