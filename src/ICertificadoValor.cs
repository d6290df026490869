/*
 * Declares access to certificate values, with the lookup, listing, add, update and delete shape of
 * ICertificado plus an ArchivoModel lookup by id, a filtered consultation over a list of
 * CertificadoValorConsultaTabla, ZIP generation from the same filters, and calls that take an
 * ArchivoBaseModel.
 */
using Newtonsoft.Json.Linq;
using samm_logica;
using System;
using System.Collections.Generic;
using capadatos;
using capadatos.samm_datos;
using renrevan.Modelos.Utilitario;
using System.Data;

namespace renrevan
{
    public interface ICertificadoValor
    {
        equ_certificadoValor f_obj_consultarCertificadoValor(int id);
        ArchivoModel f_obj_consultarCertificadoValorArchivo(int id);
        List<equ_certificadoValor> f_obj_consultarCertificadoValores();
        JArray f_jar_consultarCertificadoValores();
        /// <summary>
        /// Filter, fields and order each default to empty strings.
        /// </summary>
        DataTable f_dtt_consultarCertificadoValores(string p_str_filtro = "", string p_str_campos = "", string p_str_orden = "");
        /// <summary>
        /// Both emission dates are DateTime?, so either bound can be null; paging uses p_int_pagina
        /// and p_int_tamanoPagina together with the p_bol_paginar flag.
        /// </summary>
        DataTable f_dtt_consultarCertificadoValoresConsulta(List<CertificadoValorConsultaTabla> p_lst_tablas, DateTime? p_dat_fechaEmisionDesde, DateTime? p_dat_fechaEmisionHasta, string p_str_certificado, string p_str_estadoCertificado, int p_int_pagina, int p_int_tamanoPagina, bool p_bol_paginar);
        /// <summary>
        /// Takes the same filters as the consultation above but no paging parameters, and returns
        /// an ArchivoModel.
        /// </summary>
        ArchivoModel f_obj_generarZipCertificadoValoresConsulta(List<CertificadoValorConsultaTabla> p_lst_tablas, DateTime? p_dat_fechaEmisionDesde, DateTime? p_dat_fechaEmisionHasta, string p_str_certificado, string p_str_estadoCertificado);
        string f_str_actualizarCertificadoValor(JObject p_job_certificadoValor, out equ_certificadoValor p_obj_certificadoValor);
        string f_str_actualizarCertificadoValor(equ_certificadoValor p_obj_certificadoValor);
        /// <summary>
        /// Three overloads share this name: JObject with an out entity, the entity alone, and
        /// JObject with an out entity plus an ArchivoBaseModel.
        /// </summary>
        string f_str_agregarCertificadoValor(JObject p_job_certificadoValor, out equ_certificadoValor p_obj_certificadoValor);
        string f_str_agregarCertificadoValor(equ_certificadoValor p_obj_certificadoValor);
        string f_str_agregarCertificadoValor(JObject jObject, out equ_certificadoValor t_obj_certificadoValor, ArchivoBaseModel p_obj_archivo);
        /// <summary>
        /// Takes an int id and an ArchivoBaseModel, with no JObject or entity argument.
        /// </summary>
        string f_str_upserCertificadoValor(int id, ArchivoBaseModel p_obj_archivo);
        string f_str_eliminarCertificadoValor(int id);
        string f_str_nombreArchivoCertificado(int p_int_idCertificadoValor);
    }
}
