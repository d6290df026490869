using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using samm_logica;
using capadatos;
using capadatos.samm_datos;
using System.Threading.Tasks;
using renrevan.Modelos.Contratos;
using renrevan.Modelos.Documentos;

namespace renrevan
{
    /// <summary>
    /// Interfaz de las funciones de contrato
    /// </summary>
    public interface IContrato
    {
        // Funcion que permite proyectar las visitas periodicas de los planes de mantenimiento a partir de la fecha de inicio y fin de un documento
        Task<List<LogProyeccionVisitasPeriodicas>> f_proyectarVisitasPeriodicas(List<ProyectarVisitaPeriodicaModelo> p_obj_planesMantenimiento);

        /// <summary>
        /// Contract creation returns the stored entity through the out parameter.
        /// </summary>
        string f_str_crearContrato(JObject t_job_contratos, out cnt_contrato t_obj_contrato);

        /// <summary>
        /// Update passes the entity by ref so the caller's object is refreshed.
        /// </summary>
        string f_str_actualizarContrato(JObject t_job_contratos, ref cnt_contrato t_obj_contrato);
       
    }
}
