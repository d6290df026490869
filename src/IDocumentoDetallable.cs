 /*
  * Declares the shared operation for adding planned items to a document, which several document
  * interfaces inherit.
  */
 using _capaDatos = capadatos.samm_datos;

namespace renrevan
{
    /// <summary>
    /// DocumentoDetallable
    /// </summary>
    public interface IDocumentoDetallable
    {
        #region Métodos Publicos de los items para los documentos
        /// <summary>
        /// Identifiers, including the superior item id, are strings. Planned quantity, unit value,
        /// porcdto and porciva are doubles, and two flags control costing and urgency.
        /// </summary>
        string f_str_agregarDetalleDocumentoPlaneado(string itemDocumento,string itemDocumento_codigo, string catalogo, string documento, string bodega, string centroCosto, string incoterm, 
                                                     string detalle, string id_itemDocumento, string id_itemDocumento_superior, bool costear, bool esUrgente, double cantidadPlaneado, 
                                                     double valorUnitarioPlaneado, double porcdto, double porciva);
        #endregion
    }
}
