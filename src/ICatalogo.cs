/*
 * Declares catalogue queries that return DataTables, and paired add and update calls for six
 * catalogue kinds: repuesto, equipo, actividad, tempario, producto and otro. Each add or update
 * takes a JObject and returns a string together with the typed entity through an out parameter,
 * which C# requires the implementation to assign on every normal return.
 */
using System.Data;
using Newtonsoft.Json.Linq;
using capadatos;
using capadatos.samm_datos;

namespace renrevan
{
	public interface ICatalogo
	{
        /// <summary>
        /// Takes filter, fields and order strings in that order, whereas the IContacto lookups take
        /// filter, order, fields.
        /// </summary>
        System.Data.DataTable f_dtt_ConsultarCatalogo(string filtro, string campos, string orden);

        System.Data.DataTable f_dtt_obtenerCatalogosGasto();
	
        string f_str_agregarRepuesto(JObject p_job_catalogo, out cat_catalogo_repuesto p_obj_repuesto);
        string f_str_actualizarRepuesto(JObject p_job_catalogo, out cat_catalogo_repuesto p_obj_repuesto);

        string f_str_agregarEquipo(JObject p_job_catalogo, out cat_catalogo_equipo p_obj_equipo);
        string f_str_actualizarEquipo(JObject p_job_catalogo, out cat_catalogo_equipo p_obj_equipo);

        string f_str_agregarActividad(JObject p_job_catalogo, out cat_catalogo_actividad p_obj_actividad);
        string f_str_actualizarActividad(JObject p_job_catalogo, out cat_catalogo_actividad p_obj_actividad);

        string f_str_agregarTempario(JObject p_job_catalogo, out cat_catalogo_tempario p_obj_tempario);
        string f_str_actualizarTempario(JObject p_job_catalogo, out cat_catalogo_tempario p_obj_tempario);

        string f_str_agregarProducto(JObject p_job_catalogo, out cat_catalogo_producto p_obj_producto);
        string f_str_actualizarProducto(JObject p_job_catalogo, out cat_catalogo_producto p_obj_producto);

        string f_str_agregarOtro(JObject p_job_catalogo, out cat_catalogo_otro p_obj_otro);
        string f_str_actualizarOtro(JObject p_job_catalogo, out cat_catalogo_otro p_obj_otro);

        /// <summary>
        /// Overloaded: this form selects by an int service-type id and an int third-party id, the
        /// next by a single code string.
        /// </summary>
        DataTable f_dtt_consultarCatalogoXTipoServicio(int p_int_idTipoServicio, int p_int_idTercero);
        DataTable f_dtt_consultarCatalogoXTipoServicio(string codTipoServicio);
    }
}
