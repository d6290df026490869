using System.Collections.Generic;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The files of the records: one row per file, with the table and id of the record it belongs
    /// to (tabla, idObjeto), its name (archivo), code, description, whether it is the record's
    /// principal file, its physical path (ruta) and its size in bytes (tamano).
    /// </summary>
    public class gen_archivo : tablaBase
    {
        public string a_str_tabla;
        public int a_int_idObjeto;
        public string a_str_archivo;
        public string a_str_archivo_codigo;
        public string a_str_descripcion;
        public bool a_bol_esPrincipal;
        public string a_str_ruta;
        public int a_int_tamano;

        public gen_archivo(int p_int_idUsuario) : base("gen_archivo", p_int_idUsuario) { }
        public gen_archivo(int p_int_id, int p_int_idUsuario) : base("gen_archivo", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttgen_archivos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("gen_archivo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }

        /// <summary>
        /// The files of record p_int_idObjeto of table p_str_tabla (of any table when null), only
        /// the principal ones when p_bol_soloPrincipal, by id.
        /// </summary>
        public static DataTable f_dtt_archivosXObjeto(string p_str_tabla, int p_int_idObjeto, bool p_bol_soloPrincipal, string p_str_eid)
        {
            List<object> t_lst_valores = new List<object> { p_int_idObjeto };
            string t_str_filtro = "idObjeto = @p0";
            if (p_str_tabla != null)
            {
                t_str_filtro += " and tabla = @p1";
                t_lst_valores.Add(p_str_tabla);
            }
            if (p_bol_soloPrincipal) t_str_filtro += " and esPrincipal = 1";
            return f_dtt_consultar("gen_archivo", t_str_filtro, "id", "", p_str_eid, t_lst_valores.ToArray());
        }

        /// <summary>
        /// The files whose physical path is p_str_ruta, or, when p_bol_enCarpeta, that lie in
        /// folder p_str_ruta.
        /// </summary>
        public static DataTable f_dtt_archivosXRuta(string p_str_ruta, bool p_bol_enCarpeta, string p_str_eid)
        {
            return p_bol_enCarpeta
                ? f_dtt_consultar("gen_archivo", "ruta like @p0", "id", "", p_str_eid, p_str_ruta.TrimEnd('\\', '/') + "\\%")
                : f_dtt_consultar("gen_archivo", "ruta = @p0", "id", "", p_str_eid, p_str_ruta);
        }

        /// <summary>Deletes row p_int_id. Returns "" or the error text.</summary>
        public static string f_str_eliminar(int p_int_id)
        {
            try
            {
                return Conexion.f_int_ejecutar("delete from gen_archivo where id = @p0", null, p_int_id) == 0 ? "No existe el archivo " + p_int_id : "";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
