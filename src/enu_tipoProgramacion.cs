/*
 * Scheduling states numbered 1 to 6, with zero not a defined state.
 */
namespace renrevan
{
    public enum enu_tipoProgramacion
    {
        disponible = 1,
        no_disponible = 2,
        ot_asignada = 3,
        aplazada = 4,
        cancelada = 5,
        reportada = 6
    }
}
