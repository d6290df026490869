/*
 * Returns suggested purchases for the stored user id and eid as a DataTable, fetched by
 * cat_listaPrecio in the data layer.
 */
using System.Data;
using capadatos.samm_datos;

namespace renrevan.Comercial{
    class AsistenteCompras : BaseAsistenteCompras, IAsistenteCompras
    {
        /// <summary>
        /// This constructor takes uid before eid, but the base takes eid before uid, so the base
        /// call reorders them by name.
        /// </summary>
        public AsistenteCompras(int idUsuarioActual, string uid, string eid) : base(idUsuarioActual,eid,uid)
        {       
        }

        public DataTable f_dtt_obtenerComprasSugeridas()
        {
            return cat_listaPrecio.f_dtt_obtenerComprasSugeridasAsistenteCompras(idUsuarioActual,eid);
        }
    }
}
