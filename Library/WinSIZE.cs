namespace Library
{
    /// <summary>
    /// Estructura para trabajar con Windows SIZE
    /// </summary>
    public class WinSIZE
    {
        /// <summary>
        /// Anchura 
        /// </summary>
        public int cx;
        /// <summary>
        /// Altura
        /// </summary>
        public int cy;
    }
}
