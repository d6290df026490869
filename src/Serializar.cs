/*
 * Turns any object into a JSON string with Json.NET, skipping null members and reference loops,
 * and adds the DataRow or DataTable converter when the value is exactly one of those types.
 */
using System;
using System.Data;
using System.IO;
using Newtonsoft.Json;

namespace renrevan
{
    public class Serializar
    {
     
        public string Serialize(Object value)
        {
            // A null value throws here, before any output is written.
            Type valueType = value.GetType();
            JsonSerializer l_srz_serializar = new JsonSerializer();
            l_srz_serializar.NullValueHandling = NullValueHandling.Ignore;
            l_srz_serializar.ObjectCreationHandling = ObjectCreationHandling.Replace;
            l_srz_serializar.MissingMemberHandling = MissingMemberHandling.Ignore;
            l_srz_serializar.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;

            // The test is exact type equality, so a class derived from DataTable does not get the
            // converter.
            if(valueType  == typeof(DataRow))
            {
                l_srz_serializar.Converters.Add(new DataRowConverter());
                
            }
            else if(valueType == typeof(DataTable))
            {
                l_srz_serializar.Converters.Add(new DataTableConverter());

            }

            StringWriter l_str_stringWrite = new StringWriter();
            JsonTextWriter l_jsn_writer = new JsonTextWriter(l_str_stringWrite);

            // DateTime values are converted to local time when written.
            l_jsn_writer.DateTimeZoneHandling = DateTimeZoneHandling.Local;
            l_jsn_writer.QuoteChar = '"';
            l_srz_serializar.Serialize(l_jsn_writer, value);
             
            string l_str_json = l_str_stringWrite.ToString();

            l_jsn_writer.Close();
            l_str_stringWrite.Close();
            return l_str_json;
        }
    }
}
