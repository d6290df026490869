/*
 * Tracks which user, called an executor, is attached to a file and whether that executor has
 * reviewed or approved it, using the data-layer class pro_ejecutores_archivo. User names are
 * turned into ids with Usuario.f_int_obtenerID, and a result of 0 is treated as an unknown user.
 * Where a write depends on a file, the file's existence is checked against gen_archivo first.
 * Writes return respuesta.ok or respuesta.fallo joined with "|" to an id or a message, while the
 * listing methods return DataTables built from string filters. The ISeguimientoArchivo members are
 * explicit implementations that forward to the private methods.
 */
using capadatos;
using System;
using System.Data;
using samm_logica;
using System.Data.Common;
using capadatos.samm_datos;

namespace renrevan
{
    class EjecutorArchivo : ISeguimientoArchivo
    {
        private String eid;
        private int id_usuarioActual;

        public EjecutorArchivo(int id_usuarioActual, String eid)
        {
            this.eid = eid;

            this.id_usuarioActual = id_usuarioActual;
        }

        private static String fp_str_escaparComillas(String p_str_valor)
        {
            return p_str_valor == null ? null : p_str_valor.Replace("'", "''");
        }

        #region Concerniente al ejecutor de un documento

        /// <summary>
        /// The user is resolved before the file is checked, so an unknown user is reported even
        /// when the file is also missing. The insert runs only when both checks pass. On success
        /// the method returns the file id, not the id of the new link row.
        /// </summary>
        private String fp_str_agregarRevisorAlArchivo(int p_int_idArchivo, String p_str_usuario)
        {
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();

            String res = "";
            // Created before the checks with the current user's id. It is filled in and inserted
            // only on the success path.
            capadatos.samm_datos.pro_ejecutores_archivo ejearch =
                new capadatos.samm_datos.pro_ejecutores_archivo(id_usuarioActual);
            Usuario Iusu = new Usuario();
            int id_usuario = Iusu.f_int_obtenerID(p_str_usuario);

            // An id of 0 from the lookup means the user name was not found.
            if (id_usuario == 0)
            {
                res = "el usuario no se encuentra registrado";
            }
            else if (capadatos.samm_datos.gen_archivo.f_dttgen_archivos("id ='" + p_int_idArchivo + "'", "", "", eid).Rows.Count > 0)
            {
                ejearch.a_int_id_archivo = p_int_idArchivo;
                ejearch.a_int_id_ejecutores = id_usuario;
                // The insert receives the license, eid and null as its third argument.
                res = ejearch.f_strInsertar(IL.f_str_obtenerLicencia(false), eid, null);
            }
            else
            {
                res = "no se encuentra el archivo";
            }

            if (res.Equals(""))
            {
                res = respuesta.ok + "|" + p_int_idArchivo;
            }
            else
            {
                res = respuesta.fallo + "|" + res;
            }

            return res;

        }

        /// <summary>
        /// Lists the rows of one executor that are not yet reviewed. If the user is unknown, id 0
        /// goes into the filter, which matches only rows whose executor id is 0.
        /// </summary>
        private DataTable fp_dtt_listadoArchivosSinRevisar(String p_str_usuario)
        {
            Usuario Iusu = new Usuario();
            return capadatos.samm_datos.pro_ejecutores_archivo.f_dttpro_ejecutores_archivos(
                "[id_ejecutores] = '" + Iusu.f_int_obtenerID(p_str_usuario) + "'" +
                "and [revisado] = 0"
                , "", "", eid);
        }

        /// <summary>
        /// Narrows the unreviewed list to one file and one table. The file id comes from
        /// Archivo.f_int_obtenerID applied to the object id as text, and only the table name needs
        /// quote escaping because the other two values are ints.
        /// </summary>
        private DataTable fp_dtt_listadoArchivosSinRevisar(String p_str_usuario, int p_int_idObjeto, String p_str_tabla)
        {
            Archivo Iarch = new Archivo();
            int idarchivo = Iarch.f_int_obtenerID(p_int_idObjeto.ToString());
            Usuario Iusu = new Usuario();
            int id_usuario = Iusu.f_int_obtenerID(p_str_usuario);

            return capadatos.samm_datos.pro_ejecutores_archivo.f_dttpro_ejecutores_archivos(
                "[id_ejecutores] ='" + id_usuario + "'" +
                "and [id_archivo]='" + idarchivo + "'" +
                "and [gen_archivo_tabla] = '" + fp_str_escaparComillas(p_str_tabla) + "'" +
                "and [revisado] = 0"
                , ""
                , "",
                eid);
        }

        /// <summary>
        /// Checks that the file exists and then that the user exists, and each early return is
        /// already formatted as fallo|message. The user id serves only that check: the update
        /// targets the link row p_int_idEjecutorArchivo whoever the user is. On success the result
        /// carries the file id.
        /// </summary>
        private String fp_str_revisarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, String p_str_usuario)
        {
            String res = "";
            int id_usuario = new Usuario().f_int_obtenerID(p_str_usuario);


            if (capadatos.samm_datos.gen_archivo.f_dttgen_archivos(
                "id ='" + p_int_idArchivo + "'", "", "", eid).Rows.Count == 0)
            {
                res = respuesta.fallo + "|" + "no existe el archivo";
                return res;
            }

            if (id_usuario == 0)
            {
                res = respuesta.fallo + "|" + "no existe el usuario";
                return res;
            }


            // The row is loaded by its own id with the current user. Only revisado is set before
            // the update, so approval is left as it was.
            capadatos.samm_datos.pro_ejecutores_archivo ejearch =
                new capadatos.samm_datos.pro_ejecutores_archivo(p_int_idEjecutorArchivo, id_usuarioActual);
            ejearch.a_bol_revisado = true;

            res = ejearch.f_strActualizar();
            if (res.Equals(""))
            {
                res = respuesta.ok + "|" + p_int_idArchivo;

            }
            else
            {
                res = respuesta.fallo + "|" + res;
            }


            return res;

        }

        /// <summary>
        /// Same checks and flow as the review method, but it sets aprobado and leaves revisado
        /// alone, and its missing-file text reads el archivo no existe.
        /// </summary>
        private String fp_str_aprobarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, String p_str_usuario)
        {
            String res = "";
            int id_usuario = new Usuario().f_int_obtenerID(p_str_usuario);

            if (capadatos.samm_datos.gen_archivo.f_dttgen_archivos(
                "id ='" + p_int_idArchivo + "'", "", "", eid).Rows.Count == 0)
            {
                res = respuesta.fallo + "|" + "el archivo no existe";
                return res;
            }


            if (id_usuario == 0)
            {
                res = respuesta.fallo + "|" + "no existe el usuario";
                return res;
            }

            capadatos.samm_datos.pro_ejecutores_archivo ejearch =
                new capadatos.samm_datos.pro_ejecutores_archivo(p_int_idEjecutorArchivo, id_usuarioActual);
            // Approval is recorded without requiring revisado to be true first.
            ejearch.a_bol_aprobado = true;



            res = ejearch.f_strActualizar();
            if (res.Equals(""))
            {
                res = respuesta.ok + "|" + p_int_idArchivo;

            }
            else
            {
                res = respuesta.fallo + "|" + res;

            }


            return res;
        }

        /// <summary>
        /// Builds the same executor, file and table filter as the unreviewed overload but without
        /// the revisado condition, so reviewed rows are included. The explicit column list goes in
        /// the third argument of the data-layer call.
        /// </summary>
        private DataTable fp_dtt_listadoArchivosElemento(String p_str_usuario, int p_int_idObjeto, String p_str_tabla)
        {
            Archivo Iarch = new Archivo();
            int idarchivo = Iarch.f_int_obtenerID(p_int_idObjeto.ToString());
            Usuario Iusu = new Usuario();
            int id_usuario = Iusu.f_int_obtenerID(p_str_usuario);

            return capadatos.samm_datos.pro_ejecutores_archivo.f_dttpro_ejecutores_archivos(
                "[id_ejecutores] ='" + id_usuario + "'" +
                "and [id_archivo]='" + idarchivo + "'" +
                "and [gen_archivo_tabla] = '" + fp_str_escaparComillas(p_str_tabla) + "'",
                "",
                "ejecutor_archivo" +
                ",revisado" +
                ",aprobado" +
                ",fecha_revision" +
                ",fecha_aprobacion" +
                ",id_archivo" +
                ", gen_archivo_archivo" +
                ",gen_archivo_archivo_codigo" +
                ",gen_archivo_tabla" +
                ", gen_archivo_idObjeto" +
                ", gen_archivo_descripcion" +
                ",gen_archivo_esPrincipal" +
                ",id_ejecutores" +
                ", pro_ejecutores_ejecutores" +
                ",pro_ejecutores_costo" +
                ",pro_ejecutores_id_usuario",
                eid
                );
        }

        /// <summary>
        /// Reassigns the file and executor of an existing link row without first checking that the
        /// row, file or executor exist. Any failure surfaces as the data layer's message. On
        /// success the result carries the link row id.
        /// </summary>
        private String fp_str_editarEjecutorArchivo(int id_ejecutorArchivo, int p_int_idArchivo, int p_int_ejecutor)
        {
            String res = "";

            capadatos.samm_datos.pro_ejecutores_archivo ejearch =
                new capadatos.samm_datos.pro_ejecutores_archivo(id_ejecutorArchivo, id_usuarioActual);
            ejearch.a_int_id_archivo = p_int_idArchivo;
            ejearch.a_int_id_ejecutores = p_int_ejecutor;

            res = ejearch.f_strActualizar();
            if (res.Equals(""))
            {
                res = respuesta.ok + "|" + ejearch.a_int_id;
            }
            else
            {
                res = respuesta.fallo + "|" + res;
            }


            return res;
        }
        #endregion


        #region ISeguimiento Archivo    

        /// <summary>
        /// Interface members below only forward to the private methods above.
        /// </summary>
        String ISeguimientoArchivo.f_str_agregarRevisorAlArchivo(int p_int_idArchivo, String p_str_usuario)
        {
            return fp_str_agregarRevisorAlArchivo(p_int_idArchivo, p_str_usuario);
        }

        DataTable ISeguimientoArchivo.f_dtt_listadoArchivosSinRevisar(String p_str_usuario)
        {
            return fp_dtt_listadoArchivosSinRevisar(p_str_usuario);
        }


        /// <summary>
        /// Forwards to the three-argument overload of the unreviewed listing.
        /// </summary>
        DataTable ISeguimientoArchivo.f_dtt_listadoArchivosSinRevisar(String p_str_usuario, int p_int_idObjeto, String p_str_tabla)
        {

            return fp_dtt_listadoArchivosSinRevisar(p_str_usuario, p_int_idObjeto, p_str_tabla);
        }


        String ISeguimientoArchivo.f_str_revisarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, String p_str_usuario)
        {
            return fp_str_revisarArchivoPorEjecutor(p_int_idEjecutorArchivo, p_int_idArchivo, p_str_usuario);
        }

        String ISeguimientoArchivo.f_str_aprobarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, String p_str_usuario)
        {
            return fp_str_aprobarArchivoPorEjecutor(p_int_idEjecutorArchivo, p_int_idArchivo, p_str_usuario);
        }
        DataTable ISeguimientoArchivo.f_dtt_listadoArchivosElemento(String p_str_usuario, int p_int_idObjeto, String p_str_tabla)
        {
            return fp_dtt_listadoArchivosElemento(p_str_usuario, p_int_idObjeto, p_str_tabla);
        }

        /// <summary>
        /// Forwards unchanged; this method itself adds no checks.
        /// </summary>
        string ISeguimientoArchivo.f_str_editarEjecutorArchivo(int id_ejecutorArchivo, int p_int_idArchivo, int p_int_ejecutor)
        {
            return fp_str_editarEjecutorArchivo(id_ejecutorArchivo, p_int_idArchivo, p_int_ejecutor);
        }
        #endregion

    }
}
