/*
 * Document types numbered 0 to 10; because gasto is 0, a default value of this type reads as
 * gasto.
 */
namespace renrevan
{
    public enum enu_tipoDocumento
    {
        gasto = 0,
        solicitud = 1,
        ot = 2,
        requisicion = 3,
        cotizacion = 4,
        entrada = 5,
        salida = 6,
        ordenCompra = 7,
        traslado = 8,
        alquiler = 9,
        proyecto =10,
    }
}
