/*
 * Resolves system codes to ids with a lookup on the cat_sistema table, and returns the systems
 * linked to a piece of equipment. That list comes from cat_sistema as a JSON string, filtered by
 * the user id and eid kept from construction, and is deserialized into SistemaXEquipo objects.
 */
using capadatos.samm_datos;
using Newtonsoft.Json;
using samm_logica;
using System;
using System.Collections;
using System.Collections.Generic;
using renrevan.Modelos.Catalogo;
using capadatos;

namespace renrevan.Mantenimiento
{
    class Sistema : InterpreteId, ISistema
    {
        private readonly int m_int_idUsuario;
        private readonly string m_str_eid;
        private readonly string m_str_uid;
        /// <summary>
        /// Leaves the user id at 0 and eid and uid null, and those defaults are then passed into
        /// f_obj_obtenerSistemasXEquipo.
        /// </summary>
        public Sistema() { }

        public Sistema(int p_int_idUsuario, string p_str_eid, string p_str_uid)
        {
            this.m_int_idUsuario = p_int_idUsuario;
            this.m_str_eid = p_str_eid;
            this.m_str_uid = p_str_uid;
        }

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
            return new ConsultaBD().f_int_buscarValor(enu_buscarValor.sistema_codigo.ToString(),
                identificador, "cat_sistema");
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }

        public List<SistemaXEquipo> f_obj_obtenerSistemasXEquipo(int p_int_idEquipo)
        {
            string t_str_listadoSistemasXEquipo = cat_sistema.f_str_obtenerSistemasXEquipo(p_int_idEquipo, m_int_idUsuario, m_str_eid);
            // A null or empty reply becomes an empty list instead of going to the deserializer.
            if (string.IsNullOrEmpty(t_str_listadoSistemasXEquipo)) return new List<SistemaXEquipo>();
            return JsonConvert.DeserializeObject<List<SistemaXEquipo>>(t_str_listadoSistemasXEquipo);
        }
    }
}
