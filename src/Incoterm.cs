using System;
using System.Collections;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Incoterms (terms of delivery) by their code; its callers reach it as InterpreteId.
    /// </summary>
    class Incoterm : InterpreteId
    {
        private string eid;
        private int id_usuarioActual;

        public Incoterm(int idUsuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = idUsuarioActual;
        }

        /// <summary>The id of the company's incoterm with code incoterm_codigo identificador; 0 when there is none.</summary>
        int InterpreteId.f_int_obtenerID(string identificador)
        {
            return tablaBase.f_int_primerID("gen_incoterm", "incoterm_codigo = @p0", eid, identificador ?? "");
        }

        ArrayList InterpreteId.f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        ArrayList InterpreteId.f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        string InterpreteId.f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
