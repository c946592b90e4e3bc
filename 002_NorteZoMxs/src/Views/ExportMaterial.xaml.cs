/*
 * Prepares and exports a material preset from 3ds Max, following the light panel's pattern but
 * under a NorteZo_Material folder in TEMP. The view creates its view model with itself as view.
 * ScreenShot and Render ask NorteZo.getRenderMat to write Pic.jpg using the chosen renderer, a
 * width from user settings and a tiling value read from the view's number box, then load that file
 * into ImageSource. Export sends the cleaned name, the image path and the Attr folder to
 * NorteZo.MaterialExport. Script failures come back as text and are reported through
 * Amax.ShowMessage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Controls;
using WFsoft.AsyncCommand;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;

namespace NorteZo.Mxs.Views {
    /// <summary>
    ///     ExportMaterial.xaml 的交互逻辑
    /// </summary>
    public partial class ExportMaterial : UserControl {
        public ExportMaterial() {
            InitializeComponent();
            this.DataContext = new ExportMaterialViewModel(this);
        }
    }

    /// <summary>
    ///     ExportMaterial.xaml 的交互逻辑
    /// </summary>
    public class ExportMaterialViewModel : ViewModelBase<ExportMaterial> {
        #region Private Fields

        private string _name = "未命名";

        private string _materialName = "";
        private bool _selectedOverExport;
        private MaterialSource _selectedMaterialSource;

        private System.Windows.Media.ImageSource _imageSource;

        #endregion
        /// <summary>
        /// Two renderers, VR and CR, are offered; the choice is passed to the script as the type
        /// argument.
        /// </summary>
        public List<string> Renderers { get; } = new List<string> {"VR", "CR"};
        private string _selectedRenderer = "VR";
        #region Public Constructors

        public ExportMaterialViewModel(ExportMaterial view): 
            base(view) {
            try {
                // Clears a preview from an earlier session; the bare catch also covers a missing
                // TEMP subfolder, which File.Delete reports by throwing.
                File.Delete(ImgFile);
            }
            catch {
                // ignored
            }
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
                // Raises a change for Export before Name's own notice.
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged();
            }
        }

        public string MaterialName {
            get => _materialName;
            set {
                if (string.Equals(_materialName, value, StringComparison.Ordinal)) {
                    return;
                }

                _materialName = value;
                OnPropertyChanged();
            }
        }

        public string TempPath => Path.Combine(Amax.TempPath, "NorteZo_Material");
        /// <summary>
        /// Computed on each read from Amax.TempPath, e.g. C:\Temp gives
        /// C:\Temp\NorteZo_Material\Pic.jpg.
        /// </summary>
        public string ImgFile => Path.Combine(TempPath, "Pic.jpg");
        public string AttrPath => Path.Combine(TempPath, "Attr");

        /// <summary>
        /// An instance list of false and true, separate from Amax.BoolItems; replacing it with a
        /// different list raises a change.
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

        /// <summary>
        /// Changing the renderer also raises changes for ScreenShot and Render.
        /// </summary>
        public string SelectedRenderer {
            get => _selectedRenderer;
            set {
                if (string.Equals(_selectedRenderer, value, StringComparison.Ordinal)) {
                    return;
                }
                _selectedRenderer = value;
                OnPropertyChanged(nameof(ScreenShot));
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged();
            }
        }

        public Array MaterialSources {
            // Returns every MaterialSource value in declaration order, read anew on each access,
            // for a selector to bind to.
            get => Enum.GetValues(typeof(MaterialSource));
        }
        public bool SelectedOverExport {
            get => _selectedOverExport;
            set {
                if (_selectedOverExport == value) {
                    return;
                }

                _selectedOverExport = value;
                OnPropertyChanged();
            }
        }
        public MaterialSource SelectedMaterialSource {
            get => _selectedMaterialSource;
            set {
                if (_selectedMaterialSource == value) {
                    return;
                }

                _selectedMaterialSource = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Media.ImageSource ImageSource {
            get => _imageSource;
            set {
                if (Equals(_imageSource, value)) {
                    return;
                }

                _imageSource = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Private Methods

        #endregion

        #region Commands

        private RelayCommand openPreview;
        public RelayCommand OpenPreview {
            get => openPreview ?? (openPreview = new RelayCommand(x => {
                // Opens the preview only when an image exists. The script result is discarded.
                if (File.Exists(ImgFile)){
                    Amax.ScriptHelper.ExecuteMaxscriptCommand($@"display (openBitMap @""{ImgFile}"")",
                        MaxsCommandType.ExecuteStringMaxscriptQuery);
                }
            }));
        }

        private RelayCommand screenShot;
        public RelayCommand ScreenShot {
            get => screenShot ?? (screenShot = new RelayCommand(x => {
                       // Deletes the previous image so the File.Exists check after the script
                       // reflects only this run.
                       if (File.Exists(ImgFile)) {
                           File.Delete(ImgFile);
                       }
                       // No mode argument is sent here, unlike Render. Tiling is formatted with
                       // invariant culture, so 2.5 stays 2.5 under a comma locale.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getRenderMat @""{ImgFile}"" type:""{SelectedRenderer}"" renderW:{Properties.Settings.Default.RenderWidthSmall} tile:{View.wfnb.Value.ToString(CultureInfo.InvariantCulture)}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       // Loads the image only when the script returned nothing and the file
                       // exists; otherwise the result, possibly empty, replaces the main window's
                       // message.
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

                       // Same call as ScreenShot with mode Height and RenderWidthBig, so the full
                       // render overwrites the same Pic.jpg the preview used.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getRenderMat @""{ImgFile}"" type:""{SelectedRenderer}"" mode:""Height"" renderW:{Properties.Settings.Default.RenderWidthBig} tile:{View.wfnb.Value.ToString(CultureInfo.InvariantCulture)}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       if (string.IsNullOrEmpty(executeResult) && File.Exists(ImgFile)) {
                           ImageSource = ImageHelper.GetImageSource(ImgFile);
                       }
                       else {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }

        private RelayCommand export;
        public RelayCommand Export {
            get => export ?? (export = new RelayCommand(x => {
                       // Invalid file-name characters are removed first, so "wood:oak" becomes
                       // "woodoak"; an empty result stops the export with a message.
                       var filterName = Amax.FilterInvalidFileNameChars(Name);
                       if (string.IsNullOrEmpty(filterName)) {
                           Amax.ShowMessage("导出名称不能为空");
                           return;
                       }

                       // The image path is passed even if no capture exists, and any non-empty
                       // reply is shown.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.MaterialExport ""{filterName}"" @""{ImgFile}"" @""{AttrPath}""",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       if (!string.IsNullOrEmpty(executeResult)) {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }
        #endregion
    }
}
