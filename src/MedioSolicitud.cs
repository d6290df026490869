/*
 * Implements InterpreteId, with f_int_obtenerID turning an identifier string into an integer id
 * through a database lookup.
 */
using System;
using System.Collections;
using capadatos.samm_datos;
using static renrevan.ConsultaBD;

namespace renrevan
{
    class MedioSolicitud : InterpreteId
    {
       
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// A new ConsultaBD is created on each call. Whatever int f_int_buscarValor returns for the
        /// fixed names "medioSolicitud" and "doc_medioSolicitud" is passed back unchanged.
        /// </summary>
        public int f_int_obtenerID(string identificador)
        {
            ConsultaBD t_obj_sql = new ConsultaBD();
            return t_obj_sql.f_int_buscarValor("medioSolicitud", identificador, "doc_medioSolicitud");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
