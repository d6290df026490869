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
alter table gen_config add active bit not null default 1
GO
