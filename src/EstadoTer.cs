/*
 * Maps a tercero status name to its id, and is used by Cliente to turn status codes into ids when
 * creating a tercero.
 */
using capadatos;
using capadatos.samm_datos;
using System;
using System.Collections;

namespace renrevan
{
    class EstadoTer : InterpreteId
    { 
        private string eid;
        private int id_usuarioActual;
        public EstadoTer(int id_usuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Looks the name up in the estadoTercero column of ter_estadoTercero; callers read 0 as
        /// not found.
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("estadoTercero", identificador, "ter_estadoTercero");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
