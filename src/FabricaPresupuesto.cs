/*
 * Creates, edits and queries project budgets through pro_presupuesto for the company given by eid.
 * Creation refuses a code that is already stored, and editing refuses an id that does not exist.
 * Both return the data layer's raw text ("" on success) or their own message, with no ok or fallo
 * prefix and no new id.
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

	public class FabricaPresupuesto
	{
		public static IPresupuesto f_obj_crearproyectopresupuesto(int id_usuarioActual, String eid)
		{
			Presupuesto presupuesto = new Presupuesto(id_usuarioActual, eid);
			return presupuesto;
		}
	}

	/// <summary>
	/// Keeps only the user id and eid; every write builds a fresh pro_presupuesto.
	/// </summary>
	internal class Presupuesto : IPresupuesto
	{
		private int id_usuarioActual;
		private String eid;

		public Presupuesto(int id_usuarioActual, String eid)
		{
			this.eid = eid;
			this.id_usuarioActual = id_usuarioActual;
		}

		/// <summary>
		/// Doubles single quotes so a code such as a'b becomes a''b inside the quoted filter; null
		/// stays null.
		/// </summary>
		private static string fp_str_escaparComillas(string valor)
		{
			return valor == null ? null : valor.Replace("'", "''");
		}

		/// <summary>
		/// A successful creation returns "" without the new id, so the caller gets no id back from
		/// this method.
		/// </summary>
		private string fp_str_CrearProyectoPresupuesto(string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal)
		{
			string buffer = "";

			// A budget code that already exists in the company blocks creation, so codes are unique
			// in the company.
			if (fp_dtt_ConsultarPresupuesto("presupuesto_codigo='" + fp_str_escaparComillas(p_str_presupuesto_codigo) + "'", "", "").Rows.Count == 0)
			{

				ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
				buffer = new pro_presupuesto(this.id_usuarioActual) { a_str_presupuesto = p_str_presupuesto, a_str_presupuesto_codigo = p_str_presupuesto_codigo, a_int_presupuestoAsignado = p_int_presupuestoAsignado, a_dbl_porcentajeProyectoTotal = p_dbl_porcentajeProyectoTotal }.f_strInsertar(licencia.f_str_obtenerLicencia(false), eid);
			}
			else
			{
				buffer = "El presupuesto ya existe";
			}

			return buffer;
		}
		/// <summary>
		/// The data layer takes its arguments as filtro, orden, campos, with the order before the
		/// field list, so the last two are swapped when forwarded.
		/// </summary>
		private DataTable fp_dtt_ConsultarPresupuesto(string filtro, string campos, string orden)
		{


			// Queries this instance's company (eid).
			return pro_presupuesto.f_dttpro_presupuestos(filtro, orden, campos, eid);
		}

		/// <summary>
		/// Replaces all four fields of the budget with the given id. The new code is not checked
		/// for duplicates here, so an edit can set any code.
		/// </summary>
		private string fp_str_EditarProyectoPresupuesto(int id_presupuesto, string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal)
		{
			string buffer = "";

			ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();

			// Existence is checked by id_presupuesto, so the record's code may change.
			if (fp_dtt_ConsultarPresupuesto("id=" + id_presupuesto, "", "").Rows.Count > 0)
			{
				// The update's error text, or "" when it succeeds.
				buffer = new pro_presupuesto(id_presupuesto, this.id_usuarioActual) { a_str_presupuesto = p_str_presupuesto, a_str_presupuesto_codigo = p_str_presupuesto_codigo, a_int_presupuestoAsignado = p_int_presupuestoAsignado, a_dbl_porcentajeProyectoTotal = p_dbl_porcentajeProyectoTotal }.f_strActualizar();
			}
			else
			{
				buffer = "No existe el presupuesto";
			}

			return buffer;
		}

		/// <summary>
		/// These public wrappers add no checks of their own and call the private methods above.
		/// </summary>
		public string f_str_CrearProyectoPresupuesto(string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal)
		{
			return this.fp_str_CrearProyectoPresupuesto(p_str_presupuesto, p_str_presupuesto_codigo, p_int_presupuestoAsignado, p_dbl_porcentajeProyectoTotal);
		}
		public DataTable f_dtt_ConsultarPresupuesto(string filtro, string campos, string orden)
		{
			return this.fp_dtt_ConsultarPresupuesto(filtro, campos, orden);
		}

		public string f_str_EditarProyectoPresupuesto(int id_presupuesto, string p_str_presupuesto, string p_str_presupuesto_codigo, int p_int_presupuestoAsignado, double p_dbl_porcentajeProyectoTotal)
		{
			return this.fp_str_EditarProyectoPresupuesto(id_presupuesto, p_str_presupuesto, p_str_presupuesto_codigo, p_int_presupuestoAsignado, p_dbl_porcentajeProyectoTotal);
		}
	}
}
