/*
 * Tests the component objects of a project, each obtained from its factory for user 1 and company
 * 01. The constructor resets the database and inserts two project documents, which the tests name
 * by prefix and number as PRY-1 and PRY-2. Results come in two styles. Some methods answer ok|id
 * or fallo|message; others answer an empty string on success and a bare message on failure, so
 * each assertion follows the style of the method it calls. Rows of company 02 are inserted by hand
 * to show that duplicate checks and lookups stay within company 01.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;
using static BaseDatos;

/// <summary>The components of a project: budgets, success factors, quality criteria, deliverables and milestones.</summary>
public class ProyectoComponentesTests
{
    public ProyectoComponentesTests()
    {
        BaseDatos.Nueva();
        // Documents 1 and 2 of subtype 17 with prefix PRY, which the tests address as PRY-1 and
        // PRY-2.
        BaseDatos.Sql("insert into doc_documento (eid, id_subtipoDocumento, prefijo, documento_numero, version) values ('01', 17, 'PRY', 1, 1), ('01', 17, 'PRY', 2, 1)");
    }

    [Fact]
    public void PresupuestoCreadoCodigoRepetidoRechazadoConsultadoYEditado()
    {
        IPresupuesto p = FabricaPresupuesto.f_obj_crearproyectopresupuesto(1, "01");
        // An empty string is success; the code P1 again is refused whatever the name and amounts.
        Assert.Equal("", p.f_str_CrearProyectoPresupuesto("Obra civil", "P1", 5000, 40.5));
        Assert.Equal("El presupuesto ya existe", p.f_str_CrearProyectoPresupuesto("Otra", "P1", 1, 1));
        Assert.Equal("", p.f_str_CrearProyectoPresupuesto("Equipos", "P2", 2000, 10));
        // A company-02 budget with code P3 that takes id 3; it doesn't stop company 01 from
        // creating P3 below as id 4.
        BaseDatos.Sql("insert into pro_presupuesto (eid, presupuesto, presupuesto_codigo) values ('02', 'Ajeno', 'P3')");
        Assert.Equal("", p.f_str_CrearProyectoPresupuesto("Licencias", "P3", 300, 5));
        Assert.Equal("1|Obra civil|5000|40.5", string.Join("|", p.f_dtt_ConsultarPresupuesto("presupuesto_codigo = 'P1'", "id, presupuesto, presupuestoAsignado, porcentajeProyectoTotal", "").Rows[0].ItemArray));
        Assert.Equal("", p.f_str_EditarProyectoPresupuesto(1, "Obra", "P1", 6000, 50));
        // Editing can change the code, so budget 2 moves from P2 to P5.
        Assert.Equal("", p.f_str_EditarProyectoPresupuesto(2, "Equipos", "P5", 2000, 10));
        Assert.Equal("No existe el presupuesto", p.f_str_EditarProyectoPresupuesto(9, "Obra", "P1", 1, 1));
        // Id 3 exists but belongs to company 02, so it is reported as missing.
        Assert.Equal("No existe el presupuesto", p.f_str_EditarProyectoPresupuesto(3, "Obra", "P3", 1, 1));
        // A null name comes back as the database's NOT NULL error text.
        Assert.Contains("NOT NULL", p.f_str_EditarProyectoPresupuesto(4, null, "P3", 1, 1));
        // The company-02 row keeps null amounts, which show as empty fields.
        Assert.Equal("1|Obra|P1|6000|50;2|Equipos|P5|2000|10;3|Ajeno|P3||;4|Licencias|P3|300|5", Fila("pro_presupuesto", "", "id, presupuesto, presupuesto_codigo, presupuestoAsignado, porcentajeProyectoTotal"));
    }

    [Fact]
    public void FactorExitoCreadoEnSuProyectoConsultadoEditadoYDesactivado()
    {
        IProyectoFactorExito f = FabricaProyectoFactorExito.f_obj_crearfactorexito(1, "01");
        // The project is given as prefix-number; PRY-1 resolves to document 1, and an unknown
        // project is refused.
        Assert.Equal("ok|1", f.f_str_crearfactorexito("Apoyo del cliente", "PRY-1"));
        Assert.Equal("fallo|El proyecto no existe", f.f_str_crearfactorexito("Otro", "PRY-9"));
        Assert.Equal("1|Apoyo del cliente|1|True", string.Join("|", f.f_dtt_consultarfactorexito("id = 1", "id, factorexito, [id_documento.proyecto], active").Rows[0].ItemArray));
        // Editing moves the factor to PRY-2, document 2, and sets the code F1.
        Assert.Equal("ok|1", f.f_str_editarFactorExito(1, "Apoyo", "PRY-2", "F1"));
        Assert.Equal("fallo|No existe el factor de éxito 7", f.f_str_editarFactorExito(7, "Apoyo", "PRY-2", "F1"));
        // Deactivation keeps the row with active False, as the final read shows; an unknown id is
        // refused.
        Assert.Equal("ok|1", f.f_str_Desactivar(1));
        Assert.Equal("fallo|El recurso no existe", f.f_str_Desactivar(7));
        Assert.Equal("Apoyo|F1|2|False", Fila("pro_factorexito", "", "factorexito, factorexito_codigo, [id_documento.proyecto], active"));
    }

    [Fact]
    public void CalidadCreadaConsultadaEditadaYDesactivada()
    {
        IProyectoCalidad c = FabricaProyectoCalidad.f_obj_crearproyectocalidad(1, "01");
        Assert.Equal("ok|1", c.f_str_CrearCalidad("Sin defectos"));
        // A null description is refused with fallo|.
        Assert.StartsWith("fallo|", c.f_str_CrearCalidad(null));
        Assert.Equal("Sin defectos", c.f_dtt_consultarCalidad("id = 1", "calidad").Rows[0][0]);
        // Editing sets both the text and the code C1.
        Assert.Equal("ok|1", c.f_str_editarCAlidad(1, "Cero defectos", "C1"));
        Assert.Equal("ok|1", c.f_str_Desactivar(1));
        Assert.Equal("fallo|El recurso no existe", c.f_str_Desactivar(7));
        Assert.Equal("Cero defectos|C1|False", Fila("pro_calidad", "", "calidad, calidad_codigo, active"));
    }

    [Fact]
    public void EntregableCreadoNombreRepetidoRechazadoConsultadoEditadoYDesactivado()
    {
        DateTime ene = new DateTime(2024, 1, 15), feb = new DateTime(2024, 2, 15);
        IEntregable e = FabricaEntregable.f_obj_crearproyectoentregable(1, "01");
        // DateTime.MinValue as the real date is stored as null, the empty fechaReal below, and
        // 1000.4 comes back as 1000 from valorPlaneado.
        Assert.Equal("ok|1", e.f_str_CrearProyectoEntregable("Planos", "E1", "Planos finales", "PDF", ene, ene, DateTime.MinValue, true, 20, 1000.4, 0, 0));
        // The repeat is detected on the third argument, Nombre; the first argument and the code
        // both differ here.
        Assert.Equal("El entregable ya existe", e.f_str_CrearProyectoEntregable("Otro", "E2", "Planos finales", "", ene, ene, ene, false, 0, 0, 0, 0));
        BaseDatos.Sql("insert into pro_entregable (eid, entregable_codigo, Nombre) values ('02', 'E3', 'Actas')");
        // The company-02 row with the same Nombre doesn't block it. The new row gets id 3 because
        // the company-02 row took id 2.
        Assert.Equal("ok|3", e.f_str_CrearProyectoEntregable("Actas", "E3", "Actas", "", ene, ene, ene, false, 0, 0, 0, 0));
        Assert.Equal("1|E1|True|1000|", string.Join("|", e.f_dtt_ConsultarEntregable("Nombre = 'Planos finales'", "id, entregable_codigo, esExterno, valorPlaneado, fechaReal", "").Rows[0].ItemArray));
        Assert.Equal("", e.f_str_EditarEntregable(1, "Planos", "E5", "Planos v2", "DWG", ene, feb, feb, false, 20, 1000, 100, 1200));
        Assert.Equal("No existe el entregable", e.f_str_EditarEntregable(9, "Planos", "E5", "Planos v3", "", ene, feb, feb, false, 0, 0, 0, 0));
        // A null Nombre hits the NOT NULL constraint of the column.
        Assert.Contains("NOT NULL", e.f_str_EditarEntregable(1, "Planos", "E5", null, "", ene, feb, feb, false, 0, 0, 0, 0));
        Assert.Equal("ok|1", e.f_str_Desactivar(1));
        // Id 2 belongs to company 02, so it counts as missing.
        Assert.Equal("fallo|El recurso no existe", e.f_str_Desactivar(2));
        // The expected dates are built with the DateTime text of the current culture. Row 3 has a
        // real date because its create call passed January rather than MinValue.
        Assert.Equal("E5|Planos v2|DWG|" + feb + "|False|100|1200|False;E3|Actas||||||True;E3|Actas||" + ene + "|False|0|0|True", Fila("pro_entregable", "", "entregable_codigo, Nombre, Producto, fechaReal, esExterno, porcentajeReal, valorReal, active"));
    }

    [Fact]
    public void HitoCreadoNombreRepetidoRechazadoEditadoCompletadoEnSuListaYBorrado()
    {
        DateTime ene = new DateTime(2024, 1, 15), feb = new DateTime(2024, 2, 15);
        IHito h = FabricaHito.f_obj_crearproyectohito(1, "01");
        // MinValue again leaves the real date unset.
        Assert.Equal("ok|1", h.f_str_CrearHito("Cimientos", "H1", "PRY-1", ene, ene, DateTime.MinValue, "Base"));
        // Milestone names must be unique across projects, so Cimientos is refused even under
        // PRY-2.
        Assert.Equal("fallo|el Hito ya existe, debe tener otro nombre", h.f_str_CrearHito("Cimientos", "H9", "PRY-2", ene, ene, ene, ""));
        // This message for an unknown project has no fallo| prefix, unlike the duplicate message
        // above.
        Assert.Equal("El proyecto no existe", h.f_str_CrearHito("Muros", "H9", "PRY-9", ene, ene, ene, ""));
        Assert.Equal("ok|2", h.f_str_CrearHito("Techo", "H2", "PRY-2", feb, feb, DateTime.MinValue, ""));
        Assert.Equal("", h.f_str_EditarHito(1, "Cimientos", "H1", "PRY-1", ene, feb, DateTime.MinValue, "Base firme"));
        // Editing and completing an unknown id both give the same pro_hito message.
        Assert.Equal("No existe el registro 0 en pro_hito", h.f_str_EditarHito(9, "Muros", "H9", "PRY-1", ene, feb, ene, ""));
        Assert.Equal("No existe el registro 0 en pro_hito", h.f_str_MarcarHitoCompletado(9, "Muros", "1", feb, "", true));
        // PRY-3 exists only for company 02, so company 01 can't add a milestone to it.
        BaseDatos.Sql("insert into doc_documento (eid, id_subtipoDocumento, prefijo, documento_numero, version) values ('02', 17, 'PRY', 3, 1)");
        Assert.Equal("El proyecto no existe", h.f_str_CrearHito("Muros", "H3", "PRY-3", ene, ene, ene, ""));
        // Marks milestone 1 complete with a February real date. The checklist shows the projected
        // date already moved to February by the earlier edit.
        Assert.Equal("ok|1", h.completar_hito(1, 1, feb));
        Assert.Equal("1|Base firme|" + feb + "|" + feb + "|True", string.Join(";", h.f_dtt_ListChek("PRY-1").Rows.Cast<DataRow>().Select(r => r["id"] + "|" + r["Descripcion"] + "|" + r["fecha_proyectada"] + "|" + r["fecha_real"] + "|" + r["Completado"])));
        // Deletion looks the milestone up by name within the project, so under PRY-2 it isn't
        // found.
        Assert.Equal("fallo|El hito no existe", h.f_str_BorrarHito("Cimientos", "PRY-2"));
        // Deletion deactivates: the row stays with active False, and a second delete finds
        // nothing.
        Assert.Equal("ok|1", h.f_str_BorrarHito("Cimientos", "PRY-1"));
        Assert.Equal("fallo|El hito no existe", h.f_str_BorrarHito("Cimientos", "PRY-1"));
        Assert.Equal("1|False;2|True", Fila("pro_hito", "", "id, active"));
    }
}
