using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Data;

namespace renrevan
{
	/// <summary>
	/// Clase que procesa las imagenes
	/// </summary>
	public class MiscelaneaImagen
	{
        /// <summary>
        /// ajusta una imagen
        /// </summary>
        /// <param name="p_bmp_viejo">imagen origina</param>
        /// <param name="p_int_nWidth">amplitud deseada</param>
        /// <param name="p_int_nheigth">altura deseada</param>
        /// <param name="p_bol_amplired">determina si amplia o reduce la imagen</param>
        /// <returns>imagen modificada</returns>
        private Bitmap f_bmp_amplarRedImagen(Bitmap p_bmp_viejo, int p_int_nWidth, int p_int_nheigth, bool p_bol_amplired)
        {
            // Scale factors are source size over target size. For example, 300 px to 150 px gives
            // 2.0, so target column i reads source column floor(i * 2.0). A zero target size makes
            // the Bitmap constructor throw.
            double l_dbl_escalaX, l_dbl_escalaY;
            double l_dbl_fracX, l_dbl_fracY, l_dbl_complX;
            int l_int_x2, l_int_y2, l_int_y1, l_int_x1;
            Color l_col_00, l_col_10, l_col_01, l_col_11;
            byte l_byt_rojo, l_byt_verde, l_byt_azul, l_byt_superior, l_byt_inferior;


            l_dbl_escalaX = (double)p_bmp_viejo.Width / (double)p_int_nWidth;
            l_dbl_escalaY = (double)p_bmp_viejo.Height / (double)p_int_nheigth;
            // The result keeps the source pixel format. SetPixel throws on indexed formats, so the
            // source must not be indexed.
            Bitmap l_bmp_nuevo = new Bitmap(p_int_nWidth, p_int_nheigth, p_bmp_viejo.PixelFormat);

            // True blends the four neighbouring pixels (bilinear). False copies the nearest source
            // pixel.
            if (p_bol_amplired)
            {
                for (int i = 0; i < l_bmp_nuevo.Width; i++)
                {
                    for (int j = 0; j < l_bmp_nuevo.Height; j++)
                    {
                        l_int_x1 = (int)Math.Floor(i * l_dbl_escalaX);
                        l_int_y1 = (int)Math.Floor(j * l_dbl_escalaY);

                        // The second sample is clamped to the last column or row, so edge pixels
                        // never read outside the source.
                        l_int_x2 = l_int_x1 + 1;
                        if (l_int_x2 >= p_bmp_viejo.Width)
                            l_int_x2 = l_int_x1;
                        l_int_y2 = l_int_y1 + 1;
                        if (l_int_y2 >= p_bmp_viejo.Height)
                            l_int_y2 = l_int_y1;

                        // Weights come from the fractional position. For example, i = 3 with scale
                        // 0.4 gives 1.2, so column 1 weighs 0.8 and column 2 weighs 0.2.
                        l_dbl_fracX = i * l_dbl_escalaX - l_int_x1;
                        l_dbl_fracY = j * l_dbl_escalaY - l_int_y1;

                        l_dbl_complX = 1.0 - l_dbl_fracX;
                        var l_dbl_complY = 1.0 - l_dbl_fracY;

                        l_col_00 = p_bmp_viejo.GetPixel(l_int_x1, l_int_y1);
                        l_col_10 = p_bmp_viejo.GetPixel(l_int_x2, l_int_y1);

                        l_col_01 = p_bmp_viejo.GetPixel(l_int_x1, l_int_y2);
                        l_col_11 = p_bmp_viejo.GetPixel(l_int_x2, l_int_y2);

                        // Each channel is blended horizontally first, truncated to a byte, then
                        // blended vertically. Alpha is always 255.
                        l_byt_superior = (byte)(l_dbl_complX * l_col_00.B + l_dbl_fracX * l_col_10.B);
                        l_byt_inferior = (byte)(l_dbl_complX * l_col_01.B + l_dbl_fracX * l_col_11.B);

                        l_byt_azul = (byte)(l_dbl_complY * l_byt_superior + l_dbl_fracY * l_byt_inferior);

                        l_byt_superior = (byte)(l_dbl_complX * l_col_00.G + l_dbl_fracX * l_col_10.G);
                        l_byt_inferior = (byte)(l_dbl_complX * l_col_01.G + l_dbl_fracX * l_col_11.G);

                        l_byt_verde = (byte)(l_dbl_complY * l_byt_superior + l_dbl_fracY * l_byt_inferior);

                        l_byt_superior = (byte)(l_dbl_complX * l_col_00.R + l_dbl_fracX * l_col_10.R);
                        l_byt_inferior = (byte)(l_dbl_complX * l_col_01.R + l_dbl_fracX * l_col_11.R);

                        l_byt_rojo = (byte)(l_dbl_complY * l_byt_superior + l_dbl_fracY * l_byt_inferior);


                        l_bmp_nuevo.SetPixel(i, j, Color.FromArgb(255, l_byt_rojo, l_byt_verde, l_byt_azul));
                    }
                }
            }
            else
            {
                for (int i = 0; i < l_bmp_nuevo.Width; i++)
                {
                    for (int j = 0; j < l_bmp_nuevo.Height; j++)
                    {
                        l_bmp_nuevo.SetPixel(i, j, p_bmp_viejo.GetPixel((int)Math.Floor(i * l_dbl_escalaX), (int)Math.Floor(j * l_dbl_escalaY)));

                    }
                }
            }
            return l_bmp_nuevo;
        }


        #region Recorte de coordenadas

		/// <summary>
		/// Recorta a la medida mas ajustada una imagen y la redimenciona a medidas especificas
		/// </summary>
		/// <param name="p_obj_img">Imagen a procesar</param>
		/// <returns>Imagen recortada</returns>
        public Image f_img_recortarImagen(Image p_obj_img)
		{
			// Crops to the bounding box of pure black pixels, then shrinks oversize results. The
			// caller keeps ownership of p_obj_img; only the working copy is disposed here.
			Rectangle rectDes;

			DataTable dttObtenPuntos; 

			dttObtenPuntos = new DataTable("puntos");
			dttObtenPuntos.Columns.Add("x", typeof(int));
			dttObtenPuntos.Columns.Add("Y", typeof(int));

			int param1, param2, param3, param4;

            Bitmap h01 = new Bitmap(p_obj_img);
			Bitmap bmpNuevo;

			for(int i = 0; i<(h01.Size.Width-1); i++)
			{
				for(int j = 0; j<(h01.Size.Height-1);j++)
				{

					// Only exact ARGB 255,0,0,0 counts; near-black pixels are ignored.
					if(Color.FromArgb(255,0,0,0) == h01.GetPixel(i, j))
					{
						dttObtenPuntos.Rows.Add(dttObtenPuntos.NewRow());
						dttObtenPuntos.Rows[(dttObtenPuntos.Rows.Count-1)]["x"] = i;
						dttObtenPuntos.Rows[(dttObtenPuntos.Rows.Count-1)]["y"] = j;
					}

				}
			}

			
			// An image with no black pixel has nothing to crop to: its corners bound it, so it is kept whole.
			if(dttObtenPuntos.Rows.Count == 0)
			{
				dttObtenPuntos.Rows.Add(0, 0);
				dttObtenPuntos.Rows.Add(h01.Width-1, h01.Height-1);
			}

			dttObtenPuntos.DefaultView.Sort = "x asc";
			// Width counts the columns from the first x to the last x, both included, so black
			// pixels in a single column give width 1.
			param1 = (int)dttObtenPuntos.DefaultView.ToTable().Rows[0]["x"];
			param3 = (int)dttObtenPuntos.DefaultView.ToTable().Rows[(dttObtenPuntos.DefaultView.ToTable().Rows.Count-1)]["x"]-(int)dttObtenPuntos.DefaultView.ToTable().Rows[0]["x"]+1;
			

			dttObtenPuntos.DefaultView.Sort = "y asc";
			param2 = (int)dttObtenPuntos.DefaultView.ToTable().Rows[0]["y"];
			param4 = (int)dttObtenPuntos.DefaultView.ToTable().Rows[(dttObtenPuntos.DefaultView.ToTable().Rows.Count-1)]["y"]-(int)dttObtenPuntos.DefaultView.ToTable().Rows[0]["y"];

			// Adds a 20 px margin below the content, clamped to the image. Example: height 200,
			// top 50, span 140 gives 210, which exceeds 200, so the span becomes 149.
			if((param2+param4)+20>h01.Height)
			{
				param4 = h01.Height - (param2+1);

			}
			else
			{
				param4 = param4 + 20;
			}
			
			rectDes = new Rectangle(param1,param2,param3, param4);

			bmpNuevo = h01.Clone(rectDes, h01.PixelFormat);

			// If the crop is taller than 150 and wider than 250, it becomes 150 x 100. If it is
			// only taller than 150, it becomes (width + 80) x 150. If it is only wider than 250,
			// it becomes 250 wide at the same height. Otherwise it stays as cropped. All cases use
			// nearest-pixel scaling.
			if(bmpNuevo.Size.Height>150)
			{
				if(bmpNuevo.Size.Width>250)
				{
					bmpNuevo = f_bmp_amplarRedImagen(bmpNuevo, 150, 100, false);
				}
				else
					bmpNuevo = f_bmp_amplarRedImagen(bmpNuevo, (bmpNuevo.Size.Width + 80), 150, false);
			}
			else
				if(bmpNuevo.Size.Width>250)
			{
				bmpNuevo = f_bmp_amplarRedImagen(bmpNuevo, 250, bmpNuevo.Size.Height, false);
			}
			h01.Dispose();
            
			return bmpNuevo;
		}
        #endregion

		#region Para código de barras
		/// <summary>
		/// agrefa texto al pie de una imagen
		/// </summary>
		/// <param name="p_obj_img">imagen</param>
		/// <param name="p_str_texto">texto</param>
        public void s_textoenimagen(ref Image p_obj_img, string p_str_texto)
		{
			Graphics g;

			// Graphics.FromImage throws for indexed pixel formats.
			g = Graphics.FromImage(p_obj_img);

			g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			
			// The text starts 15 px above the bottom edge, so it covers the lowest strip of the
			// image.
			g.DrawString(p_str_texto, new Font("Arial", 8, FontStyle.Bold), SystemBrushes.WindowText, 0, p_obj_img.Size.Height - 15);
			
            g.Dispose();
        }

		#endregion

        #region converion de imagen a jpge y ajuste
        /// <summary>
        /// Convietre una imagen a formato jpge
        /// </summary>
        /// <param name="p_str_Imagen">Ruta y nombre de la imagen a convertis</param>
        public void s_covertirImagen(string p_str_Imagen)
        {
            // Doubled backslashes in the path are collapsed to single ones.
            p_str_Imagen = p_str_Imagen.Replace("\\\\", "\\");
            // The whole file is copied into memory and the reader closed before Save, so the same
            // path can be overwritten. Image.FromStream needs its stream alive while the image is
            // used, hence the MemoryStream. Files over 2 GB overflow the int length.
            StreamReader l_str_reader = new StreamReader(p_str_Imagen, true);
            BinaryReader l_bin_readStream = new BinaryReader(l_str_reader.BaseStream);
            byte[] imgBytes = l_bin_readStream.ReadBytes((int)(l_str_reader.BaseStream.Length));
            MemoryStream l_mem_stream = new MemoryStream(imgBytes, 0, (int)l_str_reader.BaseStream.Length);

            Image imagen = Image.FromStream(l_mem_stream);

            l_str_reader.Close();

            // The file is rewritten as JPEG whatever its extension.
            imagen.Save(p_str_Imagen, ImageFormat.Jpeg);
            imagen.Dispose();
        }

        /// <summary>
        /// Ajustar el tamaño y peso de la imagen
        /// </summary>
        /// <param name="p_str_Archivo">Ruta y nombre de la imagen a convertis</param>
        public void s_ajustesImagen(string p_str_Archivo)
        {
            // Read fully into memory, as in s_covertirImagen, so the source file can be
            // overwritten below.
            StreamReader l_str_reader = new StreamReader(p_str_Archivo, true);
            BinaryReader l_bin_readStream = new BinaryReader(l_str_reader.BaseStream);
            byte[] imgBytes = l_bin_readStream.ReadBytes((int)(l_str_reader.BaseStream.Length));
            MemoryStream l_mem_stream = new MemoryStream(imgBytes, 0, (int)l_str_reader.BaseStream.Length);

            Image imagen = Image.FromStream(l_mem_stream);

            l_str_reader.Close();

            imagen = f_img_recortarImagen(imagen); //recortarla hasta los límites
            // Stamps the current local date and time, formatted by the current culture.
            this.s_textoenimagen(ref imagen, System.DateTime.Now.ToString());

            imagen.Save(p_str_Archivo, ImageFormat.Jpeg);
            imagen.Dispose();
        }

        /// <summary>
        /// redimensiona una imagen al tamaño especificado 
        /// </summary>
        /// <param name="p_str_arch">ruta de archivo a reajustar</param>
        /// <param name="p_int_width">ancho deseado</param>
        /// <param name="p_int_height">alto deseado</param>
        /// <returns></returns>
        public string f_str_redimencionarImagen(string p_str_arch, int p_int_width,int p_int_height)
        {
            // Returns an empty string on success, otherwise the exception message; no exception
            // leaves this method. The image is stretched to exactly the requested size, without
            // keeping its aspect ratio.
            string l_str_mensaje = "";
            try
            {
                Bitmap l_bit_Base = new Bitmap(p_str_arch);

                Bitmap l_bit_nuevo = new Bitmap(p_int_width, p_int_height);
                Graphics g = Graphics.FromImage(l_bit_nuevo);
                g.DrawImage(l_bit_Base, 0, 0, l_bit_nuevo.Width, l_bit_nuevo.Height);
                // The source bitmap holds its file open until disposed, so it is released before
                // the delete.
                l_bit_Base.Dispose();
                File.Delete(p_str_arch);
                // No format is passed, so the file extension does not choose the encoding.
                l_bit_nuevo.Save(p_str_arch);
            }
            catch (Exception ex)
            {
                l_str_mensaje = ex.Message;
            }

            return l_str_mensaje;
        }

        /// <summary>
        /// Ajusta el tamaño y peso de una imagen
        /// </summary>
        /// <param name="p_by_imagen">imagen a ajustar</param>
        /// <param name="p_str_texto">texto a incluir en la imagen</param>
        /// <returns>imagen ajustada</returns>
        public byte[] f_by_ajustarImagen(byte[] p_by_imagen,  string p_str_texto)
        {
            //CONVIERTIENDO LA IMAGEN A BITMAP
            MemoryStream l_mem_stream = new MemoryStream(p_by_imagen, 0, p_by_imagen.Length);

            Image imagen = Image.FromStream(l_mem_stream);
            imagen = f_img_recortarImagen(imagen); //recortarla hasta los límites

            // Text is stamped only when non-empty. A null p_str_texto throws.
            if (!p_str_texto.Equals(""))
                this.s_textoenimagen(ref imagen, p_str_texto);

            return this.f_by_convertirImagenByte(imagen);

        }

        /// <summary>
        /// convierte una imagen a bytes
        /// </summary>
        /// <param name="p_im_imagen">imagen a convertir</param>
        /// <returns>imagen convertida</returns>
        public byte[] f_by_convertirImagenByte(Image p_im_imagen)
        {
            ImageConverter l_imc_imagenconvert = new ImageConverter();

            return (byte[])l_imc_imagenconvert.ConvertTo(p_im_imagen, typeof(byte[]));

        }

        
        #endregion
        
    }
}
