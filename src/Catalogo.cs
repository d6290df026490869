using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Catalogue entries by their code, and the kind of entry an item carries.
    /// </summary>
    class Catalogo : InterpreteCodigo
    {
        public Catalogo(int idUsuarioActual, string eid) : base(eid, "cat_catalogo", "catalogo_codigo")
        {
        }

        /// <summary>Whether the item carries an activity (a catalogue entry of type enu_tipoCatalogo.Actividades).</summary>
        public static bool f_bol_esActividad(ref doc_itemDocumento p_obj_itemDocumento)
        {
            return p_obj_itemDocumento.a_int_id_catalogo > 0 && new cat_catalogo(p_obj_itemDocumento.a_int_id_catalogo, 0).a_int_id_tipoCatalogo() == (int)enu_tipoCatalogo.Actividades;
        }
    }
}
