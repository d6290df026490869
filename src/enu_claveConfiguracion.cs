namespace renrevan
{
    /// <summary>
    /// Enumerador que contiene todas las claves de las configuraciones de la aplicación
    /// </summary>
    public enum enu_claveConfiguracion
    {
        /// <summary>
        /// Members have implicit values, and they are used as configuration keys. Reordering them
        /// could change the stored keys.
        /// </summary>
        ip,
        nit,
        nomPc,
        maximoUsuarios,
        maximoEquipos,
        maximoSucursales,
        maximoDocumentos,
        fechaExpiracion,
        fechaGeneracion,
        copiaValidada,
        modoLicencia,
        maximoMinutos,
        minutosConsumidos,
        consultor,
        modulos,
        licencia,
        superadministradores,
        diasLicencia,
        numInstalaciones
    }
}
