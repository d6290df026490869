using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The programming of a work order (id_documento.ot) to a technician (id_usuario) from a date and hour.
    /// </summary>
    public class ort_programacion : tablaBase
    {
        public ort_programacion(int p_int_idUsuario) : base("ort_programacion", p_int_idUsuario) { }
        public ort_programacion(int p_int_id, int p_int_idUsuario) : base("ort_programacion", p_int_id, p_int_idUsuario) { }

        /// <summary>
        /// The technician's service tray: his programmings (or only p_int_idProgramacion when above 0) with the
        /// work order (id_ot), its code, equipment and an img column, empty, that the caller fills.
        /// </summary>
        public static DataTable f_dtt_bandejaServicios(int p_int_idTecnico, string p_str_eid, int p_int_idProgramacion)
        {
            return Conexion.f_dtt_consultar("select p.id as id_programacion, p.[id_documento.ot] as id_ot, d.documento_codigo, t.id_equipo, p.desde_fh, '' as img"
                + " from ort_programacion p inner join [doc_documento.ot] t on t.id = p.[id_documento.ot] inner join doc_documento d on d.id = t.id"
                + " where p.id_usuario = @p0 and p.eid = @p1 and (@p2 <= 0 or p.id = @p2) order by p.desde_fh, p.id", null, p_int_idTecnico, p_str_eid, p_int_idProgramacion);
        }
    }
}
