/*
 * Drives the technician service for company 01 and user 9 over seeded work orders, schedules,
 * catalog items, attributes and checklists. The tray check points the ubicacionSitioPrincipal
 * setting at a temporary folder of images for work order 1. A finally block then restores the
 * setting and deletes the folder. The remaining asserts read activities, suggested parts and
 * checklists, then save a start checklist and check the stored equipment attributes and the error
 * string for bad input.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using capadatos.samm_datos;
using Newtonsoft.Json.Linq;
using renrevan;
using Xunit;

public class ServiciosTests
{
    public ServiciosTests() { BaseDatos.Nueva(); }

    [Fact]
    public void AppDelTecnico()
    {
        // Equipment 1 has catalog 7, which the Salida checklist names; equipment 2 has catalog 8,
        // which no checklist names. Filtro appears on two items of document 1, with 2 and 3
        // planned.
        BaseDatos.Sql(@"insert into doc_documento (eid, id_subtipoDocumento, documento_codigo) values ('01', 1, 'OT-1'), ('01', 1, 'OT-2')
GO
insert into [doc_documento.ot] (id, eid, id_sucursal, id_equipo) values (1, '01', 1, 1), (2, '01', 1, 0)
GO
insert into ort_programacion (eid, [id_documento.ot], id_usuario, desde_fh) values ('01', 1, 9, '2026-01-01'), ('01', 2, 9, '2026-01-02'), ('01', 2, 8, '2026-01-02')
GO
insert into equ_equipo (eid, [id_catalogo.equipo]) values ('01', 7), ('01', 8)
GO
insert into cat_catalogo (eid, catalogo, id_tipoCatalogo) values ('01', 'Revisar', 3), ('01', 'Filtro', 2)
GO
insert into doc_itemDocumento (eid, id_documento, id_catalogo, cantidadPlaneado) values ('01', 1, 1, 1), ('01', 1, 2, 2), ('01', 1, 2, 3)
GO
insert into cat_atributo (eid, atributo, esObligatorio, id_tipoAtributo) values ('01', 'Estado', 1, null), ('01', 'Nivel', 1, 1), ('01', 'Nota', 0, null)
GO
insert into cat_pruebaCheckList (eid, pruebaCheckList, tipo, [id_catalogo.equipo], porDefecto) values ('01', 'Inicio', 'inicio', null, 1), ('01', 'Salida', 'salida', 7, 0)
GO
insert into cat_pruebaCheckList_atributo (eid, id_pruebaCheckList, id_atributo, seccion) values ('01', 1, 1, 'General'), ('01', 1, 2, 'Motor'), ('01', 2, 3, 'General')
GO
insert into dis_evento (eid, id_usuario) values ('01', 9)");
        string sitio = Path.Combine(Path.GetTempPath(), "renrevan_servicios_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(sitio, "archivos", "doc_documento_ot", "1", "principal"));
        File.WriteAllBytes(Path.Combine(sitio, "archivos", "doc_documento_ot", "1", "principal", "a.png"), new byte[] { 1, 2, 3 });
        File.WriteAllBytes(Path.Combine(sitio, "archivos", "doc_documento_ot", "1", "principal", "b.png"), new byte[] { 1, 2, 3 });
        // The setting is changed in place and put back in the finally block, so the old value
        // returns even when an assert fails.
        KeyValueConfigurationElement ajuste = BaseDatos.Ajustes()["ubicacionSitioPrincipal"];
        string anterior = ajuste.Value;
        ajuste.Value = sitio;
        IServicios s = FServicios.getServicios("01", "tec", 9);
        try
        {
            DataTable bandeja = s.bandejaServicios(0);
            // Only the two work orders scheduled for user 9 appear; user 8's schedule on OT-2 adds
            // no row.
            Assert.Equal(2, bandeja.Rows.Count);
            // The first row gets a png data URI and the second an empty string; only work order 1
            // has a principal folder of images.
            Assert.Equal("data:image/png;base64,AQID", bandeja.Rows[0]["img"]);
            Assert.Equal("", bandeja.Rows[1]["img"]);
            Assert.Equal("OT-2", Assert.Single(s.bandejaServicios(2).Rows.Cast<DataRow>())["documento_codigo"]);
        }
        finally
        {
            ajuste.Value = anterior;
            Directory.Delete(sitio, true);
        }

        Assert.Equal("Revisar", Assert.Single(s.actividadesReportar(1, 1).Rows.Cast<DataRow>())["catalogo"]);
        Assert.Empty(s.actividadesReportar(1, 3).Rows);
        DataRow repuesto = Assert.Single(s.repuestosSugeridos(1).Rows.Cast<DataRow>());
        // Filtro's two items, 2 and 3 planned, are summed into one suggestion of 5.
        Assert.Equal(5.0, Convert.ToDouble(repuesto["cantidadSugerida"]));

        Assert.Equal(new[] { "Salida" }, s.listaChequeo(1).Rows.Cast<DataRow>().Select(r => r["pruebaCheckList"].ToString()).Distinct());
        JArray inicio = s.f_jar_listaChequeoInicio();
        Assert.Equal(new[] { "General", "Motor" }, Assert.Single(inicio)["secciones"].Select(x => (string)x["seccion"]));
        Assert.Equal("Salida", (string)Assert.Single(s.f_jar_obtenerListaChequeoXEquipo(1))["pruebaCheckList"]);
        // No checklist names equipment 2's catalog, so the default Inicio list is returned.
        Assert.Equal("Inicio", (string)Assert.Single(s.f_jar_obtenerListaChequeoXEquipo(2))["pruebaCheckList"]);
        Assert.Equal(2, s.f_jar_obtenerListasChequeo().Count);

        Assert.Equal("", s.f_str_guardarListaChequeoInicio(JObject.Parse(
            "{id_equipo:2, id_evento:1, atributos:[{id:1, id_lista:1, texto:'bien'}, {id:2, id_lista:1, seleccionados:[5, 6]}, {id:3, id_lista:2, texto:'ok', seleccionados:[]}]}")));
        DataTable guardadas = tablaBase.f_dtt_consultar("equ_equipoAtributo", "id_equipo = 2", "id", "id_atributo, id_opcionAtributo, equipoAtributo", "01");
        // Each selected option becomes its own row with empty text, while text answers are stored
        // with option 0.
        Assert.Equal(new[] { "1:0:bien", "2:5:", "2:6:", "3:0:ok" }, guardadas.Rows.Cast<DataRow>().Select(r => r[0] + ":" + r[1] + ":" + r[2]));
        // A successful save marks the event given by id_evento as executed.
        Assert.True(Convert.ToBoolean(tablaBase.f_dtt_consultar("dis_evento", "id = 1", "", "ejecutado", "01").Rows[0][0]));

        // Errors are joined with ';': blank text and option 0 on mandatory attributes, an
        // attribute without id, and last the missing id_evento, read as 0.
        Assert.Equal("id='1' : es obligatorio;id='2' : es obligatorio;id='' : es necesario un valor;Ejecución final: no existe el evento 0", s.f_str_guardarListaChequeoInicio(JObject.Parse(
            "{id_equipo:2, atributos:[{id:1, id_lista:1, texto:' '}, {id:2, id_lista:1, seleccionados:[0]}, {id_lista:1}]}")));
    }
}
