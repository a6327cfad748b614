/*
 * Turns 16-bit samples into a waveform picture. Each sample is scaled and shifted to a row clamped
 * to 0..height-1. The samples are then split into width buckets, one per column. Each column is
 * marked from the bucket's lowest to its highest row, or in the czestosci variant only at its
 * highest row. The resulting [x, y] byte grid is copied into a bitmap as grey pixels, directly,
 * saved as BMP, or after nearest-neighbour resizing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace DORDANOR.speech.Ztablicowane.Rysowacz2Bmp
{
    public class Rysowacz2Bmp
    {
        public void SaveDataAsBitmap(Int16[] data, String outFile, int width, int height, int scale, int bias)
        {
            Bitmap b = ConvertDataToBitmap(data, width, height,  scale,  bias);
            b.Save(outFile, ImageFormat.Bmp);
        }

        public Bitmap ConvertDataToBitmap(Int16[] data,int width, int height, int scale, int bias)
        {
            // A null sample array yields null rather than an empty bitmap.
            if (data == null) { return null; }
            Byte[,] pixels =ConvertDataToArray2D(data, width, height, scale, bias);
            Bitmap b = new Bitmap(width, height);//PixelFormat=Format32bppArgb
            CopyDataToBitmap(b, pixels);
            return b;
        }

        public Byte[,] ConvertDataToArray2D(Int16[] data, int width, int height, int scale, int bias)
        {
            if (data == null) { return null; }
            Byte[,] pixels = new Byte[width, height];
            Int16[] sc = new Int16[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // With height 200, scale 1 and bias 0, sample 0 gives row 100. Sample -100 gives
                // -75.5 + 100 = 24.5, truncated to 24. Sample 300 gives 326, clamped to 199.
                sc[i] = (Int16)((((double)data[i]) / scale) * (height / 265.0) + (height / 2.0) + bias);
                if (sc[i] < 0) {sc[i] = 0;}
                if (sc[i] > (height - 1)) { sc[i] = (Int16)(height - 1); }
            }
            pixels = Wykres2Tab2D(sc, width, height);
            return pixels;

        }

        public Bitmap czestosci2Bitmapa(Int16[] data, int width, int height, int scale, int bias)
        {
            if (data == null) { return null; }
            Bitmap img = new Bitmap(width, height);
            Byte[,] pixels = new Byte[width, height];
            Int16[] sc = new Int16[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                sc[i] = (Int16)((((double)data[i]) / scale) * (height / 265.0) + (height / 2.0) + bias);
                if (sc[i] < 0) {sc[i] = 0;}
                if (sc[i] > (height - 1)) { sc[i] = (Int16)(height - 1); }
            }
            
            pixels = czestosc2Bmp(sc, width, height);
            CopyDataToBitmap(img, pixels);

            return img;
        }
        
        private Byte[,] czestosc2Bmp(Int16[] data, int width, int height)
        {
            Byte[,] pixels = new Byte[width, height];
            double step = ((double)data.Length) / width;
            double i_old = 0;
            int k = 0;
            for (; i_old < (data.Length-step); i_old += step)
            {
                Int16 ymax = -32767; Int16 ymin = 32767;
                // With a fractional step the inner loop reads ceil(step) samples from the
                // truncated position j + i_old.
                for (int j = 0; j < step; j++)
                {
                    ymax = System.Math.Max(ymax, data[(int)(j+i_old)]);
                    ymin = System.Math.Min(ymin, data[(int)(j+i_old)]);
                }
                if (k < width)
                {
                    // Only the bucket's highest row is marked, and a column whose highest row is 0
                    // stays blank.
                    if (ymax > 0)
                    {
                        pixels[k, (int)ymax] = 250;
                    }
                }
                k++;
            }

            return pixels;
        }

        private unsafe Byte[,] Wykres2Tab2D(Int16[] data, int width, int height)
        {
            Byte[,] pixels = new Byte[width, height];
            // step is the number of samples per column; 1000 samples over width 200 gives 5. The
            // loop stops once fewer than step samples remain past i_old, so here columns 0 to 198
            // are marked.
            double step = ((double)data.Length) / width;
            double i_old = 0;
            int k = 0;
            while(i_old < (data.Length-step))
            {
                Int16 ymax = -32767; Int16 ymin = 32767;
                // The bucket runs from the truncated start up to, but not including, the truncated
                // end, so buckets of a fractional step never overlap.
                for (int j = (int)i_old; j < (int)(i_old+step); j++)
                {
                    ymax = System.Math.Max(ymax, data[j]);
                    ymin = System.Math.Min(ymin, data[j]);
                }
                // Marks every row from ymin to ymax inclusive, a vertical bar spanning the
                // bucket's range.
                for (int j = ymin; j < (ymax+1); j++)
                {
                    if (k < width)
                    {
                        pixels[k, j] = 250;
                    }
                }
                k++;
                // Deriving the start from k rather than adding step keeps rounding in step from
                // building up over the columns.
                i_old =(double)(k*data.Length)/width;
            }
            return pixels;
        }

        public void Tab2D2Bmp(Byte[,] data, String outputFileName)
        {
            if (data == null) { return; }
            int width = data.GetLength(0);
            int height = data.GetLength(1);

            Bitmap wykres = new Bitmap(width, height);
            CopyDataToBitmap(wykres, data);
            wykres.Save(outputFileName, ImageFormat.Bmp);
        }

        public Bitmap Tab2D2BmpZeSkalowaniem(Byte[,] data, int width, int height)
        {
            if (data == null) { return null; }
            // skX is the row ratio and waX the column ratio; each target pixel takes the source
            // pixel at the truncated scaled position, so a 400-wide source drawn 200 wide reads
            // column 6 for x = 3.
            double skX = ((double)data.GetLength(1)) / height;
            double waX = ((double)data.GetLength(0)) / width;
            Byte[,] new_data = new Byte[width, height];
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    new_data[x, y] = data[(int)(x * waX), (int)(y * skX)];
                }
            }
            Bitmap wykres = new Bitmap(width, height);
            CopyDataToBitmap(wykres, new_data);
            return wykres;
        }

        unsafe private void CopyDataToBitmap(System.Drawing.Bitmap b, Byte[,] dane)
        {
            System.Drawing.Imaging.BitmapData bmd =
          b.LockBits(new System.Drawing.Rectangle(0, 0, b.Width, b.Height),
                             System.Drawing.Imaging.ImageLockMode.WriteOnly,
                             System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            int PixelSize = 4;
            int strideWidth = bmd.Stride;

            System.IntPtr Scan0 = bmd.Scan0;
            int nWidth = b.Width;
            int nHeight = b.Height;
            int x, y;
            byte xx;
            // The int slots left over at the end of each row beyond the pixels; with 4-byte pixels
            // this is normally 0.
            int nOffset = strideWidth / PixelSize - b.Width;

            int* p = (int*)Scan0.ToPointer();
            // The grid's last row is written first at Scan0, so higher row indices, and thus
            // larger sample values, end up nearer the top of the image.
            for (y = nHeight - 1; y >= 0; --y)
            {
                for (x = 0; x < nWidth; ++x)
                {
                    // The same byte goes into red, green and blue, giving a grey level; 250 is
                    // near white on black. The pixel is opaque. dane must be at least as wide and
                    // tall as the bitmap.
                    xx = dane[x, y];
                    *p = unchecked((int)0xFF000000) | (xx << 16) + (xx << 8) + xx;

                    p++;
                }
                p += nOffset;
            }
            // The bitmap must be unlocked before it is drawn or saved.
            b.UnlockBits(bmd);
            
        }
        
    }
}
