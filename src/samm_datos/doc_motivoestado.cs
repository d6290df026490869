/*
 * Binds the motives table to tablaBase and forwards queries to f_dtt_consultar. Each motive hangs
 * from one state through a_int_id_estadoTipoDocumento, so a filter on that column lists the
 * motives of one state.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Motives that can be given when a document enters a state.
    /// </summary>
    public class doc_motivoestado : tablaBase
    {
        public string a_str_motivoestado;
        public int a_int_id_estadoTipoDocumento;

        public doc_motivoestado(int p_int_idUsuario) : base("doc_motivoestado", p_int_idUsuario) { }
        public doc_motivoestado(int p_int_id, int p_int_idUsuario) : base("doc_motivoestado", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_motivoestados(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("doc_motivoestado", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
