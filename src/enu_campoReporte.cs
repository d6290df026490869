namespace renrevan
{
    /// <summary>
    /// Enumerador usado para controlar el tipo de campo en el que se hace su creación dinámica en los reportes
    /// </summary>
    public enum enu_campoReporte
    {
        /// <summary>
        /// The numbering is explicit, so keep these values stable.
        /// </summary>
        texto = 1,
        numero = 2,
        fecha = 3,
        lista = 4,
        bit = 5,
        lista_mul = 6,
        //se controla la fecha con hora para ser diferente de fecha en la resolución de la relación dinámoca de la consulta del informe
        fecha_fh = 7,
    }
}
