/*
 * Turns a zone code into its gen_zona row id through a ConsultaBD lookup on zona_codigo. The
 * constructor only stores the user id and eid.
 */
using System;
using System.Collections;

namespace renrevan
{
    class zona: renrevan.InterpreteId
    {
        string eid;
        int id_usuarioActual;
        public zona(int id_usuarioActual, string eid) {
            this.eid=eid;
            this.id_usuarioActual=id_usuarioActual;
        }
        #region interfaces
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The identifier is compared with zona_codigo, so callers pass the zone code, not its
        /// name.
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            ConsultaBD conBD = new ConsultaBD();
            return conBD.f_int_buscarValor("zona_codigo", identificador, "gen_zona");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
        #endregion

    }
}
