/*
 * Hands out IActividadCalidad objects: each call creates a new ActividadCalidad bound to the given
 * current user id and eid.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadCalidad
	{
		public static IActividadCalidad f_obj_obtener_actividad_calidad(int id_usuarioActual, String eid)
		{
			ActividadCalidad res = new ActividadCalidad(id_usuarioActual, eid);
			return res;
		}
	}
}
