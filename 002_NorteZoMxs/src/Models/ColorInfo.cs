/*
 * Pairs a display name with a brush, both set once by the constructor and read-only afterward.
 */
using System.Windows.Media;

namespace NorteZo.Mxs.Models
{
    /// <summary>
    /// 带名称的颜色
    /// </summary>
    public class ColorInfo
    {
        public ColorInfo(string name, Brush brush)
        {
            Name = name;
            Brush = brush;
        }

        public string Name { get; }
        public Brush Brush { get; }
    }
}
