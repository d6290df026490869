namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaReporteActividad
	{
		/// <summary>
		/// Builds a new activity-report component scoped to the caller's user id and eid.
		/// </summary>
		public static IReporteActividad f_obj_obtenerReporteActividad(int id_usuarioActual, String eid)
		{
			ReporteActividad reporte = new ReporteActividad(id_usuarioActual, eid);
			return reporte;
		}
	}
}
