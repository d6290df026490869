/*
 * Two-value result code: ok is 1 and fallo is 0.
 */
namespace renrevan
{
    public enum respuesta
    {
        ok = 1,
        fallo = 0
    }
}
