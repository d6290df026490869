/*
 * Declares one inventory insert that takes a JObject and returns the created cat_catalogo_bodega
 * through an out parameter.
 */
using Newtonsoft.Json.Linq;
using samm_logica;
using capadatos;
using capadatos.samm_datos;


namespace renrevan
{
    public interface IBodega
    {
        string f_str_agregarInventario(JObject p_job_inventario, out cat_catalogo_bodega p_obj_inventario);
    }
}
