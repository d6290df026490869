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
create table cat_catalogo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), codigoInventario nvarchar(50), active bit default 1)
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
create table ter_tercero (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), tercero_nit nvarchar(30))
GO
create table gen_diaFestivo (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), fecha_ff date not null, active bit default 1)
GO
create table ort_programacion (id int IDENTITY(1,1) PRIMARY KEY, eid nvarchar(20), uid nvarchar(200), [id_documento.ot] int, id_tipoProgramacion int, id_reporteTecnico int, desde_fh datetime)
GO
create view view_equ_equipo as select e.*, s.activo as equ_estadoEquipo_activo from equ_equipo e left join equ_estadoEquipo s on s.id = e.id_estadoEquipo
GO
create view view_cnt_contratoEquipo as select ce.*, c.numero as cnt_contrato_numero, e.equipo_serial as equ_equipo_equipo_serial, e.horometroActual as equ_equipo_horometroActual, e.id_sucursal as equ_equipo_id_sucursal, e.[id_catalogo.equipo] as [equ_equipo_id_catalogo.equipo], cast(isnull(m.manejaHorometro, 0) as int) as manejahorometro from cnt_contratoEquipo ce inner join cnt_contrato c on c.id = ce.id_contrato inner join equ_equipo e on e.id = ce.id_equipo left join [cat_catalogo.equipo] m on m.id = e.[id_catalogo.equipo]
GO
create view view_cnt_visitafija as select v.*, ce.id_equipo as equ_equipo_id, ce.id_contrato as cnt_contratoEquipo_id_contrato, d.porTrabajo as cnt_contratoDetalleVisita_porTrabajo, t.periodoDias as [cat_catalogo.tempario_periododias], t.duracionEstimada as [cat_catalogo.tempario_duracionEstimada] from cnt_visitaFija v inner join cnt_contratoEquipo ce on ce.id = v.id_contratoEquipo left join cnt_contratoDetalleVisita d on d.id = v.id_contratoDetalleVisita left join [cat_catalogo.tempario] t on t.id = v.[id_catalogo.tempario]
GO
create view view_cat_catalogo_equipo_catalogo_tempario as select x.*, t.periodoDias as [cat_catalogo.tempario_periododias], t.duracionEstimada as [cat_catalogo.tempario_duracionEstimada] from cat_catalogo_equipo_catalogo_tempario x inner join [cat_catalogo.tempario] t on t.id = x.[id_catalogo.tempario]
GO
create view view_ort_programacion as select p.* from ort_programacion p
GO
