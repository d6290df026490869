/*
 * Maps a textual equipment-state identifier to its numeric id for the InterpreteId contract. It
 * does this by asking a new ConsultaBD, on each call, to look the identifier up in the
 * equ_estadoEquipo table.
 */
using capadatos.samm_datos;
using samm_logica;
using System;
using System.Collections;

namespace renrevan.Mantenimiento
{
    class EstadoEquipo:InterpreteId
    {
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        public int f_int_obtenerID(string identificador)
        {
            // The enum member's name is passed as text, so renaming estadoEquipo changes the
            // lookup key.
            return new ConsultaBD().f_int_buscarValor(enu_buscarValor.estadoEquipo.ToString(), identificador, "equ_estadoEquipo");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }
    }
}
