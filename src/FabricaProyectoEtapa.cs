namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaProyectoEtapa
	{
		/// <summary>
		/// Returns a new stage component bound to the caller's user id and eid.
		/// </summary>
		public static IProyectoEtapa f_obj_obtenerEtapa(int id_usuarioActual, String eid)
		{
			ProyectoEtapa etapa = new ProyectoEtapa(id_usuarioActual, eid);
			return etapa;
		}
	}
}
