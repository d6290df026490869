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
            DataTable t_dtt = tablaBase.f_dtt_consultar("gen_incoterm", "incoterm_codigo = @p0", "id", "top 1 id", eid, identificador ?? "");
            return t_dtt.Rows.Count > 0 ? Convert.ToInt32(t_dtt.Rows[0]["id"]) : 0;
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
