namespace Library
{
    /// <summary>
    /// Estructura para trabajar con Windows POINT
    /// </summary>
    public class WinPOINT
    {
        /// <summary>
        /// Especifica la coordenada "x". 
        /// Este miembro puede ser negativo si está dentro del área de trabajo de un monitor secundario a la izquierda del área de trabajo del monitor primario  
        /// </summary>
        public int x;
        /// <summary>
        /// Especifica la coordenada "y".
        /// Este miembro puede ser negativo si está dentro del área de trabajo de un monitor a la izquierda del área de trabajo del monitor primario. 
        /// </summary>
        public int y;
    }
}
