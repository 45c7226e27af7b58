namespace Library
{
    /// <summary>
    /// Estructura para trabajar con Windows RECT
    /// </summary>
    public class WinRECT
    {
        /// <summary>
        /// Especifica la coordenada "x" de la esquina superior izquierda
        /// </summary>
        public int left;
        /// <summary>
        /// Especifica la coordenada "y" de la esquina superior izquierda. 
        /// Si el miembro top es negativo, la esquina superior izquierda del rectángulo se encuentra situada por encima de la esquina superior izquierda de la superficie de presentación
        /// </summary>
        public int top;
        /// <summary>
        /// Especifica la coordenada "x" de la esquina inferior derecha. 
        /// Este miembro debe ser mayor o igual que el miembro top
        /// </summary>
        public int right;
        /// <summary>
        /// Especifica la coordenada "y" de la esquina inferior derecha
        /// </summary>
        public int bottom;
    }
}
