/*
 * Rate types numbered 1 to 9, covering rented, missing and produced elements, operators and extra
 * hours or services.
 */
namespace renrevan
{
    public enum enu_tipoTarifa
    {
        ElementoAlquilado = 1,
        Operador = 2,
        ServicioAdicional = 3,
        HoraAdicional = 4,
        ServiciosPeriodo = 5,
        ElementoFaltante = 6,
        HoraStanbBy = 7,
        HorasUso = 8,
        ElementoProducido = 9
    }
}
