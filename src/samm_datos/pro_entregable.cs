/*
 * Maps the pro_entregable table: its fields hold a deliverable's columns, one constructor makes a
 * new row and the other one of a given id, and the query reads the table through the shared
 * tablaBase reader.
 */
using System;
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Deliverables of projects: name, product, planned, projected and real dates, whether it is
    /// external, and the planned and real percentages and values.
    /// </summary>
    public class pro_entregable : tablaBase
    {
        public string a_str_entregable;
        public string a_str_entregable_codigo;
        public string a_str_Nombre;
        public string a_str_Producto;
        public DateTime a_dat_fechaPlaneada;
        public DateTime a_dat_fechaProyectada;
        public DateTime a_dat_fechaReal;
        public bool a_bol_esExterno;
        /// <summary>
        /// Percentages are held as doubles, while the planned and real values are whole ints.
        /// </summary>
        public double a_dbl_porcentajePlaneado;
        public int a_int_valorPlaneado;
        public double a_dbl_porcentajeReal;
        public int a_int_valorReal;
        /// <summary>
        /// Starts true, so a new deliverable is active unless set otherwise.
        /// </summary>
        public bool a_bol_active = true;

        public pro_entregable(int p_int_idUsuario) : base("pro_entregable", p_int_idUsuario) { }
        public pro_entregable(int p_int_id, int p_int_idUsuario) : base("pro_entregable", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttpro_entregables(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("pro_entregable", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
