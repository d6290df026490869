using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// The activities of the catalogue (cat_catalogo rows of type enu_tipoCatalogo.Actividades).
    /// </summary>
    public class cat_catalogo_actividad : tablaBase
    {
        public cat_catalogo_actividad(int p_int_idUsuario) : base("cat_catalogo", p_int_idUsuario) { }

        /// <summary>
        /// Runs the query p_str_consulta (only "_actividadesReporteUnificado": the activity items of work order
        /// p_int_idOT, when programming p_int_idProgramacion belongs to the technician); empty for any other.
        /// </summary>
        public static DataTable f_dtt_ejecutar_actividadesReporteUnificado(int p_int_idOT, int p_int_idProgramacion, string p_str_eid, int p_int_idTecnico, string p_str_consulta)
        {
            return Conexion.f_dtt_consultar("select i.id, i.id_documento as id_ot, i.id_catalogo, c.catalogo, c.catalogo_codigo, i.cantidadPlaneado, i.cantidadEjecutado"
                + " from doc_itemDocumento i inner join cat_catalogo c on c.id = i.id_catalogo inner join ort_programacion p on p.[id_documento.ot] = i.id_documento"
                + " where i.id_documento = @p0 and p.id = @p1 and p.id_usuario = @p3 and i.eid = @p2 and c.id_tipoCatalogo = 3 and @p4 = '_actividadesReporteUnificado' order by i.id",
                null, p_int_idOT, p_int_idProgramacion, p_str_eid, p_int_idTecnico, p_str_consulta);
        }
    }
}
