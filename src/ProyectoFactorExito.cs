using System;
using System.Data;
using capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// Success factors of projects (pro_factorexito), each on the project document its code
    /// ("prefijo-número", as the milestones take it) names. FabricaProyectoFactorExito hands it out.
    /// Results are "ok|id" or "fallo|mensaje".
    /// </summary>
    internal class ProyectoFactorExito : IProyectoFactorExito
    {
        private readonly int id_usuarioActual;
        private readonly string eid;

        public ProyectoFactorExito(int id_usuarioActual, string eid)
        {
            this.id_usuarioActual = id_usuarioActual;
            this.eid = eid;
        }

        /// <summary>Creates the success factor on project p_str_documento (its code); an unknown project is refused.</summary>
        public string f_str_crearfactorexito(string p_str_factorexito, string p_str_documento)
        {
            return fp_str_guardar(new pro_factorexito(id_usuarioActual), p_str_factorexito, p_str_documento, null);
        }

        public DataTable f_dtt_consultarfactorexito(string p_str_consulta, string p_str_campos)
        {
            return pro_factorexito.f_dttpro_factorexitos(p_str_consulta, "", p_str_campos, eid);
        }

        /// <summary>Rewrites success factor id_factorExito, with its code, on project p_id_documento (its code).</summary>
        public string f_str_editarFactorExito(int id_factorExito, string p_str_factorexito, string p_id_documento, string p_str_factorExitoCodigo)
        {
            pro_factorexito t_obj_factor = new pro_factorexito(id_factorExito, id_usuarioActual);
            if (t_obj_factor.a_int_id == 0) return respuesta.fallo + "|No existe el factor de éxito " + id_factorExito;
            return fp_str_guardar(t_obj_factor, p_str_factorexito, p_id_documento, p_str_factorExitoCodigo);
        }

        /// <summary>Deactivates the success factor and removes the links of activities to it.</summary>
        public string f_str_Desactivar(int p_int_id)
        {
            pro_factorexito t_obj_factor = new pro_factorexito(p_int_id, id_usuarioActual);
            if (t_obj_factor.a_int_id == 0) return respuesta.fallo + "|El recurso no existe";
            t_obj_factor.a_bol_active = false;
            string t_str_error = t_obj_factor.f_strActivar();
            if (t_str_error != "") return respuesta.fallo + "|" + t_str_error;
            samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_factorexito", p_int_id, id_usuarioActual, eid);
            return respuesta.ok + "|" + p_int_id;
        }

        /// <summary>Inserts a new row or updates a loaded one; a null code leaves the row's code as it is.</summary>
        private string fp_str_guardar(pro_factorexito p_obj_factor, string p_str_factorexito, string p_str_documento, string p_str_codigo)
        {
            int t_int_proyecto = new DocumentoProyecto(id_usuarioActual, eid, "").f_int_obtenerID(p_str_documento ?? "");
            if (t_int_proyecto <= 0) return respuesta.fallo + "|El proyecto no existe";
            p_obj_factor.a_str_factorexito = p_str_factorexito;
            p_obj_factor.a_int_id_documento_proyecto = t_int_proyecto;
            if (p_str_codigo != null) p_obj_factor.a_str_factorexito_codigo = p_str_codigo;
            string t_str_error = p_obj_factor.a_int_id == 0 ? p_obj_factor.f_strInsertar(FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false), eid) : p_obj_factor.f_strActualizar();
            return t_str_error == "" ? respuesta.ok + "|" + p_obj_factor.a_int_id : respuesta.fallo + "|" + t_str_error;
        }
    }
}
