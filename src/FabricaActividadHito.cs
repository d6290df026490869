/*
 * Each call returns a fresh ActividadHito as IActividadHito, built from the current user id and
 * eid the caller passes.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaActividadHito
	{
		public static IActividadHito f_obj_crearActividadHito(int id_usuarioActual, String eid)
		{
			ActividadHito ActHito = new ActividadHito(id_usuarioActual, eid);
			return ActHito;
		}
	}
}
