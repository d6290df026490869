using _capaDatos = capadatos.samm_datos;
using System;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;

namespace renrevan
{
    /// <summary>
    /// Shared services across document types: states, flows, priorities, subtypes and item quantity
    /// recalculation.
    /// </summary>
    public interface IDocumentoServicio
    {
        /// <summary>
        /// Filters by subtype code and state code, returning a DataSet rather than a DataTable.
        /// </summary>
        DataSet f_dts_documentosAEnviar(string p_str_subtipoDocumentoCodigo , string p_str_estadoTipoDocumentoCodigo);

        /// <summary>
        /// Método que devuelve una lista de campos obligatorios y opcionales filtrados por el subtipo documento del documneto
        /// </summary>
        /// <param name="p_int_idSubtipo">id del subtipo documento </param>
        /// <returns>Lista de campos requeridos</returns>
        Newtonsoft.Json.Linq.JObject f_job_listarCamposXSubtipo(int p_int_idSubtipo, List<KeyValuePair<string, string>> p_lst_filtrosDinamicos);

         /// <summary>
         /// Modifica las cantidades de ejecutados o planeados desde los campos de cantidad ingresados, validando la regla de items de origen
         /// </summary>
         /// <param name="t_obj_itemDocumento">Item del documento que se modificara sus cantidades</param>
         /// <param name="p_int_replicarItems">Indicador si se va a replicar los items deacuerdo a los items de origen</param>
         /// <param name="p_int_replicarItemsActividades">Indicador si se va a replicar los items de actividades deacuerdo a los items de origen</param>
         /// <param name="p_bol_modificarCantidades">Indica si se modifican las cantidades de los items, se utilizara en caso que se realicen liquidaciones y se requiere pasar la cantidad del ejecutado al planeado</param>
         /// <param name="p_tipoPreliquidacion">Indicador del tipo de preliquidacion que recibe el documento(Tiempo,Cantidad)</param>
         /// <param name="p_dbl_trm">TRM del tercero</param>
        void f_actualizarEjecutadosYPlaneados(ref _capaDatos.doc_itemDocumento t_obj_itemDocumento, samm_logica.enu_replicarItems p_int_replicarItems, samm_logica.enu_replicarItems p_int_replicarItemsActividades, samm_logica.enu_tipoPreliquidacion p_tipoPreliquidacion, double p_dbl_trm, bool p_bol_modificarCantidades);

        /// <summary>
        /// Construye los subtotales, nuevamente valora las cantidades &lt;!Se debe actualizar cuando los campos /&gt; Ademas asigna los descuentos 
        /// </summary>
        /// <param name="p_obj_itemdocumento">Item documento a modificar </param>
        void f_subtotales(ref _capaDatos.doc_itemDocumento p_obj_itemdocumento, int p_int_idTipoDocumento);

        /// <summary>
        /// Changes state on the passed document, which is taken by ref. Mail, inventory effect and
        /// SOL closing all default to true, so callers must opt out explicitly. Null
        /// report/attachment arrays and an empty token are the defaults.
        /// </summary>
        string f_str_cambiarEstadoDocumento(ref _capaDatos.doc_documento p_obj_documento, int p_int_idEstado, DateTime p_dat_fechaCierre, bool p_bol_permitirEnvioCorreo = true, string p_str_notas = "", bool p_bol_cierreSOL = true, DataTable p_dtt_correosAlternativos= null, System.String[] p_strV_rutaReporte = null, System.String[] p_strV_rutaAdjuntos = null, bool p_bol_afectaInventario = true,string p_str_responderA = "", string p_str_token = "");
        /// <summary>
        /// Code-based overload that locates the document by prefix, number and version. It reports
        /// the created state-link id through the out parameter.
        /// </summary>
        string f_str_cambiarEstadoDocumento(string p_str_prefijo, string p_str_numero, string p_str_version, string p_str_mensaje, string p_str_codEstado, string p_str_codDoc, string p_str_codMotivoEstado, DataTable p_dtt_correos, out int p_int_idDocumentoEstadoTipoDocumento);
        /// <summary>
        /// Finds a document and writes its id into p_int_idDoc via ref.
        /// </summary>
        string f_str_buscarDocumento(ref int p_int_idDoc, string p_str_prefijo, string p_str_numero, string p_str_version);
        /// <summary>
        /// Both subtype lookups take a profile and a parameterisation table name. One returns an
        /// int and the other a string.
        /// </summary>
        int f_int_obtenerSubtipoXUsuario(int p_int_perfil, string p_str_tabla);
        /// <summary>
        /// Derives a deadline from a priority and a base date.
        /// </summary>
        DateTime f_dat_obtenerFechaLimite(int p_int_idPrioridad, DateTime p_dat_fecha);
        string f_str_obtenerSubtipoXPerfil(int p_int_perfil, string p_str_tabla);

        /// <summary>
        /// Método que devuelve true o false si un perfil tiene configurado All Comodín en algún otro subtipo del documento
        /// </summary>
        /// <param name="p_int_perfil">id del perfil</param>
        /// <param name="p_str_tabla">nombre de la tabla donde se parametriza</param>
        /// <returns>Si tiene o no el All Comodín en algún subtipo</returns>
        bool f_bol_subtipoconfigurdoXUsuario(int p_int_perfil, string p_str_tabla);
        /// <summary>
        /// Looks up a document by its code.
        /// </summary>
        string f_str_buscarDocumentoXcod(string p_str_codDoc);
        /// <summary>
        /// p_str_dataJSON is passed as a raw string and narrows the catalogue consulted for the
        /// last state by order.
        /// </summary>
        int f_int_obtenerIdEstadoDocumentoXOrdenUltimoCatalogo(int p_int_idDocumento, string p_str_dataJSON);

        /// <summary>
        /// Obtiene los documentos a sincronizar.
        /// </summary>
        List<Modelos.Documentos.DocumentosASincronizar> f_objV_obtenerDocumentosASincronizar();

        /// <summary>
        /// Resolves the flow using the origin subtype and origin state, toward a destination
        /// document type. The overload below uses the origin subtype only.
        /// </summary>
        _capaDatos.doc_flujoDocumento f_obj_obtenerFlujoDocumentoXOrigen(int p_int_idSubTipoDocumentoOrigen, int p_int_idEstadoTipoDocumentoOrigen, enu_tipoDocumento p_enu_tipoDocumentoDestino);
        /// <summary>
        /// Método que obtiene el flujo documento
        /// </summary>
        /// <param name="p_int_idSubTipoDocumentoOrigen">id del subtipo documento origen</param>
        /// <param name="p_enu_tipoDocumentoDestino">tipo documento destino</param>
        /// <returns>flujo del documento</returns>
        _capaDatos.doc_flujoDocumento f_obj_obtenerFlujoDocumentoXSubtipoDocumentoOrigen(int p_int_idSubTipoDocumentoOrigen, enu_tipoDocumento p_enu_tipoDocumentoDestino);

        /// <summary>
        /// Priority is resolved by code within a given document type, so the same code may differ
        /// per type.
        /// </summary>
        _capaDatos.doc_prioridadDocumento f_obj_obtenerPrioridadDocumento(string p_str_codigoPrioridadDocumento, enu_tipoDocumento p_enu_tipoDocumento);
        /// <summary>
        /// Initial state depends on the subtype.
        /// </summary>
        _capaDatos.doc_estadoTipoDocumento f_obj_obtenerEstadoInicial(int p_int_idSubTipoDocumento);
        /// <summary>
        /// Returns all flows for a document type as JSON.
        /// </summary>
        JArray f_jar_obtenerFlujosXTipoDocumento(int p_int_idTipoDocumento);
    }
}
