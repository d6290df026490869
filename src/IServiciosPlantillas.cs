using System.Data;

namespace renrevan
{
    /// <summary>
    /// Contract for checklist templates and their data sources.
    /// </summary>
    public interface IServiciosPlantillas
    {
        /// <summary>
        /// Método que retorna un texto plano con una plantilla moldeada para crear un cheklist
        /// </summary>
        /// <param name="t_idSucursal">Identificador de la sucursal, se usa para crear el listado de equipos asociado</param>
        /// <returns>texto plano para crear el checklist</returns>
        string plantillaLtc(int t_idSucursal);

        /// <summary>
        /// Método que retorna todos los modelos de equipo sin clasificar por tipo de catálogo
        /// </summary>
        /// <returns>Retorna un dataTable con la consulta </returns>
        DataTable modelosEquipo();

        /// <summary>
        /// Método que retorna todos los registros de las sucursales activos y para renta
        /// </summary>
        /// <returns>Retorna un tble con todas las sucursales activas</returns>
        DataTable sucursales();


        /// <summary>
        /// Método que se encarga de buscar las plantillas
        /// </summary>
        /// <param name="t_indicio">
        /// Valor que se utiliza en la busqueda
        /// </param>
        /// <returns>
        /// Retorna un dataTable con todos los registros de las plantillas
        /// </returns>
        DataTable buscarPlantillas(string t_indicio);

        /// <summary>
        /// Método que se encarga de obtener todos los registro de una plantilla 
        /// </summary>
        /// <param name="t_idPlantilla">
        /// identificador de la plantilla que se va a utilizar en el a busqueda
        /// </param>
        /// <returns>
        /// Retorna todos los registros de una plantilla
        /// </returns>
        DataTable obtenerPlantilla(int t_idPlantilla);

        /// <summary>
        /// Método que se encarga de obtener el atributo opcionAtributo 
        /// </summary>
        /// <param name="t_idPlantilla">
        /// identificador de la plantilla que se va a utilizar en el a busqueda
        /// </param>
        /// <returns>
        /// Retorna los registros del obteneidos en la consulta
        /// </returns>
        DataTable obtenerAtributoOpcionAtributo_checked(int t_idPlantilla);

        /// <summary>
        /// Método para ordenar los equipos según llave maestra y su subsección
        /// </summary>
        /// <param name="p_int_idCheckList">Identificador de la lista de chequeo inicial</param>
        /// <param name="p_int_idListaCondicional">Identificador de la lista condicional</param>
        /// <param name="p_int_idSeccion">Sección de condición origen</param>
        /// <returns>Tabla con los equipos a datatable</returns>
        DataTable obtenerAtributosAReplicar(int p_int_idCheckList, int p_int_idListaCondicional, int p_int_idSeccion);
    }
}
