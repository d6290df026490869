/*
 * Declares contact operations: lookups by access code for an id and table pair, insert and edit
 * with the full contact field set, cargo and contact queries as DataTables, and activation
 * toggling through a bool.
 */
using System.Collections.Generic;
using System.Data;
using capadatos;
using capadatos.samm_datos;
using samm_logica;

namespace renrevan
{
    public interface IContacto
    {
        // Funciones GET
        List<ter_contacto> f_lis_obtenerCodigoContacto(int p_int_id, string p_str_tabla);
        /// <summary>
        /// Returns an int for an access code within an id and table pair, while the bool member
        /// below takes the same pair without an access code.
        /// </summary>
        int f_int_obtenerContactoporCodigoAcceso(string p_str_codigoacceso, int p_int_id, string p_str_tabla);
        bool f_bol_tieneContactosporCodigoAcceso(int p_int_id, string p_str_tabla);


        // Función POST
        string f_str_InsertarContacto(string p_str_contacto, string p_str_contacto_codigo, string p_str_telefono, string p_str_Fax, string p_str_Email, string p_str_Direccion, string p_str_telefonoMovil, int p_int_id_tercero, int p_int_id_usuario, string p_str_cargo, string p_str_codigoAcceso, int p_int_id_cargoContacto, bool p_bol_accesoActivo);
        

        // Función PUT
        string f_str_editarContacto(int id_contacto, string p_str_contacto, string p_str_contacto_codigo, string p_str_telefono, string p_str_Fax, string p_str_Email, string p_str_Direccion, string p_str_telefonoMovil, int p_int_id_tercero, int p_int_id_usuario, string p_str_cargo, string p_str_codigoAcceso, int p_int_id_cargoContacto, bool p_bol_accesoActivo);
     
        /// <summary>
        /// Takes filter, order, fields in that order, not the filter, fields, order used by
        /// ICatalogo; f_dttContactos uses the same order plus a code string.
        /// </summary>
        DataTable f_dtt_ObteberCargo(string filtro, string orden, string campos);

        /// <summary>
        /// Maps a single string argument to an int.
        /// </summary>
        int f_int_obtenerID(string Identificador);
        DataTable f_dttContactos(string filtro, string orden, string campos, string codigo);
     
        // Función DELETE
        string f_str_activarDesactivarContacto(int id, bool p_bol_active);
    }
}
