/*
 * Works out which states a document may move to next, and the reasons attached to a state.
 * fp_dtt_obtenerEstadosDestino reads the user's profile and loads the document to learn its
 * current state and subtype. It then queries the configured destination states in order, narrows
 * them by profile when needed, and removes some states according to the document type. The public
 * f_dtt_ methods delegate to these helpers. The constructor without a user leaves id_usuarioActual
 * at 0, and the destination lookup uses that value for both the profile query and the document
 * load.
 */
using System;
using capadatos.samm_datos;
using samm_logica;
using Newtonsoft.Json.Linq;
using System.Data;


namespace renrevan.Utilitario.Documento
{
    public class EstadoTipoDocumento : IEstadoTipoDocumento
    {
        private String eid;
        private int id_usuarioActual;

        public EstadoTipoDocumento(String eid)
        {
            this.eid = eid;
        }

        public EstadoTipoDocumento(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        public System.Data.DataTable fp_dtt_obtenerEstadosDestino(int p_int_idDocumento)
        {
            // The profile comes from id_perfil in seg_usuario. Rows[0] requires the user row to
            // exist, and int.Parse requires the value to be numeric.
            int t_int_perfil = int.Parse(new ConsultaBD().f_dtt_datosXtabla("seg_usuario", "id=" + this.id_usuarioActual.ToString(), "id_perfil", eid).Rows[0]["id_perfil"].ToString());
            doc_documento t_obj_documento = new doc_documento(p_int_idDocumento, id_usuarioActual);
            // Destination states for the document's current state and subtype, ordered by
            // doc_estadoTipoDocumento_destino_orden. The columns are aliased to
            // estadoTipoDocumento and id so the type filter can address them by id.
            DataTable t_dtt_estados = doc_estadoTipoDocumento_subtipoDocumento.f_dttdoc_estadoTipoDocumento_subtipoDocumentos("active=1 and id_estadoTipoDocumento=" + t_obj_documento.a_int_id_estadoTipoDocumento.ToString() + " and id_subtipoDocumento=" + t_obj_documento.a_int_id_subtipoDocumento.ToString(),
                                                        "doc_estadoTipoDocumento_destino_orden",
                                                        "doc_estadoTipoDocumento_destino_estadoTipoDocumento as estadoTipoDocumento, id_estadoTipoDocumento_destino as id", eid);
            // Profile 1 keeps every configured destination; any higher profile sends the table
            // through f_dtt_validarEstadosPerfiles.
            if (t_int_perfil > 1)
            {
                t_dtt_estados = samm_logica.Documento.f_dtt_validarEstadosPerfiles(ref t_dtt_estados, t_int_perfil, eid);
            }
            return f_dtt_filtrarEstadosXTipoDocumento(t_dtt_estados, (enu_tipoDocumento)t_obj_documento.a_int_id_tipodocumento());
        }

        private DataTable f_dtt_filtrarEstadosXTipoDocumento(DataTable p_dtt_estados, enu_tipoDocumento p_enu_tipoDocumento)
        {
            // Filters through a DataView row filter, and ToTable returns a new table. Solicitud
            // drops the "CER" state, ot drops both "CER" and "APR", and cotizacion drops "APR",
            // each resolved for that document type. Document types without a case keep every row.
            DataView t_dtv_view = new DataView(p_dtt_estados);

            switch (p_enu_tipoDocumento)
            {
                case enu_tipoDocumento.solicitud:
                    t_dtv_view.RowFilter = $"id <> {samm_logica.Documento.f_int_estadoDocumento("CER", (int)p_enu_tipoDocumento, this.eid)}";
                    break;
                case enu_tipoDocumento.ot:
                    var t_int_estado_cerrada = samm_logica.Documento.f_int_estadoDocumento("CER", (int)p_enu_tipoDocumento, this.eid);
                    var t_int_estado_aprobada = samm_logica.Documento.f_int_estadoDocumento("APR", (int)p_enu_tipoDocumento, this.eid);
                    t_dtv_view.RowFilter = $"id <> {t_int_estado_cerrada} and id <> {t_int_estado_aprobada}";
                    break;
                case enu_tipoDocumento.cotizacion:
                    t_dtv_view.RowFilter = $"id <> {samm_logica.Documento.f_int_estadoDocumento("APR", (int)p_enu_tipoDocumento, this.eid)}";
                    break;
            }

            return t_dtv_view.ToTable();
        }

        public System.Data.DataTable fp_dtt_obtenerMotivosEstado(int p_int_idestado)
        {
            // Active reasons for one state, returned as columns motivoestado and id with no
            // explicit order.
            return doc_motivoestado.f_dttdoc_motivoestados("active=1 and id_estadoTipoDocumento in(" + p_int_idestado.ToString() + ") ", "", "motivoestado,id", eid);
        }

        public System.Data.DataTable f_dtt_obtenerEstadosDestino(int p_int_idDocumento)
        {
            return this.fp_dtt_obtenerEstadosDestino(p_int_idDocumento);
        }

        public System.Data.DataTable f_dtt_obtenerMotivosXEstado(int p_int_idEstado)
        {
            return fp_dtt_obtenerMotivosEstado(p_int_idEstado);
        }

        public DataTable f_dtt_obtenerEstadosXDocumento(int p_int_documento)
        {
            return doc_documento.f_dtt_estadosXdocumento(p_int_documento);
        }

        public doc_estadoTipoDocumento f_obj_obtenerEstadoDocumento(int p_int_idEstado, int p_int_usuario)
        {
            doc_estadoTipoDocumento entidad = new doc_estadoTipoDocumento(p_int_idEstado, p_int_usuario);
            return entidad;
        }
    }
}
