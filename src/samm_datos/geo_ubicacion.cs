using System;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Locations recorded for any object, named by its table and id (or its code).
    /// </summary>
    public class geo_ubicacion : tablaBase
    {
        public double a_dbl_latitud;
        public double a_dbl_longitud;
        public string a_str_ubicacion;
        public string a_str_ubicacion_codigo;
        public string a_str_tabla;
        public int a_int_idObjeto;
        public DateTime a_dat_fecha_fh;

        public geo_ubicacion(int p_int_idUsuario) : base("geo_ubicacion", p_int_idUsuario) { }
        public geo_ubicacion(int p_int_id, int p_int_idUsuario) : base("geo_ubicacion", p_int_id, p_int_idUsuario) { }
    }
}
