/*
 * Provides static helpers for System.Drawing images and WinForms controls: scaling and cropping,
 * pen and brush drawing with black defaults, per-pixel grayscale conversions, color arithmetic,
 * folded-banner effects, rounded-rectangle paths, a parser that turns SVG path data into a
 * GraphicsPath, Base64 round trips and a screen capture trimmed by a binary search over alpha. The
 * image-producing methods draw into a Bitmap they create and hand it to the caller. Several
 * methods share helpers: FitSize feeds DrawImageFit, CropImage serves SplitImageRows and
 * DrawSlantedTextureBanner, and the two rounded-path builders feed CreateTextBadge and
 * CreateRoundedBox. The SVG path runs ParseSvgPath, then SplitNumbers, ExpandCommand and
 * GetArgumentCount, and finally AddSvgArc for arcs. CaptureScreen chains to CaptureScreenScaled
 * and then TrimTransparentEdges.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using App.Strings;

namespace App.CaptureCrypto
{
    /// <summary>
    /// Every member is static, and the static fields below are read on each call, so reassigning
    /// the public FileDialogFilter changes every save and open dialog shown afterwards.
    /// </summary>
    public static class ImageExtensions
    {
        /// <summary>
        /// The pen color used by DrawStyledLine, DrawPolyline and DrawRectangleOutline when their
        /// color argument is null.
        /// </summary>
        private static Color DefaultPenColor = Color.Black;
        /// <summary>
        /// The brush color used by FillRectangleColor and DrawTextColored when their color argument
        /// is null.
        /// </summary>
        private static Color DefaultBrushColor = Color.Black;

        /// <summary>
        /// The static initializer loads this from StringTable once, and it becomes the Filter of
        /// every SaveFileDialog and OpenFileDialog created in this class.
        /// </summary>
        public static string FileDialogFilter = StringTable.GetText67();
        public static string DefaultTextValue = StringTable.GetText68();
        /// <summary>
        /// IsImageFileExtension lowercases the extension before looking it up, so an entry matches
        /// only if it equals the lowercased value that Path.GetExtension returns, leading period
        /// included.
        /// </summary>
        private static string[] ImageFileExtensions = new string[]
        {
            StringTable.GetText69(),
            StringTable.GetText70(),
            StringTable.GetText71(),
            StringTable.GetText72(),
            StringTable.GetText73()
        };


        /// <summary>
        /// Returns the largest size that keeps the image's aspect ratio inside size, without
        /// drawing anything. A non-positive width or height means only the other dimension
        /// constrains the result. Example: a 400x200 image in 100x100 gives widthRatio 0.25 and
        /// heightRatio 0.5, and the smaller ratio yields 100x50. If both dimensions are
        /// non-positive the first branch runs and the ratio comes out zero or negative.
        /// </summary>
        public static Size FitSize(Image image, Size size)
        {
            int width = image.Width;
            int height = image.Height;
            float ratio = 0;
            float widthRatio = 0;
            float heightRatio = 0;
            // Only the requested height drives the scale here, so a 400x200 image with size (0,
            // 50) scales by 0.25 to 100x50.
            if (size.Width <= 0) /// size.Width要求的宽度小于0
            {
                ratio = (float)size.Height / height;
            }
            else if (size.Height <= 0)
            {
                ratio = (float)size.Width / width;
            }
            else
            {
                widthRatio = (float)size.Width / width;
                heightRatio = (float)size.Height / height;
                // Taking the smaller of the two ratios makes both dimensions fit, so the other
                // side leaves unused space instead of overflowing.
                if (heightRatio < widthRatio)
                {
                    ratio = heightRatio;
                }
                else
                {
                    ratio = widthRatio;
                }
            }
            // The int casts truncate, so a product such as 99.99 becomes 99 and the result can be
            // one pixel short of the requested box.
            return new Size((int)(ratio * width), (int)(ratio * height));
        }


        /// <summary>
        /// Draws the image into a new Bitmap. With keepRatio it repeats FitSize's ratio choice
        /// inline; without it the image stretches to exactly size. The source image is only read,
        /// and the returned bitmap belongs to the caller.
        /// </summary>
        public static Image ResizeImage(this Image image, Size size, bool keepRatio = true)
        {
            int width = image.Width;
            int height = image.Height;
            float ratio = 0;
            float widthRatio = 0;
            float heightRatio = 0;
            int x;
            int y;
            if (keepRatio)
            {
                if (size.Width <= 0) ///设置宽度过小
                {
                    ratio = ((float)size.Height / height);
                }
                else if (size.Height <= 0)
                {
                    ratio = ((float)size.Width / width);
                }
                else
                {
                    widthRatio = ((float)size.Width / width); //设定的宽/原来宽=宽的收缩度
                    heightRatio = ((float)size.Height / height);
                    if (heightRatio < widthRatio)
                    {
                        ratio = heightRatio;
                    }
                    else
                    {
                        ratio = widthRatio;
                    }
                }
                // Same arithmetic as FitSize: a 300x300 image asked for 150x100 gets ratio 100/300
                // and becomes about 100x100 after truncation.
                x = (int)(width * ratio);
                y = (int)(height * ratio);
            }
            else
            {
                // Without keepRatio the requested dimensions are used as given, even zero or
                // negative ones, which the clamp below then raises to 1.
                x = size.Width;
                y = size.Height;
            }
            // The Bitmap constructor rejects zero or negative dimensions, so these clamps make the
            // smallest result a 1x1 image rather than an exception.
            x = Math.Max(1, x);
            y = Math.Max(1, y);
            Bitmap bitmap = new Bitmap(x, y);
            Graphics g = Graphics.FromImage(bitmap);
            // These quality settings apply only to this temporary Graphics, so the one scaled draw
            // uses bicubic filtering without touching any other drawing surface.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawImage(image, 0, 0, x, y);
            g.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Each drawing helper from here to DrawTextColored creates its pen or brush, draws once
        /// and disposes it in the same call, so no GDI object outlives the call.
        /// </summary>
        public static void DrawStyledLine(this Graphics graphics, Point start, Point end, float width = 1, Color? color = null)
        {
            Pen pen = new Pen(color ?? DefaultPenColor, width);
            graphics.DrawLine(pen, start, end);
            pen.Dispose();
        }

        public static void DrawPolyline(this Graphics graphics, Point[] points, float width = 1, Color? color = null)
        {
            Pen pen = new Pen(color ?? DefaultPenColor, width);
            graphics.DrawLines(pen, points);
            pen.Dispose();
        }

        public static void DrawRectangleOutline(this Graphics graphics, Point location, Size size, float width = 1, Color? color = null)
        {
            Pen pen = new Pen(color ?? DefaultPenColor, width);
            graphics.DrawRectangle(pen, new Rectangle(location, size));
            pen.Dispose();
        }

        public static void FillRectangleColor(this Graphics graphics, Point location, Size size, Color? color = null)
        {
            SolidBrush brush = new SolidBrush(color ?? DefaultBrushColor);
            graphics.FillRectangle(brush, new Rectangle(location, size));
            brush.Dispose();
        }

        /// <summary>
        /// A new default StringFormat is created and disposed on every call, so the text is drawn
        /// with stock layout at location.
        /// </summary>
        public static void DrawTextColored(this Graphics graphics, string text, PointF location, Font font, Color? color = null)
        {
            SolidBrush brush = new SolidBrush(color ?? DefaultBrushColor);
            StringFormat format = new StringFormat();
            graphics.DrawString(text, font, brush, location, format);
            brush.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// The fitted image is anchored at the top-left of bounds and is not centered. Example: a
        /// 400x200 image in a 100x100 box at (10,10) is drawn at (10,10,100,50), and the lower half
        /// of the box stays untouched.
        /// </summary>
        public static void DrawImageFit(this Graphics graphics, Image image, Rectangle bounds)
        {
            Size size = FitSize(image, bounds.Size);
            Rectangle target = new Rectangle(bounds.X, bounds.Y, size.Width, size.Height);
            graphics.DrawImage(image, target);
        }

        /// <summary>
        /// Cuts the image into horizontal strips of rowHeight pixels, where the last strip takes
        /// whatever height remains. Example: height 250 with rowHeight 100 gives strips at top 0,
        /// 100 and 200 with heights 100, 100 and 50, while height 200 gives exactly two strips.
        /// rowHeight must be positive for the remaining count to fall and the loop to end.
        /// </summary>
        public static Image[] SplitImageRows(this Image image, int rowHeight)
        {
            int width = image.Width;
            int height = image.Height;
            List<Image> parts = new List<Image>();
            int remaining = height;
            int top = 0;
            int partHeight = 0;
            bool more = true;
            while (more)
            {
                // Once the remainder fits in one strip, that strip is the last one, so an exact
                // multiple does not produce an empty trailing strip.
                if (remaining <= rowHeight)
                {
                    partHeight = remaining;
                    more = false;
                }
                else
                {
                    partHeight = rowHeight;
                }
                Rectangle area = new Rectangle(0, top, width, partHeight);
                parts.Add(CropImage(image, area));
                // Subtracting rowHeight rather than partHeight is harmless because the loop has
                // already stopped by the time the two values differ.
                remaining = remaining - rowHeight;
                top = top + partHeight;
            }
            return parts.ToArray();
        }

        /// <summary>
        /// Copies the whole image into a Bitmap and then clones only area, keeping the copy's pixel
        /// format. area must lie inside the image, because Bitmap.Clone throws (an
        /// OutOfMemoryException in GDI+) for a rectangle outside the source.
        /// </summary>
        public static Bitmap CropImage(this Image image, Rectangle area)
        {
            Bitmap bitmap = new Bitmap(image);
            return bitmap.Clone(area, bitmap.PixelFormat);
        }

        public static Image CaptureControl(this Control control) // 获取真实画面
        {
            int width = control.Width;
            int height = control.Height;
            Bitmap bitmap;
            // A control with zero width or height cannot back a Bitmap, so a blank 1x1 image is
            // returned instead of calling DrawToBitmap.
            if (width == 0 || height == 0)
            {
                bitmap = new Bitmap(1, 1);
            }
            else
            {
                bitmap = new Bitmap(width, height);
                control.DrawToBitmap(bitmap, new Rectangle(0, 0, width, height));
            }
            return bitmap;
        }

        /// <summary>
        /// The rotation is applied to the caller's Graphics about that surface's origin and not
        /// around location. Both the transform and the interpolation mode stay set after return, so
        /// repeated calls on the same Graphics add up their angles.
        /// </summary>
        public static void DrawRotatedImage(this Graphics graphics, Image image, float angle, Point location) // 图片旋转
        {
            graphics.RotateTransform(angle);
            graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            graphics.DrawImageUnscaled(image, location);
        }

        /// <summary>
        /// Renders the control with CaptureControl and saves it to a file. With showDialog the user
        /// picks the path, and Cancel returns before anything is captured or written. Without the
        /// dialog fileName is used directly. With openAfterSave the path is handed to Process.Start
        /// afterwards.
        /// </summary>
        public static void SaveControlImage(this Control control, string fileName = "image.png", bool showDialog = true, bool openAfterSave = true)
        {
            if (showDialog)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = FileDialogFilter;
                saveFileDialog.FileName = fileName;
                // Returning here on Cancel leaves no file and starts no process; any other dialog
                // result continues with the chosen file name.
                if (saveFileDialog.ShowDialog() == DialogResult.Cancel) return;
                fileName = saveFileDialog.FileName;
            }
            Image bitmap = control.CaptureControl();
            bitmap.Save(fileName);
            if (openAfterSave) Process.Start(fileName);
        }

        /// <summary>
        /// Like SaveControlImage but for an existing image and always through the dialog. The
        /// suggested file name comes from StringTable, and the image itself is saved unchanged.
        /// </summary>
        public static void SaveImageWithDialog(this Image image, bool openAfterSave = true)
        {
            string s = StringTable.GetText57();
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = FileDialogFilter;
            saveFileDialog.FileName = s;
            if (saveFileDialog.ShowDialog() == DialogResult.Cancel)
            {
                return;
            }
            s = saveFileDialog.FileName;
            image.Save(s);
            if (openAfterSave) Process.Start(s);
        }

        /// <summary>
        /// Returns null unless the user confirms the dialog with OK or Yes. The file is read
        /// through LoadImageFile, so the returned image does not keep the file open.
        /// </summary>
        public static Image OpenImageDialog()
        {
            Image image = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = FileDialogFilter;
            DialogResult result = openFileDialog.ShowDialog();
            if ((result == DialogResult.OK) || (result == DialogResult.Yes))
            {
                string filePath = openFileDialog.FileName;
                image = LoadImageFile(filePath);

            }
            openFileDialog.Dispose();
            return image;

        }

        /// <summary>
        /// Returns a copy of the image with its alpha scaled by opacity; the source image is not
        /// changed. Any exception during drawing is swallowed and turned into a null return, so
        /// callers must check for null.
        /// </summary>
        public static Image ApplyOpacity(this Image image, float opacity)
        {
            try
            {
                Bitmap bmp = new Bitmap(image.Width, image.Height);
                using (Graphics graphics = Graphics.FromImage(bmp))
                {
                    ColorMatrix colorMatrix = new ColorMatrix();
                    // In a GDI+ ColorMatrix, Matrix33 multiplies the alpha channel and every other
                    // entry stays identity, so opacity 0.5 turns alpha 255 into about 128 and
                    // leaves the color channels as they were.
                    colorMatrix.Matrix33 = opacity;
                    ImageAttributes imageAttributes = new ImageAttributes();
                    imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default,
                        ColorAdjustType.Bitmap);
                    graphics.DrawImage(
                        image,
                        new Rectangle(0, 0, bmp.Width, bmp.Height),
                        0,
                        0,
                        image.Width,
                        image.Height,
                        GraphicsUnit.Pixel,
                        imageAttributes);
                }
                return bmp;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the dark color for bright inputs and the light color for dark ones, using a
        /// weighted brightness of 0.299 R + 0.587 G + 0.114 B. Example: (200,200,200) gives 1 -
        /// 200/255 = 0.22, which is below 0.45, so dark is chosen; (50,50,50) gives 0.80, so light
        /// is chosen. The switch happens near a weighted brightness of 140.
        /// </summary>
        public static Color PickContrastColor(Color color, Color? lightColor = null, Color? darkColor = null)
        {
            Color light = lightColor ?? Color.White;
            Color dark = darkColor ?? Color.Black;
            return (1 - (0.299 * color.R + 0.587 * color.G + 0.114 * color.B) / 255) < 0.45 ? dark : light;
        }

        /// <summary>
        /// Produces a control-sized bitmap filled with backColor and overlaid with a closed curve
        /// in curveColor. The curve comes from CreateBellCurve with 50 samples across the control's
        /// width.
        /// </summary>
        public static Image CreateTwoToneControlImage(Control control, Color curveColor, Color backColor)
        {
            int height = control.Height;
            int width = control.Width;
            Rectangle rectangle = new Rectangle(0, 0, width, height);
            Bitmap bitmap = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Brush brush = new SolidBrush(curveColor);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.FillRectangle(new SolidBrush(backColor), rectangle);
            // FillMode.Alternate decides the inside of the polygon by the even-odd rule; for this
            // single non-crossing outline, everything under the curve is filled.
            graphics.FillClosedCurve(brush, CreateBellCurve(height, width, 50), FillMode.Alternate);
            brush.Dispose();
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Builds a closed outline of count + 3 points. It starts at the bottom-left corner (0,
        /// height), takes count samples of a curve, goes to the bottom-right corner, and repeats
        /// the first point to close. Samples within edgeWidth (at most 20 px or half the width) of
        /// either side follow a logistic ramp, and the samples between them sit at y = 0, the top
        /// edge.
        /// </summary>
        private static PointF[] CreateEdgeCurve(int height, int width, int count = 100)
        {
            PointF[] points = new PointF[count + 3];
            double step = (1d * width / (count - 1));
            double halfWidth = width / 2d;
            double curveHeight = height - 2;
            double halfHeight = curveHeight / 2;
            double steepness = 30 / halfWidth;
            points[0] = new Point(0, height);
            double edgeWidth = Math.Min(20, halfWidth);
            double rightEdge = width - edgeWidth;
            for (int i = 1; i < count + 1; i++)
            {
                double x = step * i;
                double y = 0;
                if (x <= edgeWidth)
                {
                    // At x = halfHeight the exponent is zero and y is curveHeight / 2. As x grows,
                    // y falls toward 0, so the left ramp climbs from the bottom toward the top
                    // edge.
                    y = curveHeight - curveHeight / (1 + Math.Exp(steepness * (-x + halfHeight)));
                }
                else if (x >= rightEdge)
                {
                    // The mirror of the left ramp: y passes curveHeight / 2 at x = width -
                    // halfHeight and approaches curveHeight toward the right edge.
                    y = curveHeight - ((curveHeight - curveHeight / (1 + Math.Exp(steepness * (-x + width - halfHeight)))));
                }
                else
                {
                    y = 0;
                }
                points[i] = new PointF((float)x, (float)y);
            }
            points[count + 1] = new Point(width, height);
            points[count + 2] = points[0];
            return points;
        }

        /// <summary>
        /// Same outline shape as CreateEdgeCurve, but the ramps meet at half the width with no flat
        /// middle, and steepness is 30 / halfWidth. Example: width 200 and height 40 give steepness
        /// 0.3 and midpoint 20; at x = 20, y is 20, and at x = 40, y is about 0.1, so the curve
        /// reaches the top within a few dozen pixels.
        /// </summary>
        private static PointF[] CreateBellCurve(int height, int width, int count = 100)
        {
            PointF[] points = new PointF[count + 3];
            double step = (1d * width / (count - 1));
            double halfWidth = width / 2d;
            // height / 2 is an integer division done before the conversion to double, so an odd
            // height such as 41 gives 20.
            double halfHeight = height / 2;
            double steepness = 30 / halfWidth;
            points[0] = new PointF(0, height);
            for (int i = 1; i < count + 1; i++)
            {
                double x = step * i;
                double y = 0;
                // Samples left of the center use the rising ramp and the rest use the falling one,
                // which makes the outline symmetric about half the width.
                if (x < halfWidth)
                {
                    y = height - height / (1 + Math.Exp(steepness * (-x + halfHeight)));
                }
                else
                {
                    y = height - ((height - height / (1 + Math.Exp(steepness * (-x + width - halfHeight)))));
                }
                points[i] = new PointF((float)x, (float)y);
            }
            points[count + 1] = new PointF(width, height);
            points[count + 2] = points[0];
            return points;
        }

        /// <summary>
        /// Measures the control's own text with GDI+ MeasureString on a Graphics from
        /// CreateGraphics. Convert.ToInt32 rounds half to even, so 10.5 becomes 10 and 11.5 becomes
        /// 12.
        /// </summary>
        public static Size MeasureControlText(Control control)
        {
            string text = control.Text;
            Font font = control.Font;
            SizeF size = control.CreateGraphics().MeasureString(text, font);
            return new Size(System.Convert.ToInt32(size.Width), System.Convert.ToInt32(size.Height));
        }

        public static Size MeasureTextWithControl(string text, Font font, Control control)
        {
            SizeF size = control.CreateGraphics().MeasureString(text, font);
            return new Size(System.Convert.ToInt32(size.Width), System.Convert.ToInt32(size.Height));
        }

        /// <summary>
        /// Uses GDI TextRenderer, not GDI+ MeasureString, so its results fit TextRenderer.DrawText.
        /// The proposed size and flags (for example WordBreak) limit how the text wraps.
        /// </summary>
        public static Size MeasureTextWithGraphics(string text, Font font, Graphics graphics, int width, int height, TextFormatFlags flags)
        {
            Size proposedSize = new Size(width, height);
            return TextRenderer.MeasureText(graphics, text, font, proposedSize, flags);
        }

        /// <summary>
        /// A 1x1 bitmap gives a Graphics for measuring without needing a control; both objects are
        /// disposed by the using blocks even though the return happens inside them.
        /// </summary>
        public static Size MeasureTextWithBitmap(string text, Font font, int width, int height, TextFormatFlags flags)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    Size proposedSize = new Size(width, height);
                    return TextRenderer.MeasureText(graphics, text, font, proposedSize, flags);
                }
            }
        }

        /// <summary>
        /// 判断文件是否为图片文件
        /// </summary>
        /// <param name="path">文件完整路径</param>
        /// <returns></returns>
        public static bool IsImageFileExtension(string path)
        {
            // Path.GetExtension returns null only for a null path, and that case is answered false
            // before the lookup.
            string text = Path.GetExtension(path);
            if (text == null)
            {
                return false;
            }
            // Lowercasing makes the check case-insensitive, so ".PNG" and ".png" look up the same
            // entry.
            return ImageFileExtensions.Contains(text.ToLower());
        }

        /// <summary>
        /// 将彩色图转换成黑白图
        /// </summary>
        /// <param name="color">彩色图像中的某个像素</param>
        /// <returns>灰度颜色</returns>
        public static Color ToGrayscale(Color color)
        {
            // A plain unweighted average, so pure red (255,0,0) becomes 85 gray. Color.FromArgb
            // with three channels makes the result fully opaque, so source alpha is dropped.
            byte gray = (byte)((color.R + color.G + color.B) / 3);
            return Color.FromArgb(gray, gray, gray);
        }

        /// <summary>
        /// 将彩图转换为灰度图
        /// </summary>
        /// <param name="source">彩图</param>
        /// <returns> 灰度图</returns>
        public static Bitmap ToGrayscaleBitmap(Bitmap source)
        {
            // Each pixel is read and written with GetPixel and SetPixel, which costs one call pair
            // per pixel. The result is a new Bitmap of the same size, and the source is left
            // unchanged.
            Bitmap bitmap = new Bitmap(source.Width, source.Height);
            for (int i = 0; i < source.Width; i++)
            {
                for (int j = 0; j < source.Height; j++)
                {
                    Color color = ToGrayscale(source.GetPixel(i, j));
                    bitmap.SetPixel(i, j, color);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// 将灰度图转为数组
        /// </summary>
        /// <param name="bitmap">灰度图</param>
        /// <returns> 二维数据</returns>
        public static double[,] BitmapToIntensityMatrix(Bitmap bitmap)
        {
            // The array is indexed [x, y], width first, and each value is the red channel divided
            // by 255. It is only meaningful for gray input: a pixel of 128 gives 0.502.
            double[,] array = new double[bitmap.Width, bitmap.Height];
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    array[i, j] = bitmap.GetPixel(i, j).R / 255.0;
                }
            }
            return array;
        }

        /// <summary>
        /// 将二维数组转成灰度图
        /// </summary>
        /// <param name="matrix">二维数组</param>
        /// <returns> 灰度图</returns>
        public static Bitmap IntensityMatrixToBitmap(double[,] matrix)
        {
            // The inverse of BitmapToIntensityMatrix. Values are scaled by 255, rounded and
            // clamped, so 1.2 becomes 306 and is cut to 255, and -0.1 becomes -26 and is raised to
            // 0.
            Bitmap bitmap = new Bitmap(matrix.GetLength(0), matrix.GetLength(1));
            for (int i = 0; i < bitmap.Width; i++)
            {
                for (int j = 0; j < bitmap.Height; j++)
                {
                    // Math.Round rounds half to even by default, so 0.5 maps to 127.5 and then to
                    // 128.
                    int intensity = (int)Math.Round(matrix[i, j] * 255.0);
                    if (intensity > 255)
                    {
                        intensity = 255;
                    }
                    if (intensity < 0)
                    {
                        intensity = 0;
                    }
                    bitmap.SetPixel(i, j, Color.FromArgb(intensity, intensity, intensity));
                }
            }
            return bitmap;
        }

        /// <summary>
        /// 截取屏幕
        /// </summary>
        /// <returns>截屏图</returns>
        public static Image CaptureScreen()
        {
            // Delegates to CaptureScreenScaled, so the result is the trimmed capture described
            // there.
            return CaptureScreenScaled();
        }
        /// <summary>
        /// 从指定路径获取图片
        /// </summary>
        /// <param name="path">图片路径</param>
        /// <returns></returns>
        public static Image LoadImageFile(string path)
        {
            // Image.FromStream needs its stream for the image's whole life, so the image is copied
            // into a new Bitmap first. The file stream can then close, and the returned image does
            // not lock the file.
            Image image;
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            using (Image loaded = Image.FromStream(fileStream))
            {
                image = new Bitmap(loaded);
                fileStream.Close();
            }
            return image;
        }

        /// <summary>
        /// 利用网址获取图片
        /// </summary>
        /// <param name="url">网址</param>
        public static Image DownloadImage(string url)
        {
            // Any failure, whether from the network or from bytes that are not an image, is
            // swallowed and returns null. The MemoryStream is not disposed because the image
            // returned by Image.FromStream keeps reading from it.
            try
            {
                using (WebClient wc = new WebClient())
                {
                    MemoryStream ms = new MemoryStream(wc.DownloadData(url));
                    return Image.FromStream(ms);
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// 用颜色矩阵绘图
        /// </summary>
        /// <param name="image">需要绘制的图片</param>
        /// <param name="matrix">颜色矩阵</param>
        /// <returns> 绘制过的新图片</returns>
        public static Image ApplyColorMatrix(Image image, ColorMatrix matrix)
        {
            // Draws the image through ImageAttributes carrying matrix into a new Bitmap of the
            // same size; the input image is only read.
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorMatrix(matrix);
            Bitmap bitmap = new Bitmap(image.Width, image.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imageAttributes);
            return bitmap;
        }

        /// <summary>
        /// 动态修改图片颜色
        /// </summary>
        /// <param name="image">需要绘制的图片</param>
        /// <param name="color">动态的颜色</param>
        /// <returns> 绘制过的新图片</returns>
        public static Image TintImage(Image image, Color color)
        {
            // Rows 0 to 2 are all zero, so the source RGB is discarded. Row 3 passes alpha
            // through, and row 4 adds the target color as a translation. Every pixel therefore
            // becomes color with its original alpha, a silhouette tint. Example: color (255,128,0)
            // adds R 1.0, G about 0.502 and B 0 to each pixel.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]
            {
            new float[5],
            new float[5],
            new float[5],
            new float[]
            {
                0f,
                0f,
                0f,
                1f,
                0f
            },
            new float[]
            {
                color.R / 255f,
                color.G / 255f,
                color.B / 255f,
                0f,
                1f
            }
            });
            return ApplyColorMatrix(image, colorMatrix);
        }

        /// <summary>
        /// Inverts each channel as 255 minus the value and keeps the original alpha. Example:
        /// (10,200,30) becomes (245,55,225). With grayscale, all three channels become the weighted
        /// brightness of the inverted color.
        /// </summary>
        public static Color InvertColor(Color color, bool grayscale = false)
        {
            double r = 255 - color.R;
            double g = 255 - color.G;
            double b = 255 - color.B;
            double gray = 0.299 * r + 0.587 * g + 0.114 * b;
            if (grayscale)
            {
                double middle = 127;
                double margin = 10;
                double low = middle - margin;
                double high = middle + margin;
                // A mid-gray input inverts to about 127 on every channel, which would stay
                // mid-gray. When all inverted channels fall strictly between 117 and 137, the
                // result is forced to white instead; (128,128,128) inverts to 127 each and comes
                // out 255.
                if (r > low && r < high && g > low && g < high && b > low && b < high)
                {
                    gray = 255;
                }
                r = gray;
                g = gray;
                b = gray;
            }
            // Convert.ToInt32 rounds the double channels to the nearest integer, with halves going
            // to the even value.
            return Color.FromArgb(color.A, Convert.ToInt32(r), Convert.ToInt32(g), Convert.ToInt32(b));
        }

        /// <summary>
        /// 绘制进度圈
        /// </summary>
        /// <param name="control">控件</param>
        /// <param name="percent">进度</param>
        /// <param name="backColor">背景颜色</param>
        /// <param name="progressColor">进度颜色</param>
        /// <param name="thickness">粗度</param>
        public static void DrawProgressRing(Control control, float percent, Color backColor, Color progressColor, float thickness = 10)
        {
            // Draws straight onto the control through CreateGraphics, so nothing is retained and
            // the control's next repaint paints over the ring.
            Graphics graphics = control.CreateGraphics();
            // The ring sits inset by thickness on each side. Example: a 100x80 control with
            // thickness 10 gives diameter 60 and the rectangle (10,10,60,60).
            float diameter = Math.Min(control.Width, control.Height) - 2 * thickness;
            Pen pen = new Pen(new SolidBrush(backColor), thickness);
            Pen progressPen = new Pen(new SolidBrush(progressColor), thickness);
            progressPen.SetLineCap(LineCap.Round, LineCap.Round, DashCap.Round);
            Rectangle rect = new Rectangle(Convert.ToInt32(thickness), Convert.ToInt32(thickness), Convert.ToInt32(diameter), Convert.ToInt32(diameter));
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.DrawArc(pen, rect, 0, 360);
            // The progress arc starts at -90 degrees (the top) and sweeps clockwise by 3.6 degrees
            // per percent, so 25 covers 90 degrees and ends at the right side.
            graphics.DrawArc(progressPen, rect, -90, 360 * percent / 100);
        }

        /// <summary>
        /// 使图片按某个角度旋转
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="angle">旋转角度</param>
        /// <param name="origin">旋转轴</param>
        /// <returns>旋转后的图片</returns>
        public static Image RotateImage(Image image, float angle, PointF origin)
        {
            Bitmap bitmap = new Bitmap(image.Width, image.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            // After the translate and rotate, the image is drawn at the new origin. Its top-left
            // corner therefore sits at origin and turns around it by angle degrees, clockwise on
            // screen. Parts that land outside the same-sized canvas are clipped.
            graphics.TranslateTransform(origin.X, origin.Y);
            graphics.RotateTransform(angle);
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.DrawImage(image, new Point(0, 0));
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// 用伪3D翻转图片特效 ///水平方向翻转
        /// </summary>
        /// <param name="image">图片原始1</param>
        /// <param name="texture">图片原始2</param>
        /// <param name="backColor">背景颜色</param>
        /// <param name="offset">位移x</param>
        /// <param name="width">宽度</param>
        /// <param name="minAngle">允许最小角度</param>
        /// <param name="flip">方向</param>
        /// <returns>3D图片</returns>
        public static Image DrawSlantedColorBanner(Image image, Image texture, Color backColor, float offset, float width, float minAngle, bool flip = true)
        {
            // Fills a strip on the image's right edge with texture, then draws a fold in backColor
            // that is rotated about pivot. The fold angle runs from 45 degrees at offset 0 to 90
            // degrees when offset equals width. The rotation applied to the fold is 180 - 2 *
            // angle, so 45 degrees gives 90 and 90 degrees gives 0.
            float imageHeight = image.Height;
            float imageWidth = image.Width;
            float angle = 45 + 45 * offset / width;
            float radians = (float)(angle * Math.PI / 180.0);
            float topOffset = 0;
            PointF bottomLeft = new PointF(imageWidth - offset, imageHeight);
            PointF bottomRight = new PointF(imageWidth, imageHeight);
            PointF[] basePolygon;
            PointF[] foldPolygon;
            // Above minAngle the strip is a four-sided quadrilateral reaching the top edge; at or
            // below it, it is a triangle that does not reach the top.
            if (angle > minAngle)
            {
                // Horizontal run of the slanted edge at the top. Example: height 100, offset 50
                // and width 100 give angle 67.5, tan about 2.414 and topOffset = 50 - 41.4 = 8.6,
                // so the top-left corner is 8.6 px in from the right edge.
                topOffset = offset - imageHeight / (float)Math.Tan(radians);
                PointF topRight = new PointF(imageWidth, 0);
                PointF topLeft = new PointF(imageWidth - topOffset, 0);
                basePolygon = new PointF[]
                {
                    bottomLeft,
                    bottomRight,
                    topRight,
                    topLeft
                };
                foldPolygon = new PointF[]
                {
                    new PointF(-offset, 0),
                    new PointF(0, 0),
                    new PointF(topOffset - offset, -imageHeight),
                    new PointF(-offset, -imageHeight)
                };
            }
            else
            {
                // In the triangle case the slanted edge rises offset * tan(angle) from the
                // bottom-right corner instead of reaching the top.
                float rise = offset * (float)Math.Tan(radians);
                PointF topRight = new PointF(imageWidth, imageHeight - rise);
                basePolygon = new PointF[]
                {
                    bottomLeft,
                    bottomRight,
                    topRight
                };
                foldPolygon = new PointF[]
                {
                    new PointF(-offset, 0),
                    new PointF(0, 0),
                    new PointF(-offset, -rise)
                };
            }
            int direction = 1;
            PointF pivot = bottomLeft;
            if (flip)
            {
                // Mode 1 of MirrorPoints reflects across a vertical line, so the strip moves to
                // the left edge. The fold is mirrored and shifted to match, the rotation direction
                // reverses, and the pivot moves to (offset, height).
                basePolygon = MirrorPoints(basePolygon, new PointF(imageWidth / 2f, imageHeight), 1);
                foldPolygon = MirrorPoints(foldPolygon, new PointF(-imageWidth / 2f + offset, -imageHeight), 1);
                PointF shift = new PointF(imageWidth - 2f * offset, 0);
                foldPolygon = TranslatePoints(foldPolygon, shift);
                direction *= -1;
                pivot = new PointF(offset, imageHeight);
            }
            // Drawing happens on a copy from Image.Clone, so the input image is unchanged and the
            // caller owns the result.
            Image result = image.Clone() as Image;
            Graphics graphics = Graphics.FromImage(result);
            TextureBrush textureBrush = new TextureBrush(texture);
            SolidBrush solidBrush = new SolidBrush(backColor);
            graphics.FillPolygon(textureBrush, basePolygon);
            graphics.TranslateTransform(pivot.X, pivot.Y);
            // The transform is set after the base polygon is filled, so only the fold polygon is
            // drawn in pivot-relative, rotated coordinates.
            graphics.RotateTransform(direction * (180 - 2 * angle));
            graphics.FillPolygon(solidBrush, foldPolygon);
            textureBrush.Dispose();
            solidBrush.Dispose();
            graphics.Dispose();
            return result;
        }

        /// <summary>
        /// 用伪3D翻转图片特效 ///垂直方向翻转
        /// </summary>
        /// <param name="image">图片原始1</param>
        /// <param name="texture">图片原始2</param>
        /// <param name="offset">实际位移x</param>
        /// <param name="width">宽度</param>
        /// <param name="minAngle">允许最小角度</param>
        /// <param name="flip">方向</param>
        /// <returns>3D图片</returns>
        public static Image DrawSlantedTextureBanner(Image image, Image texture, float offset, float width, float minAngle, bool flip = true)
        {
            // Uses the same geometry as DrawSlantedColorBanner. The difference is that the fold is
            // filled with half of texture rather than a solid color.
            float imageHeight = image.Height;
            float imageWidth = image.Width;
            float angle = 45 + 45 * offset / width;
            float radians = (float)(angle * Math.PI / 180.0);
            float topOffset = 0;
            PointF bottomLeft = new PointF(imageWidth - offset, imageHeight);
            PointF bottomRight = new PointF(imageWidth, imageHeight);
            PointF[] basePolygon;
            PointF[] foldPolygon;
            if (angle > minAngle)
            {
                topOffset = offset - imageHeight / (float)Math.Tan(radians);
                PointF topRight = new PointF(imageWidth, 0);
                PointF topLeft = new PointF(imageWidth - topOffset, 0);
                basePolygon = new PointF[]
                {
                    bottomLeft,
                    bottomRight,
                    topRight,
                    topLeft
                };
                foldPolygon = new PointF[]
                {
                    new PointF(-offset, 0),
                    new PointF(0, 0),
                    new PointF(topOffset - offset, -imageHeight),
                    new PointF(-offset, -imageHeight)
                };
            }
            else
            {
                float rise = offset * (float)Math.Tan(radians);
                PointF topRight = new PointF(imageWidth, imageHeight - rise);
                basePolygon = new PointF[]
                {
                    bottomLeft,
                    bottomRight,
                    topRight
                };
                foldPolygon = new PointF[]
                {
                    new PointF(-offset, 0),
                    new PointF(0, 0),
                    new PointF(-offset, -rise)
                };
            }
            int direction = 1;
            PointF pivot = bottomLeft;
            if (flip)
            {
                basePolygon = MirrorPoints(basePolygon, new PointF(imageWidth / 2f, imageHeight), 1);
                foldPolygon = MirrorPoints(foldPolygon, new PointF(-imageWidth / 2f + offset, -imageHeight), 1);
                PointF shift = new PointF(imageWidth - 2f * offset, 0);
                foldPolygon = TranslatePoints(foldPolygon, shift);
                direction *= -1;
                pivot = new PointF(offset, imageHeight);
            }
            Image result = image.Clone() as Image;
            // With flip the fold uses the right half of the texture, starting at width / 2 and
            // taking width - width / 2 so an odd width loses no column. Otherwise it uses the left
            // width / 2 columns. Example: width 101 gives columns 50 to 100 (51 wide) or 0 to 49
            // (50 wide).
            Image half = flip ? CropImage(texture, new Rectangle((int)imageWidth / 2, 0, (int)imageWidth - (int)imageWidth / 2, (int)imageHeight)) : CropImage(texture, new Rectangle(0, 0, (int)imageWidth / 2, (int)imageHeight));
            Graphics graphics = Graphics.FromImage(result);
            TextureBrush textureBrush = new TextureBrush(texture);
            TextureBrush halfBrush = new TextureBrush(half);
            graphics.FillPolygon(textureBrush, basePolygon);
            graphics.TranslateTransform(pivot.X, pivot.Y);
            graphics.RotateTransform(direction * (180 - 2 * angle));
            graphics.FillPolygon(halfBrush, foldPolygon);
            textureBrush.Dispose();
            halfBrush.Dispose();
            graphics.Dispose();
            // The half image is disposed only after its brush has been used and disposed.
            half.Dispose();
            return result;
        }
        /// <summary>
        /// 平移点数组
        /// </summary>
        public static PointF[] TranslatePoints(PointF[] points, PointF offset)
        {
            // Returns a new array, so the input points are not changed.
            PointF[] array = new PointF[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                array[i] = TranslatePoint(points[i], offset);
            }
            return array;
        }
        /// <summary>
        /// 平移点
        /// </summary>
        public static PointF TranslatePoint(PointF point, PointF offset)
        {
            return new PointF(point.X + offset.X, point.Y + offset.Y);
        }
        /// <summary>
        /// 关于线对称点数组
        /// </summary>
        public static PointF[] MirrorPoints(PointF[] points, PointF center, int mode)
        {
            // mode 0 reflects across the horizontal line y = center.Y, mode 1 across the vertical
            // line x = center.X, and any other value through the point center itself. Example:
            // mode 1 with center.X 50 maps x 20 to 80. The result is a new array.
            PointF[] array = new PointF[points.Length];
            float x = center.X;
            float y = center.Y;
            for (int i = 0; i < points.Length; i++)
            {
                float pointX = points[i].X;
                float pointY = points[i].Y;
                if (mode == 0)
                {
                    pointY = 2f * y - pointY;
                }
                else if (mode == 1)
                {
                    pointX = 2f * x - pointX;
                }
                else
                {
                    pointX = 2f * x - pointX;
                    pointY = 2f * y - pointY;
                }
                array[i] = new PointF(pointX, pointY);
            }
            return array;
        }
        /// <summary>
        /// 绕中心点旋转点数组
        /// </summary>
        public static PointF[] RotatePoints(PointF[] points, PointF center, float angle)
        {
            // Unlike TranslatePoints and MirrorPoints, this overwrites the caller's array in place
            // and returns that same array.
            for (int i = 0; i < points.Length; i++)
            {
                points[i] = RotatePoint(points[i], center, angle);
            }
            return points;
        }
        /// <summary>
        /// 绕中心点旋转点
        /// </summary>
        public static PointF RotatePoint(PointF point, PointF center, float angle)
        {
            // angle is in radians here, not in degrees as for GDI+ transforms. With y pointing
            // down, a positive angle turns clockwise on screen: (10,0) about (0,0) by π/2 lands at
            // about (0,10).
            float x = center.X + ((point.X - center.X) * (float)Math.Cos(angle) - (point.Y - center.Y) * (float)Math.Sin(angle));
            float y = center.Y + ((point.X - center.X) * (float)Math.Sin(angle) + (point.Y - center.Y) * (float)Math.Cos(angle));
            return new PointF(x, y);
        }

        public static GraphicsPath CreateRoundedRectanglePath(
            float x,
            float y,
            float width,
            float height,
            float radiusX,
            float radiusY)
        {
            // Corner arcs are added clockwise, starting top-left at 180 degrees and then
            // top-right, bottom-right and bottom-left, each sweeping 90 degrees. GDI+ joins
            // consecutive arcs in one figure with straight edges, and CloseFigure adds the left
            // edge. The radii are not clamped here; CreateRoundedBox clamps them before calling.
            GraphicsPath graphicsPath = new GraphicsPath();
            if (radiusX <= 0f || radiusY <= 0f)
            {
                graphicsPath.AddRectangle(new RectangleF(x, y, width, height));
                return graphicsPath;
            }
            float diameterX = radiusX * 2f;
            float diameterY = radiusY * 2f;
            RectangleF rect = new RectangleF(x, y, diameterX, diameterY);
            graphicsPath.AddArc(rect, 180f, 90f);
            // One rectangle is moved from corner to corner. For x 0, y 0, width 100, height 50 and
            // radius 10, the arc boxes are at (0,0), (80,0), (80,30) and (0,30), each 20x20.
            rect.X = x + width - diameterX;
            graphicsPath.AddArc(rect, 270f, 90f);
            rect.Y = y + height - diameterY;
            graphicsPath.AddArc(rect, 0f, 90f);
            rect.X = x;
            graphicsPath.AddArc(rect, 90f, 90f);
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public static GraphicsPath CreateRoundedRectangleCorners(Rectangle bounds, int radius, bool topLeft = true, bool topRight = true, bool bottomRight = true,
            bool bottomLeft = true)
        {
            // A radius of zero gives the plain rectangle. Otherwise each corner flag chooses an
            // arc or a zero-length line at the exact corner point. GDI+ joins that point to its
            // neighbours, so a disabled corner comes out square.
            int diameter = radius * 2;
            Size size = new Size(diameter, diameter);
            Rectangle rect = new Rectangle(bounds.Location, size);
            GraphicsPath graphicsPath = new GraphicsPath();
            if (radius == 0)
            {
                graphicsPath.AddRectangle(bounds);
                return graphicsPath;
            }
            if (topLeft) graphicsPath.AddArc(rect, 180, 90);
            else graphicsPath.AddLine(new Point(bounds.Left, bounds.Top), new Point(bounds.Left, bounds.Top));
            // Rectangle.Right is Left + Width, so bounds (0,0,99,49) with radius 4 places the
            // top-right arc box at x 91.
            rect.X = bounds.Right - diameter;
            if (topRight) graphicsPath.AddArc(rect, 270, 90);
            else graphicsPath.AddLine(new Point(bounds.Left + bounds.Width, bounds.Top), new Point(bounds.Left + bounds.Width, bounds.Top));
            rect.Y = bounds.Bottom - diameter;
            if (bottomRight) graphicsPath.AddArc(rect, 0, 90);
            else graphicsPath.AddLine(new Point(bounds.Left + bounds.Width, bounds.Top + bounds.Height), new Point(bounds.Left + bounds.Width, bounds.Top + bounds.Height));
            rect.X = bounds.Left;
            if (bottomLeft) graphicsPath.AddArc(rect, 90, 90);
            else graphicsPath.AddLine(new Point(bounds.Left, bounds.Top + bounds.Height), new Point(bounds.Left, bounds.Top + bounds.Height));
            graphicsPath.CloseFigure();
            return graphicsPath;
        }

        public static Image ReplaceColor(Image image, Color oldColor, Color newColor)
        {
            return ReplaceColors(image, new Color[] { oldColor }, new Color[] { newColor });
        }

        /// <summary>
        /// Pixels that exactly match an old color, alpha included, are replaced during DrawImage
        /// through the remap table. newColors is indexed by the same positions, so it must hold at
        /// least as many entries as oldColors. The result is a new Bitmap.
        /// </summary>
        public static Image ReplaceColors(Image image, Color[] oldColors, Color[] newColors)
        {
            Bitmap bitmap = new Bitmap(image.Width, image.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            int count = oldColors.Length;
            ColorMap[] array = new ColorMap[oldColors.Length];
            for (int i = 0; i < count; i++)
            {
                ColorMap colorMap = new ColorMap();
                colorMap.OldColor = oldColors[i];
                colorMap.NewColor = newColors[i];
                array[i] = colorMap;
            }
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetRemapTable(array);
            Rectangle destRect = new Rectangle(0, 0, image.Width, image.Height);
            graphics.DrawImage(image, destRect, 0, 0, destRect.Width, destRect.Height, GraphicsUnit.Pixel, imageAttributes);
            graphics.Dispose();
            imageAttributes.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Compares only the four channel values. Color.Equals also compares whether a color is
        /// named, so Color.Red and Color.FromArgb(255,255,0,0) are unequal there but equal here.
        /// </summary>
        public static bool ColorsEqual(Color first, Color second)
        {
            return first.R == second.R && first.G == second.G && first.B == second.B && first.A == second.A;
        }

        public static Image CreateTextBadge(
            string text,
            Size size,
            Font font,
            Color foreColor,
            Color backColor,
            bool bordered = false,
            int radius = 4,
            int borderWidth = 2,
            Color? borderColor = null)
        {
            // rectangle is one pixel smaller than the bitmap so an outline drawn on it stays
            // inside. Example: size 60x20 with borderWidth 2 fills the inner (2,2,56,16) and draws
            // the rounded border on (0,0,59,19), with an inset pen in DarkOrange unless
            // borderColor is given.
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            Rectangle rectangle = new Rectangle(0, 0, size.Width - 1, size.Height - 1);
            SolidBrush solidBrush = new SolidBrush(backColor);
            if (bordered)
            {
                Rectangle inner = new Rectangle(borderWidth, borderWidth, size.Width - 2 * borderWidth, size.Height - 2 * borderWidth);
                graphics.FillRectangle(solidBrush, inner);
                GraphicsPath graphicsPath = CreateRoundedRectangleCorners(rectangle, radius, true, true, true, true);
                Pen pen = new Pen(borderColor ?? Color.DarkOrange);
                pen.Width = borderWidth;
                pen.Alignment = PenAlignment.Inset;
                graphics.DrawPath(pen, graphicsPath);
                pen.Dispose();
            }
            else
            {
                graphics.FillRectangle(solidBrush, rectangle);
            }
            solidBrush.Dispose();
            // The text is drawn last, centered in both directions with GDI TextRenderer over the
            // badge, so it sits on top of both the fill and the border.
            TextRenderer.DrawText(graphics, text, font, rectangle, foreColor, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// Returns 2 * sides points, the start and end of each side in turn, so each consecutive
        /// pair is one segment. Example: 4 sides, radius 10, center (0,0) and start 0 give
        /// (10,0),(0,10), then (0,10),(-10,0) and so on, up to rounding. With y pointing down, 90
        /// degrees lies below the center.
        /// </summary>
        public static List<PointF> CreatePolygonPoints(
            float radius,
            float centerX,
            float centerY,
            int sides,
            float startAngle = 0f)
        {
            List<PointF> list = new List<PointF>();
            float step = 360f / sides;
            float current = startAngle;
            for (int i = 0; i < sides; i++)
            {
                float startRadians = Convert.ToSingle(current * Math.PI / 180.0);
                // The end angle is wrapped into 0 to 360 degrees. The start angle is not, because
                // current keeps growing from startAngle.
                float endRadians = Convert.ToSingle((current + step) % 360.0 * Math.PI / 180.0);
                float x = radius * Convert.ToSingle(Math.Cos(startRadians)) + centerX;
                float y = radius * Convert.ToSingle(Math.Sin(startRadians)) + centerY;
                float x2 = radius * Convert.ToSingle(Math.Cos(endRadians)) + centerX;
                float y2 = radius * Convert.ToSingle(Math.Sin(endRadians)) + centerY;
                current += step;
                list.Add(new PointF(x, y));
                list.Add(new PointF(x2, y2));
            }
            return list;
        }

        public static SizeF MeasureStringSize(
            string text,
            Font font,
            int extraWidth = 0,
            int extraHeight = 0)
        {
            Bitmap bitmap = new Bitmap(2, 2);
            Graphics graphics = Graphics.FromImage(bitmap);
            // StringFormat.GenericTypographic leaves out the padding that MeasureString adds by
            // default, so the size is tight, and the caller can add room through extraWidth and
            // extraHeight.
            SizeF sizeF = graphics.MeasureString(text, font, new PointF(0f, 0f), StringFormat.GenericTypographic);
            sizeF = new SizeF(sizeF.Width + extraWidth, sizeF.Height + extraHeight);
            graphics.Dispose();
            bitmap.Dispose();
            return sizeF;
        }

        /// <summary>
        /// 计算Label标签中文字的大小
        /// </summary>
        /// <param name="text">Label控件上的文字</param>
        /// <param name="font">该文字的字体和样式</param>
        /// <param name="proposedSize">可用区域大小</param>
        public static Size MeasureTextWrapped(string text, Font font, Size proposedSize)
        {
            // WordBreak wraps the text at the proposed width, so the returned height grows with
            // the number of wrapped lines.
            return TextRenderer.MeasureText(text, font, proposedSize, TextFormatFlags.WordBreak);
        }

        /// <summary>
        /// Splits argument text on commas and spaces. Items that match the StringTable regex are
        /// split on '.' and rebuilt with the GetText17 separator. Three parts p0, p1 and p2 become
        /// two tokens: p0 joined to p1 by the separator, and the separator followed by p2. A
        /// matching item with no '.' yields one part, the inner loop adds nothing and the item is
        /// dropped.
        /// </summary>
        private static string[] SplitNumbers(string text)
        {
            string[] source = text.Split(new char[]
            {
                ',',
                ' '
            }, StringSplitOptions.RemoveEmptyEntries);
            List<string> result = new List<string>();
            Regex regex = new Regex(StringTable.GetText58());

            foreach (string item in source)
            {
                if (item.Length != 0)
                {
                    if (regex.IsMatch(item))
                    {
                        string[] parts = item.Split(new char[]
                        {
                        '.'
                        });
                        for (int j = 1; j < parts.Length; j++)
                        {
                            if (j == 1)
                            {
                                result.Add(parts[0] + StringTable.GetText17() + parts[1]);
                            }
                            else
                            {
                                result.Add(StringTable.GetText17() + parts[j]);
                            }
                        }
                    }
                    else
                    {
                        result.Add(item);
                    }
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Maps a command letter, in either case, to the number of values one use of it takes; z
        /// and any unknown letter take 0.
        /// </summary>
        private static int GetArgumentCount(string command)
        {
            switch (command.ToLower())
            {
                case "m":
                    return 2;
                case "z":
                    return 0;
                case "l":
                    return 2;
                case "h":
                    return 1;
                case "v":
                    return 1;
                case "q":
                    return 4;
                case "c":
                    return 6;
                case "s":
                    return 4;
                case "t":
                    return 2;
                case "a":
                    return 7;
                default:
                    return 0;
            }
        }
        /// <summary>
        /// Cuts a run of values into one entry per argumentCount values, all under the same
        /// command. Example: a two-value command with [1,2,3,4] yields entries [1,2] and [3,4].
        /// Leftover values are dropped, so five values make only two entries.
        /// </summary>
        private static List<KeyValuePair<string, float[]>> ExpandCommand(string command, List<float> values)
        {
            List<KeyValuePair<string, float[]>> list = new List<KeyValuePair<string, float[]>>();
            int argumentCount = GetArgumentCount(command);
            int count = values.Count;
            // An uppercase first letter marks absolute coordinates, and the flag selects which
            // StringTable command replaces the original after the first group.
            bool isAbsolute = !char.IsLower(command[0]);
            // When the lowered command equals the GetText59 string and there are more values than
            // one group, the first group keeps the original command. The rest are relabelled with
            // GetText61 (absolute) or GetText60 (relative) and regrouped in pairs.
            if (command.ToLower().Equals(StringTable.GetText59()) && count > argumentCount)
            {
                list.Add(new KeyValuePair<string, float[]>(command, values.GetRange(0, argumentCount).ToArray()));
                values = values.GetRange(argumentCount, count - argumentCount);
                command = isAbsolute ? StringTable.GetText61() : StringTable.GetText60();
                count = values.Count;
                argumentCount = 2;
            }
            for (int i = 0; i < count / argumentCount; i++)
            {
                float[] value = values.GetRange(i * argumentCount, argumentCount).ToArray();
                list.Add(new KeyValuePair<string, float[]>(command, value));
            }
            return list;
        }
        /// <summary>
        /// A regex from StringTable, matched case-insensitively after one StringTable substring is
        /// replaced by another, yields the command in group 1 and its argument text in group 2. The
        /// commands are expanded into a flat list, which is then replayed onto a GraphicsPath while
        /// the current point, subpath start and last control point are tracked.
        /// </summary>
        public static GraphicsPath ParseSvgPath(string pathData)
        {
            List<KeyValuePair<string, float[]>> list = new List<KeyValuePair<string, float[]>>();
            Regex regex = new Regex(StringTable.GetText62(), RegexOptions.IgnoreCase);
            foreach (Match match in regex.Matches(pathData.Replace(StringTable.GetText12(), StringTable.GetText63())))
            {
                string key = match.Groups[1].Value;
                string text = match.Groups[2].Value.Trim();
                // A command with no argument text, such as a close, becomes an entry with an empty
                // array.
                if (text.Length == 0)
                {
                    list.Add(new KeyValuePair<string, float[]>(key, new float[0]));
                }
                else
                {
                    List<float> values = new List<float>();
                    try
                    {
                        // Convert.ToSingle parses with the current culture's number format. A
                        // failure leaves values as the empty list built above, because the
                        // exception is swallowed.
                        values = (from n in SplitNumbers(text)
                                  select Convert.ToSingle(n)).ToList<float>();
                    }
                    catch (Exception)
                    {
                    }
                    list.AddRange(ExpandCommand(key, values));
                }
            }
            GraphicsPath graphicsPath = new GraphicsPath();
            // currentX/Y is the pen position, startX/Y the start of the current subpath that Z
            // returns to, and control2X/Y the last second control point. S, s, T and t reflect
            // control2X/Y whichever curve set it last, and it is zero before any curve.
            float currentX = 0f;
            float currentY = 0f;
            float startX = 0f;
            float startY = 0f;
            float endX = 0f;
            float endY = 0f;
            float control1X = 0f;
            float control1Y = 0f;
            float control2X = 0f;
            float control2Y = 0f;
            List<PointF> points;
            foreach (KeyValuePair<string, float[]> keyValuePair in list)
            {
                float[] value = keyValuePair.Value;
                switch (keyValuePair.Key)
                {
                    case "M":
                        // StartFigure keeps the new subpath from being joined to the previous one.
                        // The move itself draws nothing and only sets the current and start
                        // points.
                        graphicsPath.StartFigure();
                        startX = value[0];
                        startY = value[1];
                        currentX = startX;
                        currentY = startY;
                        break;
                    // The relative move adds the offset to the current point, which is (0,0) for
                    // the first command.
                    case "m":
                        graphicsPath.StartFigure();
                        startX = value[0] + currentX;
                        startY = value[1] + currentY;
                        currentX = startX;
                        currentY = startY;
                        break;
                    case "Z":
                    case "z":
                        // CloseFigure adds the closing edge back to the figure's first point, and
                        // the pen position returns to the subpath start for the next command.
                        graphicsPath.CloseFigure();
                        currentX = startX;
                        currentY = startY;
                        break;
                    case "L":
                        endX = value[0];
                        endY = value[1];
                        graphicsPath.AddLine(currentX, currentY, endX, endY);
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "l":
                        endX = value[0] + currentX;
                        endY = value[1] + currentY;
                        graphicsPath.AddLine(currentX, currentY, endX, endY);
                        currentX = endX;
                        currentY = endY;
                        break;
                    // Horizontal and vertical lines change a single coordinate and keep the other
                    // from the current point.
                    case "H":
                        endX = value[0];
                        graphicsPath.AddLine(currentX, currentY, endX, currentY);
                        currentX = endX;
                        break;
                    case "h":
                        endX = value[0] + currentX;
                        graphicsPath.AddLine(currentX, currentY, endX, currentY);
                        currentX = endX;
                        break;
                    case "V":
                        endY = value[0];
                        graphicsPath.AddLine(currentX, currentY, currentX, endY);
                        currentY = endY;
                        break;
                    case "v":
                        endY = value[0] + currentY;
                        graphicsPath.AddLine(currentX, currentY, currentX, endY);
                        currentY = endY;
                        break;
                    // GDI+ has no quadratic Bézier, so one is raised to a cubic whose control
                    // points lie two thirds of the way from each end toward the quadratic control.
                    // Example: current (0,0), control (30,60) and end (90,0) give cubic controls
                    // (20,40) and (50,40).
                    case "Q":
                        control1X = value[0];
                        control1Y = value[1];
                        // The quadratic control is also stored as control2 so that a following T
                        // or t reflects it.
                        control2X = control1X;
                        control2Y = control1Y;
                        endX = value[2];
                        endY = value[3];
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(currentX + (control1X - currentX) * 2f / 3f, currentY + (control1Y - currentY) * 2f / 3f));
                        points.Add(new PointF(endX + (control2X - endX) * 2f / 3f, endY + (control2Y - endY) * 2f / 3f));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "q":
                        control1X = value[0] + currentX;
                        control1Y = value[1] + currentY;
                        control2X = control1X;
                        control2Y = control1Y;
                        endX = value[2] + currentX;
                        endY = value[3] + currentY;
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(currentX + (control1X - currentX) * 2f / 3f, currentY + (control1Y - currentY) * 2f / 3f));
                        points.Add(new PointF(endX + (control2X - endX) * 2f / 3f, endY + (control2Y - endY) * 2f / 3f));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "C":
                        control1X = value[0];
                        control1Y = value[1];
                        control2X = value[2];
                        control2Y = value[3];
                        endX = value[4];
                        endY = value[5];
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(control1X, control1Y));
                        points.Add(new PointF(control2X, control2Y));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "c":
                        control1X = value[0] + currentX;
                        control1Y = value[1] + currentY;
                        control2X = value[2] + currentX;
                        control2Y = value[3] + currentY;
                        endX = value[4] + currentX;
                        endY = value[5] + currentY;
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(control1X, control1Y));
                        points.Add(new PointF(control2X, control2Y));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "S":
                        // The first control point is the previous second control reflected through
                        // the current point. Example: current (10,10) with previous control2 (5,0)
                        // gives (15,20).
                        control1X = currentX * 2f - control2X;
                        control1Y = currentY * 2f - control2Y;
                        control2X = value[0];
                        control2Y = value[1];
                        endX = value[2];
                        endY = value[3];
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(control1X, control1Y));
                        points.Add(new PointF(control2X, control2Y));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    case "s":
                        control1X = currentX * 2f - control2X;
                        control1Y = currentY * 2f - control2Y;
                        // In relative form both the new control and the end are offsets from the
                        // current point taken before it moves.
                        control2X = value[0] + currentX;
                        control2Y = value[1] + currentY;
                        endX = value[2] + currentX;
                        endY = value[3] + currentY;
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(control1X, control1Y));
                        points.Add(new PointF(control2X, control2Y));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    // T and t share one case. The reflected point becomes the single quadratic
                    // control and is converted to a cubic in the same way as Q.
                    case "T":
                    case "t":
                        control1X = currentX * 2f - control2X;
                        control1Y = currentY * 2f - control2Y;
                        control2X = control1X;
                        control2Y = control1Y;
                        // The ternary adds the current point only for lowercase t, which makes the
                        // end point relative.
                        endX = value[0] + (keyValuePair.Key == "t" ? currentX : 0f);
                        endY = value[1] + (keyValuePair.Key == "t" ? currentY : 0f);
                        points = new List<PointF>();
                        points.Add(new PointF(currentX, currentY));
                        points.Add(new PointF(currentX + (control1X - currentX) * 2f / 3f, currentY + (control1Y - currentY) * 2f / 3f));
                        points.Add(new PointF(endX + (control2X - endX) * 2f / 3f, endY + (control2Y - endY) * 2f / 3f));
                        points.Add(new PointF(endX, endY));
                        graphicsPath.AddBeziers(points.ToArray());
                        currentX = endX;
                        currentY = endY;
                        break;
                    // Arc values are rx, ry, x-axis rotation in degrees, the large-arc flag, the
                    // sweep flag and the end point. Any nonzero flag counts as true.
                    case "A":
                    case "a":
                        endX = value[5] + (keyValuePair.Key == "a" ? currentX : 0f);
                        endY = value[6] + (keyValuePair.Key == "a" ? currentY : 0f);
                        AddSvgArc(graphicsPath, currentX, currentY, value[0], value[1], value[2], value[3] != 0f, value[4] != 0f, endX, endY);
                        currentX = endX;
                        currentY = endY;
                        break;
                }
            }
            return graphicsPath;
        }

        // An SVG elliptical arc from (x1, y1) to (x2, y2), turned to its centre form (SVG 1.1, appendix F.6.5).
        private static void AddSvgArc(GraphicsPath path, float x1, float y1, float rx, float ry, float angle, bool largeArc, bool sweep, float x2, float y2)
        {
            // A zero radius cannot form an ellipse, so the segment falls back to a straight line
            // to the end point.
            if (rx == 0f || ry == 0f)
            {
                path.AddLine(x1, y1, x2, y2);
                return;
            }
            double phi = angle * Math.PI / 180.0;
            double cos = Math.Cos(phi);
            double sin = Math.Sin(phi);
            // Half the chord between the endpoints, turned into the ellipse's unrotated frame. The
            // center is solved in that frame, where the ellipse axes line up with x and y.
            double dx = (x1 - x2) / 2.0;
            double dy = (y1 - y2) / 2.0;
            double x1p = cos * dx + sin * dy;
            double y1p = -sin * dx + cos * dy;
            double rxAbs = Math.Abs(rx);
            double ryAbs = Math.Abs(ry);
            // lambda above 1 means the radii are too small to reach both endpoints, so both are
            // scaled by sqrt(lambda) until they just fit. Example: endpoints (0,0) and (100,0)
            // with rx = ry = 10 give x1p -50 and lambda 25, so the radii grow to 50.
            double lambda = x1p * x1p / (rxAbs * rxAbs) + y1p * y1p / (ryAbs * ryAbs);
            if (lambda > 1.0)
            {
                rxAbs *= Math.Sqrt(lambda);
                ryAbs *= Math.Sqrt(lambda);
            }
            double denominator = rxAbs * rxAbs * y1p * y1p + ryAbs * ryAbs * x1p * x1p;
            // Clamping at zero keeps a slightly negative rounding result out of Math.Sqrt. In the
            // example above the numerator is exactly 0, so the center is the chord midpoint
            // (50,0). When the two flags are equal, the sign selects the other of the two possible
            // centers.
            double factor = Math.Sqrt(Math.Max(0.0, (rxAbs * rxAbs * ryAbs * ryAbs - denominator) / denominator)) * (largeArc == sweep ? -1.0 : 1.0);
            double cxp = factor * rxAbs * y1p / ryAbs;
            double cyp = -factor * ryAbs * x1p / rxAbs;
            // The center is rotated back by the axis angle and shifted by the chord midpoint to
            // return to path coordinates.
            float cx = (float)(cos * cxp - sin * cyp + (x1 + x2) / 2.0);
            float cy = (float)(sin * cxp + cos * cyp + (y1 + y2) / 2.0);
            // GDI+ measures the angles of an elliptical arc to the points themselves
            double start = Math.Atan2(y1p - cyp, x1p - cxp);
            // Math.Atan2 gives values in (-π, π], so delta is corrected to match the sweep flag.
            // Sweep needs a positive delta, which is clockwise in y-down coordinates, and no sweep
            // needs a negative one. Example: start π and end 0 give delta -π, and with sweep it
            // becomes +π.
            double delta = Math.Atan2(-y1p - cyp, -x1p - cxp) - start;
            if (sweep && delta < 0.0)
            {
                delta += 2.0 * Math.PI;
            }
            else if (!sweep && delta > 0.0)
            {
                delta -= 2.0 * Math.PI;
            }
            using (GraphicsPath arc = new GraphicsPath())
            using (Matrix rotation = new Matrix())
            {
                // The arc is built on the axis-aligned ellipse and then rotated by angle degrees
                // about the center. AddPath with connect true joins it to the end of the previous
                // segment.
                arc.AddArc(cx - (float)rxAbs, cy - (float)ryAbs, 2f * (float)rxAbs, 2f * (float)ryAbs, (float)(start * 180.0 / Math.PI), (float)(delta * 180.0 / Math.PI));
                rotation.RotateAt(angle, new PointF(cx, cy));
                arc.Transform(rotation);
                path.AddPath(arc, true);
            }
        }

        /// <summary>
        /// 图片转Base64
        /// </summary>
        /// <param name="image">图片</param>
        /// <param name="withPrefix">是否加上数据前缀</param>
        /// <returns> Base64字符串</returns>
        public static string ImageToBase64(Image image, bool withPrefix = true)
        {
            // The image is always re-encoded as PNG through a Bitmap copy, whatever its source
            // format. With withPrefix the Base64 text is inserted into the StringTable format
            // string.
            MemoryStream memoryStream = new MemoryStream();
            Bitmap bitmap = new Bitmap(image);
            bitmap.Save(memoryStream, ImageFormat.Png);
            string base64 = Convert.ToBase64String(memoryStream.ToArray());
            bitmap.Dispose();
            memoryStream.Dispose();
            return (withPrefix ? string.Format(StringTable.GetText64(), base64) : base64);
        }

        /// <summary>
        /// Base64转图片
        /// </summary>
        /// <param name="base64">图片Base64字符串</param>
        /// <returns> 图片</returns>
        public static Image Base64ToImage(string base64)
        {
            // Convert.FromBase64String throws FormatException for malformed input. The
            // MemoryStream stays open because the image returned by Image.FromStream keeps reading
            // from it.
            MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(base64));
            return Image.FromStream(memoryStream);
        }
        /// <summary>
        /// 颜色加深指定值
        /// </summary>
        /// <param name="color">原始Color值</param>
        /// <param name="factor">变暗级别（0.0~1.0），推荐0.8</param>
        /// <returns>Color值</returns>
        public static Color DarkenColor(Color color, float factor)
        {
            // Multiplies each color channel by factor and keeps alpha. Example: factor 0.8 turns
            // 200 into 160. A factor above 1 brightens, with the cap at 255, and a negative factor
            // produces negative channels, which Color.FromArgb rejects.
            byte alpha = color.A;
            int r = (int)(color.R * factor);
            int g = (int)(color.G * factor);
            int b = (int)(color.B * factor);
            return Color.FromArgb(alpha, Math.Min(r, 255), Math.Min(g, 255), Math.Min(b, 255));
        }
        /// <summary>
        /// 颜色减淡指定值
        /// </summary>
        /// <param name="color">原始Color值</param>
        /// <param name="factor">变亮级别（0.0~1.0），推荐0.2</param>
        /// <returns>Color值</returns>
        public static Color LightenColor(Color color, float factor)
        {
            byte alpha = color.A;
            // Blends each channel toward white as c * (1 - factor) + 255 * factor. Example: factor
            // 0.2 turns 100 into 80 + 51 = 131, and the cast truncates fractions.
            int r = (int)((color.R * (1 - factor)) + (factor * 255));
            int g = (int)((color.G * (1 - factor)) + (factor * 255));
            int b = (int)((color.B * (1 - factor)) + (factor * 255));
            return Color.FromArgb(alpha, Math.Min(r, 255), Math.Min(g, 255), Math.Min(b, 255));
        }

        /// <summary>
        /// 平铺图片
        /// </summary>
        /// <param name="image">原始图片</param>
        /// <param name="columns">铺满x轴</param>
        /// <param name="rows">铺满y轴</param>
        /// <returns></returns>
        public static Image TileImage(Image image, int columns, int rows)
        {
            // The output is columns * width by rows * height pixels. Each copy is drawn at an
            // explicit width and height, so tiles stay exactly one source-pixel size each.
            int width = image.Width;
            int height = image.Height;
            int totalWidth = width * columns;
            int totalHeight = height * rows;
            Bitmap bitmap = new Bitmap(totalWidth, totalHeight);
            Graphics graphics = Graphics.FromImage(bitmap);
            for (int i = 0; i < columns; i++)
            {
                for (int j = 0; j < rows; j++)
                {
                    graphics.DrawImage(image, i * width, j * height, width, height);
                }
            }
            graphics.Dispose();
            return bitmap;
        }
        /// <summary>
        /// Draws a tinted copy of the icon scaled to a size x size square. A count of zero or less
        /// returns that tinted icon alone. Otherwise a red circle with the number is drawn in the
        /// top-right quarter, and a count above 10 is shown as a StringTable string instead of
        /// digits.
        /// </summary>
        public static Image CreateBadgeImage(Image icon, int count, int size, Color color)
        {
            Bitmap bitmap = new Bitmap(size, size);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.DrawImage(TintImage(icon, color), new Rectangle(0, 0, size, size), 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel);
            if (count <= 0)
            {
                graphics.Dispose();
                return bitmap;
            }
            // The circle fills the top-right quarter. Example: size 32 gives the rectangle
            // (16,0,16,16), and the font size size / 5 is integer division, so 6.
            Rectangle rectangle = new Rectangle(size / 2, 0, size / 2, size / 2);
            Brush brush = new SolidBrush(Color.Red);
            graphics.FillEllipse(brush, rectangle);
            string text = count.ToString();
            if (count > 10)
            {
                text = StringTable.GetText65();
            }
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            Font font = new Font(StringTable.GetText66(), size / 5, FontStyle.Bold);
            TextRenderer.DrawText(graphics, text, font, rectangle, Color.White, Color.Transparent, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            brush.Dispose();
            graphics.Dispose();
            return bitmap;
        }

        /// <summary>
        /// 绘制 角标
        /// </summary>
        /// <param name="size">图片尺寸</param>
        /// <param name="fillColor">底色</param>
        /// <param name="borderColor">前景/背景顶层颜色</param>
        /// <param name="borderWidth">偏移</param>
        /// <param name="radius">圆角度数</param>
        /// <param name="background">使用背景图</param>
        public static Bitmap CreateRoundedBox(Size size, Color fillColor, Color borderColor, int borderWidth, int radius, Image background)
        {
            // Builds a rounded box in a fixed order: fill, then background image clipped to the
            // shape, then border on top. Colors equal to Color.Empty skip the fill or the border.
            // Color.FromArgb(0,0,0,0) is not equal to Color.Empty under Equals, so a transparent
            // color built that way still goes through drawing.
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // borderWidth / 2 is integer division before the float conversion, so a 3 px border
            // insets the path by 1.
            float inset = borderWidth / 2;
            // The corner radius is clamped to half the smaller side. Example: 40x20 with radius 15
            // gives min(15, min(20, 10)) = 10.
            float cornerRadius = Math.Min(radius, Math.Min(size.Width / 2, size.Height / 2));
            GraphicsPath path = CreateRoundedRectanglePath(inset, inset, size.Width - 2f * inset, size.Height - 2f * inset, cornerRadius, cornerRadius);
            if (!fillColor.Equals(Color.Empty))
            {
                using (Brush brush = new SolidBrush(fillColor))
                {
                    graphics.FillPath(brush, path);
                }
            }
            if (background != null)
            {
                Rectangle dstRect = new Rectangle(0, 0, size.Width, size.Height);
                // Save and Restore remove the clip again after the background is drawn, so the
                // border drawn next is not clipped to the path.
                GraphicsState transState = graphics.Save();
                graphics.SetClip(path, CombineMode.Intersect);
                graphics.DrawImage(background, dstRect);
                graphics.Restore(transState);
            }
            if (!borderColor.Equals(Color.Empty))
            {
                using (Pen pen = new Pen(borderColor))
                {
                    pen.Width = borderWidth;
                    // A centered pen puts half of the border width on each side of the inset path,
                    // which lands the outer edge at the bitmap's border.
                    pen.Alignment = PenAlignment.Center;
                    graphics.DrawPath(pen, path);
                }
            }
            path.Dispose();
            return bitmap;
        }

        /// <summary>
        /// 绘制进度条 
        /// </summary>
        /// <param name="graphics">画布</param>
        /// <param name="bounds">尺寸</param>
        /// <param name="value">当前值</param>
        /// <param name="minimum">最小值</param>
        /// <param name="maximum">最大值</param>
        /// <param name="padding">偏移</param>
        /// <param name="inset">进度条内缩</param>
        /// <param name="backColor">底色</param>
        /// <param name="foreColor">进度条颜色</param>
        /// <param name="startCap">起始点样式</param>
        /// <param name="endCap">终止点样式</param>
        public static void DrawProgressBar(Graphics graphics, Rectangle bounds, int value, int minimum, int maximum, int padding, int inset, Color backColor, Color foreColor, LineCap startCap, LineCap endCap)
        {
            // Draws a track line and a thinner progress line between computed endpoints. Positions
            // come only from bounds.Width, bounds.Height and padding; bounds.X and bounds.Y are
            // not used, so the Graphics origin is taken as the bar's corner.
            int innerWidth = bounds.Width - 2 * padding;
            int innerHeight = bounds.Height - 2 * padding;
            // A bar that is at least as wide as it is tall is drawn horizontally; otherwise it is
            // vertical and fills from the bottom up.
            bool horizontal = innerHeight <= innerWidth;
            float lineWidth = 0f;
            float progressWidth = 0f;
            float startX = 0f;
            float endX = 0f;
            float startY = 0f;
            float endY = 0f;
            float progress = 0f;
            float roundLimit = 0f;
            float arcEdge = 0f;
            float arcStart = 0f;
            float arcSweep = 0f;
            RectangleF rect = default(RectangleF);
            // Anchor caps extend past a line's endpoints, so for them the endpoints are pulled in
            // by a full lineWidth. Other caps pull in by half a lineWidth, except a Flat end cap,
            // which reaches the edge.
            bool startAnchored = startCap.Equals(LineCap.ArrowAnchor) || startCap.Equals(LineCap.DiamondAnchor) || startCap.Equals(LineCap.RoundAnchor) || startCap.Equals(LineCap.SquareAnchor);
            bool endAnchored = endCap.Equals(LineCap.ArrowAnchor) || endCap.Equals(LineCap.DiamondAnchor) || endCap.Equals(LineCap.RoundAnchor) || endCap.Equals(LineCap.SquareAnchor);
            if (horizontal)
            {
                // Integer division gives a track half as thick as the inner size, and the progress
                // pen is 2 * inset thinner. Example: bounds 200x40 with padding 5 gives inner
                // 190x30, lineWidth 15 and, with inset 2, progressWidth 11.
                lineWidth = innerHeight / 2;
                progressWidth = lineWidth - 2 * inset;
                if (startAnchored)
                {
                    startX = padding + lineWidth;
                }
                else
                {
                    startX = padding + lineWidth / 2f;
                }
                if (endAnchored)
                {
                    endX = bounds.Width - padding - lineWidth;
                }
                else if (endCap == LineCap.Flat)
                {
                    endX = bounds.Width - padding;
                }
                else
                {
                    endX = bounds.Width - padding - lineWidth / 2f;
                }
                startY = bounds.Height / 2;
                endY = startY;
                roundLimit = startX + progressWidth;
                // Maps value linearly between the endpoints. Example: RoundAnchor start (startX
                // 20), Flat end (endX 195) and value 50 in 0 to 100 give progress 20 + 175 * 0.5 =
                // 107.5. The division is floating point, so equal minimum and maximum yield
                // infinity or NaN instead of throwing.
                progress = startX + (endX - startX) * (value - minimum) / (maximum - minimum);
                arcEdge = padding + 2 * inset + 2f * (progress - startX);
                rect = new RectangleF(padding + 2 * inset, padding + 2 * inset, 2f * progressWidth, 2f * progressWidth);
                // For small progress with a RoundAnchor start, a circular segment of the round cap
                // is filled instead of a line. Example: startX 20, progressWidth 11, padding 5,
                // inset 2 and progress 22 give arcEdge 13 and acos(7 / 11) of about 50.5 degrees.
                // The arc then starts at 129.5 degrees and sweeps 101 degrees in the rectangle
                // (9,9,22,22).
                float halfAngle = (float)(Math.Acos((startX - arcEdge) / progressWidth) / Math.PI * 180.0);
                arcStart = 180f - halfAngle;
                arcSweep = 2f * halfAngle;
            }
            else
            {
                lineWidth = innerWidth / 2;
                progressWidth = lineWidth - 2 * inset;
                if (startAnchored)
                {
                    startY = bounds.Height - padding - lineWidth;
                }
                else
                {
                    startY = bounds.Height - padding - lineWidth / 2f;
                }
                if (endAnchored)
                {
                    endY = padding + lineWidth;
                }
                else if (endCap == LineCap.Flat)
                {
                    endY = padding;
                }
                else
                {
                    endY = padding + lineWidth / 2f;
                }
                startX = bounds.Width / 2;
                endX = startX;
                roundLimit = startY - progressWidth;
                progress = startY + (endY - startY) * (value - minimum) / (maximum - minimum);
                // The vertical form of the same segment: arcEdge moves up twice as fast as
                // progress, and the arc is centered around 90 degrees.
                arcEdge = startY + progressWidth + 2f * (progress - startY);
                rect = new RectangleF(padding + 2 * inset, startY - progressWidth, 2f * progressWidth, 2f * progressWidth);
                float halfAngle = (float)(Math.Acos((arcEdge - startY) / progressWidth) / Math.PI * 180.0);
                arcStart = 90f - halfAngle;
                arcSweep = 2f * halfAngle;
            }
            Pen pen = new Pen(new SolidBrush(backColor), lineWidth);
            pen.SetLineCap(startCap, endCap, DashCap.Round);
            Pen progressPen = new Pen(new SolidBrush(foreColor), progressWidth);
            progressPen.SetLineCap(startCap, endCap, DashCap.Round);
            graphics.DrawLine(pen, startX, startY, endX, endY);
            // This checks the mapped coordinate, not value - minimum, so any positive mapped
            // position draws something.
            if (progress > 0f)
            {
                // roundLimit is one progress width past the start; while progress has not passed
                // it, the filled segment replaces the line. The vertical bar compares the other
                // way because it grows toward smaller y.
                if (startCap == LineCap.RoundAnchor && ((horizontal && progress < roundLimit) || (!horizontal && progress > roundLimit)))
                {
                    GraphicsPath graphicsPath = new GraphicsPath();
                    graphicsPath.AddArc(rect, arcStart, arcSweep);
                    graphicsPath.CloseFigure();
                    graphics.FillPath(new SolidBrush(foreColor), graphicsPath);
                }
                else if (horizontal)
                {
                    graphics.DrawLine(progressPen, startX, startY, progress, endY);
                }
                else
                {
                    graphics.DrawLine(progressPen, startX, startY, endX, progress);
                }
            }
            pen.Dispose();
            progressPen.Dispose();
        }

        /// <summary>
        /// 截取屏幕
        /// </summary> 
        public static Bitmap CaptureScreenScaled()
        {
            // Builds a bitmap from the primary screen's bounds multiplied by the fixed factor in
            // scale, copies pixels from the screen origin into it and then crops it with
            // TrimTransparentEdges.
            Rectangle rectangle = Screen.PrimaryScreen.Bounds;
            float scale = 2f;
            int width = (int)(rectangle.Width * scale);
            int height = (int)(rectangle.Height * scale);
            Bitmap bitmap = new Bitmap(width, height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                // Clearing to transparent first means any pixel that the copy does not write keeps
                // alpha 0, which is the condition TrimTransparentEdges searches for.
                graphics.Clear(Color.Transparent);
                graphics.CopyFromScreen(0, 0, 0, 0, new Size(width, height));
            }
            // The returned bitmap may be a new, cropped object, in which case the bitmap made here
            // has already been disposed.
            return TrimTransparentEdges(bitmap);
        }

        /// <summary>
        /// 裁掉截屏图中透明的边缘
        /// </summary>
        /// <param name="bitmap">图片</param>
        /// <returns> 截屏图</returns>
        private static Bitmap TrimTransparentEdges(Bitmap bitmap)
        {
            // Searches along the row at a quarter of the height for where alpha first reaches 0 in
            // x, and along the column at a quarter of the width for the same in y. The opaque area
            // is taken to be a block anchored at the top-left. Each search starts at the quarter
            // mark, so only edges beyond it can be found.
            int width = bitmap.Width;
            int height = bitmap.Height;
            int probeX = width / 4;
            int probeY = height / 4;
            int lowX = probeX;
            int lowY = probeY;
            int highX = width;
            int highY = height;
            int midX = lowX;
            int midY = lowY;

            // The loop ends when either range closes or neither midpoint moved since the last
            // pass. Example: a 400-wide bitmap opaque up to x 200 narrows [100,400] down to low
            // 199 and high 200, and highX ends at 200.
            while (lowX < highX && lowY < highY)
            {
                int previousX = midX;
                int previousY = midY;
                midX = (highX + lowX) / 2;
                midY = (highY + lowY) / 2;
                // A transparent midpoint moves the upper bound in; an opaque one moves the lower
                // bound up. This binary search takes about log2 steps per axis instead of a
                // pixel-by-pixel scan.
                if (bitmap.GetPixel(midX, probeY).A == 0)
                {
                    highX = midX;
                }
                else
                {
                    lowX = midX;
                }
                if (bitmap.GetPixel(probeX, midY).A == 0)
                {
                    highY = midY;
                }
                else
                {
                    lowY = midY;
                }
                if (previousX == midX && previousY == midY)
                {
                    break;
                }
            }
            Bitmap result;
            // If neither search found transparency, both bounds are still the full size and the
            // same bitmap object is returned without copying.
            if (highX == width && highY == height)
            {
                result = bitmap;
            }
            else
            {
                // Copies the top-left highX x highY region into a new bitmap and then disposes the
                // original, so callers must use only the returned bitmap.
                Rectangle srcRect = new Rectangle(0, 0, highX, highY);
                Bitmap cropped = new Bitmap(srcRect.Width, srcRect.Height);
                using (Graphics graphics = Graphics.FromImage(cropped))
                {
                    graphics.DrawImage(bitmap, new Rectangle(0, 0, cropped.Width, cropped.Height), srcRect, GraphicsUnit.Pixel);
                }
                bitmap.Dispose();
                result = cropped;
            }
            return result;
        }
    }
}
