using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Interface con los métodos que expone la gestión de liquidación de alquiler
    /// </summary>
    public interface ILiquidacionAlquiler
    {

        /// <summary>
        /// Método para cancelar una liquidación que no ha sido facturada
        /// </summary>
        /// <param name="p_int_preliquidacion">Identificador de la liquidación en Pre-liquidaciones</param>
        /// <param name="p_int_usuario">Id del usuario autenticado</param>
        /// <param name="p_str_eid">Identificadorde empresa</param>
        /// <returns>Retorna la cadena ok si finaliza correctamente o la cadena con el error generado durante el proceso</returns>
        string f_str_cancelarLiquidacion(int p_int_preliquidacion, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Método para consultar las pre-liquidaciones para facturar masivamente
        /// </summary>
        /// <param name="p_str_filtro">Filtro de consulta</param>
        /// <param name="p_dat_cortefinal">fecha de corte final para liquidar</param>
        /// <returns>Tabla con las preliquidaciones</returns>
        DataTable f_dtt_obtenerLiquidacionMasiva(string p_str_filtro, DateTime p_dat_cortefinal);

        /// <summary>
        /// Método que retorna el valor del alquiler sin descuentos
        /// </summary>
        /// <param name="p_int_idAlquiler">Identificador del alquiler</param>
        /// <returns>Valor del alquiler</returns>
        double f_dbl_totalAlquiler(int p_int_idAlquiler);

        /// <summary>
        /// Método que retorna el valor del alquiler sin descuentos
        /// </summary>
        /// <param name="p_int_idAlquiler">Identificador del alquiler</param>
        /// <param name="p_dat_cortefin">feha de corte</param>
        /// <returns>Valor del alquiler</returns>
        double f_dbl_totalAlquiler(int p_int_idAlquiler, DateTime p_dat_cortefin);

        /// <summary>
        /// Método para obtener el valor de una tabla de equipos
        /// </summary>
        /// <param name="p_dtt_equipos">Tabla con los equipos del alquiler</param>
        /// <param name="p_dtt_detalleCobroSerializado">Tabla en la que se van a agregar los detalles de cobro del alquiler, saliendo de aquí</param>
        /// <returns></returns>
        double f_dbl_TotalEquipos(DataTable p_dtt_equipos, ref DataTable p_dtt_detalleCobroSerializado, int p_int_alquiler);

        /// <summary>
        /// Método para obtener el valor total de una tabla de repuestos
        /// </summary>
        /// <param name="p_dtt_repuestos">Tabla con los repuestos del alquiler</param>
        /// <param name="p_dtt_detalleCobroNoSerializado">Tabla en la que se van a agregar los detalles de cobro del alquiler, saliendo de aquí</param>
        /// <returns></returns>
        double f_dbl_totalRepuestos(DataTable p_dtt_repuestos, ref DataTable p_dtt_detalleCobroNoSerializado, int p_int_alquiler);

        /// <summary>
        /// Método que obtiene la relación entre un repuesto y su valor de arriendo
        /// </summary>
        /// <returns>Tabla con los valores de arriendo de los repuestos</returns>
        DataTable f_dtt_valorAlquilerRepuestos();

        /// <summary>
        /// Método que obtiene los equipos asociados a un alquiler
        /// </summary>
        /// <param name="p_int_alquiler">Identificador del alquiler</param>
        /// <returns>Tabla con los equipos</returns>
        DataTable f_dtt_obtenerEquipos(int p_int_alquiler);

        /// <summary>
        /// Método que obtiene los repuestos despachados asociados a un alquiler
        /// </summary>
        /// <param name="ip_int_alquiler">Identificador del alquiler</param>
        /// <returns>Tabla con los repuestos</returns>
        DataTable f_dtt_obtenerRepuestos(int ip_int_alquiler);

        /// <summary>
        /// Método para obtener los cobros adicionales de un alquiler
        /// </summary>
        /// <param name="p_int_alquiler">Identificador del alquiler</param>
        /// <param name="p_int_catalogo">Catálogo a obtener. 0 = Todos</param>
        /// <param name="p_dat_inicio">Fecha inicial para filtro</param>
        /// <param name="p_dat_fin">Fecha final para filtro</param>
        DataTable f_dtt_obtenerAdicional(int p_int_alquiler, int p_int_catalogo, DateTime p_dat_inicio, DateTime p_dat_fin);

        /// <summary>
        /// Método para consultar los datos de un alquiler
        /// </summary>
        /// <param name="p_int_alquiler">Id del alquiler</param>
        /// <returns>Conjunto de datos con todos los detalles del alquiler</returns>
        DataSet f_ds_obtenerdatosAlquiler(int p_int_alquiler);

        /// <summary>
        /// Método para consultar los datos de un alquiler
        /// </summary>
        /// <param name="p_int_alquiler">Id del alquiler</param>
        /// <param name="p_dat_cortefin">fecha de corte para enumerar</param>
        /// <returns>Conjunto de datos con todos los detalles del alquiler</returns>
        DataSet f_ds_obtenerdatosAlquiler(int p_int_alquiler, DateTime p_dat_cortefin);

        /// <summary>
        /// Método para registrar una liquidación
        /// </summary>
        /// <param name="p_dst_elementos">Dataset con todos los elementos de la liquidación</param>
        /// <param name="p_int_alquiler">Alquiler</param>
        /// <param name="p_int_subtipo">Subtipo</param>
        /// <param name="p_int_sucursal">Sucursal</param>
        /// <param name="p_str_numfactura">Número de factura</param>
        /// <param name="p_dat_fechaFactura">Fecha de la factura</param>
        /// <param name="p_int_preliquidacion">Identificador de la solicitud de liquidación</param>
        /// <param name="p_int_usuario">Usuario autenticado</param>
        /// <param name="p_str_eid">Identificador de empresa</param>
        string f_str_registrarLiquidacion(DataSet p_dst_elementos, int p_int_alquiler, int p_int_subtipo, string p_str_numfactura, DateTime p_dat_fechaFactura, ref int p_int_preliquidacion, int p_int_usuario, int p_int_sucursal, string p_str_eid);

        /// <summary>
        /// Método para obtener los eventos de un alquiler entre dos fechas
        /// </summary>
        /// <param name="p_int_alquiler">Identificador del alquiler</param>
        /// <param name="p_dtt_equipos">Tabla de equipos del alquiler</param>
        /// <param name="p_dtt_repuestos">Tabla de repuestos del alquiler</param>
        /// <param name="p_dtt_tarifas">Tabla con las tarifas a considerar</param>
        /// <returns>Tabla con todos los eventos entre fecha y fecha fin</returns>
        DataTable f_dtt_obtenerEventosAlquiler(int p_int_alquiler, DataTable p_dtt_equipos, DataTable p_dtt_repuestos, DataTable p_dtt_tarifas);

        /// <summary>
        /// Método para registrar una liquidación masiva
        /// </summary>
        /// <param name="p_dtt_liquidaciones">Tabla con las liquidaciones</param>
        /// <param name="p_int_subtipo">Subtipo de facturación</param>
        /// <param name="p_dat_fecha">Fecha en la que se realiza la liquidación</param>
        /// <param name="p_str_detalle">Detalle de la factura</param>
        /// <param name="p_dat_cortefinal">Fecha de corte para liquidar</param>
        /// <param name="p_int_generacionPRE">Forma en que se desea generar la pre-liquidación</param>
        /// <param name="p_int_usuario">Ide el usuario autenticado</param>
        /// <param name="p_str_eid">Identificador EID</param>
        /// <returns></returns>
        string f_str_registrarLiquidacionMasiva(DataTable p_dtt_liquidaciones, int p_int_subtipo, DateTime p_dat_fecha, string p_str_detalle, DateTime p_dat_cortefinal, int p_int_generacionPRE, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Método para crear una liquidación y factura anticipada
        /// </summary>
        /// <param name="p_int_idAlquiler">Identificador del alquiler</param>
        /// <param name="p_dtt_detalles">Detalles del formulario, información desde el cliente</param>
        /// <param name="a_dts_items">Conjunto de tablas con los items simples y serializados seleccionadas</param>
        /// <param name="p_dat_fech_despacho">Fecha de devolución</param>
        /// <param name="p_int_usuario">Usauario autenticado</param>
        /// <param name="p_str_eid">Identificador de empresa</param>
        /// <returns></returns>
        string f_str_registrarLiquidacionAnticipada(int p_int_idAlquiler, DataTable p_dtt_detalles, DataSet a_dts_items, DateTime p_dat_fech_despacho, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Método que retorna los equipos activos que están asignados a un alquiler o los elementos que están despachados y es repuestos comodatos
        /// </summary>
        /// <param name="p_dtt_equipos">Tabla con los equipos</param>
        /// <returns>Tabla filtrada</returns>
        DataTable f_dtt_asignarEquiposDespachados(DataTable p_dtt_equipos);
    }
}
