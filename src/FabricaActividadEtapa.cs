/*
 * Each call returns a new ActividadEtapa, typed as IActividadEtapa, built from the given current
 * user id and eid.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadEtapa
	{
		public static IActividadEtapa f_obj_crearEtapa(int id_usuarioActual, String eid)
		{
			ActividadEtapa prproEtapa = new ActividadEtapa(id_usuarioActual, eid);
			return prproEtapa;
		}
	}
}
