/*
 * A ResourceManager for App_GlobalResources lookups. It takes the short file name from the last
 * dot-separated part of the base name, builds a "code.key" text when no embedded value exists, and
 * returns a saved override from Recursos ahead of either.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace renrevan.Utilitario.Recursos
{
    /// <summary>
    /// Sustituye ResourceManager en runtime; aplica los valores de recursos guardados en la configuración.
    /// </summary>
    public sealed class ResourceManagerRecursos : ResourceManager
    {
        private readonly string _archivo;

        public ResourceManagerRecursos(string p_str_baseName, Assembly p_asm_recursos)
            : base(p_str_baseName, p_asm_recursos)
        {
            int ind = p_str_baseName.LastIndexOf('.');
            // Example: "Resources.res_ventas" gives "res_ventas".
            _archivo = ind >= 0 ? p_str_baseName.Substring(ind + 1) : p_str_baseName;
        }

        public override string GetString(string p_str_key)
        {
            return GetString(p_str_key, CultureInfo.CurrentUICulture);
        }

        public override string GetString(string p_str_key, CultureInfo p_culture)
        {
            string _str_original = base.GetString(p_str_key, p_culture);
            if (_str_original == null && !string.IsNullOrEmpty(p_str_key))
            {
                // For file "res_ventas" and key "Titulo", a missing value becomes "ventas.Titulo".
                string _str_codigoReporte = _archivo.StartsWith("res_", StringComparison.OrdinalIgnoreCase)
                    ? _archivo.Substring(4)
                    : _archivo;
                _str_original = _str_codigoReporte + "." + p_str_key;
            }
            // Overrides are looked up with the full file name, including "res_", not the shortened
            // code.
            return Recursos.f_str_aplicarValorGuardado(_archivo, p_str_key, _str_original);
        }
    }
}
