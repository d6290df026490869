// STAND-IN for the licence server (the ws_samm1 web service), which can't be had here. It has only the
// operations that Licencia calls, and it refuses every call as an unreachable server would: each one
// throws a WebException with status ConnectFailure. No licence is ever valid or activated through it.
using System.Net;

namespace renrevan.ws_samm1
{
    /// <summary>Client of the licence server; every operation fails to connect.</summary>
    public class LicenciaServidor
    {
        /// <summary>Whether the server holds the licence as valid and active.</summary>
        public bool f_bol_evaluarLicencia(string p_str_licencia) { throw fp_exc_sinConexion(); }

        /// <summary>Registers this installation under a new serial in place of the previous one.</summary>
        public bool f_bol_registrarInstalacion(string p_str_serialAnterior, string p_str_serial, string p_str_swl) { throw fp_exc_sinConexion(); }

        /// <summary>The swl the server keeps for the licence.</summary>
        public string f_str_obtenerSerial(string p_str_licencia) { throw fp_exc_sinConexion(); }

        private static WebException fp_exc_sinConexion()
        {
            return new WebException("No es posible conectar con el servidor de licencias.", WebExceptionStatus.ConnectFailure);
        }
    }
}
