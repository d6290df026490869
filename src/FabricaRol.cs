namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaRol
	{
		/// <summary>
		/// Returns a new role component per call, bound to the given user id and eid.
		/// </summary>
		public static IProyectoRol f_obj_obtener_proyectorol(int id_usuarioActual, String eid)
		{
			ProyectoRol rol = new ProyectoRol(id_usuarioActual, eid);
			return rol;
		}
	}
}
