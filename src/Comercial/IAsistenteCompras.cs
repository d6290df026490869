using System.Data;

namespace renrevan.Comercial
{
    /// <summary>
    /// Proporciona métodos para obtener información relacionada con compras sugeridas.
    /// </summary>
    public interface IAsistenteCompras
    {
        /// <summary>
        /// Obtiene una tabla de datos que contiene las compras sugeridas según los criterios del sistema.
        /// </summary>
        /// <returns>Un objeto <see cref="System.Data.DataTable"/> que representa las compras sugeridas.</returns>
        DataTable f_dtt_obtenerComprasSugeridas();
    }
}
