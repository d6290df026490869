namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class Fabricaproyectos
	{
		/// <summary>
		/// Builds the same deliverable component that FabricaEntregable hands out.
		/// </summary>
		public static IEntregable obtenerproyectoentregable(int id_usuarioActual, String eid)
		{
			Entregable entregable = new Entregable(id_usuarioActual, eid);
			return entregable;
		}

		/// <summary>
		/// Builds the same role component that FabricaRol hands out.
		/// </summary>
		public static IProyectoRol obtenerproyectorol(int id_usuarioActual, String eid)
		{
			ProyectoRol rol = new ProyectoRol(id_usuarioActual, eid);
			return rol;
		}
	}
}
