/*
 * Holds a single member, ok, explicitly valued 1 rather than the default 0.
 */
namespace renrevan
{
    public enum enu_sesionOK
    {
        ok = 1
    }
}
