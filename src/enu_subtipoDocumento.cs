/*
 * Document subtypes numbered 1 to 17 without gaps. These numbers differ from enu_tipoDocumento,
 * where alquiler is 9 rather than 16, so the two cannot be interchanged.
 */
namespace renrevan
{
    public enum enu_subtipoDocumento
    {
        solicitudServicio = 1,
        ordenTrabajo = 2,
        requisicion = 3,
        cotizacion = 4,
        preliquidacion = 5,
        entrada = 6,
        remision = 7,
        ordenCompra = 8,
        solicitudCotizacion = 9,
        cotizacionProveedor = 10,
        traslado = 11,
        devolucion = 12,
        engineDown = 13,
        entradaTaller = 14,
        salidaTaller = 15,
        alquiler = 16,
        proyecto = 17
    }
}
