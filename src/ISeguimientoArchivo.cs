/*
 * Tracks file reviews by users. A reviewer can be added to a file, and pending or per-object file
 * lists are read as DataTables. An executor record can be marked as reviewed or approved.
 */
using System.Data;

namespace renrevan
{
    public interface ISeguimientoArchivo
    {
        string f_str_agregarRevisorAlArchivo(int p_int_idArchivo, string p_str_usuario);
        DataTable f_dtt_listadoArchivosSinRevisar(string p_str_usuario);
        DataTable f_dtt_listadoArchivosElemento(string p_str_usuario, int p_int_idObjeto, string p_str_tabla);
        /// <summary>
        /// This overload narrows the unreviewed list to one object id and table name.
        /// </summary>
        DataTable f_dtt_listadoArchivosSinRevisar(string p_str_usuario, int p_int_idObjeto, string p_str_tabla);
        string f_str_revisarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, string p_str_usuario);
        string f_str_aprobarArchivoPorEjecutor(int p_int_idEjecutorArchivo, int p_int_idArchivo, string p_str_usuario);
        string f_str_editarEjecutorArchivo(int id_ejecutorArchivo, int p_int_idArchivo, int p_int_ejecutor);
    }
}
