/*
 * Migrates the "res_" text and image resources of an uploaded App_GlobalResources DLL into the
 * running site. f_obj_leerArchivo checks the upload and passes the bytes to a temporary AppDomain.
 * There, f_s_leerDLL collects the embedded .resources entries into an ArchivoMigracion, which is
 * copied back when the callback ends. The private f_obj_previsualizar compares those entries with
 * the site's current values (embedded values plus overrides from Recursos) and reports counts and
 * detail lines without writing anything. f_obj_aplicar repeats the read and preview, writes
 * missing image and template files inside the site folder, then saves new or changed texts through
 * Recursos.s_guardarTextoRecurso.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Web;
using capadatos.samm_datos;
using renrevan.Modelos.Utilitario;

namespace renrevan.Utilitario.Recursos
{
    /// <summary>
    /// Has two public entry points, f_obj_previsualizar and f_obj_aplicar. Both start from
    /// f_obj_leerArchivo, so a preview and an apply of the same upload apply the same checks and
    /// see the same entries.
    /// </summary>
    internal static class MigracionRecursos
    {
        /// <summary>
        /// 52428800 bytes is 50 × 1024 × 1024, matching the 50 MB in the error text. It is checked
        /// before anything is loaded.
        /// </summary>
        private const int c_int_maximoArchivoEntrada = 52428800;
        /// <summary>
        /// Name of the one resource file whose entries are treated as images. It is compared
        /// case-insensitively and is excluded from every text comparison and save below.
        /// </summary>
        private const string c_str_archivoImagenes = "res_imagenes";

        /// <summary>
        /// Marked serializable because instances travel inside ArchivoMigracion between AppDomains
        /// through SetData/GetData. That transfer copies objects by value instead of sharing them.
        /// </summary>
        [Serializable]
        private sealed class ElementoTexto
        {
            /// <summary>
            /// Holds the short resource file name (the last dot-separated part of the manifest
            /// name, such as "res_a"), the same form Recursos uses in its keys.
            /// </summary>
            public string m_str_archivo;
            public string m_str_key;
            public string m_str_valor;
        }

        /// <summary>
        /// An image entry carries either a source path, when the resource value was a string, or
        /// PNG bytes, when it was a serialized bitmap. f_s_leerDLL only keeps entries that carry at
        /// least one of the two.
        /// </summary>
        [Serializable]
        private sealed class ElementoImagen
        {
            public string m_str_key;
            /// <summary>
            /// Normalized relative path from f_str_rutaImagenOrigen; stays empty when the entry
            /// held bitmap data.
            /// </summary>
            public string m_str_rutaOrigen;
            /// <summary>
            /// PNG-encoded bytes produced by f_byt_convertirImagen; null when the entry was a path.
            /// </summary>
            public byte[] m_byt_contenido;
        }

        /// <summary>
        /// Result of reading one upload. It must be serializable because it is copied into the
        /// isolated domain, filled there, and copied back out again.
        /// </summary>
        [Serializable]
        private sealed class ArchivoMigracion
        {
            /// <summary>
            /// Starts as the uploaded file name and is replaced by the assembly's simple name once
            /// the DLL has been read.
            /// </summary>
            public string m_str_nombre;
            public List<ElementoTexto> m_lst_textos = new List<ElementoTexto>();
            public List<ElementoImagen> m_lst_imagenes = new List<ElementoImagen>();
            /// <summary>
            /// Extra files keyed by relative path, ignoring case. f_obj_previsualizar and
            /// f_s_copiarArchivos look up image source paths here, and f_s_copiarArchivos writes
            /// every key beginning with "plantillas/" as a template file.
            /// </summary>
            public Dictionary<string, byte[]> m_dct_archivos = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Checks run in this order: empty or null input, the size limit, then the extension. Input
        /// errors raise ArgumentException. An upload that yields neither texts nor images raises
        /// InvalidOperationException.
        /// </summary>
        private static ArchivoMigracion f_obj_leerArchivo(byte[] p_byt_archivo, string p_str_extension, string p_str_nombreArchivo)
        {
            if (p_byt_archivo == null || p_byt_archivo.Length == 0)
                throw new ArgumentException("Seleccione un archivo de recursos válido.");

            if (p_byt_archivo.Length > c_int_maximoArchivoEntrada)
                throw new ArgumentException("El archivo supera el tamaño máximo permitido de 50 MB.");

            ArchivoMigracion _obj_resultado = new ArchivoMigracion();
            // Path.GetFileName drops any directory part the client sent. The value is only
            // temporary, because f_s_leerDLL overwrites it with the assembly name.
            _obj_resultado.m_str_nombre = Path.GetFileName(p_str_nombreArchivo);

            // Compared ignoring case, so both ".dll" and ".DLL" pass. Only the extension the
            // caller supplies is checked here; the bytes are validated later by Assembly.Load and
            // by the assembly-name test.
            if (!string.Equals(p_str_extension, ".dll", StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("El archivo debe tener extensión .DLL.");

            // The reference is reassigned because the object filled in the other domain comes back
            // as a new copy; the instance passed in stays empty.
            _obj_resultado = f_obj_leerDLLAislado(p_byt_archivo, _obj_resultado);

            // Texts and images are counted separately, so an upload with images only, or texts
            // only, is still accepted.
            if (_obj_resultado.m_lst_textos.Count == 0 && _obj_resultado.m_lst_imagenes.Count == 0)
                throw new InvalidOperationException("El archivo no contiene recursos compatibles para migrar.");

            return _obj_resultado;
        }

        /// <summary>
        /// Lee el DLL subido en un dominio de aplicación propio que se descarga al terminar, de modo que el
        /// ensamblado subido no queda cargado en el proceso ni se acumula con cada carga.
        /// </summary>
        private static ArchivoMigracion f_obj_leerDLLAislado(byte[] p_byt_archivo, ArchivoMigracion p_obj_resultado)
        {
            // The new domain reuses the current domain's setup information, so it resolves
            // assemblies with the same base settings as the site.
            AppDomain _obj_dominio = AppDomain.CreateDomain("MigracionRecursos", null, AppDomain.CurrentDomain.SetupInformation);
            // The finally block unloads the domain even when the callback throws, so the loaded
            // DLL never stays in memory after this call.
            try
            {
                // The bytes and the empty result are handed over through named data slots, because
                // the callback delegate takes no arguments.
                _obj_dominio.SetData("archivo", p_byt_archivo);
                _obj_dominio.SetData("resultado", p_obj_resultado);
                // Runs f_s_leerDLLEnDominio inside the new domain. Any exception thrown there,
                // such as the wrong-assembly error, surfaces from this call.
                _obj_dominio.DoCallBack(f_s_leerDLLEnDominio);
                // The result must be read back after the callback, because the domain holds its
                // own filled copy of the object stored under "resultado".
                return (ArchivoMigracion)_obj_dominio.GetData("resultado");
            }
            finally { AppDomain.Unload(_obj_dominio); }
        }

        /// <summary>
        /// Runs inside the temporary domain. It takes its inputs from the slots set by
        /// f_obj_leerDLLAislado and fills, in place, the result object held in that domain's
        /// "resultado" slot.
        /// </summary>
        private static void f_s_leerDLLEnDominio()
        {
            f_s_leerDLL((byte[])AppDomain.CurrentDomain.GetData("archivo"), (ArchivoMigracion)AppDomain.CurrentDomain.GetData("resultado"));
        }

        /// <summary>
        /// Reads every manifest resource whose name ends in ".resources" and whose short name
        /// starts with "res_". Entries of res_imagenes become ElementoImagen items; string entries
        /// of the other files become ElementoTexto items.
        /// </summary>
        private static void f_s_leerDLL(byte[] p_byt_archivo, ArchivoMigracion p_obj_resultado)
        {
            // Loads the assembly from the uploaded bytes into the current, temporary domain, which
            // the caller unloads afterwards.
            Assembly _obj_ensamblado = Assembly.Load(p_byt_archivo);
            string _str_base = _obj_ensamblado.GetName().Name;
            // Only an assembly whose simple name is App_GlobalResources is accepted; any other DLL
            // is rejected before a single resource is read.
            if (!string.Equals(_str_base, "App_GlobalResources", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("El DLL debe ser el ensamblado App_GlobalResources de FENVOVEL.");

            p_obj_resultado.m_str_nombre = _str_base;

            foreach (string _str_recurso in _obj_ensamblado.GetManifestResourceNames())
            {
                if (!_str_recurso.EndsWith(".resources", StringComparison.OrdinalIgnoreCase))
                    continue;

                // Example: "Resources.res_a.resources" loses its extension to become
                // "Resources.res_a", and the text after the last dot gives "res_a". A name without
                // dots is kept whole.
                string _str_archivo = Path.GetFileNameWithoutExtension(_str_recurso);
                int _int_posicion = _str_archivo.LastIndexOf('.');
                if (_int_posicion >= 0)
                    _str_archivo = _str_archivo.Substring(_int_posicion + 1);

                // Files not starting with "res_" are skipped entirely, whatever they contain.
                if (!_str_archivo.StartsWith("res_", StringComparison.OrdinalIgnoreCase))
                    continue;

                using (Stream _obj_stream = _obj_ensamblado.GetManifestResourceStream(_str_recurso))
                using (ResourceReader _obj_lector = new ResourceReader(_obj_stream))
                {
                    IDictionaryEnumerator _obj_enumerador = _obj_lector.GetEnumerator();
                    while (_obj_enumerador.MoveNext())
                    {
                        // Only string keys can be stored as text or matched against the image map,
                        // so any other key is skipped.
                        if (!(_obj_enumerador.Key is string))
                            continue;

                        string _str_key = (string)_obj_enumerador.Key;
                        string _str_tipo;
                        byte[] _byt_datos;
                        // GetResourceData returns the stored type name and the raw bytes without
                        // deserializing the value. The two helpers below decode only the string
                        // and bitmap cases from them.
                        _obj_lector.GetResourceData(_str_key, out _str_tipo, out _byt_datos);
                        // Null unless the entry is a string. The image branch uses that null to
                        // fall back to bitmap decoding.
                        string _str_valor = f_str_leerTextoRecurso(_str_tipo, _byt_datos);

                        // Every entry of res_imagenes ends in this branch and the continue below,
                        // so even string entries of that file never reach the text list.
                        if (string.Equals(_str_archivo, c_str_archivoImagenes, StringComparison.OrdinalIgnoreCase))
                        {
                            ElementoImagen _obj_imagen = new ElementoImagen();
                            _obj_imagen.m_str_key = _str_key;
                            _obj_imagen.m_str_rutaOrigen = string.Empty;

                            // Only the part before the first ';' is taken as the path. Example:
                            // "../images/a.png;x" normalizes to "../images/a.png" and is then
                            // stored as "images/a.png".
                            if (_str_valor != null)
                                _obj_imagen.m_str_rutaOrigen = f_str_rutaImagenOrigen(_str_valor.Split(';')[0]);
                            else
                            {
                                // Non-string entries are decoded only if they match the serialized
                                // Bitmap layout. The embedded image is then re-encoded to PNG
                                // through GDI+.
                                byte[] _byt_imagen = f_byt_leerBitmapSerializado(_str_tipo, _byt_datos);
                                if (_byt_imagen != null)
                                {
                                    using (MemoryStream _obj_memoria = new MemoryStream(_byt_imagen))
                                    using (Bitmap _bmp_imagen = new Bitmap(_obj_memoria))
                                        _obj_imagen.m_byt_contenido = f_byt_convertirImagen(_bmp_imagen);
                                }
                            }

                            // An entry that produced neither a path nor content is dropped
                            // silently.
                            if (_obj_imagen.m_str_rutaOrigen.Length > 0 || _obj_imagen.m_byt_contenido != null)
                                p_obj_resultado.m_lst_imagenes.Add(_obj_imagen);
                            continue;
                        }

                        // In text files, only string entries are kept; entries of any other type
                        // are ignored without a detail line.
                        if (_str_valor != null)
                        {
                            ElementoTexto _obj_texto = new ElementoTexto();
                            _obj_texto.m_str_archivo = _str_archivo;
                            _obj_texto.m_str_key = _str_key;
                            _obj_texto.m_str_valor = _str_valor;
                            p_obj_resultado.m_lst_textos.Add(_obj_texto);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null unless the type is the primitive string code or an assembly-qualified
        /// System.String name. Otherwise it reads one length-prefixed string from the raw resource
        /// data.
        /// </summary>
        private static string f_str_leerTextoRecurso(string p_str_tipo, byte[] p_byt_datos)
        {
            if (p_str_tipo == null || p_byt_datos == null ||
                (!string.Equals(p_str_tipo, "ResourceTypeCode.String", StringComparison.Ordinal) &&
                 !p_str_tipo.StartsWith("System.String,", StringComparison.Ordinal)))
                return null;

            using (BinaryReader _obj_lector = new BinaryReader(new MemoryStream(p_byt_datos)))
                return _obj_lector.ReadString();
        }

        /// <summary>
        /// Walks the serialized object stream by hand instead of running a formatter. It checks
        /// fixed marker bytes, skips id and name fields, and requires the class
        /// "System.Drawing.Bitmap" with exactly one member named "Data". It then returns the
        /// embedded byte block. Any mismatch gives null.
        /// </summary>
        private static byte[] f_byt_leerBitmapSerializado(string p_str_tipo, byte[] p_byt_datos)
        {
            if (p_str_tipo == null || p_byt_datos == null || !p_str_tipo.StartsWith("System.Drawing.Bitmap,", StringComparison.Ordinal))
                return null;

            try
            {
                using (BinaryReader _obj_lector = new BinaryReader(new MemoryStream(p_byt_datos)))
                {
                    // Each ReadByte comparison is a structural check against the expected layout;
                    // the plain ReadInt32, ReadBytes and ReadString calls only skip fields whose
                    // values are not needed.
                    if (_obj_lector.ReadByte() != 0x00) return null;
                    _obj_lector.ReadBytes(16);
                    if (_obj_lector.ReadByte() != 0x0C) return null;
                    _obj_lector.ReadInt32();
                    _obj_lector.ReadString();
                    if (_obj_lector.ReadByte() != 0x05) return null;
                    _obj_lector.ReadInt32();
                    if (_obj_lector.ReadString() != "System.Drawing.Bitmap" || _obj_lector.ReadInt32() != 1 ||
                        _obj_lector.ReadString() != "Data" || _obj_lector.ReadByte() != 7 || _obj_lector.ReadByte() != 2)
                        return null;
                    _obj_lector.ReadInt32();

                    // One optional record may come before the array. When the marker is 0x09, its
                    // Int32 is skipped and the next byte is read as the array marker instead.
                    byte _byt_registro = _obj_lector.ReadByte();
                    if (_byt_registro == 0x09)
                    {
                        _obj_lector.ReadInt32();
                        _byt_registro = _obj_lector.ReadByte();
                    }
                    if (_byt_registro != 0x0F) return null;
                    _obj_lector.ReadInt32();
                    int _int_longitud = _obj_lector.ReadInt32();
                    // The declared length must be positive and no larger than the whole payload,
                    // so ReadBytes is never asked to read more than the input could contain.
                    if (_obj_lector.ReadByte() != 2 || _int_longitud <= 0 || _int_longitud > p_byt_datos.Length) return null;

                    byte[] _byt_imagen = _obj_lector.ReadBytes(_int_longitud);
                    // ReadBytes returns a shorter array at end of stream instead of throwing, so a
                    // truncated block is caught by this length comparison.
                    return _byt_imagen.Length == _int_longitud ? _byt_imagen : null;
                }
            }
            catch (IOException) { return null; }
            catch (FormatException) { return null; }
        }

        /// <summary>
        /// Normalizes a relative path. Backslashes become '/', the text is trimmed, a leading "~/"
        /// and any empty or "." segments are dropped, and each ".." removes the previous segment.
        /// Null gives an empty string.
        /// </summary>
        private static string f_str_normalizarRuta(string p_str_ruta)
        {
            string _str_ruta = (p_str_ruta ?? string.Empty).Replace('\\', '/').Trim();
            if (_str_ruta.StartsWith("~/", StringComparison.Ordinal))
                _str_ruta = _str_ruta.Substring(2);

            List<string> _lst_segmentos = new List<string>();
            foreach (string _str_segmento in _str_ruta.Split('/'))
            {
                if (_str_segmento.Length == 0 || _str_segmento == ".")
                    continue;

                if (_str_segmento == "..")
                {
                    // A ".." that has nothing left to remove is kept. Examples: "a/../../x" gives
                    // "../x", "~/a/./b/../c" gives "a/c", and "../../x" stays "../../x".
                    if (_lst_segmentos.Count == 0)
                        _lst_segmentos.Add("..");
                    else if (_lst_segmentos[_lst_segmentos.Count - 1] == "..")
                        _lst_segmentos.Add("..");
                    else
                        _lst_segmentos.RemoveAt(_lst_segmentos.Count - 1);
                    continue;
                }

                _lst_segmentos.Add(_str_segmento);
            }

            return string.Join("/", _lst_segmentos);
        }

        /// <summary>
        /// A normalized "../images/..." path loses its "../", so "../images/a.png" becomes
        /// "images/a.png". Other paths stay as normalized.
        /// </summary>
        private static string f_str_rutaImagenOrigen(string p_str_ruta)
        {
            string _str_ruta = f_str_normalizarRuta(p_str_ruta);
            return _str_ruta.StartsWith("../images/", StringComparison.OrdinalIgnoreCase) ? _str_ruta.Substring(3) : _str_ruta;
        }

        /// <summary>
        /// Used inside the isolated domain to store decoded bitmaps as PNG, whatever their original
        /// format was.
        /// </summary>
        private static byte[] f_byt_convertirImagen(Bitmap p_bmp_imagen)
        {
            using (MemoryStream _obj_memoria = new MemoryStream())
            {
                p_bmp_imagen.Save(_obj_memoria, ImageFormat.Png);
                return _obj_memoria.ToArray();
            }
        }

        /// <summary>
        /// Re-encodes image bytes into the format implied by the destination extension, even when
        /// the source is already in that format.
        /// </summary>
        private static byte[] f_byt_convertirImagen(byte[] p_byt_imagen, string p_str_extensionDestino)
        {
            ImageFormat _obj_formato;
            // Only .png, .jpg/.jpeg, .bmp and .gif are supported, compared ignoring case. A null
            // or unknown extension throws with the extension in the message.
            switch ((p_str_extensionDestino ?? string.Empty).ToLowerInvariant())
            {
                case ".png": _obj_formato = ImageFormat.Png; break;
                case ".jpg":
                case ".jpeg": _obj_formato = ImageFormat.Jpeg; break;
                case ".bmp": _obj_formato = ImageFormat.Bmp; break;
                case ".gif": _obj_formato = ImageFormat.Gif; break;
                default:
                    throw new InvalidOperationException("No se puede convertir una imagen a la extensión de destino: " + p_str_extensionDestino);
            }

            // The input stream stays open inside the same using block as the Image, because GDI+
            // needs the source stream for the Image's whole lifetime.
            using (MemoryStream _obj_entrada = new MemoryStream(p_byt_imagen))
            using (Image _obj_imagen = Image.FromStream(_obj_entrada, true, true))
            using (MemoryStream _obj_salida = new MemoryStream())
            {
                _obj_imagen.Save(_obj_salida, _obj_formato);
                return _obj_salida.ToArray();
            }
        }

        /// <summary>
        /// Resolves a relative path under the site root and throws if the result escapes it. Paths
        /// starting "../images/" may instead resolve under the root's parent, but only inside its
        /// "images/" folder.
        /// </summary>
        private static string f_str_rutaSegura(string p_str_raiz, string p_str_relativa)
        {
            // The trailing separator is trimmed so that appending one cannot double it. With that
            // separator in place, a root "C:\web\site" does not also admit "C:\web\site2\...".
            string _str_raiz = Path.GetFullPath(p_str_raiz).TrimEnd(Path.DirectorySeparatorChar);
            string _str_raizPermitida = _str_raiz + Path.DirectorySeparatorChar;
            string _str_relativa = p_str_relativa;

            if (p_str_relativa.StartsWith("../images/", StringComparison.OrdinalIgnoreCase))
            {
                // Example: root "C:\web\site" and "../images/a.png" give the allowed root
                // "C:\web\" and the path "C:\web\images\a.png".
                string _str_raizUnificada = Path.GetFullPath(Path.Combine(_str_raiz, ".."));
                _str_raizPermitida = _str_raizUnificada + Path.DirectorySeparatorChar;
                _str_relativa = p_str_relativa.Substring(3);
                if (!_str_relativa.StartsWith("images/", StringComparison.OrdinalIgnoreCase))
                    throw new InvalidOperationException("La ruta de la imagen no es válida.");
            }

            string _str_ruta = Path.GetFullPath(Path.Combine(_str_raizPermitida, _str_relativa.Replace('/', Path.DirectorySeparatorChar)));
            // The check runs on the fully resolved path. So "images/../../x" under "C:\web\site"
            // resolves to "C:\web\x" and throws.
            if (!_str_ruta.StartsWith(_str_raizPermitida, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Se encontró una ruta de archivo no válida en el paquete.");

            return _str_ruta;
        }

        /// <summary>
        /// Fixed map from image keys in res_imagenes to destination paths under the site root. Keys
        /// outside it are reported and never copied. Each path's extension picks the output format.
        /// A new dictionary is built on each call.
        /// </summary>
        private static Dictionary<string, string> f_dct_obtenerRutasImagenesFENVOVEL()
        {
            return new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                { "blank", "images/interfaz/blank.bmp" },
                { "logoEmpresa", "images/interfaz/logoEmpresa.jpg" },
                { "logo", "images/interfaz/logo.png" },
                { "fenvovel", "images/interfaz/fenvovel.png" },
                { "login", "images/interfaz/login.png" }
            };
        }

        /// <summary>
        /// Returns the running site's current texts for one resource file. The embedded values for
        /// CurrentUICulture, with parent-culture fallback, are overlaid by saved overrides, and
        /// keys that exist only in configuration are added. A missing resource set gives an empty
        /// dictionary.
        /// </summary>
        private static Dictionary<string, string> f_dct_obtenerTextosFENVOVEL(string p_str_archivo)
        {
            Dictionary<string, string> _dct_resultado = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Loads App_GlobalResources by name in the current domain, where the uploaded copy was
            // never loaded, so these are the site's own resources.
            ResourceManager _obj_recursos = new ResourceManager("Resources." + p_str_archivo, Assembly.Load("App_GlobalResources"));
            ResourceSet _obj_conjunto = _obj_recursos.GetResourceSet(System.Globalization.CultureInfo.CurrentUICulture, true, true);
            if (_obj_conjunto == null)
                return _dct_resultado;

            IDictionaryEnumerator _obj_enumerador = _obj_conjunto.GetEnumerator();
            while (_obj_enumerador.MoveNext())
            {
                if (!(_obj_enumerador.Key is string) || !(_obj_enumerador.Value is string))
                    continue;

                string _str_key = (string)_obj_enumerador.Key;
                // Non-string entries are skipped, and each embedded value is replaced by its saved
                // override when one exists.
                _dct_resultado[_str_key] = Recursos.f_str_aplicarValorGuardado(p_str_archivo, _str_key, (string)_obj_enumerador.Value);
            }

            foreach (KeyValuePair<string, string> _par_valor in Recursos.f_dct_obtenerValoresGuardados())
            {
                // The prefix repeats the file + U+001F + key layout that Recursos uses for its
                // cache keys. Saved keys missing from the embedded set are added here.
                string _str_prefijo = p_str_archivo + "\u001F";
                if (!_par_valor.Key.StartsWith(_str_prefijo, StringComparison.OrdinalIgnoreCase))
                    continue;

                string _str_key = _par_valor.Key.Substring(_str_prefijo.Length);
                _dct_resultado[_str_key] = _par_valor.Value;
            }

            return _dct_resultado;
        }

        /// <summary>
        /// Compares the uploaded entries with the site's state without writing anything. Each text
        /// is classified as omitted, missing file, new, changed or equal. Each image is listed as
        /// usable or with the reason it is skipped, and each template key is listed.
        /// </summary>
        private static ResultadoMigracionRecursos f_obj_previsualizar(ArchivoMigracion p_obj_archivo)
        {
            ResultadoMigracionRecursos _obj_resultado = new ResultadoMigracionRecursos();
            _obj_resultado.m_str_nombreArchivo = p_obj_archivo.m_str_nombre;

            Dictionary<string, Dictionary<string, string>> _dct_textos = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            foreach (string _str_archivo in Recursos.f_lst_obtenerArchivosRecursos())
            {
                if (string.Equals(_str_archivo, c_str_archivoImagenes, StringComparison.OrdinalIgnoreCase))
                    continue;
                Dictionary<string, string> _dct_archivo = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                try
                {
                    _dct_archivo = f_dct_obtenerTextosFENVOVEL(_str_archivo);
                    _dct_textos[_str_archivo] = _dct_archivo;
                }
                catch (Exception) { }
            }

            foreach (ElementoTexto _obj_texto in p_obj_archivo.m_lst_textos)
            {
                // These limits repeat s_guardarTextoRecurso's checks: 1000 characters for the
                // value, 300 for "recurso:" + file + "|" + key. Example: file "res_a" and a
                // 290-character key give 14 + 290 = 304, so the entry is counted as omitted.
                if (string.IsNullOrWhiteSpace(_obj_texto.m_str_key) || (_obj_texto.m_str_valor ?? string.Empty).Length > 1000 || ("recurso:" + _obj_texto.m_str_archivo + "|" + _obj_texto.m_str_key).Length > 300)
                {
                    _obj_resultado.m_int_cantidadValoresOmitidos++;
                    _obj_resultado.m_lst_detalles.Add("Recurso omitido; la clave o el valor supera el límite permitido: " + _obj_texto.m_str_archivo + "/" + _obj_texto.m_str_key);
                    continue;
                }

                Dictionary<string, string> _dct_destino;
                if (!_dct_textos.TryGetValue(_obj_texto.m_str_archivo, out _dct_destino))
                {
                    // A text from a file the site lacks gets a detail line but increases no
                    // counter.
                    _obj_resultado.m_lst_detalles.Add("Recurso omitido; FENVOVEL NEW no tiene el archivo: " + _obj_texto.m_str_archivo);
                    continue;
                }

                string _str_valorDestino;
                if (!_dct_destino.TryGetValue(_obj_texto.m_str_key, out _str_valorDestino))
                {
                    _obj_resultado.m_int_cantidadValoresNuevos++;
                    _obj_resultado.m_lst_detalles.Add("Nuevo: " + _obj_texto.m_str_archivo + "/" + _obj_texto.m_str_key);
                }
                else if (!string.Equals(_str_valorDestino, _obj_texto.m_str_valor, StringComparison.Ordinal))
                {
                    _obj_resultado.m_int_cantidadValoresActualizados++;
                    _obj_resultado.m_lst_detalles.Add("Actualizar: " + _obj_texto.m_str_archivo + "/" + _obj_texto.m_str_key);
                }
                else
                    _obj_resultado.m_int_cantidadValoresIguales++;
            }

            Dictionary<string, string> _dct_imagenes = f_dct_obtenerRutasImagenesFENVOVEL();
            foreach (ElementoImagen _obj_imagen in p_obj_archivo.m_lst_imagenes)
            {
                // An image is usable only if its key is in the fixed map and it has decoded
                // content or a source path present in m_dct_archivos.
                if (!_dct_imagenes.ContainsKey(_obj_imagen.m_str_key))
                    _obj_resultado.m_lst_detalles.Add("Imagen omitida; FENVOVEL NEW no tiene la clave: " + _obj_imagen.m_str_key);
                else if (_obj_imagen.m_byt_contenido == null && !p_obj_archivo.m_dct_archivos.ContainsKey(_obj_imagen.m_str_rutaOrigen))
                    _obj_resultado.m_lst_detalles.Add("Imagen omitida; no está incluida en el archivo: " + _obj_imagen.m_str_key);
                else
                    _obj_resultado.m_lst_detalles.Add("Imagen: " + _obj_imagen.m_str_key + " -> " + _dct_imagenes[_obj_imagen.m_str_key]);
            }

            foreach (string _str_archivo in p_obj_archivo.m_dct_archivos.Keys)
                if (_str_archivo.StartsWith("plantillas/", StringComparison.OrdinalIgnoreCase)) _obj_resultado.m_lst_detalles.Add("Plantilla: " + _str_archivo);

            return _obj_resultado;
        }

        /// <summary>
        /// Read-only preview: it reads and validates the upload and returns the comparison, but
        /// changes no files or configuration.
        /// </summary>
        public static ResultadoMigracionRecursos f_obj_previsualizar(byte[] p_byt_archivo, string p_str_extension, string p_str_nombreArchivo)
        {
            return f_obj_previsualizar(f_obj_leerArchivo(p_byt_archivo, p_str_extension, p_str_nombreArchivo));
        }

        /// <summary>
        /// Runs in order: read, preview, copy files, save texts. The returned object is the
        /// preview's result, so its text counters describe the state before saving, while the image
        /// and template counters are added during the copy.
        /// </summary>
        public static ResultadoMigracionRecursos f_obj_aplicar(byte[] p_byt_archivo, string p_str_extension, string p_str_nombreArchivo, string p_str_uid, int p_int_idUsuario, string p_str_rutaSitio)
        {
            ArchivoMigracion _obj_archivo = f_obj_leerArchivo(p_byt_archivo, p_str_extension, p_str_nombreArchivo);
            ResultadoMigracionRecursos _obj_resultado = f_obj_previsualizar(_obj_archivo);
            f_s_copiarArchivos(_obj_archivo, p_str_rutaSitio, f_dct_obtenerRutasImagenesFENVOVEL(), _obj_resultado);

            // Only files that exist in the running site's App_GlobalResources are accepted for
            // saving.
            HashSet<string> _set_archivosValidos = new HashSet<string>(Recursos.f_lst_obtenerArchivosRecursos(), StringComparer.OrdinalIgnoreCase);
            Dictionary<string, Dictionary<string, string>> _dct_textosFENVOVEL = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            // Loads each referenced site file's current texts once. Exceptions here are not
            // caught, so they propagate after the image and template files have already been
            // written.
            foreach (ElementoTexto _obj_texto in _obj_archivo.m_lst_textos)
            {
                if (!_set_archivosValidos.Contains(_obj_texto.m_str_archivo) ||
                    _dct_textosFENVOVEL.ContainsKey(_obj_texto.m_str_archivo) ||
                    string.Equals(_obj_texto.m_str_archivo, c_str_archivoImagenes, StringComparison.OrdinalIgnoreCase))
                    continue;
                _dct_textosFENVOVEL[_obj_texto.m_str_archivo] = f_dct_obtenerTextosFENVOVEL(_obj_texto.m_str_archivo);
            }

            foreach (ElementoTexto _obj_texto in _obj_archivo.m_lst_textos)
            {
                if (!_set_archivosValidos.Contains(_obj_texto.m_str_archivo))
                    continue;
                // Entries breaking the length limits are skipped silently here; the preview has
                // already reported them.
                if (string.IsNullOrWhiteSpace(_obj_texto.m_str_key) || (_obj_texto.m_str_valor ?? string.Empty).Length > 1000 || ("recurso:" + _obj_texto.m_str_archivo + "|" + _obj_texto.m_str_key).Length > 300)
                    continue;

                Dictionary<string, string> _dct_destino;
                string _str_valorDestino;
                // A text is saved only when its key is new or its value differs by ordinal
                // comparison. The comparison uses the snapshot taken above, not values saved
                // earlier in this loop.
                if (_dct_textosFENVOVEL.TryGetValue(_obj_texto.m_str_archivo, out _dct_destino) &&
                    (!_dct_destino.TryGetValue(_obj_texto.m_str_key, out _str_valorDestino) ||
                    !string.Equals(_str_valorDestino, _obj_texto.m_str_valor, StringComparison.Ordinal)))
                    Recursos.s_guardarTextoRecurso(_obj_texto.m_str_archivo, _obj_texto.m_str_key, _obj_texto.m_str_valor, p_str_uid, p_int_idUsuario);
            }

            return _obj_resultado;
        }

        /// <summary>
        /// Writes each mapped image and each "plantillas/" file under the site root. Existing files
        /// are never overwritten. A destination reached twice in one run is written only once, and
        /// counters rise only after a successful write.
        /// </summary>
        private static void f_s_copiarArchivos(ArchivoMigracion p_obj_archivo, string p_str_rutaSitio, Dictionary<string, string> t_dct_rutasDestino, ResultadoMigracionRecursos p_obj_resultado)
        {
            HashSet<string> _set_rutasDestino = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (ElementoImagen _obj_imagen in p_obj_archivo.m_lst_imagenes)
            {
                string _str_relativa;
                if (!t_dct_rutasDestino.TryGetValue(_obj_imagen.m_str_key, out _str_relativa))
                    continue;

                byte[] _byt_contenido;
                if (_obj_imagen.m_byt_contenido != null)
                    _byt_contenido = f_byt_convertirImagen(_obj_imagen.m_byt_contenido, Path.GetExtension(_str_relativa));
                else if (p_obj_archivo.m_dct_archivos.TryGetValue(_obj_imagen.m_str_rutaOrigen, out _byt_contenido))
                    _byt_contenido = f_byt_convertirImagen(_byt_contenido, Path.GetExtension(_str_relativa));
                else
                    continue;

                string _str_ruta = f_str_rutaSegura(p_str_rutaSitio, _str_relativa);
                // HashSet.Add returns false for a path already handled, so the first image mapped
                // to a destination wins.
                if (File.Exists(_str_ruta) || !_set_rutasDestino.Add(_str_ruta))
                    continue;

                // CreateDirectory does nothing when the folder exists and creates any missing
                // parent folders.
                Directory.CreateDirectory(Path.GetDirectoryName(_str_ruta));
                try
                {
                    // FileMode.CreateNew fails if the file appears after the File.Exists check, so
                    // another writer's file is never replaced.
                    using (FileStream _obj_archivo = new FileStream(_str_ruta, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        _obj_archivo.Write(_byt_contenido, 0, _byt_contenido.Length);
                    p_obj_resultado.m_int_cantidadImagenesAgregadas++;
                }
                catch (IOException)
                {
                    // The IOException is ignored only when the file now exists, meaning another
                    // writer got there first. Any other I/O failure is rethrown.
                    if (!File.Exists(_str_ruta)) throw;
                }
            }

            foreach (KeyValuePair<string, byte[]> par_plantilla in p_obj_archivo.m_dct_archivos)
            {
                // Template contents are written byte for byte, with no conversion, under the same
                // no-overwrite and path-confinement rules as images.
                if (!par_plantilla.Key.StartsWith("plantillas/", StringComparison.OrdinalIgnoreCase)) continue;
                string ruta_plantilla = f_str_rutaSegura(p_str_rutaSitio, par_plantilla.Key);
                if (File.Exists(ruta_plantilla)) continue;
                Directory.CreateDirectory(Path.GetDirectoryName(ruta_plantilla));
                try
                {
                    using (FileStream archivo_plantilla = new FileStream(ruta_plantilla, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                        archivo_plantilla.Write(par_plantilla.Value, 0, par_plantilla.Value.Length);
                    p_obj_resultado.m_int_cantidadPlantillasAgregadas++;
                }
                catch (IOException) { if (!File.Exists(ruta_plantilla)) throw; }
            }
        }
    }
}
