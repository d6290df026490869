/*
 * Data holders without behavior for periodic maintenance planning under contracts: one set of
 * inputs for a plan, one row for projecting visits, and a bundle of the source tables.
 */
using System;
using System.Data;

namespace renrevan.Modelos.Contratos
{
    public class PlanMantenimientoPeriodicoModelo
    {
        public int m_int_idEquipo { get; set; }
        public int m_int_idContrato { get; set; }
        public int m_int_idTerceroProveedor { get; set; }
        public capadatos.samm_datos.cnt_contratoEquipo m_obj_contratoEquipo { get; set; }
        public int m_int_idCatalogo { get; set; }
        /// <summary>
        /// Frequency and business-day rule are enums here, while the projection row carries them as
        /// single Char values.
        /// </summary>
        public samm_logica.enu_frecuenciaGeneracion m_enu_tipoPeriodo { get; set; }
        public samm_logica.enu_diaHabil m_enu_diaHabil { get; set; }
        public int m_int_dia { get; set; }
        public DateTime m_dte_fechaInicial { get; set; }
        public double m_dbl_periodo { get; set; }
        public int m_int_estrategia { get; set; }
    }

    public class ProyectarVisitaPeriodicaModelo
    {
        /// <summary>
        /// Identifies contract, equipment, catalog entry and third party by text values
        /// (NumeroContrato, SerialEquipo, CodigoInventarioCatalogo, NitTercero) instead of the
        /// numeric ids used by the plan model.
        /// </summary>
        public int Orden { get; set; }
        public string NumeroContrato { get; set; }
        public string SerialEquipo { get; set; }
        public string CodigoInventarioCatalogo { get; set; }
        public Char TipoPeriodo { get; set; }
        public double Periodo { get; set; }
        public string NitTercero { get; set; }
        public DateTime FechaInicial { get; set; }
        /// <summary>
        /// The end date may be absent, while the start date is a plain DateTime.
        /// </summary>
        public DateTime? FechaFinal { get; set; }
        public Char DiaHabil { get; set; }
        public string Dia { get; set; }
        public int Estrategia { get; set; }
    }

    /// <summary>
    /// Agrupador de tablas donde están los datos para consumidos por los métodos
    /// </summary>
    public class TablasDatosProyectarVisitas
    {
        /// <summary>
        /// Each table is set independently and stays null until assigned.
        /// </summary>
        public DataTable m_dtt_contratos { get; set; }
        public DataTable m_dtt_equipos { get; set; }
        public DataTable m_dtt_terceros { get; set; }
        public DataTable m_dtt_catalogos { get; set; }
        public DataTable m_dtt_contratosEquipo { get; set; }
    }
}
