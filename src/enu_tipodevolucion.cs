/*
 * Return kinds: elementoalquilado is 1 and elementonorecibido is 2, with no member for zero.
 */
namespace renrevan
{
    public enum enu_tipodevolucion
    {
        elementoalquilado = 1,
        elementonorecibido = 2,
    }
}
