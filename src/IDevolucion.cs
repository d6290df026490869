/*
 * Declares return operations for rentals: returning equipment, parts and additional items from
 * DataTables, creating an OT, reading components, processing component rentals and moving
 * additional items.
 */
using System;
using System.Data;
using Newtonsoft.Json.Linq;
using capadatos;
using capadatos.samm_datos;
using samm_logica;

namespace renrevan
{
    public interface IDevolucion
    {
        /// <summary>
        /// The return kind is an enu_tipodevolucion value, and p_bol_crearOTREP together with
        /// p_int_subtipoOT are the OT inputs.
        /// </summary>
        string f_str_devolverElementos(DataTable p_dtt_equipos, DataTable p_dtt_repuestos, DataTable p_dtt_adicionales, int p_int_alquiler, int p_int_subtipo, int p_int_bodega,
            int p_int_sucursal, int p_int_sucursalCliente, DateTime p_dat_devolucion, string p_str_notas, bool p_bol_crearOTREP, int p_int_subtipoOT, enu_tipodevolucion p_enu_tipodevolucion,
            int p_int_docdespacho, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Returns an int and passes p_str_mensaje by ref, so the implementation can replace the
        /// caller's message string.
        /// </summary>
        int f_int_crearOT(int p_int_alquiler, int p_int_subtipo, int p_int_equipo, int p_int_sucursal, DateTime p_dat_fecha, string p_str_motivoServicio, int p_int_departamento, int p_int_tiposervicio, int p_int_usuario,
            string p_str_notas, string p_str_eid, ref string p_str_mensaje);

        DataTable f_dtt_obtenerComponentes(string p_str_equipos);

        /// <summary>
        /// Returns a DataTable built from the component table, and p_bol_moverComponente is a
        /// separate bool input.
        /// </summary>
        DataTable f_dtt_alquilerComponentes(DataTable p_dtt_componente, int p_int_sucursal, int p_int_tercero, int p_int_alquiler, int p_int_doc, int p_int_usuario, DateTime p_dat_devolucion, bool p_bol_moverComponente, string p_str_eid);

        string f_str_moverAdicionales(DataTable p_dtt_adicionales, int p_int_docMOV, int p_int_alq, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// This overload takes only document ids, a closing date, a user and two identifier
        /// strings, with no DataTables.
        /// </summary>
        string f_str_devolverElementos(int p_int_docDEV, int p_int_docALQ, DateTime p_dat_cierreDEV, int p_int_usuarioActual, string p_str_eid, string p_str_uid);
        
    }
}
