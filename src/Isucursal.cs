/*
 * Maintains client branches. Create and edit take related records as text: tercero nit, zone,
 * users, price list, status and parent branch. f_str_sucursal takes the same data as numeric ids.
 * The JObject variants hand back the ter_sucursal through out.
 */
using capadatos.samm_datos;
using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Interfaz Isucursal
    /// </summary>
    public interface Isucursal
    {
        /// <summary>
        /// The three para flags are independent booleans, so a branch can have any combination of
        /// them.
        /// </summary>
        string f_str_crearsucursal(bool a_bol_active, string a_str_sucursal, string a_str_sucursal_codigo, string a_str_contacto, string a_str_telefono, string a_str_Fax, string a_str_Email, string a_str_Direccion, bool a_bol_paraVenta, bool a_bol_paraSoporte, bool a_bol_paraAlquiler, string a_str_nit_tercero, string a_str_zona, string a_str_usuario_asesor, string a_str_usuario_tecnico, string a_str_listaPrecio, string a_str_estadoTercero, string a_str_sucursalpadre);
        DataTable f_dtt_consultarsucursal(string filtro, string campos, string orden);
        /// <summary>
        /// Editing mirrors creation, with the branch id first.
        /// </summary>
        string f_str_editar_sucursal(int id_sucursal, bool a_bol_active, string a_str_sucursal, string a_str_sucursal_codigo, string a_str_contacto, string a_str_telefono, string a_str_Fax, string a_str_Email, string a_str_Direccion, bool a_bol_paraVenta, bool a_bol_paraSoporte, bool a_bol_paraAlquiler, string a_str_nit_tercero, string a_str_zona, string a_str_usuario_asesor, string a_str_usuario_tecnico, string a_str_listaPrecio, string a_str_estadoTercero, string a_str_sucursalpadre);
        /// <summary>
        /// Parent, tercero, zone, price list, status, adviser and technician arrive here as ids
        /// rather than as text.
        /// </summary>
        string f_str_sucursal(int p_int_sucursal, int p_int_sucursalPadre, int p_int_tercero, int p_int_zona, int p_int_listaprecio, int p_int_estadotercero, string p_str_sucursal, string p_str_sucursal_codigo, string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_direccion, bool p_bol_paraVenta, bool p_bol_paraSoporte, bool p_bol_paraAlquiler, int p_int_asesor, int p_int_tecnico);
        /// <summary>
        /// Takes a branch id and a tercero id and returns a code as a string.
        /// </summary>
        string f_str_crearCodigo(int p_int_sucursal, int p_int_tercero);
        /// <summary>
        /// Acts on the children of the given parent branch id.
        /// </summary>
        string f_str_actualizarHijos(int p_int_padre);

        string f_str_agregarSucursal(JObject p_job_registro, out ter_sucursal p_obj_registro);
        string f_str_actualizarSucursal(JObject p_job_sucursal, out ter_sucursal p_obj_sucursal);
        /// <summary>
        /// Método que extrae la sucursal primaria del cliente (Si ay varias el primer registro)
        /// </summary>
        /// <param name="p_int_idTercero">Identificador del tercero</param>
        /// <returns>sucursal por defecto de un cliente</returns>
        int f_int_sucursalXDefecto(int p_int_idTercero);
    }
}
