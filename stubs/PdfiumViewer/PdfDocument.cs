// Stand-in for PdfiumViewer.PdfDocument (PdfiumViewer is not served): the members PdfViewer uses.
// Page counting, page sizes and rendering are handed on to Docnet.Core (PDFium).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;

namespace PdfiumViewer
{
    public class PdfDocument : IDisposable
    {
        // PDFium is not thread safe: every call into it goes through this lock
        static readonly object PdfiumLock = new object();

        readonly byte[] data;
        readonly List<SizeF> pageSizes = new List<SizeF>();

        PdfDocument(byte[] data)
        {
            this.data = data;
            lock (PdfiumLock)
            {
                using (var reader = DocLib.Instance.GetDocReader(data, new PageDimensions(1.0)))
                {
                    int count = reader.GetPageCount();
                    for (int i = 0; i < count; i++)
                    {
                        using (var page = reader.GetPageReader(i))
                        {
                            pageSizes.Add(new SizeF(page.GetPageWidth(), page.GetPageHeight()));
                        }
                    }
                }
            }
        }

        public static PdfDocument Load(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new PdfDocument(memory.ToArray());
            }
        }

        public int PageCount
        {
            get { return pageSizes.Count; }
        }

        // Page sizes in points (1/72 inch)
        public IList<SizeF> PageSizes
        {
            get { return pageSizes.AsReadOnly(); }
        }

        public Image Render(int page, int width, int height, float dpiX, float dpiY, bool forPrinting)
        {
            byte[] pixels;
            int pixelWidth, pixelHeight;
            // PDFium fits the page in a box whose first side is the smaller one
            lock (PdfiumLock)
            {
                using (var reader = DocLib.Instance.GetDocReader(data, new PageDimensions(Math.Min(width, height), Math.Max(width, height))))
                using (var pageReader = reader.GetPageReader(page))
                {
                    pixels = pageReader.GetImage();
                    pixelWidth = pageReader.GetPageWidth();
                    pixelHeight = pageReader.GetPageHeight();
                }
            }

            // PDFium leaves the paper transparent: lay the BGRA page on white
            var bitmap = new Bitmap(pixelWidth, pixelHeight, PixelFormat.Format32bppArgb);
            var bits = bitmap.LockBits(new Rectangle(0, 0, pixelWidth, pixelHeight), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(pixels, 0, bits.Scan0, Math.Min(pixels.Length, bits.Stride * pixelHeight));
            bitmap.UnlockBits(bits);
            var page32 = new Bitmap(pixelWidth, pixelHeight);
            using (var g = Graphics.FromImage(page32))
            {
                g.Clear(Color.White);
                g.DrawImage(bitmap, 0, 0, pixelWidth, pixelHeight);
            }
            bitmap.Dispose();
            page32.SetResolution(dpiX, dpiY);
            return page32;
        }

        public void Dispose()
        {
        }
    }
}
