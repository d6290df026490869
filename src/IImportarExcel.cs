namespace renrevan
{ 
    /// <summary>
    /// Interfaz IImportarExcel
    /// </summary>
    public interface IImportarExcel
    {
        /// <summary>
        /// Método para obtener la información de un excel exportado y cargarlo en un datatable.
        /// </summary>
        /// <param name="p_str_tabla">Tabla a insertar seguida por los campos relacionados a la importación</param>
        /// <param name="rutaarchivo">Ruta del archivo a cargar</param>
        string p_dtt_ImportarExcel(string p_str_tabla, string rutaarchivo);
    }
}
