/*
 * Defines the main window and its view model. The window creates the view model with itself as
 * view and uses it as DataContext. The view model holds one instance of each export panel and the
 * tools panel, the selected index, and a status message that Amax.ShowMessage writes. Closing
 * through the window's close button saves user settings first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;
using NorteZo.Mxs.Themes;
using NorteZo.Mxs.Views;
using WFsoft.AsyncCommand;

namespace NorteZo.Mxs
{
    public class MainWindowViewModel : ViewModelBase<MainWindow>
    {
        private int selectedIndex;
        private RelayCommand toSettings;
        private String message = "";
        private RelayCommand clearMessage;

        /// <summary>
        /// Each panel instance is created once with the view model and reused for its lifetime.
        /// </summary>
        public ExportModel ExportModel { get; } = new ExportModel();
        public ExportScene ExportScene { get; } = new ExportScene();
        public ExportMaterial ExportMaterial { get; } = new ExportMaterial();
        public ExportLight ExportLight { get; } = new ExportLight();
        public ExportImage ExportImage { get; } = new ExportImage();
        public Tools Tools { get; } = new Tools();
        public MainWindowViewModel(MainWindow view) : base(view)
        {
            
        }

        public Int32 SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (selectedIndex == value)
                {
                    return;
                }
                selectedIndex = value;
                OnPropertyChanged(nameof(SelectedIndex));
            }
        }

        public RelayCommand ToSettings
        {
            get { return toSettings ?? (toSettings = new RelayCommand(x =>
            {
                // Selects index 5 through the setter, so the change is raised to the bound
                // selector.
                SelectedIndex = 5;
            })); }
        }

        public String Message
        {
            get { return message; }
            set 
            {
                if (String.Equals(message, value, StringComparison.Ordinal))
                {
                    return;
                }
                // Keeps only the text between the first and second colon: "Error: file not found"
                // becomes " file not found", and "a:b:c" becomes "b". The equality check above
                // compares against the stored text, which has already been cut.
                message = value != null && value.Contains(":") ? value.Split(':')[1] : value;
                OnPropertyChanged(nameof(Message));
            }
        }

        public RelayCommand ClearMessage
        {
            get
            {
                return clearMessage ?? (clearMessage = new RelayCommand(x =>
                    {
                        Message = "";
                    }));
            }
        }
    }

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : ExWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            this.DataContext = new MainWindowViewModel(this);
        }

        private void ExWindow_OnCloseClick(object sender, RoutedEventArgs e)
        {
            // Saved before Close so settings such as the render widths used by the export panels
            // persist.
            Properties.Settings.Default.Save();
            Close();
        }
    }
}
