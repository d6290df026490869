/*
 * Implements IGrupoSesion for session groups stored through pro_GrupoSesion. Create inserts a row
 * with a name and a code, and edit overwrites both on a given id. Both return respuesta.ok + "|" +
 * the row id or respuesta.fallo + "|" + the data layer's error text. Queries pass the filter and
 * field list straight to pro_GrupoSesion with an empty order and this instance's eid. Neither
 * create nor edit checks for duplicates or for the row's existence.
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

	internal class GrupoSesion : IGrupoSesion
	{
		/// <summary>
		/// Passed to every pro_GrupoSesion this class builds; eid scopes the insert and the
		/// queries.
		/// </summary>
		private int id_usuarioActual;
		private String eid;
		/// <summary>
		/// The insert is scoped by eid, and on success the id is read from gruposesion after the
		/// insert.
		/// </summary>
		private string fp_str_crear_gruposesion(string p_str_grupo_sesion, string p_str_gruposesion_codigo)
		{
			String buffer = "";
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
			pro_GrupoSesion gruposesion = new pro_GrupoSesion(this.id_usuarioActual);
			gruposesion.a_str_GrupoSesion = p_str_grupo_sesion;
			gruposesion.a_str_GrupoSesion_codigo = p_str_gruposesion_codigo;
			buffer = gruposesion.f_strInsertar(licencia.f_str_obtenerLicencia(false), eid);


			if (buffer.Equals(""))
			{
				buffer = (respuesta.ok).ToString() + "|" + gruposesion.a_int_id.ToString();

			}
			else
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;
			}
			return buffer;
		}
		public GrupoSesion(int id_usuarioActual, String eid)
		{
			this.eid = eid;
			this.id_usuarioActual = id_usuarioActual;
		}

		private DataTable fp_dtt_consultar_gruposesion(string filtro, string campos)
		{
			return pro_GrupoSesion.f_dttpro_GrupoSesiones(filtro, "", campos, eid);
		}

		/// <summary>
		/// The update takes no eid, so the row is chosen by id alone; a failed update returns
		/// respuesta.fallo with the error text.
		/// </summary>
		private string fp_str_editar_gruposesion(int id, string p_str_grupo_sesion, string p_str_gruposesion_codigo)
		{
			string buffer = "";
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
			pro_GrupoSesion gruposesion = new pro_GrupoSesion(id, this.id_usuarioActual);
			gruposesion.a_str_GrupoSesion = p_str_grupo_sesion;
			gruposesion.a_str_GrupoSesion_codigo = p_str_gruposesion_codigo;
			buffer = gruposesion.f_strActualizar();


			if (buffer.Equals(""))
			{
				buffer = (respuesta.ok).ToString() + "|" + gruposesion.a_int_id.ToString();

			}
			else
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;
			}
			return buffer;
		}
		string IGrupoSesion.f_str_crear_gruposesion(string p_str_grupo_sesion, string p_str_gruposesion_codigo)
		{
			return fp_str_crear_gruposesion(p_str_grupo_sesion, p_str_gruposesion_codigo);
		}

		/// <summary>
		/// This member returns a DataTable, despite its f_str prefix.
		/// </summary>
		DataTable IGrupoSesion.f_str_consultar_gruposesion(string filtro, string campos)
		{
			return fp_dtt_consultar_gruposesion(filtro, campos);
		}

		string IGrupoSesion.f_str_editar_gruposesion(int id, string p_str_grupo_sesion, string p_str_gruposesion_codigo)
		{
			return fp_str_editar_gruposesion(id, p_str_grupo_sesion, p_str_gruposesion_codigo);
		}
	}
}
