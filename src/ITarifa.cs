using System.Data;

namespace renrevan
{
    /// <summary>
    /// Interfaz ITarifa
    /// </summary>
    public interface ITarifa
    {
        /// <summary>
        /// Método que inserta las tarifas indicadas por el cliente en la tabla de alq_tarifa
        /// </summary>
        /// <param name="p_dtt_elementos">Información a guardar</param>
        /// <returns>mensaje de ok o error</returns>
        string f_str_crearTarifas(DataTable p_dtt_elementos, int p_int_alquiler, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Método que inserta elementos cuando la tarifa es por defecto
        /// </summary>
        /// <param name="p_dtt_elementos">tabla de datos</param>
        string f_str_crearTarifasXDefecto(DataTable p_dtt_elementos, int p_int_usuario, string p_str_eid);

        /// <summary>
        /// Metodo para obtener el valor actual de un elemento
        /// </summary>
        /// <param name="p_int_alquiler">identificador del alquiler</param>
        /// <param name="p_int_catalogo">identificador del catálogo del elemento</param>
        /// <param name="p_int_tipoCatalogo">tipo de catálogo al que corresponde el elemento</param>
        /// <param name="p_int_detalleAlquiler">identificador del equipo, repuesto o catálogo al que corresponde la tarifa</param>
        /// <param name="p_dbl_valor">valor de la tarifa</param>
        /// <param name="p_dbl_descuento">Valor del descuento aplicado si la tarifa es especifica</param>
        void s_calcularValorTarifa(int p_int_alquiler, int p_int_catalogo, int p_int_tipoCatalogo, int p_int_detalleAlquiler, ref double p_dbl_valor, ref double p_dbl_descuento);

        /// <summary>
        /// Método para eliminar una tarifa
        /// </summary>
        /// <param name="p_int_tarifa">identificador de la tarifa</param>
        string f_str_eliminarTarifa(int p_int_tarifa, int p_int_usuario);

        /// <summary>
        /// Metodo que indica si una tarifa ya se ha procesado y facturado
        /// </summary>
        /// <param name="p_int_tarifa">Identificador de la tarifa</param>
        /// <returns>True - False</returns>
        bool f_bol_tarifafacturada(int p_int_tarifa);
    }
}
