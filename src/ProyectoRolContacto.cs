/*
 * Manages links between project roles and contacts in pro_rol_contacto. Creating a link checks
 * that the role and the contact exist and that the pair has no row yet. Editing a link checks that
 * the role and the contact exist. Turning a link on or off goes through
 * f_str_activardesactivarXid, which the pair-based and unassign methods reach by first finding the
 * link's id with fp_int_buscar.
 */
using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Project roles given to contacts (pro_rol_contacto). FabricaRolContacto hands it out.
    /// Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    internal class ProyectoRolContacto : IProyectoRolContacto
    {
        /// <summary>
        /// Used to load each role, contact and link row checked or written here.
        /// </summary>
        private readonly int id_usuarioActual;
        private readonly string eid;

        public ProyectoRolContacto(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        /// <summary>Gives role p_int_idRol to contact p_str_idContacto; both must exist and the pair must not be linked yet.</summary>
        public string f_str_crearolcontacto(int p_int_idRol, int p_str_idContacto)
        {
            // Existence is checked before duplicates, so an unknown role is reported even if a
            // matching row somehow exists.
            string t_str_error = fp_str_validar(p_int_idRol, p_str_idContacto);
            if (t_str_error != "") return t_str_error;
            // fp_int_buscar ignores the active flag, so a pair whose link was turned off still
            // counts as existing. To give the role again, the link must be reactivated rather than
            // recreated.
            if (fp_int_buscar(p_int_idRol, p_str_idContacto) > 0) return respuesta.fallo + "|El contacto ya tiene el rol";
            pro_rol_contacto t_obj_link = new pro_rol_contacto(id_usuarioActual);
            t_obj_link.a_int_id_rol = p_int_idRol;
            t_obj_link.a_int_id_contacto = p_str_idContacto;
            t_str_error = t_obj_link.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid);
            return t_str_error == "" ? respuesta.ok + "|" + t_obj_link.a_int_id : respuesta.fallo + "|" + t_str_error;
        }

        public string f_str_activardesactivar(int id_rol, int id_contacto, bool active)
        {
            // When the pair has no link, the id passed on is 0, and f_str_activardesactivarXid
            // answers with "No existe el rol del contacto".
            return f_str_activardesactivarXid(fp_int_buscar(id_rol, id_contacto), active);
        }

        public DataTable f_dtt_consultar(string p_str_consulta, string campos)
        {
            return pro_rol_contacto.f_dttpro_rol_contactos(p_str_consulta, "", campos, eid);
        }

        public string f_str_editarRolContacto(int id_rolContacto, int p_int_idrol, int p_int_idcontacto)
        {
            pro_rol_contacto t_obj_link = new pro_rol_contacto(id_rolContacto, id_usuarioActual);
            if (t_obj_link.a_int_id == 0) return respuesta.fallo + "|No existe el rol del contacto";
            // Editing validates the new role and contact, but it does not look for another row
            // with the same pair.
            string t_str_error = fp_str_validar(p_int_idrol, p_int_idcontacto);
            if (t_str_error != "") return t_str_error;
            t_obj_link.a_int_id_rol = p_int_idrol;
            t_obj_link.a_int_id_contacto = p_int_idcontacto;
            t_str_error = t_obj_link.f_strActualizar();
            return t_str_error == "" ? respuesta.ok + "|" + id_rolContacto : respuesta.fallo + "|" + t_str_error;
        }

        public string f_str_activardesactivarXid(int id, bool p_bol_active)
        {
            pro_rol_contacto t_obj_link = new pro_rol_contacto(id, id_usuarioActual);
            if (t_obj_link.a_int_id == 0) return respuesta.fallo + "|No existe el rol del contacto";
            t_obj_link.a_bol_active = p_bol_active;
            // Only the active flag is written, through f_strActivar rather than a full update.
            string t_str_error = t_obj_link.f_strActivar();
            return t_str_error == "" ? respuesta.ok + "|" + id : respuesta.fallo + "|" + t_str_error;
        }

        /// <summary>Unassigns (active false) or assigns again the pair's link.</summary>
        public string f_str_DesasignarRolcontacto(int p_int_id_rol, int p_int_id_contacto, bool active)
        {
            return f_str_activardesactivar(p_int_id_rol, p_int_id_contacto, active);
        }

        /// <summary>The id of the pair's link, 0 when there is none.</summary>
        private int fp_int_buscar(int p_int_idRol, int p_int_idContacto)
        {
            // There is no active filter and rows are ordered by id, so the oldest link of the pair
            // is returned.
            DataTable t_dtt = tablaBase.f_dtt_consultar("pro_rol_contacto", "id_rol = @p0 and id_contacto = @p1", "id", "id", eid, p_int_idRol, p_int_idContacto);
            return t_dtt.Rows.Count == 0 ? 0 : Convert.ToInt32(t_dtt.Rows[0]["id"]);
        }

        /// <summary>"" when the role and the contact exist, else the failure.</summary>
        private string fp_str_validar(int p_int_idRol, int p_int_idContacto)
        {
            // The role is checked first, so when both ids are unknown only the role failure is
            // returned.
            if (new pro_rol(p_int_idRol, id_usuarioActual).a_int_id == 0) return respuesta.fallo + "|No existe el rol " + p_int_idRol;
            if (new ter_contacto(p_int_idContacto, id_usuarioActual).a_int_id == 0) return respuesta.fallo + "|No existe el contacto " + p_int_idContacto;
            return "";
        }
    }
}
