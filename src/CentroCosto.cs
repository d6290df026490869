namespace renrevan
{
    /// <summary>
    /// Cost centres by their code.
    /// </summary>
    class CentroCosto : InterpreteCodigo
    {
        public CentroCosto(int idUsuarioActual, string eid) : base(eid, "doc_centroCosto", "centroCosto_codigo")
        {
        }
    }
}
