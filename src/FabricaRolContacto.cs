namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaRolContacto
	{
		/// <summary>
		/// Each call builds its own role-contact component for the given user id and eid.
		/// </summary>
		public static IProyectoRolContacto obtenerRolContacto(int id_usuarioActual, String eid)
		{
			ProyectoRolContacto rolContacto = new ProyectoRolContacto(id_usuarioActual, eid);
			return rolContacto;
		}
	}
}
