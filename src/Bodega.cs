using System;
using System.Collections;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Warehouses by their code.
    /// </summary>
    class Bodega : InterpreteId
    {
        private string eid;
        private int id_usuarioActual;

        public Bodega(int idUsuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = idUsuarioActual;
        }

        /// <summary>The id of the company's warehouse with code bodega_codigo identificador; 0 when there is none.</summary>
        public int f_int_obtenerID(string identificador)
        {
            return tablaBase.f_int_primerID("gen_bodega", "bodega_codigo = @p0", eid, identificador ?? "");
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
