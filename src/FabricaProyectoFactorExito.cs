namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaProyectoFactorExito
	{
		/// <summary>
		/// Each call builds a separate success-factor component for the given user id and eid.
		/// </summary>
		public static IProyectoFactorExito f_obj_crearfactorexito(int id_usuarioActual, String eid)
		{
			ProyectoFactorExito factorExito = new ProyectoFactorExito(id_usuarioActual, eid);
			return factorExito;
		}
	}
}
