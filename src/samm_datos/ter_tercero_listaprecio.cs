/*
 * Table object for ter_tercero_listaprecio, whose rows pair a third party's id with a price list
 * id; both constructors pass that table name to tablaBase.
 */
namespace capadatos.samm_datos
{
    /// <summary>
    /// The price lists of a third party.
    /// </summary>
    public class ter_tercero_listaprecio : tablaBase
    {
        public int a_int_id_tercero;
        public int a_int_id_listaprecio;

        public ter_tercero_listaprecio(int p_int_idUsuario) : base("ter_tercero_listaprecio", p_int_idUsuario) { }
        public ter_tercero_listaprecio(int p_int_id, int p_int_idUsuario) : base("ter_tercero_listaprecio", p_int_id, p_int_idUsuario) { }
    }
}
