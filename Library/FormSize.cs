using System.Drawing;
using System.Windows.Forms;

namespace Library
{
    /// <summary>
    /// Represents a class that controls and manages the size of a Form
    /// </summary>
    public class FormSize
    {
        /// <summary>
        /// Ajuste horizontal del formulario
        /// </summary>
        private FormSizeMode XMode;
        /// <summary>
        /// Factor de ajuste horizontal
        /// </summary>
        private float XFactor;
        /// <summary>
        /// Ajuste vertical del formulario
        /// </summary>
        private FormSizeMode YMode;
        /// <summary>
        /// Factor de ajuste vertical
        /// </summary>
        private float YFactor;
        /// <summary>
        /// Factor de Ratio
        /// </summary>
        private float Ratio;
        /// <summary>
        /// Create a new instance of a form size
        /// </summary>
        public FormSize()
        {
            // The defaults are client-minimum size times 1 on both axes with no aspect correction,
            // so GetSize returns s_min unchanged.
            this.XMode = FormSizeMode.Min;
            this.XFactor = 1;
            this.YMode = FormSizeMode.Min;
            this.YFactor = 1;
            this.Ratio = 0;
        }
        /// <summary>
        /// Create a new instance of a form size
        /// </summary>
        /// <param name="XMode">Horizontal size mode</param>
        /// <param name="XFactor">Horizontal size factor</param>
        /// <param name="YMode">Vertical size mode</param>
        /// <param name="YFactor">Vertical size factor</param>
        public FormSize(FormSizeMode XMode, float XFactor, FormSizeMode YMode, float YFactor)
        {
            this.XMode = XMode;
            this.XFactor = XFactor;
            this.YMode = YMode;
            this.YFactor = YFactor;
            this.Ratio = 0;
        }
        /// <summary>
        /// Create a new instance of a form size
        /// </summary>
        /// <param name="XMode">Horizontal size mode</param>
        /// <param name="XFactor">Horizontal size factor</param>
        /// <param name="YMode">Vertical size mode</param>
        /// <param name="YFactor">Vertical size factor</param>
        /// <param name="Ratio">Width:Height aspect ratio</param>
        public FormSize(FormSizeMode XMode, float XFactor, FormSizeMode YMode, float YFactor, float Ratio)
        {
            this.XMode = XMode;
            this.XFactor = XFactor;
            this.YMode = YMode;
            this.YFactor = YFactor;
            this.Ratio = Ratio;
        }
        /// <summary>
        /// Get the real form size
        /// </summary>
        /// <param name="s_min">Minimum client area size</param>
        /// <param name="s_max">Maximum screen client area size</param>
        /// <returns>Form size</returns>
        public Size GetSize(Size s_min, Size s_max)
        {
            // A mode that is neither Min nor Max leaves that dimension at 0.
            Size s_value = Size.Empty;
            // Get the horizontal size
            switch (this.XMode)
            {
                case FormSizeMode.Min:
                    // The cast truncates toward zero. For example 333 * 1.5 = 499.5 becomes 499.
                    s_value.Width = (int)(s_min.Width * this.XFactor);
                    break;
                case FormSizeMode.Max:
                    s_value.Width = (int)(s_max.Width * this.XFactor);
                    break;
            }
            // Get the vertical size
            switch (this.YMode)
            {
                case FormSizeMode.Min:
                    s_value.Height = (int)(s_min.Height * this.YFactor);
                    break;
                case FormSizeMode.Max:
                    s_value.Height = (int)(s_max.Height * this.YFactor);
                    break;
            }
            // Check if need scale with ratio
            if (this.Ratio != 0f)
            {
                // Vertical and horizontal borders
                int bw = SystemInformation.FrameBorderSize.Width * 2;
                // The height overhead includes the caption while the width overhead does not. For
                // example, with a border of 4 and a caption of 23, bw = 8 and bh = 31.
                int bh = SystemInformation.FrameBorderSize.Height * 2 + SystemInformation.CaptionHeight;
                // Horizontal and vertical factors
                int xval = s_value.Width - bw;
                // Borders are removed so that the ratio applies to the client area only.
                int yval = s_value.Height - bh;
                int xtop = 0;
                int ytop = 0;
                // Get ratio factor
                float cur_ratio = (float)xval / yval;
                // Compare min and current factor
                if (this.Ratio > cur_ratio)
                {
                    xtop = xval;
                    // When the client area is taller than the ratio allows, the width is kept and
                    // the height shrinks. For example, 592x369 with Ratio 2 gives a height of 296,
                    // and 296 + 31 = 327. The size only ever shrinks, never grows.
                    ytop = (int)(xval / this.Ratio);
                }
                else
                {
                    // Otherwise the height is kept and the width shrinks to height times Ratio. If
                    // yval is 0, the float division gives infinity rather than throwing, this
                    // branch runs, and the width becomes 0 plus the borders.
                    xtop = (int)(yval * this.Ratio);
                    ytop = yval;
                }
                // Put in float size
                s_value.Width = xtop + bw;
                s_value.Height = ytop + bh;
            }
            // Return the final size
            return s_value;
        }
    }
}
