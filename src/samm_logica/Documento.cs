using System;
using System.Collections.Generic;
using System.Data;
using capadatos.samm_datos;

namespace samm_logica
{
    /// <summary>
    /// Rules on documents shared by every kind of document.
    /// </summary>
    public class Documento
    {
        /// <summary>
        /// Keeps in p_dtt_estados (one row per target state, its id in column id) only the states
        /// that the profile may give, as doc_estadoTipoDocumento_perfil sets for the company; a
        /// profile with none set gives none. Returns the same table.
        /// </summary>
        public static DataTable f_dtt_validarEstadosPerfiles(ref DataTable p_dtt_estados, int p_int_perfil, string eid)
        {
            HashSet<int> t_hst_permitidos = new HashSet<int>();
            foreach (DataRow t_drw in tablaBase.f_dtt_consultar("doc_estadoTipoDocumento_perfil", "id_perfil = @p0 and active = 1", "", "id_estadoTipoDocumento", eid, p_int_perfil).Rows)
                t_hst_permitidos.Add(Convert.ToInt32(t_drw["id_estadoTipoDocumento"]));
            foreach (DataRow t_drw in p_dtt_estados.Select())
                if (!t_hst_permitidos.Contains(Convert.ToInt32(t_drw["id"]))) p_dtt_estados.Rows.Remove(t_drw);
            return p_dtt_estados;
        }

        /// <summary>
        /// The id of the state with code p_str_codigo (NUE, APR, CER...) of document type
        /// p_int_idTipoDocumento (enu_tipoDocumento), or 0 when the company has none.
        /// </summary>
        public static int f_int_estadoDocumento(string p_str_codigo, int p_int_idTipoDocumento, string eid)
        {
            DataTable t_dtt_estado = tablaBase.f_dtt_consultar("doc_estadoTipoDocumento", "id_tipoDocumento = @p0 and estadoTipoDocumento_codigo = @p1", "id", "id", eid, p_int_idTipoDocumento, p_str_codigo);
            return t_dtt_estado.Rows.Count > 0 ? Convert.ToInt32(t_dtt_estado.Rows[0]["id"]) : 0;
        }
    }
}
