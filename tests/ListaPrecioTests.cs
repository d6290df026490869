/*
 * Creates and updates price lists through IListaPrecio from JSON that carries the list and its
 * catalogue items. Afterwards it checks the rows written to cat_listaPrecio and
 * cat_catalogo_listaPrecio and the status strings returned: empty on success, and exist|,
 * noexist|, schema| or error| on rejection. Each test starts from a fresh database.
 */
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;

/// <summary>Price lists with their catalogue items.</summary>
public class ListaPrecioTests
{
    public ListaPrecioTests() { BaseDatos.Nueva(); }

    /// <summary>
    /// Reads every item row ordered by id as "catalogue list price eid"; the eid shows that items
    /// take company 01 from the factory, because the JSON gives none.
    /// </summary>
    static string[] Items() => new ConsultaBD().f_dtt_datosXtabla("cat_catalogo_listaPrecio", "", "id_catalogo, id_listaPrecio, precio, eid", null, "id")
        .Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2] + " " + r[3]).ToArray();

    [Fact]
    public void ListaConItemsYActualizada()
    {
        IListaPrecio listas = FabricaListaPrecio.obtenerLista(3, "01", "uid");
        cat_listaPrecio lista;
        Assert.Equal("", listas.f_str_agregarListaPrecio(JObject.Parse(@"{listaPrecio:'General', listaPrecio_codigo:'GEN',
            cat_catalogo_listaPrecio:[{id_catalogo:10, id_listaPrecio:1, precio:100}, {id_catalogo:11, id_listaPrecio:1, precio:50.5}]}"), out lista));
        Assert.Equal(1, lista.a_int_id);
        Assert.Equal("General|01", string.Join("|", new ConsultaBD().f_dtt_datosXtabla("cat_listaPrecio", "id = 1", "listaPrecio, eid").Rows[0].ItemArray));
        Assert.Equal(new[] { "10 1 100 01", "11 1 50.5 01" }, Items());
        // The code GEN is already taken, so a second list with it is refused even under another
        // name.
        Assert.StartsWith("exist|", listas.f_str_agregarListaPrecio(JObject.Parse("{listaPrecio:'Otra', listaPrecio_codigo:'GEN'}"), out lista));
        // A missing required field is reported by name after the schema| prefix.
        Assert.Equal("schema|Es requerido el campo listaPrecio no null/vacio", listas.f_str_agregarListaPrecio(JObject.Parse("{listaPrecio_codigo:'NUE'}"), out lista));

        // an item already in the list gets its new price, a new one is added
        Assert.Equal("", listas.f_str_actualizarListaPrecio(JObject.Parse(@"{listaPrecio_codigo:'GEN', listaPrecio:'General 2',
            cat_catalogo_listaPrecio:[{id_catalogo:10, id_listaPrecio:1, precio:120}, {id_catalogo:12, id_listaPrecio:1, precio:7}]}"), out lista));
        // Reloading list 1 shows that the update also replaced the name.
        Assert.Equal("General 2", new cat_listaPrecio(1, 3).a_str_listaPrecio);
        Assert.Equal(new[] { "10 1 120 01", "11 1 50.5 01", "12 1 7 01" }, Items());
        // When one item lacks id_catalogo, the update answers error| wrapping a schema message
        // ending in "; ". This shape differs from the plain schema| answer of the create call.
        Assert.Equal("error|schema|Es requerido el campo id_catalogo no null/vacio; ",
            listas.f_str_actualizarListaPrecio(JObject.Parse("{listaPrecio_codigo:'GEN', cat_catalogo_listaPrecio:[{id_listaPrecio:1, precio:1}, {id_catalogo:13, id_listaPrecio:1, precio:2}]}"), out lista));
        // The update finds the list by listaPrecio_codigo; an unknown code answers noexist|.
        Assert.StartsWith("noexist|", listas.f_str_actualizarListaPrecio(JObject.Parse("{listaPrecio_codigo:'NADA'}"), out lista));
    }
}
