namespace renrevan
{
	using System;
	using capadatos.samm_datos;

	public class FabricaSesionActividad
	{
		/// <summary>
		/// Returns a fresh session-activity component carrying the caller's user id and eid.
		/// </summary>
		public static ISesionActividad f_obj_obtenerSesionActividad(int id_usuarioActual, String eid)
		{
			SesionActividad sesionActividad = new SesionActividad(id_usuarioActual, eid);
			return sesionActividad;
		}
	}
}
