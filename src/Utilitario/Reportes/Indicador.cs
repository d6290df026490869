/*
 * Serves report metadata and data: indicator reports (codes starting "ind_"), format codes, a
 * category tree of reports, and lookup values for report filters. f_jar_obtenerListadoIndicadores
 * describes each indicator and its filters as JSON. A caller sends such a configuration back, with
 * values filled in, to f_jar_ejecutarIndicador, which checks the code against the indicator list,
 * runs it and returns its DataSet as JSON. f_job_obtenerReportesXCategorias builds a nested
 * category tree recursively. Every query passes the eid, and some also pass the user given to the
 * constructor.
 */
using capadatos.samm_datos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using renrevan.Modelos.ReportService;
using samm_logica;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;

namespace renrevan.Utilitario.Reportes
{
    class Indicador : IIndicador
    {
        private int t_int_usuarioActual;
        private String t_str_licencia = FabricaLicencia.f_obj_obtenerLicencia().f_str_obtenerLicencia(false);
        private String t_str_eid = "";

        /// <summary>
        /// Constructor de la clase que asigna el usuario actual.
        /// </summary>
        /// <param name="p_int_usuarioActual">Identificador del usuario actual.</param>
        /// <remarks>
        /// Fecha de creación: 25/11/2022
        /// </remarks>
        public Indicador(String p_str_eid, int p_int_usuarioActual)
        {
            t_int_usuarioActual = p_int_usuarioActual;
            t_str_eid = p_str_eid;
        }

        /// <summary>
        /// Expects a JObject with "sp" (the indicator code) and "filtros", an array of objects
        /// holding "parametro", "valor" and "tipo". Each filter becomes a rep_campoReporte built
        /// with rep_campoReporte(-1). Only the first table returned by f_dttReportes_conteo is used
        /// to reach its DataSet, and the whole DataSet is then converted.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject f_jar_ejecutarIndicador(Newtonsoft.Json.Linq.JObject p_job_configuracion)
        {
            // The code is matched case-insensitively among active MVC indicator reports and
            // replaced by its stored spelling. An unknown code throws ArgumentException before any
            // query runs.
            String t_str_sp = f_str_obtenerCodigoIndicador(p_job_configuracion["sp"].ToString());
            Newtonsoft.Json.Linq.JArray t_jar_salida = new Newtonsoft.Json.Linq.JArray();
            ArrayList t_arrCampoReportes = new ArrayList();
            rep_campoReporte t_obj_campoReporte;
            DataSet t_das_resultado;

            foreach (Newtonsoft.Json.Linq.JObject t_job_campoReporte in p_job_configuracion["filtros"])
            {
                t_obj_campoReporte = new rep_campoReporte(-1);
                t_obj_campoReporte.a_str_campoReporte = t_job_campoReporte["parametro"].ToString();
                t_obj_campoReporte.setA_str_valor(t_job_campoReporte["valor"].ToString());
                t_obj_campoReporte.a_int_id_tipoCampoReporte = Convert.ToInt32(t_job_campoReporte["tipo"]);
                t_arrCampoReportes.Add(t_obj_campoReporte);
            }
            //Recuperar Dataset por metodo conteo
            t_das_resultado = rep_reporte.f_dttReportes_conteo(t_str_sp, t_arrCampoReportes, t_str_eid)[0].DataSet;

            //Manejar Dataset como xml para evitar problemas de conversion
            XmlDocument t_xdc_temporal = new XmlDocument();
            // Passing through GetXml and SerializeXmlNode turns the DataSet into nested JSON named
            // after the DataSet and its tables, with values as strings. A table with a single row
            // becomes an object rather than an array.
            t_xdc_temporal.LoadXml(t_das_resultado.GetXml());
            //Conversion a JObject para salida
            return JObject.Parse(JsonConvert.SerializeXmlNode(t_xdc_temporal));
        }

        /// <summary>
        /// Metodo que recupera todos los indicadores disponibles
        /// </summary>
        public Newtonsoft.Json.Linq.JArray f_jar_obtenerListadoIndicadores()
        {
            Newtonsoft.Json.Linq.JArray t_jar_salida = new Newtonsoft.Json.Linq.JArray();
            // Reports and their fields are each read once, and fields are matched to reports in
            // memory with Select on id_reporte. The field query repeats the report conditions in a
            // subquery so the two sets line up.
            System.Data.DataTable t_dtt_reportes = rep_reporte.f_dttrep_reportes("active=1 and esmvc=1 and reporte_codigo like'ind_%'", "", "", t_str_eid);
            Newtonsoft.Json.Linq.JArray t_jar_filtros;
            Newtonsoft.Json.Linq.JObject t_job_estructura, t_job_filtro, t_job_aux;

            DataTable t_dtt_campoReportes = rep_campoReporte.f_dttrep_campoReportes("active=1 and id_reporte in(select id from rep_reporte where active=1 and esmvc=1  and  reporte_codigo like'ind_%')", "", "", t_str_eid);
            //Generar plantilla de indicadores
            foreach (DataRow t_dtr_indicador in t_dtt_reportes.Rows)
            {
                t_job_estructura = new Newtonsoft.Json.Linq.JObject();
                t_job_estructura.Add("sp", t_dtr_indicador["reporte_codigo"].ToString());
                t_job_estructura.Add("reporte", t_dtr_indicador["reporte"].ToString());
                t_job_estructura.Add("id", t_dtr_indicador["id"].ToString());
                //Generar parametros
                t_jar_filtros = new Newtonsoft.Json.Linq.JArray();
                foreach (DataRow t_dtr_filtro in t_dtt_campoReportes.Select("id_reporte='" + t_dtr_indicador["id"].ToString() + "'"))
                {
                    t_job_aux=null;
                    t_job_filtro=new Newtonsoft.Json.Linq.JObject();
                    t_job_filtro.Add("id", t_dtr_filtro["campoReporte"].ToString());
                    // For a field named "id", the label comes from the table name with dots turned
                    // into underscores and the first four characters dropped. For example,
                    // "abc.cliente" becomes "abc_cliente" and then "cliente". Other fields use
                    // their own name. Both branches look up grid resource texts keyed by the
                    // underscore form of the table.
                    if (t_dtr_filtro["campoReporte"].ToString().ToLower().Equals("id"))
                    {
                        t_job_filtro.Add("item", Aplicacion.f_str_textoRecursoGrilla(t_dtr_filtro["tabla"].ToString().Replace(".", "_").Substring(4),
                                                   t_dtr_filtro["tabla"].ToString().Replace(".", "_")));
                    }
                    else { 
                        t_job_filtro.Add("item", Aplicacion.f_str_textoRecursoGrilla(t_dtr_filtro["campoReporte"].ToString().Replace(".", "_"),
                                                   t_dtr_filtro["tabla"].ToString().Replace(".", "_")));
                    }
                    t_job_filtro.Add("filtro", t_dtr_filtro["campoReporte_codigo"].ToString());
                    // Lista and lista_mul filters are typed "tabla", and other types use the enum
                    // name. A fecha filter is split into two entries: this one labelled "desde",
                    // and an extra one with the id suffixed "_b", labelled "a" and added right
                    // after it.
                    switch (Int32.Parse( t_dtr_filtro["id_tipoCampoReporte"].ToString()))
                    {
                        case (int)enu_campoReporte.lista://Cuando es lista de valores
                        case (int)enu_campoReporte.lista_mul:
                            t_job_filtro.Add("tipo", "tabla");
                            break;
                        case (int)enu_campoReporte.fecha:
                            t_job_filtro.Add("tipo", ((enu_campoReporte)t_dtr_filtro["id_tipoCampoReporte"]).ToString());
                            t_job_filtro["item"] = Aplicacion.f_str_textoRecurso("res_controles", "desde");
                            t_job_aux = new Newtonsoft.Json.Linq.JObject {
                                {"id", t_dtr_filtro["campoReporte"].ToString()+"_b"},
                                {"idtipo",t_dtr_filtro["id_tipoCampoReporte"].ToString()},
                                {"obligatorio",false},
                                {"tipo", ((enu_campoReporte)t_dtr_filtro["id_tipoCampoReporte"]).ToString() },
                                {"item",Aplicacion.f_str_textoRecurso("res_controles", "a")}
                            };
                            break;
                        default:
                            t_job_filtro.Add("tipo", ((enu_campoReporte)t_dtr_filtro["id_tipoCampoReporte"]).ToString());
                            break;
                    }
                    // Every filter gets idtipo, tabla and obligatorio false. The fecha companion
                    // already carries its own idtipo and obligatorio, but no tabla.
                    t_job_filtro.Add("idtipo", t_dtr_filtro["id_tipoCampoReporte"].ToString());
                    t_job_filtro.Add("tabla", t_dtr_filtro["tabla"].ToString());
                    t_job_filtro.Add("obligatorio", false);
                    t_jar_filtros.Add(t_job_filtro);
                    if (t_job_aux != null)
                    {
                        t_jar_filtros.Add(t_job_aux);
                    }
                }
                t_job_estructura.Add("filtros", t_jar_filtros);
                t_jar_salida.Add(t_job_estructura);
            }
            return t_jar_salida;
        }

        /// <summary>
        /// Returns the "codigo" column of each row from rep_reporte.f_dtt_obtenerCodigos for the
        /// code, object and current user, in row order. The list is empty when no rows come back.
        /// </summary>
        public List<String> f_jar_obtenerFormatoCodigo(String p_str_codigo, int p_int_idObjeto)
        {
            DataTable t_dtt_codigoReportes =rep_reporte.f_dtt_obtenerCodigos(p_str_codigo, p_int_idObjeto, t_int_usuarioActual, t_str_eid);
            List<String> t_lst_salida= new List<String>();

            foreach (DataRow t_dtr_codigo in t_dtt_codigoReportes.Rows)
            {
                t_lst_salida.Add(t_dtr_codigo["codigo"].ToString());
            }
            return t_lst_salida;
        }

        public JObject f_job_obtenerReportesXCategorias(String p_str_codigo, int? p_int_idObjeto)
        {
            DataTable t_dtt_reportesPorCodigoObjeto;

            // Without a code or a positive object id, every active non-format report is offered.
            // Otherwise only the reports matching the codes found for that object and user are
            // offered.
            if (String.IsNullOrEmpty(p_str_codigo) || !p_int_idObjeto.HasValue || p_int_idObjeto.Value <= 0)
            {
                t_dtt_reportesPorCodigoObjeto = rep_reporte.f_dttrep_reportes("active=1 and esFormato=0", "", "id,reporte,orden", t_str_eid);
            }
            else
            {
                DataTable t_dtt_codigoReportes = rep_reporte.f_dtt_obtenerCodigos(p_str_codigo, p_int_idObjeto.Value, t_int_usuarioActual, t_str_eid);
                t_dtt_reportesPorCodigoObjeto = rep_reporte.f_dtt_obtenerReportesPorCodigoObjeto(p_str_codigo, t_dtt_codigoReportes, t_str_eid);
            }

            var t_dtt_categorias = rep_categoria.f_dttrep_categorias("active=1", "", "id,categoria,id_categoria", t_str_eid);
            var t_dtt_reporteCategorias = rep_reporte_categoria.f_dttrep_reporte_categorias("active=1", "", "id_categoria,id_reporte", t_str_eid);
            // Builds the tree from a virtual root with id 0, so top-level categories are those
            // whose id_categoria is 0. Only the root's children are returned, under "Categories".
            var t_job_categoria = f_job_obtenerCategoriaReporte(0, "Root", t_dtt_categorias, t_dtt_reporteCategorias, t_dtt_reportesPorCodigoObjeto);
            JObject t_job_salida = new JObject
            {
                { "Categories", t_job_categoria["Children"]},
            };
            return t_job_salida;
        }

        public String f_str_obtenerNombreReporte(string codigo, int idObjeto)
        {
            return rep_reporte.f_str_obtenerNombreReporte(codigo, idObjeto, t_int_usuarioActual, t_str_eid);
        }

        /// <summary>
        /// Obtiene los valores de un campo de reporte según los filtros proporcionados.
        /// </summary>
        /// <param name="p_obj_filtroBuscador">Objeto que contiene los filtros aplicados a la búsqueda.</param>
        /// <returns>
        /// Un objeto <see cref="RecursosFiltroResultadoDTO"/> que contiene los registros encontrados
        /// y el número total de registros disponibles.
        /// </returns>
        public RecursosFiltroResultadoDTO f_obj_obtenerCampoReporteValores(RecursosFiltroDTO p_obj_filtroBuscador)
        {
            DataTable t_dtt_resultado;
            Int32 t_int_totalRegistros = 0;

            // A null filter is replaced with an empty one, so the defaults apply: with no keyword
            // and no limit, the maximum is 100 rows.
            p_obj_filtroBuscador = p_obj_filtroBuscador ?? new RecursosFiltroDTO();
            Int32 t_int_maximoRegistros = f_int_obtenerMaximoRegistros(p_obj_filtroBuscador);

            t_dtt_resultado = rep_campoReporte.f_obj_consultarCampoReporteValores(p_obj_filtroBuscador.Tabla,
                                                                                   p_obj_filtroBuscador.PalabraClave,
                                                                                   t_int_maximoRegistros,
                                                                                   f_dtt_obtenerDependencias(p_obj_filtroBuscador.Dependencias),
                                                                                   ref t_int_totalRegistros,
                                                                                   t_int_usuarioActual,
                                                                                   t_str_eid,
                                                                                   p_obj_filtroBuscador.Condicion);

            return new RecursosFiltroResultadoDTO
            {
                Registros = f_lst_mapeoRegistros(t_dtt_resultado),
                TotalRegistros = t_int_totalRegistros
            };
        }

        /// <summary>
        /// Recursive. It first collects the reports linked to this category that are present in
        /// p_dtt_reportes, then recurses into each subcategory by ascending id. A child is kept
        /// only when it or its descendants hold at least one report. Reports keep the order of the
        /// link rows and carry their orden as Order.
        /// </summary>
        private JObject f_job_obtenerCategoriaReporte(int p_int_idCategoria, String p_str_categoria, DataTable p_dtt_categorias, DataTable p_dtt_reporteCategorias, DataTable p_dtt_reportes)
        {
            JArray t_jar_reporte = new JArray();
            JArray t_jar_children = new JArray();

            var t_dtr_reportesCategoria = p_dtt_reporteCategorias.Select("id_categoria = " + p_int_idCategoria.ToString());
            var t_dtr_categorias = p_dtt_categorias.Select("id_categoria = " + p_int_idCategoria.ToString(), "id ASC");

            foreach (DataRow t_dtr_reportCategory in t_dtr_reportesCategoria)
            {
                var t_int_idReporte = f_int_obtenerValor(t_dtr_reportCategory, "id_reporte");
                var t_dtr_report = p_dtt_reportes.Select("id = " + t_int_idReporte.ToString());

                // Links to reports absent from p_dtt_reportes are skipped.
                if (t_dtr_report.Length > 0)
                {
                    var t_dtr_reporte = t_dtr_report[0];
                    t_jar_reporte.Add(new JObject {
                        { "Id", f_int_obtenerValor(t_dtr_reporte, "id") },
                        { "Report", t_dtr_reporte["reporte"].ToString() },
                        { "Order", f_int_obtenerValor(t_dtr_reporte, "orden") }
                    });
                }
            }

            foreach (var t_dtr_category in t_dtr_categorias)
            {
                var t_jar_child = f_job_obtenerCategoriaReporte(f_int_obtenerValor(t_dtr_category, "id"), t_dtr_category["categoria"].ToString(), p_dtt_categorias, p_dtt_reporteCategorias, p_dtt_reportes);

                if (((JArray)t_jar_child["Reports"]).Count > 0 || ((JArray)t_jar_child["Children"]).Count > 0)
                {
                    t_jar_children.Add(t_jar_child);
                }
            }

            return new JObject
            {
                { "Id", p_int_idCategoria },
                { "Category",p_str_categoria},
                { "Reports", t_jar_reporte},
                { "Children", t_jar_children}
            };
        }

        private String f_str_obtenerCodigoIndicador(String p_str_codigo)
        {
            DataTable t_dtt_reportes = rep_reporte.f_dttrep_reportes("active=1 and esmvc=1 and reporte_codigo like'ind_%'", "", "", t_str_eid);
            foreach (DataRow t_dtr_indicador in t_dtt_reportes.Rows)
            {
                String t_str_codigo = t_dtr_indicador["reporte_codigo"].ToString();
                if (t_str_codigo.Equals(p_str_codigo, StringComparison.OrdinalIgnoreCase))
                {
                    return t_str_codigo;
                }
            }
            throw new ArgumentException("El indicador solicitado no existe.", "p_job_configuracion");
        }

        private static int f_int_obtenerValor(DataRow p_dtr_fila, string p_str_columna)
        {
            // DBNull maps to 0; any other value must convert to int.
            return p_dtr_fila[p_str_columna] != DBNull.Value ? Convert.ToInt32(p_dtr_fila[p_str_columna]) : 0;
        }

        /// <summary>
        /// Without a keyword, the caller's MaximoRegistros is used, or 100 when it is null. With a
        /// keyword, only a positive MaximoRegistros is used, and 0 is passed on otherwise. For
        /// example, keyword "ab" with a null maximum gives 0, no keyword with null gives 100, and
        /// no keyword with -5 gives -5.
        /// </summary>
        private int f_int_obtenerMaximoRegistros(RecursosFiltroDTO p_obj_filtroBuscador)
        {
            if (string.IsNullOrWhiteSpace(p_obj_filtroBuscador.PalabraClave))
            {
                return p_obj_filtroBuscador.MaximoRegistros ?? 100;
            }

            if (p_obj_filtroBuscador.MaximoRegistros != null)
            {
                if (p_obj_filtroBuscador.MaximoRegistros > 0)
                {
                    return p_obj_filtroBuscador.MaximoRegistros.Value;
                }
            }

            return 0;
        }

        private DataTable f_dtt_obtenerDependencias(List<RecursosFiltroDependenciaDTO> p_lst_dependencias)
        {
            // Dependencies become a two-column Key/Value string table built from Codigo and Valor.
            // A null list yields this empty table with its columns, never null.
            DataTable t_dtt_dependencias = new DataTable();
            t_dtt_dependencias.Columns.Add("Key", typeof(string));
            t_dtt_dependencias.Columns.Add("Value", typeof(string));

            if (p_lst_dependencias == null)
            {
                return t_dtt_dependencias;
            }

            foreach (RecursosFiltroDependenciaDTO t_obj_dependencia in p_lst_dependencias)
            {
                t_dtt_dependencias.Rows.Add(t_obj_dependencia.Codigo,
                                            t_obj_dependencia.Valor);
            }

            return t_dtt_dependencias;
        }

        /// <summary>
        /// Reads columns Id, Name and Code from each row. Id must convert to int, while a DBNull
        /// name or code becomes an empty string. A null table gives an empty list.
        /// </summary>
        private List<RecursoValorDTO> f_lst_mapeoRegistros(DataTable p_dtt_resultado)
        {
            List<RecursoValorDTO> t_lst_salida = new List<RecursoValorDTO>();

            if (p_dtt_resultado == null)
            {
                return t_lst_salida;
            }

            foreach (DataRow t_dtr_registro in p_dtt_resultado.Rows)
            {
                t_lst_salida.Add(new RecursoValorDTO
                {
                    Id = Convert.ToInt32(t_dtr_registro["Id"]),
                    Recurso = t_dtr_registro["Name"] == DBNull.Value ? string.Empty : t_dtr_registro["Name"].ToString(),
                    Codigo = t_dtr_registro["Code"] == DBNull.Value ? string.Empty : t_dtr_registro["Code"].ToString()
                });
            }

            return t_lst_salida;
        }
    }
}
