using System.Drawing;

namespace TestCentre.Properties
{
    /// <summary>
    /// The program's bitmaps. The artwork is not part of this source tree: each is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        static Bitmap Blank()
        {
            return new Bitmap(32, 32);
        }

        internal static Bitmap arrow_down1 => Blank();
        internal static Bitmap arrow_right1 => Blank();
        internal static Bitmap computer => Blank();
        internal static Bitmap content_title => Blank();
        internal static Bitmap csv_import => Blank();
        internal static Bitmap data_transfer => Blank();
        internal static Bitmap download => Blank();
        internal static Bitmap import => Blank();
        internal static Bitmap instruction => Blank();
        internal static Bitmap link => Blank();
        internal static Bitmap next_arrow => Blank();
        internal static Bitmap nine_keys => Blank();
        internal static Bitmap no_signal => Blank();
        internal static Bitmap number_hash => Blank();
        internal static Bitmap password => Blank();
        internal static Bitmap play => Blank();
        internal static Bitmap previous_arrow => Blank();
        internal static Bitmap signal => Blank();
        internal static Bitmap upload_to_the_cloud => Blank();
        internal static Bitmap user => Blank();
        internal static Bitmap xls_import => Blank();
    }
}
