namespace capadatos.samm_datos
{
    /// <summary>
    /// A maintenance routine (tempario): its period in days and in horometer hours, whether it
    /// repeats (esCiclico), whether the smaller routines that divide it go with it
    /// (incluirMenores), how its first due horometer is found (modoAjuste) and its estimated hours.
    /// </summary>
    public class cat_catalogo_tempario : cat_catalogo
    {
        public int a_int_periodoDias;
        public int a_int_periodoHoras;
        public bool a_bol_esCiclico;
        public bool a_bol_incluirMenores;
        public int a_int_modoAjuste;
        public double a_dbl_duracionEstimada;

        public cat_catalogo_tempario(int p_int_id, int p_int_idUsuario) : base("cat_catalogo.tempario", p_int_id, p_int_idUsuario) { }
    }
}
