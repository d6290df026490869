/*
 * Builds a location record for one object row from optional latitude and longitude, then inserts
 * it using the licence and the eid supplied when the instance was made. FabricaGeolocalizacion
 * creates a new Geolocalizacion for each call. Both public overloads go through the same builder
 * and return whatever the insert returns. One overload also hands back the built geo_ubicacion
 * through its out parameter.
 */
using capadatos.samm_datos;
using System;
using System.Web.Script.Serialization;

namespace renrevan
{
public class FabricaGeolocalizacion
{
	
	public static IGeolocalizacion f_str_obtenerGeolocalizacion(string p_str_eid, int p_int_usuarioactual)
	{
		return new Geolocalizacion(p_str_eid, p_int_usuarioactual);
	}
}
	internal class Geolocalizacion: IGeolocalizacion
	{
		private int t_int_usuarioActual=0;
		/// <summary>
		/// The licence is read once when the instance is created, and every insert from this
		/// instance reuses it.
		/// </summary>
		private string t_str_licencia = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
		private string t_str_eid = "";
		public Geolocalizacion(string p_str_eid, int p_int_usuarioactual) 
		{
			t_str_eid = p_str_eid;
			t_int_usuarioActual = p_int_usuarioactual;
        }
        #region fn
        /// <summary>
        /// p_dbl_y is stored as latitude and p_dbl_x as longitude. A null coordinate leaves that
        /// property untouched. An empty or null code leaves a_str_ubicacion_codigo unset.
        /// </summary>
        private geo_ubicacion fp_obj_registrarUbicacion(double? p_dbl_y, double? p_dbl_x, string p_str_tabla,int p_int_idobjeto,DateTime p_dat_fecha, string p_str_codigo=null) 
        {
            geo_ubicacion l_obj_ubicacion = new geo_ubicacion(t_int_usuarioActual);
            if (p_dbl_y != null) { l_obj_ubicacion.a_dbl_latitud = (double)p_dbl_y; }
            if (p_dbl_x != null) { l_obj_ubicacion.a_dbl_longitud = (double)p_dbl_x; }

            l_obj_ubicacion.a_int_idObjeto = p_int_idobjeto;
            l_obj_ubicacion.a_str_tabla = p_str_tabla;
            l_obj_ubicacion.a_dat_fecha_fh = p_dat_fecha;
            if (!string.IsNullOrEmpty(p_str_codigo))
            {
                l_obj_ubicacion.a_str_ubicacion_codigo = p_str_codigo;
            }
            // The text form is written only when both coordinates are present. G17 keeps full
            // double precision, and replacing commas keeps the decimal point as a dot in any
            // culture. The two values are joined by the URL-encoded space "%20", so y=4.5,
            // x=-74.25 gives "4.5%20-74.25".
            if (p_dbl_y != null && p_dbl_x != null) { l_obj_ubicacion.a_str_ubicacion = p_dbl_y?.ToString("G17").Replace(",", ".") + "%20" + p_dbl_x?.ToString("G17").Replace(",", ".");}
            return l_obj_ubicacion;
        }
        #endregion
        #region AP
        public string f_str_registrarUbicacion(double? p_dbl_y, double? p_dbl_x, string p_str_tabla, int p_int_idobjeto, DateTime p_dat_fecha,string p_str_codigo=null)
        {
           return fp_obj_registrarUbicacion(p_dbl_y, p_dbl_x, p_str_tabla, p_int_idobjeto, p_dat_fecha,p_str_codigo).f_strInsertar(t_str_licencia, t_str_eid);
        }
        /// <summary>
        /// Same as the other overload, but the caller also gets the record that was built, so it
        /// can read its properties after the insert.
        /// </summary>
        public string f_str_registrarUbicacion(double? p_dbl_y, double? p_dbl_x, string p_str_tabla, int p_int_idobjeto, DateTime p_dat_fecha,out geo_ubicacion p_obj_ubicacion, string p_str_codigo = null)
        {
            p_obj_ubicacion = fp_obj_registrarUbicacion(p_dbl_y, p_dbl_x, p_str_tabla, p_int_idobjeto, p_dat_fecha, p_str_codigo);
            return p_obj_ubicacion.f_strInsertar(t_str_licencia, t_str_eid);
        }
        #endregion
    }
}
