namespace renrevan
{
    /// <summary>
    /// Enumerador que contiene los posibles estados de un alquiler
    /// </summary>
    public enum enu_estadosAlquiler
    { 
        /// <summary>
        /// Explicit values that match the states of a rental.
        /// </summary>
        RES = 1,//Reserva
        ALQ = 2,//Alquiler
        DEV = 3,//Devolución
        PER = 4//Perdido
    }
}
