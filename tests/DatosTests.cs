/*
 * Covers the generic data layer. It tests inserting, loading, updating and activating entity
 * objects, and table queries built from caller-supplied filter, order and column texts. It also
 * tests general parameters per company and per object, and the MiscelaneaBD helpers. Each test
 * starts from a freshly made database. Config inserts gen_config rows under a given company and
 * returns their new ids.
 */
using System;
using System.Data;
using capadatos.samm_datos;
using renrevan;
using Xunit;

public class DatosTests
{
    public DatosTests() { BaseDatos.Nueva(); }

    /// <summary>
    /// Inserts as user licencia in the given company and asserts success, so a failed insert stops
    /// the test right here.
    /// </summary>
    private static int Config(string eid, string modulo, string clave, string valor, int idObjeto = 0)
    {
        gen_config c = new gen_config(1) { a_str_modulo = modulo, a_str_config = clave, a_str_valor = valor, a_int_idObjeto = idObjeto };
        Assert.Equal("", c.f_strInsertar("licencia", eid));
        return c.a_int_id;
    }

    [Fact]
    public void ParametrosGenerales()
    {
        Config("01", "general", "smtp", "correo.local");
        Config("02", "general", "smtp", "otra", 7);
        Assert.Equal("correo.local", Aplicacion.f_str_parametroGeneral("smtp", "general", "01"));
        // An unknown company yields an empty string, not null.
        Assert.Equal("", Aplicacion.f_str_parametroGeneral("smtp", "general", "03"));
        Assert.Equal("otra", Aplicacion.f_str_parametroGeneral("smtp", "general", 7, "02"));
        Assert.Equal(1, Aplicacion.f_dtt_parametroGeneralXModulo("general", 7, "02").Rows.Count);
        // Passing null as the object id finds nothing in 01, whose only general row has object id
        // 0.
        Assert.Equal(0, Aplicacion.f_dtt_parametroGeneralXModulo("general", null, "01").Rows.Count);
        // No versionbd row exists yet, so the version reads as null; after the update it reads
        // back as C1.2.
        Assert.Null(Aplicacion.f_obj_versionBDXParametroGeneral(1, "01"));
        Assert.Equal("", gen_config.f_str_actualizarValorConfig("versionbd", "C1.2", 1, "01"));
        Assert.Equal("C1.2", Aplicacion.f_obj_versionBDXParametroGeneral(1, "01"));
        Assert.True(Aplicacion.f_bol_tablaMultiempresa("gen_config"));
        Assert.False(Aplicacion.f_bol_tablaMultiempresa("gen_error"));
    }

    [Fact]
    public void InsertarCargarYActualizar()
    {
        int id = Config("01", "m", "a", "uno");
        Assert.True(id > 0);
        // Ids are consecutive: the next insert gets id + 1.
        Assert.Equal(id + 1, Config("01", "m", "b", "dos"));
        gen_config c = new gen_config(id, 5);
        Assert.Equal("uno", c.a_str_valor);
        Assert.Equal("01", c.f_str_getEid());
        // The uid reads back as the user text given at insert.
        Assert.Equal("licencia", c.f_str_getUid());
        c.a_str_valor = "cambiado";
        Assert.Equal("", c.f_strActualizar(null));
        Assert.Equal("cambiado", new gen_config(id, 0).a_str_valor);
        // Updating a row that does not exist, and inserting an object whose fields were left
        // unset, both return a non-empty message.
        Assert.NotEqual("", new gen_config(1) { a_int_id = 999 }.f_strActualizar());
        Assert.NotEqual("", new gen_config(1).f_strInsertar("u", "01"));
    }

    [Fact]
    public void DesactivarYActivar()
    {
        doc_tipoPendiente t = new doc_tipoPendiente(1) { a_str_tipoPendiente = "firma" };
        Assert.Equal("", t.f_strInsertar("u", "01"));
        // f_strActivar stores only the active flag: the changed name is not saved, as the reload
        // further down shows.
        doc_tipoPendiente cargado = new doc_tipoPendiente(t.a_int_id, 1) { a_bol_active = false, a_str_tipoPendiente = "no se guarda" };
        Assert.Equal("", cargado.f_strActivar());
        Assert.Empty(doc_tipoPendiente.f_dttdoc_tipoPendientes("active = 1", "", "", "01").Rows);
        Assert.Equal("firma", new doc_tipoPendiente(t.a_int_id, 1).a_str_tipoPendiente);
        cargado.a_bol_active = true;
        Assert.Equal("", cargado.f_strActivar(null));
        Assert.True(new doc_tipoPendiente(t.a_int_id, 1).a_bol_active);
    }

    [Fact]
    public void ConsultasConLosTextosDeLosLlamadores()
    {
        Config("01", "m", "a", "x");
        Config("01", "m", "b", "y");
        Config("01", "n", "c", "x");
        Config("02", "m", "d", "x");
        // Filter, order and columns apply as given, so exactly two columns come back, ordered b
        // then a.
        DataTable t = gen_config.f_dttgen_configes("modulo='m'", "config desc", "config, valor", "01");
        Assert.Equal(new[] { "b", "a" }, new[] { t.Rows[0]["config"], t.Rows[1]["config"] });
        Assert.Equal(2, t.Columns.Count);
        // An empty company does not restrict the query: a and b from 01 and d from 02 all match.
        Assert.Equal(3, gen_config.f_dttgen_configes("modulo='m'", "", "", "").Rows.Count);
        // The filter may hold a subquery and the column text a top clause. Of rows a and c in 01
        // with value x, id desc returns c.
        t = gen_config.f_dttgen_configes("id in (select id from gen_config where valor = 'x')", "id desc", "top 1 id, config", "01");
        Assert.Equal("c", ((DataRow)Assert.Single(t.Rows))["config"]);
        // The filter text closes and reopens the parentheses it is placed in, so a grouping
        // follows. Modules m and n come back with one row each.
        t = gen_config.f_dttgen_configes("valor = 'x') group by (modulo", "modulo", "modulo, count(*) as n", "01");
        Assert.Equal(2, t.Rows.Count);
        Assert.Equal(1, t.Rows[0]["n"]);
        Assert.Equal(1, new ConsultaBD().f_int_buscarValor("config", "a", "gen_config"));
        // A value containing a quote finds nothing and returns 0.
        Assert.Equal(0, new ConsultaBD().f_int_buscarValor("config", "z'", "gen_config"));
        // No company is given, so rows a, c and d all match.
        Assert.Equal(3, new ConsultaBD().f_dtt_datosXtabla("gen_config", "valor = 'x'", "id", "", "id").Rows.Count);
    }

    [Fact]
    public void MiscelaneaBD_SQLSeguroNombreYErrores()
    {
        // Without the insert mode, underscore, percent and bracket are wrapped in brackets and the
        // quote is doubled. For an insert, only the quote is doubled.
        Assert.Equal("a[_]b''[%][[]", MiscelaneaBD.f_str_AsegurarSQL("a_b'%[", false));
        Assert.Equal("a_b''%", MiscelaneaBD.f_str_AsegurarSQL("a_b'%", true, enu_tipoConsulta.insert));
        Assert.Equal("samm_pruebas", MiscelaneaBD.f_str_obtenerNombreBD());
        Assert.Equal("", MiscelaneaBD.f_str_registrarError("division", "E1", "pila", "1.0", "cliente", 3));
        // registrarError stored the message and user id 3 in gen_error.
        DataTable t = tablas.f_dtt_ejecutarcomando("select error, codigo, id_usuario from gen_error");
        Assert.Equal("division", t.Rows[0]["error"]);
        Assert.Equal(3, t.Rows[0]["id_usuario"]);
    }
}
