namespace renrevan
{
    /// <summary>
    /// Enumerador con los tipos de catálogos de bienes o servicios vendidos por has el sistema ERP
    /// </summary>
    public enum enu_tipoCatalogo
    {
        /// <summary>
        /// Catalog types. Equipment is 1 and spare parts are 2.
        /// </summary>
        Equipos = 1,
        Repuestos = 2,
        Actividades = 3,
        Temparios = 4,
        Productos = 5,
        Otros = 6
    }
}
