/*
 * Manages project milestones stored through pro_hito: FabricaHito creates a ProyectoHito bound to
 * a current user id and eid, and callers work with it mainly through IHito. Create and edit first
 * resolve the project code to an id with DocumentoProyecto and do nothing when that id is not
 * positive. Delete goes through deactivation, which marks the row inactive and then clears linked
 * rows from intermediate tables. Several write methods turn the data layer's result ("" on
 * success, otherwise an error text) into respuesta.ok + "|" + the row id or respuesta.fallo + "|"
 * + the text; the others return the raw result.
 */
namespace renrevan
{
	using System;
	using System.Collections;
	using System.Data;
	using Microsoft.VisualBasic.CompilerServices;
	using capadatos.samm_datos;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using Newtonsoft.Json;

	public class FabricaHito
	{
		public static IHito f_obj_crearproyectohito(int id_usuarioActual, String eid)
		{
			ProyectoHito hito = new ProyectoHito(id_usuarioActual, eid);
			return hito;
		}
	}

	/// <summary>
	/// Holds only the user id and eid given at construction; each call builds fresh pro_hito,
	/// DocumentoProyecto or license objects, so an instance carries no other state between calls.
	/// </summary>
	internal class ProyectoHito : IHito, InterpreteId
	{
		/// <summary>
		/// Passed to every pro_hito and DocumentoProyecto this class creates, and to the
		/// intermediate-table cleanup.
		/// </summary>
		private int id_usuarioActual;
		/// <summary>
		/// Scopes every query, insert, DocumentoProyecto lookup and cleanup here; updates and
		/// activations through pro_hito take no eid.
		/// </summary>
		private String eid;
		/// <summary>
		/// Inserts a milestone that carries only its name, with no project check and no duplicate
		/// check. It returns the insert's raw result, "" on success, with no ok or fallo prefix and
		/// no new id.
		/// </summary>
		public string f_str_crearProyectoHito(string p_str_crarproyectohito)
		{

			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();

			return new pro_hito(this.id_usuarioActual) { a_str_hito = p_str_crarproyectohito }.f_strInsertar(licencia.f_str_obtenerLicencia(false), eid);
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
		/// it's becomes it''s. Null stays null.
		/// </summary>
		private static string fp_str_escaparComillas(string valor)
		{
			return valor == null ? null : valor.Replace("'", "''");
		}

		/// <summary>
		/// The duplicate check filters on the name alone, so a name already stored for any project
		/// blocks creation. Results are "El proyecto no existe" (with no prefix) when the project
		/// does not resolve, respuesta.fallo + "|" + the duplicate message or insert error, or
		/// respuesta.ok + "|" + the id read from hitos after the insert.
		/// </summary>
		private string fp_str_CrearHito(string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion)
		{
			pro_hito hitos = null;
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
			String buffer = "";

			DocumentoProyecto docpro = new DocumentoProyecto(this.id_usuarioActual, eid, "");
			int id_proyecto = docpro.f_int_obtenerID(p_str_documento_proyecto);

			// A value of 0 or less means the project code did not resolve to a project.
			if (docpro.f_int_obtenerID(p_str_documento_proyecto) > 0)
			{

				if (fp_dtt_ConsultarHito("hito='" + fp_str_escaparComillas(p_str_hito) + "'", "", "").Rows.Count == 0)
				{
					hitos = new pro_hito(this.id_usuarioActual);
					hitos.a_str_hito = p_str_hito;
					hitos.a_str_hito_codigo = p_str_hito_codigo;
					hitos.a_int_id_documento_proyecto = id_proyecto;
					hitos.a_dat_fecha_planeada = p_dat_fecha_planeada;
					hitos.a_dat_fecha_proyectada = p_dat_fecha_proyectada;
					hitos.a_dat_fecha_real = p_dat_fecha_real;
					hitos.a_str_Descripcion = p_str_Descripcion;
					buffer = hitos.f_strInsertar(licencia.f_str_obtenerLicencia(false), eid);
				}
				else
				{
					buffer = "el Hito ya existe, debe tener otro nombre";
				}

				// buffer can only be empty when the insert ran and succeeded, because the
				// duplicate branch always sets a message, so hitos is non-null whenever the ok
				// branch reads its id.
				if (buffer.Equals(""))
				{
					buffer = (respuesta.ok).ToString() + "|" + hitos.a_int_id.ToString();

				}
				else
				{
					buffer = (respuesta.fallo).ToString() + "|" + buffer;
				}

			}
			else
			{
				buffer = "El proyecto no existe";
			}
			return buffer;

		}
		public ProyectoHito(int id_usuarioActual, String eid)
		{
			this.eid = eid;
			this.id_usuarioActual = id_usuarioActual;
		}
		/// <summary>
		/// Forwards the arguments as filtro, orden, campos, eid: the data layer takes the order
		/// before the field list, the reverse of this method's parameters.
		/// </summary>
		private DataTable fp_dtt_ConsultarHito(string filtro, string campos, string orden)
		{


			return pro_hito.f_dttpro_hitos(filtro, orden, campos, eid);
		}


		/// <summary>
		/// Expects a project code of the form PREFIX-NUMBER. For "PRY-42", the prefix PRY is
		/// escaped and quoted, 42 is parsed with the invariant culture, and the method returns the
		/// milestones whose [id_documento.proyecto] is an active doc_documento row with that prefix
		/// and number. Segments after a second "-" are ignored, so "A-1-2" uses 1. A code without
		/// "-" throws IndexOutOfRangeException, and a non-integer number part throws
		/// FormatException. Only the number part is trimmed.
		/// </summary>
		private DataTable fp_dtt_ListChek(string p_str_documento_proyecto)
		{

			long numero = long.Parse(p_str_documento_proyecto.Split("-".ToCharArray())[1].Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
			return this.fp_dtt_ConsultarHito("[id_documento.proyecto] in(select id from doc_documento where active=1 and prefijo='" + fp_str_escaparComillas(p_str_documento_proyecto.Split("-".ToCharArray())[0]) + "' and documento_numero=" + numero.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")", "", "");
		}


		/// <summary>
		/// Overwrites every field of milestone id_hito, including moving it to the project the code
		/// resolves to. Unlike creation, it does no name check and adds no ok or fallo prefix; it
		/// returns the bare "El proyecto no existe" when the code does not resolve.
		/// </summary>
		private string fp_str_Editar(int id_hito, string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion)
		{

			DocumentoProyecto docpro = new DocumentoProyecto(this.id_usuarioActual, eid, "");
			int id_documento_proyecto = docpro.f_int_obtenerID(p_str_documento_proyecto);

			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
			String buffer = "";

			if (docpro.f_int_obtenerID(p_str_documento_proyecto) > 0)
			{

				// On a found project this method returns the update's error text, or "" when it
				// succeeds.
				buffer = new pro_hito(id_hito, this.id_usuarioActual) { a_str_hito = p_str_hito, a_str_hito_codigo = p_str_hito_codigo, a_int_id_documento_proyecto = id_documento_proyecto, a_dat_fecha_planeada = p_dat_fecha_planeada, a_dat_fecha_proyectada = p_dat_fecha_proyectada, a_dat_fecha_real = p_dat_fecha_real, a_str_Descripcion = p_str_Descripcion }.f_strActualizar();
			}
			else
			{
				buffer = "El proyecto no existe";

			}
			return buffer;
		}
		/// <summary>
		/// Takes the project as a numeric id string parsed with int.Parse and returns "" or the
		/// update's error text.
		/// </summary>
		private string fp_str_MarcarHitoCompletado(int p_int_id, string p_str_hito, string p_str_documento_proyecto, DateTime p_dat_fecha_real, string descripcion, bool p_bol_completado)
		{

			return new pro_hito(p_int_id, this.id_usuarioActual) { a_str_hito = p_str_hito, a_int_id_documento_proyecto = int.Parse(p_str_documento_proyecto), a_dat_fecha_real = p_dat_fecha_real, a_bol_Completado = p_bol_completado, a_str_Descripcion = descripcion }.f_strActualizar();
		}

		/// <summary>
		/// Existence is tested by a filter on id alone before the row is deactivated through
		/// f_strActivar with a_bol_active set to false. A missing id gives respuesta.fallo + "|El
		/// recurso no existe".
		/// </summary>
		private string fp_str_Desactivar(int p_int_id)
		{
			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();

			string buffer = "";
			pro_hito recurso = null;

			if (fp_dtt_ConsultarHito("id=" + p_int_id.ToString(), "", "").Rows.Count > 0)
			{
				recurso = new pro_hito(p_int_id, this.id_usuarioActual);
				recurso.a_bol_active = false;
				// A failed activation is reported as "fallo|" with its error text.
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
				// buffer is empty only after f_strActivar succeeded, so recurso is set here. The
				// linked intermediate-table rows are cleared only after a successful deactivation,
				// which leaves them in place when deactivation fails.
				buffer = (respuesta.ok).ToString() + "|" + recurso.a_int_id.ToString();
				samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_hito", p_int_id, this.id_usuarioActual, eid);
			}
			return buffer;
		}

		public DataTable f_dtt_ListChek(string p_str_documento_proyecto)
		{
			return this.fp_dtt_ListChek(p_str_documento_proyecto);
		}

		public string f_str_MarcarHitoCompletado(int p_int_id, string p_str_hito, string p_str_documento_proyecto, DateTime p_dat_fecha_real, string p_str_descripcion, bool p_bol_completado)
		{
			return this.fp_str_MarcarHitoCompletado(p_int_id, p_str_hito, p_str_documento_proyecto, p_dat_fecha_real, p_str_descripcion, p_bol_completado);
		}
		public string f_str_Desactivar(int p_int_id)
		{
			return this.fp_str_Desactivar(p_int_id);
		}
		#region Implementacion IProyHitos
		/// <summary>
		/// These explicit IHito members are reachable only through an IHito reference, and each one
		/// forwards to a private method of this class.
		/// </summary>
		string IHito.f_str_CrearHito(string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion)
		{
			return this.fp_str_CrearHito(p_str_hito, p_str_hito_codigo, p_str_documento_proyecto, p_dat_fecha_planeada, p_dat_fecha_proyectada, p_dat_fecha_real, p_str_Descripcion);
		}

		DataTable IHito.f_dtt_ConsultarHito(string filtro, string campos, string orden)
		{
			return this.fp_dtt_ConsultarHito(filtro, campos, orden);
		}


		string IHito.f_str_EditarHito(int id_hito, string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion)
		{
			return this.fp_str_Editar(id_hito, p_str_hito, p_str_hito_codigo, p_str_documento_proyecto, p_dat_fecha_planeada, p_dat_fecha_proyectada, p_dat_fecha_real, p_str_Descripcion);
		}

		/// <summary>
		/// Deletes the active milestone of that name of the project (its code) the way the class
		/// deletes elsewhere: it is deactivated (fp_str_Desactivar); "fallo|El hito no existe" otherwise.
		/// </summary>
		string IHito.f_str_BorrarHito(string p_str_hito, string p_str_documento_proyecto)
		{
			// The project code is resolved first; this query binds the name and project id as @p0
			// and @p1 rather than splicing them into the filter text.
			int id_proyecto = new DocumentoProyecto(this.id_usuarioActual, eid, "").f_int_obtenerID(p_str_documento_proyecto);
			DataTable hitos = tablaBase.f_dtt_consultar("pro_hito", "hito = @p0 and [id_documento.proyecto] = @p1 and active = 1", "", "id", eid, p_str_hito, id_proyecto);
			// If several active rows share the name in the project, only the first row's id is
			// deactivated.
			return hitos.Rows.Count == 0 ? (respuesta.fallo).ToString() + "|El hito no existe" : this.fp_str_Desactivar(Convert.ToInt32(hitos.Rows[0]["id"]));
		}

		DataTable IHito.f_dtt_ListChek(string p_str_documento_proyecto)
		{
			return this.fp_dtt_ListChek(p_str_documento_proyecto);
		}
		#endregion
		string IHito.completar_hito(int p_int_id_hito, int p_int_completado, DateTime p_dat_fecha_real)
		{
			return this.fp_completar_hito(p_int_id_hito, p_int_completado, p_dat_fecha_real);
		}

		/// <summary>
		/// Updates only the completed flag and the real date. Convert.ToBoolean maps 0 to false and
		/// any other integer, such as 2 or -1, to true. It returns respuesta.ok + "|" + the id, or
		/// respuesta.fallo + "|" + the update error.
		/// </summary>
		private string fp_completar_hito(int p_int_id_hito, int p_int_completado, DateTime p_dat_fecha_real)
		{
			string buffer = "";
			pro_hito hito = new pro_hito(p_int_id_hito, this.id_usuarioActual);

			hito.a_bol_Completado = Convert.ToBoolean(p_int_completado);
			hito.a_dat_fecha_real = p_dat_fecha_real;

			buffer = hito.f_strActualizar();


			if (buffer.Equals(""))
			{
				buffer = (respuesta.ok).ToString() + "|" + hito.a_int_id.ToString();
			}
			else
			{
				buffer = (respuesta.fallo).ToString() + "|" + buffer;
			}
			return buffer;
		}

		#region implementacion InterpreteId
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_lis_obtenerID(ArrayList)'
		/// <summary>
		/// f_lis_obtenerID, f_lis_obtenerIdentificador and f_str_obtenerIdentificador always throw
		/// NotSupportedException; f_int_obtenerID is the only InterpreteId member that does work.
		/// </summary>
		public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_lis_obtenerID(ArrayList)'
		{
			throw new NotSupportedException();
		}

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_lis_obtenerIdentificador(ArrayList)'
		public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_lis_obtenerIdentificador(ArrayList)'
		{
			throw new NotSupportedException();
		}
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_int_obtenerID(string)'
		public int f_int_obtenerID(string identificador)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_int_obtenerID(string)'
		{

			// Looks the value up in column hito_codigo of table pro_hito through ConsultaBD;
			// unlike the other queries in this class, it passes no eid.
			return new ConsultaBD().f_int_buscarValor("hito_codigo", identificador, "pro_hito");
		}
#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_obtenerIdentificador(int)'
		public string f_str_obtenerIdentificador(int ID)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_obtenerIdentificador(int)'
		{
			throw new NotSupportedException();
		}

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_BorrarHito(string, string)'
		/// <summary>
		/// Always throws. A call through a ProyectoHito-typed reference reaches this method, while
		/// a call through IHito reaches the explicit IHito.f_str_BorrarHito, which does the
		/// deactivation.
		/// </summary>
		public string f_str_BorrarHito(string p_str_hito, string p_str_documento_proyecto)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_BorrarHito(string, string)'
		{
			throw new NotSupportedException();
		}

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_EditarHito(string, string, string, DateTime, DateTime, DateTime, string, string)'
		/// <summary>
		/// Takes an eid and no milestone id, and always throws; edits go through
		/// IHito.f_str_EditarHito, which takes the id.
		/// </summary>
		public string f_str_EditarHito(string p_str_hito, string p_str_hito_codigo, string p_str_documento_proyecto, DateTime p_dat_fecha_planeada, DateTime p_dat_fecha_proyectada, DateTime p_dat_fecha_real, string p_str_Descripcion, string p_str_eid)
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member 'ProyectoHito.f_str_EditarHito(string, string, string, DateTime, DateTime, DateTime, string, string)'
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
