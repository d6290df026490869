namespace samm_logica
{
    /// <summary>
    /// How the planned and executed figures of an item are carried over (IDocumentoServicio
    /// f_actualizarEjecutadosYPlaneados); 0 leaves the item as it is.
    /// </summary>
    public enum enu_replicarItems
    {
        planeadosAejecutados = 1,
        ejecutadosAplaneados = 2,
        ejecutadosYplaneados = 3
    }
}
