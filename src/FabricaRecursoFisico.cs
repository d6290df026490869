namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaRecursoFisico
	{
		/// <summary>
		/// Returns a fresh physical-resource component for the given user id and eid.
		/// </summary>
		public static IRecursoFisico f_obj_crearRecursofisico(int id_usuarioActual, String eid)
		{
			RecursoFisico recurso = new RecursoFisico(id_usuarioActual, eid);
			return recurso;
		}
	}
}
