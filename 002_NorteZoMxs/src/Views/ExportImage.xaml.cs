/*
 * Lists the images known to the open 3ds Max scene and exports a selection of them. GetAllImg asks
 * a MAXScript function for a comma-separated list and fills Items, which the view's list box
 * shows. OpenPreview shows one path in Max's bitmap display. Export reads the list box's current
 * selection directly from the view and sends it as a MAXScript array, showing any returned text in
 * the main window.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using WFsoft.AsyncCommand;

namespace NorteZo.Mxs.Views
{
    public class ExportImageViewModel : ViewModelBase<ExportImage>
    {
        private RelayCommand getAllImg;
        private ObservableCollection<string> items=new ObservableCollection<string>();
        private RelayCommand<string> openPreview;
        private RelayCommand export;

        public ExportImageViewModel(ExportImage view) : base(view)
        {
        }

        public ObservableCollection<string> Items
        {
            get { return items; }
            set 
            {
                if (Equals(Items, value))
                {
                    return;
                }
                items = value;
                OnPropertyChanged(nameof(GetAllImg));
                OnPropertyChanged(nameof(Items));
            }
        }

        public RelayCommand GetAllImg
        {
            get
            {
                return getAllImg ?? (getAllImg = new RelayCommand(x =>
                {
                    // Cleared before the query, so a null or empty result leaves the list empty
                    // rather than stale.
                    Items.Clear();
                    var result = Amax.ScriptHelper.ExecuteMaxscriptCommand("NorteZo.getAllImg()",
                        MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                    if (String.IsNullOrEmpty(result))
                    {
                        return;
                    }

                    // Splits on every comma: "C:\a.jpg,C:\b.png" gives two items.
                    foreach (var name in result.Split(','))
                    {
                        Items.Add(name);
                    }
                }));
            }
        }

        public RelayCommand<String> OpenPreview
        {
            get
            {
                return openPreview ?? (openPreview = new RelayCommand<string>((x) =>
                {
                    // The @ prefix makes the path a verbatim MAXScript string, so its backslashes
                    // are not read as escapes.
                    Amax.ScriptHelper.ExecuteMaxscriptCommand("display (openBitMap @\"" + x + "\")",MaxsCommandType.ExecuteMaxscriptCommand);
                }));

            }
        }

        public RelayCommand Export
        {
            get
            {
                return export ?? (export = new RelayCommand(x =>
                {
                    var selectedItems = View.lb.SelectedItems;
                    // Nothing is sent to Max when no item is selected.
                    if (selectedItems.Count == 0)
                    {
                        return;
                    }
                    // Joins the selection into an array literal: selecting a.jpg and b.png sends
                    // NorteZo.ImageExport #(@"a.jpg",@"b.png").
                    var result = Amax.ScriptHelper.ExecuteMaxscriptCommand("NorteZo.ImageExport #(@\""+String.Join("\",@\"",selectedItems.Cast<string>())+"\")", MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                    // A null or empty script result means there is nothing to report.
                    if (!String.IsNullOrEmpty(result))
                    {
                        Amax.ShowMessage(result);
                    }
                }));
            }
        }
    }
    /// <summary>
    /// ExportImage.xaml 的交互逻辑
    /// </summary>
    public partial class ExportImage : UserControl
    {
        public ExportImage()
        {
            InitializeComponent();
            this.DataContext = new ExportImageViewModel(this);
        }
    }
}
