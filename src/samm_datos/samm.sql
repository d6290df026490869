-- Schema of the database (SQL Server), only the tables, views and columns that the code uses.
-- Run it through Idae.f_str_ejecutarComandoSQLConGO. Every table keeps id, eid (company) and uid.

-- Tables that are not per company (esmultiempresa = 0); a table missing here is per company.
create table gen_tabla (id int IDENTITY(1,1) PRIMARY KEY, tabla nvarchar(100) not null, esmultiempresa bit not null)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('gen_tabla', 0)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('gen_error', 0)
GO
create table gen_error (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), error nvarchar(max), codigo nvarchar(50), seguimiento nvarchar(max), version nvarchar(50), cliente nvarchar(100), id_usuario int, fecha_fh datetime)
GO
create table gen_config (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), modulo nvarchar(50) not null, config nvarchar(100) not null, valor nvarchar(max), descripcion nvarchar(200), idObjeto int, id_usuarioModifico int, fechaModificacion datetime)
GO
create table gen_envioCorreo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_estadoTipodocumento int, estrategia int, active bit)
GO
create table doc_documento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_subtipoDocumento int, [id_tercero.cliente] int, [id_tercero.proveedor] int)
GO
create table doc_subtipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tipoDocumento int)
GO
create table [doc_documento.solicitud] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, email nvarchar(200), documento_codigo nvarchar(50))
GO
create table [doc_documento.ot] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.coordinador] int, email nvarchar(200), documento_codigo nvarchar(50))
GO
create table [doc_documento.requisicion] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int)
GO
create table [doc_documento.cotizacion] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.asesor] int, email nvarchar(200), documento_codigo nvarchar(50))
GO
create table [doc_documento.entrada] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.recibe] int, [id_tercero.transportador] int)
GO
create table [doc_documento.salida] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.recibe] int, [id_tercero.transportador] int)
GO
create view view_doc_documento_solicitud as select t.*, t.documento_codigo as doc_documento_solicitud_documento_codigo from [doc_documento.solicitud] t
GO
create view view_doc_documento_ot as select t.*, t.documento_codigo as doc_documento_ot_documento_codigo from [doc_documento.ot] t
GO
create view view_doc_documento_cotizacion as select t.*, t.documento_codigo as doc_documento_cotizacion_documento_codigo from [doc_documento.cotizacion] t
GO
create table ter_tercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tercero nvarchar(200), email nvarchar(200))
GO
create table ter_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tercero int, contacto nvarchar(200), email nvarchar(200), accesoActivo bit)
GO
create table ter_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sucursal nvarchar(200), email nvarchar(200))
GO
create table seg_usuario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), nombre nvarchar(200), email nvarchar(200))
GO
create table doc_documento_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int, id_contacto int)
GO
create view view_doc_documento_contacto as select id, eid, id_documento, id_contacto from doc_documento_contacto
GO
create table ter_contacto_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contacto int, id_sucursal int)
GO
create view view_ter_contacto_sucursal as select id, eid, id_contacto, id_sucursal from ter_contacto_sucursal
GO
create table ort_programacion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.ot] int, id_usuario int)
GO
create view view_ort_programacion as select id, eid, [id_documento.ot], id_usuario from ort_programacion
GO
create table geo_ubicacion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tabla nvarchar(100), idObjeto int, latitud float, longitud float, ubicacion nvarchar(100), ubicacion_codigo nvarchar(100), fecha_fh datetime)
GO
