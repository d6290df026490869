using System;
using System.Collections;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// The entries of one table of the company by their code column (Bodega, CentroCosto, Catalogo, Incoterm).
    /// </summary>
    abstract class InterpreteCodigo : InterpreteId
    {
        private string eid;
        private string tabla;
        private string campoCodigo;

        protected InterpreteCodigo(string eid, string tabla, string campoCodigo)
        {
            this.eid = eid;
            this.tabla = tabla;
            this.campoCodigo = campoCodigo;
        }

        /// <summary>The id of the company's entry whose code is identificador; 0 when there is none.</summary>
        public int f_int_obtenerID(string identificador)
        {
            return tablaBase.f_int_primerID(tabla, campoCodigo + " = @p0", eid, identificador ?? "");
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
