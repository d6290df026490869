/*
 * Tests the contact component that FabricaContacto returns, on a fresh database for each test. The
 * constructor seeds three clients with one document each, and then the tests insert, read back,
 * edit, toggle and look up contacts through the shared field c. Insertar and Fila fix most
 * arguments, so each assertion compares either a result string ("ok|id" or "fallo|...") or a
 * space-joined row. The second test covers access codes: uniqueness within the company, the stored
 * code column, and lookup limited to the client of a document.
 */
using System;
using System.Data;
using System.Linq;
using renrevan;
using Xunit;

/// <summary>Contacts of a client through FabricaContacto.</summary>
public class ContactoTests
{
    /// <summary>A fresh database with three clients and a document of each, and the installation's RSA key that Criptografia reads (made when missing).</summary>
    public ContactoTests()
    {
        // xUnit builds a new instance for each test, so every test starts from an empty database
        // and new rows get ids from 1, which the "ok|1" assertions rely on.
        BaseDatos.Nueva();
        // GO separates the two batches; clients 1 to 3 each get one document of the same id, and
        // the access-code lookups pass that document id.
        BaseDatos.Sql(@"insert into ter_tercero (eid, tercero) values ('01', 'Uno'), ('01', 'Dos'), ('01', 'Tres')
GO
insert into doc_documento (eid, id_subtipoDocumento, [id_tercero.cliente], active) values ('01', 1, 1, 1), ('01', 1, 2, 1), ('01', 1, 3, 1)");
        CriptografiaTests.Clave();
    }

    /// <summary>
    /// Field initializers run before the constructor body, so c is obtained before the database and
    /// key exist; the tests only call it afterwards.
    /// </summary>
    IContacto c = FabricaContacto.f_obj_obtenerContacto(7, "01");

    string Insertar(string nombre, int tercero, string codigo = "", bool acceso = true) =>
        c.f_str_InsertarContacto(nombre, "C-" + nombre, "555", "", nombre + "@p.co", "Calle 1", "300", tercero, 0, "Jefe", codigo, 0, acceso);

    /// <summary>
    /// Reads seven columns of one contact of company "01", so "Ana 555 1 Jefe 0 True True" is name,
    /// phone, client, position, position id, accesoActivo and active; Rows[0] throws when the id is
    /// absent.
    /// </summary>
    string Fila(int id) => string.Join(" ", c.f_dttContactos("id = " + id, "", "contacto, telefono, id_tercero, cargo, id_cargoContacto, accesoActivo, active", "01").Rows[0].ItemArray);

    [Fact]
    public void ContactoDeUnCliente()
    {
        Assert.Equal("ok|1", Insertar("Ana", 1));
        Assert.Equal("Ana 555 1 Jefe 0 True True", Fila(1));
        // A code with no contact yields 0 rather than an error.
        Assert.Equal(1, c.f_int_obtenerID("C-Ana"));
        Assert.Equal(0, c.f_int_obtenerID("C-Otro"));

        // The edit moves the contact to client 2, position id 4 and access off, and Fila shows all
        // three.
        Assert.Equal("ok|1", c.f_str_editarContacto(1, "Ana Ruiz", "C-Ana", "556", "", "ana@p.co", "Calle 2", "301", 2, 0, "Gerente", "", 4, false));
        Assert.Equal("Ana Ruiz 556 2 Gerente 4 False True", Fila(1));
        // The last argument limits the read to one company, so company "02" sees no rows.
        Assert.Empty(c.f_dttContactos("", "", "id", "02").Rows);

        // Deactivating changes only the final active column.
        Assert.Equal("ok|1", c.f_str_activarDesactivarContacto(1, false));
        Assert.Equal("Ana Ruiz 556 2 Gerente 4 False False", Fila(1));
        Assert.Equal("ok|1", c.f_str_activarDesactivarContacto(1, true));
        Assert.EndsWith(" True", Fila(1));

        // a missing contact is neither edited nor inserted
        Assert.StartsWith("fallo|", c.f_str_activarDesactivarContacto(9, true));
        Assert.StartsWith("fallo|", c.f_str_editarContacto(9, "Beto", "", "", "", "", "", "", 1, 0, "", "", 0, false));
        // The failed edit of id 9 did not create a row.
        Assert.Single(c.f_dttContactos("", "", "id", "01").Rows);

        // a required field empty
        Assert.Equal("fallo|schema|Es requerido el campo contacto no null/vacio", Insertar(" ", 1));
        // Client 0 counts as missing.
        Assert.Equal("fallo|schema|Es requerido el campo id_tercero no null/vacio", Insertar("Beto", 0));
        Assert.StartsWith("fallo|schema|", c.f_str_editarContacto(1, "", "C-Ana", "", "", "", "", "", 2, 0, "", "", 0, false));
        // The refused edit left the stored name unchanged.
        Assert.Equal("Ana Ruiz", Fila(1).Substring(0, 8));

        // positions of the company
        BaseDatos.Sql("insert into ter_cargoContacto (eid, cargoContacto, active) values ('01', 'Jefe', 1), ('01', 'Gerente', 1), ('01', 'Viejo', 0), ('02', 'Otro', 1)");
        // Only active positions of company "01" come back, sorted by name: "Viejo" is inactive and
        // "Otro" belongs to "02".
        Assert.Equal(new[] { "Gerente", "Jefe" }, c.f_dtt_ObteberCargo("active = 1", "cargoContacto", "cargoContacto").Rows.Cast<DataRow>().Select(r => r[0]));
    }

    [Fact]
    public void ContactoPorCodigoDeAcceso()
    {
        Assert.Equal("ok|1", Insertar("Ana", 1, "1234"));
        Assert.Equal("ok|2", Insertar("Beto", 1, "9999", false));   // access off
        Assert.Equal("ok|3", Insertar("Caro", 1));                   // no code
        // The code is unique across the company, not just the client: client 2 cannot reuse Ana's
        // 1234.
        Assert.Equal("fallo|codigoAccesoExistente", Insertar("Dani", 2, "1234"));
        Assert.Equal("ok|4", Insertar("Dani", 2, "5678"));
        // The stored codigoAcceso column never shows the plain "1234".
        Assert.DoesNotContain("1234", string.Join(",", c.f_dttContactos("", "", "codigoAcceso", "01").Rows.Cast<DataRow>().Select(r => r[0])));

        // Only Ana qualifies for document 1's client: Beto has access off and Caro has no code.
        Assert.Equal(new[] { "Ana" }, c.f_lis_obtenerCodigoContacto(1, "doc_documento").Select(k => k.a_str_contacto));
        Assert.True(c.f_bol_tieneContactosporCodigoAcceso(1, "doc_documento"));
        Assert.False(c.f_bol_tieneContactosporCodigoAcceso(3, "doc_documento"));
        Assert.Equal(1, c.f_int_obtenerContactoporCodigoAcceso("1234", 1, "doc_documento"));
        // A correct code of a contact whose access is off yields 0.
        Assert.Equal(0, c.f_int_obtenerContactoporCodigoAcceso("9999", 1, "doc_documento"));
        Assert.Equal(0, c.f_int_obtenerContactoporCodigoAcceso("5678", 1, "doc_documento"));   // another client's contact
        Assert.Equal(4, c.f_int_obtenerContactoporCodigoAcceso("5678", 2, "doc_documento"));

        // an edit without a code keeps it; its own code is no clash; another's is
        Assert.Equal("ok|1", c.f_str_editarContacto(1, "Ana", "C-Ana", "", "", "", "", "", 1, 0, "", "", 0, true));
        // The blank code in the previous edit kept 1234.
        Assert.Equal(1, c.f_int_obtenerContactoporCodigoAcceso("1234", 1, "doc_documento"));
        Assert.Equal("ok|1", c.f_str_editarContacto(1, "Ana", "C-Ana", "", "", "", "", "", 1, 0, "", "1234", 0, true));
        Assert.Equal("fallo|codigoAccesoExistente", c.f_str_editarContacto(1, "Ana", "C-Ana", "", "", "", "", "", 1, 0, "", "5678", 0, true));

        Assert.Equal("ok|1", c.f_str_activarDesactivarContacto(1, false));
        // With Ana deactivated, client 1 has no eligible contact left, so the active flag counts
        // too.
        Assert.False(c.f_bol_tieneContactosporCodigoAcceso(1, "doc_documento"));
    }
}
