/*
 * A derived view model hands its view to the constructor, where it is kept read-only, and calls
 * OnPropertyChanged from its setters so bindings refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace NorteZo.Mxs.Models
{
    /// <summary>
    /// 视图模型基类：持有它的视图，并通知属性变化。
    /// </summary>
    public abstract class ViewModelBase<TView> : INotifyPropertyChanged where TView : UIElement
    {
        protected ViewModelBase(TView view)
        {
            View = view;
        }

        public TView View { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no argument, CallerMemberName supplies the calling property's name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
