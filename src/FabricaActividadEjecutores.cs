/*
 * Hands out IActividadEjecutores objects: each call creates a new ActividadEjecutores bound to the
 * given current user id and eid, with nothing cached.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadEjecutores
	{
		public static IActividadEjecutores f_obj_crearActEjec(int id_usuarioActual, String eid)
		{
			ActividadEjecutores actEjec = new ActividadEjecutores(id_usuarioActual, eid);
			return actEjec;
		}
	}
}
