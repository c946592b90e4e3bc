/*
 * Backs the scene export panel in the same pattern as the model panel, but without background or
 * zoom options. ScreenShot and Render both call getSnapshotScene, differing only in its isRender
 * flag, and write into a NorteZo_Scene temp folder. A successful capture is loaded into
 * ImageSource, and Export hands the filtered name, that picture and AttrPath to SceneExport. Empty
 * script output counts as success; any other text is shown as a message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;
using WFsoft.AsyncCommand;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;

namespace NorteZo.Mxs.Views {
    /// <summary>
    ///     ExportScene.xaml 的交互逻辑
    /// </summary>
    public partial class ExportScene : UserControl {
        public ExportScene() {
            InitializeComponent();
            DataContext = new ExportSceneViewModel(this);
        }
    }

    public class ExportSceneViewModel : ViewModelBase<ExportScene> {
        #region Private Fields

        private string _name = "未命名";

        private bool _selectedExportMode;

        private System.Windows.Media.ImageSource _imageSource;

        #endregion

        #region Public Constructors

        public ExportSceneViewModel(ExportScene view) : base(view) {
            // Clears a stale picture so that preview and Export can't use it; failures are
            // ignored. No defaults are set here, so SelectedExportMode starts as false.
            try {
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
                // Notifies the cached Export and Render command properties as well, so bindings
                // re-read them and get the same instances.
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The two choices for SelectedExportMode, which Export passes as isGroup.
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
        /// A separate folder from the model panel, so the two panels' Pic.jpg files never collide.
        /// </summary>
        public string TempPath => Path.Combine(Amax.TempPath, "NorteZo_Scene");
        public string ImgFile => Path.Combine(TempPath, "Pic.jpg");
        public string AttrPath => Path.Combine(TempPath, "Attr");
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
                // Opens the current capture in the MaxScript bitmap display, and does nothing when
                // there is none.
                if (File.Exists(ImgFile)) {
                    Amax.ScriptHelper.ExecuteMaxscriptCommand($@"display (openBitMap @""{ImgFile}"")",
                        MaxsCommandType.ExecuteStringMaxscriptQuery);
                }
            }));
        }

        private RelayCommand screenShot;
        public RelayCommand ScreenShot {
            get => screenShot ?? (screenShot = new RelayCommand(x => {
                       // Removing the old file lets the File.Exists check below confirm that this
                       // call produced a new one.
                       if (File.Exists(ImgFile)) {
                           File.Delete(ImgFile);
                       }
                       // isRender:false asks the script for a plain snapshot; Render sends the
                       // same call with true.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getSnapshotScene @""{ImgFile}"" isRender:false",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       // Needs empty output and an existing file. Empty output with no file still
                       // reaches ShowMessage with that empty or null text.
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
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.getSnapshotScene @""{ImgFile}"" isRender:true",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       if (string.IsNullOrEmpty(executeResult) && File.Exists(ImgFile)) {
                           ImageSource = ImageHelper.GetImageSource(ImgFile);
                           // With RenderOverExport set, a successful render goes straight into
                           // Export with the new picture.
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
                       // A name that is empty after filtering is refused before any script call.
                       var filterName = Amax.FilterInvalidFileNameChars(Name);
                       if (string.IsNullOrEmpty(filterName)) {
                           Amax.ShowMessage("导出名称不能为空");
                           return;
                       }

                       // isGroup receives the bool as the text True or False.
                       var executeResult =
                           Amax.ScriptHelper.ExecuteMaxscriptCommand($@"NorteZo.SceneExport ""{filterName}"" @""{ImgFile}"" @""{AttrPath}"" isGroup:{SelectedExportMode}",
                               MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                       // Returned text is shown as a message; empty output means success.
                       if (!string.IsNullOrEmpty(executeResult)) {
                           Amax.ShowMessage(executeResult);
                       }
                   }));
        }
        #endregion
    }
}
