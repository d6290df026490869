/*
 * Authentication schemes explicitly numbered 1 to 7, with no member for zero.
 */
namespace renrevan
{
    public enum enu_tipoAutenticacion
    {
        Basic = 1,
        Bearer = 2,
        OAuth_20 = 3,
        BearerByHeader = 4,
        OAuth_10 = 5,
        Cookie_Based = 6,
        ApiKey = 7,
    }
}
