using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Contract for recording equipment variables.
    /// </summary>
    public interface IVariable
    {
        /// <summary>
        /// Método que registra los atributos de un equipo para SmartMining
        /// </summary>
        /// <param name="equipoAtributos">Tabla de relaciones entre un equipo y sus atributos</param>
        /// <param name="fecha_ff">Fecha fin del trabajo</param>
        /// <param name="equipo">Equipo</param>
        /// <param name="documento_ot">Número de orden de trabajo</param>
        /// <param name="reporteTecnico">Reporte del técnico</param>
        /// <param name="horometro">Horometro actual</param>
        string f_str_registrarVariable(DataTable equipoAtributos, DateTime fecha_ff, string equipo, string documento_ot, string reporteTecnico, double horometro);
    }
}
