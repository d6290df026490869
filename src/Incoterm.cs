namespace renrevan
{
    /// <summary>
    /// Incoterms (terms of delivery) by their code; its callers reach it as InterpreteId.
    /// </summary>
    class Incoterm : InterpreteCodigo
    {
        public Incoterm(int idUsuarioActual, string eid) : base(eid, "gen_incoterm", "incoterm_codigo")
        {
        }
    }
}
