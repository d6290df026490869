/*
 * Stateless static factory. Each method builds one document class from the same user id, eid and
 * uid and returns it typed as an interface, so every call yields a fresh object. Callers see only
 * the interface and never the concrete class.
 */
namespace renrevan
{
    public class FabricaDocumentos
    {
        /// <summary>
        /// obtenerCotizacion returns the Cotizacion class. obtenerCotizacion2 returns the separate
        /// DocumentoCotizacion, behind a different interface.
        /// </summary>
        public static IDocumentoCotizable obtenerCotizacion(int idUsuarioActual, string eid, string uid) 
        {
            return new Cotizacion(idUsuarioActual, eid, uid);

        }

        public static IDocumentoEntrable obtenerEntrada(int idUsuarioActual, string eid, string uid)
        {
            return new RemisionEntrada(idUsuarioActual, eid, uid);
        }

        public static IDocumentoSolicitud obtenerSolicitud(int idUsuarioActual, string eid, string uid) {
            return new Solicitud(idUsuarioActual, eid, uid);
        }

        public static IDocumentoProyecto obtenerproyecto(int idUsuarioActual, string eid, string uid) {
            return new DocumentoProyecto(idUsuarioActual, eid, uid);
        }

        public static IDocumentoOrdenTrabajo obtenerOrdenTrabajo(int idUsuarioActual, string eid, string uid) {
            return new DocumentoOrdenTrabajo(idUsuarioActual, eid, uid);
        }

        public static IDocumentoCotizacion obtenerCotizacion2(int idUsuarioActual, string eid, string uid)
        {
            return new DocumentoCotizacion(idUsuarioActual, eid, uid);
        }

        /// <summary>
        /// Returns the base DocumentoServicio itself. DocumentoSalida, returned further down,
        /// derives from it.
        /// </summary>
        public static IDocumentoServicio obtenerDocumentoServicio(int idUsuarioActual, string eid, string uid) {
            return new DocumentoServicio(idUsuarioActual, eid, uid);
        }

        public static IDocumentoSalida obtenerDocumentoSalida(int idUsuarioActual, string eid, string uid) {
            return new DocumentoSalida(idUsuarioActual, eid, uid);
        }

        public static IDocumentoGasto obtenerDocumentoGasto(int idUsuarioActual, string eid, string uid) {
            return new DocumentoGasto (idUsuarioActual, eid, uid);
        }
        public static IDocumentoOrdenCompra obtenerDocumentoOrdenCompra(int idUsuarioActual, string eid, string uid) {
            return new DocumentoOrdenCompra(idUsuarioActual, eid, uid);
        }
        /// <summary>
        /// Like every factory here, it takes arguments in the order user id, eid, uid, which
        /// differs from FServicios and FabricaDiarioTecnico.
        /// </summary>
        public static IDocumentoAlquiler obtenerAlquiler(int idUsuarioActual, string eid, string uid) {
            return new DocumentoAlquiler(idUsuarioActual, eid, uid);
        }
    }
}
