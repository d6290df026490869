/*
 * Pre-liquidation grouping options, valued 0 to 2: none, by branch and by client.
 */
namespace renrevan
{
    public enum enu_generacionPRE
    {
        sinAgrupar,
        agrupadoSucursal,
        agrupadoCliente
    }
}
