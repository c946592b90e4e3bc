/*
 * A settings panel whose view model adds nothing to ViewModelBase, so its bindings can reach only
 * base class members and the control passed in.
 */
using System.Windows;
using System.Windows.Controls;

namespace NorteZo.Mxs.Views {
    /// <summary>
    ///     Settings.xaml 的交互逻辑
    /// </summary>
    public partial class Settings : UserControl {
        public Settings() {
            InitializeComponent();
            DataContext = new SettingsViewModel<Settings>(this);
        }
    }

    public class SettingsViewModel<TView>:Models.ViewModelBase<TView> where TView : UIElement {
        public SettingsViewModel(TView view) : base(view) {
        }
    }
}
