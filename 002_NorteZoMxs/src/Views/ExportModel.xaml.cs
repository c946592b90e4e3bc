/*
 * Backs a panel that captures a picture of the model through MaxScript and then exports it.
 * ScreenShot and Render each run a script function that writes a JPEG to ImgFile, then load that
 * file into ImageSource for display. Export passes the filtered name, the same ImgFile and
 * AttrPath to a MaxScript export function. ImgFile is the state that links these steps: Export
 * sends whatever picture the last capture left there, which is why the constructor removes any old
 * file. Script results are read as text, where empty text means success and any other text is
 * shown to the user.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using WFsoft.AsyncCommand;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;

namespace NorteZo.Mxs.Views {
    /// <summary>
    ///     ExportModel.xaml 的交互逻辑
    /// </summary>
    public partial class ExportModel : UserControl {
        public ExportModel() {
            InitializeComponent();
            // The view model keeps this control as View and reads its viewZoom value whenever it
            // builds a snapshot or render command.
            DataContext = new ExportModelViewModel(this);
        }
    }

    public class ExportModelViewModel : ViewModelBase<ExportModel> {
        #region Private Fields

        private string _name = "未命名";

        private ImageSource _imageSource;
        /// <summary>
        /// Background choices for Render. Each entry must hold a SolidColorBrush, because Render
        /// casts Brush to that type to read its RGB bytes.
        /// </summary>
        private List<ColorInfo> _renderBackgrounds = new List<ColorInfo> {
            new ColorInfo("白色", new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FFE9E9E9"))),
            new ColorInfo("黑色", new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF323232"))),
            new ColorInfo("棕色", new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF474039"))),
            new ColorInfo("蓝色", new SolidColorBrush((Color) ColorConverter.ConvertFromString("#FF242631")))
        };

        private ColorInfo _selectedRenderBackground;

        #endregion

        #region Public Constructors

        public ExportModelViewModel(ExportModel view) : base(view) {
            // Removes a picture left over from an earlier session, so that preview and Export
            // don't pick it up before a new capture. Errors such as a missing temp folder are
            // swallowed.
            try {
                File.Delete(ImgFile);
            }
            catch {
                // ignored
            }

            // Defaults to the first background. SelectedExportMode gets false, which the field
            // already holds, so that setter returns early and raises no notification.
            SelectedRenderBackground = RenderBackgrounds.First();
            SelectedExportMode = BoolItems.First();
        }

        #endregion

        #region Public Properties

        public string Name {
            get => _name;
            set {
                if (string.Equals(_name, value, StringComparison.Ordinal)) {
                    return;
                }

                _name = value;
                // Also raises change notifications for the Export and Render command properties.
                // Both are cached, so a binding that re-reads them gets the same instances.
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Recomputed on every read from Amax.TempPath. The scene panel uses a different folder
        /// name, so the two panels' pictures don't overwrite each other.
        /// </summary>
        public string TempPath => Path.Combine(Amax.TempPath, "NorteZo_Model");

        public string ImgFile => Path.Combine(TempPath, "Pic.jpg");
        public string AttrPath => Path.Combine(TempPath, "Attr");
        public ImageSource ImageSource {
            get => _imageSource;
            set {
                if (Equals(_imageSource, value)) {
                    return;
                }

                _imageSource = value;
                OnPropertyChanged();
            }
        }

        public List<ColorInfo> RenderBackgrounds {
            get => _renderBackgrounds;
            set {
                if (Equals(RenderBackgrounds, value)) {
                    return;
                }

                _renderBackgrounds = value;
                OnPropertyChanged();
            }
        }

        public ColorInfo SelectedRenderBackground {
            get => _selectedRenderBackground;
            set {
                if (Equals(_selectedRenderBackground, value)) {
                    return;
                }

                _selectedRenderBackground = value;
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The two choices offered for SelectedExportMode, which Export sends as the isGroup
        /// argument.
        /// </summary>
        private List<bool> _boolItems = new List<bool>{ false, true};
        public List<bool> BoolItems {
            get => _boolItems;
            set {
                if (Equals(BoolItems, value)) {
                    return;
                }

                _boolItems = value;
                OnPropertyChanged();
            }
        }
        private bool _selectedExportMode;
        #endregion

        public bool SelectedExportMode {
            get => _selectedExportMode;
            set {
                if (_selectedExportMode == value) {
                    return;
                }

                _selectedExportMode = value;
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged();
            }
        }

        #region Commands

        private RelayCommand openPreview;

        public RelayCommand OpenPreview {
            get => openPreview ?? (openPreview = new RelayCommand(x => {
                // Shows the last captured picture through MaxScript's openBitMap and display, and
                // does nothing if no capture exists.
                if (File.Exists(ImgFile)) {
                    Amax.ScriptHelper.ExecuteMaxscriptCommand($@"display (openBitMap @""{ImgFile}"")",
                        MaxsCommandType.ExecuteStringMaxscriptQuery);
                }
            }));
        }

        private RelayCommand screenShot;
        public RelayCommand ScreenShot {
            get => screenShot ?? (screenShot = new RelayCommand(x => {
                       // Deleting first means the File.Exists check after the script call proves
                       // that this call wrote the file, not an earlier one.
                       if (File.Exists(ImgFile)) {
                           File.Delete(ImgFile);
                       }
                       // Rounds the zoom to two decimals and writes it with a point before embedding
                       // it in the script, e.g. 1.23456 becomes 1.23.
                       var vZoom = Math.Round(View.viewZoom.Value, 2).ToString(CultureInfo.InvariantCulture);
                       // Sends the output path, the rounded zoom and the configured
                       // RenderWidthBig; the script is expected to return nothing on success.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getSnapshotModel @""{ImgFile}"" vZoom:{vZoom} renderW:{Properties.Settings.Default.RenderWidthBig}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       // Success needs both empty output and a written file. If the output is
                       // empty but no file appears, ShowMessage still receives that empty or null
                       // text.
                       if (string.IsNullOrEmpty(executeResult) && File.Exists(ImgFile)) {
                           ImageSource = ImageHelper.GetImageSource(ImgFile);
                       }
                       else {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }

        private RelayCommand render;

        public RelayCommand Render {
            get => render ?? (render = new RelayCommand(x => {
                       if (File.Exists(ImgFile)) {
                           File.Delete(ImgFile);
                       }

                       // Reads the background's byte channels; for the "#FF323232" entry the
                       // command gets user_color:(color 50 50 50).
                       var r = ((SolidColorBrush) SelectedRenderBackground.Brush)
                               .Color.R;
                       var g = ((SolidColorBrush) SelectedRenderBackground.Brush)
                               .Color.G;
                       var b = ((SolidColorBrush) SelectedRenderBackground.Brush)
                               .Color.B;
                       var vZoom = Math.Round(View.viewZoom.Value, 2).ToString(CultureInfo.InvariantCulture);
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getRenderModel @""{ImgFile}"" user_color:(color {r} {g} {b}) vZoom:{vZoom} renderW:{Properties.Settings.Default.RenderWidthBig}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       if (string.IsNullOrEmpty(executeResult) && File.Exists(ImgFile)) {
                           ImageSource = ImageHelper.GetImageSource(ImgFile);
                           // With RenderOverExport on, a successful render leads straight into
                           // Export, which then sends the picture just written.
                           if (Properties.Settings.Default.RenderOverExport) {
                            Export.Execute(null);
                           }
                       }
                       else {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }

        private RelayCommand export;

        public RelayCommand Export {
            get => export ?? (export = new RelayCommand(x => {
                       // The filtered name must be non-empty. An empty Name, or one reduced to
                       // nothing by the filter, is rejected before any script runs.
                       var filterName = Amax.FilterInvalidFileNameChars(Name);
                       if (string.IsNullOrEmpty(filterName)) {
                           Amax.ShowMessage("导出名称不能为空");
                           return;
                       }

                       // isGroup receives SelectedExportMode as the text True or False.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.ModelExport ""{filterName}"" @""{ImgFile}"" @""{AttrPath}"" isGroup:{SelectedExportMode}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       // Any returned text is treated as a message to show; empty output means the
                       // export went through.
                       if (!string.IsNullOrEmpty(executeResult)) {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }

        #endregion
    }
}
