namespace samm_logica
{
    /// <summary>
    /// Whose share of an item a preliquidation takes: none (the whole item), the client's, the
    /// distributor's or the manufacturer's (the item's porcentajeCliente, ...Distribuidor,
    /// ...Fabricante).
    /// </summary>
    public enum enu_tipoPreliquidacion
    {
        ninguna = 0,
        cliente = 1,
        distribuidor = 2,
        fabricante = 3
    }
}
