/*
 * Each call returns a fresh ActividadFactorExito as IActividadFactorExito, passing the given
 * current user id and eid to its constructor.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadFactorExito
	{
		public static IActividadFactorExito f_ob_obtener_actividad_factor_exito(int id_usuarioActual, String eid)
		{
			ActividadFactorExito res = new ActividadFactorExito(id_usuarioActual, eid);
			return res;
		}
	}
}
