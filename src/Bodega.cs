namespace renrevan
{
    /// <summary>
    /// Warehouses by their code.
    /// </summary>
    class Bodega : InterpreteCodigo
    {
        public Bodega(int idUsuarioActual, string eid) : base(eid, "gen_bodega", "bodega_codigo")
        {
        }
    }
}
