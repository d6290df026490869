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
create table gen_moneda (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), abreviatura nvarchar(10) not null, cambio float, active bit default 1, id_usuarioModifico int, fechaModificacion datetime, moneda_codigo nvarchar(20))
GO
create table cat_sistema (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sistema nvarchar(100) not null, sistema_codigo nvarchar(50) not null, active bit default 1)
GO
create table equ_equipo_sistema (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_equipo int not null, id_sistema int not null, active bit default 1)
GO
create table cat_listaPrecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), listaPrecio nvarchar(100) not null, listaPrecio_codigo nvarchar(50) not null, active bit default 1)
GO
create table cat_catalogo_listaPrecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_catalogo int not null, id_listaPrecio int not null, precio float, active bit default 1)
GO
create table seg_usuario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_perfil int, nombre nvarchar(200), email nvarchar(200), active bit default 1, usuario nvarchar(100) not null default '', clave nvarchar(200), fechaCambioClave_fh datetime, [id_tercero.cliente] int, [id_tercero.proveedor] int, idDispositivo nvarchar(200), id_usuarioModifico int, fechaModificacion datetime)
GO
create table doc_subtipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tipoDocumento int not null, subtipoDocumento_codigo nvarchar(50), prefijo nvarchar(20), active bit default 1)
GO
create table doc_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), estadoTipoDocumento nvarchar(100) not null, estadoTipoDocumento_codigo nvarchar(10) not null, id_tipoDocumento int not null, orden int, afectainventario bit default 0, active bit default 1)
GO
create table doc_estadoTipoDocumento_subtipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_subtipoDocumento int not null, id_estadoTipoDocumento int not null, [id_estadoTipoDocumento.destino] int not null, active bit default 1)
GO
create view view_doc_estadoTipoDocumento_subtipoDocumento as select r.id, r.eid, r.active, r.id_subtipoDocumento, r.id_estadoTipoDocumento, r.[id_estadoTipoDocumento.destino] as id_estadoTipoDocumento_destino,
  d.estadoTipoDocumento as doc_estadoTipoDocumento_destino_estadoTipoDocumento, d.estadoTipoDocumento_codigo as doc_estadoTipoDocumento_destino_estadoTipoDocumento_codigo,
  d.orden as doc_estadoTipoDocumento_destino_orden, d.afectainventario as doc_estadoTipoDocumento_destino_afectainventario,
  o.orden as doc_estadoTipoDocumento_orden, s.id_tipoDocumento as doc_subtipoDocumento_id_tipoDocumento
  from doc_estadoTipoDocumento_subtipoDocumento r inner join doc_estadoTipoDocumento d on d.id = r.[id_estadoTipoDocumento.destino]
  left join doc_estadoTipoDocumento o on o.id = r.id_estadoTipoDocumento left join doc_subtipoDocumento s on s.id = r.id_subtipoDocumento
GO
create table doc_estadoTipoDocumento_perfil (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_perfil int not null, id_estadoTipoDocumento int not null, active bit default 1)
GO
create table doc_motivoestado (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), motivoestado nvarchar(200) not null, motivoestado_codigo nvarchar(50), id_estadoTipoDocumento int not null, active bit default 1)
GO
create table doc_documento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_subtipoDocumento int not null, id_estadoTipoDocumento int, active bit default 1, [id_tercero.cliente] int, [id_tercero.proveedor] int, prefijo nvarchar(20), documento_numero int, version int, documento_codigo nvarchar(50), id_documento int, id_motivoestado int, id_prioridadDocumento int, fechaCierre_ff datetime, id_usuarioModifico int, fechaModificacion datetime,
  fecha_fh datetime, fechaSugerida_fh datetime, fechaLimite_fh datetime, id_moneda int, documento nvarchar(200), subtotal float, iva float, total float, [id_usuario.asignado] int)
GO
create table doc_documento_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int not null, id_estadoTipoDocumento int not null, id_motivoestado int, notas nvarchar(200), id_usuarioModifico int, fechaModificacion datetime)
GO
create table doc_tipoPendiente (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tipoPendiente nvarchar(100) not null, active bit default 1)
GO
create table gen_archivo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tabla nvarchar(100) not null, idObjeto int not null, archivo nvarchar(300) not null, archivo_codigo nvarchar(100), descripcion nvarchar(max), esPrincipal bit not null, ruta nvarchar(max), tamano int)
GO
create table gen_envioCorreo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_estadoTipodocumento int, estrategia int, active bit)
GO
create table [doc_documento.solicitud] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, email nvarchar(200), fecha_fh datetime, fechaSugerida_fh datetime, fechaLimite_fh datetime,
  id_equipo int, id_zona int, solicitante nvarchar(200), cargo nvarchar(100), direccion nvarchar(200), telefono nvarchar(50), id_departamentoSolicitud int, id_medioSolicitud int, motivoServicio nvarchar(max) not null, solucion bit default 0)
GO
create table [doc_documento.ot] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int not null, [id_usuario.coordinador] int, email nvarchar(200), documento_codigo nvarchar(50),
  id_tipoServicio int, id_equipo int, documento_ot nvarchar(200), contacto nvarchar(200), cargo nvarchar(100), telefono nvarchar(50), fax nvarchar(50), direccionUbicacion nvarchar(200), motivoServicio nvarchar(max), enTaller bit default 0,
  diagnosticoInicial nvarchar(max), duracionEstimada float, fechaGarantia_ff datetime, fechaCompromiso_fh datetime, trabajos nvarchar(max), recomendaciones nvarchar(max), compromisos nvarchar(max), reclamacionFabrica nvarchar(max),
  porcentajeCliente float, porcentajeDistribuidor float, porcentajeFabricante float, segunTempario bit default 0, distribuyeCentros bit default 0, id_motivoCancelacion int, id_sistema int, id_departamentoSolicitud int, id_contrato int, id_zona int)
GO
create table [doc_documento.requisicion] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int)
GO
create table [doc_documento.cotizacion] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int not null default 0, [id_usuario.asesor] int, email nvarchar(200), documento_codigo nvarchar(50), esAIU bit default 0, procentajeA float, procentajeI float, procentajeU float,
  documento_cotizacion nvarchar(200), contacto nvarchar(200), cargo nvarchar(100), telefono nvarchar(50), id_equipo int, validez int, encabezado nvarchar(max), condiciones nvarchar(max), notas nvarchar(max), valorA float, valorI float, valorU float)
GO
create table [doc_documento.entrada] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.recibe] int not null, [id_tercero.transportador] int, fecha_fh datetime, fechaSugerida_fh datetime, fechaLimite_fh datetime,
  telefonoEntrega nvarchar(50), direccionEntrega nvarchar(200), asunto nvarchar(200), solicitante nvarchar(200), observaciones nvarchar(max), id_moneda int, esPorAjuste bit default 0)
GO
create table [doc_documento.salida] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, [id_usuario.recibe] int not null, [id_tercero.transportador] int)
GO
create view view_doc_documento_solicitud as select d.*, t.id_sucursal, t.email, t.id_equipo, t.id_zona, t.solicitante, t.cargo, t.direccion, t.telefono,
  t.id_departamentoSolicitud, t.id_medioSolicitud, t.motivoServicio, t.solucion, d.documento_codigo as doc_documento_solicitud_documento_codigo from [doc_documento.solicitud] t inner join doc_documento d on d.id = t.id
GO
create view view_doc_documento_ot as select d.*, t.id_sucursal, t.[id_usuario.coordinador], t.email, t.id_tipoServicio, t.id_equipo, t.documento_ot, t.contacto, t.cargo, t.telefono, t.motivoServicio,
  d.documento_codigo as doc_documento_ot_documento_codigo from [doc_documento.ot] t inner join doc_documento d on d.id = t.id
GO
create view view_doc_documento_cotizacion as select t.*, t.documento_codigo as doc_documento_cotizacion_documento_codigo, d.prefijo as doc_documento_prefijo, d.documento_numero as doc_documento_documento_numero,
  d.id_subtipoDocumento as doc_documento_id_subtipoDocumento, d.id_estadoTipoDocumento as doc_documento_id_estadoTipoDocumento, d.[id_tercero.cliente] as [doc_documento_id_tercero.cliente], d.id_documento as doc_documento_id_documento,
  d.fecha_fh as doc_documento_fecha_fh, d.fechaSugerida_fh as doc_documento_fechaSugerida_fh, d.fechaLimite_fh as doc_documento_fechaLimite_fh, d.id_prioridadDocumento as doc_documento_id_prioridadDocumento, d.id_moneda as doc_documento_id_moneda,
  c.tercero as ter_tercero_tercero, s.sucursal as ter_sucursal_sucursal, e.estadoTipoDocumento as doc_estadoTipoDocumento_estadoTipoDocumento
  from [doc_documento.cotizacion] t inner join doc_documento d on d.id = t.id left join ter_tercero c on c.id = d.[id_tercero.cliente] left join ter_sucursal s on s.id = t.id_sucursal left join doc_estadoTipoDocumento e on e.id = d.id_estadoTipoDocumento
GO
create table ter_tercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tercero nvarchar(200), email nvarchar(200), tercero_nit nvarchar(30), tercero_codigo nvarchar(50), tercero_nombreCorto nvarchar(100), direccion nvarchar(200), contacto nvarchar(200), telefono nvarchar(50), fax nvarchar(50), website nvarchar(200), representante nvarchar(200), notas nvarchar(max), clasificacion nvarchar(50), esCliente bit, esProveedor bit, esTransportador bit, esFabricante bit, esEmpresaPropia bit, esProspecto bit, id_zona int, id_estadoTercero int, id_naturalezaTercero int, id_formaPago int, tiempoEntrega int)
GO
create table ter_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tercero int not null, contacto nvarchar(200) not null, email nvarchar(200), accesoActivo bit, contacto_codigo nvarchar(50), telefono nvarchar(50), fax nvarchar(50), direccion nvarchar(200), telefonoMovil nvarchar(50), id_usuario int, cargo nvarchar(100), codigoAcceso nvarchar(200), id_cargoContacto int, active bit default 1)
GO
create table ter_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sucursal nvarchar(200), email nvarchar(200), id_tercero int, sucursal_codigo nvarchar(50), contacto nvarchar(200), telefono nvarchar(50), Fax nvarchar(50), Direccion nvarchar(200), codigorecursiva nvarchar(200), paraVenta bit, paraSoporte bit, paraAlquiler bit, active bit default 1, id_sucursal int, id_zona int, id_listaPrecio int, id_estadoTercero int, [id_usuario.asesor] int, [id_usuario.tecnico] int)
GO
create table doc_documento_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int, id_contacto int)
GO
create view view_doc_documento_contacto as select id, eid, id_documento, id_contacto from doc_documento_contacto
GO
create table ter_contacto_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contacto int, id_sucursal int)
GO
create view view_ter_contacto_sucursal as select id, eid, id_contacto, id_sucursal from ter_contacto_sucursal
GO
create table ort_programacion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.ot] int, id_usuario int, id_tipoProgramacion int, id_reporteTecnico int, desde_fh datetime)
GO
create view view_ort_programacion as select id, eid, [id_documento.ot], id_usuario, id_tipoProgramacion, id_reporteTecnico, desde_fh from ort_programacion
GO
create table geo_ubicacion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tabla nvarchar(100), idObjeto int, latitud float, longitud float, ubicacion nvarchar(100), ubicacion_codigo nvarchar(100), fecha_fh datetime)
GO
create table gen_empresa (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), empresa nvarchar(200) not null, aplicacion nvarchar(50), active bit default 1)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('gen_empresa', 0)
GO
create table ter_cargoContacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), cargoContacto nvarchar(100) not null, active bit default 1)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('seg_perfil', 0)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('seg_permiso', 0)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('seg_perfil_permiso', 0)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('seg_menu', 0)
GO
create table seg_perfil (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), perfil nvarchar(100) not null, esTecnico bit default 0, esCoordinador bit default 0, esComercial bit default 0, active bit default 1)
GO
create table seg_permiso (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), permiso nvarchar(200) not null, permiso_codigo nvarchar(100) not null, aplicacion nvarchar(20) not null, active bit default 1)
GO
create table seg_perfil_permiso (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_perfil int not null, id_permiso int not null, active bit default 1)
GO
create table seg_menu (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), menu nvarchar(200) not null, url nvarchar(500), orden int, id_permiso int not null, active bit default 1)
GO
create table seg_sesionUsuario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_usuario int not null, sesion nvarchar(200), fechaInicio_fh datetime, fechaFin_fh datetime, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
insert into gen_tabla (tabla, esmultiempresa) values ('doc_tipoDocumento', 0)
GO
create table doc_tipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tipoDocumento nvarchar(100) not null, tipoDocumento_codigo nvarchar(100) not null, esSalida bit default 0)
GO
create view view_doc_subtipoDocumento as select s.*, t.tipoDocumento_codigo as doc_tipoDocumento_tipoDocumento_codigo from doc_subtipoDocumento s left join doc_tipoDocumento t on t.id = s.id_tipoDocumento
GO
create table doc_prioridadDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), prioridadDocumento nvarchar(100), prioridadDocumento_codigo nvarchar(20) not null, id_tipoDocumento int not null, tiempoRespuesta int, active bit default 1)
GO
create table doc_flujoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_subtipoDocumento.origen] int not null, [id_estadoTipoDocumento.origen] int not null, [id_subtipoDocumento.destino] int not null, [id_estadoTipoDocumento.resultado] int, replicarItems bit default 0, active bit default 1)
GO
create view view_doc_flujoDocumento as select f.id, f.eid, f.active, f.[id_subtipoDocumento.origen] as id_subtipoDocumento_origen, f.[id_estadoTipoDocumento.origen] as id_estadoTipoDocumento_origen,
  f.[id_subtipoDocumento.destino] as id_subtipoDocumento_destino, f.[id_estadoTipoDocumento.resultado] as id_estadoTipoDocumento_resultado, f.replicarItems,
  o.id_tipoDocumento as doc_subtipoDocumento_origen_id_tipoDocumento, d.id_tipoDocumento as doc_subtipoDocumento_destino_id_tipoDocumento
  from doc_flujoDocumento f left join doc_subtipoDocumento o on o.id = f.[id_subtipoDocumento.origen] left join doc_subtipoDocumento d on d.id = f.[id_subtipoDocumento.destino]
GO
create table doc_documentoComentario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int not null, documentoComentario nvarchar(200), comentario nvarchar(max), cerrada bit default 0, recordar bit default 0, id_usuarioModifico int, fechaModificacion datetime, fechaOrden datetime, fechaOriginal datetime)
GO
create table cat_catalogo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), catalogo nvarchar(300) not null, catalogo_codigo nvarchar(100), id_tipoCatalogo int, active bit default 1, codigoInventario nvarchar(50), id_impuesto int, precioVenta float)
GO
create table cat_tipoCatalogo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tipoCatalogo nvarchar(100), afectaInventario bit default 0)
GO
create table gen_bodega (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), bodega nvarchar(100), bodega_codigo nvarchar(50) not null, active bit default 1)
GO
create table doc_centroCosto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), centroCosto nvarchar(100), centroCosto_codigo nvarchar(50) not null, active bit default 1)
GO
create table gen_incoterm (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), incoterm nvarchar(100), incoterm_codigo nvarchar(20) not null, active bit default 1)
GO
create table doc_itemDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int not null, id_catalogo int, itemDocumento nvarchar(300), itemDocumento_codigo nvarchar(100),
  id_bodega int, id_centroCosto int, id_incoterm int, detalle nvarchar(max), id_itemDocumento int, [id_itemDocumento.superior] int, costear bit default 0, esUrgente bit default 0,
  cantAuxiliar float, cantidadPlaneado float, cantidadEjecutado float, costoPlaneado float, costoEjecutado float, valorUnitarioPlaneado float, valorUnitarioEjecutado float,
  porcdto float, porciva float, dtoPlaneado float, dtoEjecutado float, ivaPlaneado float, ivaEjecutado float, subtotalPlaneado float, subtotalEjecutado float, totalPlaneado float, totalEjecutado float,
  porcentajeCliente float, porcentajeDistribuidor float, porcentajeFabricante float, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table doc_documento_catalogo_tempario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_itemDocumento int not null, [id_catalogo.tempario] int not null)
GO
create table cat_atributo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), atributo nvarchar(200) not null, atributo_codigo nvarchar(50), id_subtipoDocumento int, requerido bit default 0, active bit default 1, esObligatorio bit default 0, id_tipoAtributo int)
GO
create table doc_documentoAtributo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_documento int not null, id_atributo int not null, id_opcionAtributo int, documentoAtributo nvarchar(max), documentoAtributo_codigo nvarchar(100))
GO
create table doc_subtipoDocumento_perfil (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tabla nvarchar(100) not null, id_perfil int not null, id_subtipoDocumento int not null, active bit default 1)
GO
create table cat_catalogo_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_catalogo int not null, id_estadoTipoDocumento int not null, active bit default 1)
GO
create table syn_puntoIntegracion_estadoTipoDocumento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_puntoIntegracion int not null, id_estadoTipoDocumento int not null, active bit default 1)
GO
create table [doc_documento.proyecto] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), nombre nvarchar(200), descripcion nvarchar(max), fechaInicioEstimada_ff datetime, fechaFinEstimada_ff datetime, presupuesto float)
GO
create view view_doc_documento_proyecto as select d.*, p.nombre, p.descripcion, p.fechaInicioEstimada_ff, p.fechaFinEstimada_ff, p.presupuesto from doc_documento d inner join [doc_documento.proyecto] p on p.id = d.id
GO
create table pro_etapa (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), etapa nvarchar(200) not null, etapa_codigo nvarchar(50), descripcion nvarchar(max), fechaInicioPlaneada_ff datetime, fechaInicioProyectada_ff datetime, fechaInicioReal_ff datetime,
  fechaFinPlaneada_ff datetime, fechaFinProyectada_ff datetime, fechaFinReal_ff datetime, orden int, completado int, porcentajePresupuesto float, valorPresupuesto float, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table doc_documento_proyecto_etapa (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.proyecto] int not null, id_etapa int not null, active bit default 1)
GO
create table syn_sistemaIntegrar (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), sistemaIntegrar_codigo nvarchar(50), id_tipoAutenticacion int, urlAutenticar nvarchar(500), metodoAutenticar nvarchar(10), usuario nvarchar(200), clave nvarchar(500), token nvarchar(max), estructuraResponseAutenticar nvarchar(300))
GO
create table idae_solicitudAcerca (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), version nvarchar(50), versionSamm nvarchar(10), cambio nvarchar(max))
GO
create view v_idae_solicitudesAcerca as select version, versionSamm, cambio from idae_solicitudAcerca
GO
create table idae_versionCliente (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), serial nvarchar(200), version nvarchar(50))
GO
create view v_idae_detalleVersionCliente as select serial, version from idae_versionCliente
GO
-- Contracts and their periodic maintenance visits (Contrato)
create table cnt_contrato (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), numero nvarchar(50) not null, fechaInicio_ff date not null, fechaFin_ff date not null, active bit default 1)
GO
create table cnt_contratoDetalleVisita (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contrato int not null, fecha_ff date, frecuencia int, cadaN float, dia int, diaHabil int, estrategia int, porTrabajo bit, aproximarA int, active bit default 1)
GO
create table cnt_contratoEquipo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contrato int not null, id_equipo int not null, fecha_ff date, promedio float, id_contratoDetalleVisita int, active bit default 1)
GO
create table cnt_contrato_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contrato int not null, id_sucursal int not null, active bit default 1)
GO
create table cnt_configContrato (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contratoEquipo int not null, [id_catalogo.tempario] int, [id_tercero.proveedor] int, frecuencia int, cadaN float, fecha_ff date, dia int, diaHabil int, estrategia int, porTrabajo bit, active bit default 1)
GO
create table cnt_visitaFija (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_contratoEquipo int not null, id_contratoDetalleVisita int, id_configContrato int, [id_catalogo.tempario] int, fecha_ff date, horometro float, esPorTrabajo bit, [id_documento.ot] int, active bit default 1)
GO
create table cnt_corrimientoVisitaFija (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_visitaFija int not null, fechaOriginal_ff date, active bit default 1)
GO
create table [cat_catalogo.equipo] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), manejaHorometro bit)
GO
create table [cat_catalogo.tempario] (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), periodoDias int, periodoHoras int, esCiclico bit, incluirMenores bit, duracionEstimada float, modoAjuste int)
GO
create table cat_catalogo_equipo_catalogo_tempario (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_catalogo.equipo] int not null, [id_catalogo.tempario] int not null, active bit default 1)
GO
create table equ_estadoEquipo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), estadoEquipo nvarchar(50), activo bit)
GO
create table equ_equipo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), equipo_serial nvarchar(50), [id_catalogo.equipo] int, id_sucursal int, id_estadoEquipo int, horometroActual float, ultimaLectura_fh datetime, active bit default 1)
GO
create table equ_trazabilidad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_equipo int not null, id_tipoTrazabilidad int, fecha_ff date, horometro float, active bit default 1)
GO
create table gen_diaFestivo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), fecha_ff date not null, active bit default 1)
GO
create view view_equ_equipo as select e.*, s.activo as equ_estadoEquipo_activo from equ_equipo e left join equ_estadoEquipo s on s.id = e.id_estadoEquipo
GO
create view view_cnt_contratoEquipo as select ce.*, c.numero as cnt_contrato_numero, e.equipo_serial as equ_equipo_equipo_serial, e.horometroActual as equ_equipo_horometroActual, e.id_sucursal as equ_equipo_id_sucursal, e.[id_catalogo.equipo] as [equ_equipo_id_catalogo.equipo], cast(isnull(m.manejaHorometro, 0) as int) as manejahorometro from cnt_contratoEquipo ce inner join cnt_contrato c on c.id = ce.id_contrato inner join equ_equipo e on e.id = ce.id_equipo left join [cat_catalogo.equipo] m on m.id = e.[id_catalogo.equipo]
GO
create view view_cnt_visitafija as select v.*, ce.id_equipo as equ_equipo_id, ce.id_contrato as cnt_contratoEquipo_id_contrato, d.porTrabajo as cnt_contratoDetalleVisita_porTrabajo, t.periodoDias as [cat_catalogo.tempario_periododias], t.duracionEstimada as [cat_catalogo.tempario_duracionEstimada] from cnt_visitaFija v inner join cnt_contratoEquipo ce on ce.id = v.id_contratoEquipo left join cnt_contratoDetalleVisita d on d.id = v.id_contratoDetalleVisita left join [cat_catalogo.tempario] t on t.id = v.[id_catalogo.tempario]
GO
create view view_cat_catalogo_equipo_catalogo_tempario as select x.*, t.periodoDias as [cat_catalogo.tempario_periododias], t.duracionEstimada as [cat_catalogo.tempario_duracionEstimada] from cat_catalogo_equipo_catalogo_tempario x inner join [cat_catalogo.tempario] t on t.id = x.[id_catalogo.tempario]
GO
create table [doc_documento.gasto] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), fecha_fh datetime not null, id_moneda int, observaciones nvarchar(max))
GO
create table doc_medioSolicitud (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), medioSolicitud nvarchar(100) not null, active bit default 1)
GO
create table ort_departamentoSolicitud (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), departamentoSolicitud nvarchar(100), departamentoSolicitud_codigo nvarchar(50) not null, active bit default 1)
GO
create table gen_zona (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), zona nvarchar(100), zona_codigo nvarchar(50) not null, active bit default 1)
GO
create table ter_tercero_listaprecio (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_tercero int not null, id_listaprecio int not null)
GO
create table ter_estadoTercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), estadoTercero nvarchar(100) not null)
GO
create table ter_naturalezaTercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), naturalezaTercero nvarchar(100) not null)
GO
-- Taxes, attribute options, check-list attributes, the attributes of each subtype and the values on each document
create table gen_impuesto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), valor float)
GO
create table equ_opcionAtributo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), opcionAtributo_codigo nvarchar(50))
GO
create table cat_pruebaCheckList_atributo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_pruebaCheckList int, id_atributo int, seccion nvarchar(200), orden int)
GO
create view view_doc_subtipoDocumento_atributo as select a.id, a.eid, a.active, a.id_subtipoDocumento, a.id as id_atributo, a.atributo as cat_atributo_atributo, a.atributo_codigo as cat_atributo_atributo_codigo, a.requerido as cat_atributo_requerido from cat_atributo a
GO
create view view_doc_documentoAtributo as select v.*, a.atributo as cat_atributo_atributo, a.atributo_codigo as cat_atributo_atributo_codigo from doc_documentoAtributo v left join cat_atributo a on a.id = v.id_atributo
GO
-- Project budgets
create table pro_presupuesto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), presupuesto nvarchar(200) not null, presupuesto_codigo nvarchar(50) not null, presupuestoAsignado int, porcentajeProyectoTotal float, id_usuarioModifico int, fechaModificacion datetime)
GO
-- Project success factors
create table pro_factorexito (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), factorexito nvarchar(200) not null, factorexito_codigo nvarchar(50), [id_documento.proyecto] int, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
-- Project quality criteria
create table pro_calidad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), calidad nvarchar(200) not null, calidad_codigo nvarchar(50), active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
-- Project deliverables
create table pro_entregable (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), entregable nvarchar(200), entregable_codigo nvarchar(50) not null, Nombre nvarchar(200) not null, Producto nvarchar(200),
  fechaPlaneada datetime, fechaProyectada datetime, fechaReal datetime, esExterno bit, porcentajePlaneado float, valorPlaneado int, porcentajeReal float, valorReal int, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
-- Project milestones
create table pro_hito (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), hito nvarchar(200) not null, hito_codigo nvarchar(50), [id_documento.proyecto] int, fecha_planeada datetime, fecha_proyectada datetime, fecha_real datetime,
  Descripcion nvarchar(max), Completado bit default 0, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table pro_actividad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad nvarchar(200), actividad_codigo nvarchar(50), descripcionDetallada nvarchar(max),
  fechainicioPlaneada datetime, fechainicioProyectada datetime, fechaInicioReal datetime, duracion float, fechaTerminacionPlaneada datetime, fechaTerminacionProyectada datetime, fechaTerminacionReal datetime,
  active bit default 1, id_usuario_modifico int, id_usuario_creo int, fechaModificacion datetime, fechaCreacion datetime)
GO
create table pro_actividad_etapa (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_etapa nvarchar(200), id_etapa int not null, id_actividad int not null, active bit default 1)
GO
create table pro_actividadPredecesora (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividadPredecesora nvarchar(200), actividadPredecesora_codigo nvarchar(50), [id_actividad.origen] int not null, [id_actividad.destino] int not null, active bit default 1)
GO
create view view_pro_actividadPredecesora as select p.*, p.[id_actividad.origen] as id_actividad_origen, p.[id_actividad.destino] as id_actividad_destino, o.fechainicioPlaneada as pro_actividad_origen_fechainicioPlaneada, o.fechaTerminacionPlaneada as pro_actividad_origen_fechaTerminacionPlaneada,
  d.fechainicioPlaneada as pro_actividad_destino_fechainicioPlaneada, d.fechaTerminacionPlaneada as pro_actividad_destino_fechaTerminacionPlaneada
  from pro_actividadPredecesora p left join pro_actividad o on o.id = p.[id_actividad.origen] left join pro_actividad d on d.id = p.[id_actividad.destino]
GO
create table pro_horarioProyecto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.proyecto] int, lunes nvarchar(2), martes nvarchar(2), miercoles nvarchar(2), jueves nvarchar(2), viernes nvarchar(2), sabado nvarchar(2), domingo nvarchar(2), festivos nvarchar(2), active bit default 1)
GO
create table pro_ejecutores (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_usuario int not null, ejecutores nvarchar(200) not null, ejecutores_codigo nvarchar(50), costo float, unidadTiempo nvarchar(50), active bit default 1)
GO
create table doc_documento_proyecto_ejecutores (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.proyecto] int not null, id_ejecutores int not null, active bit default 1)
GO
create table pro_actividad_ejecutor (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_ejecutor nvarchar(200), id_actividad int not null, id_ejecutores int not null, active bit default 1)
GO
create table pro_actividad_calidad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_calidad nvarchar(200), id_actividad int not null, id_calidad int not null, active bit default 1)
GO
create table pro_actividad_factorexito (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_factorexito nvarchar(200), id_actividad int not null, id_factorexito int not null, active bit default 1)
GO
create table pro_actividad_hito (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_hito nvarchar(200), id_actividad int not null, id_hito int not null, active bit default 1)
GO
create table pro_actividad_recursoFisico (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), actividad_recursoFisico nvarchar(200), duracion nvarchar(50), cantidad int, id_recursoFisico int not null, id_actividad int not null, active bit default 1)
GO
create table pro_SesionActividad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_actividad int, id_ejecutores int, id_GrupoSesion int, duracion float, SesionActividad_codigo nvarchar(50), SesionActividad nvarchar(200), descripcion nvarchar(max), fecha_inicio datetime, fechaCreacion datetime default CURRENT_TIMESTAMP, active bit default 1)
GO
create table pro_recursoFisico (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), recursoFisico nvarchar(200) not null, recursoFisico_codigo nvarchar(50), costo float, unidadTiempo nvarchar(50),
  esPropio bit, codigoInventario nvarchar(50), id_equipo int, id_catalogo int, active bit default 1)
GO
create table doc_documento_proyecto_recursoFisico (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.proyecto] int not null, id_recursoFisico int not null, active bit default 1)
GO
create table [doc_documento.alquiler] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int, id_equipo int not null, documento_alquiler nvarchar(200))
GO
create view view_doc_documento_alquiler as select d.*, t.id_sucursal, t.id_equipo, t.documento_alquiler, d.documento_codigo as doc_documento_alquiler_documento_codigo from [doc_documento.alquiler] t inner join doc_documento d on d.id = t.id
GO
create table [doc_documento.ordenCompra] (id int PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_sucursal int not null)
GO
create view sel_doc_CMM_general as select id, documento_codigo from doc_documento
GO
create table pro_rol (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), rol nvarchar(200) not null, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table pro_rol_contacto (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_rol int not null, id_contacto int not null, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table pro_proyecto_sucursal (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), proyectoSucursal nvarchar(200), id_sucursal int not null, [id_documento.proyecto] int not null, active bit default 1, id_usuarioModifico int, fechaModificacion datetime)
GO
create table pro_ejecutores_archivo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), ejecutor_archivo nvarchar(200), id_archivo int not null, id_ejecutores int not null, revisado bit default 0, aprobado bit default 0, fecha_revision datetime, fecha_aprobacion datetime)
GO
create view view_pro_ejecutores_archivo as select t.*, a.archivo as gen_archivo_archivo, a.archivo_codigo as gen_archivo_archivo_codigo, a.tabla as gen_archivo_tabla, a.idObjeto as gen_archivo_idObjeto, a.descripcion as gen_archivo_descripcion, a.esPrincipal as gen_archivo_esPrincipal,
  e.ejecutores as pro_ejecutores_ejecutores, e.costo as pro_ejecutores_costo, e.id_usuario as pro_ejecutores_id_usuario
  from pro_ejecutores_archivo t left join gen_archivo a on a.id = t.id_archivo left join pro_ejecutores e on e.id_usuario = t.id_ejecutores
GO
create table pro_GrupoSesion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), GrupoSesion nvarchar(200), GrupoSesion_codigo nvarchar(50), id_usuarioModifico int, active bit default 1)
GO
create table pro_reporteActividad (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_actividad int, id_sesionActividad int, id_ejecutores int, id_sucursal int, fechaInicio datetime, duracion float, texto nvarchar(max), porcentajeAvance float, active bit default 1)
GO
-- An activity's progress: the highest percentage of its active reports (Actividad.f_dtt_ConsultarActividad)
create function dbo.f_flo_avanceXActividad (@id_actividad int) returns float as begin return (select max(porcentajeAvance) from pro_reporteActividad where id_actividad = @id_actividad and active = 1) end
GO
create table ort_reporteTecnico (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), reporteTecnico_codigo nvarchar(50), numero nvarchar(50), fechainicio_fh datetime, duracion float,
  trabajos nvarchar(max), trabajosComentario nvarchar(max), recomendaciones nvarchar(max), recomendacionesComentario nvarchar(max), diagnostico nvarchar(max), diagnosticoComentario nvarchar(max),
  compromisos nvarchar(max), compromisosComentario nvarchar(max), recordarRecomendaciones bit default 0, recordarCompromisos bit default 0, comentario nvarchar(max), latitud nvarchar(50), longitud nvarchar(50),
  id_canalAtencion int, controlTiempos bit default 0, id_usuario int)
GO
create table cat_pruebaCheckList (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), pruebaCheckList nvarchar(200), tipo nvarchar(20), [id_catalogo.equipo] int, porDefecto bit default 0, active bit default 1)
GO
create table equ_equipoAtributo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), fecha_ff datetime, id_atributo int, id_opcionAtributo int, equipoAtributo nvarchar(max), id_equipo int, id_pruebaCheckList int, id_evento int)
GO
create table dis_evento (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), id_usuario int, ejecutado bit default 0, ejecucion_fh datetime, [id_usuario.ejecuta] int)
GO
