/*
 * Projects maintenance visits for contract-equipment links and stores them. The batch path loads
 * the contract, equipment, catalog, third-party and link tables once. It then handles the plans in
 * parallel: for each plan it resolves ids, reuses or creates the link, inactivates older
 * configurations for the same tempario, inserts a cnt_configContrato, computes weekly or monthly
 * dates, and queues cnt_visitaFija objects in a shared list that a background task inserts and
 * logs. The older path, entered through s_ajustarCronograma or f_str_generarVisitas, keeps its
 * state in instance fields. f_str_generarVisitas must set m_dat_fecha and m_dtt_contratoEquipo
 * before s_generarSemanal, s_generarMensual and s_proyectarTemparios fill m_datV_listadoFechas and
 * m_dtt_visitasHorometro, which the insert methods then write to the database. A static routine
 * spreads visits month by month over a contract, and the last two methods create or update a
 * contract from JSON.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.Contratos;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;

namespace renrevan
{

    /// <summary>
    /// The batch path shares a_objV_visitasFija and a_dic_contratosEquipoCreados between its tasks
    /// and locks both. The m_ fields of the older path are written without locks by
    /// f_str_generarVisitas and the methods it calls, so one instance serves one such generation at
    /// a time.
    /// </summary>
    public class Contrato : IContrato
    {

        /// <summary>
        /// Dates from s_generarSemanal or s_generarMensual, boxed as DateTime in an ArrayList.
        /// f_str_generarVisitas replaces the list on each call. f_str_insertarVisitasPeriodicas
        /// reads it in insertion order, and s_acercarProyeccion sorts it in place.
        /// </summary>
        private ArrayList m_datV_listadoFechas;
        /// <summary>
        /// Running cursor date for the older path. f_str_generarVisitas sets it, s_generarSemanal
        /// and the day-of-month branch of s_generarMensual advance it, and s_proyectarTempario
        /// reads it as the start date for equipment without a horometer.
        /// </summary>
        private DateTime m_dat_fecha;
        /// <summary>
        /// Rows of idTempario, fecha, horometro and idContratoEquipo for per-work visits. Rebuilt
        /// empty in f_str_generarVisitas, filled by s_agregaVisita, moved by s_acercarProyeccion
        /// and written to the database by f_str_insertarVisitasTemparios.
        /// </summary>
        private DataTable m_dtt_visitasHorometro;
        /// <summary>
        /// When true, f_str_generarVisitas skips linking equipment and branches,
        /// f_str_generarTemparios projects a single link, and s_proyectarTempario keeps the last
        /// reading as its lower bound.
        /// </summary>
        private bool m_bol_renovar;
        /// <summary>
        /// Links of the detail visit being generated, loaded with the horometro, promedio and
        /// manejahorometro columns that the insert and projection methods read by name.
        /// </summary>
        private DataTable m_dtt_contratoEquipo;
        /// <summary>
        /// Copied from the caller's update flag; s_proyectarTempario reads it to decide whether the
        /// link date becomes the lower bound.
        /// </summary>
        private bool m_bol_actualizarVisitas;

        /// <summary>
        /// The following get-only values are set only by the three-argument constructor; after the
        /// parameterless one they stay 0 or null.
        /// </summary>
        private int m_int_idUsuario { get; }
        private string m_str_eid { get; }
        private string m_str_uid { get; }
        private ConsultaBD a_consultaBD { get; }
        /// <summary>
        /// Comma-separated weekday numbers, compared by f_bol_esDiaDisponible against
        /// (int)DayOfWeek, where Sunday is 0.
        /// </summary>
        private string a_str_diasDisponibles { get; }

        /// <summary>
        /// Visits queued by the parallel plan tasks under a lock, written to the database by the
        /// background task in f_proyectarVisitasPeriodicas and then cleared.
        /// </summary>
        private List<capadatos.samm_datos.cnt_visitaFija> a_objV_visitasFija = new();
        /// <summary>
        /// Links created by this instance, keyed by (contract id, equipment id). Nothing clears it,
        /// so a later batch on the same instance reuses a link created by an earlier one.
        /// </summary>
        private readonly Dictionary<(int, int), capadatos.samm_datos.cnt_contratoEquipo> a_dic_contratosEquipoCreados = new();
        /// <summary>
        /// The available days are read once here with the instance eid and reused by every weekly
        /// and monthly projection of the batch path.
        /// </summary>
        public Contrato(string p_str_eid, string p_str_uid, int p_int_idUsuario)
        {
            this.m_int_idUsuario = p_int_idUsuario;
            this.m_str_eid = p_str_eid;
            this.m_str_uid = p_str_uid;
            // Used by the batch path for table reads that take the instance eid.
            this.a_consultaBD = new ConsultaBD();

            // General parameter read under module "con" for this eid.
            this.a_str_diasDisponibles = Aplicacion.f_str_parametroGeneral(samm_logica.enu_config.diasDisponiblesCysara.ToString(), "con", this.m_str_eid);

        }

        /// <summary>
        /// Leaves eid, uid, user and a_consultaBD unset. s_ajustarCronograma builds the instance
        /// this way, and the methods it reaches take eid, uid and user as arguments or read them
        /// from the loaded records.
        /// </summary>
        public Contrato()
        {
        }

        /***************** INICIO PROYECTAR VISITAS *****************************/

        public async Task<List<LogProyeccionVisitasPeriodicas>> f_proyectarVisitasPeriodicas(List<ProyectarVisitaPeriodicaModelo> p_obj_planesMantenimiento)
        {
            // One task per plan. A plan that throws adds a log entry with its position and does
            // not stop the other plans. An empty result means no plan threw; the visits themselves
            // are stored after this method returns.
            List<Task> t_task_proyectarVisitasPeriodicas = [];
            List<LogProyeccionVisitasPeriodicas> t_objV_log = [];

            // Fetched before any task starts; the tasks only read these tables, which are shared
            // between them.
            TablasDatosProyectarVisitas t_obj_datosTabla = await f_obj_obtenerDatosProyectarVisitas(p_obj_planesMantenimiento);
            // The first plan gets Orden 2, the second 3, and so on, so a log entry points back to
            // the plan's place in the input.
            int positionReal = 2;
            foreach (ProyectarVisitaPeriodicaModelo t_obj_planMantenimiento in p_obj_planesMantenimiento)
            {
                // Se le asigna la posición que tiene en el [Excel]
                t_obj_planMantenimiento.Orden = positionReal;
                // The foreach variable is a fresh variable per iteration, so each task captures
                // its own plan.
                t_task_proyectarVisitasPeriodicas.Add(Task.Run(async () =>
                {
                    try
                    {
                        // Resolving ids, creating or reusing the link, inactivating older
                        // configurations and inserting the new configuration all happen here,
                        // before any date is computed.
                        var (cnt_configContrato, cnt_contratoEquipo) = await f_obj_obtenerConfigContrato(t_obj_planMantenimiento, t_obj_datosTabla);

                        // FechaFinal, when set and earlier than the contract end, shortens the
                        // projection.
                        await f_proyectarVisitas(cnt_configContrato, cnt_contratoEquipo, t_obj_datosTabla, t_obj_planMantenimiento.FechaFinal);

                    }
                    catch (Exception ex)
                    {
                        // List<T> is not thread-safe and several tasks can fail at once, so
                        // additions are serialized.
                        lock (t_objV_log)
                        {
                            t_objV_log.Add(new LogProyeccionVisitasPeriodicas()
                            {
                                posicion = t_obj_planMantenimiento.Orden,
                                mensaje = ex.Message
                            });
                        }
                    }
                }));
                positionReal++;
            }

            // Every exception is caught inside the tasks, so this wait does not throw for a
            // failing plan.
            await Task.WhenAll(t_task_proyectarVisitasPeriodicas);

            // Resolved on the request thread. HttpContext.Current is not available inside
            // Task.Run, and without a context the value is null, so the log path becomes relative.
            string t_str_ruta = HttpContext.Current?.Server?.MapPath("~/");
            // Not awaited: the log returns to the caller while insertion continues.
            // f_insertarVisitasPeriodicasMasivamente contains no await, so the call runs every
            // insert and writes the log file before returning. Only then does the one-second pause
            // start, followed by clearing the shared list.
            _ = Task.Run(async () =>
            {
                f_insertarVisitasPeriodicasMasivamente(a_objV_visitasFija, t_str_ruta);
                await Task.Delay(1000);
                a_objV_visitasFija.Clear();
            });

            // Tasks finish in any order, so the entries are sorted back by position.
            return [
                .. t_objV_log.OrderBy(x => x.posicion)
            ];
        }

        /// <summary> Obtener los datos necesarios que se requieren antes de proyectar las visitas periodicas</summary>
        /// <param name="p_obj_planesMantenimiento"> Stuc de datos con los planes mantenimiento a proyectar</param>
        /// <returns> Tablas de contratos, equipos, catalogos, terceros y contratosEquipo </returns>
        private async Task<TablasDatosProyectarVisitas> f_obj_obtenerDatosProyectarVisitas(List<ProyectarVisitaPeriodicaModelo> p_obj_planesMantenimiento)
        {
            // Distinct keeps each contract number once in the IN list built by
            // f_dtt_consultarContratos.
            Task<DataTable> t_task_consultarContratos = f_dtt_consultarContratos(p_obj_planesMantenimiento.Select(x => x.NumeroContrato).Distinct().ToList());
            Task<DataTable> t_task_consultarEquipos = f_dtt_consultarEquipos(p_obj_planesMantenimiento.Select(x => x.SerialEquipo).Distinct().ToList());
            Task<DataTable> t_task_consultarCatalogos = f_dtt_consultarCatalogos(p_obj_planesMantenimiento.Select(x => x.CodigoInventarioCatalogo).Distinct().ToList());
            Task<DataTable> t_task_consultarTerceros = f_dtt_consultarTerceros(p_obj_planesMantenimiento.Select(x => x.NitTercero).Distinct().ToList());
            // One clause per distinct (contract number, serial) pair, with quotes doubled.
            // f_dtt_consultarContratosEquipo joins the clauses with OR. Two plans for the same
            // pair produce one clause.
            Task<DataTable> t_task_consultarContratosEquipo = f_dtt_consultarContratosEquipo(p_obj_planesMantenimiento.Select(x => $"(cnt_contrato_numero='{f_str_escaparValorSql(x.NumeroContrato)}' and equ_equipo_equipo_serial='{f_str_escaparValorSql(x.SerialEquipo)}')").Distinct().ToList());

            // The five query methods contain no await, so each query already ran when its method
            // was called above. This wait only gathers the completed tasks.
            await Task.WhenAll([
                t_task_consultarContratos,
                t_task_consultarEquipos,
                t_task_consultarCatalogos,
                t_task_consultarTerceros,
                t_task_consultarContratosEquipo
            ]);

            // Reading Result does not block, because every task has completed.
            return new()
            {
                m_dtt_contratos = t_task_consultarContratos.Result,
                m_dtt_equipos = t_task_consultarEquipos.Result,
                m_dtt_terceros = t_task_consultarTerceros.Result,
                m_dtt_catalogos = t_task_consultarCatalogos.Result,
                m_dtt_contratosEquipo = t_task_consultarContratosEquipo.Result,
            };

        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its SQL literal: ab'c becomes ab''c. Null
        /// stays null.
        /// </summary>
        private static string f_str_escaparValorSql(string p_str_valor) => p_str_valor?.Replace("'", "''");

        /// <summary>
        /// Returns the columns that f_int_obtenerIdContrato and the date generators read: the id,
        /// number and contract start and end dates.
        /// </summary>
        private async Task<DataTable> f_dtt_consultarContratos(List<string> p_strV_numeroContratos) =>
            a_consultaBD.f_dtt_datosXtabla("cnt_contrato", $"numero in ('{string.Join("','", p_strV_numeroContratos.Select(f_str_escaparValorSql))}')", "id, numero, fechaInicio_ff, fechaFin_ff", this.m_str_eid);

        /// <summary>
        /// Only active equipment is returned, so a plan naming an inactive serial fails in
        /// f_int_obtenerIdEquipo with "No existe el equipo".
        /// </summary>
        private async Task<DataTable> f_dtt_consultarEquipos(List<string> p_strV_serialEquipos) =>
            a_consultaBD.f_dtt_datosXtabla("view_equ_equipo", $"equipo_serial in ('{string.Join("','", p_strV_serialEquipos.Select(f_str_escaparValorSql))}') and equ_estadoEquipo_activo=1", "id, equipo_serial", this.m_str_eid);

        /// <summary>
        /// Catalog ids by inventory code, read by f_int_obtenerIdCatalogo.
        /// </summary>
        private async Task<DataTable> f_dtt_consultarCatalogos(List<string> p_strV_codigoInventarioCatalogo) =>
            a_consultaBD.f_dtt_datosXtabla("cat_catalogo", $"codigoInventario in ('{string.Join("','", p_strV_codigoInventarioCatalogo.Select(f_str_escaparValorSql))}')", "id, codigoInventario", this.m_str_eid);

        /// <summary>
        /// Third-party ids by NIT, read by f_int_obtenerIdTercero.
        /// </summary>
        private async Task<DataTable> f_dtt_consultarTerceros(List<string> p_strV_nitTercero) =>
            a_consultaBD.f_dtt_datosXtabla("ter_tercero", $"tercero_nit in ('{string.Join("','", p_strV_nitTercero.Select(f_str_escaparValorSql))}')", "id, tercero_nit", this.m_str_eid);

        /// <summary>
        /// Runs through the shared command helper without the instance eid. The view columns are
        /// renamed to numero and equipo_serial so f_obj_obtenerContratoEquipo can filter by those
        /// names.
        /// </summary>
        private async Task<DataTable> f_dtt_consultarContratosEquipo(List<string> p_objV_filtroContratoEquipo) =>
            capadatos.samm_datos.tablas.f_dtt_ejecutarcomando($"select id, id_contrato, cnt_contrato_numero numero, id_equipo, equ_equipo_equipo_serial equipo_serial from view_cnt_contratoEquipo where {string.Join(" or ", p_objV_filtroContratoEquipo)}");


        /// <summary> Convierte el tipoPeriodo a un valor de la enum <see cref="samm_logica.enu_frecuenciaGeneracion"/> </summary>
        /// <param name="p_chr_tipoPeriodo"> Tipo Periodo </param>
        /// <returns> <see cref="samm_logica.enu_frecuenciaGeneracion"/> </returns>
        /// <exception cref="ApplicationException"> Si el tipo no es válido </exception>
        private async Task<samm_logica.enu_frecuenciaGeneracion> f_enu_obtenerFrecuenciaGeneracion(char p_chr_tipoPeriodo)
        {
            // The match is case-sensitive: "s" or "m" falls into the error branch.
            switch (p_chr_tipoPeriodo.ToString())
            {
                case "S":
                    // The enum value is stored as a_int_frecuencia and cast back in
                    // f_proyectarVisitas to pick the weekly generator.
                    return samm_logica.enu_frecuenciaGeneracion.semanal;
                case "M":
                    return samm_logica.enu_frecuenciaGeneracion.mensual;
                default:
                    throw new ApplicationException("[Tipo Periodo] debe ser S ó M");
            }
        }

        /// <summary> Convierte el diaHabil a un valor de la enum <see cref="samm_logica.enu_diaHabil"/> </summary>
        /// <param name="p_chr_diaHabil"> Día Habil </param>
        /// <returns> <see cref="samm_logica.enu_diaHabil"/> </returns>
        /// <exception cref="ApplicationException"> Si el diaHabil no es válido </exception>
        private async Task<samm_logica.enu_diaHabil> f_enu_obtenerDiaHabil(char p_chr_diaHabil)
        {
            // Case-sensitive match. The enum's int value becomes a_int_diaHabil and later decides
            // how f_dat_fechaHabil moves a date.
            switch (p_chr_diaHabil.ToString())
            {
                case "C":
                    return samm_logica.enu_diaHabil.calendario;
                case "A":
                    return samm_logica.enu_diaHabil.anterior;
                case "S":
                    return samm_logica.enu_diaHabil.siguiente;
                default:
                    throw new ApplicationException("[Día Habil] debe ser C, A ó M");
            }
        }

        /// <summary> Convierte el día a su representación numérica en el sistema </summary>
        /// <param name="p_str_dia"> Día </param>
        /// <returns> Dia </returns>
        /// <exception cref="ApplicationException"> Si el día no es válido </exception>
        private async Task<int> f_int_obtenerDia(string p_str_dia)
        {
            // Exact, case-sensitive names without accents. The result runs 1 for Lunes to 7 for
            // Domingo; the weekly and monthly generators turn 7 into DayOfWeek.Sunday (0).
            switch (p_str_dia)
            {
                case "Lunes":
                    return 1;
                case "Martes":
                    return 2;
                case "Miercoles":
                    return 3;
                case "Jueves":
                    return 4;
                case "Viernes":
                    return 5;
                case "Sabado":
                    return 6;
                case "Domingo":
                    return 7;
                default:
                    throw new ApplicationException("[Dia] debe ser Lunes, Martes, Miercoles, Jueves, Viernes, Sabado ó Domingo");

            }
        }
        /// <summary> Obtiene el id de un contrato a partir de un número de contrato </summary>
        /// <param name="p_str_numeroContrato"> Número de contrato </param>
        /// <param name="p_dtt_contratos"> Tabla datos contratos </param>
        /// <returns> Id contrato </returns>
        /// <exception cref="ApplicationException"> Si el contrato no es válido </exception>
        private async Task<int> f_int_obtenerIdContrato(string p_str_numeroContrato, DataTable p_dtt_contratos)
        {
            // Select returns an empty array when nothing matches, so FirstOrDefault yields null
            // and the lookup throws with the number in its message. With duplicates, the first row
            // wins.
            DataRow t_dtr_contrato = p_dtt_contratos.Select($"numero = '{p_str_numeroContrato}'")?.FirstOrDefault() ?? null;
            if (t_dtr_contrato is null)
            {
                throw new ApplicationException($"No existe el contrato con numero [{p_str_numeroContrato}]");
            }
            // The id column is read through its text form and parsed as int.
            return int.Parse(t_dtr_contrato["id"].ToString());
        }

        /// <summary> Obtiene el id de un equipo a partir de serial de un equipo </summary>
        /// <param name="p_str_equipoSerial"> Número de equipo </param>
        /// <param name="p_dtt_equipos"> Tabla datos equipos </param>
        /// <returns> Id equipo </returns>
        /// <exception cref="ApplicationException"> Si el equipo no es válido </exception>
        private async Task<int> f_int_obtenerIdEquipo(string p_str_equipoSerial, DataTable p_dtt_equipos)
        {
            // Looks up the table built by f_dtt_consultarEquipos, which holds active equipment
            // only.
            DataRow t_dtr_equipo = p_dtt_equipos.Select($"equipo_serial = '{p_str_equipoSerial}'")?.FirstOrDefault() ?? null;

            if (t_dtr_equipo is null)
            {
                throw new ApplicationException($"No existe el equipo con equipo_serial [{p_str_equipoSerial}]");
            }
            // The id of the first matching equipment row.
            return int.Parse(t_dtr_equipo["id"].ToString());
        }

        /// <summary> Obtiene el id de un tercero a partir de nit de un tercero </summary>
        /// <param name="p_str_terceroNit"> Nit de tercero </param>
        /// <param name="p_dtt_terceros"> Tabla datos terceros </param>
        /// <returns> Id tercero </returns>
        /// <exception cref="ApplicationException"> Si el tercero no es válido </exception>
        private async Task<int> f_int_obtenerIdTercero(string p_str_terceroNit, DataTable p_dtt_terceros)
        {
            // A missing NIT throws, which the plan task turns into a log entry.
            DataRow t_dtr_tercero = p_dtt_terceros.Select($"tercero_nit = '{p_str_terceroNit}'")?.FirstOrDefault() ?? null;

            if (t_dtr_tercero is null)
            {
                throw new ApplicationException($"No existe el tercero con tercero_nit [{p_str_terceroNit}]");
            }
            // The id of the first matching third-party row.
            return int.Parse(t_dtr_tercero["id"].ToString());
        }

        /// <summary> Obtiene el id de un catalogo a partir de un código de inventario de un catalogo </summary>
        /// <param name="p_str_CodigoInventarioCatalogo"> Código de inventario del catalogo </param>
        /// <param name="p_dtt_catalogos"> Tabla datos catalogos </param>
        /// <returns> Id catalogo </returns>
        /// <exception cref="ApplicationException"> Si el catalogo no es válido </exception>
        private async Task<int> f_int_obtenerIdCatalogo(string p_str_CodigoInventarioCatalogo, DataTable p_dtt_catalogos)
        {

            // The first lookup in f_obj_obtenerConfigContrato, so an unknown code fails the plan
            // before any other check.
            DataRow t_dtr_catalogo = p_dtt_catalogos.Select($"codigoInventario = '{p_str_CodigoInventarioCatalogo}'")?.FirstOrDefault() ?? null;

            if (t_dtr_catalogo is null)
            {
                throw new ApplicationException($"No existe el catalogo con codigoInventario [{p_str_CodigoInventarioCatalogo}]");
            }
            // The id of the first matching catalog row.
            return int.Parse(t_dtr_catalogo["id"].ToString());
        }


        /// <summary> Obtiene las filas que corresponden a la configuración de un contrato para un equipo en especificio</summary>
        /// <param name="p_str_numeroContrato"> Número de contrato </param>
        /// <param name="p_str_equipoSerial"> Serial de equipo </param>
        /// <param name="p_dat_fecha"> Fecha de afiliación </param>
        /// <param name="p_int_idTempario"> Id del tempario </param>
        /// <param name="p_obj_datosTabla"> Objeto que contiene todos los datos obtenidos previamente en la base de datos </param>
        /// <returns> Objeto de clase cnt_contratoEquipo </returns>
        /// <exception cref="ApplicationException"> Si la cantidad de afiliaciones de un equipo a un contrato no es 0 o 1 </exception>
        private async Task<capadatos.samm_datos.cnt_contratoEquipo> f_obj_obtenerContratoEquipo(string p_str_numeroContrato, string p_str_equipoSerial, DateTime p_dat_fecha, int p_int_idTempario, TablasDatosProyectarVisitas p_obj_datosTabla)
        {

            // Matches the pair by the renamed columns of f_dtt_consultarContratosEquipo. The table
            // shows the links as they were when the batch started.
            DataRow[] t_dtrV_contratoEquipo = p_obj_datosTabla.m_dtt_contratosEquipo?.Select($"(numero='{p_str_numeroContrato}' and equipo_serial='{p_str_equipoSerial}')");

            // Exactly one existing link: it is loaded by id and reused.
            if (t_dtrV_contratoEquipo.Count() == 1)
            {

                capadatos.samm_datos.cnt_contratoEquipo t_obj_contratoEquipo = new(int.Parse(t_dtrV_contratoEquipo[0]["id"].ToString()), this.m_int_idUsuario);
                // Every configuration of this link for the same tempario catalog id is inactivated
                // as of the plan's start date, before the caller inserts the new one. This keeps
                // at most one current configuration per link and tempario from this path.
                await f_inactivarConfiguracionesContrato(capadatos.samm_datos.cnt_configContrato.f_dttcnt_configContratos($"id_contratoEquipo = {t_obj_contratoEquipo.a_int_id} and [id_catalogo.tempario] = {p_int_idTempario}", "", "id", this.m_str_eid), p_dat_fecha);

                return t_obj_contratoEquipo;
            }
            else if (!t_dtrV_contratoEquipo.Any())
            {
                // Unknown contract or equipment throws here, before any insert.
                int t_int_idContrato = await f_int_obtenerIdContrato(p_str_numeroContrato, p_obj_datosTabla.m_dtt_contratos);
                int t_int_idEquipo = await f_int_obtenerIdEquipo(p_str_equipoSerial, p_obj_datosTabla.m_dtt_equipos);
                // The plans of a batch run in parallel and see the links as they were before it, so
                // the first plan for a contract and equipment creates the link and the others take it.
                lock (a_dic_contratosEquipoCreados)
                {
                    // The check and the insert run under the same lock, so two plans for the same
                    // pair cannot both insert. The lock also makes link creation for different
                    // pairs run one at a time.
                    if (!a_dic_contratosEquipoCreados.TryGetValue((t_int_idContrato, t_int_idEquipo), out capadatos.samm_datos.cnt_contratoEquipo t_obj_creado))
                        a_dic_contratosEquipoCreados[(t_int_idContrato, t_int_idEquipo)] = t_obj_creado = f_obj_crearContratoEquipo(t_int_idContrato, t_int_idEquipo, p_dat_fecha);
                    return t_obj_creado;
                }
            }
            else
            {
                // Two or more links for the same pair stop this plan with an error entry in the
                // log.
                throw new ApplicationException($"El equipo {p_str_equipoSerial} ya tiene más de una afiliación al contrato, debe tener una o cero.");

            }

        }



        /// <summary> Obtiene los datos que corresponden a la configuración de un contrato </summary>
        /// <param name="t_obj_planMantenimiento"> Información del plan mantenimiento </param>
        /// <param name="p_obj_datosTabla"> Objeto que contiene todos los datos obtenidos previamente en la base de datos </param>
        /// <returns> Configuración de contrato creada y su afiliación contrato-equipo </returns>
        /// <exception cref="ApplicationException"> Si la cantidad de afiliaciones de un equipo a un contrato no es 0 o 1 </exception>
        private async Task<(capadatos.samm_datos.cnt_configContrato, capadatos.samm_datos.cnt_contratoEquipo)> f_obj_obtenerConfigContrato(ProyectarVisitaPeriodicaModelo t_obj_planMantenimiento, TablasDatosProyectarVisitas p_obj_datosTabla)
        {

            // Awaited on its own first, so an unknown catalog code is reported before the other
            // lookups run.
            int t_int_idCatalogo = await f_int_obtenerIdCatalogo(t_obj_planMantenimiento.CodigoInventarioCatalogo, p_obj_datosTabla.m_dtt_catalogos);
            // The lookups start together. If any fails, the await rethrows and nothing is inserted
            // for this plan: the link is created, or its earlier configurations inactivated, only
            // after they all succeeded.
            Task<int> t_task_obtenerIdContrato = f_int_obtenerIdContrato(t_obj_planMantenimiento.NumeroContrato, p_obj_datosTabla.m_dtt_contratos);
            Task<int> t_dtt_obtenerIdEquipo = f_int_obtenerIdEquipo(t_obj_planMantenimiento.SerialEquipo, p_obj_datosTabla.m_dtt_equipos);
            Task<int> t_task_obtenerIdTercero = f_int_obtenerIdTercero(t_obj_planMantenimiento.NitTercero, p_obj_datosTabla.m_dtt_terceros);
            Task<samm_logica.enu_diaHabil> t_task_obtenerDiaHabil = f_enu_obtenerDiaHabil(t_obj_planMantenimiento.DiaHabil);
            Task<int> t_task_dia = f_int_obtenerDia(t_obj_planMantenimiento.Dia);
            Task<samm_logica.enu_frecuenciaGeneracion> t_task_tipoPeriodo = f_enu_obtenerFrecuenciaGeneracion(t_obj_planMantenimiento.TipoPeriodo);

            // If several lookups failed, the awaited exception comes from the first failed task in
            // this argument list, so an unknown serial is reported before an unknown NIT,
            // contract, day or period.
            await Task.WhenAll(t_dtt_obtenerIdEquipo, t_task_obtenerIdTercero, t_task_obtenerIdContrato, t_task_obtenerDiaHabil, t_task_dia, t_task_tipoPeriodo);
            // Runs only after every lookup succeeded. The plan's start date becomes both the new
            // link's date and the date used to inactivate older configurations.
            Task<capadatos.samm_datos.cnt_contratoEquipo> t_task_obtenerContratoEquipo = f_obj_obtenerContratoEquipo(t_obj_planMantenimiento.NumeroContrato, t_obj_planMantenimiento.SerialEquipo, t_obj_planMantenimiento.FechaInicial, t_int_idCatalogo, p_obj_datosTabla);
            await t_task_obtenerContratoEquipo;

            // f_obj_crearConfigContrato inserts the configuration and throws on an insert error.
            // The returned link is the one whose id the configuration refers to.
            return (
                f_obj_crearConfigContrato(new()
                {
                    m_dbl_periodo = t_obj_planMantenimiento.Periodo,
                    m_dte_fechaInicial = t_obj_planMantenimiento.FechaInicial,
                    m_int_estrategia = t_obj_planMantenimiento.Estrategia,
                    m_int_idCatalogo = t_int_idCatalogo,
                    m_int_idContrato = t_task_obtenerIdContrato.Result,
                    m_obj_contratoEquipo = t_task_obtenerContratoEquipo.Result,
                    m_int_idEquipo = t_dtt_obtenerIdEquipo.Result,
                    m_int_idTerceroProveedor = t_task_obtenerIdTercero.Result,
                    m_enu_diaHabil = t_task_obtenerDiaHabil.Result,
                    m_int_dia = t_task_dia.Result,
                    m_enu_tipoPeriodo = t_task_tipoPeriodo.Result
                }),
                t_task_obtenerContratoEquipo.Result
            );
        }

        private async Task f_proyectarVisitas(capadatos.samm_datos.cnt_configContrato p_obj_configContrato, capadatos.samm_datos.cnt_contratoEquipo p_obj_contratoEquipo, TablasDatosProyectarVisitas p_obj_datosTabla, DateTime? p_dat_fechaFin = null)
        {

            // The contract row bounds the projection with its start and end dates. For a link
            // created in this batch, a_int_id_contrato was set when it was created.
            DataRow t_dtr_contrato = p_obj_datosTabla.m_dtt_contratos.Select($"id = {p_obj_contratoEquipo.a_int_id_contrato}")?.FirstOrDefault() ?? null;
            List<DateTime> t_dtaV_listadoFechas = [];

            // The stored frequency is the int value of enu_frecuenciaGeneracion set from the
            // plan's period type.
            switch ((samm_logica.enu_frecuenciaGeneracion)p_obj_configContrato.a_int_frecuencia)
            {
                case samm_logica.enu_frecuenciaGeneracion.semanal:

                    // false means existing visits are not read, so no date is treated as already
                    // holding an order.
                    t_dtaV_listadoFechas = await f_obtenerFechasSemanales(p_obj_configContrato, p_obj_contratoEquipo, false, t_dtr_contrato, p_dat_fechaFin);
                    break;
                case samm_logica.enu_frecuenciaGeneracion.mensual:
                    t_dtaV_listadoFechas = await f_obtenerFechasMensuales(p_obj_configContrato, p_obj_contratoEquipo, false, t_dtr_contrato, p_dat_fechaFin);
                    break;

                default:
                    // f_enu_obtenerFrecuenciaGeneracion yields only semanal or mensual, so plans
                    // built in this file do not reach this branch.
                    throw new ApplicationException("Definir el Tipo Periodo");

            }


            // The dates are turned into queued visits; nothing is written to the database here.
            await f_generarVisitasPeriodicas(p_obj_configContrato, p_obj_contratoEquipo, t_dtaV_listadoFechas);
        }

        private async Task<List<DateTime>> f_obtenerFechasSemanales(capadatos.samm_datos.cnt_configContrato p_obj_configContrato, capadatos.samm_datos.cnt_contratoEquipo p_obj_contratoEquipo, bool p_bol_esActualizar, DataRow p_dtr_contrato, DateTime? p_dat_fechafinal)
        {
            DataTable t_dtt_visitaFija = null;
            DataTable t_dtt_corrimientoVisitaFija = null;
            // Stays empty when the configuration's start date is outside the contract's dates,
            // which gives a plan with no visits and no error.
            List<DateTime> t_dtaV_listadoFechas = new();

            if (p_obj_configContrato.a_dat_fecha_ff >= DateTime.Parse(p_dtr_contrato["fechaInicio_ff"].ToString()) && p_obj_configContrato.a_dat_fecha_ff <= DateTime.Parse(p_dtr_contrato["fechaFin_ff"].ToString()))
            {
                // The update path loads the link's existing visits and their shifts, so dates that
                // already hold a work order are skipped.
                if (p_bol_esActualizar)
                {
                    t_dtt_visitaFija = a_consultaBD.f_dtt_datosXtabla("cnt_visitaFija", $"id_contratoEquipo = {p_obj_configContrato.a_int_id_contratoEquipo}", "id,equ_equipo_id as 'id_equipo',[id_documento.ot],fecha_ff", this.m_str_eid);
                    // f_str_campoToComas joins the visit ids for the IN filter on the shifts.
                    t_dtt_corrimientoVisitaFija = capadatos.samm_datos.cnt_corrimientoVisitaFija.f_dttcnt_corrimientoVisitaFijas("id_visitafija in(" + Miscelanea.f_str_campoToComas(t_dtt_visitaFija, "id") + ")", "", "id,id_visitaFija,fechaOriginal_ff", this.m_str_eid);
                }

                // The cursor starts at the configuration's start date and is first moved to the
                // wanted weekday.
                DateTime t_dat_fechaCorte = p_obj_configContrato.a_dat_fecha_ff;

                // Domingo arrives as 7, but DayOfWeek uses 0 for Sunday, so 7 is mapped to 0, as in
                // f_obtenerFechasMensuales. A day outside 0-6 never matches: after seven unmatched
                // checks the date has moved exactly one week and keeps its weekday.
                if (p_obj_configContrato.a_int_dia == 7) p_obj_configContrato.a_int_dia = 0;
                // Example: a Wednesday start with dia 1 (Monday) steps through Thursday to Sunday
                // and stops on Monday after five moves. Setting i to 8 ends the loop.
                for (int i = 1; i <= 7; i++) { if (t_dat_fechaCorte.DayOfWeek == (DayOfWeek)p_obj_configContrato.a_int_dia) { i = 8; } else { t_dat_fechaCorte = t_dat_fechaCorte.AddDays(1); } }

                // The end is the contract end, or the plan's FechaFinal when that is earlier.
                DateTime t_dat_fechaFinContrato = DateTime.Parse(p_dtr_contrato["fechaFin_ff"].ToString());
                if (p_dat_fechafinal != null && p_dat_fechafinal < DateTime.Parse(p_dtr_contrato["fechaFin_ff"].ToString()))
                {
                    t_dat_fechaFinContrato = p_dat_fechafinal.Value;
                }


                // The end date is inclusive: a cursor that lands exactly on it still yields a
                // date.
                while (t_dat_fechaCorte <= t_dat_fechaFinContrato)
                {
                    if (!f_bol_fechaOtasignada(t_dat_fechaCorte, t_dtt_corrimientoVisitaFija, t_dtt_visitaFija))
                    {
                        // The shifted business day is stored, but the cursor keeps stepping from
                        // the unshifted date, so the weekly rhythm is not pulled by holidays.
                        t_dtaV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fechaCorte, p_obj_configContrato.a_int_diaHabil, this.a_str_diasDisponibles));
                    }
                    // cadaN is a double: 2 steps 14 days, and 1.5 steps 10.5 days, which adds 12
                    // hours to the time of every later date.
                    t_dat_fechaCorte = t_dat_fechaCorte.AddDays(7 * p_obj_configContrato.a_dbl_cadaN);
                }
            }

            return t_dtaV_listadoFechas;

        }

        private async Task<List<DateTime>> f_obtenerFechasMensuales(capadatos.samm_datos.cnt_configContrato p_obj_configContrato, capadatos.samm_datos.cnt_contratoEquipo p_obj_contratoEquipo, bool p_bol_esActualizar, DataRow p_dtr_contrato, DateTime? p_dat_fechafinal)
        {
            DataTable t_dtt_visitaFija = null;
            DataTable t_dtt_corrimientoVisitaFija = null;
            // Unlike the weekly path, the end date is clamped before the range check, so a start
            // after FechaFinal yields no dates even inside the contract.
            DateTime t_dat_fechaCorte = p_obj_configContrato.a_dat_fecha_ff;
            DateTime t_dat_fechaInicial = DateTime.Parse(p_dtr_contrato["fechaInicio_ff"].ToString());
            DateTime t_dat_fechaFinal = DateTime.Parse(p_dtr_contrato["fechaFin_ff"].ToString());
            List<DateTime> t_dtaV_listadoFechas = new();

            if (p_dat_fechafinal != null && p_dat_fechafinal < DateTime.Parse(p_dtr_contrato["fechaFin_ff"].ToString()))
            {
                t_dat_fechaFinal = p_dat_fechafinal.Value;
            }

            // A start outside the contract's dates, or after FechaFinal, returns the empty list.
            if (p_obj_configContrato.a_dat_fecha_ff >= t_dat_fechaInicial && p_obj_configContrato.a_dat_fecha_ff <= t_dat_fechaFinal)
            {

                // The same load of existing visits and shifts as in the weekly path.
                if (p_bol_esActualizar)
                {
                    t_dtt_visitaFija = a_consultaBD.f_dtt_datosXtabla("cnt_visitaFija", $"id_contratoEquipo = {p_obj_configContrato.a_int_id_contratoEquipo}", "id,equ_equipo_id as 'id_equipo',[id_documento.ot],fecha_ff", this.m_str_eid);
                    t_dtt_corrimientoVisitaFija = capadatos.samm_datos.cnt_corrimientoVisitaFija.f_dttcnt_corrimientoVisitaFijas("id_visitafija in(" + Miscelanea.f_str_campoToComas(t_dtt_visitaFija, "id") + ")", "", "id,id_visitaFija,fechaOriginal_ff", this.m_str_eid);
                }

                // Estrategia 0 projects a fixed day of the month. Any other value projects a
                // weekday: 5 the last one in the month, any other n the n-th one.
                if (p_obj_configContrato.a_int_estrategia == 0)
                {

                    // Always taken in the batch path, where no visits are loaded; the update path
                    // resumes after the latest existing visit instead.
                    if (t_dtt_visitaFija == null || t_dtt_visitaFija.Rows.Count == 0)
                    {

                        // Only the first date clamps dia to a short month; a_int_dia keeps the wanted
                        // day for the later months. Example: starting in a 28-day February with
                        // dia 31 gives the 28th, then 31 March.
                        int t_int_dia = p_obj_configContrato.a_int_dia;
                        if (t_int_dia > DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month))
                        {
                            t_int_dia = DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month);
                        }
                        // If the wanted day has already passed in the start month, the first date
                        // moves to the next month. Example: a start on 20 January with dia 15
                        // gives 15 February.
                        if (t_int_dia < t_dat_fechaCorte.Day)
                        {
                            t_dat_fechaCorte = t_dat_fechaCorte.AddMonths(1);
                        }

                        // The second clamp covers the month reached by AddMonths. Example: a start
                        // on 30 January with dia 29 moves to February, and Math.Min(29, 28) gives
                        // 28 February.
                        t_dat_fechaCorte = new DateTime(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month, Math.Min(t_int_dia, DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month)));
                    }
                    else
                    {
                        // The newest existing visit is the new start. It is in the list again
                        // unless it holds a work order.
                        DataView t_dtv_Ordenamiento = new DataView(t_dtt_visitaFija, "", "fecha_ff desc", DataViewRowState.CurrentRows);
                        t_dat_fechaCorte = Convert.ToDateTime(t_dtv_Ordenamiento[0]["fecha_ff"].ToString());
                    }

                    while (t_dat_fechaCorte <= t_dat_fechaFinal)
                    {
                        if (!f_bol_fechaOtasignada(t_dat_fechaCorte, t_dtt_corrimientoVisitaFija, t_dtt_visitaFija))
                        {
                            t_dtaV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fechaCorte, p_obj_configContrato.a_int_diaHabil, this.a_str_diasDisponibles));
                        }

                        // A whole cadaN adds that many months. Otherwise the step is cadaN times
                        // the days in the current month; for example, 1.5 in a 30-day month adds
                        // 45 days.
                        if ((int)p_obj_configContrato.a_dbl_cadaN == p_obj_configContrato.a_dbl_cadaN)  t_dat_fechaCorte = t_dat_fechaCorte.AddMonths(int.Parse(p_obj_configContrato.a_dbl_cadaN.ToString()));
                        else  t_dat_fechaCorte = t_dat_fechaCorte.AddDays(System.DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month) * p_obj_configContrato.a_dbl_cadaN);


                        // AddMonths clamps to short months, so each step snaps back to the wanted
                        // day. Example: from 28 February with dia 31, the next month gives 28
                        // March, and the snap makes it 31 March.
                        if (p_obj_configContrato.a_int_dia > DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month))
                            t_dat_fechaCorte = new DateTime(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month, System.DateTime.DaysInMonth(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month));
                        else
                            t_dat_fechaCorte = new DateTime(t_dat_fechaCorte.Year, t_dat_fechaCorte.Month, p_obj_configContrato.a_int_dia);
                    }
                }
                else
                {
                    // Domingo 7 becomes DayOfWeek.Sunday (0). The change is written into the
                    // configuration object after it was stored.
                    if (p_obj_configContrato.a_int_dia == 7) p_obj_configContrato.a_int_dia = 0;
                    if (p_obj_configContrato.a_int_estrategia == 5)
                    {
                        // Weekday strategies move a local date and compare it against the cursor,
                        // which stays at the start date.
                        DateTime t_dat_fecha = t_dat_fechaCorte;
                        while (t_dat_fecha <= t_dat_fechaFinal)
                        {
                            if ((int)p_obj_configContrato.a_dbl_cadaN == p_obj_configContrato.a_dbl_cadaN)
                            {
                                // Takes the last day of the month and steps back to the wanted
                                // weekday. Example: a last day on Tuesday (2) with dia 4
                                // (Thursday) gives diasDif -2 and adds -5 days, the Thursday of
                                // the week before. With a fractional cadaN this snap is skipped
                                // and the date keeps its own day.
                                t_dat_fecha = new DateTime(t_dat_fecha.Year, t_dat_fecha.Month, System.DateTime.DaysInMonth(t_dat_fecha.Year, t_dat_fecha.Month));

                                int diasDif = (int)t_dat_fecha.DayOfWeek - p_obj_configContrato.a_int_dia;
                                if (diasDif != 0)
                                {
                                    if (diasDif > 0)
                                        t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif);
                                    else
                                        t_dat_fecha = t_dat_fecha.AddDays(-7 + -1 * diasDif);
                                }
                            }

                            // A candidate before the start date moves one month on, and the loop
                            // snaps again in that month.
                            if (t_dat_fecha < t_dat_fechaCorte)
                                t_dat_fecha = t_dat_fecha.AddMonths(1);
                            else
                            {
                                // This check is strict while the loop bound is inclusive, so a
                                // candidate exactly on the end date is not stored.
                                if (t_dat_fecha < t_dat_fechaFinal && !this.f_bol_fechaOtasignada(t_dat_fecha, t_dtt_corrimientoVisitaFija, t_dtt_visitaFija))
                                {
                                    t_dtaV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fecha, p_obj_configContrato.a_int_diaHabil, this.a_str_diasDisponibles));
                                }



                                // The same whole-month or fractional step as in the fixed-day
                                // branch.
                                if ((int)p_obj_configContrato.a_dbl_cadaN == p_obj_configContrato.a_dbl_cadaN) t_dat_fecha = t_dat_fecha.AddMonths(int.Parse(p_obj_configContrato.a_dbl_cadaN.ToString()));
                                else t_dat_fecha = t_dat_fecha.AddDays(System.DateTime.DaysInMonth(t_dat_fecha.Year, t_dat_fecha.Month) * p_obj_configContrato.a_dbl_cadaN);
                            }



                        }
                    }
                    else
                    {
                        // The n-th weekday of each month, with n taken from estrategia.
                        DateTime t_dat_fecha = t_dat_fechaCorte;
                        while (t_dat_fecha <= t_dat_fechaFinal)
                        {

                            if ((int)p_obj_configContrato.a_dbl_cadaN == p_obj_configContrato.a_dbl_cadaN)
                            {
                                // Starting from the 1st of the month, the offset reaches the n-th
                                // wanted weekday. Example: the 1st is a Wednesday (3), dia 1
                                // (Monday) and estrategia 1 give diasDif 2 and add 5 days, the
                                // 6th, which is the first Monday. If the 1st is a Monday and dia
                                // 3, diasDif -2 gives the 3rd.
                                t_dat_fecha = new DateTime(t_dat_fecha.Year, t_dat_fecha.Month, 1);
                                int diasDif = (int)t_dat_fecha.DayOfWeek - p_obj_configContrato.a_int_dia;
                                if (diasDif == 0)
                                    t_dat_fecha = t_dat_fecha.AddDays(7 * (p_obj_configContrato.a_int_estrategia - 1));
                                else if (diasDif > 0)
                                    t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif + 7 * p_obj_configContrato.a_int_estrategia);
                                else
                                    t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif + 7 * (p_obj_configContrato.a_int_estrategia - 1));
                            }

                            // The same rules as the last-weekday branch: move on when before the
                            // start, store strictly before the end, then step.
                            if (t_dat_fecha < t_dat_fechaCorte)
                                t_dat_fecha = t_dat_fecha.AddMonths(1);
                            else
                            {

                                if (t_dat_fecha < t_dat_fechaFinal && !this.f_bol_fechaOtasignada(t_dat_fecha, t_dtt_corrimientoVisitaFija, t_dtt_visitaFija))
                                {
                                    t_dtaV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fecha, p_obj_configContrato.a_int_diaHabil, this.a_str_diasDisponibles));
                                }

                                if ((int)p_obj_configContrato.a_dbl_cadaN == p_obj_configContrato.a_dbl_cadaN) t_dat_fecha = t_dat_fecha.AddMonths(int.Parse(p_obj_configContrato.a_dbl_cadaN.ToString()));
                                else t_dat_fecha = t_dat_fecha.AddDays(System.DateTime.DaysInMonth(t_dat_fecha.Year, t_dat_fecha.Month) * p_obj_configContrato.a_dbl_cadaN);
                            }
                        }
                    }
                }
            }

            // The dates already carry the business-day shift; f_generarVisitasPeriodicas turns
            // them into visits.
            return t_dtaV_listadoFechas;
        }


        public string f_str_generarVisitas(capadatos.samm_datos.cnt_contratoDetalleVisita p_obj_detalleContratoVisita, int p_int_idTempario, DataTable p_dtt_datosEquipo, DataTable p_dtt_idsTemparios, bool p_bol_ajustarPeriodicas, int p_int_pos, DateTime p_dat_fechaVisitas, string p_eidTempario, string p_eid, string p_uid, bool p_bol_renovar, int p_int_idUsuario, int p_int_contratoEquipo = 0, bool p_bol_esActualizarVisitas = false)
        {
            // The contract is loaded by id; its end date bounds the periodic generators and the
            // per-work projection.
            capadatos.samm_datos.cnt_contrato obj_contrato = new capadatos.samm_datos.cnt_contrato(p_obj_detalleContratoVisita.a_int_id_contrato, p_int_idUsuario);

            // Errors from the inserts are concatenated into this text, and an empty text means no
            // error so far. Several later steps run only while it is still empty.
            string strError = "";

            // m_bol_renovar belongs to this instance, so each call projects with its own value.
            m_bol_renovar = p_bol_renovar;

            // A renewal skips the linking steps; it works only with the links that already exist.
            if (!m_bol_renovar)
            {
                // All links of the contract, so equipment already linked is not linked again.
                DataTable dtt_equipos = capadatos.samm_datos.cnt_contratoEquipo.f_dttcnt_contratoEquipos("id_contrato=" + Conversions.ToString(obj_contrato.a_int_id), "", "id,id_equipo", p_eid);

                foreach (DataRow dtr_datoEquipo in p_dtt_datosEquipo.Rows)
                {
                    // Stays true only when no existing link has this equipment id; in that case a
                    // new link is inserted.
                    bool bln_existe = true;
                    foreach (DataRow dtr_equipo in dtt_equipos.Rows)
                    {
                        // VB object comparison of the stored id against the incoming id converted
                        // to int.
                        if (Operators.ConditionalCompareObjectEqual(dtr_equipo["id_equipo"], Conversions.ToInteger(dtr_datoEquipo["id_equipo"]), false))
                        {
                            bln_existe = false;
                        }
                    }

                    if (bln_existe)
                    {
                        // The new link takes the detail's date and its detail id, and the promedio
                        // given for the equipment.
                        capadatos.samm_datos.cnt_contratoEquipo obj_contratoEquipo = new(p_int_idUsuario)
                        {

                            a_dat_fecha_ff = p_obj_detalleContratoVisita.a_dat_fecha_ff,
                            a_dbl_promedio = Conversions.ToDouble(dtr_datoEquipo["promedio"]),
                            a_int_id_contrato = p_obj_detalleContratoVisita.a_int_id_contrato,
                            a_int_id_equipo = Conversions.ToInteger(dtr_datoEquipo["id_equipo"]),
                            a_int_id_contratoDetalleVisita = p_obj_detalleContratoVisita.a_int_id
                        };
                        // Insert errors accumulate; the following steps check that no error text
                        // has built up.
                        strError += obj_contratoEquipo.f_strInsertar(p_uid, p_eid, null);
                    }
                }

                // Estrategia 6 hands the whole generation to the automatic programming routine
                // instead of linking branches.
                if (p_obj_detalleContratoVisita.a_int_estrategia != 6)
                {
                    if (Operators.CompareString(strError, "", false) == 0)
                    {
                        // The filter text appends a group by on the branch column, so the query
                        // returns the distinct branches of the contract's linked equipment.
                        DataTable dtt_equiposServicio = capadatos.samm_datos.cnt_contratoEquipo.f_dttcnt_contratoEquipos("id_contrato=" + Conversions.ToString(p_obj_detalleContratoVisita.a_int_id_contrato) + ") group by (equ_equipo_id_sucursal", "equ_equipo_id_sucursal", "equ_equipo_id_sucursal as id_sucursal", p_eid);
                        DataTable dtt_sucursalesServicio = capadatos.samm_datos.cnt_contrato_sucursal.f_dttcnt_contrato_sucursales("id_contrato=" + Conversions.ToString(obj_contrato.a_int_id), "", "id_sucursal", p_eid);

                        foreach (DataRow dtr_equipoServicio in dtt_equiposServicio.Rows)
                        {

                            // A branch is inserted only when the contract has no row for it yet.
                            bool bln_existe = true;
                            foreach (DataRow dtr_sucursalServicio in dtt_sucursalesServicio.Rows)
                            {
                                if (Operators.ConditionalCompareObjectEqual(dtr_sucursalServicio["id_sucursal"], Conversions.ToInteger(dtr_equipoServicio["id_sucursal"]), false))
                                {
                                    bln_existe = false;

                                }
                            }

                            if (bln_existe)
                            {
                                capadatos.samm_datos.cnt_contrato_sucursal obj_contratoSucursal = new(p_int_idUsuario);
                                obj_contratoSucursal.a_int_id_contrato = p_obj_detalleContratoVisita.a_int_id_contrato;
                                obj_contratoSucursal.a_int_id_sucursal = Conversions.ToInteger(dtr_equipoServicio["id_sucursal"]);
                                strError += obj_contratoSucursal.f_strInsertar(p_uid, p_eid, null);
                            }
                        }
                    }
                }
                else
                {
                    // The result of the automatic programming replaces strError.
                    strError = f_str_GenerarProgramacionAutomatica(p_obj_detalleContratoVisita, obj_contrato, p_dtt_datosEquipo, p_int_idUsuario, p_eid, p_uid);
                }
            }

            // With estrategia 6 nothing below runs; the automatic programming already inserted the
            // visits.
            if (p_obj_detalleContratoVisita.a_int_estrategia != 6)
            {

                if (Operators.CompareString(strError, "", false) == 0)
                {
                    // Links of this detail with the columns read later by name: horometro,
                    // promedio, model and manejahorometro.
                    m_dtt_contratoEquipo = capadatos.samm_datos.cnt_contratoEquipo.f_dttcnt_contratoEquipos("id_contratoDetalleVisita=" + Conversions.ToString(p_obj_detalleContratoVisita.a_int_id), "", "id,id_equipo,equ_equipo_horometroActual as horometro,promedio,[equ_equipo_id_catalogo.equipo],manejahorometro", p_eid);
                    m_bol_actualizarVisitas = p_bol_esActualizarVisitas;

                    // The start date is chosen in order. A position above -1 takes the given date.
                    // Otherwise the detail's date is used when the first link handles a horometer
                    // or this is not an update, and the given date when neither holds. This reads
                    // Rows[0], so the detail needs at least one link.
                    if (p_int_pos > -1)
                    {
                        m_dat_fecha = p_dat_fechaVisitas;
                    }
                    else if (Conversions.ToBoolean(Operators.OrObject(m_dtt_contratoEquipo.Rows[0]["manejahorometro"], !p_bol_esActualizarVisitas)))
                    {
                        this.m_dat_fecha = p_obj_detalleContratoVisita.a_dat_fecha_ff;
                    }
                    else
                    {
                        m_dat_fecha = p_dat_fechaVisitas;
                    }


                    // Replaced on each call, so dates from an earlier generation are not inserted
                    // again.
                    m_datV_listadoFechas = new ArrayList();

                    // Frequency 1 runs the weekly generator and 2 the monthly one. Both need the
                    // ajustar flag.
                    if (p_obj_detalleContratoVisita.a_int_frecuencia > 0 & p_bol_ajustarPeriodicas)
                    {
                        if (p_obj_detalleContratoVisita.a_int_frecuencia == 1)
                        {
                            // cadaN is rounded to a byte with banker's rounding: 2.5 gives 2 and
                            // 1.5 gives 2.
                            this.s_generarSemanal(p_obj_detalleContratoVisita.a_int_dia, obj_contrato.a_dat_fechaFin_ff, (byte)Math.Round(p_obj_detalleContratoVisita.a_dbl_cadaN), p_int_contratoEquipo, p_eid, p_obj_detalleContratoVisita.a_int_diaHabil);
                        }
                        else if (p_obj_detalleContratoVisita.a_int_frecuencia == 2)
                        {
                            // dia is passed by ref, so mapping Domingo 7 to 0 is written back into
                            // the detail object.
                            s_generarMensual(p_obj_detalleContratoVisita.a_int_estrategia, ref p_obj_detalleContratoVisita.a_int_dia, obj_contrato.a_dat_fechaFin_ff, (int)Math.Round(p_obj_detalleContratoVisita.a_dbl_cadaN), p_int_contratoEquipo, p_eid, p_obj_detalleContratoVisita.a_int_diaHabil);
                        }

                        // Without a given tempario, each date gets a visit for every tempario of
                        // the equipment. With one, each date gets a single visit, limited to the
                        // given link when its id is above 0.
                        strError = p_int_idTempario <= 0 ? f_str_insertarVisitasPeriodicas(p_obj_detalleContratoVisita.a_int_id, ref p_dtt_idsTemparios, p_eid, p_uid, p_int_idUsuario) : f_str_insertarVisitasPeriodicas(p_obj_detalleContratoVisita.a_int_id, p_int_idTempario, p_eid, p_uid, p_int_idUsuario, p_int_contratoEquipo);
                    }

                }

                // Per-work projection does not depend on the periodic step above; it needs only an
                // empty error text and a per-work detail.
                if (Operators.CompareString(strError, "", false) == 0 && p_obj_detalleContratoVisita.a_bol_porTrabajo)
                {
                    // A fresh table for this call; s_agregaVisita and the later steps read and
                    // write it.
                    m_dtt_visitasHorometro = new DataTable();
                    m_dtt_visitasHorometro.Columns.Add("idTempario", typeof(int));
                    m_dtt_visitasHorometro.Columns.Add("fecha", typeof(DateTime));
                    m_dtt_visitasHorometro.Columns.Add("horometro", typeof(double));
                    m_dtt_visitasHorometro.Columns.Add("idContratoEquipo", typeof(int));

                    // f_str_generarTemparios returns an empty text, so this step leaves strError
                    // empty.
                    strError = f_str_generarTemparios(obj_contrato, p_dtt_idsTemparios, p_eidTempario, p_eid, p_uid, p_int_idUsuario);


                    if (Operators.CompareString(strError, "", false) == 0)
                    {
                        // Pulling toward periodic dates needs both a tolerance above 0 and
                        // periodic dates.
                        if (p_obj_detalleContratoVisita.a_int_aproximarA > 0 & m_datV_listadoFechas.Count > 0)
                        {
                            this.s_acercarProyeccion(p_obj_detalleContratoVisita.a_int_aproximarA);
                        }

                        // Stores the rows of m_dtt_visitasHorometro that fall within the contract.
                        strError = this.f_str_insertarVisitasTemparios(p_obj_detalleContratoVisita.a_int_id, p_eid, p_uid, p_int_idUsuario);
                    }
                }
            }

            return strError;
        }

        public void s_acercarProyeccion(int p_int_diasTolerancia)
        {
            // Each per-work visit moves to the earliest periodic date strictly inside its window.
            // Example: tolerance 3, a visit on 10 March and periodic dates on 8 and 12 March: the
            // window is 7 to 13 March, so the visit moves to 8 March.
            foreach (DataRow dtr_fechaVisitaHorometro in m_dtt_visitasHorometro.Rows)
            {
                // The checked negation overflows only for int.MinValue.
                DateTime dat_fechaTolerancia1 = Conversions.ToDate(dtr_fechaVisitaHorometro["fecha"]).AddDays(checked(0 - p_int_diasTolerancia));
                DateTime dat_fechaTolerancia2 = Conversions.ToDate(dtr_fechaVisitaHorometro["fecha"]).AddDays(p_int_diasTolerancia);

                // The list is sorted again for every row; after the sort, the first date inside
                // the window is the earliest.
                m_datV_listadoFechas.Sort();
                foreach (DateTime dat_fechaContrato in m_datV_listadoFechas)
                {
                    if (DateTime.Compare(dat_fechaContrato, dat_fechaTolerancia1) > 0 & DateTime.Compare(dat_fechaContrato, dat_fechaTolerancia2) < 0)
                    {
                        dtr_fechaVisitaHorometro["fecha"] = dat_fechaContrato;
                        break;
                    }
                }
            }
        }

        public string f_str_insertarVisitasTemparios(int p_int_idDetalleVisita, string p_eid, string p_uid, int p_int_idusuario)
        {
            string strError = "";
            capadatos.samm_datos.cnt_contratoDetalleVisita obj_detalleVisita;
            // Detail and contract are reloaded by id only to get the contract's dates; -1 is
            // passed as the user.
            obj_detalleVisita = new capadatos.samm_datos.cnt_contratoDetalleVisita(p_int_idDetalleVisita, -1);
            capadatos.samm_datos.cnt_contrato obj_contrato;
            obj_contrato = new capadatos.samm_datos.cnt_contrato(obj_detalleVisita.a_int_id_contrato, -1);

            foreach (DataRow dtr_fechaVisitaHorometro in m_dtt_visitasHorometro.Rows)
            {
                // Both contract ends are inclusive; rows outside them are not stored.
                if (DateTime.Compare(Conversions.ToDate(dtr_fechaVisitaHorometro["fecha"]), obj_contrato.a_dat_fechaInicio_ff) >= 0 & DateTime.Compare(Conversions.ToDate(dtr_fechaVisitaHorometro["fecha"]), obj_contrato.a_dat_fechaFin_ff) <= 0)
                {
                    capadatos.samm_datos.cnt_visitaFija obj_visita;
                    obj_visita = new capadatos.samm_datos.cnt_visitaFija(p_int_idusuario);
                    obj_visita.a_dat_fecha_ff = Conversions.ToDate(dtr_fechaVisitaHorometro["fecha"]);
                    obj_visita.a_int_id_contratoDetalleVisita = p_int_idDetalleVisita;
                    obj_visita.a_bol_esPorTrabajo = true;
                    obj_visita.a_int_id_contratoEquipo = Conversions.ToInteger(dtr_fechaVisitaHorometro["idContratoEquipo"]);
                    obj_visita.a_int_id_catalogo_tempario = Conversions.ToInteger(dtr_fechaVisitaHorometro["idTempario"]);
                    obj_visita.a_dbl_horometro = Conversions.ToDouble(dtr_fechaVisitaHorometro["horometro"]);
                    // Each row becomes a per-work visit with its tempario, link and projected
                    // horometer; insert errors accumulate.
                    strError += obj_visita.f_strInsertar(p_uid, p_eid, null);
                }
            }
            return strError;

        }


        private string f_str_generarTemparios(capadatos.samm_datos.cnt_contrato p_contrato, DataTable p_dtt_idsTemparios, string p_str_eidTempario, string p_eid, string p_uid, int p_int_idUsuario)
        {
            if (p_dtt_idsTemparios.Rows.Count > 0)
            {
                // Two views of the same table. The first drives the loops in s_proyectarTemparios,
                // and the second is passed down and refiltered by s_proyectarTempario and
                // f_intV_tempariosDivisores, so those filter changes do not move the loop's rows.
                var t_dtt_temparios = new DataView(p_dtt_idsTemparios, "", "periodoHoras DESC,periodoDias DESC", DataViewRowState.CurrentRows);
                var t_dtt_tempariosFin = new DataView(p_dtt_idsTemparios, "", "periodoHoras DESC,periodoDias DESC", DataViewRowState.CurrentRows);

                // Without renewal, every link of the detail is projected.
                if (!m_bol_renovar)
                {
                    foreach (DataRow t_dtr_ce in m_dtt_contratoEquipo.Rows)
                    {
                        s_proyectarTemparios(t_dtr_ce, t_dtt_temparios, t_dtt_tempariosFin, p_contrato);
                    }
                }
                else
                {
                    // With renewal, only the link whose equipment matches the first tempario row
                    // after sorting by hours, then days, descending. The first row of that
                    // filtered table is required.
                    var t_dtt_contratoEquipo = new DataView(this.m_dtt_contratoEquipo, "id_equipo = " + Conversions.ToString(t_dtt_temparios[0]["id_equipo"]), "", DataViewRowState.CurrentRows);
                    s_proyectarTemparios(t_dtt_contratoEquipo.ToTable().Rows[0], t_dtt_temparios, t_dtt_tempariosFin, p_contrato);
                }

            }

            // This method reports no error; the projection only adds rows to
            // m_dtt_visitasHorometro.
            return "";
        }


        /// <summary>
        /// Unpacks the tempario row and the link row into the typed overload; the ref parameters
        /// are not reassigned.
        /// </summary>
        private void s_proyectarTempario(ref DataRowView p_dtv_infoTempario, ref DataRow p_dtr_infoContratoEquipo, DateTime p_dat_fechaFin, ref DataView p_dtv_tempariosTodos)
        {
            this.s_proyectarTempario(Conversions.ToInteger(p_dtv_infoTempario["id_equipo"]), Conversions.ToInteger(p_dtv_infoTempario["periodoHoras"]), Conversions.ToDouble(p_dtv_infoTempario["periodoDias"]), Conversions.ToDouble(p_dtr_infoContratoEquipo["promedio"]), p_dat_fechaFin, Conversions.ToDouble(p_dtr_infoContratoEquipo["horometro"]), Conversions.ToInteger(p_dtv_infoTempario["id"]), (samm_logica.enu_modoAjuste)Conversions.ToInteger(p_dtv_infoTempario["modoAjuste"]), Conversions.ToBoolean(p_dtr_infoContratoEquipo["manejaHorometro"]), Conversions.ToBoolean(p_dtv_infoTempario["esCiclico"]), Conversions.ToInteger(p_dtr_infoContratoEquipo["id"]), Conversions.ToBoolean(p_dtv_infoTempario["incluirMenores"]), p_dtv_tempariosTodos);
        }

        private double f_dbl_calculaPeriodo(bool p_bln_manejaHorometro, double p_dbl_periodoDias, double p_dbl_periodoHoras, double p_dbl_promedio, ref string p_str_periodoTomado)
        {
            // The result is a period in days.
            double t_dbl_periodo = 0d;
            if (p_bln_manejaHorometro)
            {
                // With a horometer and both periods, the shorter one in days wins. Example: 90
                // days, 500 hours and a promedio of 8 give 62.5 days from hours, which is shorter,
                // so "periodohoras" is reported.
                if (p_dbl_periodoDias > 0d && p_dbl_periodoHoras > 0d)
                {
                    // s_proyectarTemparios skips horometer equipment whose promedio is not above
                    // 0, so this division sees a positive promedio on that path.
                    if (p_dbl_periodoDias < p_dbl_periodoHoras / p_dbl_promedio)
                    {
                        t_dbl_periodo = p_dbl_periodoDias;
                        p_str_periodoTomado = "periodoDias";
                    }
                    else
                    {
                        t_dbl_periodo = p_dbl_periodoHoras / p_dbl_promedio;
                        p_str_periodoTomado = "periodohoras";
                    }
                }
                else if (p_dbl_periodoHoras > 0d)
                {
                    t_dbl_periodo = p_dbl_periodoHoras / p_dbl_promedio;
                    p_str_periodoTomado = "periodoHoras";
                }
                else if (p_dbl_periodoDias > 0d)
                {
                    t_dbl_periodo = p_dbl_periodoDias;
                    p_str_periodoTomado = "periodoDias";
                }
            }
            else
            {
                // Without a horometer, the days period is taken even when it is 0.
                t_dbl_periodo = p_dbl_periodoDias;
                p_str_periodoTomado = "periodoDias";
            }

            // With a horometer and neither period above 0, the result is 0 and the field name
            // stays as passed. s_proyectarTempario returns before reaching that case.
            return t_dbl_periodo;
        }

        private int[] f_intV_tempariosDivisores(DataView p_dtv_temparios, int p_id_temparioMayor, string p_str_campoDividir, string p_str_tempariosOT)
        {
            var t_arrl_temparios = new ArrayList();
            // The view's RowFilter is changed here and left on the cyclic filter, which the caller
            // sees afterwards.
            p_dtv_temparios.RowFilter = "id=" + Conversions.ToString(p_id_temparioMayor);
            if (p_dtv_temparios.Count > 0)
            {
                // The period of the given tempario in the chosen field; the field name comes from
                // f_dbl_calculaPeriodo.
                double dblMenorPeriodo = Conversions.ToDouble(p_dtv_temparios[0][p_str_campoDividir]);
                // p_str_tempariosOT is appended to the filter as raw text; the calls in this file
                // pass "".
                p_dtv_temparios.RowFilter = "esciclico='1'" + p_str_tempariosOT;
                int top = checked(p_dtv_temparios.Count - 1);
                for (int i = 0; i <= top; i = checked(i + 1))
                {
                    // A cyclic tempario is kept when its period divides the given one. Example:
                    // with 1000 hours and cyclic 250, 300 and 500, the result is 250 and 500, plus
                    // 1000 itself if that one is cyclic. A period of 0 gives NaN and is not kept.
                    if (dblMenorPeriodo % Conversions.ToDouble(p_dtv_temparios[i][p_str_campoDividir]) == 0d)
                    {
                        t_arrl_temparios.Add(RuntimeHelpers.GetObjectValue(p_dtv_temparios[i]["id"]));
                    }
                }
            }

            // The collected ids become an int array; an empty array means no divisor.
            return (int[])t_arrl_temparios.ToArray(typeof(int));
        }

        private double f_dbl_horometroReferenciaMantenimiento(int p_int_Periodo, int p_int_idEquipo)
        {
            // The equipment's tempario history, newest date first and the largest period first
            // within a date.
            DataView temparioEquipo = new(capadatos.samm_datos.equ_equipo.f_dtt_datosAplicacionTempario(p_int_idEquipo), "", "fecha_ff desc,periodoHoras desc", DataViewRowState.CurrentRows);

            if (temparioEquipo.Count > 0)
            {
                // If the newest application was for this period, its horometer is the reference.
                if (p_int_Periodo == Conversions.ToDouble(temparioEquipo[0]["periodoHoras"]))
                {
                    return Conversions.ToDouble(temparioEquipo[0]["horometro"]);
                }

                // This period was applied before, but not last.
                temparioEquipo.RowFilter = "periodoHoras=" + Conversions.ToString(p_int_Periodo);
                if (temparioEquipo.Count > 0)
                {
                    var lastDate = Conversions.ToDate(temparioEquipo[0]["fecha_ff"]);

                    // Looks for applications of other periods after this period's last date,
                    // taking the smallest such period.
                    temparioEquipo.RowFilter = "fecha_ff>#" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(lastDate, "MM/dd/yyyy HH:mm")) + "#";
                    temparioEquipo.Sort = "periodoHoras";
                    if (temparioEquipo.Count > 0)
                    {
                        var lastHour = Conversions.ToInteger(temparioEquipo[0]["periodoHoras"]);
                        // This filter replaces the date filter, so the count covers every
                        // application of that smallest period. Example: newest horometer 5200,
                        // smallest later period 250 applied 3 times: 5200 - 750 = 4450.
                        temparioEquipo.RowFilter = "periodoHoras=" + Conversions.ToString(lastHour);

                        var horoAjuste = checked(temparioEquipo.Count * lastHour);
                        temparioEquipo.Sort = "fecha_ff desc,periodoHoras desc";
                        temparioEquipo.RowFilter = "";
                        return Conversions.ToDouble(temparioEquipo[0]["horometro"]) - horoAjuste;
                    }

                    // With nothing after it, the reference is the horometer of this period's
                    // latest application.
                    temparioEquipo.RowFilter = "periodoHoras=" + Conversions.ToString(p_int_Periodo);
                    temparioEquipo.Sort = "fecha_ff desc,periodoHoras desc";
                    return Conversions.ToDouble(temparioEquipo[0]["horometro"]);
                }

                // This period was never applied: the smallest period overall is counted and
                // multiplied the same way, then subtracted from the newest horometer.
                temparioEquipo.RowFilter = "";
                temparioEquipo.Sort = "periodoHoras";
                int maxHour = Conversions.ToInteger(temparioEquipo[0]["periodoHoras"]);
                temparioEquipo.RowFilter = "periodoHoras=" + Conversions.ToString(maxHour);
                var horoAjusteLast = checked(temparioEquipo.Count * maxHour);
                temparioEquipo.Sort = "fecha_ff desc,periodoHoras desc";
                temparioEquipo.RowFilter = "";
                return Conversions.ToDouble(temparioEquipo[0]["horometro"]) - horoAjusteLast;
            }
            // -1 means no history; the caller treats any value not above 0 as none.
            return -1;
        }

        private double f_dbl_calcularHorometroSegunCiclo(int p_int_idTempario, int p_int_idEquipo, ref int[] p_intV_tempariosDividores, int p_int_periodoHoras)
        {

            string filtroCiclos = "";
            var ciclos_actual = -1d;

            // The divisor ids become a comma list for an IN filter; a null or empty array leaves
            // it empty and the result is -1.
            if (p_intV_tempariosDividores != null)
            {
                foreach (int id_padrecicios in p_intV_tempariosDividores)
                {
                    filtroCiclos = filtroCiclos + Conversions.ToString(id_padrecicios) + ",";
                }
            }

            if (Operators.CompareString(filtroCiclos, "", false) != 0)
            {
                filtroCiclos = filtroCiclos.Substring(0, checked(filtroCiclos.Length - 1));
                // The history is loaded without a sort, so "last" below means the last row in the
                // table's own order.
                DataView equ_horasCiclos = new(capadatos.samm_datos.equ_equipo.f_dtt_datosAplicacionTempario(p_int_idEquipo));
                equ_horasCiclos.RowFilter = "[id_catalogo.tempario] in(" + filtroCiclos + ")";
                if (equ_horasCiclos.Count > 0)
                {
                    // Starts from the last row of any divisor tempario as the reference parent.
                    int lastIdTemparioPadre = Conversions.ToInteger(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["id_catalogo.tempario"]);
                    double lastHourPadre = Conversions.ToDouble(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["horometro"]);
                    double periodoHorasUltimoTempPadre = Conversions.ToDouble(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["periodoHoras"]);
                    DateTime fechaUltimoTempPadre = Conversions.ToDate(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["fecha_ff"]);
                    int rows = checked(equ_horasCiclos.Count - 1);
                    // Walks back and switches to a row with a date not earlier and a smaller
                    // period, so the reference ends at the smallest recently applied divisor.
                    for (int i = rows; i >= 0; i = checked(i + -1))
                    {
                        if (Conversions.ToBoolean(Operators.AndObject(Operators.CompareObjectGreaterEqual(equ_horasCiclos[i]["fecha_ff"], fechaUltimoTempPadre, false), Operators.CompareObjectLess(equ_horasCiclos[i]["periodohoras"], periodoHorasUltimoTempPadre, false))))
                        {
                            lastIdTemparioPadre = Conversions.ToInteger(equ_horasCiclos[i]["id_catalogo.tempario"]);
                            lastHourPadre = Conversions.ToDouble(equ_horasCiclos[i]["horometro"]);
                            periodoHorasUltimoTempPadre = Conversions.ToDouble(equ_horasCiclos[i]["periodoHoras"]);
                            fechaUltimoTempPadre = Conversions.ToDate(equ_horasCiclos[i]["fecha_ff"]);
                        }
                    }
                    // This tempario's own last application is needed; without it the result is -1.
                    equ_horasCiclos.RowFilter = "[id_catalogo.tempario] =" + Conversions.ToString(p_int_idTempario);
                    if (equ_horasCiclos.Count > 0)
                    {
                        double lastHour = Conversions.ToDouble(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["horometro"]);
                        DateTime fechaUltimoTempHijo = Conversions.ToDate(equ_horasCiclos[checked(equ_horasCiclos.Count - 1)]["fecha_ff"]);
                        int ciclosRealizados = 0;
                        equ_horasCiclos.RowFilter = "[id_catalogo.tempario]=" + Conversions.ToString(lastIdTemparioPadre);
                        var rowsPadre = checked(equ_horasCiclos.Count - 1);
                        // Counts the reference parent's applications after this tempario's last
                        // one.
                        for (int j = 0; j <= rowsPadre; j = checked(j + 1))
                        {
                            if (DateTime.Compare(Conversions.ToDate(equ_horasCiclos[j]["fecha_ff"]), fechaUltimoTempHijo) > 0)
                            {
                                ciclosRealizados = checked(ciclosRealizados + 1);
                            }
                        }
                        // The hours still missing in this cycle. Example: 1000-hour period,
                        // 250-hour parent applied twice since: 1000 - 500 = 500, and a parent
                        // horometer of 3000 gives a target of 3500.
                        int horometroFaltante = checked((int)Math.Round(p_int_periodoHoras - ciclosRealizados * periodoHorasUltimoTempPadre));
                        return lastHourPadre + horometroFaltante;
                    }
                }

            }

            return ciclos_actual;
        }

        private void s_fechaYhorometroInicial(ref double p_dbl_horometro, ref DateTime p_dat_fecha, samm_logica.enu_modoAjuste p_enu_modoAjuste, int p_int_periodoHoras, double p_dbl_horometroActual, int p_int_idTempario, int p_int_idEquipo, double p_dbl_promedio, ref int[] p_intV_tempariosDividores)
        {
            // The target horometer is chosen by the tempario's adjustment mode, then turned into a
            // date.
            double dblho;
            switch (p_enu_modoAjuste)
            {
                case samm_logica.enu_modoAjuste.horasTranscurridas:
                    {
                        // Elapsed-hours mode: the period added to the reference from the history,
                        // or to 0 when there is none.
                        double dblapdto = f_dbl_horometroReferenciaMantenimiento(p_int_periodoHoras, p_int_idEquipo);
                        // IIf evaluates both branches; AddObject of the int period and the double
                        // reference yields a double.
                        p_dbl_horometro = Conversions.ToDouble(Operators.AddObject(p_int_periodoHoras, Interaction.IIf(dblapdto > 0d, dblapdto, 0)));
                        break;
                    }
                case samm_logica.enu_modoAjuste.ciclicoDivisor:
                    {

                        // Cyclic mode first tries the target from the divisor cycle.
                        dblho = f_dbl_calcularHorometroSegunCiclo(p_int_idTempario, p_int_idEquipo, ref p_intV_tempariosDividores, p_int_periodoHoras);
                        if (dblho > 0d)
                        {
                            p_dbl_horometro = dblho;
                            break;
                        }

                        // Without a cycle target, the period is added to this tempario's last
                        // horometer, or to 0.
                        var ultimoHorometroEnTemparioActual = f_dbl_horometroUltimoMantenimiento(p_int_idTempario, p_int_idEquipo);
                        p_dbl_horometro = Conversions.ToDouble(Operators.AddObject(p_int_periodoHoras, Interaction.IIf(ultimoHorometroEnTemparioActual > 0d, ultimoHorometroEnTemparioActual, 0)));
                        break;
                    }
                default:

                    // Any other mode takes the period itself as the first target.
                    p_dbl_horometro = p_int_periodoHoras;

                    break;
            }

            // The target is raised by whole periods until it reaches the current horometer. This
            // method is reached only from the hours branch of s_proyectarTempario, where the hours
            // period was chosen and is above 0.
            while (p_dbl_horometroActual > p_dbl_horometro)
            {
                p_dbl_horometro += p_int_periodoHoras;
            }

            // The date moves by the remaining hours over the daily promedio. Example: target 5450,
            // current 5100 and promedio 10 give 35 days.
            p_dat_fecha = p_dat_fecha.AddDays((p_dbl_horometro - p_dbl_horometroActual) / p_dbl_promedio);
        }

        private double f_dbl_horometroUltimoMantenimiento(int p_int_idTempario, int p_int_idEquipo)
        {
            // The newest application of this tempario on this equipment.
            var temparioEquipo = new DataView(capadatos.samm_datos.equ_equipo.f_dtt_datosAplicacionTempario(p_int_idEquipo), "[id_catalogo.tempario]=" + Conversions.ToString(p_int_idTempario), "fecha_ff desc", DataViewRowState.CurrentRows);
            if (temparioEquipo.Count > 0)
            {
                return Conversions.ToDouble(temparioEquipo[0]["horometro"]);
            }

            // -1 means never applied; callers compare against 0.
            return -1;
        }

        private void s_proyectarTempario(int p_int_idEquipo, double p_dbl_periodoHoras, double p_dbl_periodoDias, double p_dbl_promedio, DateTime p_dat_fechaFin, double p_dbl_horometro, int p_int_idTempario, samm_logica.enu_modoAjuste p_enu_modoAjuste, bool p_bln_manejaHorometro, bool p_bln_esCiclico, int p_idcontratoEquipo, bool p_bln_incluirMenores, DataView p_dtv_temparios)
        {
            // A tempario with neither period has nothing to project, nor has one with only hours on
            // equipment without a horometer: its period would be zero days and never move the date.
            if (p_dbl_periodoDias == 0d && (p_dbl_periodoHoras == 0d || !p_bln_manejaHorometro))
            {
                return;
            }

            // The link is reloaded by id for its equipment, its date and its eid.
            var contratoEquipo = new capadatos.samm_datos.cnt_contratoEquipo(p_idcontratoEquipo, -1);
            // With a horometer, the start is the equipment's last reading date; otherwise it is
            // m_dat_fecha. IIf evaluates both, so the last-reading query runs in either case.
            DateTime dat_fecha = Conversions.ToDate(Interaction.IIf(p_bln_manejaHorometro, Equipo.f_dat_fechaUltimaLectura(contratoEquipo.a_int_id_equipo, contratoEquipo.f_str_getEid()), m_dat_fecha));
            // The lower bound: no visit is added before this date.
            DateTime dateFechaUltimaMantenimiento = Conversions.ToDate(Interaction.IIf(p_bln_manejaHorometro, Equipo.f_dat_fechaUltimaLectura(contratoEquipo.a_int_id_equipo, contratoEquipo.f_str_getEid()), m_dat_fecha));

            // On a first generation, neither renewal nor update, a tempario whose days period
            // exceeds its hours period may start at the link date instead of the last reading.
            if (!m_bol_renovar && p_dbl_periodoDias > p_dbl_periodoHoras & !m_bol_actualizarVisitas)
            {
                dateFechaUltimaMantenimiento = contratoEquipo.a_dat_fecha_ff;
            }

            // The second view is narrowed to this tempario and equipment; its "ultimo" column
            // comes from f_dtt_tempariosDeVisitas.
            p_dtv_temparios.RowFilter = "id_equipo = " + Conversions.ToString(p_int_idEquipo) + " and id=" + Conversions.ToString(p_int_idTempario);

            string strCampoPeriodo = "";
            // The period in days used to step dates; the field name tells which period won.
            double dblPeriodoCalculado = this.f_dbl_calculaPeriodo(p_bln_manejaHorometro, p_dbl_periodoDias, p_dbl_periodoHoras, p_dbl_promedio, ref strCampoPeriodo);
            DateTime dat_fechaProyectada = dat_fecha;
            double horometro = 0d;

            // The hours branch: the first date comes from the horometer target, and later dates
            // step by the computed period.
            if (strCampoPeriodo.ToLower().Contains("hora"))
            {
                if (p_dtv_temparios.ToTable().Rows.Count > 0 && Operators.CompareString(p_dtv_temparios.ToTable().Rows[0]["ultimo"].ToString(), "", false) != 0 && DateTime.Compare(Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]), new DateTime(599266080000000000L)) > 0)
                {
                    dat_fecha = Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]).AddDays(0d - dblPeriodoCalculado);
                }

                dat_fechaProyectada = dat_fecha;

                // Smaller divisor temparios are added on the same day only when incluirMenores is
                // set.
                int[] divisores = !p_bln_incluirMenores ? null : f_intV_tempariosDivisores(p_dtv_temparios, p_int_idTempario, strCampoPeriodo, "");

                // s_fechaYhorometroInicial counts its days from the lower bound.
                dat_fecha = dateFechaUltimaMantenimiento;

                this.s_fechaYhorometroInicial(ref horometro, ref dat_fecha, p_enu_modoAjuste, (int)Math.Round(p_dbl_periodoHoras), p_dbl_horometro, p_int_idTempario, contratoEquipo.a_int_id_equipo, p_dbl_promedio, ref divisores);
                dat_fechaProyectada = dat_fecha;
                // With smaller divisors included, an existing row for this tempario on that day
                // supplies its exact time.
                if (p_bln_incluirMenores)
                {
                    DataView dtv_horometroCiclo = new DataView(m_dtt_visitasHorometro, "fecha>='" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(dat_fecha.Date, "Short Date")) + "' and fecha<'" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(dat_fecha.Date.AddDays(1d), "Short Date")) + "' and idTempario=" + Conversions.ToString(p_int_idTempario) + " and idContratoEquipo=" + Conversions.ToString(p_idcontratoEquipo), "", DataViewRowState.CurrentRows);

                    if (dtv_horometroCiclo.Count > 0)
                    {
                        dat_fecha = Conversions.ToDate(dtv_horometroCiclo[0]["fecha"]);
                    }

                }

                // A non-cyclic tempario gets one pass: the flag turns false after the first
                // iteration.
                bool bln_ciclo = true;

                while (DateTime.Compare(dat_fecha, p_dat_fechaFin) <= 0 & bln_ciclo)
                {
                    // A date is used only if it is not before the previous one and not before the
                    // lower bound.
                    if (DateTime.Compare(dat_fecha, dat_fechaProyectada) >= 0 && DateTime.Compare(dat_fecha, dateFechaUltimaMantenimiento) >= 0)
                    {
                        // The first date keeps the initial target; each later one adds promedio
                        // times the period. Example: promedio 10 and a 50-day period add 500.
                        if (DateTime.Compare(dat_fecha, dat_fechaProyectada) != 0)
                        {
                            horometro = horometro + p_dbl_promedio * dblPeriodoCalculado;

                        }

                        // Dates before the link's date are skipped but still advance the loop.
                        if (DateTime.Compare(contratoEquipo.a_dat_fecha_ff, dat_fecha) <= 0)
                        {

                            // Duplicate days are ignored by s_agregaVisita, and divisors are added
                            // on the same day when the array is set.
                            s_agregaVisita(p_int_idTempario, dat_fecha, horometro, p_idcontratoEquipo, divisores, p_bln_incluirMenores);


                        }


                    }

                    dat_fechaProyectada = dat_fecha;

                    dat_fecha = dat_fecha.AddDays(dblPeriodoCalculado);

                    // Cyclic temparios repeat until the contract end; the others stop after one
                    // date.
                    bln_ciclo = p_bln_esCiclico ? true : false;
                }


            }
            else
            {
                // The days branch: a set "ultimo" later than the fixed tick value becomes the
                // start.
                if (p_dtv_temparios.ToTable().Rows.Count > 0 && Operators.CompareString(p_dtv_temparios.ToTable().Rows[0]["ultimo"].ToString(), "", false) != 0 && DateTime.Compare(Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]), new DateTime(599266080000000000L)) > 0)
                {
                    dat_fecha = Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]);
                }

                dat_fechaProyectada = dat_fecha;

                // Here divisors are computed whatever incluirMenores says, and s_agregaVisita adds
                // them whenever the array is not null.
                int[] divisores = f_intV_tempariosDivisores(p_dtv_temparios, p_int_idTempario, strCampoPeriodo, "");

                DateTime dteProx = dat_fecha;
                // Rows already projected for this tempario and link, earliest first.
                DataView dtv_visitas = new DataView(m_dtt_visitasHorometro, "idTempario=" + Conversions.ToString(p_int_idTempario) + " and idContratoEquipo=" + Conversions.ToString(p_idcontratoEquipo), "fecha", DataViewRowState.CurrentRows);

                // Takes the most recent start of a programmed order of type reportada with a technical
                // report, among orders tied to this link's visits for this tempario. The eid match
                // is a prefix.
                DataTable dtt_programacion = capadatos.samm_datos.tablas.f_dtt_ejecutarcomando("select top 1 id,desde_fh from view_ort_programacion where eid like '" + contratoEquipo.f_str_getEid() + "%' and id_reporteTecnico>0 and id_tipoProgramacion=" + Conversions.ToString((int)enu_tipoProgramacion.reportada) + " and [id_documento.ot] in (select case when [id_documento.ot] = 0 then null else [id_documento.ot] end from view_cnt_visitafija where id_contratoEquipo=" + Conversions.ToString(contratoEquipo.a_int_id) + " and [id_catalogo.tempario]=" + Conversions.ToString(p_int_idTempario) + ") order by desde_fh desc");

                // The reference is the earliest projected row when one exists; otherwise the
                // latest reported programming, when found; otherwise the start date.
                if (dtv_visitas.Count == 0)
                {
                    if (dtt_programacion.Rows.Count > 0)
                    {
                        dteProx = Conversions.ToDate(dtt_programacion.Rows[0]["desde_fh"]);
                    }
                }
                else
                {
                    dteProx = Conversions.ToDate(dtv_visitas[0]["fecha"]);
                }

                // The first candidate is the reference plus the days period, not the computed
                // period.
                dat_fechaProyectada = dteProx.AddDays(p_dbl_periodoDias);
                bool bln_ciclo = true;
                // Forward pass up to the inclusive contract end.
                while (DateTime.Compare(dat_fechaProyectada, p_dat_fechaFin) <= 0 & bln_ciclo)
                {
                    // A candidate must be on or after the previous date and the lower bound.
                    if (DateTime.Compare(dat_fechaProyectada, dat_fecha) >= 0 && DateTime.Compare(dat_fechaProyectada, dateFechaUltimaMantenimiento) >= 0)
                    {
                        if (DateTime.Compare(dat_fechaProyectada, dat_fecha) != 0)
                        {
                            horometro = horometro + p_dbl_promedio * dblPeriodoCalculado;

                        }

                        // Candidates before the link's date are not added.
                        if (DateTime.Compare(contratoEquipo.a_dat_fecha_ff, dat_fechaProyectada) <= 0)
                        {
                            this.s_agregaVisita(p_int_idTempario, dat_fechaProyectada, horometro, p_idcontratoEquipo, divisores, p_bln_incluirMenores);
                        }


                    }

                    dat_fecha = dat_fechaProyectada;

                    dat_fechaProyectada = dat_fechaProyectada.AddDays(dblPeriodoCalculado);

                    // Non-cyclic temparios stop after the first pass.
                    bln_ciclo = p_bln_esCiclico ? true : false;
                }

                dteProx = dat_fechaProyectada;
                // Re-read after the forward pass, so the rows just added count as existing visits.
                dtv_visitas = new DataView(m_dtt_visitasHorometro, "idTempario=" + Conversions.ToString(p_int_idTempario) + " and idContratoEquipo=" + Conversions.ToString(p_idcontratoEquipo), "fecha", DataViewRowState.CurrentRows);

                // With no rows at all, there is nothing to fill before.
                if (dtv_visitas.Count <= 0) { return; }
                
                else
                {
                    // The backward fill stops before this earliest row.
                    DateTime dat_primeraVisita = Conversions.ToDate(dtv_visitas[0]["fecha"]);
                    if (dtt_programacion.Rows.Count > 0)
                    {
                        // The fill restarts from the latest reported programming when there is
                        // one.
                        dteProx = Conversions.ToDate(dtt_programacion.Rows[0]["desde_fh"]);
                    }
                    else
                    {
                        // Otherwise from the link date, or from "ultimo" when set and later than
                        // the fixed tick value.
                        dteProx = contratoEquipo.a_dat_fecha_ff;

                        p_dtv_temparios.RowFilter = "id_equipo = " + Conversions.ToString(p_int_idEquipo) + " and id=" + Conversions.ToString(p_int_idTempario);
                        if (p_dtv_temparios.ToTable().Rows.Count > 0 && Operators.CompareString(p_dtv_temparios.ToTable().Rows[0]["ultimo"].ToString(), "", false) != 0 && DateTime.Compare(Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]), new DateTime(599266080000000000L)) > 0)
                        {
                            dteProx = Conversions.ToDate(p_dtv_temparios.ToTable().Rows[0]["ultimo"]);
                        }
                    }
                    // The days period is added to the restart point first.
                    dat_fechaProyectada = dteProx.AddDays(p_dbl_periodoDias);
                    bln_ciclo = true;
                    // Fills dates between the restart point and the earliest existing row with the
                    // same rules as the forward pass.
                    while (DateTime.Compare(dat_fechaProyectada, dat_primeraVisita) < 0 & bln_ciclo)
                    {

                        if (DateTime.Compare(dat_fechaProyectada, dateFechaUltimaMantenimiento) >= 0)
                        {
                            if (DateTime.Compare(dat_fechaProyectada, dat_fecha) != 0)
                            {
                                horometro = horometro + p_dbl_promedio * dblPeriodoCalculado;
                            }
                            if (DateTime.Compare(contratoEquipo.a_dat_fecha_ff, dat_fechaProyectada) <= 0)
                            {
                                s_agregaVisita(p_int_idTempario, dat_fechaProyectada, horometro, p_idcontratoEquipo, divisores, p_bln_incluirMenores);
                            }
                        }

                        dat_fecha = dat_fechaProyectada;
                        dat_fechaProyectada = dat_fechaProyectada.AddDays(dblPeriodoCalculado);
                        bln_ciclo = p_bln_esCiclico ? true : false;
                    }
                }

            }
        }

        private void s_agregaVisita(int p_int_idTempario, DateTime p_dat_fecha, double p_dbl_horometro, int p_int_idContratoEquipo, int[] p_intV_idTempariosDivisores, bool p_bln_incluirMenores)
        {
            // The window runs from midnight to the next midnight of the visit's day, matched on
            // tempario and link.
            DataView dtv_horometros = new(m_dtt_visitasHorometro, "fecha>='" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(p_dat_fecha.Date, "Short Date")) + "' and fecha<'" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(p_dat_fecha.Date.AddDays(1d), "Short Date")) + "' and idTempario=" + Conversions.ToString(p_int_idTempario) + " and idContratoEquipo=" + Conversions.ToString(p_int_idContratoEquipo), "", DataViewRowState.CurrentRows);
            // A row already on that day keeps its place, and its divisors are not added again
            // either.
            if (dtv_horometros.Count != 0)
            {
                return;
            }

            DataRow dtr_dato = m_dtt_visitasHorometro.NewRow();
            dtr_dato["fecha"] = p_dat_fecha;
            dtr_dato["horometro"] = p_dbl_horometro;
            dtr_dato["idTempario"] = p_int_idTempario;
            dtr_dato["idContratoEquipo"] = p_int_idContratoEquipo;
            // The new row carries the projected horometer; the tempario's date and horometer are
            // copied to its divisors below.
            m_dtt_visitasHorometro.Rows.Add(dtr_dato);
            if (p_intV_idTempariosDivisores == null)
            {
                return;
            }

            // Each divisor other than the tempario itself gets a row on the same day with the same
            // horometer, unless it already has one.
            foreach (int idTemparioAux in p_intV_idTempariosDivisores)
            {
                if (idTemparioAux != p_int_idTempario)
                {
                    dtv_horometros.RowFilter = "fecha>='" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(p_dat_fecha.Date, "Short Date")) + "' and fecha<'" + Convert.ToString(Microsoft.VisualBasic.Strings.Format(p_dat_fecha.Date.AddDays(1d), "Short Date")) + "' and idTempario=" + Conversions.ToString(idTemparioAux) + " and idContratoEquipo=" + Conversions.ToString(p_int_idContratoEquipo);
                    if (dtv_horometros.Count == 0)
                    {
                        dtr_dato = m_dtt_visitasHorometro.NewRow();
                        dtr_dato["fecha"] = p_dat_fecha;
                        dtr_dato["horometro"] = p_dbl_horometro;
                        dtr_dato["idTempario"] = idTemparioAux;
                        dtr_dato["idContratoEquipo"] = p_int_idContratoEquipo;
                        m_dtt_visitasHorometro.Rows.Add(dtr_dato);
                    }
                }
            }
        }

        private void s_proyectarTemparios(DataRow p_dtr_ce, DataView p_dtv_temparios, DataView p_dtv_tempariosFin, capadatos.samm_datos.cnt_contrato p_obj_contrato)
        {

            // For horometer equipment, a promedio not above 0 skips the whole link, since the
            // hours periods are divided by it.
            if (Conversions.ToBoolean(p_dtr_ce["manejaHorometro"]))
            {
                if (!(Conversions.ToDouble(p_dtr_ce["promedio"]) > 0d))
                {
                    return;
                }

                // Temparios with both periods run first. s_agregaVisita keeps the first row per
                // day, so they claim days before the temparios with a single period.
                p_dtv_temparios.RowFilter = Conversions.ToString(Operators.ConcatenateObject("periodoDias>0 and periodoHoras>0 and id_equipo=", p_dtr_ce["id_equipo"]));
                int flimit = checked(p_dtv_temparios.Count - 1);
                // s_proyectarTempario refilters the other view, not this one, so the indexes here
                // stay valid.
                for (int i = 0; i <= flimit; i = checked(i + 1))
                {
                    DataRowView dtv_infotempario = p_dtv_temparios[i];
                    s_proyectarTempario(ref dtv_infotempario, ref p_dtr_ce, p_obj_contrato.a_dat_fechaFin_ff, ref p_dtv_tempariosFin);
                }

                // Then the temparios with one period or none; s_proyectarTempario returns early
                // for those with nothing to project.
                p_dtv_temparios.RowFilter = Conversions.ToString(Operators.ConcatenateObject("(periodoHoras=0 or periodoDias=0) and id_equipo=", p_dtr_ce["id_equipo"]));
                int limitSinAmbos = checked(p_dtv_temparios.Count - 1);
                for (int i = 0; i <= limitSinAmbos; i = checked(i + 1))
                {
                    DataRowView dtv_infotempario2 = p_dtv_temparios[i];
                    s_proyectarTempario(ref dtv_infotempario2, ref p_dtr_ce, p_obj_contrato.a_dat_fechaFin_ff, ref p_dtv_tempariosFin);
                }
            }
            else
            {
                // Without a horometer, every tempario of the equipment is projected in table
                // order.
                p_dtv_temparios.RowFilter = Conversions.ToString(Operators.ConcatenateObject(" id_equipo=", p_dtr_ce["id_equipo"]));
                int limit2 = checked(p_dtv_temparios.Count - 1);
                for (int j = 0; j <= limit2; j = checked(j + 1))
                {
                    DataRowView dtv_infotemparioNoManejaHorometro = p_dtv_temparios[j];
                    s_proyectarTempario(ref dtv_infotemparioNoManejaHorometro, ref p_dtr_ce, p_obj_contrato.a_dat_fechaFin_ff, ref p_dtv_tempariosFin);
                }
            }
        }

        private string f_str_insertarVisitasPeriodicas(int p_int_detalleVisita, int p_int_idTempario, string p_eid, string p_uid, int p_int_idUsuario, int p_int_contratoEquipo = 0)
        {
            string strError = "";

            // With a link id, the DefaultView is narrowed to that link; the filter stays on
            // m_dtt_contratoEquipo after this call.
            if (p_int_contratoEquipo > 0)
            {
                m_dtt_contratoEquipo.DefaultView.RowStateFilter = DataViewRowState.CurrentRows;
                m_dtt_contratoEquipo.DefaultView.RowFilter = "id='" + p_int_contratoEquipo + "'";
            }

            foreach (DataRow t_dtr_filaGeneral in m_dtt_contratoEquipo.DefaultView.ToTable().Rows)
            {
                // The first date is the base for horometer estimates; with no dates the loop below
                // does nothing.
                DateTime t_dat_fechaHorometro = new();
                if (m_datV_listadoFechas != null && m_datV_listadoFechas.Count > 0)
                {
                    t_dat_fechaHorometro = Conversions.ToDate(m_datV_listadoFechas[0]);
                }

                foreach (DateTime t_dat_fechaCorte in m_datV_listadoFechas)
                {
                    capadatos.samm_datos.cnt_visitaFija t_obj_visita = new(p_int_idUsuario)
                    {
                        a_dat_fecha_ff = t_dat_fechaCorte
                    };


                    // The estimate needs a stored horometer and a link that handles one; otherwise
                    // the visit has no horometer.
                    if (Operators.CompareString(t_dtr_filaGeneral["horometro"].GetType().ToString(), "System.DBNull", false) != 0 && Conversions.ToBoolean(t_dtr_filaGeneral["manejahorometro"]))
                    {
                        // Later dates add promedio per day since the first date. Example:
                        // horometer 1200, promedio 8, first date 1 March and a date 15 March give
                        // 1200 + 8 * 14 = 1312.
                        if (DateTime.Compare(t_dat_fechaCorte, t_dat_fechaHorometro) != 0)
                        {
                            t_obj_visita.a_dbl_horometro = Conversions.ToDouble(t_dtr_filaGeneral["horometro"]) + Conversions.ToDouble(t_dtr_filaGeneral["promedio"]) * DateAndTime.DateDiff(DateInterval.Day, t_dat_fechaHorometro, t_dat_fechaCorte, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                        }
                        else
                            t_obj_visita.a_dbl_horometro = Conversions.ToDouble(t_dtr_filaGeneral["horometro"]);
                    }




                    t_obj_visita.a_int_id_contratoDetalleVisita = p_int_detalleVisita;
                    t_obj_visita.a_bol_esPorTrabajo = false;
                    t_obj_visita.a_int_id_contratoEquipo = Conversions.ToInteger(t_dtr_filaGeneral["id"]);
                    t_obj_visita.a_int_id_catalogo_tempario = p_int_idTempario;
                    // One visit per link and date for the given tempario; insert errors
                    // accumulate.
                    strError += t_obj_visita.f_strInsertar(p_uid, p_eid, null);

                }
            }

            return strError;
        }


        private string f_str_insertarVisitasPeriodicas(int p_int_detalleVisita, ref DataTable p_dtt_temparios, string p_eid, string p_uid, int p_int_idUsuario)
        {
            string strError = "";

            // Every link of the detail, unfiltered: links times temparios of its equipment times
            // dates.
            foreach (DataRow t_dtr_filaGeneral in m_dtt_contratoEquipo.Rows)
            {
                // The horometer base is the first date, as in the single-tempario overload.
                DateTime t_dat_fechaHorometro = new();
                if (m_datV_listadoFechas != null && m_datV_listadoFechas.Count > 0)
                {
                    t_dat_fechaHorometro = Conversions.ToDate(m_datV_listadoFechas[0]);
                }


                // Only temparios with an id above zero get a visit, checked below.
                foreach (DataRow dtr_pad in p_dtt_temparios.Select($"{Operators.ConcatenateObject(Operators.ConcatenateObject("id_equipo = '", t_dtr_filaGeneral["id_equipo"]), "'")}"))
                {
                    // Each date produces one visit for this tempario row.
                    foreach (DateTime t_dat_fechaCorte in m_datV_listadoFechas)
                    {

                        capadatos.samm_datos.cnt_visitaFija t_obj_visita = new(p_int_idUsuario)
                        {
                            a_dat_fecha_ff = t_dat_fechaCorte
                        };

                        if (Operators.CompareString(t_dtr_filaGeneral["horometro"].GetType().ToString(), "System.DBNull", false) != 0 && Conversions.ToBoolean(t_dtr_filaGeneral["manejahorometro"]))
                        {

                            if (DateTime.Compare(t_dat_fechaCorte, t_dat_fechaHorometro) != 0)
                            {
                                t_obj_visita.a_dbl_horometro = Conversions.ToDouble(t_dtr_filaGeneral["horometro"]) + Conversions.ToDouble(t_dtr_filaGeneral["promedio"]) * DateAndTime.DateDiff(DateInterval.Day, t_dat_fechaHorometro, t_dat_fechaCorte, FirstDayOfWeek.Sunday, FirstWeekOfYear.Jan1);
                            }
                            else
                                t_obj_visita.a_dbl_horometro = Conversions.ToDouble(t_dtr_filaGeneral["horometro"]);
                        }


                        t_obj_visita.a_int_id_contratoDetalleVisita = p_int_detalleVisita;
                        t_obj_visita.a_bol_esPorTrabajo = false;
                        t_obj_visita.a_int_id_contratoEquipo = Conversions.ToInteger(t_dtr_filaGeneral["id"]);
                        t_obj_visita.a_int_id_catalogo_tempario = Conversions.ToInteger(dtr_pad["id"]);

                        if (t_obj_visita.a_int_id_catalogo_tempario > 0)
                        {
                            // Insert errors accumulate into the returned text.
                            strError += t_obj_visita.f_strInsertar(p_uid, p_eid, null);
                        }



                    }


                }
            }

            return strError;
        }
        private string f_str_visitas(DataTable p_dtt_visitas)
        {
            // Builds "id_visitafija in(…)" from the visit ids, or "" when the table is null or
            // empty.
            string strWhere = "";
            if (p_dtt_visitas != null)
            {
                foreach (DataRow dtr_visita in p_dtt_visitas.Rows)
                {
                    strWhere = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject(strWhere, dtr_visita["id"]), ","));
                }
            }
            if (Operators.CompareString(strWhere, "", false) != 0)
            {
                // Removes the trailing comma: ids 4 and 9 give "id_visitafija in(4,9)".
                strWhere = "id_visitafija in(" + strWhere.Remove(strWhere.LastIndexOf(","), checked(0 + 1)) + ")";
            }

            return strWhere;
        }


        private void s_generarMensual(int p_int_estrategia, ref int p_int_dia, DateTime p_dat_fechaFin, int p_int_periodo, int p_int_contratoEquipo, string p_str_eid, int p_int_diaHabil)
        {
            // Works like the monthly branch of f_obtenerFechasMensuales, but on m_dat_fecha and
            // m_datV_listadoFechas. The bound is the contract end and the period is a whole number
            // of months.
            DataTable dtt_visitaFija = null;

            // The available days are read again for the given eid on each call.
            string t_str_diasDisponibles = Aplicacion.f_str_parametroGeneral(samm_logica.enu_config.diasDisponiblesCysara.ToString(), "con", p_str_eid);

            // Existing visits are loaded only for a given link; with 0, no date counts as taken.
            if (p_int_contratoEquipo > 0)
            {
                dtt_visitaFija = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas($"id_contratoEquipo={p_int_contratoEquipo.ToString()}", "", "id,equ_equipo_id as 'id_equipo',[id_documento.ot],fecha_ff", p_str_eid);
            }

            string strWhere = this.f_str_visitas(dtt_visitaFija);

            DataTable dtt_corrimientoVisitaFija = null;

            // Shifts are loaded only when there are visit ids to filter on.
            if (Operators.CompareString(strWhere, "", false) != 0)
            {
                dtt_corrimientoVisitaFija = capadatos.samm_datos.cnt_corrimientoVisitaFija.f_dttcnt_corrimientoVisitaFijas(strWhere, "", "id,id_visitaFija,fechaOriginal_ff", p_str_eid);
            }

            if (p_int_estrategia == 0)
            {


                // Without existing visits, m_dat_fecha is snapped to the wanted day.
                if (dtt_visitaFija == null || dtt_visitaFija.Rows.Count == 0)
                {

                    // Only the first date clamps the day to a short month; the later months snap
                    // to the wanted day again.
                    int t_int_dia = p_int_dia;
                    if (t_int_dia > DateTime.DaysInMonth(this.m_dat_fecha.Year, this.m_dat_fecha.Month))
                    {
                        t_int_dia = DateTime.DaysInMonth(this.m_dat_fecha.Year, this.m_dat_fecha.Month);
                    }
                    if (t_int_dia < this.m_dat_fecha.Day)
                    {
                        this.m_dat_fecha = this.m_dat_fecha.AddMonths(1);
                    }
                    this.m_dat_fecha = new DateTime(this.m_dat_fecha.Year, this.m_dat_fecha.Month, Math.Min(t_int_dia, DateTime.DaysInMonth(this.m_dat_fecha.Year, this.m_dat_fecha.Month)));
                }
                else
                {
                    // Otherwise generation resumes from the newest existing visit.
                    DataView dataView = new DataView(dtt_visitaFija, "", "fecha_ff desc", DataViewRowState.CurrentRows);
                    this.m_dat_fecha = Conversions.ToDate(dataView[0]["fecha_ff"]);
                }

                // The end date is inclusive; every date not holding an order is shifted to a
                // business day and stored.
                while (DateTime.Compare(this.m_dat_fecha, p_dat_fechaFin) <= 0)
                {
                    if (!this.f_bol_fechaOtasignada(this.m_dat_fecha, dtt_corrimientoVisitaFija, dtt_visitaFija))
                    {
                        this.m_datV_listadoFechas.Add(f_dat_fechaHabil(this.m_dat_fecha, p_int_diaHabil, t_str_diasDisponibles));
                    }

                    // A whole-month step followed by a snap back to the wanted day, clamped to
                    // short months.
                    this.m_dat_fecha = this.m_dat_fecha.AddMonths(p_int_periodo);
                    if (p_int_dia > System.DateTime.DaysInMonth(this.m_dat_fecha.Year, this.m_dat_fecha.Month))
                        this.m_dat_fecha = new DateTime(this.m_dat_fecha.Year, this.m_dat_fecha.Month, System.DateTime.DaysInMonth(this.m_dat_fecha.Year, this.m_dat_fecha.Month));
                    else
                        this.m_dat_fecha = new DateTime(this.m_dat_fecha.Year, this.m_dat_fecha.Month, p_int_dia);
                }
            }
            else
            {
                // Written back through ref into the detail object.
                if (p_int_dia == 7) p_int_dia = 0;
                if (p_int_estrategia == 5)
                {
                    {
                        // Last-weekday strategy on a local copy; m_dat_fecha remains the lower
                        // bound.
                        DateTime t_dat_fecha = this.m_dat_fecha;
                        while (DateTime.Compare(t_dat_fecha, p_dat_fechaFin) <= 0)
                        {
                            // Last day of the month, then back to the wanted weekday, as in
                            // f_obtenerFechasMensuales.
                            t_dat_fecha = new DateTime(t_dat_fecha.Year, t_dat_fecha.Month, System.DateTime.DaysInMonth(t_dat_fecha.Year, t_dat_fecha.Month));
                            int diasDif = (int)t_dat_fecha.DayOfWeek - p_int_dia;
                            if (diasDif != 0)
                            {
                                if (diasDif > 0)
                                    t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif);
                                else
                                    t_dat_fecha = t_dat_fecha.AddDays(-7 + -1 * diasDif);
                            }
                            // A candidate before the start moves one month on and is snapped
                            // again.
                            if (DateTime.Compare(t_dat_fecha, this.m_dat_fecha) < 0)
                                t_dat_fecha = t_dat_fecha.AddMonths(1);
                            else
                            {
                                // Strict bound: a candidate on the contract end date is not
                                // stored.
                                if (DateTime.Compare(t_dat_fecha, p_dat_fechaFin) < 0 && this.f_bol_fechaOtasignada(t_dat_fecha, dtt_corrimientoVisitaFija, dtt_visitaFija) == false)
                                    this.m_datV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fecha, p_int_diaHabil, t_str_diasDisponibles));
                                t_dat_fecha = t_dat_fecha.AddMonths(p_int_periodo);
                            }


                        }
                    }
                }
                else
                {
                    // The n-th weekday strategy, with n taken from estrategia.
                    DateTime t_dat_fecha = this.m_dat_fecha;
                    while (DateTime.Compare(t_dat_fecha, p_dat_fechaFin) <= 0)
                    {

                        // The offset from the 1st gives the n-th occurrence, as traced in
                        // f_obtenerFechasMensuales.
                        t_dat_fecha = new DateTime(t_dat_fecha.Year, t_dat_fecha.Month, 1);
                        int diasDif = (int)t_dat_fecha.DayOfWeek - p_int_dia;
                        if (diasDif == 0)
                            t_dat_fecha = t_dat_fecha.AddDays(7 * (p_int_estrategia - 1));
                        else if (diasDif > 0)
                            t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif + 7 * p_int_estrategia);
                        else
                            t_dat_fecha = t_dat_fecha.AddDays(-1 * diasDif + 7 * (p_int_estrategia - 1));

                        // The same move-on, store-before-end and step rules as the last-weekday
                        // branch.
                        if (DateTime.Compare(t_dat_fecha, this.m_dat_fecha) < 0)
                            t_dat_fecha = t_dat_fecha.AddMonths(1);
                        else
                        {
                            if (DateTime.Compare(t_dat_fecha, p_dat_fechaFin) < 0 && this.f_bol_fechaOtasignada(t_dat_fecha, dtt_corrimientoVisitaFija, dtt_visitaFija) == false)
                                this.m_datV_listadoFechas.Add(f_dat_fechaHabil(t_dat_fecha, p_int_diaHabil, t_str_diasDisponibles));
                            t_dat_fecha = t_dat_fecha.AddMonths(p_int_periodo);
                        }
                    }
                }
            }
        }

        private void s_generarSemanal(int p_int_dia, DateTime p_dat_fechaFin, byte p_int_periodo, int p_int_contratoEquipo, string p_str_eid, int p_int_diaHabil)
        {
            // Visits and shifts are loaded as in s_generarMensual so dates holding orders are
            // skipped.
            DataTable dtt_visitaFija = null;

            string t_str_diasDisponibles = Aplicacion.f_str_parametroGeneral(samm_logica.enu_config.diasDisponiblesCysara.ToString(), "con", p_str_eid);

            if (p_int_contratoEquipo > 0)
            {
                dtt_visitaFija = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas($"id_contratoEquipo={Conversions.ToString(p_int_contratoEquipo)}", "", "id,equ_equipo_id as 'id_equipo',[id_documento.ot],fecha_ff", p_str_eid);

            }

            string strWhere = this.f_str_visitas(dtt_visitaFija);

            DataTable dtt_corrimientoVisitaFija = null;

            if (Operators.CompareString(strWhere, "", false) != 0)
            {
                dtt_corrimientoVisitaFija = capadatos.samm_datos.cnt_corrimientoVisitaFija.f_dttcnt_corrimientoVisitaFijas(strWhere, "", "id,id_visitaFija,fechaOriginal_ff", p_str_eid);
            }

            // Domingo 7 becomes DayOfWeek.Sunday (0), as in s_generarMensual.
            if (p_int_dia == 7) p_int_dia = 0;
            // The ciclo counter stops the alignment after seven moves, so a dia outside 0–6 leaves
            // the date one week later.
            int ciclo = 1;
            while ((int)this.m_dat_fecha.DayOfWeek != p_int_dia)
            {
                this.m_dat_fecha = this.m_dat_fecha.AddDays(1d);
                ciclo = checked(ciclo + 1);
                if (ciclo > 7)
                {
                    break;
                }
            }

            // Steps of 7 * period days: 2 gives 14. The end is inclusive, and m_dat_fecha is left
            // past the last date.
            while (DateTime.Compare(this.m_dat_fecha, p_dat_fechaFin) <= 0)
            {
                if (this.f_bol_fechaOtasignada(this.m_dat_fecha, dtt_corrimientoVisitaFija, dtt_visitaFija) == false)
                    this.m_datV_listadoFechas.Add(f_dat_fechaHabil(this.m_dat_fecha, p_int_diaHabil, t_str_diasDisponibles));
                this.m_dat_fecha = this.m_dat_fecha.AddDays((double)checked(7 * (int)p_int_periodo));
            }
        }


        public static DateTime f_dat_fechaHabil(DateTime p_dat_fecha, int p_int_dia, string p_str_diasDisponibles)
        {
            // A day value of 1 moves forward to a business day and 2 moves backward; any other
            // value returns the date unchanged.
            if (p_int_dia != 1)
            {
                if (p_int_dia == 2)
                {
                    bool bln_antes = true;
                    p_dat_fecha = f_dat_ubicarFechaHabil(p_dat_fecha, bln_antes, p_str_diasDisponibles);
                }
            }
            else
            {
                bool bln_antes = false;
                p_dat_fecha = f_dat_ubicarFechaHabil(p_dat_fecha, bln_antes, p_str_diasDisponibles);
            }

            return p_dat_fecha;
        }

        private static object f_bol_esDiaDisponible(int p_int_dia, string p_str_diasDisponibles)
        {
            bool bln_valida = false;
            // Each entry is converted to int and compared with the weekday number, where Sunday is
            // 0: "1,2,3,4,5" accepts Monday to Friday.
            string[] t_strV_diasDisponibles = p_str_diasDisponibles.Split(',');

            for (int i = 0; i < t_strV_diasDisponibles.Length; i = checked(i + 1))
            {
                if (Conversions.ToInteger(t_strV_diasDisponibles[i]) == p_int_dia)
                {
                    bln_valida = true;
                }
            }

            // The result is a boxed bool; f_dat_ubicarFechaHabil combines it through the VB object
            // operators.
            return bln_valida;
        }

        public static DateTime f_dat_ubicarFechaHabil(DateTime p_dat_fecha, bool p_bol_ant, string p_str_diasDisponibles)
        {
            // The holiday table is loaded on each call with empty filters and eid, then filtered
            // to one date at a time.
            DataView dtv_festivos = capadatos.samm_datos.gen_diaFestivo.f_dttgen_diaFestivos("", "", "", "").DefaultView;
            dtv_festivos.RowStateFilter = DataViewRowState.CurrentRows;
            dtv_festivos.RowFilter = "fecha_ff= #" + p_dat_fecha.ToString("MM/dd/yyyy") + "#";

            // The loop runs while the weekday is not available or the date is a holiday. Example:
            // forward from a Saturday with days 1–5 and no holidays reaches Monday.
            while (Conversions.ToBoolean(Operators.OrObject(Operators.NotObject(f_bol_esDiaDisponible((int)p_dat_fecha.DayOfWeek, p_str_diasDisponibles)), dtv_festivos.ToTable().Rows.Count > 0)))
            {
                // One day per step in the chosen direction; the holiday filter follows the new
                // date.
                p_dat_fecha = !p_bol_ant ? p_dat_fecha.AddDays(1d) : p_dat_fecha.AddDays(-1d);
                dtv_festivos.RowFilter = "fecha_ff= #" + p_dat_fecha.ToString("MM/dd/yyyy") + "#";
            }

            dtv_festivos = null;
            return p_dat_fecha;
        }

        private static DateTime f_dat_ProgramacionFecha(capadatos.samm_datos.cnt_contratoDetalleVisita p_obj_detalleVisita, DataTable p_dtt_visita, DateTime p_dat_inicialContrato, int p_int_tempario, double p_dbl_duracionRutina, DateTime p_dat_finalContrato, DateTime p_dat_fechaVisita, int p_int_equipo, int p_int_contratoEquipo, ref DataSet p_ds_Configuraciones, string p_str_eid, DataTable p_dtt_festivos, bool p_bol_corrimiento)
        {
            // The requested date is the default answer. The configuration dataset decides whether
            // this tempario still needs visits for the equipment.
            DateTime t_dat_nuevoporGrafica = p_dat_fechaVisita;

            // A request after the contract end restarts at the contract start while this equipment
            // has fewer visits of the tempario than periodoMes.
            if (DateTime.Compare(p_dat_fechaVisita, p_dat_finalContrato) > 0 & Conversions.ToDouble(p_ds_Configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(p_int_tempario) + "'")[0]["periodoMes"]) > Conversions.ToDouble(p_ds_Configuraciones.Tables["Distribucion"].Select("id_equipo='" + Conversions.ToString(p_int_equipo) + "'")[0][p_int_tempario.ToString()]))
            {
                t_dat_nuevoporGrafica = p_dat_inicialContrato;
            }

            samm_logica.enu_config t_enu_parametro = samm_logica.enu_config.horaInicioLaboralPlaneacion;
            var t_str_horaInicio = Aplicacion.f_str_parametroGeneral(t_enu_parametro.ToString(), "ots", p_str_eid);

            t_enu_parametro = samm_logica.enu_config.horaFinLaboralPlaneacion;
            var t_str_horaFinal = Aplicacion.f_str_parametroGeneral(t_enu_parametro.ToString(), "ots", p_str_eid);

            var t_obj_catalogo_tempario = new capadatos.samm_datos.cat_catalogo_tempario(p_int_tempario, -1);

            double t_dbl_tiempoDisponibleEnDia = 0d;
            // Working hours come from two configured hour texts placed on today's date.
            DateTime t_dat_horaInicioLaboral = Conversions.ToDate(DateTime.Now.ToString("dd/MM/yyyy " + t_str_horaInicio));
            DateTime t_dat_horaFinaLaboral = Conversions.ToDate(DateTime.Now.ToString("dd/MM/yyyy " + t_str_horaFinal));
            // Hours takes the whole-hour part: 07:00 to 16:30 gives 9.
            double t_dbl_horasLaboralPlaneacion = (t_dat_horaFinaLaboral - t_dat_horaInicioLaboral).Hours;
            // First day of the month of the candidate, rebuilt from text.
            DateTime t_dat_primerDiaMesAProgramar = Conversions.ToDate(t_dat_nuevoporGrafica.ToString("01/MM/yyyy"));

            // Not earlier than the contract start.
            if (DateTime.Compare(t_dat_primerDiaMesAProgramar, p_dat_inicialContrato) < 0)
                t_dat_primerDiaMesAProgramar = Conversions.ToDate(p_dat_inicialContrato.ToString("dd/MM/yyyy"));

            // The search looks for days already used by visits of a tempario whose period equals
            // rango. Periods of 180–359 days use 30; longer ones keep 180.
            int rango = 180;
            DateTime t_dat_primerDiaMesSiguiente = Conversions.ToDate(t_dat_nuevoporGrafica.AddMonths(1).ToString("01/MM/yyyy"));
            bool t_bln_existeFechaLibreDeRutina = false;
            // Free hours left in a day once this tempario's estimated duration is taken.
            t_dbl_tiempoDisponibleEnDia = t_dbl_horasLaboralPlaneacion - t_obj_catalogo_tempario.a_dbl_duracionEstimada;
            if (p_dtt_visita.Rows.Count > 0)
            {
                // Long-period temparios first try to share a day with existing visits of this
                // link.
                if (t_obj_catalogo_tempario.a_int_periodoDias >= 180)
                {
                    if (t_obj_catalogo_tempario.a_int_periodoDias < 360)
                        rango = 30;

                    // Under 360 days the earliest matching day is preferred, otherwise the latest.
                    p_dtt_visita.DefaultView.Sort = Conversions.ToString(Operators.ConcatenateObject("fecha_ff ", Interaction.IIf(t_obj_catalogo_tempario.a_int_periodoDias < 360, "asc", "desc")));
                    // The decimal comma is replaced by a dot so the number parses in the DataView
                    // filter.
                    p_dtt_visita.DefaultView.RowFilter = "id_contratoEquipo='" + Conversions.ToString(p_int_contratoEquipo) + "' and  fecha_ff>#" + p_dat_fechaVisita.ToString("MM/dd/yyyy 00:00:00") + "# and cat_catalogo.tempario_periododias='" + Conversions.ToString(rango) + "' and  totalDia<='" + t_dbl_tiempoDisponibleEnDia.ToString().Replace(",", ".") + "'";
                    if (p_dtt_visita.DefaultView.ToTable().Rows.Count > 0)
                    {
                        foreach (DataRow t_dtr_visita in p_dtt_visita.DefaultView.ToTable(true, "fecha_ff", "totalDia").Rows)
                        {
                            // A day is taken when the routine fits beside the day's total and
                            // f_bol_fechadisponible accepts it. The & operator evaluates both
                            // sides.
                            if (p_dbl_duracionRutina + Conversions.ToDouble(t_dtr_visita["totaldia"]) <= t_dbl_horasLaboralPlaneacion & f_bol_fechadisponible(p_obj_detalleVisita.a_int_id_contrato, p_dtt_visita, Conversions.ToDate(t_dtr_visita["fecha_ff"]), p_dbl_duracionRutina, p_dtt_festivos, (int)Math.Round(t_dbl_horasLaboralPlaneacion), p_str_eid))
                            {
                                return Conversions.ToDate(t_dtr_visita["fecha_ff"]);
                            }
                        }
                    }
                }

                // The first month, from the start month on, that holds fewer visits of this
                // tempario than numEquipoXmes.
                t_bln_existeFechaLibreDeRutina = f_bol_MesDisponibleTempario(p_dtt_visita, p_ds_Configuraciones, t_dat_primerDiaMesAProgramar, t_dat_primerDiaMesSiguiente, p_int_tempario);
                // Moves month by month while the month is full and the next month stays within the
                // contract.
                while (!t_bln_existeFechaLibreDeRutina & DateTime.Compare(t_dat_primerDiaMesAProgramar.AddMonths(1), p_dat_inicialContrato) >= 0 & DateTime.Compare(t_dat_primerDiaMesAProgramar.AddMonths(1), p_dat_finalContrato) <= 0)
                {
                    t_dat_primerDiaMesAProgramar = t_dat_primerDiaMesSiguiente;
                    t_dat_primerDiaMesSiguiente = Conversions.ToDate(t_dat_primerDiaMesAProgramar.AddMonths(1).ToString("01/MM/yyyy"));
                    t_bln_existeFechaLibreDeRutina = f_bol_MesDisponibleTempario(p_dtt_visita, p_ds_Configuraciones, t_dat_primerDiaMesAProgramar, t_dat_primerDiaMesSiguiente, p_int_tempario);
                }

                // Reset to default so that the fallback below can see whether a day was chosen.
                t_dat_nuevoporGrafica = default;
                if (f_bol_MesDisponibleTempario(p_dtt_visita, p_ds_Configuraciones, t_dat_primerDiaMesAProgramar, t_dat_primerDiaMesSiguiente, p_int_tempario))
                {
                    // Within the chosen month, the latest day whose total leaves room is tried
                    // first.
                    p_dtt_visita.DefaultView.Sort = "fecha_ff desc";
                    p_dtt_visita.DefaultView.RowFilter = " totalDia<='" + t_dbl_tiempoDisponibleEnDia.ToString().Replace(",", ".") + "' and  fecha_ff>=#" + t_dat_primerDiaMesAProgramar.ToString("MM/dd/yyyy 00:00:00") + "# and  fecha_ff<#" + t_dat_primerDiaMesSiguiente.ToString("MM/dd/yyyy 00:00:00") + "#";
                    if (p_dtt_visita.DefaultView.ToTable().Rows.Count > 0 && DateTime.Compare(t_dat_nuevoporGrafica, DateTime.MinValue) == 0)
                    {
                        foreach (DataRow t_dtr_visita in p_dtt_visita.DefaultView.ToTable(true, "fecha_ff", "totalDia").Rows)
                        {
                            if (p_dbl_duracionRutina + Conversions.ToDouble(t_dtr_visita["totaldia"]) <= t_dbl_horasLaboralPlaneacion & f_bol_fechadisponible(p_obj_detalleVisita.a_int_id_contrato, p_dtt_visita, Conversions.ToDate(t_dtr_visita["fecha_ff"]), p_dbl_duracionRutina, p_dtt_festivos, (int)Math.Round(t_dbl_horasLaboralPlaneacion), p_str_eid))
                            {
                                t_dat_nuevoporGrafica = Conversions.ToDate(t_dtr_visita["fecha_ff"]);
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                // With no programmed visits, the fallback runs.
                t_dat_nuevoporGrafica = default;
            }

            // Fallback: restart from the requested date and look for a month with room again.
            if (DateTime.Compare(t_dat_nuevoporGrafica, DateTime.MinValue) == 0)
            {
                t_dat_nuevoporGrafica = p_dat_fechaVisita;
                if (DateTime.Compare(t_dat_primerDiaMesAProgramar, p_dat_inicialContrato) < 0)
                    t_dat_primerDiaMesAProgramar = Conversions.ToDate(p_dat_inicialContrato.ToString("dd/MM/yyyy"));
                if (DateTime.Compare(p_dat_fechaVisita, p_dat_finalContrato) > 0 & Conversions.ToDouble(p_ds_Configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(p_int_tempario) + "'")[0]["periodoMes"]) > Conversions.ToDouble(p_ds_Configuraciones.Tables["Distribucion"].Select("id_equipo='" + Conversions.ToString(p_int_equipo) + "'")[0][p_int_tempario.ToString()]))
                {
                    t_dat_nuevoporGrafica = p_dat_inicialContrato;
                }
                t_dat_primerDiaMesSiguiente = Conversions.ToDate(t_dat_primerDiaMesAProgramar.AddMonths(1).ToString("01/MM/yyyy"));
                t_bln_existeFechaLibreDeRutina = f_bol_MesDisponibleTempario(p_dtt_visita, p_ds_Configuraciones, t_dat_primerDiaMesAProgramar, t_dat_primerDiaMesSiguiente, p_int_tempario);
                // Steps month by month while the month is full and stays within the contract.
                while (!t_bln_existeFechaLibreDeRutina & DateTime.Compare(t_dat_primerDiaMesAProgramar, p_dat_inicialContrato) >= 0 & DateTime.Compare(t_dat_primerDiaMesSiguiente, p_dat_finalContrato) <= 0)
                {

                    if (!t_bln_existeFechaLibreDeRutina)
                    {
                        t_dat_primerDiaMesAProgramar = Conversions.ToDate(t_dat_primerDiaMesAProgramar.AddMonths(1).ToString("01/MM/yyyy"));
                        t_dat_primerDiaMesSiguiente = Conversions.ToDate(t_dat_primerDiaMesAProgramar.AddMonths(1).ToString("01/MM/yyyy"));
                        t_bln_existeFechaLibreDeRutina = f_bol_MesDisponibleTempario(p_dtt_visita, p_ds_Configuraciones, t_dat_primerDiaMesAProgramar, t_dat_primerDiaMesSiguiente, p_int_tempario);
                    }
                }

                // The earliest day in the month whose total leaves room is taken.
                p_dtt_visita.DefaultView.Sort = "fecha_ff asc";
                p_dtt_visita.DefaultView.RowFilter = " totalDia<='" + t_dbl_tiempoDisponibleEnDia.ToString().Replace(",", ".") + "' and  fecha_ff>=#" + t_dat_primerDiaMesAProgramar.ToString("MM/dd/yyyy 00:00:00") + "# and  fecha_ff<#" + t_dat_primerDiaMesSiguiente.ToString("MM/dd/yyyy 00:00:00") + "#";
                if (p_dtt_visita.DefaultView.ToTable().Rows.Count > 0)
                {
                    t_dat_nuevoporGrafica = Conversions.ToDate(p_dtt_visita.DefaultView.ToTable().Rows[0]["fecha_ff"]);
                }
                else
                {
                    // Otherwise the search starts the day after the month's latest visit.
                    p_dtt_visita.DefaultView.Sort = "fecha_ff desc";
                    p_dtt_visita.DefaultView.RowFilter = " fecha_ff>=#" + t_dat_primerDiaMesAProgramar.ToString("MM/dd/yyyy 00:00:00") + "# and  fecha_ff<#" + t_dat_primerDiaMesSiguiente.ToString("MM/dd/yyyy 00:00:00") + "#";
                    if (p_dtt_visita.DefaultView.ToTable().Rows.Count > 0)
                    {
                        t_dat_primerDiaMesAProgramar = Conversions.ToDate(p_dtt_visita.DefaultView.ToTable().Rows[0]["fecha_ff"]).AddDays(1d);
                    }

                    // Moves day by day until f_bol_fechadisponible accepts the date.
                    while (!f_bol_fechadisponible(p_obj_detalleVisita.a_int_id_contrato, p_dtt_visita, t_dat_primerDiaMesAProgramar, p_dbl_duracionRutina, p_dtt_festivos, (int)Math.Round(t_dbl_horasLaboralPlaneacion), p_str_eid))
                    {
                        t_dat_primerDiaMesAProgramar = t_dat_primerDiaMesAProgramar.AddDays(1d);
                    }

                    if (f_bol_fechadisponible(p_obj_detalleVisita.a_int_id_contrato, p_dtt_visita, t_dat_primerDiaMesAProgramar, p_dbl_duracionRutina, p_dtt_festivos, (int)Math.Round(t_dbl_horasLaboralPlaneacion), p_str_eid))
                    {
                        t_dat_nuevoporGrafica = t_dat_primerDiaMesAProgramar;
                    }
                }
            }

            // A date on or after the contract end becomes default, which the caller reads as no
            // date.
            if (DateTime.Compare(t_dat_nuevoporGrafica, p_dat_finalContrato) >= 0)
            {
                t_dat_nuevoporGrafica = default;
            }

            return t_dat_nuevoporGrafica;
        }

        private static bool f_bol_fechadisponible(int p_int_contrato, DataTable p_dtt_visita, DateTime p_dat_FechaAValidar, double p_dbl_duracionRutina, DataTable p_dtt_festivos, int p_int_DuracionActividadDiaria, string p_str_eid)
        {
            // A date fits when it is not a holiday and the routine fits in the day's hours beside
            // what is already planned.
            bool bln_cabeEnDia = true;
            bool bln_noEsFestivo = true;
            // The holiday check sets the DefaultView filter of the caller's table.
            p_dtt_festivos.DefaultView.RowFilter = "fecha_ff =#" + p_dat_FechaAValidar.ToString("MM/dd/yyyy 00:00:00") + "#";
            bln_noEsFestivo = p_dtt_festivos.DefaultView.ToTable().Rows.Count == 0;
            // With no visits at all, only the holiday check applies.
            if (p_dtt_visita.Rows.Count > 0)
            {
                double dbl_totalDia = 0d;
                // The day's total is read from the first visit row on that date; a date without
                // visits counts as 0.
                if (p_dtt_visita.Select("fecha_ff=#" + p_dat_FechaAValidar.ToString("MM/dd/yyyy 00:00:00") + "#").Length != 0)
                {
                    dbl_totalDia = Conversions.ToDouble(p_dtt_visita.Select("fecha_ff=#" + p_dat_FechaAValidar.ToString("MM/dd/yyyy 00:00:00") + "#")[0]["totalDia"]);
                }

                // Example: 3 planned hours plus a 2-hour routine fits in a 9-hour day.
                bln_cabeEnDia = p_dbl_duracionRutina + dbl_totalDia <= p_int_DuracionActividadDiaria;
            }

            return bln_cabeEnDia & bln_noEsFestivo;
        }

        /// <summary>
        /// Spreads visits for every tempario of every linked model over the contract, busiest
        /// equipment first. Returns "ModelosNoConfiguradosContrato" when no model on the contract
        /// has temparios, else the errors of the visits it could not store, empty when none.
        /// </summary>
        public static string f_str_GenerarProgramacionAutomatica(capadatos.samm_datos.cnt_contratoDetalleVisita p_obj_detalleVisita, capadatos.samm_datos.cnt_contrato p_obj_contrato, DataTable p_dtt_equipos, int p_int_usuario, string p_str_eid, string p_str_uid)
        {
            // Collects insert errors; "ModelosNoConfiguradosContrato" replaces them when no model
            // has temparios.
            string strError = "";
            int numeroVisitasXCalcular = 0;
            // Temparios of the models of active equipment with active links on the contract,
            // shortest period first.
            DataTable dataTable = capadatos.samm_datos.cat_catalogo_equipo_catalogo_tempario.f_dttcat_catalogo_equipo_catalogo_temparios(" [id_catalogo.equipo] in (select [id_catalogo.equipo] from equ_equipo inner join cnt_contratoequipo on  equ_equipo.id= cnt_contratoequipo.id_equipo and equ_equipo.active=1 and cnt_contratoequipo.active=1 and cnt_contratoequipo.id_contrato=" + Conversions.ToString(p_obj_detalleVisita.a_int_id_contrato) + "   )", " [cat_catalogo.tempario_periododias] asc ", "", p_str_eid);
            // Distinct temparios with their period and estimated duration.
            DataTable dtt_catalogo_tempariodistinct = dataTable.DefaultView.ToTable(true, new string[]
            {
            "id_catalogo.tempario",
            "cat_catalogo.tempario_periododias",
            "cat_catalogo.tempario_duracionEstimada"
            });
            // Active holidays in the years spanned by the contract.
            DataTable t_dtt_festivos = capadatos.samm_datos.gen_diaFestivo.f_dttgen_diaFestivos(string.Concat(new string[]
            {
            "YEAR(fecha_ff)>= ",
            Conversions.ToString(p_obj_contrato.a_dat_fechaInicio_ff.Year),
            " and YEAR(fecha_ff)<= ",
            Conversions.ToString(p_obj_contrato.a_dat_fechaFin_ff.Year),
            " and active=1"
            }), "", "", p_str_eid);
            // Every link of the contract, ordered by equipment.
            DataTable dtt_ContratoEquipo = capadatos.samm_datos.cnt_contratoEquipo.f_dttcnt_contratoEquipos("id_contrato in(" + Conversions.ToString(p_obj_detalleVisita.a_int_id_contrato) + ")", "id_equipo asc", "", p_str_eid);
            if (dataTable.Rows.Count > 0)
            {
                // Adds the column to the caller's table.
                p_dtt_equipos.Columns.Add("CanTemparios", typeof(int));
                // Builds the per-tempario targets and the per-equipment counters, and fills
                // CanTemparios on the links.
                DataSet ds_Configuraciones = f_ds_crearConfiguraciondeVisitas(ref dtt_ContratoEquipo, dataTable);
                foreach (DataRow dtr_equipos in p_dtt_equipos.Rows)
                {
                    dtr_equipos["CanTemparios"] = 0;
                    // Each equipment row takes the tempario count of its link, or keeps 0.
                    if (dtt_ContratoEquipo.Select(Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("id_equipo in(", dtr_equipos["id_equipo"]), ")"))).Length != 0)
                    {
                        dtr_equipos["CanTemparios"] = RuntimeHelpers.GetObjectValue(dtt_ContratoEquipo.Select(Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("id_equipo in(", dtr_equipos["id_equipo"]), ")")))[0]["CanTemparios"]);
                    }
                }

                // Equipment with more temparios is scheduled first.
                p_dtt_equipos.DefaultView.Sort = "CanTemparios desc";
                foreach (DataRow dtr_equipos_ordenXcantidaddeRutinas in p_dtt_equipos.DefaultView.ToTable().Rows)
                {
                    // Narrows the links to the current equipment.
                    dtt_ContratoEquipo.DefaultView.RowFilter = Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("id_equipo in(", dtr_equipos_ordenXcantidaddeRutinas["id_equipo"]), ")"));

                    // Then narrows to the temparios of that equipment's model.
                    dataTable.DefaultView.RowFilter = "id_catalogo.equipo in(" + Miscelanea.f_str_campoToComas(dtt_ContratoEquipo.DefaultView.ToTable(true, new string[]
                    {
                    "equ_equipo_id_catalogo.equipo"
                    }), "equ_equipo_id_catalogo.equipo") + ")";
                    dtt_catalogo_tempariodistinct.DefaultView.RowFilter = "id_catalogo.tempario in (" + Miscelanea.f_str_campoToComas(dataTable.DefaultView.ToTable(true, new string[]
                    {
                    "id_catalogo.tempario"
                    }), "id_catalogo.tempario") + ")";
                    // Each distinct tempario of the model starts again from the contract start.
                    foreach (DataRow dtr_tempariosGenerados in dtt_catalogo_tempariodistinct.DefaultView.ToTable().Rows)
                    {
                        DateTime t_dat_primerFechaDEvisita = p_obj_contrato.a_dat_fechaInicio_ff;
                        var t_obj_visita = new capadatos.samm_datos.cnt_visitaFija(p_int_usuario);
                        numeroVisitasXCalcular = 0;
                        ds_Configuraciones.Tables["Configuracion"].DefaultView.RowFilter = Conversions.ToString(Operators.ConcatenateObject("id_tempario=", dtr_tempariosGenerados["id_catalogo.tempario"]));
                        // Attempts equal the contract length in 30-day months, rounded: 365 days
                        // gives 12.
                        numeroVisitasXCalcular = checked((int)Math.Round((p_obj_contrato.a_dat_fechaFin_ff - p_obj_contrato.a_dat_fechaInicio_ff).Days / 30.0));
                        // Reloaded for each tempario, so visits inserted for earlier ones count
                        // against the daily hours.
                        DataTable dtt_visitasProgramadas = capadatos.samm_datos.cnt_visitaFija.f_dtt_visitasProgramadas(p_obj_detalleVisita.a_int_id_contrato);
                        var visitasXgenerar = checked(numeroVisitasXCalcular);

                        for (int i = 1; i <= visitasXgenerar; i = checked(i + 1))
                        {
                            // A default result means no date fits.
                            t_dat_primerFechaDEvisita = f_dat_ProgramacionFecha(p_obj_detalleVisita, dtt_visitasProgramadas, p_obj_contrato.a_dat_fechaInicio_ff, Conversions.ToInteger(dtr_tempariosGenerados["id_catalogo.tempario"]), Conversions.ToDouble(dtr_tempariosGenerados["cat_catalogo.tempario_duracionEstimada"]), p_obj_contrato.a_dat_fechaFin_ff, t_dat_primerFechaDEvisita, Conversions.ToInteger(dtr_equipos_ordenXcantidaddeRutinas["id_equipo"]), Conversions.ToInteger(dtt_ContratoEquipo.DefaultView.ToTable().Rows[0]["id"]), ref ds_Configuraciones, p_str_eid, t_dtt_festivos, false);
                            if (DateTime.Compare(t_dat_primerFechaDEvisita, DateTime.MinValue) != 0)
                            {
                                t_obj_visita.a_bol_esPorTrabajo = true;
                                t_obj_visita.a_int_id_contratoDetalleVisita = p_obj_detalleVisita.a_int_id;
                                t_obj_visita.a_int_id_catalogo_tempario = Conversions.ToInteger(dtr_tempariosGenerados["id_catalogo.tempario"]);
                                t_obj_visita.a_int_id_contratoEquipo = Conversions.ToInteger(dtt_ContratoEquipo.DefaultView.ToTable().Rows[0]["id"]);
                                t_obj_visita.a_dat_fecha_ff = t_dat_primerFechaDEvisita;
                                strError += t_obj_visita.f_strInsertar(p_str_uid, p_str_eid, null);
                                // Counts one more equipment configured for the tempario.
                                ds_Configuraciones.Tables["Configuracion"].Select(Conversions.ToString(Operators.ConcatenateObject("id_tempario=", dtr_tempariosGenerados["id_catalogo.tempario"])))[0]["equiposConfigurados"] = Operators.AddObject(ds_Configuraciones.Tables["Configuracion"].Select(Conversions.ToString(Operators.ConcatenateObject("id_tempario=", dtr_tempariosGenerados["id_catalogo.tempario"])))[0]["equiposConfigurados"], 1);
                                // Counts one more visit of the tempario for this equipment;
                                // f_dat_ProgramacionFecha and the stop check below read it.
                                ds_Configuraciones.Tables["Distribucion"].Select("id_equipo='" + Conversions.ToString(dtr_equipos_ordenXcantidaddeRutinas["id_equipo"]) + "'")[0][Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"])] = Operators.AddObject(ds_Configuraciones.Tables["Distribucion"].Select("id_equipo='" + Conversions.ToString(dtr_equipos_ordenXcantidaddeRutinas["id_equipo"]) + "'")[0][Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"])], 1);
                            }

                            // Setting i past the limit ends the attempts for this tempario.
                            if (DateTime.Compare(t_dat_primerFechaDEvisita, p_obj_contrato.a_dat_fechaFin_ff) > 0 | DateTime.Compare(t_dat_primerFechaDEvisita, DateTime.MinValue) == 0)
                            {
                                i = checked(numeroVisitasXCalcular + 1);
                            }
                            else
                            {
                                // The next attempt starts on the first of a later month. A missing
                                // entry or a periodoMes of 1 or less adds 1 month; otherwise 12 /
                                // periodoMes months, rounded. Example: periodoMes 4 gives 3
                                // months, and periodoMes 5 gives 2.
                                t_dat_primerFechaDEvisita = Conversions.ToDate((ds_Configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"]) + "'").Length == 0 ? t_dat_primerFechaDEvisita.AddMonths(1) : Conversions.ToInteger(ds_Configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"]) + "'")[0]["periodoMes"]) <= 1 ? t_dat_primerFechaDEvisita.AddMonths(1) : t_dat_primerFechaDEvisita.AddMonths(checked((int)Math.Round(12d / Conversions.ToInteger(ds_Configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"]) + "'")[0]["periodoMes"]))))).ToString("01/MM/yyyy"));
                                if (DateTime.Compare(t_dat_primerFechaDEvisita, p_obj_contrato.a_dat_fechaFin_ff) > 0 | DateTime.Compare(t_dat_primerFechaDEvisita, DateTime.MinValue) == 0)
                                {
                                    i = checked(numeroVisitasXCalcular + 1);
                                }
                            }

                            // Stops once this equipment has as many visits of the tempario as
                            // periodoMes.
                            if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(RuntimeHelpers.GetObjectValue(ds_Configuraciones.Tables["Distribucion"].Select("id_equipo='" + Conversions.ToString(dtr_equipos_ordenXcantidaddeRutinas["id_equipo"]) + "'")[0][Conversions.ToString(dtr_tempariosGenerados["id_catalogo.tempario"])]), RuntimeHelpers.GetObjectValue(ds_Configuraciones.Tables["Configuracion"].Select(Conversions.ToString(Operators.ConcatenateObject("id_tempario=", dtr_tempariosGenerados["id_catalogo.tempario"])))[0]["periodoMes"]), false)))
                            {
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                strError = "ModelosNoConfiguradosContrato";
            }

            return strError;

        }



        private DataTable f_dtt_tempariosDeVisitas(capadatos.samm_datos.cnt_contratoEquipo p_obj_contratoEquipo, int p_int_pos)
        {
            var t_obj_contrato = new capadatos.samm_datos.cnt_contrato(p_obj_contratoEquipo.a_int_id_contrato, -1);
            // The filter text closes its own parenthesis and groups by tempario, giving each
            // tempario with visits of a detail and its earliest date as "ultimo".
            var t_dtt_temparios = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas(" id_contratoDetalleVisita>0 and id_contratoEquipo=" + Conversions.ToString(p_obj_contratoEquipo.a_int_id) + " ) group by (  [id_catalogo.tempario] ", "1", "distinct [id_catalogo.tempario] as id,min(fecha_ff) as ultimo", p_obj_contratoEquipo.f_str_getEid());

            var t_dtv_temparios = new DataView(t_dtt_temparios, "", "", DataViewRowState.CurrentRows);
            // Any active per-work visit of a per-work detail on this link.
            DataTable t_dtt_visitasProgramadas = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas("active = 1 and esPorTrabajo = 1 and cnt_contratoDetalleVisita_porTrabajo = 1 and id_contratoEquipo=" + Conversions.ToString(p_obj_contratoEquipo.a_int_id), "", "top 1 id", p_obj_contratoEquipo.f_str_getEid());
            // An empty parameter means false; otherwise the text is converted with
            // Conversions.ToBoolean.
            var t_bol_mostrarSoloPeriodicasAfiliados = Conversions.ToBoolean(Interaction.IIf(Operators.CompareString(Aplicacion.f_str_parametroGeneral("proyectaSoloAfiliados", "con", t_obj_contrato.f_str_getEid()), "", false) == 0, false, Aplicacion.f_str_parametroGeneral("proyectaSoloAfiliados", "con", t_obj_contrato.f_str_getEid())));
            // With per-work visits and the parameter false, every active tempario of the
            // equipment's model is used instead, and "ultimo" starts empty.
            if (t_dtt_visitasProgramadas.Rows.Count > 0 && !t_bol_mostrarSoloPeriodicasAfiliados)
            {
                t_dtt_temparios = capadatos.samm_datos.cat_catalogo_equipo_catalogo_tempario.f_dttcat_catalogo_equipo_catalogo_temparios("active = 1 and [id_catalogo.equipo]  = (select [id_catalogo.equipo] from equ_equipo where id = " + Conversions.ToString(p_obj_contratoEquipo.a_int_id_equipo) + ")", "", "[id_catalogo.tempario] as id", p_obj_contratoEquipo.f_str_getEid());
                t_dtt_temparios.Columns.Add("ultimo", typeof(DateTime));
            }

            t_dtt_temparios.Columns.Add("id_equipo", typeof(int));
            t_dtt_temparios.Columns.Add("periodoDias", typeof(double));
            t_dtt_temparios.Columns.Add("periodoHoras", typeof(double));
            t_dtt_temparios.Columns.Add("esCiclico", typeof(int));
            t_dtt_temparios.Columns.Add("modoAjuste", typeof(int));
            t_dtt_temparios.Columns.Add("incluirMenores", typeof(bool));

            // Each row gets its equipment and the tempario's periods, cyclic flag, adjustment mode
            // and incluirMenores from the catalog.
            foreach (DataRow t_dtr_tempario in t_dtt_temparios.Rows)
            {
                t_dtr_tempario["id_equipo"] = p_obj_contratoEquipo.a_int_id_equipo;
                var t_obj_temparioEquipo = new capadatos.samm_datos.cat_catalogo_tempario(Conversions.ToInteger(t_dtr_tempario["id"]), -1);
                t_dtr_tempario["periodoDias"] = t_obj_temparioEquipo.a_int_periodoDias;
                t_dtr_tempario["periodoHoras"] = t_obj_temparioEquipo.a_int_periodoHoras;
                t_dtr_tempario["esCiclico"] = t_obj_temparioEquipo.a_bol_esCiclico;
                t_dtr_tempario["modoAjuste"] = t_obj_temparioEquipo.a_int_modoAjuste;
                t_dtr_tempario["incluirMenores"] = t_obj_temparioEquipo.a_bol_incluirMenores;
                t_dtv_temparios.RowFilter = "id = " + Conversions.ToString(t_obj_temparioEquipo.a_int_id);

                if (t_dtv_temparios.Count > 0)
                {
                    if (t_dtt_visitasProgramadas.Rows.Count > 0)
                    {
                        // "ultimo" moves back one days period so that adding the period in
                        // s_proyectarTempario lands on the earliest visit. Example: an earliest
                        // visit on 10 April with 30 days gives 11 March.
                        t_dtr_tempario["ultimo"] = Conversions.ToDate(t_dtv_temparios[0]["ultimo"]).AddDays((double)checked(t_obj_temparioEquipo.a_int_periodoDias * -1));
                    }
                }
                else
                {
                    // A tempario without visits counts from the detail's date, moved back one
                    // period.
                    var t_obj_contratoDetalleVisita = new capadatos.samm_datos.cnt_contratoDetalleVisita(p_obj_contratoEquipo.a_int_id_contratoDetalleVisita, -1);
                    DateTime t_dat_fecha;
                    t_dat_fecha = t_obj_contratoDetalleVisita.a_dat_fecha_ff;
                    t_dtr_tempario["ultimo"] = t_dat_fecha.AddDays((double)checked(t_obj_temparioEquipo.a_int_periodoDias * -1));
                }
            }


            return t_dtt_temparios;
        }
        private async Task f_generarVisitasPeriodicas(capadatos.samm_datos.cnt_configContrato p_obj_configContrato, capadatos.samm_datos.cnt_contratoEquipo p_obj_contratoEquipo, List<DateTime> p_dtaV_listadoFechas)
        {
            // Current horometer and the horometer flag of the link; the view must return a row for
            // it.
            DataRow t_dtr_datosEquipo = a_consultaBD.f_dtt_datosXtabla("view_cnt_contratoEquipo", $"id = {p_obj_contratoEquipo.a_int_id}", "id,equ_equipo_horometroActual horometro,manejahorometro", this.m_str_eid)?.Rows[0];
            // The first date is the horometer base; an empty list falls back to 1 January 1900 and
            // the loop does nothing.
            DateTime t_dat_fechaUltimaLectura = p_dtaV_listadoFechas.Any() ? DateTime.Parse(p_dtaV_listadoFechas.FirstOrDefault().ToString()) : new DateTime(1900, 1, 1);
            foreach (DateTime t_dat_fecha in p_dtaV_listadoFechas)
            {
                capadatos.samm_datos.cnt_visitaFija t_obj_visita = new capadatos.samm_datos.cnt_visitaFija(this.m_int_idUsuario)
                {
                    a_dat_fecha_ff = t_dat_fecha,
                    a_int_id_configContrato = p_obj_configContrato.a_int_id,
                    a_bol_esPorTrabajo = p_obj_configContrato.a_bol_porTrabajo,
                    a_int_id_contratoEquipo = p_obj_configContrato.a_int_id_contratoEquipo,
                    a_int_id_catalogo_tempario = p_obj_configContrato.a_int_id_catalogo_tempario
                };

                // The estimate needs a stored horometer and a link flagged for horometer.
                if (t_dtr_datosEquipo["horometro"].GetType().ToString() != "System.DBNull" && Convert.ToBoolean((int)t_dtr_datosEquipo["manejahorometro"]))
                {
                    t_obj_visita.a_dbl_horometro = ((double)t_dtr_datosEquipo["horometro"]);
                    if (t_dat_fecha != t_dat_fechaUltimaLectura)
                    {
                        // Whole days since the first date times the link's promedio. Example:
                        // 1000, promedio 6, first date 1 June and this date 11 June give 1060.
                        t_obj_visita.a_dbl_horometro += p_obj_contratoEquipo.a_dbl_promedio * (t_dat_fecha - t_dat_fechaUltimaLectura).Days;
                    }
                }

                // Several plan tasks add to the same list at once.
                lock (a_objV_visitasFija)
                {
                    a_objV_visitasFija.Add(t_obj_visita);
                }
            }
        }


        /// <summary> Insertar en la BD las visitas periodicas proyectadas y guardar el resultado en un archivo de log </summary>
        /// <param name="p_objV_visitasFija">Lista de visitas que van a ser insertadas en la BD</param>
        /// <param name="p_str_rutaBaseLog">Ruta para el archivo txt donde quedará guardado los resultados</param>
        private async Task f_insertarVisitasPeriodicasMasivamente(List<capadatos.samm_datos.cnt_visitaFija> p_objV_visitasFija, string p_str_rutaBaseLog)
        {
            // One log file per run, named after the local time with a 12-hour clock and tenths of
            // a second.
            string t_str_nombreArchivo = $"{DateTime.Now:dd-MM-yyyy hh_mm_ss_f}.txt";
            List<string> t_strV_log = [];

            foreach (capadatos.samm_datos.cnt_visitaFija t_obj_visitaFija in p_objV_visitasFija)
            {
                try
                {
                    var resultado = t_obj_visitaFija.f_strInsertar(this.m_str_uid, this.m_str_eid, null);
                    // A successful insert logs the visit id; otherwise the returned error text is
                    // logged.
                    t_strV_log.Add(string.IsNullOrEmpty(resultado) ? "id_visita = " + t_obj_visitaFija.a_int_id : resultado);

                }
                catch (Exception ex)
                {
                    // A throwing insert is logged and the remaining visits are still inserted.
                    t_strV_log.Add(ex.Message);
                }
            }

            // Written under the base path in a folder named after this method.
            FabricaArchivo.f_obj_obtenerArchivo()
                .f_str_crearYalamacenarTxt(t_str_nombreArchivo, p_str_rutaBaseLog + "plantillas\\logs\\f_insertarVisitasPeriodicasMasivamente", string.Join(Environment.NewLine, t_strV_log), false);
        }




        /// <summary> Inactivar las configuraciones de contrato para dar paso a una nueva configuración de contrato para ese equipo y tempario y evitar duplicidad de configuraciones</summary>
        /// <param name="p_dtt_configContratos"> Datos de las configuraciones de contrato con sus correspondientes tempario y equipo</param>
        /// <exception cref="ApplicationException">Si alguna configuración de contrato no pudo ser inactivada</exception>
        private async Task f_inactivarConfiguracionesContrato(DataTable p_dtt_configContratos, DateTime p_dat_fecha)
        {
            // One task per configuration. Each call returns a table whose first cell holds an
            // error text or is empty.
            List<Task> t_task_inactivar = [];
            List<string> t_str_error = [];
            foreach (DataRow t_dtr_configCnt in p_dtt_configContratos.Rows)
            {
                t_task_inactivar.Add(Task.Run(() =>
                {
                    string t_str_resultado = capadatos.samm_datos.cnt_configContrato.f_str_inactivarConfigContrato(int.Parse(t_dtr_configCnt["id"].ToString()), p_dat_fecha).Rows[0][0].ToString();
                    // Results arrive from several threads, so additions are serialized.
                    lock (t_str_error)
                    {
                        t_str_error.Add(t_str_resultado);
                    }
                }));
            }
            await Task.WhenAll(t_task_inactivar);

            // Empty results mean success; only error texts remain.
            t_str_error = [.. t_str_error.Where(x => !string.IsNullOrEmpty(x))];
            if (t_str_error.Any())
            {
                // A single failure throws for the whole plan, after the other inactivations have
                // already run.
                throw new ApplicationException("Error al inactivar configuraciones de contrato: " + String.Join("; ", t_str_error));
            }

        }


        private capadatos.samm_datos.cnt_contratoEquipo f_obj_crearContratoEquipo(int p_int_idContrato, int p_int_idEquipo, DateTime p_dat_fecha)
        {
            // The new link starts on the plan's start date.
            var t_obj_contratoEquipo = new capadatos.samm_datos.cnt_contratoEquipo(this.m_int_idUsuario)
            {
                a_dat_fecha_ff = p_dat_fecha,
                a_int_id_contrato = p_int_idContrato,
                a_int_id_equipo = p_int_idEquipo
            };

            var t_str_error = t_obj_contratoEquipo.f_strInsertar(this.m_str_uid, this.m_str_eid, null);
            if (!string.IsNullOrEmpty(t_str_error))
            {
                // An insert error stops the plan; the caller's lock is released when the exception
                // leaves it.
                throw new ApplicationException(t_str_error);
            }
            return t_obj_contratoEquipo;
        }

        private static System.Data.DataSet f_ds_crearConfiguraciondeVisitas(ref DataTable p_dtt_equipos, DataTable p_dtt_temparios)
        {
            DataSet objds = new DataSet();
            DataTable dtt_configuracionVIsitas = new DataTable("Configuracion");
            // Adds CanTemparios to the caller's link table; the ref caller sees it filled below.
            p_dtt_equipos.Columns.Add("CanTemparios", typeof(int));
            // Columns are untyped, so values are stored as text and converted when read.
            dtt_configuracionVIsitas.Columns.Add("id_tempario");
            dtt_configuracionVIsitas.Columns.Add("periodoMes");
            dtt_configuracionVIsitas.Columns.Add("numEquipoXmes");
            dtt_configuracionVIsitas.Columns.Add("equiposConfigurados");
            DataTable dtt_Temparios_agrupados = p_dtt_temparios.DefaultView.ToTable(true, "id_catalogo.tempario", "cat_catalogo.tempario_periodoDias");
            foreach (DataRow dtr_configuraionVisita in dtt_Temparios_agrupados.Rows)
            {
                dtt_configuracionVIsitas.Rows.Add(dtt_configuracionVIsitas.NewRow());
                dtt_configuracionVIsitas.Rows[checked(dtt_configuracionVIsitas.Rows.Count - 1)]["id_tempario"] = RuntimeHelpers.GetObjectValue(dtr_configuraionVisita["id_catalogo.tempario"]);
                // Yearly visits: 365 / period rounded by Conversions.ToInteger. Periods of 30, 90
                // and 146 days give 12, 4 and 2.
                dtt_configuracionVIsitas.Rows[checked(dtt_configuracionVIsitas.Rows.Count - 1)]["periodoMes"] = Conversions.ToInteger(Operators.DivideObject(365, dtr_configuraionVisita["cat_catalogo.tempario_periodoDias"]));
                p_dtt_temparios.DefaultView.RowFilter = Conversions.ToString(Operators.ConcatenateObject("id_catalogo.tempario=", dtr_configuraionVisita["id_catalogo.tempario"]));
                // Links whose model uses this tempario; this leaves DefaultView filters set on
                // both tables.
                p_dtt_equipos.DefaultView.RowFilter = "equ_equipo_id_catalogo.equipo in(" + Miscelanea.f_str_campoToComas(p_dtt_temparios.DefaultView.ToTable(true, new string[]
                {
                "id_catalogo.equipo"
                }), "id_catalogo.equipo") + ")";
                // Visits per month: linked equipment for the tempario divided by its period in
                // 30-day months. Example: 6 units with 90 days give 2.
                dtt_configuracionVIsitas.Rows[checked(dtt_configuracionVIsitas.Rows.Count - 1)]["numEquipoXmes"] = p_dtt_equipos.DefaultView.ToTable(true, new string[]
                {
                "equ_equipo_id_catalogo.equipo",
                "id_equipo"
                }).Rows.Count / (Conversions.ToInteger(dtr_configuraionVisita["cat_catalogo.tempario_periodoDias"]) / 30.0);
                // Starts at 0 and is raised by f_str_GenerarProgramacionAutomatica.
                dtt_configuracionVIsitas.Rows[checked(dtt_configuracionVIsitas.Rows.Count - 1)]["equiposConfigurados"] = 0;
            }
            objds.Tables.Add(dtt_configuracionVIsitas);
            DataTable dtt_distribucion = new DataTable("Distribucion");
            dtt_distribucion.Columns.Add("id_equipo");
            foreach (DataRow dtr_temparios in dtt_Temparios_agrupados.Rows)
            {
                // One counter column per tempario, named by its id.
                dtt_distribucion.Columns.Add(Conversions.ToString(dtr_temparios["id_catalogo.tempario"]));
            }

            foreach (DataRow dtr_equipo in p_dtt_equipos.Rows)
            {
                // Number of tempario rows for the equipment's model.
                dtr_equipo["CanTemparios"] = RuntimeHelpers.GetObjectValue(p_dtt_temparios.Compute("Count(id)", Conversions.ToString(Operators.ConcatenateObject(Operators.ConcatenateObject("id_catalogo.equipo='", dtr_equipo["equ_equipo_id_catalogo.equipo"]), "'"))));
                dtt_distribucion.Rows.Add(dtt_distribucion.NewRow());
                dtt_distribucion.Rows[checked(dtt_distribucion.Rows.Count - 1)]["id_equipo"] = RuntimeHelpers.GetObjectValue(dtr_equipo["id_equipo"]);
                foreach (DataRow dtr_temparios2 in dtt_Temparios_agrupados.Rows)
                {
                    // Every counter starts at 0 for each link.
                    dtt_distribucion.Rows[checked(dtt_distribucion.Rows.Count - 1)][dtr_temparios2["id_catalogo.tempario"].ToString()] = 0;
                }
            }

            objds.Tables.Add(dtt_distribucion);
            return objds;
        }

        private capadatos.samm_datos.cnt_configContrato f_obj_crearConfigContrato(PlanMantenimientoPeriodicoModelo p_obj_planMantenimientoPeriodicoModelo)
        {
            // Copies the resolved plan into the stored configuration; the enums are stored as
            // ints.
            capadatos.samm_datos.cnt_configContrato t_obj_configContrato =  new(this.m_int_idUsuario)
            {
                a_int_id_catalogo_tempario = p_obj_planMantenimientoPeriodicoModelo.m_int_idCatalogo,
                a_int_id_contratoEquipo = p_obj_planMantenimientoPeriodicoModelo.m_obj_contratoEquipo.a_int_id,
                a_int_id_tercero_proveedor = p_obj_planMantenimientoPeriodicoModelo.m_int_idTerceroProveedor,
                a_int_frecuencia = (int)p_obj_planMantenimientoPeriodicoModelo.m_enu_tipoPeriodo,
                a_dbl_cadaN = p_obj_planMantenimientoPeriodicoModelo.m_dbl_periodo,
                a_dat_fecha_ff = p_obj_planMantenimientoPeriodicoModelo.m_dte_fechaInicial,
                a_int_diaHabil = (int)p_obj_planMantenimientoPeriodicoModelo.m_enu_diaHabil,
                a_int_dia = p_obj_planMantenimientoPeriodicoModelo.m_int_dia,
                a_int_estrategia = p_obj_planMantenimientoPeriodicoModelo.m_int_estrategia,
            };

            var t_str_error = t_obj_configContrato.f_strInsertar(this.m_str_uid, this.m_str_eid, null);
            if (!string.IsNullOrEmpty(t_str_error))
            {
                // An insert error throws, so the plan gets no visits.
                throw new ApplicationException(t_str_error);
            }
            return t_obj_configContrato;

        }

        private static bool f_bol_MesDisponibleTempario(DataTable p_dtt_visitas, DataSet p_dts_configuraciones, DateTime p_dat_inicio, DateTime p_dat_fin, int p_int_tempario)
        {
            // A month has room while this tempario has fewer visits from its first day up to
            // p_dat_fin than numEquipoXmes. Example: target 2 with 1 visit still has room.
            return p_dtt_visitas.Select("id_catalogo.tempario='" + Conversions.ToString(p_int_tempario) + "' and  fecha_ff>=#" + p_dat_inicio.ToString("MM/01/yyyy 00:00:00") + "# and  fecha_ff<#" + p_dat_fin.ToString("MM/dd/yyyy 00:00:00") + "#", "fecha_ff asc").Length < Conversions.ToDouble(p_dts_configuraciones.Tables["Configuracion"].Select("id_tempario='" + Conversions.ToString(p_int_tempario) + "'")[0]["numEquipoXmes"]);

        }


        public static void s_ajustarCronograma(capadatos.samm_datos.cnt_contratoEquipo p_contratoEquipo, int p_int_usuarioActual, bool p_bol_ajustarPeriodicas, int p_int_pos, string p_str_licencia, string p_str_eidTempario, string p_str_eidEquipo, string p_str_eidContrato)
        {
            // Rebuilds the visits of one link from a reference date. Visits after it are deleted,
            // then regenerated through f_str_generarVisitas, and manual visits are adjusted last.
            DataTable dtt_visitasProgramadasPeriodicas = new DataTable();
            DataTable dtt_visitasProgramadasPorTrabajo = new DataTable();
            DateTime dat_fechaSeleccionada = new DateTime();
            int int_id = 0;
            // Parameterless instance; the eids, uid and user come as arguments.
            Contrato obj_contratoPeriodicas = new Contrato();

            capadatos.samm_datos.cnt_contrato obj_contrato = new capadatos.samm_datos.cnt_contrato(p_contratoEquipo.a_int_id_contrato, p_int_usuarioActual);
            capadatos.samm_datos.equ_equipo equipo = new capadatos.samm_datos.equ_equipo(p_contratoEquipo.a_int_id_equipo, p_int_usuarioActual);
            var objcat = new capadatos.samm_datos.cat_catalogo_equipo(equipo.a_int_id_catalogo_equipo, -1);
            bool catmanejahorometro = objcat.a_bol_manejaHorometro;

            // A multi-company table uses the link's eid, otherwise "01". The periodic and manual
            // visits are both limited to dates on or after the link date.
            dtt_visitasProgramadasPeriodicas = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas("id_contratoEquipo=" + Conversions.ToString(p_contratoEquipo.a_int_id) + " and id_contratoDetalleVisita>0  and fecha_ff>=" + capadatos.samm_datos.Idae.f_str_fechaBD(p_contratoEquipo.a_dat_fecha_ff), "fecha_ff", "id,fecha_ff", Conversions.ToString(Interaction.IIf(Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija"), p_contratoEquipo.f_str_getEid(), "01")));
            dtt_visitasProgramadasPorTrabajo = capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas("id_contratoDetalleVisita=0 and id_contratoEquipo=" + Conversions.ToString(p_contratoEquipo.a_int_id) + " and fecha_ff>=" + capadatos.samm_datos.Idae.f_str_fechaBD(p_contratoEquipo.a_dat_fecha_ff), "fecha_ff", "id,fecha_ff", Conversions.ToString(Interaction.IIf(Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija"), p_contratoEquipo.f_str_getEid(), "01")));

            // Temparios with their periods and "ultimo" dates for the projection.
            DataTable dtt_temparios = obj_contratoPeriodicas.f_dtt_tempariosDeVisitas(p_contratoEquipo, p_int_pos);
            // Latest traceability entry of the equipment, excluding type 3.
            DataTable dtb_infoUltimoOD = capadatos.samm_datos.equ_trazabilidad.f_dttequ_trazabilidades("id_tipoTrazabilidad<>" + Conversions.ToString(3) + " and id_equipo=" + Conversions.ToString(p_contratoEquipo.a_int_id_equipo), "fecha_ff desc", "top 1 id,horometro,fecha_ff", p_str_eidEquipo);

            // Positions 0 and 1 choose the reference date from readings or now; -1 uses the link
            // date.
            if (p_int_pos > -1)
            {

                if (p_int_pos == 1)
                {
                    // Positions 0 and 1 set this adjustment's renewal flag. Position -1 leaves it
                    // false.
                    obj_contratoPeriodicas.m_bol_renovar = true;
                    if (catmanejahorometro)
                    {
                        // Horometer models with periodic visits take the latest traceability date
                        // when one exists.
                        dtt_visitasProgramadasPeriodicas.DefaultView.Sort = " fecha_ff desc ";
                        if (dtt_visitasProgramadasPeriodicas.DefaultView.ToTable().Rows.Count > 0)
                        {
                            if (dtb_infoUltimoOD.Rows.Count > 0)
                            {
                                dat_fechaSeleccionada = Conversions.ToDate(dtb_infoUltimoOD.Rows[0]["fecha_ff"]);
                            }
                        }
                        else
                        {
                            // With no periodic visits the reference is now.
                            dat_fechaSeleccionada = DateTime.Now;
                        }
                    }
                    else
                    {
                        dat_fechaSeleccionada = DateTime.Now;
                    }
                }

                if (p_int_pos == 0)
                {
                    obj_contratoPeriodicas.m_bol_renovar = true;
                    // Position 0 reads Rows[0], so a traceability entry must exist.
                    dat_fechaSeleccionada = Conversions.ToDate(dtb_infoUltimoOD.Rows[0]["fecha_ff"]);
                }
            }
            else
            {
                dat_fechaSeleccionada = p_contratoEquipo.a_dat_fecha_ff;
            }

            double dblhsto = equipo.a_dbl_horometroActual;
            // Position -1 on a horometer model takes both date and horometer from the latest
            // traceability entry.
            if (dtb_infoUltimoOD.Rows.Count > 0 && p_int_pos == -1 && catmanejahorometro)
            {
                dat_fechaSeleccionada = Conversions.ToDate(dtb_infoUltimoOD.Rows[0]["fecha_ff"]);
                dblhsto = Conversions.ToDouble(dtb_infoUltimoOD.Rows[0]["horometro"]);
            }

            var objDetalle = new capadatos.samm_datos.cnt_contratoDetalleVisita(p_contratoEquipo.a_int_id_contratoDetalleVisita, -1);
            // Periodic details snap the reference to their latest visit on or before it. Otherwise
            // the reference is kept not earlier than the link date, and the fixed tick value
            // becomes now.
            if (!objDetalle.a_bol_porTrabajo)
            {
                DataView dtv_visitasPeriodicas = new DataView(dtt_visitasProgramadasPeriodicas, "fecha_ff<=#" + dat_fechaSeleccionada.ToString("MM/dd/yyyy 00:00:00") + "#", "fecha_ff desc", DataViewRowState.CurrentRows);
                if (dtv_visitasPeriodicas.Count > 0)
                {
                    dat_fechaSeleccionada = Conversions.ToDate(dtv_visitasPeriodicas[0]["fecha_ff"]);
                }
                else if (DateTime.Compare(dat_fechaSeleccionada, p_contratoEquipo.a_dat_fecha_ff) < 0)
                {
                    dat_fechaSeleccionada = p_contratoEquipo.a_dat_fecha_ff;
                }
                else if (DateTime.Compare(dat_fechaSeleccionada, new DateTime(599266080000000000L)) == 0)
                {
                    dat_fechaSeleccionada = DateTime.Now;
                }

            }

            // Visits are deleted from this date, using the selected horometer.
            DateTime dat_fechaEliminacion = dat_fechaSeleccionada;
            // Periodic non-per-work visits on the link choose false for the last-horometer flag;
            // otherwise true is passed.
            if (capadatos.samm_datos.cnt_visitaFija.f_dttcnt_visitaFijas("id_contratoEquipo=" + Conversions.ToString(p_contratoEquipo.a_int_id) + " and id_contratoDetalleVisita>0 and esporTrabajo=0", "", "top 1 id,[id_catalogo.tempario] as id_tempario", p_str_eidContrato).Rows.Count > 0)
            {

                bool bol_incluirUltimoHorometro = false;
                capadatos.samm_datos.cnt_visitaFija.f_str_eliminarVisitas(p_contratoEquipo.a_int_id, dblhsto, dat_fechaEliminacion, bol_incluirUltimoHorometro, Conversions.ToString(Interaction.IIf(Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija"), p_contratoEquipo.f_str_getEid(), "01")));
            }
            else
            {
                bool bol_incluirUltimoHorometro = true;
                capadatos.samm_datos.cnt_visitaFija.f_str_eliminarVisitas(p_contratoEquipo.a_int_id, dblhsto, dat_fechaEliminacion, bol_incluirUltimoHorometro, Conversions.ToString(Interaction.IIf(Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija"), p_contratoEquipo.f_str_getEid(), "01")));
            }
            // int_id 0 selects the per-tempario insert, and true marks an update. The licence
            // value is passed as uid.
            obj_contratoPeriodicas.f_str_generarVisitas(new capadatos.samm_datos.cnt_contratoDetalleVisita(p_contratoEquipo.a_int_id_contratoDetalleVisita, -1), int_id, f_dtt_datosEquipo(equipo.a_int_id, p_contratoEquipo.a_dbl_promedio), dtt_temparios, p_bol_ajustarPeriodicas, p_int_pos, dat_fechaSeleccionada, p_str_eidTempario, p_str_eidContrato, p_str_licencia, obj_contratoPeriodicas.m_bol_renovar, p_int_usuarioActual, p_contratoEquipo.a_int_id, true);

            if (dtt_visitasProgramadasPorTrabajo.Rows.Count > 0)
            {
                // Manual visits are realigned last, after the regeneration.
                s_ajustarVisitasManuales(dtt_visitasProgramadasPorTrabajo, p_contratoEquipo, p_int_usuarioActual, Conversions.ToString(Interaction.IIf(Aplicacion.f_bol_tablaMultiempresa("cnt_visitaFija"), p_contratoEquipo.f_str_getEid(), "01")));
            }
        }

        private static DataTable f_dtt_datosEquipo(int p_int_id, double p_dbl_promedio)
        {
            var t_dtt_datosEquipo = new DataTable()
            {
                Columns = {
                    {
                    "id_equipo", typeof(int)
                    },
                    {
                        "promedio",typeof(int)
                    }
                }
            };

            // The promedio column is int, so a promedio of 7.6 is stored as 8.
            var t_dtr_datoCurrentEquipo = t_dtt_datosEquipo.NewRow();
            t_dtr_datoCurrentEquipo["id_equipo"] = p_int_id;
            t_dtr_datoCurrentEquipo["promedio"] = p_dbl_promedio;
            t_dtt_datosEquipo.Rows.Add(t_dtr_datoCurrentEquipo);
            return t_dtt_datosEquipo;
        }

        private static void s_ajustarVisitasManuales(DataTable p_dtt, capadatos.samm_datos.cnt_contratoEquipo p_contratoEquipo, int p_int_idUsuario, string p_str_eid)
        {
            // Current horometer and last reading date of the equipment.
            double dblInformacionEquipo = new capadatos.samm_datos.equ_equipo(p_contratoEquipo.a_int_id_equipo, -1).a_dbl_horometroActual;
            DateTime dat_fechaUltimaLectura = Equipo.f_dat_fechaUltimaLectura(p_contratoEquipo.a_int_id_equipo, p_str_eid);
            foreach (DataRow dtr_visita in p_dtt.Rows)
            {
                capadatos.samm_datos.cnt_visitaFija objVisitaFija = new capadatos.samm_datos.cnt_visitaFija(Conversions.ToInteger(dtr_visita["id"]), p_int_idUsuario);
                // Only visits after the last reading are realigned.
                if (DateTime.Compare(objVisitaFija.a_dat_fecha_ff, dat_fechaUltimaLectura) > 0)
                {
                    if (!objVisitaFija.a_bol_esPorTrabajo)
                    {
                        // Periodic visits keep their date and get a new horometer.
                        objVisitaFija.a_dbl_horometro = f_dbl_calcularHorometroAPartirFecha(p_contratoEquipo.a_dbl_promedio, dblInformacionEquipo, dat_fechaUltimaLectura, objVisitaFija);
                        objVisitaFija.f_strActualizar(null);
                    }
                    else
                    {
                        // Per-work visits keep their horometer and get a new date.
                        objVisitaFija.a_dat_fecha_ff = f_dat_calcularFechaAPartirHorometro(p_contratoEquipo.a_dbl_promedio, dblInformacionEquipo, dat_fechaUltimaLectura, objVisitaFija);
                        objVisitaFija.f_strActualizar(null);
                    }
                }
            }
        }

        private static DateTime f_dat_calcularFechaAPartirHorometro(double p_dbl_promedioDeHorasXDia, double p_dbl_ultimoHorometro, DateTime p_dat_ultimaFecha, capadatos.samm_datos.cnt_visitaFija p_obj_visita)
        {
            // Days until the visit's horometer is reached, rounded to whole days. Example: 1500
            // against 1200 at 10 a day gives 30 days after the last reading.
            double num = (p_obj_visita.a_dbl_horometro - p_dbl_ultimoHorometro) / p_dbl_promedioDeHorasXDia;
            return p_dat_ultimaFecha.AddDays((double)checked((int)Math.Round(num)));
        }

        private static double f_dbl_calcularHorometroAPartirFecha(double p_dbl_promedioDeHorasXDia, double p_dbl_ultimoHorometro, DateTime p_dat_ultimaFecha, capadatos.samm_datos.cnt_visitaFija p_obj_visita)
        {
            // Whole days from the last reading to the visit, times the promedio, plus the last
            // horometer.
            long diasaProyectar = DateAndTime.DateDiff(DateInterval.Day, p_dat_ultimaFecha, p_obj_visita.a_dat_fecha_ff);
            return p_dbl_ultimoHorometro + diasaProyectar * p_dbl_promedioDeHorasXDia;
        }



        /// <summary>
        /// A projected date is taken when a visit that holds a work order is on that day, or was
        /// on it before a shift (its fechaOriginal_ff in the shifts). With no visits nothing is
        /// taken.
        /// </summary>
        private bool f_bol_fechaOtasignada(DateTime p_dat_fecha, DataTable p_dtt_corrimientos, DataTable p_dtt_visitas)
        {
            // Without visits, as in the batch path, no date is taken.
            if (p_dtt_visitas == null)
            {
                return false;
            }

            foreach (DataRow t_dtr_visita in p_dtt_visitas.Rows)
            {
                // Visits without a work order do not block a date.
                if (t_dtr_visita["id_documento.ot"] == DBNull.Value || Conversions.ToInteger(t_dtr_visita["id_documento.ot"]) <= 0)
                {
                    continue;
                }

                if (Conversions.ToDate(t_dtr_visita["fecha_ff"]).Date == p_dat_fecha.Date)
                {
                    return true;
                }

                // The shifts are filtered per visit id and compared by calendar day.
                if (p_dtt_corrimientos != null && p_dtt_corrimientos.Select("id_visitaFija = " + Conversions.ToString(t_dtr_visita["id"])).Any(t_dtr_corrimiento => Conversions.ToDate(t_dtr_corrimiento["fechaOriginal_ff"]).Date == p_dat_fecha.Date))
                {
                    return true;
                }
            }

            return false;
        }

        /***************** FIN PROYECTAR VISITAS *****************************/


        public string f_str_crearContrato(JObject p_job_registro, out capadatos.samm_datos.cnt_contrato p_obj_registro)
        {
            // The JSON is validated into the object through ref. On success the insert runs and
            // returns "ok|id"; a failed insert gives "error|" plus its text, and a validation
            // error is returned unchanged.
            object obj_contrato = new capadatos.samm_datos.cnt_contrato(this.m_int_idUsuario);
            string result = new Miscelanea().f_str_validarJSONObjeto(p_job_registro, "cnt_contrato", ref obj_contrato);
            p_obj_registro = (capadatos.samm_datos.cnt_contrato)obj_contrato;
            if (result == "")
            {
                result = p_obj_registro.f_strInsertar(this.m_str_uid, this.m_str_eid, null);
                result = (result.Equals("") ? respuesta.ok.ToString() + "|" + p_obj_registro.a_int_id.ToString() : "error|" + result);
            }
            // The check ignores case, matching the "ok" text produced above.
            bool ok = result.ToLower().StartsWith("ok|");
            if (ok)
            {
                // The id is parsed back from the result text.
                p_obj_registro.a_int_id = int.Parse(result.Split('|')[1].ToString());
            }
            return result;
        }
        /// <summary>
        /// Reachable only through IContrato. A missing contract number returns an error without
        /// validating.
        /// </summary>
        string IContrato.f_str_actualizarContrato(JObject p_job_registro, ref capadatos.samm_datos.cnt_contrato p_obj_registro)
        {
            object obj_contrato = p_obj_registro;
            // The contract number must already exist in cnt_contrato.
            bool bln_existeContrato = new ConsultaBD().f_int_buscarValor("numero", p_job_registro.SelectToken("numero").ToString(), "cnt_contrato", true) != 0;
            string result;
            if (!bln_existeContrato)
            {
                result = "error|No existe contrato con número: " + p_job_registro.SelectToken("numero").ToString();
            }
            else
            {
                // The JSON is validated into the caller's contract object, which is then updated.
                string text = new Miscelanea().f_str_validarJSONObjeto(p_job_registro, "cnt_contrato", ref obj_contrato);
                if (text == "")
                {
                    text = p_obj_registro.f_strActualizar(null);
                    // Returns "ok|id" on success and "error|" plus the update text otherwise.
                    text = (text.Equals("") ? respuesta.ok.ToString() + "|" + p_obj_registro.a_int_id.ToString() : "error|" + text);
                }
                bool ok = text.ToLower().StartsWith("ok|");
                if (ok)
                {
                    p_obj_registro.a_int_id = int.Parse(text.Split('|')[1].ToString());
                }
                result = text;
            }
            return result;
        }



    }
}
