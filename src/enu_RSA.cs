/*
 * Three members, D, E and M, numbered 0 to 2 by default.
 */
namespace renrevan
{
    public enum enu_RSA
    {
        D,
        E,
        M
    }
}
