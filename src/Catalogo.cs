using System;
using System.Collections;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Catalogue entries by their code, and the kind of entry an item carries.
    /// </summary>
    class Catalogo : InterpreteId
    {
        private string eid;
        private int id_usuarioActual;

        public Catalogo(int idUsuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = idUsuarioActual;
        }

        /// <summary>Whether the item carries an activity (a catalogue entry of type enu_tipoCatalogo.Actividades).</summary>
        public static bool f_bol_esActividad(ref doc_itemDocumento p_obj_itemDocumento)
        {
            return p_obj_itemDocumento.a_int_id_catalogo > 0 && new cat_catalogo(p_obj_itemDocumento.a_int_id_catalogo, 0).a_int_id_tipoCatalogo() == (int)enu_tipoCatalogo.Actividades;
        }

        /// <summary>The id of the company's catalogue entry with code catalogo_codigo identificador; 0 when there is none.</summary>
        public int f_int_obtenerID(string identificador)
        {
            return tablaBase.f_int_primerID("cat_catalogo", "catalogo_codigo = @p0", eid, identificador ?? "");
        }

        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
