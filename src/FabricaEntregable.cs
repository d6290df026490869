/*
 * Each call returns a new Entregable as IEntregable, built from the given current user id and eid;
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

	public class FabricaEntregable
	{
		public static IEntregable f_obj_crearproyectoentregable(int id_usuarioActual, String eid)
		{
			Entregable pentregable = new Entregable(id_usuarioActual, eid);
			return pentregable;
		}
	}
}
