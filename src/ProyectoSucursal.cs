/*
 * Manages links between branches and project documents in pro_proyecto_sucursal. Creation works
 * either from a branch name plus a project code, which are resolved to ids, or directly from ids.
 * In both cases it refuses a pair that already has a row, then goes through fp_str_guardar, which
 * checks that the branch and the document exist before inserting or updating. Turning a link on or
 * off is done by id, or by pair after fp_int_buscar finds the id.
 */
using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Branches linked to projects (pro_proyecto_sucursal). FabricaProyectoSucursal hands it out.
    /// Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    internal class ProyectoSucursal : IProyectoSucursal
    {
        /// <summary>
        /// Used to load each branch, document and link row checked or written here.
        /// </summary>
        private readonly int id_usuarioActual;
        private readonly string eid;

        public ProyectoSucursal(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        /// <summary>Links the branch named p_str_nombreSucursal to project p_str_documento (its code).</summary>
        public string f_str_crearProyectoSucursal(string p_str_nombreSucursal, string p_str_documento)
        {
            // The branch is matched by exact name, and a null name is searched as "". With
            // duplicate names, the lowest id is used.
            DataTable t_dtt = tablaBase.f_dtt_consultar("ter_sucursal", "sucursal = @p0", "id", "id", eid, p_str_nombreSucursal ?? "");
            if (t_dtt.Rows.Count == 0) return respuesta.fallo + "|No existe la sucursal " + p_str_nombreSucursal;
            // The project id is not checked here; fp_str_guardar checks it through doc_documento.
            int t_int_proyecto = new DocumentoProyecto(id_usuarioActual, eid, "").f_int_obtenerID(p_str_documento ?? "");
            // The branch name is also stored as the link's own text.
            return f_str_crearPoyectoSucursalIds(p_str_nombreSucursal, Convert.ToInt32(t_dtt.Rows[0]["id"]), t_int_proyecto);
        }

        public string f_str_activar_desactivar(int p_int_id_documentoproyecto, int p_int_id_sucursal, bool p_bol_activo)
        {
            // The arguments are passed in document-then-branch order, matching fp_int_buscar. A
            // pair with no link gives id 0 and fails as not existing.
            return f_str_activar_desactivarXid(fp_int_buscar(p_int_id_documentoproyecto, p_int_id_sucursal), p_bol_activo);
        }

        public DataTable f_dtt_consultar(string p_str_consulta)
        {
            // Both the second and third arguments are passed as "", so only the caller's filter
            // varies.
            return pro_proyecto_sucursal.f_dttpro_proyecto_sucursales(p_str_consulta, "", "", eid);
        }

        public string f_str_editarProyectoSucursal(int int_idproyectoSucursal, string p_str_proyectoSucursal, int int_idsucursal, int idDocumento, bool p_bol_activo)
        {
            pro_proyecto_sucursal t_obj_link = new pro_proyecto_sucursal(int_idproyectoSucursal, id_usuarioActual);
            if (t_obj_link.a_int_id == 0) return respuesta.fallo + "|No existe la sucursal del proyecto";
            // The active flag is set on the loaded row before fp_str_guardar checks the branch and
            // document and writes the row. Editing does not look for another row with the same
            // pair.
            t_obj_link.a_bol_active = p_bol_activo;
            return fp_str_guardar(t_obj_link, p_str_proyectoSucursal, int_idsucursal, idDocumento);
        }

        /// <summary>Links branch int_idsucursal to project idDocumento; both must exist and the pair must not be linked yet.</summary>
        public string f_str_crearPoyectoSucursalIds(string p_str_proyectoSucursal, int int_idsucursal, int idDocumento)
        {
            // The duplicate check ignores the active flag, so a pair whose link was turned off
            // must be reactivated rather than created again.
            if (fp_int_buscar(idDocumento, int_idsucursal) > 0) return respuesta.fallo + "|La sucursal ya está en el proyecto";
            return fp_str_guardar(new pro_proyecto_sucursal(id_usuarioActual), p_str_proyectoSucursal, int_idsucursal, idDocumento);
        }

        public string f_str_activar_desactivarXid(int p_int_id, bool p_bol_activo)
        {
            pro_proyecto_sucursal t_obj_link = new pro_proyecto_sucursal(p_int_id, id_usuarioActual);
            if (t_obj_link.a_int_id == 0) return respuesta.fallo + "|No existe la sucursal del proyecto";
            t_obj_link.a_bol_active = p_bol_activo;
            // Only the active flag is written, through f_strActivar.
            string t_str_error = t_obj_link.f_strActivar();
            return t_str_error == "" ? respuesta.ok + "|" + p_int_id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>The id of the link of the project and the branch, 0 when there is none.</summary>
        private int fp_int_buscar(int p_int_idDocumento, int p_int_idSucursal)
        {
            // There is no active filter and rows are ordered by id, so the oldest link of the pair
            // is returned.
            DataTable t_dtt = tablaBase.f_dtt_consultar("pro_proyecto_sucursal", "[id_documento.proyecto] = @p0 and id_sucursal = @p1", "id", "id", eid, p_int_idDocumento, p_int_idSucursal);
            return t_dtt.Rows.Count == 0 ? 0 : Convert.ToInt32(t_dtt.Rows[0]["id"]);
        }

        /// <summary>Checks the branch and the project, then inserts a new row or updates a loaded one.</summary>
        private string fp_str_guardar(pro_proyecto_sucursal p_obj_link, string p_str_proyectoSucursal, int p_int_idSucursal, int p_int_idDocumento)
        {
            if (new ter_sucursal(p_int_idSucursal, id_usuarioActual).a_int_id == 0) return respuesta.fallo + "|No existe la sucursal " + p_int_idSucursal;
            // The project is checked as any doc_documento row with that id, not through
            // doc_documento_proyecto.
            if (new doc_documento(p_int_idDocumento, id_usuarioActual).a_int_id == 0) return respuesta.fallo + "|El proyecto no existe";
            p_obj_link.a_str_proyectoSucursal = p_str_proyectoSucursal;
            p_obj_link.a_int_id_sucursal = p_int_idSucursal;
            p_obj_link.a_int_id_documento_proyecto = p_int_idDocumento;
            // New rows are inserted under the current license and eid; loaded rows are updated in
            // place.
            string t_str_error = p_obj_link.a_int_id == 0 ? p_obj_link.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid) : p_obj_link.f_strActualizar();
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_link.a_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
