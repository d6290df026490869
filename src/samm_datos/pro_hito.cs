/*
 * Maps one project milestone row to public fields that the base class reads and writes by
 * reflection. The first constructor starts an empty row, the second loads the row by id, and the
 * static query runs against the milestone table.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Milestones of projects: [id_documento.proyecto] is the project's document; planned,
    /// projected and real dates, and whether it is completed.
    /// </summary>
    public class pro_hito : tablaBase
    {
        public string a_str_hito;
        public string a_str_hito_codigo;
        /// <summary>
        /// The base class turns "a_int_id_documento_proyecto" into the column
        /// [id_documento.proyecto]: it drops the "a_int_" prefix and turns the first "_" after
        /// "id_" into a dot.
        /// </summary>
        public int a_int_id_documento_proyecto;
        /// <summary>
        /// An unset date (DateTime.MinValue) is written to the database as NULL.
        /// </summary>
        public DateTime a_dat_fecha_planeada;
        public DateTime a_dat_fecha_proyectada;
        public DateTime a_dat_fecha_real;
        public string a_str_Descripcion;
        public bool a_bol_Completado;
        public bool a_bol_active = true;

        public pro_hito(int p_int_idUsuario) : base("pro_hito", p_int_idUsuario) { }
        public pro_hito(int p_int_id, int p_int_idUsuario) : base("pro_hito", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_hitos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_hito", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
