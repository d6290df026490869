using System.Data;
using Newtonsoft.Json;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Systems of the maintenance catalogue (hydraulic, electrical...); equ_equipo_sistema links
    /// them to each piece of equipment.
    /// </summary>
    public class cat_sistema : tablaBase
    {
        public string a_str_sistema;
        public string a_str_sistema_codigo;

        public cat_sistema(int p_int_idUsuario) : base("cat_sistema", p_int_idUsuario) { }
        public cat_sistema(int p_int_id, int p_int_idUsuario) : base("cat_sistema", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttcat_sistemas(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("cat_sistema", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The active systems linked to an equipment of the company, as a JSON array of
        /// {id (the link), id_sistema, sistema, sistema_codigo} ordered by name; "" when it has none.
        /// </summary>
        public static string f_str_obtenerSistemasXEquipo(int p_int_idEquipo, int p_int_idUsuario, string p_str_eid)
        {
            DataTable t_dtt = Conexion.f_dtt_consultar("select es.id, es.id_sistema, s.sistema, s.sistema_codigo from equ_equipo_sistema es inner join cat_sistema s on s.id = es.id_sistema"
                + " where es.id_equipo = @p0 and es.eid = @p1 and es.active = 1 and s.active = 1 order by s.sistema", null, p_int_idEquipo, p_str_eid);
            return t_dtt.Rows.Count == 0 ? "" : JsonConvert.SerializeObject(t_dtt);
        }
    }
}
