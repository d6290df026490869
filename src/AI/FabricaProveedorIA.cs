/*
 * Maps a model configuration to a provider implementation, failing fast on a null configuration or
 * an unknown provider name.
 */
using System;
using renrevan.Constantes.AI;

namespace renrevan.AI
{
    internal class FabricaProveedorIA
    {
        /// <summary>
        /// Obtiene el proveedor activo según la configuración.
        /// </summary>
        /// <param name="p_obj_configuracion">Configuración efectiva del modelo IA.</param>
        /// <returns>Implementación activa del proveedor.</returns>
        public static IProveedorIA f_obj_obtenerProveedor(Modelos.AI.ClasificarCaso.ConfiguracionModeloIA p_obj_configuracion)
        {
            if (p_obj_configuracion == null)
            {
                throw new ArgumentNullException(nameof(p_obj_configuracion));
            }

            // The name is trimmed and lowercased first, so ' Anthropic ' matches; anything else
            // falls through to a NotSupportedException naming the classifier prefix and the raw
            // value.
            if ((p_obj_configuracion.Proveedor ?? string.Empty).Trim().ToLowerInvariant() == ConstantesAnthropic.c_str_proveedorAnthropicMinuscula)
            {
                return new ProveedorAnthropic(p_obj_configuracion);
            }

            throw new NotSupportedException($"Proveedor IA no soportado para {ConstantesAI.c_str_clasificadorCaso}: {p_obj_configuracion.Proveedor}");
        }
    }
}
