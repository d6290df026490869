/*
 * Serves one technician: it lists the service tray with a preview image per row, returns
 * activities, checklists and suggested parts from static data-layer calls, and saves filled-in
 * start checklists. The eid, uid and technician id captured at construction are passed to the data
 * calls that take them. Checklist saving validates each attribute, inserts one row per selected
 * option, then runs the event's final execution step, collecting every error instead of stopping
 * at the first.
 */
using capadatos;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using capadatos.samm_datos;
using samm_logica;

namespace renrevan
{
    public class Servicios : IServicios
    {
        /// <summary>
        /// Passed to every entity constructor in this class and to most data queries.
        /// </summary>
        int mIdTecnico;
        string mEid;
        string mUid;
        public Servicios(string eid, string uid, int pIdTecnico)
        {
            this.mIdTecnico = pIdTecnico;
            this.mEid = eid;
            this.mUid = uid;
        }

        /// <summary>
        /// Fills each tray row's img column with a base64 data URI chosen by fallback. It uses any
        /// file in the work order's principal folder, else the single file in its equipment's
        /// folder, else the single file in that equipment's catalog folder. Rows matching none keep
        /// whatever img the query returned.
        /// </summary>
        public DataTable bandejaServicios(int p_int_idProgramacion)
        {
            // For example, order 42 is looked up in
            // <setting>\archivos\doc_documento_ot\42\principal\.
            string ubicacionSitioPrincipal = ConfigurationManager.AppSettings["ubicacionSitioPrincipal"] + "\\archivos\\";
            DataTable t_dtt_res = ort_programacion.f_dtt_bandejaServicios(mIdTecnico, mEid, p_int_idProgramacion);
            foreach (DataRow r in t_dtt_res.Rows)
            {
                var t_int_docOT = r["id_ot"];
                var t_str_carpetaImgOT = ubicacionSitioPrincipal + "doc_documento_ot\\" + t_int_docOT + "\\" + "principal" + "\\";
                if (Directory.Exists(t_str_carpetaImgOT) && Directory.EnumerateFiles(t_str_carpetaImgOT).Any())
                {
                    // With several files the first one found is shown.
                    string t_str_rutaImagenOT = Directory.GetFiles(t_str_carpetaImgOT).First();
                    byte[] t_byte_img = File.ReadAllBytes(t_str_rutaImagenOT);
                    string t_str_imgBase64OT = "data:image/png;base64," + Convert.ToBase64String(t_byte_img);
                    r["img"] = t_str_imgBase64OT;
                }
                else
                {
                    // The order is loaded only when its own folder has no image. An equipment id
                    // of 0 or less skips both the equipment and the catalog fallbacks.
                    int t_int_equipoId = new doc_documento_ot(Convert.ToInt32(t_int_docOT), mIdTecnico).a_int_id_equipo;
                    if (t_int_equipoId > 0)
                    {
                        var t_str_carpetaImgEquipo = ubicacionSitioPrincipal + "equ_equipo\\" + t_int_equipoId.ToString() + "\\" + "principal" + "\\";
                        // Unlike the order folder, the equipment and catalog folders are used only
                        // when they hold exactly one file. With zero files or two, the next
                        // fallback is tried.
                        if (Directory.Exists(t_str_carpetaImgEquipo) && Directory.GetFiles(t_str_carpetaImgEquipo).Length == 1)
                        {
                            // The folder holds exactly one file, so joining the array yields just
                            // that path.
                            string t_str_rutaImagenEquipo = string.Join(" ", Directory.GetFiles(t_str_carpetaImgEquipo));
                            byte[] t_byte_img = File.ReadAllBytes(t_str_rutaImagenEquipo);
                            string t_str_imgBase64Equipo = "data:image/png;base64," + Convert.ToBase64String(t_byte_img);
                            r["img"] = t_str_imgBase64Equipo;
                        }
                        else
                        {
                            // Reached when the equipment folder is missing or does not hold
                            // exactly one file.
                            int t_int_idCatalogoEquipo = new equ_equipo(t_int_equipoId, mIdTecnico).a_int_id_catalogo_equipo;
                            var t_str_carpetaImgCatalogoEquipo = ubicacionSitioPrincipal + "cat_catalogo_equipo\\" + t_int_idCatalogoEquipo.ToString() + "\\" + "principal" + "\\";
                            if (Directory.Exists(t_str_carpetaImgCatalogoEquipo) && Directory.GetFiles(t_str_carpetaImgCatalogoEquipo).Length == 1)
                            {
                                string t_str_rutaImagenCatalogoEquipo = string.Join(" ", Directory.GetFiles(t_str_carpetaImgCatalogoEquipo));
                                byte[] t_byte_img = File.ReadAllBytes(t_str_rutaImagenCatalogoEquipo);
                                string t_str_imgBase64CatalogoEquipo= "data:image/png;base64," + Convert.ToBase64String(t_byte_img);
                                r["img"] = t_str_imgBase64CatalogoEquipo;
                            }
                        }
                    }
                }
            }
            return t_dtt_res;
        }

        public DataTable actividadesReportar(int p_int_idOT, int p_int_idProgramacion)
        {
            return cat_catalogo_actividad.f_dtt_ejecutar_actividadesReporteUnificado(p_int_idOT, p_int_idProgramacion, mEid, mIdTecnico, "_actividadesReporteUnificado");
        }

        /// <summary>
        /// Unlike the other queries, this one is filtered by order id only, with no eid or
        /// technician.
        /// </summary>
        public DataTable listaChequeo(int idOT)
        {
            return cat_pruebaCheckList.f_dtt_itemsListaALlenar(idOT);

        }

        /// <summary>
        /// The data layer returns JSON text. Null or empty text yields an empty array instead of
        /// reaching JArray.Parse.
        /// </summary>
        public JArray f_jar_listaChequeoInicio()
        {
            string strListaInicio = cat_pruebaCheckList.f_str_itemsListaInicio(mIdTecnico, mEid);
            if (!string.IsNullOrEmpty(strListaInicio))
            {
                return JArray.Parse(strListaInicio);
            }
            return new JArray();
        }

        public JArray f_jar_obtenerListaChequeoXEquipo(int p_int_idEquipo)
        {
            string strListaInicio = cat_pruebaCheckList.f_str_itemsListaChequeoXEquipo(p_int_idEquipo, mIdTecnico, mEid);
            if (!string.IsNullOrEmpty(strListaInicio))
            {
                return JArray.Parse(strListaInicio);
            }
            return new JArray();
        }

        public JArray f_jar_obtenerListasChequeo()
        {
            string strListaInicio = cat_pruebaCheckList.f_str_itemsListasChequeo(mIdTecnico, mEid);
            // Here whitespace-only text also counts as empty.
            if (!string.IsNullOrWhiteSpace(strListaInicio))
            {
                return JArray.Parse(strListaInicio);
            }
            return new JArray();
        }


        /// <summary>
        /// Reads id_equipo and id_evento, plus an atributos array whose items carry id, texto,
        /// seleccionados and id_lista. Returns the collected errors joined by ";", so an empty
        /// string means every attribute was stored and the final step reported nothing.
        /// </summary>
        public string f_str_guardarListaChequeoInicio(JObject p_job_listaChequeoDiligenciada)
        {
            string t_str_retorno;
            string t_str_texto = string.Empty;
            List<string> t_str_listaErrores = new List<string>();
            cat_atributo t_obj_atributo;
            int? t_int_idAtributo;
            JArray t_jar_seleccionados;
            // A missing id_equipo or id_evento becomes 0 instead of an error.
            int t_int_idEquipo = (int?)p_job_listaChequeoDiligenciada?["id_equipo"] ?? 0;
            int t_int_idEvento = (int?)p_job_listaChequeoDiligenciada?["id_evento"] ?? 0;
            // Each attribute is handled on its own. A failing one adds a message and the loop
            // moves on to the next.
            foreach (JObject atributo in (JArray)p_job_listaChequeoDiligenciada["atributos"])
            {
                t_int_idAtributo= (int?)atributo["id"];
                // A missing id gives the message "id='' : es necesario un valor".
                if (!t_int_idAtributo.HasValue || t_int_idAtributo.Equals(0))
                {
                    t_str_listaErrores.Add($"id='{t_int_idAtributo}' : es necesario un valor");
                    continue;
                }
                t_obj_atributo = new cat_atributo(t_int_idAtributo ?? 0, mIdTecnico);
                t_str_texto = atributo["texto"]?.ToString() ?? string.Empty;
                // The return value is ignored. Only the out array is used later, and every later
                // read of it tolerates null.
                Miscelanea.t_bol_esJArray(atributo["seleccionados"]?.ToString(), out t_jar_seleccionados);
                if (!f_bol_atributoCheckListObligatorioValido(t_obj_atributo, t_jar_seleccionados, t_str_texto))
                {
                    t_str_listaErrores.Add($"id='{t_int_idAtributo}' : es obligatorio");
                    continue;
                }
                // The do-while inserts at least once. With seleccionados [5, 7], two rows are
                // written with options 5 and 7. With no array or an empty one, one row is written
                // with option 0 and the text.
                int i = 0;
                do
                {
                    // id_lista is cast to a non-nullable int, so it must be present on every
                    // attribute that gets this far.
                    equ_equipoAtributo t_obj_atributoEquipo = new equ_equipoAtributo(mIdTecnico)
                    {
                        a_dat_fecha_ff = DateTime.Now,
                        a_int_id_atributo = t_obj_atributo.a_int_id,
                        a_int_id_opcionAtributo = (int?)t_jar_seleccionados?.ElementAtOrDefault(i) ?? 0,
                        a_str_equipoAtributo = t_str_texto,
                        a_int_id_equipo = t_int_idEquipo,
                        a_int_id_pruebaCheckList = (int)atributo["id_lista"],
                        a_int_id_evento = t_int_idEvento
                    };
                    t_str_retorno = t_obj_atributoEquipo.f_strInsertar(mUid, mEid, null);
                    if (!string.IsNullOrEmpty(t_str_retorno))
                    {
                        t_str_listaErrores.Add($"id='{t_int_idAtributo}' : {t_str_retorno}");
                    }
                    // When the array is null, i < Count gives null. Comparing it with true turns
                    // that into false and ends the loop after one row.
                    i++;
                } while ((i < t_jar_seleccionados?.Count) == true);
            }
            // Runs once after all attributes, even when some failed, for the event id read above
            // (0 if it was absent).
            string t_str_EjecucionFinal = dis_evento.f_str_ejecucionFinal(t_int_idEvento, mIdTecnico, mEid);
            if (!string.IsNullOrEmpty(t_str_EjecucionFinal))
            {
                t_str_listaErrores.Add($"Ejecución final: {t_str_EjecucionFinal}");
            }
            return string.Join(";", t_str_listaErrores);
        }

        public DataTable repuestosSugeridos(int idOT)
        {
            return cat_catalogo.f_dtt_repuestosSugeridos(idOT);
        }

        /// <summary>
        /// Non-mandatory attributes always pass. Free-text types need non-blank text. Selectable
        /// types (Radio, MultiSeleccion, Select, CheckBox) need at least one selected entry that is
        /// neither null nor 0, and their text is ignored. For example, [0, null] fails and [0, 3]
        /// passes.
        /// </summary>
        private bool f_bol_atributoCheckListObligatorioValido(cat_atributo p_obj_atributo, JArray p_jar_seleccionados, string p_str_texto)
        {

            if (!p_obj_atributo.a_bol_esObligatorio)
            {
                return true;
            }
            List <enu_tipoAtributo> t_enu_atributosSeleccionables = new List<enu_tipoAtributo>()
            {
                enu_tipoAtributo.Radio,
                enu_tipoAtributo.MultiSeleccion,
                enu_tipoAtributo.Select,
                enu_tipoAtributo.CheckBox
            };
            if (!t_enu_atributosSeleccionables.Contains((enu_tipoAtributo)p_obj_atributo.a_int_id_tipoAtributo) && string.IsNullOrWhiteSpace( p_str_texto))
            {
                return false;
            }
            List<int?> t_int_invalidos = new List<int?> { null, 0 };
            // t_int_invalidos is used both as the filter for entries and as the list of failing
            // counts. A null array, an empty one, or one with only null or 0 entries all give a
            // count in {null, 0} and so fail.
            if (t_enu_atributosSeleccionables.Contains((enu_tipoAtributo)p_obj_atributo.a_int_id_tipoAtributo) && (t_int_invalidos.Contains(p_jar_seleccionados?.Count)
                || t_int_invalidos.Contains(p_jar_seleccionados?.Where(x => !t_int_invalidos.Contains((int?)x)).Count())))
            {
                return false;
            }
            return true;
        }
    }
}
