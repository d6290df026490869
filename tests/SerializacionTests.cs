/*
 * Checks that Serializar writes a DataTable as JSON keyed by its table name, that Deserializar
 * reads it back, and that renrevan's DataTableConverter refuses to read.
 */
using System;
using System.Data;
using renrevan;
using Xunit;

public class SerializacionTests
{
    [Fact]
    public void TablaDeDosFilasIdaYVuelta()
    {
        DataTable t = new DataTable("items");
        t.Columns.Add("codigo", typeof(string));
        t.Columns.Add("cantidad", typeof(int));
        t.Rows.Add("A1", 3);
        t.Rows.Add("B2", 7);

        string json = new Serializar().Serialize(t);
        Assert.Equal("{\"items\":[{\"codigo\":\"A1\",\"cantidad\":3},{\"codigo\":\"B2\",\"cantidad\":7}]}", json);

        DataTable r = new Deserializar().f_dtt_convertJSONtoDatatable2(json);
        Assert.Equal("items", r.TableName);
        Assert.Equal(2, r.Rows.Count);
        Assert.Equal("B2", r.Rows[1]["codigo"]);
        // The int column comes back as the string 7, not as an int.
        Assert.Equal("7", r.Rows[1]["cantidad"]);
    }

    [Fact]
    public void LosConvertidoresNoLeen()
    {
        Assert.Throws<NotSupportedException>(() =>
            Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>("{\"t\":[]}", new renrevan.DataTableConverter()));
    }
}
