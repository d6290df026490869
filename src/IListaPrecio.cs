/*
 * Adds or updates a price list from a JObject, returning a string result and the resulting
 * cat_listaPrecio through out.
 */
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;


namespace renrevan
{
    public interface IListaPrecio
    {
        string f_str_agregarListaPrecio(JObject p_job_listaPrecio, out cat_listaPrecio p_obj_listaPrecio);
        string f_str_actualizarListaPrecio(JObject p_job_listaPrecio, out cat_listaPrecio p_obj_listaPrecio);
    }
}
