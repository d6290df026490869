/*
 * Maintains the active work schedule of a project, made of eight day strings, p_str_lunes through
 * p_str_festivos. The create method works as an upsert: it looks up the project's active schedule
 * and inserts one when none is found. Otherwise it updates that schedule, or deactivates it when
 * every day is "no". Results are respuesta.ok + "|" + the schedule id or respuesta.fallo + "|" +
 * the data layer's error. Queries go straight to pro_horarioProyecto with this instance's eid.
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

	public class FabricaHorarioTrabajoProyecto
	{
		public static IHorarioTrabajoProyecto f_obj_horarioTrabajoProyecto(int id_usuarioActual, String eid)
		{
			HorarioTrabajoProyecto horario = new HorarioTrabajoProyecto(id_usuarioActual, eid);
			return horario;
		}
	}

	internal class HorarioTrabajoProyecto : IHorarioTrabajoProyecto
	{
		/// <summary>
		/// Passed to every pro_horarioProyecto built here; eid scopes the queries and the insert.
		/// </summary>
		private int id_usuarioActual;
		private String eid;

		public HorarioTrabajoProyecto(int id_usuarioActual, String eid)
		{
			this.eid = eid;
			this.id_usuarioActual = id_usuarioActual;
		}

		#region implementacion IHorarioTrabajoProyecto
		/// <summary>
		/// Takes the filter text as given and passes an empty order.
		/// </summary>
		private DataTable fp_dtt_consultar_horario_trabajo_proyecto(string p_str_consulta, string p_str_campos)
		{
			return pro_horarioProyecto.f_dttpro_horarioProyectos(p_str_consulta, "", p_str_campos, eid);
		}

		string IHorarioTrabajoProyecto.f_str_crear_horarioTrabajoProyecto(int p_int_idproyecto, string p_str_lunes, string p_str_martes, string p_str_miercoles, string p_str_jueves, string p_str_viernes, string p_str_sabado, string p_str_domingo, string p_str_festivos)
		{
			return fp_str_crear_horarioTrabajoProyecto(p_int_idproyecto, p_str_lunes, p_str_martes, p_str_miercoles, p_str_jueves, p_str_viernes, p_str_sabado, p_str_domingo, p_str_festivos);
		}



		DataTable IHorarioTrabajoProyecto.f_dtt_consultar_horario_trabajo_proyecto(string p_str_consulta, string p_str_campos)
		{
			return fp_dtt_consultar_horario_trabajo_proyecto(p_str_consulta, p_str_campos);
		}
		#endregion

		private string fp_str_crear_horarioTrabajoProyecto(int p_int_idproyecto, string p_str_lunes, string p_str_martes, string p_str_miercoles, string p_str_jueves, string p_str_viernes, string p_str_sabado, string p_str_domingo, string p_str_festivos)
		{

			string buffer = "";
			// Only active rows of the project are counted, so once a schedule has been
			// deactivated, the next call inserts a new row instead of reviving the old one.
			DataTable horario = pro_horarioProyecto.f_dttpro_horarioProyectos("[id_documento.proyecto]=" + p_int_idproyecto.ToString() + " and active = 1", "", "", eid);

			// Creation happens even when every day is "no"; the all-"no" test applies only to an
			// existing schedule.
			if (horario.Rows.Count <= 0)
			{
				ILicencia licencia = FabricaLicencia.f_obj_obtenerLicencia();
				pro_horarioProyecto horario_crear = new pro_horarioProyecto(id_usuarioActual);

				horario_crear.a_int_id_documento_proyecto = p_int_idproyecto;
				horario_crear.a_str_lunes = p_str_lunes;
				horario_crear.a_str_martes = p_str_martes;
				horario_crear.a_str_miercoles = p_str_miercoles;
				horario_crear.a_str_jueves = p_str_jueves;
				horario_crear.a_str_viernes = p_str_viernes;
				horario_crear.a_str_sabado = p_str_sabado;
				horario_crear.a_str_domingo = p_str_domingo;
				horario_crear.a_str_festivos = p_str_festivos;

				// This insert asks the license with true, while the other inserts in these files
				// pass false.
				buffer = horario_crear.f_strInsertar(licencia.f_str_obtenerLicencia(true), eid);

				if (buffer.Equals(""))
				{
					buffer = (respuesta.ok).ToString() + "|" + horario_crear.a_int_id.ToString();

				}
				else
				{
					buffer = (respuesta.fallo).ToString() + "|" + buffer;
				}

			}
			else
			{
				// If more than one active row matches, only the first row's id is used.
				pro_horarioProyecto horario_editar = new pro_horarioProyecto(int.Parse(horario.Rows[0]["id"].ToString()), this.id_usuarioActual);

				// Equals is called on each day string, so none may be null when a schedule exists.
				// The comparison is exact and case-sensitive, so "No" does not count as "no".
				if (p_str_lunes.Equals("no") && p_str_martes.Equals("no") && p_str_miercoles.Equals("no") && p_str_jueves.Equals("no") && p_str_viernes.Equals("no") && p_str_sabado.Equals("no") && p_str_domingo.Equals("no") && p_str_festivos.Equals("no"))
				{

					// Deactivation returns early and leaves the stored day values as they were.
					horario_editar.a_bol_active = false;
					buffer = horario_editar.f_strActivar();
					if (buffer.Equals(""))
					{
						return buffer = (respuesta.ok).ToString() + "|" + horario_editar.a_int_id.ToString();
					}
					else
					{
						return buffer = (respuesta.fallo).ToString() + "|" + buffer;
					}
				}
				else
				{
					// The project id is written again even though the row was found by it.
					horario_editar.a_int_id_documento_proyecto = p_int_idproyecto;
					horario_editar.a_str_lunes = p_str_lunes;
					horario_editar.a_str_martes = p_str_martes;
					horario_editar.a_str_miercoles = p_str_miercoles;
					horario_editar.a_str_jueves = p_str_jueves;
					horario_editar.a_str_viernes = p_str_viernes;
					horario_editar.a_str_sabado = p_str_sabado;
					horario_editar.a_str_domingo = p_str_domingo;
					horario_editar.a_str_festivos = p_str_festivos;

					buffer = horario_editar.f_strActualizar();
					if (buffer.Equals(""))
					{
						buffer = (respuesta.ok).ToString() + "|" + horario_editar.a_int_id.ToString();

					}
					else
					{
						buffer = (respuesta.fallo).ToString() + "|" + buffer;
					}
				}
			}



			return buffer;

		}
	}
}
