using _capaDatos = capadatos.samm_datos;
using System;

namespace renrevan
{
    /// <summary>
    /// Records coordinates for any object, identified by table name and id.
    /// </summary>
    public interface IGeolocalizacion
    {
        /// <summary>
        /// Método que registra la ubicación de los objetos
        /// </summary>
        /// <param name="p_dbl_y">Coordenada Y</param>
        /// <param name="p_dbl_x">Coordenada X</param>
        /// <param name="p_str_codigo">Parametro opcional, se utiliza cuando no existe un id del objeto sobre el que se crea la ubicación, interpreta la información mediante el código de este</param>
        /// <returns>Mensaje de respuesta</returns>
        string f_str_registrarUbicacion(Nullable<double> p_dbl_y, Nullable<double> p_dbl_x, string p_str_tabla, int p_int_idobjeto, DateTime p_dat_fecha, string p_str_codigo = null);
        /// <summary>
        /// Same as the overload above, but also returns the created location through an out
        /// parameter. Both coordinates are nullable.
        /// </summary>
        string f_str_registrarUbicacion(Nullable<double> p_dbl_y, Nullable<double> p_dbl_x, string p_str_tabla, int p_int_idobjeto, DateTime p_dat_fecha, out _capaDatos.geo_ubicacion p_obj_ubicacion, string p_str_codigo = null);
    }
}
