/*
 * Static helpers for a web application, with three jobs. First, they read configuration values
 * through gen_config, building filter strings from quote-escaped arguments. Second, they keep a
 * lazily loaded table list that decides whether a table is multi-company. Third, they resolve
 * localized texts and images from the global resource files compiled into the App_GlobalResources
 * assembly. Grid and metadata captions come from f_str_textoRecursoGrilla, which tries a chain of
 * resource keys built from table and column names and hands harder cases to two private helpers;
 * one of those helpers calls back into it. The only shared state is the cached table list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Web;
using System.Web.UI;
using capadatos.samm_datos;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using renrevan.Modelos.Utilitario;
using samm_logica;

namespace renrevan
{
    public class Aplicacion
    {
        /// <summary>
        /// Filled on the first call to f_bol_tablaMultiempresa and kept for the life of the
        /// process; being static, every caller shares it.
        /// </summary>
        private static DataTable m_dtt_tablas;

        /// <summary>
        /// Doubles each single quote, so a value placed inside the '...' literals of the filter
        /// strings below stays within its literal; null is returned as null and then concatenates
        /// as empty text.
        /// </summary>
        private static string f_str_escaparComilla(string p_str_valor)
        {
            return p_str_valor == null ? null : p_str_valor.Replace("'", "''");
        }

        public static DataTable f_dtt_parametroGeneralXModulo(string p_str_modulo, int? p_int_idObjeto , string p_str_eid)
        {
            // When p_int_idObjeto has no value, the text idObjeto=null is written into the filter
            // literally. The whole table is returned, while the overloads below return a single
            // value.
            return gen_config.f_dttgen_configes("modulo='" + f_str_escaparComilla(p_str_modulo) + "' and eid='" + f_str_escaparComilla(p_str_eid) + "' and idObjeto=" + (p_int_idObjeto.HasValue ? p_int_idObjeto.Value.ToString() : "null"), "", "", p_str_eid);
        }
        /// <summary>
        /// Retorna valor parametro general X idObjeto
        /// </summary>
        /// <param name="p_str_clave">Clave a obtener, no debe comenzar con ! ni #"/></param>
        /// <param name="p_str_modulo">Modulo al que pertenece la clave</param>
        /// <param name="p_int_idObjeto">idObjeto al que pertenece la clave</param>
        /// <param name="p_str_eid">Empresa en sesión</param>
        /// <returns></returns>
        public static string f_str_parametroGeneral(string p_str_clave, string p_str_modulo, int p_int_idObjeto, string p_str_eid)
        {
            // The int needs no escaping; only the three string arguments are escaped before
            // formatting.
            DataTable t_dtt_valores = gen_config.f_dttgen_configes(string.Format("config='{0}' and modulo='{1}' and eid='{2}' and idObjeto={3}" , f_str_escaparComilla(p_str_clave) , f_str_escaparComilla(p_str_modulo) , f_str_escaparComilla(p_str_eid) , p_int_idObjeto), "", "", p_str_eid);
            // If several rows match, only the first row's valor is used; no match gives an empty
            // string, not null.
            if (t_dtt_valores.Rows.Count > 0)
                return t_dtt_valores.Rows[0]["valor"].ToString();
            return string.Empty;
        }

        /// <summary>
        /// Retorna valor de Parametro General
        /// </summary>
        /// <param name="p_str_clave">Clave a obtener, no debe comenzar con ! ni #"/></param>
        /// <param name="p_str_modulo">Modulo al que pertenece la clave</param>
        /// <returns></returns>
        /// <remarks></remarks>
        public static string f_str_parametroGeneral(string p_str_clave, string p_str_modulo, string p_str_eid)
        {
            string t_str_return = "";


            // Unlike the overload above, there is no idObjeto condition, so a row for any object
            // can match.
            DataTable t_dtt_valores = gen_config.f_dttgen_configes("eid='" + f_str_escaparComilla(p_str_eid) + "' and modulo='" + f_str_escaparComilla(p_str_modulo) + "' and config='" + f_str_escaparComilla(p_str_clave) + "'", "", "", p_str_eid);
            if (t_dtt_valores.Rows.Count > 0)
            {
                t_str_return = t_dtt_valores.Rows[0]["valor"].ToString();
            }
            return t_str_return;
        }

        /// <summary>
        /// Retorna la versión de la base de datos de un cliente
        /// </summary>
        /// <param name="p_int_idUsuario"></param>
        /// <returns></returns>
        public static string f_obj_versionBDXParametroGeneral(int p_int_idUsuario,string p_str_eid)
        {
            // Key and module are fixed in the filter; only the company varies.
            DataTable t_dtt_consulta = gen_config.f_dttgen_configes("config = 'versionbd' and modulo='general' and eid='" + f_str_escaparComilla(p_str_eid) + "'", "", "id, valor", p_str_eid);

            if (t_dtt_consulta.Rows.Count > 0)
            {
                
                return t_dtt_consulta.Rows[0]["valor"].ToString();
            }
            // Returns null rather than an empty string when no row exists, unlike the parameter
            // readers above, so callers must test for null.
            return null;
        }



        public static List<Recurso> f_lst_obtenerTextosRecursoXArchivo(string p_str_archivo)
        {
            // Base name is "Resources." plus the file name; if no neutral resources exist under
            // that name, ResourceManager throws MissingManifestResourceException.
            var t_rsm_recursos = new ResourceManager("Resources."+ p_str_archivo, Assembly.Load("App_GlobalResources"));

            // With tryParents set, the set of the nearest culture that has resources is returned;
            // entries defined only in a parent culture are not merged into it.
            var t_dic_recusos = t_rsm_recursos.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true).GetEnumerator();
            var t_lst_recursos  = new List<Recurso>();

            while (t_dic_recusos.MoveNext())
            {
                // Each value is cast to String, so a non-string entry such as an image makes the
                // cast throw InvalidCastException.
                t_lst_recursos.Add(new Recurso { m_str_key = (String)t_dic_recusos.Key, m_str_valor = (String) t_dic_recusos.Value });
            }


            return t_lst_recursos;
        }

        public static bool f_bol_tablaMultiempresa(string p_str_tabla)
        {
            // The first call loads the list; later calls reuse it even if the underlying tables
            // change.
            if (m_dtt_tablas == null)
                m_dtt_tablas = tablas.f_dtt_tablas(TriState.UseDefault);

            // True unless the list holds a row for this table with esmultiempresa=0, so a table
            // missing from the list counts as multi-company. IIf evaluates both branches, and the
            // result equals the comparison itself.
            return Conversions.ToBoolean(Interaction.IIf(m_dtt_tablas.Select("esmultiempresa=0 and tabla='" + f_str_escaparComilla(p_str_tabla) + "'").Length == 0, true, false));

        }


        /// <summary>
        /// Método para obtener los textos de recursos según un nombre de archivo
        /// </summary>
        /// <param name="p_str_archivo"></param>
        /// <returns></returns>
        public static IEnumerable<Recurso> f_ien_obtenerTextosRecursoXArchivo(string p_str_archivo)
        {
            // Because this is an iterator, none of this runs until the caller enumerates; resource
            // errors surface then, and each enumeration builds a new ResourceManager.
            var t_recursos = new ResourceManager("Resources." + p_str_archivo, Assembly.Load("App_GlobalResources"));
            var t_resourceSet = t_recursos.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);
            var t_dic_recursos = t_resourceSet.GetEnumerator();

            while(t_dic_recursos.MoveNext())
            {
                yield return new Recurso { m_str_key =(String) t_dic_recursos.Key  , m_str_valor=(String) t_dic_recursos.Value  };
            }
        }

        public static string f_str_textoRecurso(string p_str_archivo, string p_str_key)
        {
            var t_recursos = new ResourceManager("Resources."+ p_str_archivo, Assembly.Load("App_GlobalResources"));
            // GetString returns null for an unknown key.
            string t_str_texto = t_recursos.GetString(p_str_key);

            // The fallback is the file name minus its first four characters, a dot, and the key:
            // file "res_login" with key "titulo" gives "login.titulo". An empty key also gets this
            // text even when a value was found. Remove throws ArgumentOutOfRangeException for a
            // file name shorter than four characters.
            if (t_str_texto != null)
            {
                if (p_str_key.Equals(""))
                {
                    t_str_texto = p_str_archivo.Remove(0 , 4) + "." + p_str_key;
                }
            }
            else
            { 
                t_str_texto = p_str_archivo.Remove(0, 4) + "." + p_str_key;                    
            }

            return t_str_texto;
        }

        public static string f_str_textoRecursoImagen(string p_str_archivo, string p_str_key)
        {
            var t_resx = new ResourceManager("Resources."+ p_str_archivo, Assembly.Load("App_GlobalResources"));
            string t_resultado = "";
            // A missing key gives null and an empty result; an entry that is not a Bitmap makes
            // the cast throw InvalidCastException.
            var t_imagen = (Bitmap)t_resx.GetObject(p_str_key);
            if (t_imagen != null)
            {
                var t_memoria_imagen = new MemoryStream();
                // The image is re-encoded as JPEG whatever its stored format, matching the
                // image/jpg data URI prefix; JPEG keeps no transparency.
                t_imagen.Save(t_memoria_imagen, ImageFormat.Jpeg);
                t_resultado = "data:image/jpg;base64," + Convert.ToBase64String(t_memoria_imagen.ToArray());
            }

            return t_resultado;
        }

        public static string f_str_textoRecursoGrilla(string p_str_columnas, string p_str_tabla)
        {
                       
            // This overload always reads captions from res_campoGrilla.
            return f_str_textoRecursoGrilla(p_str_columnas,p_str_tabla,true);
        }

        public static string f_str_textoRecursoGrilla(string p_str_columna, string p_str_tabla, bool p_bol_textoGrilla)
        {
            ResourceManager rsm;

            // The chosen file is passed on to both helpers, so recursive lookups keep using it.
            if (p_bol_textoGrilla)
            {
                rsm = new ResourceManager("Resources.res_campoGrilla", Assembly.Load("App_GlobalResources"));
            }
            else
            {
                rsm = new ResourceManager("Resources.res_metadata", Assembly.Load("App_GlobalResources"));
            }
            // The column named after the multiempresa enum member is always answered from
            // res_nombreColumna, whichever file was chosen.
            if (p_str_columna == enu_multiempresa.multiempresa.ToString())
            {
                rsm = new ResourceManager("Resources.res_nombreColumna", Assembly.Load("App_GlobalResources"));
                return rsm.GetString("multiempresa");
            }


            // First try: the column itself, with dots turned into underscores and lowercased.
            string t_str_return = rsm.GetString(p_str_columna.Replace(".", "_").ToLower());

            // Second try strips the table name and one leading underscore: table "cliente" with
            // column "cliente_nombre" gives key "nombre". Replace removes every occurrence of the
            // table text, not just the prefix, and the stripped column is used by every later
            // step.
            if (t_str_return == null && p_str_columna.StartsWith(p_str_tabla) && p_str_tabla != "")
            {
                p_str_columna = p_str_columna.Replace(p_str_tabla, "");
                if (p_str_columna.StartsWith("_"))
                    p_str_columna = p_str_columna.Remove(0, 1);
                t_str_return = rsm.GetString(p_str_columna.Replace(".", "_").ToLower());
            }
            // Columns of the form id_x_y return here with the table-prefixed lookup, even when it
            // is null, discarding any earlier hit. For dotted tables naming documento or catalogo,
            // the prefix is the first two segments: table "ven.documento_factura" with column
            // "id_a_b" gives key "ven_documento_id_a_b". The table is lowercased but the column is
            // not.
            if (p_str_columna.StartsWith("id_") && p_str_columna.Split('_').Length == 3)
            {
                if (p_str_tabla.Contains("."))
                {
                    if (p_str_tabla.Contains("documento") || p_str_tabla.Contains("catalogo"))
                    {
                        p_str_tabla = p_str_tabla.Replace(".", "_");
                        p_str_tabla = p_str_tabla.Split('_')[0] + "_" + p_str_tabla.Split('_')[1] + "_";
                        t_str_return = rsm.GetString(p_str_tabla.ToLower() + p_str_columna);
                    }
                    else
                    {
                        t_str_return = rsm.GetString(p_str_tabla.ToLower() + "_" + p_str_columna);
                    }
                }
                else
                {
                    t_str_return = rsm.GetString(p_str_tabla.ToLower() + "_" + p_str_columna);
                }
                return t_str_return;
            }
            

            // Any hit from the first two tries ends the search here.
            if (!string.IsNullOrEmpty(t_str_return))
                return t_str_return;


            if (p_str_tabla.Contains("."))
            {
                // For dotted tables, columns with three or more underscore segments, except those
                // ending in usuario_modifico or usuario_creo, go to the helper. The table is split
                // on '_' with its dot kept: two parts pass the whole table, while three parts try
                // the second part and then the third.
                if (p_str_columna.Split('_').Length > 2 && !p_str_columna.EndsWith("usuario_modifico") & !p_str_columna.EndsWith("usuario_creo"))
                {
                    if (p_str_tabla.Split('_').Length == 2)
                    {
                        t_str_return = f_str_casoEspecialTextoRecurso(p_str_columna, p_str_tabla, rsm, p_bol_textoGrilla);
                    }
                    else if (p_str_tabla.Split('_').Length == 3)
                    {
                        t_str_return = f_str_casoEspecialTextoRecurso(p_str_columna, p_str_tabla.Split('_')[1], rsm, p_bol_textoGrilla);
                        if (t_str_return == "")
                        {
                            t_str_return = f_str_casoEspecialTextoRecurso(p_str_columna, p_str_tabla.Split('_')[2], rsm, p_bol_textoGrilla);
                        }
                    }
                }

                // Fallback for dotted tables is the normalized key table_column.
                if (string.IsNullOrEmpty(t_str_return))
                {
                    t_str_return = rsm.GetString(p_str_tabla.Replace(".", "_").ToLower() + "_" + p_str_columna.Replace(".", "_").ToLower());
                }
            }
            else
            {
                // Undotted tables try table_column and then the segment-based keys.
                t_str_return = rsm.GetString(p_str_tabla.Replace(".", "_").ToLower() + "_" + p_str_columna.Replace(".", "_").ToLower());
                if (string.IsNullOrEmpty(t_str_return))
                {
                    t_str_return = f_str_casoCalidadTextoRecurso(p_str_columna, rsm);
                }
            }

            if (!string.IsNullOrEmpty(t_str_return))
                return t_str_return;

            // Last resort: res_nombreColumna with the column as is, neither lowercased nor
            // dot-replaced; the result may be null.
            rsm = new ResourceManager("Resources.res_nombreColumna", Assembly.Load("App_GlobalResources"));
            
            return rsm.GetString(p_str_columna);
        }

        /// <summary>
        /// Matches the column against the table in two forms (dots as underscores, then as written)
        /// and builds keys from what follows; anything else goes to the segment-based lookup.
        /// </summary>
        private static string f_str_casoEspecialTextoRecurso(string p_str_columna, string p_str_tabla, ResourceManager p_rsm_recursos, bool p_bol_textoGrilla)
        {
            // Guards the Substring calls below against a column shorter than the table.
            if (p_str_columna.Length < p_str_tabla.Length)
            {
                return "";
            }

            // Table "ven.cliente" with column "ven_cliente_nombre" trims to "nombre", skipping the
            // separator, and looks up "ven_nombre" using the part before the dot. At least one
            // character must follow the prefix, since a column equal to the table makes
            // Substring(len+1) throw.
            if (p_str_columna.Substring(0, p_str_tabla.Length) == p_str_tabla.Replace(".", "_"))
            {
                string t_str_columnaRecortada = p_str_columna.Substring(p_str_tabla.Length + 1);
                string t_str_nombreColumna = p_rsm_recursos.GetString(p_str_tabla.Split('.')[0] + "_" + t_str_columnaRecortada.Replace(".", "_").ToLower());
                if (string.IsNullOrEmpty(t_str_nombreColumna))
                {
                    t_str_nombreColumna = "";
                    // Same key as above, except that the part before the dot is lowercased.
                    t_str_nombreColumna = p_rsm_recursos.GetString(p_str_tabla.Split('.')[0].Replace(".", "_").ToLower() + "_" + t_str_columnaRecortada.Replace(".", "_").ToLower());
                    
                    if (string.IsNullOrEmpty(t_str_nombreColumna))
                    {
                        t_str_nombreColumna = f_str_casoCalidadTextoRecurso(t_str_columnaRecortada, p_rsm_recursos);

                        if (string.IsNullOrEmpty(t_str_nombreColumna) && t_str_columnaRecortada.Split('_').Length > 2)
                        {
                            // Recurses into f_str_textoRecursoGrilla, using the first two segments
                            // of the trimmed column as the table; this happens only when the
                            // trimmed column has more than two segments.
                            t_str_nombreColumna = f_str_textoRecursoGrilla(t_str_columnaRecortada, t_str_columnaRecortada.Split('_')[0] + "_" + t_str_columnaRecortada.Split('_')[1],p_bol_textoGrilla);
                        }
                    }
                }

                return t_str_nombreColumna;
            }
            else if (p_str_columna.Substring(0, p_str_tabla.Length) == p_str_tabla)
            {
                string t_str_texto = p_rsm_recursos.GetString(p_str_columna.Replace(".", "_").ToLower());
                if (string.IsNullOrEmpty(t_str_texto))
                {
                    // The third underscore segment becomes a header; the caller only sends columns
                    // with more than two segments, so index 2 exists.
                    string t_str_encabezadoColumna = p_str_columna.Split('_')[2];
                    string t_str_encabezadoC = p_str_tabla + "_" + t_str_encabezadoColumna + "_";
                    string t_str_columnaRecortada = p_str_columna.Substring(t_str_encabezadoC.Length);

                    // When the remainder equals the table minus its first four characters, the key
                    // repeats those four characters before the remainder and ends with the header.
                    if (t_str_columnaRecortada == p_str_tabla.Substring(4))
                    {
                        return p_rsm_recursos.GetString(p_str_tabla.Replace(".", "_").ToLower() + "_" + p_str_tabla.Substring(0, 4) + t_str_columnaRecortada.Replace(".", "_").ToLower() + "_" + t_str_encabezadoColumna);
                    }
                    else
                    {
                        return p_rsm_recursos.GetString(p_str_tabla.Replace(".", "_").ToLower() + "_" + t_str_columnaRecortada.Replace(".", "_").ToLower());
                        
                    }
                }
                else
                {
                    return t_str_texto;
                }
            }
            else
            {
                // With no prefix match, only the segment-based keys are tried.
                return f_str_casoCalidadTextoRecurso(p_str_columna, p_rsm_recursos);
            }

        }

        /// <summary>
        /// Busca una traducción de una columna, en especial para columnas que hacen referencia a una tabla llamada padre
        /// </summary>
        /// <param name="p_str_columna"></param>
        /// <param name="p_rsm_recursos"></param>
        /// <returns></returns>
        private static string f_str_casoCalidadTextoRecurso(string p_str_columna, ResourceManager p_rsm_recursos)
        {
            string t_str_return = "";
            // Segments are split on '_'. The first segment is only lowercased; the others are also
            // dot-replaced, though a dot can only occur in them.
            if (p_str_columna.Split('_').Length > 3)
            {
                string t_str_id = p_str_columna.Split('_')[2];

                // A third segment of padre moves it to the end: "a_b_padre_c" gives key
                // "a_b_a_c_padre".
                if (t_str_id == "padre")
                {
                    t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[0].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                    // With a fifth segment, a second caption built from segments [3] and [4] is
                    // appended after " - ".
                    if (p_str_columna.Split('_').Length > 4)
                    {
                        if (string.IsNullOrEmpty(t_str_return))
                            t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                        t_str_return = t_str_return + " - " + p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[4].Replace(".", "_").ToLower());
                    }
                    if (string.IsNullOrEmpty(t_str_return))
                    {
                        t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                        t_str_return = t_str_return + " - " + p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower());
                    }
                }
                else if (p_str_columna.Split('_').Length > 4)
                {
                    // Example: "a_b_c_id_e" gives "a_b_b_c" - "a_b_id_e"; a fourth segment other
                    // than id gives "a_b_[3]_[2]" as the first key.
                    if (p_str_columna.Split('_')[3] == "id")
                    {
                        t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                    }
                    else
                    {
                        t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                    }
                    t_str_return = t_str_return + " - " + p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[4].Replace(".", "_").ToLower());

                }
                else if (p_str_columna.Split('_').Length == 4)
                {
                    // Example: "ven_cliente_pais_id" tries "ven_cliente_id_pais", then
                    // "ven_cliente_cliente_pais"; only when that fallback is found does it get " -
                    // " plus "ven_cliente_id" appended.
                    t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());
                    if (string.IsNullOrEmpty(t_str_return))
                        
                    {
                        t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[2].Replace(".", "_").ToLower());

                        if (!string.IsNullOrEmpty(t_str_return))
                            t_str_return = t_str_return + " - " + p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower() + "_" + p_str_columna.Split('_')[3].Replace(".", "_").ToLower());
                    }
                    
                }
            }
            else if (p_str_columna.StartsWith("id_") && p_str_columna.Split('_').Length == 3)
            {
                // "id_x_y" looks up "id_x".
                t_str_return = p_rsm_recursos.GetString(p_str_columna.Split('_')[0].ToLower() + "_" + p_str_columna.Split('_')[1].Replace(".", "_").ToLower());                                   
            }
            return t_str_return;
        }

        public static int f_int_idPerfilSuperAdministrador()
        {
            return 1;
        }

        public static string f_str_obtenerVersionRenrevan()
        {
            var path = Assembly.GetExecutingAssembly().Location;
            return System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileMajorPart
     + "." + System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileMinorPart
     + "." + System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FileBuildPart
     + "." + System.Diagnostics.FileVersionInfo.GetVersionInfo(path).FilePrivatePart;
        }
        public static string f_str_correoSoporte()
        {
            // Returns null when the correo.soporte key is absent from appSettings.
            return System.Configuration.ConfigurationManager.AppSettings["correo.soporte"];
        }

        public static int f_int_obtenerTiempoSesion(string p_str_eid)
        {
            // int.Parse throws FormatException when the parameter is missing (an empty string) or
            // not numeric.
            return int.Parse(Aplicacion.f_str_parametroGeneral(enu_config.tiempo_sesion.ToString(), "seguridad", p_str_eid));
        }
    }
}
