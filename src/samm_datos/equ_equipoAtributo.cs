namespace capadatos.samm_datos
{
    /// <summary>
    /// An answer of a check list (id_pruebaCheckList) for an equipment: the attribute, the option chosen, its text, date and event.
    /// </summary>
    public class equ_equipoAtributo : tablaBase
    {
        public System.DateTime a_dat_fecha_ff;
        public int a_int_id_atributo;
        public int a_int_id_opcionAtributo;
        public string a_str_equipoAtributo;
        public int a_int_id_equipo;
        public int a_int_id_pruebaCheckList;
        public int a_int_id_evento;

        public equ_equipoAtributo(int p_int_idUsuario) : base("equ_equipoAtributo", p_int_idUsuario) { }
        public equ_equipoAtributo(int p_int_id, int p_int_idUsuario) : base("equ_equipoAtributo", p_int_id, p_int_idUsuario) { }

        public static System.Data.DataTable f_dttequ_equipoAtributos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            return f_dtt_consultar("equ_equipoAtributo", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
