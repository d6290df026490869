/*
 * Binds the physical-resource table to tablaBase. Unlike the other list queries of these tables,
 * its static query also passes parameter values to the inherited f_dtt_consultar.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Physical resources: own equipment (id_equipo, its catalog id_catalogo) or external ones, with a cost per time unit.
    /// </summary>
    public class pro_recursoFisico : tablaBase
    {
        public string a_str_recursoFisico;
        public string a_str_recursoFisico_codigo;
        public double a_dbl_costo;
        public string a_str_unidadTiempo;
        public bool a_bol_esPropio;
        public string a_str_codigoInventario;
        public int a_int_id_equipo;
        public int a_int_id_catalogo;
        public bool a_bol_active = true;

        public pro_recursoFisico(int p_int_idUsuario) : base("pro_recursoFisico", p_int_idUsuario) { }
        public pro_recursoFisico(int p_int_id, int p_int_idUsuario) : base("pro_recursoFisico", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_recursoFisicos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid, params object[] p_objV_valores)
        {
            return f_dtt_consultar("pro_recursoFisico", p_str_filtro, p_str_orden, p_str_campos, p_str_eid, p_objV_valores);
        }
    }
}
