/*
 * Checks that geo_ubicacion rows are stored either with coordinates and an object reference, or
 * with a code and no latitude.
 */
using System;
using System.Data;
using capadatos.samm_datos;
using renrevan;
using Xunit;

public class GeolocalizacionTests
{
    public GeolocalizacionTests() { BaseDatos.Nueva(); }

    [Fact]
    public void RegistrarUbicaciones()
    {
        IGeolocalizacion geo = FabricaGeolocalizacion.f_str_obtenerGeolocalizacion("01", 3);
        DateTime fecha = new DateTime(2024, 5, 6, 7, 8, 9);
        Assert.Equal("", geo.f_str_registrarUbicacion(4.5, -74.25, "doc_documento.ot", 7, fecha, out geo_ubicacion u));
        geo_ubicacion l = new geo_ubicacion(u.a_int_id, 3);
        // The ubicacion text is latitude and longitude joined by a URL-encoded space, and the eid
        // comes from the factory.
        Assert.Equal(("4.5%20-74.25", 4.5, -74.25, "doc_documento.ot", 7, fecha, "01"), (l.a_str_ubicacion, l.a_dbl_latitud, l.a_dbl_longitud, l.a_str_tabla, l.a_int_idObjeto, l.a_dat_fecha_fh, l.f_str_getEid()));
        Assert.Equal("", geo.f_str_registrarUbicacion(null, -74.25, "ter_sucursal", 0, fecha, "SUC-1"));
        // The overload with a null latitude stores a NULL ubicacion and latitude 0, and the test
        // reads its row by the next id.
        DataRow r = tablas.f_dtt_ejecutarcomando("select ubicacion, ubicacion_codigo, latitud, longitud from geo_ubicacion where id = " + (u.a_int_id + 1)).Rows[0];
        Assert.Equal((DBNull.Value, "SUC-1", 0.0, -74.25), (r[0], r[1], Convert.ToDouble(r[2]), Convert.ToDouble(r[3])));
    }
}
