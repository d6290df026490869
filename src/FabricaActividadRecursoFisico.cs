/*
 * Each call returns a new ActividadRecursoFisico, exposed as IActividadRecursoFisico and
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

	public class FabricaActividadRecursoFisico
	{
		public static IActividadRecursoFisico f_obj_crearActRecu(int id_usuarioActual, String eid)
		{
			ActividadRecursoFisico actrecu = new ActividadRecursoFisico(id_usuarioActual, eid);
			return actrecu;
		}
	}
}
