namespace samm_logica
{
    /// <summary>
    /// How the first due horometer of an hour-based tempario is found (cat_catalogo.tempario
    /// modoAjuste): from the hours run since its last application, or from the cycles of its
    /// divisor temparios. Any other value (0) counts one period from zero.
    /// </summary>
    public enum enu_modoAjuste
    {
        horasTranscurridas = 1,
        ciclicoDivisor = 2
    }
}
