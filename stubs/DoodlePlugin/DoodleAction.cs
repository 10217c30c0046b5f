// Stand-in for the doodle board plugin's action: one finished stroke.
using System.Collections.Generic;

namespace DoodlePlugin.Service
{
    /// <summary>
    /// points holds x0, y0, x1, y1, … as fractions of the board's width and height, so a stroke
    /// lands in the same place on a peer's board of another size. color is "#AARRGGBB".
    /// </summary>
    public class DoodleAction
    {
        public string userId { get; set; }

        public string color { get; set; }

        public double width { get; set; }

        public List<double> points { get; set; }
    }
}
