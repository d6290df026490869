/*
 * Keeps physical resource rows and their assignments to project documents, each operation
 * answering "ok|id" or "fallo|message". Public methods only forward to private fp_ methods. Those
 * methods check existence with a query, fill a data-layer record and call its insert, update or
 * activate method. An empty string back from that call means success; any other text becomes the
 * message after "fallo|". The record last built is held in t_obj or t_prorec, and its id is read
 * after saving to form the answer. The company key eid goes to every query and insert, and
 * id_usuarioActual to every record constructor.
 */
using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Physical resources (pro_recursoFisico): own equipment, found by its serial, or external ones,
    /// with a cost per time unit; each can be assigned to projects (doc_documento_proyecto_recursoFisico).
    /// </summary>
    class RecursoFisico : IRecursoFisico
    {
        private String eid;
        private int id_usuarioActual;
        /// <summary>
        /// Overwritten by create, edit and deactivate. Create and edit read its a_int_id after the
        /// save to build the answer. When create fails before building a record, the ternary never
        /// reads it.
        /// </summary>
        private pro_recursoFisico t_obj;
        /// <summary>
        /// Holds the assignment record built by AsignarProyecto or EditarIntermedia.
        /// </summary>
        private doc_documento_proyecto_recursoFisico t_prorec;

        public RecursoFisico(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        #region recursos fisicos
        /// <summary>
        /// Creates the resource when its code is new; an own resource needs an equipment with serial
        /// p_str_serialequipo, whose catalog it takes. Returns "ok|id" or "fallo|msg".
        /// </summary>
        private String fp_str_CrearRecursoFisico(String p_str_recursoFisico, String p_str_recursoFisico_codigo, double p_dbl_costo, String p_str_unidadTiempo, bool p_bol_esPropio, String p_str_serialequipo, String p_str_codigoinventario)
        {
            // Only the insert below uses the license, but it is fetched before the checks.
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            String res = "";
            // The serial is looked up for external resources too. When it matches, the resource is
            // linked to that equipment and its catalog even though p_bol_esPropio is false.
            int t_int_idEquipo = f_int_obtenerIDEquipo(p_str_serialequipo);
            if (p_bol_esPropio && t_int_idEquipo == 0)
            {
                res = "El equipo no existe";
            }
            else if (pro_recursoFisico.f_dttpro_recursoFisicos("recursoFisico_codigo = @p0", "", "id", eid, p_str_recursoFisico_codigo).Rows.Count > 0)
            {
                // Any row the query returns for this code blocks creation. The code is bound as
                // parameter @p0 rather than concatenated, and only the id column is requested.
                res = "El recurso ya existe";
            }
            else
            {
                t_obj = new pro_recursoFisico(id_usuarioActual);
                t_obj.a_str_recursoFisico = p_str_recursoFisico;
                t_obj.a_str_recursoFisico_codigo = p_str_recursoFisico_codigo;
                t_obj.a_dbl_costo = p_dbl_costo;
                t_obj.a_str_unidadTiempo = p_str_unidadTiempo;
                t_obj.a_bol_esPropio = p_bol_esPropio;
                t_obj.a_str_codigoInventario = p_str_codigoinventario;
                t_obj.a_int_id_equipo = t_int_idEquipo;
                // With an equipment, the catalog is copied from the equipment record. Without one,
                // the catalog stays as the new record has it.
                if (t_int_idEquipo > 0) t_obj.a_int_id_catalogo = new equ_equipo(t_int_idEquipo, id_usuarioActual).a_int_id_catalogo_equipo;
                res = t_obj.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
            }
            // Example: an insert that got id 7 answers "ok|7", and a missing own equipment answers
            // "fallo|El equipo no existe".
            return res.Equals("") ? respuesta.ok + "|" + t_obj.a_int_id : respuesta.fallo + "|" + res;
        }

        private String fp_str_EditarRecursoFisico(int id_recursoFisico, String p_str_recursoFisico, String p_str_recursoFisico_codigo, double p_dbl_costo, String p_str_unidadTiempo, bool p_bol_esPropio, String p_str_idEquipo, String p_str_idCatalogo)
        {
            String res = "";
            if (f_dtt_ConsultarRecursoFisico("id = " + id_recursoFisico, "", "").Rows.Count > 0)
            {
                // Loads the stored row, then overwrites its fields. The inventory code is not
                // among them, so editing never changes it, and the new code is not checked against
                // other resources as creation does.
                t_obj = new pro_recursoFisico(id_recursoFisico, id_usuarioActual);
                t_obj.a_str_recursoFisico = p_str_recursoFisico;
                t_obj.a_str_recursoFisico_codigo = p_str_recursoFisico_codigo;
                t_obj.a_dbl_costo = p_dbl_costo;
                t_obj.a_str_unidadTiempo = p_str_unidadTiempo;
                t_obj.a_bol_esPropio = p_bol_esPropio;
                // Empty or null text means 0, meaning no equipment or catalog. Text that is not an
                // integer makes int.Parse throw a FormatException. Unlike creation, the catalog is
                // taken as given rather than from the equipment.
                t_obj.a_int_id_equipo = String.IsNullOrEmpty(p_str_idEquipo) ? 0 : int.Parse(p_str_idEquipo);
                t_obj.a_int_id_catalogo = String.IsNullOrEmpty(p_str_idCatalogo) ? 0 : int.Parse(p_str_idCatalogo);
                res = t_obj.f_strActualizar();
            }
            else
            {
                res = "El recurso no existe";
            }
            return res.Equals("") ? respuesta.ok + "|" + t_obj.a_int_id : respuesta.fallo + "|" + res;
        }

        /// <summary>Assigns the resource to the project; when it is already assigned, the assignment is deactivated instead.</summary>
        private String fp_str_AsignarProyecto(int id_recursofisico, int id_documento_proyecto)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            if (f_dtt_ConsultarRecursoFisico("id = " + id_recursofisico, "", "").Rows.Count == 0)
                return respuesta.fallo + "|no existe el recurso";
            // Looks for an active assignment of this resource to this project. The column name
            // contains a dot, so it is bracketed in the filter.
            DataTable dt = f_dtt_consultarasignado("[id_documento.proyecto] = " + id_documento_proyecto + " and id_recursoFisico = " + id_recursofisico + " and active = 1", "", "");
            if (dt.Rows.Count > 0)
                return f_str_EditarIntermedia(int.Parse(dt.Rows[0]["id"].ToString()));
            t_prorec = new doc_documento_proyecto_recursoFisico(id_usuarioActual);
            t_prorec.a_int_id_documento_proyecto = id_documento_proyecto;
            t_prorec.a_int_id_recursoFisico = id_recursofisico;
            String res = t_prorec.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
            return res.Equals("") ? respuesta.ok + "|" + t_prorec.a_int_id : respuesta.fallo + "|" + res;
        }

        /// <summary>Deactivates the assignment p_int_id of a resource to a project.</summary>
        private String fp_str_EditarIntermedia(int p_int_id)
        {
            // Only existence is checked, so an already inactive assignment is deactivated again
            // without error.
            if (f_dtt_consultarasignado("id = " + p_int_id, "", "").Rows.Count == 0)
                return respuesta.fallo + "|La asignación no existe";
            t_prorec = new doc_documento_proyecto_recursoFisico(p_int_id, id_usuarioActual);
            t_prorec.a_bol_active = false;
            String res = t_prorec.f_strActivar();
            return res.Equals("") ? respuesta.ok + "|" + p_int_id : respuesta.fallo + "|" + res;
        }

        /// <summary>Deactivates the resource and deletes its links to activities.</summary>
        private String fp_str_Desactivar(int p_int_id)
        {
            if (f_dtt_ConsultarRecursoFisico("id = " + p_int_id, "", "").Rows.Count == 0)
                return respuesta.fallo + "|El recurso no existe";
            // The row is kept, only its active flag is cleared.
            t_obj = new pro_recursoFisico(p_int_id, id_usuarioActual);
            t_obj.a_bol_active = false;
            String res = t_obj.f_strActivar();
            if (!res.Equals("")) return respuesta.fallo + "|" + res;
            // Runs only after the deactivation succeeded. Its outcome is not checked, so the
            // answer is ok once the flag was saved.
            samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_recursoFisico", p_int_id, id_usuarioActual, eid);
            return respuesta.ok + "|" + p_int_id;
        }
        #endregion

        #region Metodos Publicos
        public string f_str_CrearRecursoFisico(string p_str_recursoFisico, string p_str_recursoFisico_codigo, double p_dbl_costo, string p_str_unidadTiempo, bool p_bol_esPropio, string p_str_serialequipo, string p_str_codigoinventario)
        {
            return fp_str_CrearRecursoFisico(p_str_recursoFisico, p_str_recursoFisico_codigo, p_dbl_costo, p_str_unidadTiempo, p_bol_esPropio, p_str_serialequipo, p_str_codigoinventario);
        }

        /// <summary>
        /// Callers pass filter, fields, order, but the data layer takes filter, order, fields, so
        /// the two are swapped here; f_dtt_consultarasignado does the same.
        /// </summary>
        public DataTable f_dtt_ConsultarRecursoFisico(string filtro, string campos, string orden)
        {
            return pro_recursoFisico.f_dttpro_recursoFisicos(filtro, orden, campos, eid);
        }

        public string f_str_EditarRecursoFisico(int id_recursoFisico, string p_str_recursoFisico, string p_str_recursoFisico_codigo, double p_dbl_costo, string p_str_unidadTiempo, bool p_bol_esPropio, string p_str_idEquipo, string p_str_idCatalogo)
        {
            return fp_str_EditarRecursoFisico(id_recursoFisico, p_str_recursoFisico, p_str_recursoFisico_codigo, p_dbl_costo, p_str_unidadTiempo, p_bol_esPropio, p_str_idEquipo, p_str_idCatalogo);
        }

        /// <summary>The id of the equipment with serial identificador, 0 when there is none.</summary>
        public int f_int_obtenerIDEquipo(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("equipo_serial", identificador, "equ_equipo");
        }

        public DataTable f_dtt_consultarasignado(string filtro, string campos, string orden)
        {
            return doc_documento_proyecto_recursoFisico.f_dttdoc_documento_proyecto_recursoFisicos(filtro, orden, campos, eid);
        }

        public string f_str_AsignarProyecto(int id_recursofisico, int id_documento_proyecto)
        {
            return fp_str_AsignarProyecto(id_recursofisico, id_documento_proyecto);
        }

        public string f_str_EditarIntermedia(int p_int_id)
        {
            return fp_str_EditarIntermedia(p_int_id);
        }

        public string f_str_Desactivar(int p_int_id)
        {
            return fp_str_Desactivar(p_int_id);
        }
        #endregion
    }
}
