namespace Library
{
    /// <summary>
    /// Estructura para trabajar con Windows WINDOWPLACEMENT
    /// </summary>
    public class WinWINDOWPLACEMENT
    {
        /// <summary>
        /// Identificador de marca
        /// </summary>
        public int flags;
        /// <summary>
        /// Visibilidad de la ventana
        /// </summary>
        public int showCmd;
        /// <summary>
        /// Posición mínima
        /// </summary>
        public WinPOINT ptMinPosition = new WinPOINT();
        /// <summary>
        /// Posición máxima
        /// </summary>
        public WinPOINT ptMaxPosition = new WinPOINT();
        /// <summary>
        /// Posición
        /// </summary>
        public WinRECT rcNormalPosition = new WinRECT();
    }
}
