/*
 * Builds and records the settlement of an equipment rental. fp_dtt_obtenerEventosAlquiler turns
 * the hourly-tariff machines of a rental into a table of header rows, one per machine, each
 * followed by the catalog items consumed in its client-affecting events.
 * fp_str_registrarLiquidacion validates the input and creates a preliquidation document through
 * fp_int_crearPreliquidacion when none is given. It then stores discounts and settles each group
 * of the dataset against one payment record, returning all error text joined together, so an empty
 * string means success. The hour helpers price the used hours, net of standby, against included
 * hours and an extra-hours tariff.
 */
using capadatos.samm_datos;
using samm_logica;
using System;
using System.Linq;

namespace renrevan
{
    internal partial class LiquidacionAlquiler:ILiquidacionAlquiler
    {
        /// <summary>
        /// Returns a table named after enu_grupo.evento with two kinds of rows: a header per rented
        /// machine that has an hourly tariff (id_equipo &gt; 0) and, under it, one child row per
        /// consumed catalog item (id_equipo = 0, equipo prefixed with "---&gt;"). Both kinds share
        /// id_detalle, which later links each header to its children. Machines with no hourly
        /// tariff produce no rows. The method writes back into p_dtt_equipos when it moves
        /// fechaafacturar to the cut date.
        /// </summary>
        System.Data.DataTable fp_dtt_obtenerEventosAlquiler(int p_int_alquiler, System.Data.DataTable p_dtt_equipos,
            System.Data.DataTable p_dtt_repuestos, System.Data.DataTable p_dtt_tarifas, DateTime p_dat_cortefinal)
        {
            System.Data.DataRow _dr_fila, _dr_fila2;
            System.Data.DataTable _dtt_Resultado;
            DateTime x, y;
            Double _dbl_valor = 0;
            enu_grupo _obj_grupo = enu_grupo.evento;
            _dtt_Resultado = new System.Data.DataTable(_obj_grupo.ToString());
            doc_documento_alquiler _obj_alquiler = new doc_documento_alquiler(p_int_alquiler, -1);
            // Loads the active catalog lines of this rental document with their planned unit
            // value, discount and VAT. Child rows prefer these rental prices over the catalog sale
            // price.
            System.Data.DataTable _dtt_itemsdata = doc_itemDocumento.f_dttdoc_itemDocumentos("active=1 and id_catalogo>0 and id_documento in(" + p_int_alquiler.ToString() + ")", "", "id,id_catalogo, " +
                "valorUnitarioPlaneado as valor, porcdto,porciva",
                "");
            // Date columns are strings, so later steps re-parse them with DateTime.Parse. Dates go
            // through the current culture's ToString and Parse.
            _dtt_Resultado.Columns.Add("id_detalle", Type.GetType("System.Int32"));
            _dtt_Resultado.Columns.Add("id_equipo", Type.GetType("System.Int32"));
            _dtt_Resultado.Columns.Add("equipo", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("fechainicio", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("fechaevento", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("fechaeventofin", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("fechaafacturar", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("codigoinventario", Type.GetType("System.String"));
            _dtt_Resultado.Columns.Add("id_catalogo", Type.GetType("System.Int32"));
            _dtt_Resultado.Columns.Add("id_itemALQ", Type.GetType("System.Int32"));
            _dtt_Resultado.Columns.Add("precio", Type.GetType("System.Double"));
            _dtt_Resultado.Columns.Add("cantidad", Type.GetType("System.Double"));
            _dtt_Resultado.Columns.Add("porcdto", Type.GetType("System.Double"));
            _dtt_Resultado.Columns.Add("porciva", Type.GetType("System.Double"));
            _dtt_Resultado.Columns.Add("total", Type.GetType("System.Double"));
            foreach (System.Data.DataRow _drw_equipo in p_dtt_equipos.Rows)
            {
                //Filtra todos los registros DE HORAS.
                if (p_dtt_tarifas.Select("id_detallealquiler='" + _drw_equipo["id_detalle"]?.ToString() + "' and id_tipotarifa in(" + ((int)enu_tipoTarifa.hora).ToString() + ")").Count() > 0)
                {
                    // se raliza el corte por la fecha de ultimo corte SM
                    if (p_dat_cortefinal > new DateTime(1900, 1, 1))
                    {
                        // A cut date only pushes the billing end forward, never back: if the
                        // machine's fechaafacturar is already later than the cut, it is kept.
                        if (p_dat_cortefinal > Convert.ToDateTime(_drw_equipo["fechaafacturar"]))
                        {
                            // This assignment changes the caller's row in p_dtt_equipos, not a
                            // copy, so the caller sees the new end date.
                            _drw_equipo["fechaafacturar"] = p_dat_cortefinal;
                        }
                    }

                    // Header row for the machine. Price, quantity and percentages stay 0, and its
                    // total is filled at the end with the sum of its children.
                    _dr_fila = _dtt_Resultado.NewRow();
                    _dr_fila["id_detalle"] = _drw_equipo["id_detalle"];
                    _dr_fila["id_equipo"] = _drw_equipo["id_equipo"];
                    _dr_fila["equipo"] = _drw_equipo["detalle"];
                    _dr_fila["fechaafacturar"] = _drw_equipo["fechaafacturar"];
                    _dr_fila["id_catalogo"] = 0;
                    _dr_fila["id_itemALQ"] = 0;
                    _dr_fila["total"] = 0;
                    _dr_fila["precio"] = 0;
                    _dr_fila["cantidad"] = 0;
                    _dr_fila["porcdto"] = 0;
                    _dr_fila["porciva"] = 0;
                    // A last-invoice date in year 1900 marks a machine never billed before, so the
                    // period starts at that sentinel and takes in every earlier event.
                    if (DateTime.Parse(_drw_equipo["fechaUltimaFactura_fh"].ToString()).Year == 1900)
                    {
                        _dr_fila["fechainicio"] = _drw_equipo["fechaUltimaFactura_fh"];
                    }
                    else
                    {
                        // A machine billed before starts on the day after its last invoice, so
                        // events on that invoice day are not counted twice.
                        _dr_fila["fechainicio"] = DateTime.Parse(_drw_equipo["fechaUltimaFactura_fh"].ToString()).AddDays(1);
                        // With no cut date (the 1900 sentinel), the start goes back to the last
                        // invoice day itself. Events on that day are then picked up again unless a
                        // settlement detail already holds them.
                        if (p_dat_cortefinal == new DateTime(1900, 1, 1))
                        {
                            _dr_fila["fechainicio"] = DateTime.Parse(_drw_equipo["fechaUltimaFactura_fh"].ToString());
                        }
                    }
                    // x and y drop the time of day. The event filter uses x inclusively and y plus
                    // one day exclusively, so every event of the last day falls inside. Example:
                    // start day D and end day D+2 give D 00:00 <= start < D+3 00:00.
                    x = new DateTime(DateTime.Parse(_dr_fila["fechainicio"].ToString()).Year, DateTime.Parse(_dr_fila["fechainicio"].ToString()).Month, DateTime.Parse(_dr_fila["fechainicio"].ToString()).Day);
                    y = new DateTime(DateTime.Parse(_dr_fila["fechaAfacturar"].ToString()).Year, DateTime.Parse(_dr_fila["fechaAfacturar"].ToString()).Month, DateTime.Parse(_dr_fila["fechaAfacturar"].ToString()).Day);

                    // Sums quantities per catalog item for this machine's hourly-tariff items
                    // on days x to y. Events already linked to an active settlement detail are left
                    // out, so rerunning this does not bill them again. The string closes the
                    // subquery parenthesis and appends the group by clause.
                    System.Data.DataTable _dtt_evento = dis_evento_catalogo.f_dttdis_evento_catalogos(" cantidad> 0 and " +
                        " dis_evento_afectacliente=1 and " +
                        " id_catalogo in(select doc_itemdocumento_id_catalogo from view_alq_tarifa " +
                        " where active=1 and id_tipotarifa in(" + ((int)enu_tipoTarifa.hora).ToString() + ") and " +
                        " id_detallealquiler=" + _drw_equipo["id_detalle"].ToString() + " ) and " +
                        " id_evento not in (select id_evento from alq_detalleLiquidacion where active = 1) and active=1 and dis_evento_fechaHoraInicio_ff>=" + Idae.f_str_fechaBD_hora(x) + " and dis_evento_fechaHoraInicio_ff<" + Idae.f_str_fechaBD_hora(y.AddDays(1)) +
                        " and  dis_evento_id_equipo=" + _drw_equipo["id_equipo"].ToString() + ") group by (cat_catalogo_codigoInventario),(cat_catalogo_precioVenta),(cat_catalogo_catalogo),(id_catalogo",
                        "cat_catalogo_codigoInventario",
                        "sum(cantidad) as cantidad, cat_catalogo_codigoInventario as codigoInventario,cat_catalogo_precioVenta as precio,cat_catalogo_catalogo as catalogo,id_catalogo,min(dis_evento_fechaHoraInicio_ff) as 'fechainicio',max(dis_evento_fechaHoraInicio_ff) as 'fechafin'",
                        "");
                    // The header is added before its children, so each machine's rows come out in
                    // the table as a header followed by its items.
                    _dtt_Resultado.Rows.Add(_dr_fila);
                    foreach (System.Data.DataRow _dr_row in _dtt_evento.Rows)
                    {
                        _dr_fila2 = _dtt_Resultado.NewRow();
                        _dr_fila2["id_detalle"] = _drw_equipo["id_detalle"];
                        // Child rows take the current time as fechaafacturar instead of the
                        // machine's end date.
                        _dr_fila2["fechaafacturar"] = DateTime.Now;
                        _dr_fila2["id_equipo"] = 0;
                        _dr_fila2["equipo"] = "--->" + _dr_row["catalogo"]?.ToString();
                        _dr_fila2["fechaevento"] = _dr_row["fechainicio"];
                        _dr_fila2["fechaeventofin"] = _dr_row["fechafin"];
                        _dr_fila2["cantidad"] = 0;
                        _dr_fila2["id_itemALQ"] = 0;
                        // Quantity stays 0 when the summed value is not numeric, for example when
                        // the sum comes back null.
                        if (Miscelanea.f_bol_esnumero(_dr_row["cantidad"].ToString()))
                        {
                            _dr_fila2["cantidad"] = _dr_row["cantidad"];
                        }
                        _dr_fila2["codigoinventario"] = _dr_row["codigoinventario"];
                        _dr_fila2["id_catalogo"] = _dr_row["id_catalogo"];
                        // Price source: the rental's own line for the same catalog when one
                        // exists, with its discount and VAT. Otherwise the catalog sale price when
                        // numeric, with discount and VAT at 0. If neither applies, the price is 0.
                        if (_dtt_itemsdata.Select("id_catalogo=" + _dr_row["id_catalogo"].ToString()).Length > 0)
                        {
                            // When the value string holds no format items, string.Format returns
                            // it as it stands. The Double column then converts that text to a
                            // number.
                            _dr_fila2["precio"] = string.Format(_dtt_itemsdata.Select("id_catalogo=" + _dr_row["id_catalogo"].ToString())[0]["valor"].ToString(), "{0:C}");
                            _dr_fila2["porcdto"] = _dtt_itemsdata.Select("id_catalogo=" + _dr_row["id_catalogo"].ToString())[0]["porcdto"];
                            _dr_fila2["porciva"] = _dtt_itemsdata.Select("id_catalogo=" + _dr_row["id_catalogo"].ToString())[0]["porciva"];
                        }
                        else
                        {
                            _dr_fila2["porcdto"] = string.Format("0", "{0:C}");
                            _dr_fila2["porciva"] = string.Format("0", "{0:C}");
                            _dr_fila2["precio"] = string.Format("0", "{0:C}");
                            if (Miscelanea.f_bol_esnumero(_dr_row["precio"].ToString()))
                            {
                                _dr_fila2["precio"] = string.Format(_dr_row["precio"].ToString(), "{0:C}");
                            }
                        }
                        // Line total is price times quantity less the discount percentage; VAT is
                        // stored but not added here. Example: price 100, quantity 3, porcdto 10
                        // gives 300 - 30 = 270.
                        _dbl_valor = double.Parse(_dr_fila2["precio"].ToString()) * double.Parse(_dr_fila2["cantidad"].ToString());
                        _dbl_valor = _dbl_valor - ((_dbl_valor * double.Parse(_dr_fila2["porcdto"].ToString())) / 100);
                        _dr_fila2["total"] = _dbl_valor;
                        _dtt_Resultado.Rows.Add(_dr_fila2);
                    }
                }
            }
            // Second pass: each header's total becomes the sum of the totals of its children (same
            // id_detalle, id_equipo = 0).
            foreach (System.Data.DataRow _dr_fila_in in _dtt_Resultado.Select("id_equipo>0"))
            {
                // Compute returns DBNull when the machine has no child rows. Comparing its text
                // with DBNull's text catches that case, and the total is set to 0 instead.
                _dr_fila_in["total"] = _dtt_Resultado.Compute(" sum(total)", " id_detalle=" + _dr_fila_in["id_detalle"].ToString() + " and id_equipo=0");
                if (_dr_fila_in["total"].ToString() == System.DBNull.Value.ToString())
                {
                    _dr_fila_in["total"] = 0;
                }
            }
            // The finished table goes through fp_dtt_agregarFaltantes with the rental id and the
            // spare-parts table, and that result is what the caller gets.
            _dtt_Resultado = fp_dtt_agregarFaltantes(_dtt_Resultado, p_int_alquiler, p_dtt_repuestos);
            return _dtt_Resultado;
        }

        /// <summary>
        /// p_int_preliquidacion is in/out: 0 asks for a new preliquidation, and its id is written
        /// back so the caller can reuse it. Each step appends its message to one string. The steps
        /// that follow the creation all run even after earlier steps report errors.
        /// </summary>
        string fp_str_registrarLiquidacion(System.Data.DataSet p_dst_elementos, int p_int_alquiler, int p_int_subtipo, string p_str_numfactura,
            DateTime p_dat_fechaFactura, ref int p_int_preliquidacion, int p_int_usuario
            , int p_int_sucursal, string p_str_eid)
        {
            string _str_error = "";
            doc_documento_alquiler _obj_alquiler = new doc_documento_alquiler(p_int_alquiler, p_int_usuario);
            if (_str_error.Equals(""))
            {
                // Rentals not billed in arrears (a_bol_mesVencido false) must first pass
                // f_str_validarFACANT on the equipment table.
                if (!_obj_alquiler.a_bol_mesVencido)
                {
                    _str_error += f_str_validarFACANT(p_dst_elementos.Tables[enu_grupo.equipo.ToString()]);
                }
                if (p_int_preliquidacion == 0)
                {
                    // A preliquidation is created for arrears rentals in every case, and for the
                    // rest only when validation returned no text.
                    if (_obj_alquiler.a_bol_mesVencido || (!_obj_alquiler.a_bol_mesVencido && _str_error.Equals("")))
                    {
                        p_int_preliquidacion = fp_int_crearPreliquidacion( ref _obj_alquiler, p_int_subtipo, p_dat_fechaFactura, p_int_usuario, p_int_sucursal, p_str_eid);
                    }
                }
                // Every settlement step below needs a preliquidation id above 0. If creation fails
                // or is skipped, only the message set at the else branch comes back.
                if (p_int_preliquidacion > 0)
                {
                    equ_pagoAlquiler _obj_pagoEquipo= new equ_pagoAlquiler(p_int_usuario);
                    _obj_pagoEquipo.a_int_id_documento_alquiler = p_int_alquiler;
                    _obj_pagoEquipo.a_str_numeroFactura = p_str_numfactura;
                    _obj_pagoEquipo.a_str_pagoAlquiler = p_str_numfactura;
                    bool _b_modificarAlquiler = false;
                    bool _b_modificado = false;
                    // One payment record, keyed by the invoice number, is inserted first. Each
                    // settle step below receives it by reference.
                    _str_error += _obj_pagoEquipo.f_strInsertar(t_obj_licencia.f_str_obtenerLicencia(), p_str_eid);
                    _str_error += fp_str_actualizarDescuentos(p_dst_elementos, p_int_alquiler, p_int_usuario, p_str_eid);
                    // The equipment table is passed twice, followed by the serialized charges
                    // table. Each settle step reports through its out flag whether it changed the
                    // rental.
                    _str_error += fp_str_liquidarSerializados(ref _obj_pagoEquipo, p_dst_elementos.Tables[enu_grupo.equipo.ToString()], p_int_alquiler, p_int_preliquidacion, p_dst_elementos.Tables[enu_grupo.equipo.ToString()],
                        p_dst_elementos.Tables[enu_grupo.cobroSerializado.ToString()], p_int_usuario, p_str_eid, out _b_modificado);
                    _b_modificarAlquiler = _b_modificado;
                    _str_error += fp_str_liquidarNoserializados(ref _obj_pagoEquipo, p_int_preliquidacion, p_int_alquiler, p_dst_elementos.Tables[enu_grupo.repuesto.ToString()],
                        p_dst_elementos.Tables[enu_grupo.cobro.ToString()], p_int_usuario, p_str_eid, out _b_modificado);
                    // The flags are OR-ed, so one changed group is enough to trigger the save
                    // below.
                    _b_modificarAlquiler = _b_modificado || _b_modificarAlquiler;
                    _str_error += fp_str_liquidarAdicional(ref _obj_pagoEquipo, p_int_preliquidacion, p_int_alquiler, p_dst_elementos.Tables[enu_grupo.adicional.ToString()], p_int_usuario, p_str_eid,out _b_modificado);
                    _b_modificarAlquiler = _b_modificado || _b_modificarAlquiler;
                    _str_error += fp_str_liquidarEventos(ref _obj_pagoEquipo, p_int_preliquidacion, p_int_alquiler, p_dst_elementos.Tables[enu_grupo.evento.ToString()]
                                        , p_int_usuario, p_str_eid, out _b_modificado);
                    _b_modificarAlquiler = _b_modificado || _b_modificarAlquiler;
                    // After any change, the preliquidation's detail is saved as a quoted-rental
                    // document. The preliquidation is then re-linked to the rental through
                    // a_int_id_documento.
                    if (_b_modificarAlquiler)
                    {
                        _str_error += Documento.f_str_guardarDetalleDocumento(p_int_preliquidacion, t_obj_licencia.f_str_obtenerLicencia() , p_str_eid, p_int_usuario,enu_tipoDocumento.alquilerCotizado);
                        doc_documento_cotizacion _obj_alq = new doc_documento_cotizacion(p_int_preliquidacion, p_int_usuario);
                        _obj_alq.a_int_id_documento = p_int_alquiler;
                        _str_error += _obj_alq.f_strActualizar();
                    }
                }
                else
                {
                    // This assignment replaces, rather than appends to, the validation text
                    // gathered so far.
                    _str_error = Aplicacion.f_str_textoRecurso("res_mensajes", "nocreopreliquidacion");
                }
            }
            return _str_error;
        }

        string fp_str_actualizarDescuentos(System.Data.DataSet p_dst_elementos, int p_int_alquiler,  int p_int_usuario, string p_str_eid)
        {
            string _str_error = "";
            doc_itemDocumento _obj_item;
            foreach (System.Data.DataRow _rw in p_dst_elementos.Tables[enu_grupo.equipo.ToString()].Rows)
            {
                _obj_item = new doc_itemDocumento(Int32.Parse(_rw["id_itemfactura"].ToString()), p_int_usuario);
                _obj_item.a_dbl_porcdto = Convert.ToDouble(_rw["descuento"]);
                _str_error = _str_error + Documento.f_str_guardarItemDocumento(ref _obj_item, true, t_obj_licencia.f_str_obtenerLicencia(), p_str_eid,
                    p_int_usuario, false);
            }
            foreach (System.Data.DataRow _rw in p_dst_elementos.Tables[enu_grupo.repuesto.ToString()].Rows)
            {
                _obj_item = new doc_itemDocumento(Int32.Parse(_rw["id_itemfactura"].ToString()), p_int_usuario);
                _obj_item.a_dbl_porcdto = Convert.ToDouble(_rw["descuento"]);
                _str_error = _str_error + Documento.f_str_guardarItemDocumento(ref _obj_item, true, t_obj_licencia.f_str_obtenerLicencia(), p_str_eid,
                    p_int_usuario, false);
            }
            foreach (System.Data.DataRow _rw in p_dst_elementos.Tables[enu_grupo.adicional.ToString()].Rows)
            {
                _obj_item = new doc_itemDocumento(Int32.Parse(_rw["id_itemfactura"].ToString()), p_int_usuario);
                _obj_item.a_dbl_porcdto = Convert.ToDouble(_rw["descuento"]);
                _str_error = _str_error + Documento.f_str_guardarItemDocumento(ref _obj_item, true, t_obj_licencia.f_str_obtenerLicencia(), p_str_eid,
                    p_int_usuario, false);
            }
            // The rental detail is saved once, after every item discount is written.
            _str_error += Documento.f_str_guardarDetalleDocumento(p_int_alquiler, t_obj_licencia.f_str_obtenerLicencia(), p_str_eid, p_int_usuario, enu_tipoDocumento.alquiler);
            return _str_error;
        }
        /// <summary>
        /// Inserts a new preliquidation (a doc_documento_cotizacion) tied to the rental and returns
        /// its id after insertion. The insert's message is discarded, so the caller judges success
        /// only by the id being above 0.
        /// </summary>
        int fp_int_crearPreliquidacion(ref doc_documento_alquiler p_obj_alquiler, int p_int_subtipo, DateTime p_dat_fechaFactura,
              int p_int_usuario, int p_int_sucursal, string p_str_eid) 
        {            
            doc_documento_cotizacion _doc_documento_cotizacion = new doc_documento_cotizacion(p_int_usuario);
            // Looks up the 'ALTA' priority of document type 4. When it exists, it sets the
            // priority and a deadline from Documento.f_dat_fechaLimite.
            System.Data.DataTable _dtt_prioridades = doc_prioridadDocumento.f_dttdoc_prioridadDocumentos("id_tipoDocumento="+4.ToString()+" and prioridadDocumento_codigo='ALTA'", "", "id",p_str_eid);
            // A subtype of 0 falls back to subtype 5, and the prefix is read from that subtype.
            if (p_int_subtipo == 0)
            {
                p_int_subtipo = 5;
            }

           _doc_documento_cotizacion.a_int_id_subtipoDocumento = p_int_subtipo;
            _doc_documento_cotizacion.a_str_prefijo = new doc_subtipoDocumento (_doc_documento_cotizacion.a_int_id_subtipoDocumento, p_int_usuario).a_str_prefijo;
            if (_dtt_prioridades.Rows.Count > 0)
            {
                _doc_documento_cotizacion.a_int_id_prioridadDocumento= int.Parse(_dtt_prioridades.Rows[0]["id"].ToString());
                _doc_documento_cotizacion.a_dat_fechaLimite_fh = Documento.f_dat_fechaLimite(_doc_documento_cotizacion.a_int_id_prioridadDocumento, _doc_documento_cotizacion.a_dat_fecha_fh, new equ_equipo(-1));
            }
            _doc_documento_cotizacion.a_int_id_documento = p_obj_alquiler.a_int_id;
            // A branch id of 0 or less is stored as 0.
            _doc_documento_cotizacion.a_int_id_sucursal = 0;
            if (p_int_sucursal > 0)
            {
                _doc_documento_cotizacion.a_int_id_sucursal = p_int_sucursal;
            }
            _doc_documento_cotizacion.a_int_id_tercero_cliente = p_obj_alquiler.a_int_id_tercero_cliente;
            // Currency is fixed to id 1. The initial state comes from the preliquidacionAlquiler
            // subtype.
            _doc_documento_cotizacion.a_int_id_moneda = 1;
            _doc_documento_cotizacion.a_int_id_estadoTipoDocumento = Documento.f_int_estadoInicial(enu_subTipoDocumento.preliquidacionAlquiler,p_str_eid);
            _doc_documento_cotizacion.a_dat_fecha_fh = p_dat_fechaFactura;
            // The deadline is set to the current time here. This overwrites the value computed
            // from the priority above.
            _doc_documento_cotizacion.a_dat_fechaLimite_fh = DateTime.Now;
            _doc_documento_cotizacion.a_dat_fechaSugerida_fh = p_dat_fechaFactura;
            _doc_documento_cotizacion.a_str_documento = p_obj_alquiler.a_str_documento;
            _doc_documento_cotizacion.a_int_id_usuario_asesor = p_int_usuario;
            // By default the current user is the advisor. If the rental comes from another
            // document of type 4, that document's advisor is copied instead.
            if (p_obj_alquiler.a_int_id_documento > 0)
            {
                doc_documento_cotizacion _obj_cotizacion = new doc_documento_cotizacion(p_obj_alquiler.a_int_id_documento, 0);
                if (_obj_cotizacion.a_int_id_tipodocumento() == 4)
                {
                    _doc_documento_cotizacion.a_int_id_usuario_asesor = _obj_cotizacion.a_int_id_usuario_asesor;
                }
            }
            _doc_documento_cotizacion.f_strInsertar(t_obj_licencia.f_str_obtenerLicencia(), p_str_eid);
            return _doc_documento_cotizacion.a_int_id;
        }
        /// <summary>
        /// Returns the joined hour-meter errors of every equipment row whose catalog tracks an hour
        /// meter. Rows of other catalogs are loaded but not checked. horometro and ultimaLectura
        /// must parse.
        /// </summary>
        string fp_str_validarequipo(System.Data.DataTable p_dtt_equipos)
        {
            string _str_error = "";
            equ_equipo _obj_equipo;
            double _dbl_valor = 0;

            foreach (System.Data.DataRow dr in p_dtt_equipos.Rows)
            {
                //Validar horometro   
                _obj_equipo = new equ_equipo(int.Parse(dr["id_equipo"].ToString()), -1);
                cat_catalogo_equipo _obj_catalogoequipo = new cat_catalogo_equipo(_obj_equipo.a_int_id_catalogo_equipo, -1);
                _dbl_valor = double.Parse(dr["horometro"].ToString());
                if (_obj_catalogoequipo.a_bol_manejaHorometro)
                {
                    // A negative reading means none was entered, so the equipment's current
                    // hour-meter value is validated in its place.
                    if (_dbl_valor < 0)
                    {
                        _dbl_valor = _obj_equipo.a_dbl_horometroActual;
                    }
                    _str_error += Equipo.f_str_horometroValido(_dbl_valor, _obj_equipo.a_int_id, DateTime.Parse(dr["ultimaLectura"].ToString()));
                }
            }
            return _str_error;
        }

        /// <summary>
        /// Prices the billable hours of one rental line. It also returns through ref the net hours,
        /// the included hours and, when the extra tariff applies, the extra catalog and its unit
        /// value. With no tariff row for the item and detail, it returns 0 and leaves included
        /// hours unchanged.
        /// </summary>
        double fp_dbl_calcularValorHorasIncluida(double p_dbl_valor, double p_int_item, double p_dbl_horasDif, double p_dbl_standby, int p_int_detalle, bool p_bol_antes, ref double p_dbl_valorAdicional, ref int p_int_catalogoHorasExtras, ref double p_dbl_horasincluidas, ref double p_dbl_horas)
        {
            double _dbl_valorTotal = 0;
            // Standby hours are taken off before anything else. Example: 12 hours with 2 on
            // standby bill as 10, and p_dbl_horas reports 10.
            p_dbl_horasDif = p_dbl_horasDif - p_dbl_standby;
            p_dbl_horas = p_dbl_horasDif;
            System.Data.DataTable _dtt_tarifa1 = alq_tarifa.f_dttalq_tarifas("id_itemDocumento=" + p_int_item.ToString() + " AND id_detalleAlquiler=" + p_int_detalle.ToString(), "", "horasIncluidas,id", "");
            if (_dtt_tarifa1.Rows.Count > 0)
            {
                p_dbl_horasincluidas = double.Parse(_dtt_tarifa1.Rows[0]["horasIncluidas"].ToString());
                // Zero included hours means straight hourly billing. Example: value 50 and 10
                // hours give 500.
                if (p_dbl_horasincluidas == 0)
                {
                    _dbl_valorTotal = p_dbl_valor * p_dbl_horasDif;
                }
                else
                {
                    if (p_dbl_horasDif > p_dbl_horasincluidas)
                    {
                        _dbl_valorTotal = fp_dbl_calcularValorHorasExtra(p_int_detalle, p_dbl_valor, p_dbl_horasDif, p_dbl_horasincluidas, ref p_int_catalogoHorasExtras
                            , ref p_dbl_valorAdicional);
                    }
                    else
                    {
                        // Usage at or below the included hours still bills every included hour.
                        // Example: 8 included at 50, 6 used, gives 400.
                        _dbl_valorTotal = p_dbl_valor * p_dbl_horasincluidas;
                    }
                }
            }
            return _dbl_valorTotal;
        }
        /// <summary>
        /// Splits the hours at the included limit. Included hours use the line's value, and the
        /// rest use the rental's extra-hour tariff, whose catalog must have an hourly period.
        /// </summary>
        double fp_dbl_calcularValorHorasExtra(int p_int_detalle, double p_dbl_valor, double p_dbl_horas, double p_dbl_horasincluidas, ref int p_int_catalogoHorasExtras, ref double p_dbl_valorAdicional)
        {
            double _dbl_valorTotal = 0;
            System.Data.DataTable _dtt_tarifa = alq_tarifa.f_dttalq_tarifas("id_detalleAlquiler=" + p_int_detalle.ToString() 
                + " AND id_tipoTarifa="+ (int)enu_tipoTarifa.horaExtra+" AND doc_itemDocumento_id_catalogo in (select id from [cat_catalogo.otro] where periodoAlquiler="+ (int)enu_tipoPeriodoOtro.hora + ")",
                "",
                  "id,horasIncluidas, doc_itemDocumento_valorUnitarioPlaneado as valor,doc_itemDocumento_id_catalogo as 'id_catalogo', " +
                  "doc_itemDocumento_porciva as porciva , doc_itemDocumento_porcdto as porcdto", 
                  "");
            if (_dtt_tarifa.Rows.Count > 0)
            {
                //tarifa adicional
                p_dbl_valorAdicional = Convert.ToDouble(_dtt_tarifa.Rows[0]["valor"]) -
                    (Convert.ToDouble(_dtt_tarifa.Rows[0]["valor"]) * Convert.ToDouble(_dtt_tarifa.Rows[0]["porcdto"]) / 100) +
                    ((Convert.ToDouble(_dtt_tarifa.Rows[0]["valor"]) * Convert.ToDouble(_dtt_tarifa.Rows[0]["porciva"]) / 100));
                p_int_catalogoHorasExtras = int.Parse(_dtt_tarifa.Rows[0]["id_catalogo"].ToString());
                // Example: value 50, 8 included, 10 used, extra 21.8 gives 400 + 21.8 * 2 = 443.6.
                _dbl_valorTotal = (p_dbl_valor * p_dbl_horasincluidas) + (p_dbl_valorAdicional * (p_dbl_horas - p_dbl_horasincluidas));
            }
            else
            {
                // With no extra-hour tariff, every hour, included or not, is billed at the base
                // value, leaving p_dbl_valorAdicional and the catalog id untouched.
                _dbl_valorTotal = p_dbl_valor * p_dbl_horas;
            }
            return _dbl_valorTotal;
        }
    }

}
