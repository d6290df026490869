using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Review and approval of a file (gen_archivo) by an executor (id_ejecutores).
    /// </summary>
    public class pro_ejecutores_archivo : tablaBase
    {
        public int a_int_id_archivo;
        public int a_int_id_ejecutores;
        public bool a_bol_revisado;
        public bool a_bol_aprobado;

        public pro_ejecutores_archivo(int p_int_idUsuario) : base("pro_ejecutores_archivo", p_int_idUsuario) { }
        public pro_ejecutores_archivo(int p_int_id, int p_int_idUsuario) : base("pro_ejecutores_archivo", p_int_id, p_int_idUsuario) { }

        /// <summary>Reads view_pro_ejecutores_archivo: the row's columns plus the file's (gen_archivo_*) and the executor's (pro_ejecutores_*).</summary>
        public static DataTable f_dttpro_ejecutores_archivos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("view_pro_ejecutores_archivo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
