using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Roles of projects (pro_rol). FabricaRol and Fabricaproyectos hand it out.
    /// Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    internal class ProyectoRol : IProyectoRol
    {
        private readonly int id_usuarioActual;
        private readonly string eid;

        public ProyectoRol(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        public DataTable f_str_consultalraproyectoRol(string filtro, string campos)
        {
            return pro_rol.f_dttpro_roles(filtro, "", campos, eid);
        }

        /// <summary>Creates the role named p_str_crear.</summary>
        public string f_str_crearproyectorol(string p_str_crear)
        {
            return fp_str_guardar(new pro_rol(id_usuarioActual), p_str_crear);
        }

        /// <summary>Turns the role's link with the contact on or off, as ProyectoRolContacto does.</summary>
        public string f_str_activardesactivar(int id_rol, int id_contacto, bool active)
        {
            return new ProyectoRolContacto(id_usuarioActual, eid).f_str_activardesactivar(id_rol, id_contacto, active);
        }

        /// <summary>Renames role id_proyectoRol to p_str_proRol.</summary>
        public string f_str_editarProyectorol(int id_proyectoRol, string p_str_proRol)
        {
            pro_rol t_obj_rol = new pro_rol(id_proyectoRol, id_usuarioActual);
            if (t_obj_rol.a_int_id == 0) return respuesta.fallo + "|No existe el rol " + id_proyectoRol;
            return fp_str_guardar(t_obj_rol, p_str_proRol);
        }

        /// <summary>Inserts a new row or updates a loaded one.</summary>
        private string fp_str_guardar(pro_rol p_obj_rol, string p_str_rol)
        {
            p_obj_rol.a_str_rol = p_str_rol;
            string t_str_error = p_obj_rol.a_int_id == 0 ? p_obj_rol.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid) : p_obj_rol.f_strActualizar();
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_rol.a_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
