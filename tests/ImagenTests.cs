/*
 * Exercises MiscelaneaImagen on a generated 400 x 300 red PNG with two black pixels. With that
 * input the tests expect cropping and reduction to end at 150 x 100, a dark mark in the lower-left
 * band, and JPEG output. They also cover a byte-array variant of the same adjustment, direct
 * cropping of a bitmap, and resizing and converting files on disk. Each test that needs a picture
 * calls fp_str_imagen, which rewrites one file in the working directory.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using renrevan;
using Xunit;

public class ImagenTests
{
    /// <summary>Saves a red 400 x 300 PNG whose only pure black pixels are (10,10) and (390,280).</summary>
    static string fp_str_imagen()
    {
        // GetFullPath resolves against the current directory, so every call writes the same file
        // and overwrites what an earlier test left there.
        string t_str_ruta = Path.GetFullPath("imagen_prueba.png");
        // A 32bpp ARGB bitmap saved as PNG is lossless, so the two black pixels reach the file
        // exactly as set.
        using (var t_bmp = new Bitmap(400, 300, PixelFormat.Format32bppArgb))
        {
            using (var g = Graphics.FromImage(t_bmp)) g.Clear(Color.Red);
            t_bmp.SetPixel(10, 10, Color.Black);
            t_bmp.SetPixel(390, 280, Color.Black);
            t_bmp.Save(t_str_ruta, ImageFormat.Png);
        }
        return t_str_ruta;
    }

    /// <summary>
    /// Uses thresholds rather than equality because the JPEG result is lossy, so red comes back
    /// only near 255, 0, 0.
    /// </summary>
    static bool fp_bol_rojo(Color c) { return c.R > 200 && c.G < 60 && c.B < 60; }

    [Fact]
    public void RecortarReducirMarcarYConvertir()
    {
        var t_img = new MiscelaneaImagen();
        string t_str_ruta = fp_str_imagen();
        // Rewrites the file in place; the assertions below read it back from the same path.
        t_img.s_ajustesImagen(t_str_ruta);
        // Loads from a MemoryStream of the bytes, so no GDI+ lock stays on the file that later
        // calls rewrite.
        using (var t_bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(t_str_ruta))))
        {
            Assert.Equal(ImageFormat.Jpeg, t_bmp.RawFormat);
            Assert.Equal(new Size(150, 100), t_bmp.Size);
            // These corners lie outside the marked band and must stay red; (0, 84) sits just above
            // the 15-pixel band scanned next.
            Assert.True(fp_bol_rojo(t_bmp.GetPixel(149, 99)) && fp_bol_rojo(t_bmp.GetPixel(149, 0)) && fp_bol_rojo(t_bmp.GetPixel(0, 99 - 15)));
            bool t_bol_texto = false;
            // Looks through the 40 x 15 lower-left band for any pixel whose red is below 100, that
            // is, a dark mark over the red background.
            for (int x = 0; x < 40; x++) for (int y = 85; y < 100; y++) t_bol_texto |= t_bmp.GetPixel(x, y).R < 100;
            Assert.True(t_bol_texto);
            using (var t_copia = new Bitmap(new MemoryStream(t_img.f_by_convertirImagenByte(t_bmp))))
                Assert.Equal(t_bmp.GetPixel(149, 99), t_copia.GetPixel(149, 99));
        }
    }

    [Fact]
    public void AjustarFirmaRecortaYMarcaLosBytes()
    {
        // Byte-array variant: it takes the PNG bytes plus a text argument and returns new bytes,
        // expected to be cropped and marked like the file variant.
        using (var t_bmp = new Bitmap(new MemoryStream(new MiscelaneaImagen().f_by_ajustarImagen(File.ReadAllBytes(fp_str_imagen()), "13/12/2026"))))
        {
            Assert.Equal(new Size(150, 100), t_bmp.Size);
            bool t_bol_texto = false;
            for (int x = 0; x < 40; x++) for (int y = 85; y < 100; y++) t_bol_texto |= t_bmp.GetPixel(x, y).R < 100;
            Assert.True(t_bol_texto && fp_bol_rojo(t_bmp.GetPixel(149, 0)));
        }
    }

    [Fact]
    public void RecortarSinNegroOConNegroEnUnaColumna()
    {
        using (var t_bmp = new Bitmap(400, 300, PixelFormat.Format32bppArgb))
        {
            using (var g = Graphics.FromImage(t_bmp)) g.Clear(Color.Red);
            // A bitmap with no black pixel still comes out at 150 x 100; once black sits only in
            // column 10, the width drops to one column.
            Assert.Equal(new Size(150, 100), new MiscelaneaImagen().f_img_recortarImagen(t_bmp).Size);
            t_bmp.SetPixel(10, 10, Color.Black);
            t_bmp.SetPixel(10, 100, Color.Black);
            Assert.Equal(new Size(1, 110), new MiscelaneaImagen().f_img_recortarImagen(t_bmp).Size);
        }
    }

    [Fact]
    public void RedimensionarYConvertirArchivo()
    {
        var t_img = new MiscelaneaImagen();
        string t_str_ruta = fp_str_imagen();
        // An empty string means success; a path that doesn't exist yields a non-empty message
        // rather than an exception.
        Assert.Equal("", t_img.f_str_redimencionarImagen(t_str_ruta, 50, 40));
        using (var t_bmp = new Bitmap(new MemoryStream(File.ReadAllBytes(t_str_ruta)))) Assert.Equal(new Size(50, 40), t_bmp.Size);
        t_img.s_covertirImagen(t_str_ruta);
        // 0xFF 0xD8 is the JPEG start-of-image marker, so the file was rewritten as JPEG.
        Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { File.ReadAllBytes(t_str_ruta)[0], File.ReadAllBytes(t_str_ruta)[1] });
        Assert.NotEqual("", t_img.f_str_redimencionarImagen(t_str_ruta + ".no", 5, 5));
    }
}
