/*
 * Each call returns a new GrupoSesion as IGrupoSesion, holding the given current user id and eid
 * that its create, edit and query methods pass to pro_GrupoSesion.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaGrupoSesion
	{
		public static IGrupoSesion f_obtener_gruposesion(int id_usuarioActual, String eid)
		{
			GrupoSesion grupoSesion = new GrupoSesion(id_usuarioActual, eid);
			return grupoSesion;
		}
	}
}
