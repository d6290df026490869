namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaProyectoSucursal
	{
		/// <summary>
		/// Despite the f_str prefix this returns a component, bound to the given user id and eid.
		/// </summary>
		public static IProyectoSucursal f_str_obtenerProyectoSucursal(int id_usuarioActual, String eid)
		{
			ProyectoSucursal sucursal = new ProyectoSucursal(id_usuarioActual, eid);
			return sucursal;
		}
	}
}
