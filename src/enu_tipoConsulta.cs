namespace renrevan
{
    /// <summary>
    /// Enumerador para saber el tipo de transacción a realizar en la base de datos
    /// Esto permite identificar el permiso del usuario que ha consultado/ modificado una tabla
    /// </summary>
    public enum enu_tipoConsulta
    {
        /// <summary>
        /// Kind of database operation, used to check the user's permission.
        /// </summary>
        insert = 1,
        /// <summary>
        /// Reads use selected, not select.
        /// </summary>
        selected = 2,
        update = 3,
        delete = 4
    }
}
