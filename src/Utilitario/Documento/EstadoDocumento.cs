/*
 * Finds the destination states of a document subtype that affect inventory, and reduces them to
 * one usable state. A private query reads the distinct active destination states flagged as
 * affecting inventory for one subtype, scoped by the eid given to the constructor. Both
 * f_int_obtenerEstadoAfectarInventario and f_bol_puedeAfectarInventario then keep only states
 * whose code is not 'CAN'. They accept the result only when exactly one row remains.
 */
using capadatos.samm_datos;
using samm_logica;
using System;
using System.Linq;

namespace renrevan.Utilitario.Documento
{
    class EstadoDocumento: InterpreteId, IEstadoDocumento
    {
        private String eid;
        private int id_usuarioActual;

        public System.Collections.ArrayList f_lis_obtenerID(System.Collections.ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public System.Collections.ArrayList f_lis_obtenerIdentificador(System.Collections.ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        public int f_int_obtenerID(string identificador)
        {
            throw new NotImplementedException();
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns one row per distinct destination state (id, name, code) among active rows
        /// flagged doc_estadotipodocumento_destino_afectainventario for the subtype. The subtype is
        /// a single int, so the IN clause always holds exactly one value.
        /// </summary>
        private System.Data.DataTable fp_dtt_obtenerEstadosAfectenInventario(int p_int_subtipoDocumento)
        {
                    return  doc_estadoTipoDocumento_subtipoDocumento.f_dttdoc_estadoTipoDocumento_subtipoDocumentos("active=1 and doc_estadotipodocumento_destino_afectainventario=1 and id_subtipoDocumento in (" + p_int_subtipoDocumento.ToString() + ")",
                                                                                                                    "id_estadoTipoDocumento_destino,doc_estadoTipoDocumento_destino_estadoTipoDocumento,doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo",
                                                                                                                    " distinct id_estadoTipoDocumento_destino,doc_estadoTipoDocumento_destino_estadoTipoDocumento,doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo",
                                                                                                                    eid);
        }
        public EstadoDocumento(int id_usuarioActual, string eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        public int f_int_obtenerEstadoAfectarInventario(int p_int_subtipo)
        {
            // 0 is returned when the subtype has zero non-'CAN' inventory states or several of
            // them. For example, two such states give 0 rather than one being picked.
            int t_int_estado = 0;
            System.Data.DataTable t_dtt_estadosAfectantes = fp_dtt_obtenerEstadosAfectenInventario(p_int_subtipo);
            if(t_dtt_estadosAfectantes.Select("doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo <> 'CAN' ").Length==1)
            {
                t_int_estado = Convert.ToInt32( t_dtt_estadosAfectantes.Select("doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo <> 'CAN' ")[0]["id_estadoTipoDocumento_destino"]);
            }
            return t_int_estado;

        }

        /// <summary>
        /// Indica si el subtipo de documento tiene un único estado, distinto de cancelado, que afecta inventario
        /// </summary>
        public bool f_bol_puedeAfectarInventario(int p_int_subtipo)
        {
            // Uses the same single-row test as f_int_obtenerEstadoAfectarInventario, so it is true
            // exactly when that method finds one state to return.
            return  fp_dtt_obtenerEstadosAfectenInventario(p_int_subtipo).Select("doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo <> 'CAN' ").Length==1;
        }

    }
}
