/*
 * Manages branch records (ter_sucursal) for terceros: it creates them from text keys, edits them,
 * and loads them from JSON, writing through the samm_datos data objects. The text-key paths
 * resolve a nit, zone code, user names, price list, state and parent branch name to ids and hand
 * them to fp_str_sucursal. That method fills the record, builds its hierarchical codigorecursiva,
 * and inserts or updates it. After an update, each branch below it gets its code rebuilt
 * recursively. Results travel as strings: ok|<id> on success, error|... or a resource message
 * otherwise.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using capadatos;
using samm_datos = capadatos.samm_datos;
using samm_logica;
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using capadatos.samm_datos;
using System.Web.Security;

namespace renrevan
{
    /// <summary>
    /// The two constructor values are kept for the whole instance. The user id goes to the client
    /// factory and to the data objects that load or save records; eid goes to the client factory,
    /// to inserts and to one price-list query.
    /// </summary>
    class Sucursal: renrevan.InterpreteId, renrevan.Isucursal
    {
        string eid;
        int id_usuarioActual;
        public Sucursal(int id_usuarioActual, string eid) {
            this.eid=eid;
            this.id_usuarioActual=id_usuarioActual;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal in the filter
        /// strings built below, e.g. O'Neil becomes O''Neil; null turns into an empty string.
        /// </summary>
        string fp_str_escaparTexto(string p_str_valor)
        {
            return p_str_valor == null ? "" : p_str_valor.Replace("'", "''");
        }

        /// <summary>
        /// Creates a branch from text keys. It stops when sucursal_codigo already exists (the
        /// lookup returning 0 is taken as not found). Otherwise it resolves each key to an id with
        /// one query per table and calls fp_str_sucursal with id 0, which makes it an insert. The
        /// tercero nit must match exactly one client row; any other key that finds nothing leaves
        /// its id at 0, which fp_str_sucursal stores as no link.
        /// </summary>
        string fp_str_CrearSucursal(bool a_bol_active,
        string a_str_sucursal,
        string a_str_sucursal_codigo,
        string a_str_contacto,
        string a_str_telefono,
        string a_str_Fax,
        string a_str_Email,
        string a_str_Direccion,
        bool a_bol_paraVenta,
        bool a_bol_paraSoporte,
        bool a_bol_paraAlquiler,
        string a_str_nit_tercero,
        string a_str_zona,  
        string a_str_usuario_asesor,
        string a_str_usuario_tecnico,
        string a_str_listaPrecio, 
        string a_str_estadoTercero,
        string a_str_sucursalpadre) {
            string ls_respuesta = "";
            if(new ConsultaBD().f_int_buscarValor("sucursal_codigo",a_str_sucursal_codigo,"ter_sucursal")==0){
                
                // The client object comes from the factory with this instance's user and eid and
                // serves only the nit lookup below.
                renrevan.Iclientes lobj_tercero = Fabricacliente.obtenerCliente(id_usuarioActual, eid);

                Int32 li_int_zona=0;
                Int32 li_int_asesor=0;
                Int32 li_int_tecnico=0;
                Int32 li_int_tercero=0;
                Int32 li_int_padre=0;
                Int32 li_int_estado=0;
                Int32 li_int_lista=0;

            

                System.Data.DataTable ldtt_terceros = lobj_tercero.f_dtt_ConsultarCliente("tercero_nit='" + fp_str_escaparTexto(a_str_nit_tercero) + "'", "id", "");
                System.Data.DataTable ldtt_zonas = samm_datos.gen_zona.f_dttgen_zona("zona_codigo='" + fp_str_escaparTexto(a_str_zona) + "'", "", "id", "");
                // Asesor and técnico are fetched in one IN query, and the rows are then split with
                // DataTable.Select by user name, so the same name for both roles yields the same
                // id for both.
                System.Data.DataTable ldtt_Usuarios = samm_datos.seg_usuario.f_dttseg_usuarios("usuario in('" + fp_str_escaparTexto(a_str_usuario_asesor) + "','" + fp_str_escaparTexto(a_str_usuario_tecnico) + "')", "", "id,usuario", "");
                // The parent branch is matched by its name column, not by its code, so when
                // several branches share that name the first row returned wins.
                System.Data.DataTable ldtt_sucursalPadres = samm_datos.ter_sucursal.f_dttter_sucursales("sucursal='" + fp_str_escaparTexto(a_str_sucursalpadre) + "'", "", "id", "");
                System.Data.DataTable ldtt_estadoterceros = samm_datos.ter_estadoTercero.f_dttter_estadoTerceros("estadotercero='" + fp_str_escaparTexto(a_str_estadoTercero) + "'", "", "id", "");
                System.Data.DataTable ldtt_listaPrecios = samm_datos.cat_listaPrecio.f_dttcat_listaPrecios("listaprecio='" + fp_str_escaparTexto(a_str_listaPrecio) + "'", "", "id", "");

                // Zero or several clients with this nit stop creation here, and the caller gets
                // the resource text instead of an error| string.
                if (ldtt_terceros.Rows.Count == 1)
                {
                    if (ldtt_terceros.Rows.Count > 0)
                    {
                        li_int_tercero = Convert.ToInt32(ldtt_terceros.Rows[0]["id"]);
                    }
                    if (ldtt_zonas.Rows.Count > 0)
                    {
                        li_int_zona = Convert.ToInt32(ldtt_zonas.Rows[0]["id"]);
                    }
                    // Each role falls back to 0 when its user name is absent from the fetched
                    // rows.
                    if (ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_asesor) + "'").Length > 0)
                    {
                        li_int_asesor = Convert.ToInt32(ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_asesor) + "'")[0]["id"]);
                    }
                    if (ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_tecnico) + "'").Length > 0)
                    {
                        li_int_tecnico = Convert.ToInt32(ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_tecnico) + "'")[0]["id"]);
                    }
                    if (ldtt_sucursalPadres.Rows.Count > 0)
                    {
                        li_int_padre = Convert.ToInt32(ldtt_sucursalPadres.Rows[0]["id"]);
                    }
                    if (ldtt_estadoterceros.Rows.Count > 0)
                    {
                        li_int_estado = Convert.ToInt32(ldtt_estadoterceros.Rows[0]["id"]);
                    }
                    if (ldtt_listaPrecios.Rows.Count > 0)
                    {
                        li_int_lista = Convert.ToInt32(ldtt_listaPrecios.Rows[0]["id"]);
                    }

                    // Id 0 tells fp_str_sucursal to insert and to generate codigorecursiva.
                    ls_respuesta = fp_str_sucursal(0, li_int_padre, li_int_tercero, li_int_zona, li_int_lista, li_int_estado, a_str_sucursal, a_str_sucursal_codigo, a_str_contacto, a_str_telefono, a_str_Fax, a_str_Email, a_str_Direccion, a_bol_paraVenta, a_bol_paraSoporte, a_bol_paraAlquiler, li_int_asesor, li_int_tecnico, a_bol_active);
                }
                else
                {
                    return Aplicacion.f_str_textoRecurso("res_mensajes", "terceroNoExisteOduplicado");
                }
                
            }
            else
            {
                ls_respuesta = "error|sucursal_codigo ya existe";
            }
            return ls_respuesta;

        }

        /// <summary>
        /// Reorders the arguments for the data layer, which takes filter, order and field list,
        /// followed by an empty fourth argument.
        /// </summary>
        System.Data.DataTable fp_dtt_ConsultarSucursal(String filtro, String campos, String orden)
        {
            return samm_datos.ter_sucursal.f_dttter_sucursales(filtro, orden, campos, "");
        }

        /// <summary>
        /// Counts existing children, which gives a new code its starting counter. With a tercero id
        /// it counts that tercero's top-level branches (id_sucursal = 0), active or not; otherwise
        /// it counts the active branches whose parent is p_int_sucursal. The filter text carries a
        /// group by clause, and the count arrives in column cantidad; no row means 0.
        /// </summary>
        Int32 fp_int_obtenerCantidadSucursalesHijas(int p_int_sucursal, int p_int_tercero)
        {
            Int32 li_int_cantidad=0;
            System.Data.DataTable ldtt_suturales;
            if (p_int_tercero>0) {
                ldtt_suturales=samm_datos.ter_sucursal.f_dttter_sucursales("id_sucursal =0 and id_tercero="+p_int_tercero.ToString()+") group by (id_tercero","id_tercero"," count(id_tercero) as cantidad","");
            }else{
                ldtt_suturales=samm_datos.ter_sucursal.f_dttter_sucursales("active=1 and id_sucursal>0 and id_sucursal=" + p_int_sucursal.ToString() + ") group by (id_sucursal", "id_sucursal", " count(id_sucursal) as cantidad", "");
            }
           
            if (ldtt_suturales.Rows.Count > 0)
            {
                li_int_cantidad = Convert.ToInt32(ldtt_suturales.Rows[0]["cantidad"]);
            }
            return li_int_cantidad;
        }

        /// <summary>
        /// Builds the next free codigorecursiva under a parent branch, or under a tercero when
        /// p_int_tercero &gt; 0. The prefix is the loaded branch's code, followed in the tercero
        /// case by the tercero's nit. Then come a dash and a three-digit counter that starts at
        /// child count + 1. Example: parent code 010-002 with 2 children tries 010-002-003, and if
        /// that exists it returns 010-002-004.
        /// </summary>
        string fp_str_crearCodigo(int p_int_sucursal, int p_int_tercero)
        {
            string ls_codigo = "";
            Int32 li_int_super = fp_int_obtenerCantidadSucursalesHijas(p_int_sucursal, p_int_tercero) + 1;

            // Loaded with user -1 only to read this branch's code and tercero.
            samm_datos.ter_sucursal lobj_sucursal = new samm_datos.ter_sucursal(p_int_sucursal, -1);

            ls_codigo = lobj_sucursal.a_str_codigorecursiva;

            System.Data.DataTable ldtt_codigos = null;
            // Without a tercero id, the set checked for collisions is the parent's tercero, so
            // codes are compared across the whole tercero, not just among siblings.
            if (p_int_tercero == 0)
            {
                ldtt_codigos = samm_datos.ter_sucursal.f_dttter_sucursales("active=1 and  id_tercero=" + lobj_sucursal.a_int_id_tercero, "", "codigorecursiva", "");
            }
            else
            {
                ldtt_codigos = samm_datos.ter_sucursal.f_dttter_sucursales("active=1 and  id_tercero=" + p_int_tercero, "", "codigorecursiva", "");
            }
            if (p_int_tercero > 0) {
                samm_datos.ter_tercero lobj_tercero=new ter_tercero(p_int_tercero, -1);
                ls_codigo += lobj_tercero.a_str_tercero_nit;
            }
            // The dash is added only when there is a prefix, so an empty prefix yields a bare
            // counter such as 001.
            if (!ls_codigo.Equals("")) {
                ls_codigo += "-";
            }
            // The counter gets 3 minus its digit count zeros in front (3 becomes 003, 12 becomes
            // 012), and each try is checked against the loaded codes. Only active rows are in that
            // set, so a code held by an inactive branch counts as free.
            while (ldtt_codigos.Select("codigorecursiva='" + ls_codigo + Miscelanea.f_str_repetircaracteres(3 - li_int_super.ToString().Length, "0") + li_int_super.ToString() + "'").Length>0)
            {
                li_int_super++;
            }
            ls_codigo = ls_codigo + Miscelanea.f_str_repetircaracteres(3 - li_int_super.ToString().Length, "0") + li_int_super.ToString();
            return ls_codigo;
        }
        
        /// <summary>
        /// Public entry for creation by text keys; it forwards unchanged to fp_str_CrearSucursal.
        /// </summary>
        public string f_str_crearsucursal(bool a_bol_active,
        string a_str_sucursal,
        string a_str_sucursal_codigo,
        string a_str_contacto,
        string a_str_telefono,
        string a_str_Fax,
        string a_str_Email,
        string a_str_Direccion,
        bool a_bol_paraVenta,
        bool a_bol_paraSoporte,
        bool a_bol_paraAlquiler,
        string a_str_nit_tercero,
        string a_str_zona,
        string a_str_usuario_asesor,
        string a_str_usuario_tecnico,
        string a_str_listaPrecio,
        string a_str_estadoTercero,
        string a_str_sucursalpadre)
        {
            return fp_str_CrearSucursal(a_bol_active,
            a_str_sucursal,
            a_str_sucursal_codigo,
            a_str_contacto,
            a_str_telefono,
            a_str_Fax,
            a_str_Email,
            a_str_Direccion,
            a_bol_paraVenta,
            a_bol_paraSoporte,
            a_bol_paraAlquiler,
            a_str_nit_tercero,
            a_str_zona,
            a_str_usuario_asesor,
            a_str_usuario_tecnico,
            a_str_listaPrecio,
            a_str_estadoTercero,
            a_str_sucursalpadre);
        }

        /// <summary>
        /// Edits branch id_sucursal from text keys, resolving them to ids as creation does but
        /// without the code-exists and single-client checks. The first client with the nit is used,
        /// and any key that finds nothing becomes 0. fp_str_sucursal then loads, updates and
        /// recodes the branch and the branches below it.
        /// </summary>
        string fp_str_editar_sucursal(int id_sucursal,bool a_bol_active,
        string a_str_sucursal,
        string a_str_sucursal_codigo,
        string a_str_contacto,
        string a_str_telefono,
        string a_str_Fax,
        string a_str_Email,
        string a_str_Direccion,
        bool a_bol_paraVenta,
        bool a_bol_paraSoporte,
        bool a_bol_paraAlquiler,
        string a_str_nit_tercero,
        string a_str_zona,
        string a_str_usuario_asesor,
        string a_str_usuario_tecnico,
        string a_str_listaPrecio, 
        string a_str_estadoTercero,
        string a_str_sucursalpadre) {
            Iclientes lobj_cliente = Fabricacliente.obtenerCliente(id_usuarioActual, eid);

                Int32 li_int_zona=0;
                Int32 li_int_asesor=0;
                Int32 li_int_tecnico=0;
                Int32 li_int_tercero=0;
                Int32 li_int_padre=0;
                Int32 li_int_estado=0;
                Int32 li_int_lista=0;

            

                System.Data.DataTable ldtt_terceros = lobj_cliente.f_dtt_ConsultarCliente("tercero_nit='" + fp_str_escaparTexto(a_str_nit_tercero) + "'", "id", "");
                System.Data.DataTable ldtt_zonas = samm_datos.gen_zona.f_dttgen_zona("zona_codigo='" + fp_str_escaparTexto(a_str_zona) + "'", "", "id", "");
                System.Data.DataTable ldtt_Usuarios = samm_datos.seg_usuario.f_dttseg_usuarios("usuario in('" + fp_str_escaparTexto(a_str_usuario_asesor) + "','" + fp_str_escaparTexto(a_str_usuario_tecnico) + "')", "", "id,usuario", "");
                System.Data.DataTable ldtt_sucursalPadres = samm_datos.ter_sucursal.f_dttter_sucursales("sucursal='" + fp_str_escaparTexto(a_str_sucursalpadre) + "'", "", "id", "");
                System.Data.DataTable ldtt_estadoterceros = samm_datos.ter_estadoTercero.f_dttter_estadoTerceros("estadotercero='" + fp_str_escaparTexto(a_str_estadoTercero) + "'", "", "id", "");
                System.Data.DataTable ldtt_listaPrecios = samm_datos.cat_listaPrecio.f_dttcat_listaPrecios("listaprecio='" + fp_str_escaparTexto(a_str_listaPrecio) + "'", "", "id", "");

                
                if (ldtt_terceros.Rows.Count > 0)
                {
                    li_int_tercero = Convert.ToInt32(ldtt_terceros.Rows[0]["id"]);
                }
                if (ldtt_zonas.Rows.Count > 0)
                {
                    li_int_zona = Convert.ToInt32(ldtt_zonas.Rows[0]["id"]);
                }
                if (ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_asesor) + "'").Length > 0)
                {
                    li_int_asesor = Convert.ToInt32(ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_asesor) + "'")[0]["id"]);
                }
                if (ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_tecnico) + "'").Length > 0)
                {
                    li_int_tecnico = Convert.ToInt32(ldtt_Usuarios.Select("usuario='" + fp_str_escaparTexto(a_str_usuario_tecnico) + "'")[0]["id"]);
                }
                 if (ldtt_sucursalPadres.Rows.Count > 0)
                {
                    li_int_padre = Convert.ToInt32(ldtt_sucursalPadres.Rows[0]["id"]);
                }
                 if (ldtt_estadoterceros.Rows.Count > 0)
                {
                    li_int_estado = Convert.ToInt32(ldtt_estadoterceros.Rows[0]["id"]);
                }
                 if (ldtt_listaPrecios.Rows.Count > 0)
                {
                    li_int_lista = Convert.ToInt32(ldtt_listaPrecios.Rows[0]["id"]);
                }

                return fp_str_sucursal(id_sucursal, li_int_padre, li_int_tercero, li_int_zona, li_int_lista, li_int_estado, a_str_sucursal, a_str_sucursal_codigo, a_str_contacto, a_str_telefono, a_str_Fax, a_str_Email, a_str_Direccion, a_bol_paraVenta, a_bol_paraSoporte, a_bol_paraAlquiler, li_int_asesor, li_int_tecnico, a_bol_active);
         }

        /// <summary>
        /// Fills a ter_sucursal from ids and values and saves it. A positive p_int_sucursal loads
        /// and updates that record; any other value starts a new object, but only exactly 0 takes
        /// the insert branch. A null p_bol_active keeps the flag already on the object. A negative
        /// parent and non-positive list price, state, técnico and asesor are stored as 0. An empty
        /// message from the data layer becomes ok|&lt;id&gt;; any other message comes back as
        /// error|&lt;message&gt;.
        /// </summary>
        string fp_str_sucursal(int p_int_sucursal,
        int p_int_sucursalPadre, 
        int p_int_tercero,
        int p_int_zona, 
        int p_int_listaprecio, 
        int p_int_estadotercero, 
        string p_str_sucursal, 
        string p_str_sucursal_codigo, 
        string p_str_contacto, 
        string p_str_telefono, 
        string p_str_fax, 
        string p_str_email, 
        string p_str_direccion,
        bool p_bol_paraVenta,
        bool p_bol_paraSoporte,
        bool p_bol_paraAlquiler,
        int p_int_asesor,
        int p_int_tecnico,
        bool? p_bol_active = null)
        {
            string ls_respuesta = "";
            
            samm_datos.ter_sucursal lobj_sucursal;
            // The licence is fetched on every call but is only passed to the insert.
            ILicencia lobj_licencia = FabricaLicencia.f_obj_obtenerLicencia();
            if (p_int_sucursal > 0)
            {
                lobj_sucursal = new samm_datos.ter_sucursal(p_int_sucursal, id_usuarioActual);
            }
            else
            {
                lobj_sucursal = new samm_datos.ter_sucursal(id_usuarioActual);
            }
            
            if (p_int_listaprecio < 1) {
                p_int_listaprecio = 0;
            }
            lobj_sucursal.a_int_id_listaPrecio = p_int_listaprecio;
            // The text-key paths pass a flag. f_str_sucursal passes none, so an edited record
            // keeps its stored flag and a new one keeps the data object's default.
            lobj_sucursal.a_bol_active = p_bol_active ?? lobj_sucursal.a_bol_active;
            lobj_sucursal.a_int_id_tercero = p_int_tercero;
            lobj_sucursal.a_bol_paraAlquiler = p_bol_paraAlquiler;
            lobj_sucursal.a_bol_paraSoporte = p_bol_paraSoporte;
            lobj_sucursal.a_bol_paraVenta = p_bol_paraVenta;
            lobj_sucursal.a_int_id_zona = p_int_zona;
            lobj_sucursal.a_str_contacto = p_str_contacto;
            lobj_sucursal.a_str_Email = p_str_email;
            lobj_sucursal.a_str_Fax = p_str_fax;
            lobj_sucursal.a_str_sucursal = p_str_sucursal;
            lobj_sucursal.a_str_sucursal_codigo = p_str_sucursal_codigo;
            lobj_sucursal.a_str_telefono = p_str_telefono;
            lobj_sucursal.a_str_Direccion = p_str_direccion;
            if (p_int_sucursalPadre < 0) {
                p_int_sucursalPadre = 0;
            }
            // a_int_id_sucursal holds the parent branch; 0 marks a branch that hangs directly from
            // its tercero.
            lobj_sucursal.a_int_id_sucursal = p_int_sucursalPadre;
            lobj_sucursal.a_int_id_estadoTercero = 0;
            if (p_int_estadotercero > 0)
            {
                lobj_sucursal.a_int_id_estadoTercero = p_int_estadotercero;
            }
            lobj_sucursal.a_int_id_usuario_tecnico = 0;
            if (p_int_tecnico > 0)
            {
                lobj_sucursal.a_int_id_usuario_tecnico = p_int_tecnico;
            }
            lobj_sucursal.a_int_id_usuario_asesor = 0;
            if (p_int_asesor > 0)
            {
                lobj_sucursal.a_int_id_usuario_asesor = p_int_asesor;
            }
            if (p_int_sucursal == 0)
            {
                // p_int_sucursal significa que es una sucursal nueva hay que registrarle el codigo recursivo
                if (p_int_sucursalPadre > 0)
                {
                    // A child branch is numbered under its parent's code; a top-level one, in the
                    // else branch, is numbered under the tercero's nit.
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, 0);
                }
                else
                {
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, p_int_tercero);
                }
                 
                // The ok reply below reads a_int_id from the object after this call.
                ls_respuesta = lobj_sucursal.f_strInsertar(lobj_licencia.f_str_obtenerLicencia(false), eid, null);
            }
            else
            {
                // The object above already carries the new parent, so the stored parent is read
                // from a fresh load. A changed parent always gets a new code under the new parent
                // or the tercero.
                if (p_int_sucursalPadre != new samm_datos.ter_sucursal(p_int_sucursal, -1).a_int_id_sucursal)
                {
                    if (p_int_sucursalPadre > 0)
                    {
                        lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, 0);
                    }
                    else
                    {
                        lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, p_int_tercero);
                    }
                }
                else if (p_int_sucursalPadre > 0)
                {
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, 0);
                }
                else if (lobj_sucursal.a_str_codigorecursiva == "")
                {
                    //porque las sucursales creadas a partir de las sucursales de siigo no tienen codigo recursivo
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(p_int_sucursalPadre, p_int_tercero);
                }
                
                // Branches below are recoded only after this save, because their prefix is read
                // from this branch's stored code. Their result does not change the reply.
                ls_respuesta = lobj_sucursal.f_strActualizar(null);
                fp_str_actualizarHijos(lobj_sucursal.a_int_id);
            }
            if (ls_respuesta.Equals(""))
            {
                ls_respuesta = respuesta.ok.ToString() + "|"+lobj_sucursal.a_int_id;
            }
            else
            {
                ls_respuesta = "error|" + ls_respuesta;
            }
            
            return ls_respuesta;
        
        }

        /// <summary>
        /// Walks the tree below p_int_padre depth first. Each child is reloaded, given a new code
        /// from its parent's saved code (or from its tercero when it has no parent), saved, and
        /// then its own children are processed. Only the last child's save result is returned, and
        /// with no children the result is empty.
        /// </summary>
        string fp_str_actualizarHijos(int p_int_padre) {
            string ls_respuesta = "";
            samm_datos.ter_sucursal lobj_sucursal;
            foreach (DataRow ldtr_registros in samm_datos.ter_sucursal.f_dttter_sucursales("id_sucursal="+p_int_padre.ToString(), "", "", "").Rows)
            {
                lobj_sucursal = new samm_datos.ter_sucursal(Convert.ToInt32(ldtr_registros["id"]), id_usuarioActual);
                if (lobj_sucursal.a_int_id_sucursal>0)
                {
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(lobj_sucursal.a_int_id_sucursal, 0);
                }
                else
                {
                    lobj_sucursal.a_str_codigorecursiva = fp_str_crearCodigo(lobj_sucursal.a_int_id_sucursal, lobj_sucursal.a_int_id_tercero);
                }
                
                // Each child is saved before the recursion so its own children read the new
                // prefix.
                ls_respuesta = lobj_sucursal.f_strActualizar(null);
                if (Convert.ToInt32(ldtr_registros["id"]) > 0)
                {
                    fp_str_actualizarHijos(Convert.ToInt32(ldtr_registros["id"]));
                }
            }

            return ls_respuesta;
        }
       
        #region interfaces

        /// <summary>
        /// Filter, field list and order go to the data layer as raw text.
        /// </summary>
        public System.Data.DataTable f_dtt_consultarsucursal(string filtro, string campos, string orden)
        {
            return fp_dtt_ConsultarSucursal(filtro, campos, orden);
        }

        /// <summary>
        /// Interface entry for id-based saves. It passes no active flag, so fp_str_sucursal keeps
        /// the one already on the record.
        /// </summary>
        public string f_str_sucursal(int p_int_sucursal,
        int p_int_sucursalPadre,
        int p_int_tercero,
        int p_int_zona,
        int p_int_listaprecio,
        int p_int_estadotercero,
        string p_str_sucursal,
        string p_str_sucursal_codigo,
        string p_str_contacto,
        string p_str_telefono,
        string p_str_fax,
        string p_str_email,
        string p_str_direccion,
        bool p_bol_paraVenta,
        bool p_bol_paraSoporte,
        bool p_bol_paraAlquiler,
        int p_int_asesor,
        int p_int_tecnico){
            return fp_str_sucursal(p_int_sucursal,
         p_int_sucursalPadre,
         p_int_tercero,
         p_int_zona,
         p_int_listaprecio,
         p_int_estadotercero,
         p_str_sucursal,
         p_str_sucursal_codigo,
         p_str_contacto,
         p_str_telefono,
         p_str_fax,
         p_str_email,
         p_str_direccion,
         p_bol_paraVenta,
         p_bol_paraSoporte,
         p_bol_paraAlquiler,
         p_int_asesor,
         p_int_tecnico);
        }

         /// <summary>
         /// Explicit interface implementation, reachable only through an Isucursal reference.
         /// </summary>
         string renrevan.Isucursal.f_str_editar_sucursal(int id_sucursal,bool a_bol_active,
        string a_str_sucursal,
        string a_str_sucursal_codigo,
        string a_str_contacto,
        string a_str_telefono,
        string a_str_Fax,
        string a_str_Email,
        string a_str_Direccion,
        bool a_bol_paraVenta,
        bool a_bol_paraSoporte,
        bool a_bol_paraAlquiler,
        string a_str_nit_tercero,
        string a_str_zona,
        string a_str_usuario_asesor,
        string a_str_usuario_tecnico,
        string a_str_listaPrecio, 
        string a_str_estadoTercero,
        string a_str_sucursalpadre)
        {
            return fp_str_editar_sucursal(id_sucursal,a_bol_active,
        a_str_sucursal,
        a_str_sucursal_codigo,
        a_str_contacto,
        a_str_telefono,
        a_str_Fax,
        a_str_Email,
        a_str_Direccion,
        a_bol_paraVenta,
        a_bol_paraSoporte,
        a_bol_paraAlquiler,
        a_str_nit_tercero,
        a_str_zona,
        a_str_usuario_asesor,
        a_str_usuario_tecnico,
        a_str_listaPrecio, 
        a_str_estadoTercero,
        a_str_sucursalpadre);
        }

        public System.Collections.ArrayList f_lis_obtenerID(System.Collections.ArrayList p_lis_identificador)
        {
            throw new NotImplementedException();
        }

        public System.Collections.ArrayList f_lis_obtenerIdentificador(System.Collections.ArrayList p_lis_id)
        {
            throw new NotImplementedException();
        }

        public string f_str_obtenerIdentificador(int ID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Resolves a branch name, not its code, to an id through the sucursal column.
        /// </summary>
        public int f_int_obtenerID(string identificador) {
            return new ConsultaBD().f_int_buscarValor("sucursal",identificador,"ter_sucursal");
         }

        public string f_str_crearCodigo(int p_int_sucursal, int p_int_tercero) {
            return fp_str_crearCodigo(p_int_sucursal, p_int_tercero);
        }

        public string f_str_actualizarHijos(int p_int_padre) {
            return fp_str_actualizarHijos(p_int_padre);
        }

        /// <summary>
        /// Creates a branch from JSON. id_listaPrecio arrives as a price-list code and is swapped
        /// in the JObject for the numeric id before validation fills the object. The filled ids are
        /// then turned back into text keys so fp_str_CrearSucursal can resolve them again.
        /// p_obj_sucursal is assigned on every path and gets the new id when the reply starts with
        /// ok|.
        /// </summary>
        public string f_str_agregarSucursal(JObject p_job_sucursal, out ter_sucursal p_obj_sucursal)
        {
            string ls_error = "";
            string lError = "";
            object lobj_sucursal = new ter_sucursal(id_usuarioActual); // ter_sucursal
            string ls_id_listaPrecio = "";
            // Column metadata of cat_listaPrecio for the rows marked required; it is narrowed
            // below to the id_listaPrecio column.
            System.Data.DataView ldv_requeridos = new DataView(samm_datos.columnas.f_dtt_columnas("cat_listaPrecio"), "requerido = 1", "", System.Data.DataViewRowState.CurrentRows);
            // A missing token and an empty string both count as no price list.
            if (p_job_sucursal.SelectToken("id_listaPrecio") != null && p_job_sucursal.SelectToken("id_listaPrecio").ToString() != "")
            {
                System.Data.DataTable ldtt_consultaListaPrecio = cat_listaPrecio.f_dttcat_listaPrecios("listaPrecio_codigo = '" + fp_str_escaparTexto(p_job_sucursal.SelectToken("id_listaPrecio").ToString()) + "'", "", "id", this.eid);
                if (ldtt_consultaListaPrecio.Rows.Count == 0)
                {
                    lError = "error|No existe la listaPrecio " + p_job_sucursal.SelectToken("id_listaPrecio").ToString();
                }
                else if (ldtt_consultaListaPrecio.Rows.Count > 0)
                {
                    ls_id_listaPrecio = ldtt_consultaListaPrecio.Rows[0]["id"].ToString();
                    // Writing the id back into the JObject means the validation below sees the id
                    // instead of the code.
                    p_job_sucursal["id_listaPrecio"] = ls_id_listaPrecio;
                }
            }
            else
            {
                ldv_requeridos.RowFilter = "requerido = 1 and columna = 'id_listaPrecio'";
                // Any remaining row means id_listaPrecio is marked required, and the reply uses
                // the schema| prefix instead of error|.
                if (ldv_requeridos.ToTable().Rows.Count > 0)
                {
                    lError = "schema|Es requerido el campo id_listaPrecio no null/vacio";
                }
            }

            // A price-list error skips validation, so the returned ter_sucursal holds only what
            // its constructor set.
            if (lError != "")
            {
                ls_error = lError;
            }
            else
            {
                // The validator receives the object by ref for table ter_sucursal; an empty return
                // lets creation go on.
                ls_error = new Miscelanea().f_str_validarJSONObjeto(p_job_sucursal, "ter_sucursal", ref lobj_sucursal);
            }


            p_obj_sucursal = (ter_sucursal)lobj_sucursal;
            if (ls_error == "")
            {
                // Each id is loaded as its data object to read the text key that
                // fp_str_CrearSucursal expects: the tercero goes by nit, the zone by code, the
                // users by user name, and the parent branch by name.
                ls_error= fp_str_CrearSucursal(p_obj_sucursal.a_bol_active, p_obj_sucursal.a_str_sucursal, p_obj_sucursal.a_str_sucursal_codigo, p_obj_sucursal.a_str_contacto,p_obj_sucursal.a_str_telefono, p_obj_sucursal.a_str_Fax, p_obj_sucursal.a_str_Email, p_obj_sucursal.a_str_Direccion, p_obj_sucursal.a_bol_paraVenta, p_obj_sucursal.a_bol_paraSoporte, p_obj_sucursal.a_bol_paraAlquiler, new samm_datos.ter_tercero(p_obj_sucursal.a_int_id_tercero, id_usuarioActual).a_str_tercero_nit, new samm_datos.gen_zona(p_obj_sucursal.a_int_id_zona, id_usuarioActual).a_str_zona_codigo, new samm_datos.seg_usuario(p_obj_sucursal.a_int_id_usuario_asesor, id_usuarioActual).a_str_usuario, new samm_datos.seg_usuario(p_obj_sucursal.a_int_id_usuario_tecnico, id_usuarioActual).a_str_usuario, new samm_datos.cat_listaPrecio(p_obj_sucursal.a_int_id_listaPrecio, id_usuarioActual).a_str_listaPrecio, new samm_datos.ter_estadoTercero(p_obj_sucursal.a_int_id_estadoTercero, id_usuarioActual).a_str_estadoTercero, new ter_sucursal(p_obj_sucursal.a_int_id_sucursal, id_usuarioActual).a_str_sucursal);
            }

            // The ok prefix is matched case-insensitively, and the id follows the first bar; e.g.
            // ok|57 sets a_int_id to 57.
            if (ls_error.ToLower().StartsWith("ok|"))
            {
                p_obj_sucursal.a_int_id=int.Parse(ls_error.Split('|')[1].ToString());
            }
            return ls_error;
        }

        /// <summary>
        /// Updates the branch whose sucursal_codigo is in the JSON. That token is required, because
        /// ToString on a missing token throws. The stored record is loaded first, and the validator
        /// writes the JSON values over it. Unlike fp_str_sucursal, this path saves directly and
        /// neither rebuilds codigorecursiva nor recodes child branches.
        /// </summary>
        public string f_str_actualizarSucursal(JObject p_job_sucursal, out ter_sucursal p_obj_sucursal)
        {
            string ls_error = "";


            Int32 li_int_id_sucursal = new ConsultaBD().f_int_buscarValor("sucursal_codigo", p_job_sucursal.SelectToken("sucursal_codigo").ToString(), "ter_sucursal");
            if (li_int_id_sucursal == 0)
            {
                // An unknown code returns error| with a new, unsaved object in p_obj_sucursal.
                p_obj_sucursal = new ter_sucursal(id_usuarioActual);
                return "error|No existe ninguna sucursal con el sucursal_codigo: " + p_job_sucursal.SelectToken("sucursal_codigo").ToString();
            }


            object lobj_sucursal = new ter_sucursal(li_int_id_sucursal, id_usuarioActual); // ter_sucursal

            ls_error = new Miscelanea().f_str_validarJSONObjeto(p_job_sucursal, "ter_sucursal", ref lobj_sucursal);

            p_obj_sucursal = (ter_sucursal)lobj_sucursal;
            if (ls_error == "")
            {
                // The update's string is returned as is, so success here is an empty reply, not
                // ok|<id>.
                ls_error = p_obj_sucursal.f_strActualizar(null);
            }
            return ls_error;
        }

        /// <summary>
        /// Returns the id of the first branch found for the tercero, or 0 when it has none. No
        /// order is given, so with several branches the database decides which comes first.
        /// </summary>
        public Int32 f_int_sucursalXDefecto(Int32 p_int_idTercero)
        {
            Int32 li_int_Sucursal = 0;
        
            DataTable ldtt_sucursal = f_dtt_consultarsucursal("id_tercero=" + p_int_idTercero, "id", "");
            if (ldtt_sucursal.Rows.Count > 0)
            {
                li_int_Sucursal = int.Parse(ldtt_sucursal.Rows[0]["id"].ToString());
            }
            return li_int_Sucursal;
        }
        #endregion
    }
}
