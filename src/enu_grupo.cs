namespace renrevan
{
    /// <summary>
    /// Enumerador con los grupos del contador
    /// </summary>
    public enum enu_grupo
    {
        /// <summary>
        /// Counter groups. Values are implicit, so keep the order.
        /// </summary>
        equipo,
        repuesto,
        evento,
        adicional,
        tarifa,
        cobro,
        cobroSerializado,
    }
}
