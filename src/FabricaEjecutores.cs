/*
 * Each call returns a new Ejecutores as IEjecutores, built from the given current user id and eid;
 * no instance is reused.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaEjecutores
	{
		public static IEjecutores f_obj_crearEjecutor(int id_usuarioActual, String eid)
		{
			Ejecutores ejecutores = new Ejecutores(id_usuarioActual, eid);
			return ejecutores;
		}
	}
}
