/*
 * Profile ids with fixed values: super administrator is 1 and administrator is 2.
 */
namespace renrevan
{
    public enum enu_perfil
    {
        superAdministrador = 1,
        administrador = 2,
    }
}
