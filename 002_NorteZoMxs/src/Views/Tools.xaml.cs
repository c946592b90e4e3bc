using System.Windows.Controls;

namespace NorteZo.Mxs.Views {
    /// <summary>
    /// 工具.xaml 的交互逻辑
    /// </summary>
    public partial class Tools : UserControl {
        /// <summary>
        /// Sets its data context to a view model built with this control.
        /// </summary>
        public Tools() {
            InitializeComponent();
            DataContext = new ToolsViewModel(this);
        }
    }

    /// <summary>
    /// Adds nothing to the base class, like SettingsViewModel.
    /// </summary>
    public class ToolsViewModel : Models.ViewModelBase<Tools> {
        public ToolsViewModel(Tools view) : base(view) {
        }
    }
}
