/*
 * Resolves currencies by abbreviation and updates the exchange rate of a configured currency at
 * most once a day. The currency id comes from the active 'superfinancieraTrm' setting in module
 * 'general', and the rate itself is supplied by the caller as text.
 */
using System;
using System.Collections;
using System.Data;
using capadatos;
using samm_datos = capadatos.samm_datos;

using System.Data.SqlClient;
using System.Data.Odbc;
namespace renrevan
{
    class Moneda:InterpreteId, IMoneda
    {
        #region variables globales
        private String eid;
        private String uid;
        private int id_usuarioActual;
        #endregion
        #region Constructores
        

        public Moneda(Int32 id_usuarioActual, String eid)
        {
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        public Moneda(Int32 id_usuarioActual, String eid, String uid)
        {
            this.uid = uid;
            this.eid = eid;
            this.id_usuarioActual = id_usuarioActual;
        }
        #endregion
        #region metodos InterpreteMoneda
        public ArrayList f_lis_obtenerID(ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }
        public ArrayList f_lis_obtenerIdentificador(ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Looks up the id of the gen_moneda row whose abbreviatura equals the identifier.
        /// </summary>
        public int f_int_obtenerID(string identificador) { return new ConsultaBD().f_int_buscarValor("abreviatura", identificador, "gen_moneda"); }
        public string f_str_obtenerIdentificador(int ID){throw new NotImplementedException();}
        #endregion
        /// <summary>
        /// Metodo para cambio de TRM atumátical con respecto a la SuperFinaciera
        /// </summary>
        /// <param name="trm">El parametro es necesario ya que la consulta se realiza a parte del metodo</param>
        public string f_str_cambioTrm(string trm)
        {
            // Stays empty when the setting is missing, its valor is not positive, or today's
            // update has already run. Otherwise it holds the text returned by the update.
            string respuesta = "";
            DataTable dttConfig = samm_datos.gen_config.f_dttgen_configes("config = 'superfinancieraTrm' and modulo = 'general' and  active = 1", "", "", this.eid);
            if (dttConfig.Rows.Count > 0)
            {
                if (Convert.ToInt32(dttConfig.Rows[0]["valor"]) > 0)
                {
                    // Style 120 gives "yyyy-MM-dd HH:mi:ss", and the first 10 characters are
                    // compared with today's date. A row found here means the currency was already
                    // modified today, so the update is skipped.
                    DataTable dttMoneda = samm_datos.gen_moneda.f_dttgen_monedas("id = " + dttConfig.Rows[0]["valor"]?.ToString() + " and active = 1  and CONVERT(VARCHAR(10),fechaModificacion,120) = '" + DateTime.Now.ToString("yyyy-MM-dd").ToString() + "'", "", "", this.eid);
                    if (dttMoneda.Rows.Count == 0)
                    {
                        samm_datos.gen_moneda obj_moneda = new samm_datos.gen_moneda(Convert.ToInt32(dttConfig.Rows[0]["valor"]), this.id_usuarioActual);
                        obj_moneda.a_dbl_cambio = Convert.ToDouble(trm);
                        respuesta = obj_moneda.f_strActualizar(null);
                    }
                }
            }
            return respuesta;
        }
    }
}
