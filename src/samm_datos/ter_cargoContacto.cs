/*
 * Maps table ter_cargoContacto, which declares no a_ fields, so an insert writes only the kept
 * columns the table has, such as eid or fechaModificacion.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Positions a contact can hold at its third party.
    /// </summary>
    public class ter_cargoContacto : tablaBase
    {
        public ter_cargoContacto(int p_int_idUsuario) : base("ter_cargoContacto", p_int_idUsuario) { }
        public ter_cargoContacto(int p_int_id, int p_int_idUsuario) : base("ter_cargoContacto", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttter_cargoContactos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            // The eid condition is added only for a non-empty eid on a per-company table, ahead of
            // the bracketed filter.
            return f_dtt_consultar("ter_cargoContacto", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
