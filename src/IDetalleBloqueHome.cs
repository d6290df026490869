/*
 * Declares a single query returning home-block detail rows as a DataTable from filter, field and
 * order strings.
 */
using System.Data;
using Newtonsoft.Json.Linq;
using samm_logica;
using capadatos;
using capadatos.samm_datos;


namespace renrevan
{
	public interface IDetalleBloqueHome
	{
		System.Data.DataTable f_dtt_ConsultarDetalleBloqueHome(string filtro, string campos, string orden);
	}
}
