using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The temparios (maintenance routines) of an equipment model. Its view adds the tempario's
    /// period in days and estimated duration.
    /// </summary>
    public class cat_catalogo_equipo_catalogo_tempario : tablaBase
    {
        public cat_catalogo_equipo_catalogo_tempario(int p_int_idUsuario) : base("cat_catalogo_equipo_catalogo_tempario", p_int_idUsuario) { }

        /// <summary>Reads view_cat_catalogo_equipo_catalogo_tempario: the row's columns plus the denormalised ones.</summary>
        public static DataTable f_dttcat_catalogo_equipo_catalogo_temparios(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_cat_catalogo_equipo_catalogo_tempario", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
