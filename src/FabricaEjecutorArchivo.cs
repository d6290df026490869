/*
 * Each call returns a new EjecutorArchivo, exposed through the ISeguimientoArchivo interface and
 * built from the user id and eid.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;

	public class FabricaEjecutorArchivo
	{
		public static ISeguimientoArchivo f_obj_obtenerEjecutorArchivo(int id_usuarioActual, String eid)
		{
			EjecutorArchivo res = new EjecutorArchivo(id_usuarioActual, eid);
			return res;
		}
	}
}
