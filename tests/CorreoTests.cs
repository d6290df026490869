/*
 * Tests the Correo mail helpers on a fresh database for each test. SMTP settings are stored as
 * gen_config rows under module "otros", and sending goes through Buzon.Recibir, which captures the
 * raw message. The tests cover template filling, address checks, error texts from a failing
 * server, notification rules per document state, and the grouped list of recipients for a work
 * order.
 */
using System;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Text;
using capadatos.samm_datos;
using renrevan.Utilitario;
using Xunit;

public class CorreoTests
{
    public CorreoTests() { BaseDatos.Nueva(); }

    /// <summary>
    /// f_strInsertar returns "" on success; asserting that stops the test at a failed seed.
    /// </summary>
    private static void Config(string clave, string valor)
    {
        Assert.Equal("", new gen_config(1) { a_str_modulo = "otros", a_str_config = clave, a_str_valor = valor }.f_strInsertar("licencia", "01"));
    }

    [Fact]
    public void EnviarConPlantilla()
    {
        Config("smtp", "127.0.0.1");
        Config("smtp_usuario", "avisos@pruebas.co");
        MailMessage m = new MailMessage { Subject = "Orden" };
        m.To.Add("cliente@pruebas.co");
        string error = null;
        // [0] and [1] are replaced by the array items, and the relative "../../images" path
        // becomes "/images".
        string correo = Buzon.Recibir(() => error = Correo.f_str_enviarEMail(m, "Hola [0], orden [1] <img src='../../images/correo/logo.png'>", new[] { "Ana", "77" }, "01"));
        Assert.Equal("", error);
        Assert.Contains("X-RcptTo: cliente@pruebas.co, soporte@pruebas.co", correo);
        // The sender comes from the smtp_usuario setting.
        Assert.Contains("From: avisos@pruebas.co", correo);
        // The body after the first blank line is base64 of UTF-8 text.
        Assert.Equal("Hola Ana, orden 77 <img src='/images/correo/logo.png'>", Encoding.UTF8.GetString(Convert.FromBase64String(correo.Substring(correo.IndexOf("\n\n")))));
    }

    [Fact]
    public void DireccionesYServidorFallido()
    {
        // A valid address needs a dot in the domain and no spaces.
        Assert.True(Correo.f_bln_esMailValido("ana.perez@pruebas.com.co"));
        Assert.False(Correo.f_bln_esMailValido("ana@pruebas"));
        Assert.False(Correo.f_bln_esMailValido("ana pruebas.com"));
        Config("smtp", "127.0.0.1");
        MailMessage m = new MailMessage("a@pruebas.co", "b@pruebas.co", "s", "c");
        // Without the capture, the send fails and the returned text contains "-//-".
        Assert.Contains("-//-", Correo.f_str_enviarEMail(m, "01"));
        Config("smtp_sll", "1");
        Config("smtp_puerto", "x");
        // An unparsable port is reported as a non-empty text rather than thrown.
        Assert.NotEqual("", Correo.f_str_enviarEMail(m, "01"));
    }

    [Fact]
    public void ReglaPorEstado()
    {
        // State 5 is active with strategy 1, 6 has strategy 0, 7 is inactive, and 8 belongs to
        // company 02.
        BaseDatos.Sql("insert into gen_envioCorreo (eid, id_estadoTipodocumento, estrategia, active) values ('01', 5, 1, 1), ('01', 6, 0, 1), ('01', 7, 2, 0), ('02', 8, 1, 1)");
        // Only state 5 counts for "01": strategy 0, an inactive rule or another company's rule
        // gives false.
        Assert.True(Correo.f_bol_tienaReglaXEstado(5, "01"));
        Assert.False(Correo.f_bol_tienaReglaXEstado(6, "01"));
        Assert.False(Correo.f_bol_tienaReglaXEstado(7, "01"));
        Assert.False(Correo.f_bol_tienaReglaXEstado(8, "01"));
        Assert.True(Correo.f_bol_tienaReglaXEstado(8, "02"));
    }

    [Fact]
    public void CorreosDeUnaOrdenDeTrabajo()
    {
        BaseDatos.Sql(@"insert into doc_subtipoDocumento (eid, id_tipoDocumento) values ('01', 2)
GO
insert into doc_documento (eid, id_subtipoDocumento, [id_tercero.cliente], [id_tercero.proveedor], documento_codigo) values ('01', 1, 1, 2, 'OT-7')
GO
insert into [doc_documento.ot] (id, eid, id_sucursal, [id_usuario.coordinador], email) values (1, '01', 1, 1, 'ot@p.co')
GO
insert into ter_tercero (eid, tercero, email) values ('01', 'Cliente SA', 'cliente@p.co'), ('01', 'Proveedor SA', '')
GO
insert into ter_contacto (eid, id_tercero, contacto, email, accesoActivo) values ('01', 1, 'Ana', 'ana@p.co', 0), ('01', 1, 'Beto', 'beto@p.co', 0), ('01', 1, 'Caro', 'caro@p.co', 1), ('01', 2, 'Dani', 'dani@p.co', 0), ('01', 1, 'Eva', 'eva@p.co', 0), ('02', 1, 'Fede', 'fede@p.co', 0)
GO
insert into doc_documento_contacto (eid, id_documento, id_contacto) values ('01', 1, 1), ('01', 1, 3)
GO
insert into ter_contacto_sucursal (eid, id_contacto, id_sucursal) values ('01', 5, 1)
GO
insert into ter_sucursal (eid, sucursal, email) values ('01', 'Sede norte', 'norte@p.co')
GO
insert into seg_usuario (eid, nombre, email) values ('01', 'Coordinador', 'coord@p.co'), ('01', 'Tecnico', 'tec@p.co'), ('01', 'Otro', 'otro@p.co')
GO
insert into ort_programacion (eid, [id_documento.ot], id_usuario) values ('01', 1, 2), ('01', 9, 3)");
        // Row 0 holds Ana's name and address in columns 1 and 2, and the grouped list is checked
        // after it.
        DataTable t = Correo.f_dtt_obtenerCorreos(1, 1, "01");
        Assert.Equal("Ana|ana@p.co", t.Rows[0][1] + "|" + t.Rows[0][2]);
        // Caro is left out because her access flag is on. Eva, tied to branch 1, appears only
        // among the branch contacts, and Fede belongs to company 02. The supplier with an empty
        // email and the user programmed on order 9 are absent.
        Assert.Equal(new[] { "Contactos del cliente|Ana|ana@p.co", "Contactos del cliente|Beto|beto@p.co", "Contactos del proveedor|Dani|dani@p.co",
            "Cliente|Cliente SA|cliente@p.co", "Coordinador|Coordinador|coord@p.co", "Técnicos|Tecnico|tec@p.co",
            "Contactos de la sucursal|Eva|eva@p.co", "Sucursal|Sede norte|norte@p.co", "Orden de trabajo|OT-7|ot@p.co" },
            t.Rows.Cast<DataRow>().Skip(1).Select(r => r[0] + "|" + r[1] + "|" + r[2]));
    }
}
