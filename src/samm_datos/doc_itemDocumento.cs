/*
 * Maps one row of doc_itemDocumento to public fields and offers the table's query through
 * f_dtt_consultar. Each quantity, cost, discount, tax, subtotal and total is held twice, once
 * planned and once executed. Items belong to the document in a_int_id_documento, and
 * f_int_entregarItem in ort_reporteTecnico writes cantidadEjecutado directly by item and document
 * id without going through this class.
 */
using System.Data;

namespace capadatos.samm_datos
{
    /// <summary>
    /// Items of a document: a catalogue entry with its planned and executed quantities and values.
    /// id_itemDocumento is the item it was copied from, [id_itemDocumento.superior] the item it hangs from.
    /// </summary>
    public class doc_itemDocumento : tablaBase
    {
        public int a_int_id_documento;
        public int a_int_id_catalogo;
        public string a_str_itemDocumento;
        public string a_str_itemDocumento_codigo;
        public int a_int_id_bodega;
        public int a_int_id_centroCosto;
        public int a_int_id_incoterm;
        public string a_str_detalle;
        public int a_int_id_itemDocumento;
        public int a_int_id_itemDocumento_superior;
        public bool a_bol_costear;
        public bool a_bol_esUrgente;
        public double a_dbl_cantAuxiliar;
        /// <summary>
        /// Planned and executed figures are separate columns; f_int_entregarItem sets only
        /// cantidadEjecutado and leaves every planned column and every other executed column as
        /// they were.
        /// </summary>
        public double a_dbl_cantidadPlaneado;
        public double a_dbl_cantidadEjecutado;
        public double a_dbl_costoPlaneado;
        public double a_dbl_costoEjecutado;
        public double a_dbl_valorUnitarioPlaneado;
        public double a_dbl_valorUnitarioEjecutado;
        public double a_dbl_porcdto;
        public double a_dbl_porciva;
        public double a_dbl_dtoPlaneado;
        public double a_dbl_dtoEjecutado;
        public double a_dbl_ivaPlaneado;
        public double a_dbl_ivaEjecutado;
        public double a_dbl_subtotalPlaneado;
        public double a_dbl_subtotalEjecutado;
        public double a_dbl_totalPlaneado;
        public double a_dbl_totalEjecutado;
        public double a_dbl_porcentajeCliente;
        public double a_dbl_porcentajeDistribuidor;
        public double a_dbl_porcentajeFabricante;

        public doc_itemDocumento(int p_int_idUsuario) : base("doc_itemDocumento", p_int_idUsuario) { }
        public doc_itemDocumento(int p_int_id, int p_int_idUsuario) : base("doc_itemDocumento", p_int_id, p_int_idUsuario) { }

        public static DataTable f_dttdoc_itemDocumentos(string p_str_filtro, string p_str_orden, string p_str_campos, string p_str_eid)
        {
            // Filter, order and column list are raw strings passed on unchanged with the eid.
            return f_dtt_consultar("doc_itemDocumento", p_str_filtro, p_str_orden, p_str_campos, p_str_eid);
        }
    }
}
