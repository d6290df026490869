/*
 * Maintains third parties flagged as client, provider, carrier, manufacturer, own company or
 * prospect. Records are built either from individual fields or from a JObject, and the JObject
 * methods hand back the ter_tercero through out.
 */
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Interfaz Iclientes
    /// </summary>
    public interface Iclientes
    {
        /// <summary>
        /// Related records such as classification, zone, status, price list and nature are passed
        /// as text; only creation takes the b_crearsucursal flag.
        /// </summary>
        string f_str_CrearCliente(string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion, string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante, string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante, bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio, string p_str_naturalezaTercero, bool p_bol_esProspecto, int p_int_subtipoCotizacion, int usuarioactual, string codigoempresa, bool b_crearsucursal);
        /// <summary>
        /// Editing takes the same fields with the record id first, but without b_crearsucursal.
        /// </summary>
        string f_str_editarCliente(int id, string p_str_tercero, string p_str_tercero_codigo, string p_str_tercero_nit, string p_str_direccion, string p_str_contacto, string p_str_telefono, string p_str_fax, string p_str_email, string p_str_website, string p_str_representante, string p_str_notas, string p_str_tercero_nombreCorto, bool p_bol_esCliente, bool p_bol_esProveedor, bool p_bol_esTransportador, bool p_bol_esFabricante, bool p_bol_esEmpresaPropia, string p_str_clasificacion, string p_str_zona, string p_str_estadoTercero, string p_str_listaPrecio, string p_str_naturalezaTercero, bool p_bol_esProspecto, int p_int_subtipoCotizacion, int usuarioactual, string codigoempresa);

        /// <summary>
        /// The query takes filter, field-list and order strings.
        /// </summary>
        DataTable f_dtt_ConsultarCliente(string filtro, string campos, string orden);

        string f_str_agregarTerceros(JObject p_job_tercero, out ter_tercero p_obj_tercero);
        string f_str_actualizarTerceros(JObject p_job_tercero, out ter_tercero p_obj_tercero);
    }
}
