/*
 * Writes a DataTable as an object holding a single property, named after the table, whose value is
 * an array of the rows, each written through DataRowConverter; reading is not supported.
 */
using System;
using Newtonsoft.Json;
using System.Data;

namespace renrevan
{
    public class DataTableConverter:JsonConverter
    {
        public void WriteJson(JsonWriter writer, object dataTable)
        {
            DataTable l_dtt_table = dataTable as DataTable;

            DataRowConverter l_drv_rowConvert = new DataRowConverter();

            

            writer.WriteStartObject();
            // The table name becomes the property key, so a table named T with two rows gives
            // {"T":[{...},{...}]}, which is the shape Deserializar splits on.
            writer.WritePropertyName(l_dtt_table.TableName);
            writer.WriteStartArray();
            foreach (DataRow l_drw_dtrow in l_dtt_table.Rows)
            {
                l_drv_rowConvert.WriteJson(writer, l_drw_dtrow);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override bool CanConvert(Type valueType)
        {
            return typeof(DataTable).IsAssignableFrom(valueType);
        }   

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            WriteJson(writer, value);
        }
    }
}
