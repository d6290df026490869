using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Check lists of type inicio or salida, for an equipment model ([id_catalogo.equipo]) or the default one (porDefecto),
    /// whose attributes (cat_pruebaCheckList_atributo) are grouped in sections.
    /// </summary>
    public class cat_pruebaCheckList : tablaBase
    {
        public cat_pruebaCheckList(int p_int_idUsuario) : base("cat_pruebaCheckList", p_int_idUsuario) { }
        public cat_pruebaCheckList(int p_int_id, int p_int_idUsuario) : base("cat_pruebaCheckList", p_int_id, p_int_idUsuario) { }

        const string c_str_items = "select l.id as id_lista, l.pruebaCheckList, l.tipo, pa.seccion, a.id, a.atributo, a.id_tipoAtributo, a.esObligatorio"
            + " from cat_pruebaCheckList l inner join cat_pruebaCheckList_atributo pa on pa.id_pruebaCheckList = l.id inner join cat_atributo a on a.id = pa.id_atributo where l.active = 1 and ";

        /// <summary>
        /// The items of the check list that the work order's equipment gets (its model's list, else the default one).
        /// </summary>
        public static DataTable f_dtt_itemsListaALlenar(int idOT)
        {
            object t_obj_equipo = Conexion.f_obj_escalar("select id_equipo from [doc_documento.ot] where id = @p0", null, idOT);
            object t_obj_eid = Conexion.f_obj_escalar("select eid from [doc_documento.ot] where id = @p0", null, idOT);
            return Conexion.f_dtt_consultar(c_str_items + "l.id = @p0 order by l.id, pa.orden, pa.id", null, fp_int_listaXEquipo(System.Convert.ToInt32(t_obj_equipo ?? 0), t_obj_eid?.ToString()));
        }

        /// <summary>The start check lists (tipo inicio) as JSON lists, sections and items; "" when there are none.</summary>
        public static string f_str_itemsListaInicio(int p_int_idTecnico, string p_str_eid)
        {
            return fp_str_json(Conexion.f_dtt_consultar(c_str_items + "l.eid = @p0 and l.tipo = 'inicio' order by l.id, pa.orden, pa.id", null, p_str_eid));
        }

        /// <summary>The check list of the equipment's model, else the default one, as JSON; "" when there is none.</summary>
        public static string f_str_itemsListaChequeoXEquipo(int p_int_idEquipo, int p_int_idTecnico, string p_str_eid)
        {
            return fp_str_json(Conexion.f_dtt_consultar(c_str_items + "l.id = @p0 order by l.id, pa.orden, pa.id", null, fp_int_listaXEquipo(p_int_idEquipo, p_str_eid)));
        }

        /// <summary>All the check lists of type inicio or salida as JSON; "" when there are none.</summary>
        public static string f_str_itemsListasChequeo(int p_int_idTecnico, string p_str_eid)
        {
            return fp_str_json(Conexion.f_dtt_consultar(c_str_items + "l.eid = @p0 and l.tipo in ('inicio', 'salida') order by l.id, pa.orden, pa.id", null, p_str_eid));
        }

        /// <summary>The id of the list of the equipment's model, else of the default list; 0 when none.</summary>
        private static int fp_int_listaXEquipo(int p_int_idEquipo, string p_str_eid)
        {
            object t_obj_lista = Conexion.f_obj_escalar("select l.id from cat_pruebaCheckList l where l.active = 1 and l.eid = @p1 and (l.porDefecto = 1"
                + " or l.[id_catalogo.equipo] = (select e.[id_catalogo.equipo] from equ_equipo e where e.id = @p0)) order by l.porDefecto, l.id", null, p_int_idEquipo, p_str_eid);
            return t_obj_lista == null || t_obj_lista == System.DBNull.Value ? 0 : System.Convert.ToInt32(t_obj_lista);
        }

        /// <summary>Groups item rows into [{id, pruebaCheckList, tipo, secciones: [{seccion, atributos: [...]}]}].</summary>
        private static string fp_str_json(DataTable p_dtt_items)
        {
            if (p_dtt_items.Rows.Count == 0) return "";
            JArray t_jar_listas = new JArray();
            foreach (var l in p_dtt_items.Rows.Cast<DataRow>().GroupBy(r => System.Convert.ToInt32(r["id_lista"])))
            {
                JArray t_jar_secciones = new JArray();
                foreach (var s in l.GroupBy(r => r["seccion"].ToString()))
                {
                    JArray t_jar_atributos = new JArray();
                    foreach (DataRow r in s)
                    {
                        t_jar_atributos.Add(new JObject { ["id"] = System.Convert.ToInt32(r["id"]), ["id_lista"] = l.Key, ["atributo"] = r["atributo"].ToString(),
                            ["id_tipoAtributo"] = r["id_tipoAtributo"] == System.DBNull.Value ? 0 : System.Convert.ToInt32(r["id_tipoAtributo"]),
                            ["esObligatorio"] = r["esObligatorio"] != System.DBNull.Value && System.Convert.ToBoolean(r["esObligatorio"]) });
                    }
                    t_jar_secciones.Add(new JObject { ["seccion"] = s.Key, ["atributos"] = t_jar_atributos });
                }
                t_jar_listas.Add(new JObject { ["id"] = l.Key, ["pruebaCheckList"] = l.First()["pruebaCheckList"].ToString(), ["tipo"] = l.First()["tipo"].ToString(), ["secciones"] = t_jar_secciones });
            }
            return t_jar_listas.ToString();
        }
    }
}
