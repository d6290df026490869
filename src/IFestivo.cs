using System;
using System.Data;

namespace renrevan
{
    /// <summary>
    /// Holiday lookups.
    /// </summary>
    public interface IFestivo
    {
        /// <summary>
        /// Método que valida si esta parametrizada una fecha en la tabla gen_festivo
        /// </summary>
        /// <param name="f_dat_fecha">Parámetro de fecha</param>
        /// <returns>true o false</returns>
        bool f_str_es_festivo(DateTime f_dat_fecha);

        /// <summary>
        /// Holidays between the two dates.
        /// </summary>
        DataTable f_dtt_festivosXrangofechas(DateTime p_dat_fecha_inicio, DateTime p_dat_fecha_fin);
    }
}
