/*
 * Writes a DataRow as one JSON object, with one property per column of the row's table in column
 * order; reading JSON back is not supported and throws.
 */
using System;
using Newtonsoft.Json;
using System.Data;

namespace renrevan
{
    public class DataRowConverter: JsonConverter
    {
        public void WriteJson(JsonWriter writer, object dataRow)
        {
            DataRow l_drw_row = dataRow as DataRow;
            // A fresh default serializer writes each cell, so the settings and converters of the
            // caller's serializer do not reach the cell values.
            JsonSerializer l_srz_serializador = new JsonSerializer();

            writer.WriteStartObject();
            foreach (DataColumn l_dcl_columna in l_drw_row.Table.Columns)
            {
                writer.WritePropertyName(l_dcl_columna.ColumnName);
                l_srz_serializador.Serialize(writer, l_drw_row[l_dcl_columna]);
            }           
            writer.WriteEndObject();
        }

        public override bool CanConvert(Type valueType)
        {
            return typeof(DataRow).IsAssignableFrom(valueType);
        }

        public object ReadJson(JsonReader reader, Type objectType)
        {
            throw new NotSupportedException();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The serializer passed in is not used, so the output depends only on the row.
            WriteJson(writer, value);
        }
    }
}
