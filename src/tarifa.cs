/*
 * Creates, prices, deletes and billing-checks the rental rates of a rental document, keeping each
 * rate paired with a document item that carries its price. Each public member of Tarifa forwards
 * to a private counterpart. fp_str_crearTarifasXDefecto builds a rates table from the catalog rate
 * definitions that match the incoming elements, tags each row with its rental detail, and passes
 * it to fp_str_crearTarifas. That method saves an item and then a rate for each row, and
 * recomputes the document totals once at the end. Inserts and the total recompute get their
 * license string from the t_obj_licencia field.
 */
using System;
using System.Data;
using System.Data.Common;

namespace renrevan
{
  public interface ITarifa
  {
    bool f_bol_tarifafacturada(int p_int_tarifa);
    /// <summary>
    /// Each row of p_dtt_elementos must supply id_catalogo, id_detalle, id_tarifa,
    /// id_itemdocumento, valor, descuento, hincluida, cincluida and id_tipotarifa, because
    /// fp_str_crearTarifas parses every one of them.
    /// </summary>
    string f_str_crearTarifas(DataTable p_dtt_elementos, int p_int_alquiler, int p_int_usuario, string p_str_eid);
    /// <summary>
    /// Rows need id_alquiler (read from the first row only), id_catalogo, id_equipo and id_detalle;
    /// the call returns an empty string when nothing matches.
    /// </summary>
    string f_str_crearTarifasXDefecto(DataTable p_dtt_elementos, int p_int_usuario, string p_str_eid);
    /// <summary>
    /// p_dbl_valor and p_dbl_descuento are in/out: they keep the caller's values unless a
    /// price-list row matches.
    /// </summary>
    void s_calcularValorTarifa(int p_int_alquiler, int p_int_catalogo, int p_int_tipoCatalogo, int p_int_detalleAlquiler, ref double p_dbl_valor, ref double p_dbl_descuento);
    string f_str_eliminarTarifa(int p_int_tarifa, int p_int_usuario);
  }

  internal class Tarifa : ITarifa
  {
    public bool f_bol_tarifafacturada(int p_int_tarifa)
    {
      return fp_bol_tarifafacturada(p_int_tarifa);
    }
    public string f_str_crearTarifasXDefecto(DataTable p_dtt_elementos, int p_int_usuario, string p_str_eid)
    {
      return fp_str_crearTarifasXDefecto(p_dtt_elementos, p_int_usuario, p_str_eid);
    }
    public string f_str_crearTarifas(DataTable p_dtt_elementos, int p_int_alquiler, int p_int_usuario, string p_str_eid)
    {
      return fp_str_crearTarifas(p_dtt_elementos, p_int_alquiler, p_int_usuario, p_str_eid);
    }
    public void s_calcularValorTarifa(int p_int_alquiler, int p_int_catalogo, int p_int_tipoCatalogo, int p_int_detalleAlquiler, ref double p_dbl_valor, ref double p_dbl_descuento)
    {
      sp_calcularValorTarifa(p_int_alquiler, p_int_catalogo, p_int_tipoCatalogo, p_int_detalleAlquiler, ref p_dbl_valor, ref p_dbl_descuento);
    }
    public string f_str_eliminarTarifa(int p_int_tarifa, int p_int_usuario)
    {
      return fp_str_eliminarTarifa(p_int_tarifa, p_int_usuario);
    }

    /// <summary>
    /// For each element row it loads the catalog, tax, rental detail and equipment, loads or
    /// creates the rate, and picks the document item. It saves the item, then the rate, and appends
    /// every save result to ls_errores. The returned text starts with the respuesta outcome and
    /// "|", followed by any collected text.
    /// </summary>
    private string fp_str_crearTarifas(DataTable p_dtt_elementos, int p_int_alquiler, int p_int_usuario, string p_str_eid)
    {
      string ls_errores = "";

      capadatos.samm_datos.doc_itemDocumento objitem_alquiler = null;
      capadatos.samm_datos.alq_tarifa objTarifa = null;
      // Pool of this document's active items whose catalog has periodoalquiler>0. Each item either
      // has no active rate on this rental's details yet or has id_itemdocumento>0. Matched entries
      // are removed after use, further down.
      DataTable dttitem_alquiler = capadatos.samm_datos.doc_itemDocumento.f_dttdoc_itemDocumentos("active= 1 and id_documento=" + p_int_alquiler.ToString() + " and  id_catalogo in (select id from [cat_catalogo.otro]  where active= 1 and periodoalquiler>0 ) and ( id not " +
                        " in( select id_itemdocumento from alq_tarifa where active=1 and id_detallealquiler in(select id from equ_detallealquiler where active=1 and [id_documento.alquiler]=" + p_int_alquiler.ToString() + " )) or id_itemdocumento>0 )", "", "", "");

      // Price lists are read once and reused for every row, unlike the public
      // s_calcularValorTarifa path, which queries them on each call.
      DataTable dttListasPrecio = fp_obtenerListasPrecio(p_int_alquiler);

      double dbl_dtoTar = 0;
      double dbl_valor = 0;

      capadatos.samm_datos.cat_catalogo objCatTarifa = null;
      capadatos.samm_datos.equ_detalleAlquiler objdetalle = null;
      capadatos.samm_datos.gen_impuesto objImpuesto = null;
      capadatos.samm_datos.equ_equipo objEquipo = null;

      foreach (DataRow dtr in p_dtt_elementos.Rows)
      {
        dbl_dtoTar = 0;
        dbl_valor = 0;

        objCatTarifa = new capadatos.samm_datos.cat_catalogo(int.Parse(dtr["id_catalogo"].ToString()), -1);
        objImpuesto = new capadatos.samm_datos.gen_impuesto(objCatTarifa.a_int_id_impuesto, -1);
        objdetalle = new capadatos.samm_datos.equ_detalleAlquiler(int.Parse(dtr["id_detalle"].ToString()), -1);
        objEquipo = new capadatos.samm_datos.equ_equipo(objdetalle.a_int_id_equipo, -1);
        capadatos.samm_datos.ter_sucursal objSucursal = new capadatos.samm_datos.ter_sucursal(objdetalle.a_int_id_sucursal, -1);

        // The id is compared as text, so only exactly "0" means a new rate record; any other value
        // loads that rate.
        if (dtr["id_tarifa"].ToString() == "0")
          objTarifa = new capadatos.samm_datos.alq_tarifa(p_int_usuario);
        else
          objTarifa = new capadatos.samm_datos.alq_tarifa(int.Parse(dtr["id_tarifa"].ToString()), p_int_usuario);

        // Item choice in order: the item already linked to the loaded rate, then the item id given
        // in the row, then a pool item with the same catalog, then a new empty item.
        if (objTarifa.a_int_id_itemDocumento > 0)
          objitem_alquiler = new capadatos.samm_datos.doc_itemDocumento(objTarifa.a_int_id_itemDocumento, p_int_usuario);
        else if (Convert.ToInt32(dtr["id_itemdocumento"]) > 0)
        {
          objitem_alquiler = new capadatos.samm_datos.doc_itemDocumento(Convert.ToInt32(dtr["id_itemdocumento"]), p_int_usuario);
        }
        else if (dttitem_alquiler.Select("id_catalogo=" + dtr["id_catalogo"].ToString()).Length > 0)
        {
          if (capadatos.samm_datos.alq_tarifa.f_dttalq_tarifas(" id_itemdocumento in (select id from doc_itemdocumento where active=1 and id_documento in (" + p_int_alquiler.ToString() + ") ) and active=1 and id_itemdocumento in (" + dttitem_alquiler.Select("id_catalogo=" + dtr["id_catalogo"].ToString())[0]["id"].ToString() + ")", "", "", "").Rows.Count > 0 && objdetalle.a_int_id_equipo > 0)// si el catalogo para alquiler existe y la tarifa que se creo es para equipos se crea la nueva referencia
          {
            objitem_alquiler = new capadatos.samm_datos.doc_itemDocumento(int.Parse(dttitem_alquiler.Select("id_catalogo=" + dtr["id_catalogo"].ToString())[0]["id"].ToString()), p_int_usuario);
            // Zeroing the id of the loaded pool item makes the following f_strInsertar store it as
            // a separate copy named with the equipment serial.
            objitem_alquiler.a_int_id = 0;
            objitem_alquiler.a_str_itemDocumento = objCatTarifa.a_str_catalogo + " " + objEquipo.a_str_equipo_serial;
            objitem_alquiler.f_strInsertar(t_obj_licencia.f_str_obtenerLicencia(false), p_str_eid);
          }
          else
            objitem_alquiler = new capadatos.samm_datos.doc_itemDocumento(int.Parse(dttitem_alquiler.Select("id_catalogo=" + dtr["id_catalogo"].ToString())[0]["id"].ToString()), p_int_usuario);
          // The matched pool entry is consumed. For example, two rows with catalog 7 and one pool
          // item for 7: the first row takes that item and the second gets a new item.
          dttitem_alquiler.Rows.Remove(dttitem_alquiler.Select("id_catalogo=" + dtr["id_catalogo"].ToString())[0]);
        }
        else
          objitem_alquiler = new capadatos.samm_datos.doc_itemDocumento(p_int_usuario);

        // The name is set in every branch, so the serial-based name given to a copied item above
        // is replaced here by catalog plus detail text.
        objitem_alquiler.a_str_itemDocumento = objCatTarifa.a_str_catalogo + " " + objdetalle.a_str_detalleAlquiler;
        dbl_dtoTar = double.Parse(dtr["descuento"].ToString());
        dbl_valor = double.Parse(dtr["valor"].ToString());

        // The price-list lookup runs only for items not yet stored. For example, the row has valor
        // 100 and the price list holds precio 80 for this catalog and detail, so valor becomes 80
        // and descuento stays as the row gave it.
        if (objitem_alquiler.a_int_id == 0)
          sp_calcularValorTarifa(dttListasPrecio, int.Parse(dtr["id_catalogo"].ToString()), objCatTarifa.a_int_id_tipoCatalogo(), int.Parse(dtr["id_detalle"].ToString()), ref dbl_valor, ref dbl_dtoTar);

        objitem_alquiler.a_dbl_porciva = objImpuesto.a_dbl_valor;
        objitem_alquiler.a_dbl_ivaPlaneado = objImpuesto.a_dbl_valor;
        objitem_alquiler.a_int_id_documento = p_int_alquiler;
        objitem_alquiler.a_int_id_catalogo = int.Parse(dtr["id_catalogo"].ToString());
        objitem_alquiler.a_dbl_cantidadPlaneado = 1;
        // Unit price and discounts are written only when the item's a_int_id_itemDocumento is 0;
        // otherwise the stored planned values stay.
        if (objitem_alquiler.a_int_id_itemDocumento == 0)
        {
          objitem_alquiler.a_dbl_valorUnitarioPlaneado = dbl_valor;
          objitem_alquiler.a_dbl_porcdto = dbl_dtoTar;
          objitem_alquiler.a_dbl_dtoPlaneado = dbl_dtoTar;
        };

        // Each save result is appended, so any non-empty return text later turns the overall
        // outcome into fallo.
        if (objitem_alquiler.a_int_id == 0)//Si es un nuevo item_documento y no pertenece a uno  a otro item(que permite repetir ejemplo: transporte que puede estar sobrecargado)
          ls_errores += objitem_alquiler.f_strInsertar(t_obj_licencia.f_str_obtenerLicencia(false), p_str_eid);
        else
          ls_errores += objitem_alquiler.f_strActualizar();

        objTarifa.a_int_id_detalleAlquiler = int.Parse(dtr["id_detalle"].ToString());
        // Set after the item save above, so the rate points at the item id held once the item has
        // been stored.
        objTarifa.a_int_id_itemDocumento = objitem_alquiler.a_int_id;
        objTarifa.a_dbl_horasIncluidas = double.Parse(dtr["hincluida"].ToString());
        objTarifa.a_int_cantidadIncluida = int.Parse(dtr["cincluida"].ToString());
        objTarifa.a_int_id_tipoTarifa = int.Parse(dtr["id_tipotarifa"].ToString());

        // A rate loaded by id is updated; one created with id 0 is inserted.
        if (objTarifa.a_int_id == 0)
          ls_errores += objTarifa.f_strInsertar(t_obj_licencia.f_str_obtenerLicencia(false), p_str_eid);
        else
          ls_errores += objTarifa.f_strActualizar();

      }
      // Totals are recomputed once, after all rows, as a Cotizacion_Alquiler document. Its return
      // text also counts as error text.
      ls_errores += fp_str_totalizarAlquiler(p_int_alquiler, p_str_eid, p_int_usuario);
      // With an empty element table and an empty total result, the outcome is still ok.
      if (ls_errores.Equals(""))
        ls_errores = respuesta.ok.ToString() + "|";
      else
        ls_errores = respuesta.fallo.ToString() + "|" + ls_errores;
      return ls_errores;
    }

    /// <summary>
    /// Builds a rates table whose aliased columns match what fp_str_crearTarifas reads. It has
    /// id_tarifa 0 (new rates), valor from cat_catalogo_tarifa_precioventa, and zero discount and
    /// included amounts.
    /// </summary>
    private string fp_str_crearTarifasXDefecto(DataTable p_dtt_elementos, int p_int_usuario, string p_str_eid)
    {
      string ls_errores = "";
      if (p_dtt_elementos.Rows.Count > 0)
      {
        DataTable dtt_tarifas = null;

        // All rows are taken to belong to the rental document in the first row.
        int li_id_alquiler = int.Parse(p_dtt_elementos.Rows[0]["id_alquiler"].ToString());

        // The filter is set on the caller's own DefaultView and ends as "id_equipo>0" after this
        // method returns.
        p_dtt_elementos.DefaultView.RowFilter = "id_catalogo>0";

        //valido si los items no tiene ya tarifas asignadas
        DataTable dttitem_alquiler = capadatos.samm_datos.doc_itemDocumento.f_dttdoc_itemDocumentos("active= 1 and id_documento=" + li_id_alquiler.ToString() + " and  id_catalogo in (select id from [cat_catalogo.otro]  where active= 1 and periodoalquiler>0 ) and ( id not " +
                                      " in( select id_itemdocumento from alq_tarifa where active=1 and id_detallealquiler in(select id from equ_detallealquiler where active=1 and [id_documento.alquiler]=" + li_id_alquiler.ToString() + " )) or id_itemdocumento>0 )", "", "", "");

        // The catalog-based query runs only when there are catalog elements and pool items. It
        // limits rate catalogs to the pool's catalogs and element catalogs to the given elements.
        if (p_dtt_elementos.DefaultView.ToTable().Rows.Count > 0 && dttitem_alquiler.Rows.Count > 0)
          dtt_tarifas = capadatos.samm_datos.cat_tarifaCatalogo.f_dttcat_tarifaCatalogos(" active=1 and id_catalogo_tarifa in(" + Miscelanea.f_str_campoToComas(dttitem_alquiler.DefaultView.ToTable(), "id_catalogo") + ") and id_catalogo_elemento in(" + Miscelanea.f_str_campoToComas(p_dtt_elementos.DefaultView.ToTable(), "id_catalogo") + ")"
                                  , "", "0 as id_tarifa,id_catalogo_tarifa as 'id_catalogo', [id_tipotarifa],cat_catalogo_tarifa_precioventa as valor, 0 as descuento ,0 as cincluida,0 as hincluida,id_catalogo_elemento,0 as id_itemdocumento ", "");

        p_dtt_elementos.DefaultView.RowFilter = "id_equipo>0";

        // The equipment query runs only if the catalog query did not run; a catalog query that
        // returned zero rows still blocks it. It matches rate definitions on the catalog of each
        // listed equipment.
        if (p_dtt_elementos.DefaultView.ToTable().Rows.Count > 0 && dtt_tarifas == null)
          dtt_tarifas = capadatos.samm_datos.cat_tarifaCatalogo.f_dttcat_tarifaCatalogos(" active=1 and id_catalogo_elemento  in(select [id_catalogo.equipo] from equ_equipo where id in(" + Miscelanea.f_str_campoToComas(p_dtt_elementos.DefaultView.ToTable(), "id_equipo") + "))"
                                  , "", "0 id_tarifa,id_catalogo_tarifa as 'id_catalogo', [id_tipotarifa] ,cat_catalogo_tarifa_precioventa as valor, 0 as descuento ,0 as cincluida,0 as hincluida,id_catalogo_elemento,0 as id_itemdocumento  ", "");

        if (dtt_tarifas != null)
        {
          // Added so each rate row carries the rental detail that fp_str_crearTarifas parses as
          // id_detalle.
          dtt_tarifas.Columns.Add("id_detalle");
          int li_id_catalogo = 0;
          // Every rate row whose id_catalogo_elemento equals the element's catalog gets that
          // element's detail. If two elements share a catalog, the later row's detail wins.
          foreach (DataRow dtr in p_dtt_elementos.Select("id_catalogo>0"))
          {
            {
              if (dtt_tarifas.Select("id_catalogo_elemento=" + dtr["id_catalogo"]?.ToString()).Length > 0)
              {
                foreach (DataRow dtr1 in dtt_tarifas.Select("id_catalogo_elemento=" + dtr["id_catalogo"]?.ToString()))
                {
                  dtr1["id_detalle"] = dtr["id_detalle"];
                }
              }
            }
          }

          // Equipment rows are first resolved to the equipment's catalog, one load per row, and
          // then tag matching rate rows the same way.
          foreach (DataRow dtr in p_dtt_elementos.Select("id_equipo>0"))
          {
            li_id_catalogo = new capadatos.samm_datos.equ_equipo(int.Parse(dtr["id_equipo"].ToString()), -1).a_int_id_catalogo_equipo;
            if (dtt_tarifas.Select("id_catalogo_elemento=" + li_id_catalogo.ToString()).Length > 0)
            {
              foreach (DataRow dtr1 in dtt_tarifas.Select("id_catalogo_elemento=" + li_id_catalogo.ToString()))
              {
                dtr1["id_detalle"] = dtr["id_detalle"];
              }
            }
          }

          ls_errores += fp_str_crearTarifas(dtt_tarifas, li_id_alquiler, p_int_usuario, p_str_eid);
        }
      }
      return ls_errores;
    }
    /// <summary>
    /// Reads the price-list rows that apply to this rental document from the data layer.
    /// </summary>
    private DataTable fp_obtenerListasPrecio(int p_int_alquiler)
    {
      return capadatos.samm_datos.cat_listaPrecio.f_dtt_obtenerListasPrecioXAlquiler(p_int_alquiler);
    }
    /// <summary>
    /// Precedence: a precio row for this catalog and detail sets p_dbl_valor. Otherwise a
    /// porcdescuentoTipo row for this catalog type and detail sets p_dbl_descuento. Otherwise a
    /// descuentoglobal row for the detail sets p_dbl_descuento. Only the first matching row is
    /// used, and at most one output changes. For example, with no precio row and a type discount of
    /// 10, descuento becomes 10 and valor is untouched.
    /// </summary>
    private void sp_calcularValorTarifa(DataTable p_dtt_listaprecio, int p_int_catalogo, int p_int_tipoCatalogo, int p_int_detalleAlquiler, ref double p_dbl_valor, ref double p_dbl_descuento)
    {
      if (p_dtt_listaprecio.Select("tarifa=" + p_int_catalogo.ToString() + " and id_detalle=" + p_int_detalleAlquiler.ToString()).Length > 0)
      {
        p_dbl_valor = double.Parse(p_dtt_listaprecio.Select("tarifa=" + p_int_catalogo.ToString() + " and id_detalle=" + p_int_detalleAlquiler.ToString())[0]["precio"].ToString());
      }
      else if (p_dtt_listaprecio.Select("porcdescuentoTipo>0 and id_tipocatalogo=" + p_int_tipoCatalogo.ToString() + " and id_detalle=" + p_int_detalleAlquiler.ToString()).Length > 0)
      {
        p_dbl_descuento = double.Parse(p_dtt_listaprecio.Select("porcdescuentoTipo>0 and  id_tipocatalogo=" + p_int_tipoCatalogo.ToString() + " and id_detalle=" + p_int_detalleAlquiler.ToString())[0]["porcdescuentoTipo"].ToString());
      }
      else if (p_dtt_listaprecio.Select("descuentoglobal>0 and  id_detalle=" + p_int_detalleAlquiler.ToString()).Length > 0)
      {
        p_dbl_descuento = double.Parse(p_dtt_listaprecio.Select("descuentoglobal>0 and  id_detalle=" + p_int_detalleAlquiler.ToString())[0]["descuentoglobal"].ToString());
      }

    }
    /// <summary>
    /// Overload that reloads the document's price lists on every call.
    /// </summary>
    private void sp_calcularValorTarifa(int p_int_alquiler, int p_int_catalogo, int p_int_tipoCatalogo, int p_int_detalleAlquiler, ref double p_dbl_valor, ref double p_dbl_descuento)
    {
      sp_calcularValorTarifa(fp_obtenerListasPrecio(p_int_alquiler), p_int_catalogo, p_int_tipoCatalogo, p_int_detalleAlquiler, ref p_dbl_valor, ref p_dbl_descuento);
    }
    /// <summary>
    /// Marks the rate and its item inactive. The item change is saved only when the rate is not
    /// billed. The totals are recomputed with the item's document and eid. The returned value is
    /// the result of saving the rate.
    /// </summary>
    private string fp_str_eliminarTarifa(int p_int_tarifa, int p_int_usuario)
    {
      capadatos.samm_datos.alq_tarifa objtarifa = new capadatos.samm_datos.alq_tarifa(p_int_tarifa, p_int_usuario);
      capadatos.samm_datos.doc_itemDocumento objItem = new capadatos.samm_datos.doc_itemDocumento(objtarifa.a_int_id_itemDocumento, p_int_usuario);
      objtarifa.a_bol_active = false;
      objItem.a_bol_active = false;
      // The billing check must run before the rate is saved inactive, because its query only
      // matches rates with active=1.
      if (!f_bol_tarifafacturada(p_int_tarifa))
        objItem.f_strActivar();
      fp_str_totalizarAlquiler(objItem.a_int_id_documento, objItem.f_str_getEid(), p_int_usuario);
      return objtarifa.f_strActivar();
    }
    /// <summary>
    /// Recomputes and saves the document detail totals through samm_logica.Documento, treating the
    /// document as Cotizacion_Alquiler.
    /// </summary>
    private string fp_str_totalizarAlquiler(int p_int_documento, string p_str_eid, int p_int_usuario)
    {
      return samm_logica.Documento.f_str_guardarDetalleDocumento(p_int_documento, t_obj_licencia.f_str_obtenerLicencia(false),
                                                              p_str_eid, p_int_usuario, samm_logica.enu_tipoDocumento.Cotizacion_Alquiler);
    }
    /// <summary>
    /// A rate counts as billed when an active document links to the rental document through
    /// id_documento. One of its active items must have an active liquidation detail for the rate's
    /// rental detail. The rental item with the same catalog must also be the one the rate points
    /// to.
    /// </summary>
    private bool fp_bol_tarifafacturada(int p_int_tarifa)
    {
      return capadatos.samm_datos.doc_itemDocumento.f_dttdoc_itemDocumentos("active=1 and id  in (select  itemALQ.id  from doc_itemDocumento itemliq inner join doc_documento liq on " +
                                                                            " liq.active=1 and  liq.id=itemliq .id_documento " +
                                                                            " inner join  alq_detalleliquidacion detliq " +
                                                                            " on detliq.active=1 and  detliq .id_itemDocumento =itemliq .id " +
                                                                            " inner join doc_itemDocumento itemALQ on itemALQ.active=1 and itemALQ .id_catalogo =itemliq.id_catalogo " +
                                                                            " and itemALQ .id_documento =liq.id_documento " +
                                                                            "  inner join alq_tarifa tar on tar.active=1 and tar.id_itemDocumento =itemALQ .id " +
                                                                            " and tar.id_detalleAlquiler =detliq .id_detalleAlquiler " +
                                                                            "  where tar.id =" + p_int_tarifa.ToString() + ")", "", "", "").Rows.Count > 0;
    }

    /// <summary>
    /// Obtained once per instance from FabricaLicencia; inserts and totals call
    /// f_str_obtenerLicencia(false) on it each time.
    /// </summary>
    ILicencia t_obj_licencia = FabricaLicencia.f_obj_obtenerLicencia();
  }
}
