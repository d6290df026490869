/*
 * Holds a single region member, es_CO, with the default value 0.
 */
namespace renrevan
{
    public enum enu_region
    {
        es_CO
    }
}
