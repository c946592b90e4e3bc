/*
 * Holds one navigation entry: a title, the view to show, an icon resource key and a selection
 * flag. The PropertyChanged attribute makes each property setter raise PropertyChanged.
 */
using PropertyChanged;
using System.ComponentModel;
using System.Windows;

namespace NorteZo.Mxs.Models
{
    /// <summary>
    /// 导航面板
    /// </summary>
    [AddINotifyPropertyChangedInterface]
    public class PanelInfo : INotifyPropertyChanged
    {
        public string Title { get; set; }
        public UIElement View { get; set; }
        public bool IsSelected { get; set; }
        public ComponentResourceKey Icon { get; set; }

        /// <summary>
        /// IsSelected is not set here and starts false.
        /// </summary>
        public PanelInfo(string title, UIElement view, ComponentResourceKey icon)
        {
            Title = title;
            View = view;
            Icon = icon;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
