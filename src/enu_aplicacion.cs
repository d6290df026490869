/*
 * Applications used to scope permissions, as in the per-application permission lookups of
 * IUsuario.
 */
namespace renrevan
{
    public enum enu_aplicacion
    {
        SAMMAPI,
        SAMMWEB,
        MVC,
        APPSAMM,
        APPKUBO
    }
}
