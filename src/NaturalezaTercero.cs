/*
 * Converts third-party nature identifiers into ids by looking up the ter_naturalezaTercero table.
 * Only the single-identifier lookup is implemented, and the other interface members throw
 * NotImplementedException.
 */
using System;
using System.Collections;
using capadatos;
using System.Data.SqlClient;
using System.Data.Odbc;
namespace renrevan
{
    class NaturalezaTercero:InterpreteId
    {
        #region variables globales
        private String eid;
        private Int32 id_usuarioActual;
        #endregion
        #region Constructores
        public NaturalezaTercero(Int32 id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        #endregion
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador){throw new NotImplementedException();}
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id){throw new NotImplementedException();}

        /// <summary>
        /// Matches the identifier against the naturalezaTercero column and returns the id of that
        /// row.
        /// </summary>
        public int f_int_obtenerID(string identificador) {
            return new ConsultaBD().f_int_buscarValor("naturalezaTercero", identificador, "ter_naturalezaTercero");
        }

        public string f_str_obtenerIdentificador(int ID){throw new NotImplementedException();}
    }

}
