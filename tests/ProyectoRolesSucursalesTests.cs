/*
 * Exercises role, role–contact, branch–project, file-review and executor objects from their
 * factories for user 1 and company 01. The constructor seeds a fresh database with contacts Ana
 * (1) and Luis (2), projects PRY-1 and PRY-2, and branches Norte (1) and Sur (2). Methods answer
 * ok|id or fallo|message. Each test ends by reading its table through Fila, which shows rows that
 * were deactivated rather than deleted, and company-02 rows added by hand stay out of company 01's
 * results.
 */
using System;
using System.Data;
using System.Linq;
using capadatos.samm_datos;
using renrevan;
using Xunit;
using static BaseDatos;

/// <summary>Project roles and the contacts that hold them, branches of projects, files reviewed by executors.</summary>
public class ProyectoRolesSucursalesTests
{
    public ProyectoRolesSucursalesTests()
    {
        BaseDatos.Nueva();
        BaseDatos.Sql("insert into ter_contacto (eid, id_tercero, contacto) values ('01', 1, 'Ana'), ('01', 1, 'Luis')");
        BaseDatos.Sql("insert into doc_documento (eid, id_subtipoDocumento, prefijo, documento_numero, version) values ('01', 17, 'PRY', 1, 1), ('01', 17, 'PRY', 2, 1)");
        BaseDatos.Sql("insert into ter_sucursal (eid, id_tercero, sucursal) values ('01', 1, 'Norte'), ('01', 1, 'Sur')");
    }

    [Fact]
    public void RolCreadoConsultadoEditadoYSuEnlaceDesactivado()
    {
        IProyectoRol r = FabricaRol.f_obj_obtener_proyectorol(1, "01");
        Assert.Equal("ok|1", r.f_str_crearproyectorol("Gerente"));
        // A null role name is refused.
        Assert.StartsWith("fallo|", r.f_str_crearproyectorol(null));
        // Fabricaproyectos hands out a role object over the same table, so this role takes id 2.
        Assert.Equal("ok|2", Fabricaproyectos.obtenerproyectorol(1, "01").f_str_crearproyectorol("Interventor"));
        Assert.Equal("Gerente", r.f_str_consultalraproyectoRol("id = 1", "rol").Rows[0][0]);
        Assert.Equal("ok|1", r.f_str_editarProyectorol(1, "Director"));
        Assert.Equal("fallo|No existe el rol 9", r.f_str_editarProyectorol(9, "X"));
        // Links role 1 to contact 2, Luis; the arguments are role then contact.
        Assert.Equal("ok|1", FabricaRolContacto.obtenerRolContacto(1, "01").f_str_crearolcontacto(1, 2));
        // On the role object this call deactivates the role–contact link for role 1 and contact 2;
        // pro_rol keeps both roles active.
        Assert.Equal("ok|1", r.f_str_activardesactivar(1, 2, false));
        // Role 2 has no link with contact 2.
        Assert.Equal("fallo|No existe el rol del contacto", r.f_str_activardesactivar(2, 2, false));
        Assert.Equal("Director|True;Interventor|True", Fila("pro_rol", "", "rol, active"));
        Assert.Equal("1|2|False", Fila("pro_rol_contacto", "", "id_rol, id_contacto, active"));
        // Fabricaproyectos also supplies deliverables; in the fresh database this one gets id 1.
        Assert.Equal("ok|1", Fabricaproyectos.obtenerproyectoentregable(1, "01").f_str_CrearProyectoEntregable("Planos", "E1", "Planos", "PDF", DateTime.Today, DateTime.Today, DateTime.MinValue, false, 0, 0, 0, 0));
    }

    [Fact]
    public void ContactoConRolEditadoYDesasignado()
    {
        IProyectoRol r = FabricaRol.f_obj_obtener_proyectorol(1, "01");
        r.f_str_crearproyectorol("Gerente");
        r.f_str_crearproyectorol("Interventor");
        IProyectoRolContacto c = FabricaRolContacto.obtenerRolContacto(1, "01");
        Assert.Equal("ok|1", c.f_str_crearolcontacto(1, 1));
        // The same role–contact pair can't be linked twice.
        Assert.Equal("fallo|El contacto ya tiene el rol", c.f_str_crearolcontacto(1, 1));
        Assert.Equal("fallo|No existe el rol 9", c.f_str_crearolcontacto(9, 1));
        Assert.Equal("fallo|No existe el contacto 9", c.f_str_crearolcontacto(1, 9));
        Assert.Equal("ok|2", c.f_str_crearolcontacto(2, 2));
        // Moves link 2 to role 1 and contact 2, which the final read shows as its second row.
        Assert.Equal("ok|2", c.f_str_editarRolContacto(2, 1, 2));
        Assert.Equal("fallo|No existe el contacto 9", c.f_str_editarRolContacto(2, 1, 9));
        Assert.Equal("fallo|No existe el rol del contacto", c.f_str_editarRolContacto(7, 1, 2));
        // Deactivation by role and contact, or by link id, leaves each row in place with active
        // False.
        Assert.Equal("ok|1", c.f_str_DesasignarRolcontacto(1, 1, false));
        Assert.Equal("ok|2", c.f_str_activardesactivarXid(2, false));
        Assert.Equal("1|1|False;1|2|False", Fila("pro_rol_contacto", "", "id_rol, id_contacto, active"));
        // The query returns both links of role 1 whatever their state.
        Assert.Equal(2, c.f_dtt_consultar("id_rol = 1", "id").Rows.Count);
    }

    [Fact]
    public void SucursalEnlazadaPorNombreYPorIdConsultadaEditadaYDesactivada()
    {
        IProyectoSucursal s = FabricaProyectoSucursal.f_str_obtenerProyectoSucursal(1, "01");
        // The branch is given by name and the project as prefix-number; the same pair can't be
        // linked twice.
        Assert.Equal("ok|1", s.f_str_crearProyectoSucursal("Norte", "PRY-1"));
        Assert.Equal("fallo|La sucursal ya está en el proyecto", s.f_str_crearProyectoSucursal("Norte", "PRY-1"));
        Assert.Equal("fallo|No existe la sucursal Este", s.f_str_crearProyectoSucursal("Este", "PRY-1"));
        Assert.Equal("fallo|El proyecto no existe", s.f_str_crearProyectoSucursal("Sur", "PRY-9"));
        // Ids variant: a free-text name, branch 2 and project 1. The edit below later replaces all
        // three.
        Assert.Equal("ok|2", s.f_str_crearPoyectoSucursalIds("Sede sur", 2, 1));
        Assert.Equal("fallo|No existe la sucursal 9", s.f_str_crearPoyectoSucursalIds("X", 9, 1));
        // Only the link of branch 1 matches; the link made by name stores the branch name Norte as
        // proyectoSucursal.
        Assert.Equal("Norte|1", string.Join("|", s.f_dtt_consultar("id_sucursal = 1").AsEnumerable().Select(r => r["proyectoSucursal"] + "|" + r["id_documento.proyecto"])));
        Assert.Equal("ok|2", s.f_str_editarProyectoSucursal(2, "Sur", 2, 2, true));
        Assert.Equal("fallo|No existe la sucursal del proyecto", s.f_str_editarProyectoSucursal(7, "Sur", 2, 2, true));
        // After the edit, link 2 belongs to project 2, so deactivating branch 2 in project 1 finds
        // nothing.
        Assert.Equal("ok|1", s.f_str_activar_desactivar(1, 1, false));
        Assert.Equal("ok|2", s.f_str_activar_desactivarXid(2, false));
        Assert.Equal("fallo|No existe la sucursal del proyecto", s.f_str_activar_desactivar(2, 1, false));
        Assert.Equal("Norte|1|1|False;Sur|2|2|False", Fila("pro_proyecto_sucursal", "", "proyectoSucursal, id_sucursal, [id_documento.proyecto], active"));
    }

    [Fact]
    public void ArchivoDelProyectoConRevisorSinRevisarRevisadoAprobadoYReasignado()
    {
        // User 1 is luis and user 2 is ana; the executor rows that follow map them the other way
        // round.
        BaseDatos.Sql("insert into seg_usuario (eid, usuario) values ('01', 'luis'), ('01', 'ana')");
        BaseDatos.Sql("insert into pro_ejecutores (eid, id_usuario, ejecutores) values ('01', 2, 'Ana'), ('01', 1, 'Luis')");   // Ana: user 2, executor 1
        // Files 1 and 2, the main files of projects 1 and 2.
        BaseDatos.Sql("insert into gen_archivo (eid, tabla, idObjeto, archivo, esPrincipal) values ('01', 'doc_documento', 1, 'plano.pdf', 1), ('01', 'doc_documento', 2, 'acta.pdf', 1)");
        ISeguimientoArchivo a = FabricaEjecutorArchivo.f_obj_obtenerEjecutorArchivo(1, "01");
        // The reviewer is found by user name, so ana becomes reviewer of file 1 through her
        // executor row, id 1.
        Assert.Equal("ok|1", a.f_str_agregarRevisorAlArchivo(1, "ana"));
        // A company-02 assignment that becomes row 2; the final read of the table shows it
        // unchanged.
        BaseDatos.Sql("insert into pro_ejecutores_archivo (eid, id_archivo, id_ejecutores) values ('02', 2, 2)");
        Assert.Equal("fallo|el usuario no se encuentra registrado", a.f_str_agregarRevisorAlArchivo(1, "nadie"));
        Assert.Equal("fallo|no se encuentra el archivo", a.f_str_agregarRevisorAlArchivo(9, "ana"));
        // The listing narrows to object 1 of doc_documento, and the same object under another
        // table gives nothing.
        Assert.Equal(1, a.f_dtt_listadoArchivosSinRevisar("ana").Rows.Count);
        Assert.Equal("plano.pdf", a.f_dtt_listadoArchivosSinRevisar("ana", 1, "doc_documento").Rows[0]["gen_archivo_archivo"]);
        Assert.Equal(0, a.f_dtt_listadoArchivosSinRevisar("ana", 1, "ter_tercero").Rows.Count);
        // An unknown file and an unknown user are each refused with their own message.
        Assert.Equal("fallo|no existe el archivo", a.f_str_revisarArchivoPorEjecutor(1, 9, "ana"));
        Assert.Equal("fallo|no existe el usuario", a.f_str_revisarArchivoPorEjecutor(1, 1, "nadie"));
        Assert.Equal("ok|1", a.f_str_revisarArchivoPorEjecutor(1, 1, "ana"));
        // Once reviewed, the file leaves the list of unreviewed files.
        Assert.Equal(0, a.f_dtt_listadoArchivosSinRevisar("ana").Rows.Count);
        Assert.Equal("fallo|el archivo no existe", a.f_str_aprobarArchivoPorEjecutor(1, 9, "ana"));
        Assert.Equal("ok|1", a.f_str_aprobarArchivoPorEjecutor(1, 1, "ana"));
        // Columns of this listing carry a table prefix, pro_ejecutores_ or gen_archivo_, apart
        // from the review flags.
        DataRow f = a.f_dtt_listadoArchivosElemento("ana", 1, "doc_documento").Rows[0];
        Assert.Equal("True|True|Ana|plano.pdf", f["revisado"] + "|" + f["aprobado"] + "|" + f["pro_ejecutores_ejecutores"] + "|" + f["gen_archivo_archivo"]);
        // Reassigns link 1 to file 2 and executor 1, so both rows end on file 2.
        Assert.Equal("ok|1", a.f_str_editarEjecutorArchivo(1, 2, 1));
        Assert.Equal("2|1;2|2", Fila("pro_ejecutores_archivo", "", "id_archivo, id_ejecutores"));
    }

    [Fact]
    public void EjecutorEditadoPorSuIdYAsignacionesDeSuEmpresa()
    {
        BaseDatos.Sql("insert into pro_ejecutores (eid, id_usuario, ejecutores) values ('01', 2, 'Ana')");
        // Executor 1, Ana, belongs to company 01; its only project assignment belongs to company
        // 02.
        BaseDatos.Sql("insert into doc_documento_proyecto_ejecutores (eid, [id_documento.proyecto], id_ejecutores) values ('02', 1, 1)");
        IEjecutores e = FabricaEjecutores.f_obj_crearEjecutor(1, "01");
        // An unknown executor id is refused.
        Assert.Equal("fallo|El Ejecutor no existe", e.f_str_EditarEjecutor(9, "Ana", "E9", 5, "hora"));
        // The company-02 assignment isn't counted for company 01.
        Assert.Equal(0, e.f_dtt_consultarasignado("", "id", "").Rows.Count);
        // The new assignment takes id 2, after the company-02 row.
        Assert.Equal("ok|2", e.f_str_AsignarProyecto(1, 1));
    }
}
