namespace renrevan
{
    class zona: renrevan.InterpreteId
    {
        string eid;
        int id_usuarioActual;
        public zona(int id_usuarioActual, string eid) {
            this.eid=eid;
            this.id_usuarioActual=id_usuarioActual;
        }
        #region interfaces
        int renrevan.InterpreteId.f_int_obtenerID(string identificador)
        {
            return new ConsultaBD().f_int_buscarValor("zona_codigo", identificador, "gen_zona");
        }
        #endregion

    }
}
