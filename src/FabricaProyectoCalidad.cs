/*
 * Creates, edits, queries and deactivates quality records through pro_calidad. Create and edit
 * wrap the data layer's result as respuesta.ok + "|" + the id or respuesta.fallo + "|" + the
 * error; neither checks for duplicates or for the row's existence. Deactivation first checks that
 * the id exists, then clears linked intermediate-table rows after it succeeds.
 */
namespace renrevan
{
	using System;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Data;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaProyectoCalidad
	{
		public static IProyectoCalidad f_obj_crearproyectocalidad(int id_usuarioActual, String eid)
		{
			ProyectoCalidad calidad = new ProyectoCalidad(id_usuarioActual, eid);
			return calidad;
		}
	}

	internal class ProyectoCalidad : IProyectoCalidad
	{
		private int id_usuarioActual;
		private String eid;

		public ProyectoCalidad(int id_usuarioActual, String eid)
		{
			this.eid = eid;
			this.id_usuarioActual = id_usuarioActual;
		}

		/// <summary>
		/// Assigns only the quality name, not a_str_calidad_codigo; the code can be set afterwards
		/// through the edit. The new id is read from calidad after the insert.
		/// </summary>
		public string f_str_CrearCalidad(string p_str_crearcalidad)
		{
			string buffer = "";
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();

			pro_calidad calidad = new pro_calidad(this.id_usuarioActual);
			calidad.a_str_calidad = p_str_crearcalidad;
			buffer = calidad.f_strInsertar(licencia.f_str_obtenerLicencia(false), eid);


			if (buffer.Equals(""))
			{
				buffer = (respuesta.ok).ToString() + "|" + calidad.a_int_id.ToString();

			}
			else
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;
			}
			return buffer;
		}
		/// <summary>
		/// Updates the name and code of id_calidad with no existence check of its own, so a missing
		/// id shows up only as whatever error f_strActualizar returns.
		/// </summary>
		private string fp_str_editarCAlidad(int id_calidad, string p_str_calidad, string p_str_calidadCodigo)
		{
			string buffer = "";
			pro_calidad calidad_editar = new pro_calidad(id_calidad, this.id_usuarioActual);
			calidad_editar.a_str_calidad = p_str_calidad;
			calidad_editar.a_str_calidad_codigo = p_str_calidadCodigo;
			buffer = calidad_editar.f_strActualizar();
			if (buffer.Equals(""))
			{
				buffer = (respuesta.ok).ToString() + "|" + calidad_editar.a_int_id.ToString();

			}
			else
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;
			}


			return buffer;
		}

		/// <summary>
		/// Passes an empty order, with the filter and field list as given and this instance's eid.
		/// </summary>
		private DataTable fp_dtt_consultarcalidad(string p_str_consulta, string p_str_campos)
		{
			return pro_calidad.f_dttpro_calidades(p_str_consulta, "", p_str_campos, eid);
		}
		/// <summary>
		/// A missing id yields respuesta.fallo + "|El recurso no existe". buffer is empty only
		/// after f_strActivar succeeded, so recurso is non-null when the ok branch reads its id.
		/// </summary>
		private string fp_str_Desactivar(int p_int_id)
		{
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();

			string buffer = "";
			pro_calidad recurso = null;

			if (fp_dtt_consultarcalidad("id=" + p_int_id.ToString(), "").Rows.Count > 0)
			{
				recurso = new pro_calidad(p_int_id, this.id_usuarioActual);
				recurso.a_bol_active = false;
				buffer = recurso.f_strActivar();
			}
			else
			{
				buffer = "El recurso no existe";
			}

			if (!buffer.Equals(""))
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;

			}
			else
			{
				buffer = (respuesta.ok).ToString() + "|" + recurso.a_int_id.ToString();
				// Linked rows in intermediate tables are removed only after a successful
				// deactivation.
				samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_calidad", p_int_id, this.id_usuarioActual, eid);
			}
			return buffer;
		}

		string IProyectoCalidad.f_str_editarCAlidad(int id_calidad, string p_str_calidad, string p_str_calidadCodigo)
		{
			return fp_str_editarCAlidad(id_calidad, p_str_calidad, p_str_calidadCodigo);
		}

		public DataTable f_dtt_consultarCalidad(string p_str_consulta, string p_str_campos)
		{
			return fp_dtt_consultarcalidad(p_str_consulta, p_str_campos);
		}
		public string f_str_Desactivar(int p_int_id)
		{
			return fp_str_Desactivar(p_int_id);
		}
	}
}
