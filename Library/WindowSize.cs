using System.Windows;

namespace Library
{
    /// <summary>
    /// Represents a class that controls and manages the size of a Window
    /// </summary>
    public class WindowSize
    {
        /// <summary>
        /// Ajuste horizontal de la ventana
        /// </summary>
        private WindowSizeMode XMode;
        /// <summary>
        /// Factor de ajuste horizontal
        /// </summary>
        private double XFactor;
        /// <summary>
        /// Ajuste vertical de la ventana
        /// </summary>
        private WindowSizeMode YMode;
        /// <summary>
        /// Factor de ajuste vertical
        /// </summary>
        private double YFactor;
        /// <summary>
        /// Factor de Ratio
        /// </summary>
        private double Ratio;
        /// <summary>
        /// Create a new instance of a window size
        /// </summary>
        public WindowSize()
        {
            // The defaults return s_min unchanged, as in FormSize.
            this.XMode = WindowSizeMode.Min;
            this.XFactor = 1;
            this.YMode = WindowSizeMode.Min;
            this.YFactor = 1;
            this.Ratio = 0;
        }
        /// <summary>
        /// Create a new instance of a window size
        /// </summary>
        /// <param name="XMode">Horizontal size mode</param>
        /// <param name="XFactor">Horizontal size factor</param>
        /// <param name="YMode">Vertical size mode</param>
        /// <param name="YFactor">Vertical size factor</param>
        public WindowSize(WindowSizeMode XMode, double XFactor, WindowSizeMode YMode, double YFactor)
        {
            this.XMode = XMode;
            this.XFactor = XFactor;
            this.YMode = YMode;
            this.YFactor = YFactor;
            this.Ratio = 0;
        }
        /// <summary>
        /// Create a new instance of a window size
        /// </summary>
        /// <param name="XMode">Horizontal size mode</param>
        /// <param name="XFactor">Horizontal size factor</param>
        /// <param name="YMode">Vertical size mode</param>
        /// <param name="YFactor">Vertical size factor</param>
        /// <param name="Ratio">Width:Height aspect ratio</param>
        public WindowSize(WindowSizeMode XMode, double XFactor, WindowSizeMode YMode, double YFactor, double Ratio)
        {
            this.XMode = XMode;
            this.XFactor = XFactor;
            this.YMode = YMode;
            this.YFactor = YFactor;
            this.Ratio = Ratio;
        }
        /// <summary>
        /// Get the real window size
        /// </summary>
        /// <param name="s_min">Minimum client area size</param>
        /// <param name="s_max">Maximum screen client area size</param>
        /// <returns>Window size</returns>
        public Size GetWinSize(Size s_min, Size s_max)
        {
            // The Width and Height setters of the WPF Size throw on negative values. A negative
            // size or factor therefore throws here instead of producing a value.
            Size s_value = new Size();
            // Get the horizontal size
            switch (this.XMode)
            {
                case WindowSizeMode.Min:
                    // This uses double arithmetic without truncation, unlike the integer FormSize.
                    // For example 333 * 1.5 stays 499.5.
                    s_value.Width = s_min.Width * this.XFactor;
                    break;
                case WindowSizeMode.Max:
                    s_value.Width = s_max.Width * this.XFactor;
                    break;
            }
            // Get the vertical size
            switch (this.YMode)
            {
                case WindowSizeMode.Min:
                    s_value.Height = s_min.Height * this.YFactor;
                    break;
                case WindowSizeMode.Max:
                    s_value.Height = s_max.Height * this.YFactor;
                    break;
            }
            // Check if need scale with ratio
            if (this.Ratio != 0)
            {
                // Vertical and horizontal borders
                double bw = SystemParameters.ResizeFrameVerticalBorderWidth * 2;
                // These are WPF system parameters in device-independent units, so the result is in
                // the same units as s_min and s_max.
                double bh = SystemParameters.ResizeFrameHorizontalBorderHeight * 2 + SystemParameters.CaptionHeight;
                // Horizontal and vertical factors
                double xval = s_value.Width - bw;
                // If the frame is larger than the computed size, these go negative, and assigning
                // a negative total back to s_value throws.
                double yval = s_value.Height - bh;
                double xtop = 0;
                double ytop = 0;
                // Get ratio factor
                double cur_ratio = xval / yval;
                // Compare min and current factor
                if (this.Ratio > cur_ratio)
                {
                    xtop = xval;
                    // The width is kept and the height shrinks to the ratio. For example, 592 by
                    // 369 with Ratio 2 gives 296.
                    ytop = xval / this.Ratio;
                }
                else
                {
                    // The height is kept and the width shrinks. A zero yval gives an infinite
                    // current ratio, so this branch runs with a width of 0.
                    xtop = yval * this.Ratio;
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
