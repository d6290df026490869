/*
 * Checks how HtmlSanitizerHelper strips and keeps markup, and how it turns HTML into plain text
 * with or without link and media notes.
 */
using System.Reflection;
using renrevan;
using Xunit;

public class HtmlSanitizerTests : System.IDisposable
{
    /// <summary>
    /// xUnit calls Dispose after the test, so BaseDatos.Configuracion runs once the sanitizer has
    /// been used.
    /// </summary>
    public void Dispose() { BaseDatos.Configuracion(); }

    const string c_html = "<p onclick=\"x()\">Hola <b>mundo</b><script>alert(1)</script> <a href=\"javascript:alert(1)\">malo</a> <a href=\"https://a.b/c\">bueno</a> <img src=\"data:image/png;base64,AAAA\"></p>";
    const string c_limpio = "<p>Hola <b>mundo</b> <a>malo</a> <a href=\"https://a.b/c\">bueno</a> <img src=\"data:image/png;base64,AAAA\"></p>";

    [Fact]
    public void LimpiarHtmlYExtraerTexto()
    {
        // The script, the onclick and the javascript href are removed. The https link and the data
        // image stay.
        Assert.Equal(c_limpio, HtmlSanitizerHelper.SanitizeInput(c_html));
        Assert.Null(HtmlSanitizerHelper.SanitizeInput(null));
        Assert.Equal("Hola mundo malo bueno", HtmlSanitizerHelper.ExtractPlainText(c_html, false));
        // By default, the text gains a note with the URL for each link and image.
        Assert.Equal("Hola mundo malo  bueno [Link: https://a.b/c]   [Image: data:image/png;base64,AAAA]", HtmlSanitizerHelper.ExtractPlainText(c_html));
        Assert.Equal("a < b & c", HtmlSanitizerHelper.ExtractPlainText("a &lt; b &amp; c"));
        // Bare < and > that form no tag are kept as text.
        Assert.Equal("1 < 2 y 3 > 2", HtmlSanitizerHelper.ExtractPlainText("1 < 2 y 3 > 2"));
        Assert.Equal((HtmlSanitizerHelper.ExtractPlainText(c_html), c_limpio), HtmlSanitizerHelper.ExtractTextAndHtml(c_html));
        Assert.Equal(" [Embedded: https://a.b/f]  y  [Video: v.mp4]  [Audio: a.mp3] <b>x</b>",
            HtmlSanitizerHelper.ExtractUrlsFromTags("<iframe src=\"https://a.b/f\"></iframe> y <video src=\"v.mp4\"></video><audio src=\"a.mp3\"></audio><b>x</b>"));
        HtmlSanitizerHelper.DebugSanitization(c_html);
        object t_obj_sanitizer = typeof(HtmlSanitizerHelper).GetField("_sanitizer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // The RemovingTag event field is null, so DebugSanitization left no handler attached to
        // the shared sanitizer.
        Assert.Null(t_obj_sanitizer.GetType().GetField("RemovingTag", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t_obj_sanitizer));
        // Sanitizing again after the debug call gives the same result.
        Assert.Equal(c_limpio, HtmlSanitizerHelper.SanitizeInput(c_html));
    }
}
