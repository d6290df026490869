/*
 * Creates, edits, queries and deactivates deliverables through the data-layer class
 * pro_entregable. Creation is refused when a deliverable with the same Nombre already exists, and
 * editing and deactivation first check that the id exists. Planned and real values arrive as
 * double and are stored as int through Convert.ToInt32. Create and deactivate return
 * respuesta.ok|id or respuesta.fallo|message, whereas edit returns the data layer's text or its
 * own message without a prefix. A successful deactivation also clears related rows through
 * Aplicacion.s_eliminarDatosDeIntermedias for pro_entregable.
 */
using capadatos;
using System;
using System.Data;
using samm_logica;
using System.Data.Common;
using capadatos.samm_datos;

namespace renrevan
{
    class Entregable : IEntregable
    {
        private String eid;
        private int id_usuarioActual;
        #region entregable
        public Entregable(int id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }

        private static String fp_str_escaparComillas(String p_str_valor)
        {
            return p_str_valor == null ? null : p_str_valor.Replace("'", "''");
        }

        #region ProyectoEntregable
        /// <summary>
        /// Uniqueness is checked on Nombre alone, with no active condition. A duplicate returns the
        /// plain text El entregable ya existe, without the fallo prefix that insert errors get.
        /// </summary>
        String fp_str_CrearProyectoEntregable(String p_str_entregable
            , String p_str_entregable_codigo
            , String p_str_Nombre
            , String p_str_Producto

, DateTime p_dat_fechaPlaneada
, DateTime p_dat_fechaProyectada
, DateTime p_dat_fechaReal
, bool p_bol_esExterno
, double p_dbl_porcentajePlaneado
, double p_dbl_valorPlaneado
, double p_dbl_porcentajeReal
, double p_dbl_valorReal
            )
        {
            String res = "";
            if (fp_dtt_ConsultarEntregable("Nombre='" + fp_str_escaparComillas(p_str_Nombre) + "'", "", "").Rows.Count == 0)
            {

                ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();

                {
                    pro_entregable entreg = new pro_entregable(id_usuarioActual);
                    entreg.a_str_entregable = p_str_entregable;
                    entreg.a_str_entregable_codigo = p_str_entregable_codigo;
                    entreg.a_str_Nombre = p_str_Nombre;
                    entreg.a_str_Producto = p_str_Producto;

                    entreg.a_dat_fechaPlaneada = p_dat_fechaPlaneada;
                    entreg.a_dat_fechaProyectada = p_dat_fechaProyectada;
                    entreg.a_dat_fechaReal = p_dat_fechaReal;
                    entreg.a_bol_esExterno = p_bol_esExterno;
                    entreg.a_dbl_porcentajePlaneado = p_dbl_porcentajePlaneado;
                    // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5
                    // becomes 2 and 3.5 becomes 4. A value outside the int range throws
                    // OverflowException.
                    entreg.a_int_valorPlaneado = Convert.ToInt32(p_dbl_valorPlaneado);
                    entreg.a_dbl_porcentajeReal = p_dbl_porcentajeReal;
                    entreg.a_int_valorReal = Convert.ToInt32(p_dbl_valorReal);
                    res = entreg.f_strInsertar(IL.f_str_obtenerLicencia(false), eid);
                    if (res.Equals(""))
                    {
                        res = respuesta.ok + "|" + entreg.a_int_id;

                    }
                    else
                    {
                        res = respuesta.fallo + "|" + res;
                    }
                }
            }
            else
            {
                res = "El entregable ya existe";

            }
            return res;
        }
        /// <summary>
        /// Parameters arrive as (filtro, campos, orden) and are passed to the data layer as
        /// (filtro, orden, campos).
        /// </summary>
        System.Data.DataTable fp_dtt_ConsultarEntregable(String filtro, String campos, String orden)
        {

            return capadatos.samm_datos.pro_entregable.f_dttpro_entregables(filtro, orden, campos, eid);

        }

        /// <summary>
        /// Loads the deliverable by id and overwrites every field. It returns the update's own
        /// text, which is empty on success, or No existe el entregable, with no ok or fallo prefix.
        /// </summary>
        string fp_str_editarproyectoentregable(int p_int_id, String p_str_entregable, String p_str_entregable_codigo, String p_str_Nombre, String p_str_Producto,
DateTime p_dat_fechaPlaneada, DateTime p_dat_fechaProyectada, DateTime p_dat_fechaReal, bool p_bol_esExterno,
double p_dbl_porcentajePlaneado,
            double p_dbl_valorPlaneado,
            double p_dbl_porcentajeReal,
            double p_dbl_valorReal)
        {
            String res = "";
            if (fp_dtt_ConsultarEntregable("id=" + p_int_id, "", "").Rows.Count > 0)
            {
                ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
                {
                    pro_entregable en = new pro_entregable(p_int_id, id_usuarioActual);
                    en.a_str_entregable = p_str_entregable;
                    en.a_str_entregable_codigo = p_str_entregable_codigo;
                    en.a_str_Nombre = p_str_Nombre;
                    en.a_str_Producto = p_str_Producto;
                    en.a_dat_fechaPlaneada = p_dat_fechaPlaneada;
                    en.a_dat_fechaProyectada = p_dat_fechaProyectada;
                    en.a_dat_fechaReal = p_dat_fechaReal;
                    en.a_bol_esExterno = p_bol_esExterno;
                    en.a_dbl_porcentajePlaneado = p_dbl_porcentajePlaneado;
                    en.a_int_valorPlaneado = Convert.ToInt32(p_dbl_valorPlaneado);
                    en.a_dbl_porcentajeReal = p_dbl_porcentajeReal;
                    en.a_int_valorReal = Convert.ToInt32(p_dbl_valorReal);
                    
                    res = en.f_strActualizar();
                }
            }
            else
            {
                res = "No existe el entregable";
            }

            return res;

        }
        String fp_str_Desactivar(int p_int_id)
        {
            // A local rather than a field. It stays null when the id is missing, but then res is
            // non-empty and the branch that reads its id is not reached.
            pro_entregable t_obj = null;
            ILicencia IL = FabricaLicencia.f_obj_obtenerLicencia();
            {
                String res = "";
                if (fp_dtt_ConsultarEntregable("id=" + p_int_id, "", "").Rows.Count > 0)
                {

                    t_obj = new pro_entregable(p_int_id, id_usuarioActual);
                    t_obj.a_bol_active = false;
                    res = t_obj.f_strActivar();

                }
                else
                {
                    res = "El recurso no existe";
                }
                if (!res.Equals(""))
                {
                    res = respuesta.fallo + "|" + res;

                }
                else
                {
                    res = respuesta.ok + "|" + t_obj.a_int_id;
                    // Clearing related rows runs only after the deactivation succeeded.
                    samm_logica.Aplicacion.s_eliminarDatosDeIntermedias("pro_entregable", p_int_id, id_usuarioActual, eid);
                }
                return res;
            }


        }
        #endregion
        #endregion

        #region InterID
        public System.Data.DataTable f_dtt_ConsultarEntregable(String filtro, String campos, String orden)
        {

            return fp_dtt_ConsultarEntregable(filtro, campos, orden);

        }

        /// <summary>
        /// The int value arguments convert implicitly to double, and the private method's
        /// Convert.ToInt32 turns them back into the same ints.
        /// </summary>
        public string f_str_EditarEntregable(int id_entregable, String p_str_entregable, String p_str_entregable_codigo, String p_str_Nombre, String p_str_Producto
,
DateTime p_dat_fechaPlaneada,
DateTime p_dat_fechaProyectada,
DateTime p_dat_fechaReal,
 bool p_bol_esExterno,
double p_dbl_porcentajePlaneado,
            int p_int_valorPlaneado,
            double p_dbl_porcentajeReal,
            int p_int_valorReal)
        {
            return fp_str_editarproyectoentregable(id_entregable, p_str_entregable, p_str_entregable_codigo, p_str_Nombre, p_str_Producto, p_dat_fechaPlaneada,
p_dat_fechaProyectada, p_dat_fechaReal, p_bol_esExterno, p_dbl_porcentajePlaneado
, p_int_valorPlaneado,
p_dbl_porcentajeReal,
p_int_valorReal);
        }

        public int f_int_obtenerID(String identificador)
        {

            // Looks up the id by matching entregable_codigo in pro_entregable.
            return new ConsultaBD().f_int_buscarValor("entregable_codigo", identificador, "pro_entregable");

        }

        public string f_str_CrearProyectoEntregable(string p_str_entregable, string p_str_entregable_codigo, string p_str_Nombre, string p_str_Producto, DateTime p_dat_fechaPlaneada, DateTime p_dat_fechaProyectada, DateTime p_dat_fechaReal, bool p_bol_esExterno, double p_dbl_porcentajePlaneado, double p_dbl_valorPlaneado, double p_dbl_porcentajeReal, double p_dbl_valorReal)
        {
            return fp_str_CrearProyectoEntregable(p_str_entregable, p_str_entregable_codigo, p_str_Nombre, p_str_Producto,
            p_dat_fechaPlaneada, p_dat_fechaProyectada, p_dat_fechaReal, p_bol_esExterno, p_dbl_porcentajePlaneado,
            p_dbl_valorPlaneado,
            p_dbl_porcentajeReal,
            p_dbl_valorReal);
        }

        /// <summary>
        /// The double overload, whose values are rounded to int by the private method.
        /// </summary>
        public string f_str_EditarEntregable(int p_int_id, string p_str_entregable, string p_str_entregable_codigo, string p_str_Nombre, string p_str_Producto, DateTime p_dat_fechaPlaneada, DateTime p_dat_fechaProyectada, DateTime p_dat_fechaReal, bool p_bol_esExterno, double p_dbl_porcentajePlaneado, double p_dbl_valorPlaneado, double p_dbl_porcentajeReal, double p_dbl_valorReal)
        {
            return fp_str_editarproyectoentregable(p_int_id,p_str_entregable, p_str_entregable_codigo, p_str_Nombre, p_str_Producto, p_dat_fechaPlaneada,
p_dat_fechaProyectada, p_dat_fechaReal, p_bol_esExterno, p_dbl_porcentajePlaneado
, p_dbl_valorPlaneado,
p_dbl_porcentajeReal,
p_dbl_valorReal);
        }

        public string f_str_Desactivar(int p_int_id)
        {
            return fp_str_Desactivar(p_int_id);
        }


        #endregion
    }
}
