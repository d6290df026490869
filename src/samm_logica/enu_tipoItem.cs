namespace samm_logica
{
    /// <summary>
    /// Kinds of item by their catalogue type (renrevan.enu_tipoCatalogo): logistic items are the
    /// spare parts delivered from stock.
    /// </summary>
    public enum enu_tipoItem
    {
        Logistico = 2
    }
}
