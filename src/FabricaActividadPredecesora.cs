/*
 * Each call returns a new ActividadPredecesora, exposed only as IActividadPredecesora and
 * constructed from the given current user id and eid.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadPredecesora
	{
		public static IActividadPredecesora f_obj_obtenerActividad_predecesora(int id_usuarioActual, String eid)
		{
			ActividadPredecesora actPred = new ActividadPredecesora(id_usuarioActual, eid);
			return actPred;
		}
	}
}
