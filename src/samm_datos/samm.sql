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
create table gen_config (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), modulo nvarchar(50) not null, config nvarchar(100) not null, valor nvarchar(max), descripcion nvarchar(200), idObjeto int, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table seg_registroPeticion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_usuario int, urlServicio nvarchar(500), modulo nvarchar(100), aplicacion nvarchar(100), peticion nvarchar(max), fechaPeticion_fh datetime, esExitosa bit, mensajeRespuesta nvarchar(max), resEnArchivo bit, codigo nvarchar(100), fechaRespuesta_fh datetime)
GO
create table gen_moneda (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), abreviatura nvarchar(10) not null, cambio float, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table cat_sistema (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sistema nvarchar(100) not null, sistema_codigo nvarchar(50) not null, active bit default 1)
GO
create table equ_equipo_sistema (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_equipo int not null, id_sistema int not null, active bit default 1)
GO
create table cat_listaPrecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), listaPrecio nvarchar(100) not null, listaPrecio_codigo nvarchar(50) not null, active bit default 1)
GO
create table cat_catalogo_listaPrecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_catalogo int not null, id_listaPrecio int not null, precio float, active bit default 1)
GO
create table seg_usuario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_perfil int, nombre nvarchar(200), email nvarchar(200), active bit default 1, usuario nvarchar(100))
GO
create table doc_subtipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tipoDocumento int not null, active bit default 1, prefijo nvarchar(10))
GO
create table doc_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), estadoTipoDocumento nvarchar(100) not null, estadoTipoDocumento_codigo nvarchar(10) not null, id_tipoDocumento int not null, orden int, afectainventario bit default 0, active bit default 1)
GO
create table doc_estadoTipoDocumento_subtipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_subtipoDocumento int not null, id_estadoTipoDocumento int not null, [id_estadoTipoDocumento.destino] int not null, active bit default 1)
GO
create view view_doc_estadoTipoDocumento_subtipoDocumento as select r.id, r.eid, r.active, r.id_subtipoDocumento, r.id_estadoTipoDocumento, r.[id_estadoTipoDocumento.destino] as id_estadoTipoDocumento_destino,
  d.estadoTipoDocumento as doc_estadoTipoDocumento_destino_estadoTipoDocumento, d.estadoTipoDocumento_codigo as doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo,
  d.orden as doc_estadoTipoDocumento_destino_orden, d.afectainventario as doc_estadoTipoDocumento_destino_afectainventario
  from doc_estadoTipoDocumento_subtipoDocumento r inner join doc_estadoTipoDocumento d on d.id = r.[id_estadoTipoDocumento.destino]
GO
create table doc_estadoTipoDocumento_perfil (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_perfil int not null, id_estadoTipoDocumento int not null, active bit default 1)
GO
create table doc_motivoestado (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), motivoestado nvarchar(200) not null, id_estadoTipoDocumento int not null, active bit default 1)
GO
create table doc_documento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_subtipoDocumento int not null, id_estadoTipoDocumento int, active bit default 1, [id_tercero.cliente] int, [id_tercero.proveedor] int)
GO
create table doc_documento_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int not null, id_estadoTipoDocumento int not null, id_motivoestado int, notas nvarchar(200), id_usuarioModifico int, fechaModificacion datetime)
GO
create table doc_tipoPendiente (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tipoPendiente nvarchar(100) not null, active bit default 1)
GO
create table gen_archivo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tabla nvarchar(100) not null, idObjeto int not null, archivo nvarchar(300) not null, archivo_codigo nvarchar(100), descripcion nvarchar(max), esPrincipal bit not null, ruta nvarchar(max), tamano int)
GO
create table gen_envioCorreo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_estadoTipodocumento int, estrategia int, active bit)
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
create table ter_tercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tercero nvarchar(200), email nvarchar(200), tercero_codigo nvarchar(50), tercero_nit nvarchar(30), tercero_nombreCorto nvarchar(100), direccion nvarchar(200), contacto nvarchar(200), telefono nvarchar(50), fax nvarchar(50), website nvarchar(200), representante nvarchar(200), notas nvarchar(max), clasificacion nvarchar(50), esCliente bit, esProveedor bit, esTransportador bit, esFabricante bit, esEmpresaPropia bit, esProspecto bit, id_zona int, id_estadoTercero int, id_naturalezaTercero int, id_formaPago int, tiempoEntrega int)
GO
create table ter_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tercero int, contacto nvarchar(200), email nvarchar(200), accesoActivo bit)
GO
create table ter_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sucursal nvarchar(200), email nvarchar(200), sucursal_codigo nvarchar(50), contacto nvarchar(200), telefono nvarchar(50), Fax nvarchar(50), Direccion nvarchar(200), codigorecursiva nvarchar(200), paraVenta bit, paraSoporte bit, paraAlquiler bit, active bit default 1, id_tercero int, id_sucursal int, id_zona int, id_estadoTercero int, [id_usuario.asesor] int, [id_usuario.tecnico] int)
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
create table gen_empresa (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), empresa nvarchar(200) not null, aplicacion nvarchar(50), active bit default 1)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('gen_empresa', 0)
GO
create table ter_tercero_listaprecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tercero int not null, id_listaprecio int not null)
GO
create table ter_estadoTercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), estadoTercero nvarchar(100) not null)
GO
create table ter_naturalezaTercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), naturalezaTercero nvarchar(100) not null)
GO
create table gen_zona (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), zona_codigo nvarchar(50) not null)
GO
