/*
 * Prepares and exports a light preset from the 3ds Max scene. All files live under a NorteZo_Light
 * folder inside the TEMP directory. ScreenShot and Render both ask the MAXScript function
 * NorteZo.getSnapshotLight to write Pic.jpg there, differing in mode and width, and load that
 * image into ImageSource when the script succeeds. Export then passes the cleaned name, the image
 * path and an Attr folder to NorteZo.LightExport. Intensity and distance are read straight from
 * the view's number boxes each time a command runs, and script errors come back as text shown in
 * the main window.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;
using WFsoft.AsyncCommand;

namespace NorteZo.Mxs.Views
{
    public class ExportLightViewModel : ViewModelBase<ExportLight>
    {
        private String name = "未命名";
        private ImageSource imageSource;
        private RelayCommand openPreview;
        private RelayCommand screenShot;
        private RelayCommand render;
        private RelayCommand export;
        private String selectedRenderer = "VR";

        public ExportLightViewModel(ExportLight view) : base(view)
        {
            try
            {
                // Removes a preview left from an earlier session so OpenPreview and Export do not
                // pick up a stale image. File.Delete does nothing for a missing file but throws
                // when the folder is missing, and that exception is swallowed here.
                File.Delete(ImgFile);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Only VR is offered, and it is also the default SelectedRenderer.
        /// </summary>
        public List<String> Renderers { get; } = new List<string> { "VR"};

        public String Name
        {
            get { return name; }
            set 
            {
                if (String.Equals(name, value, StringComparison.Ordinal))
                {
                    return;
                }
                name = value;
                // Also raises a change for Export, so bindings on that command re-read it.
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged(nameof(Name)); 
            }
        }

        public String TempPath
        {
            get
            {
                // With TEMP set to C:\Temp this is C:\Temp\NorteZo_Light; ImgFile and AttrPath
                // build on it.
                return System.IO.Path.Combine(Amax.TempPath, "NorteZo_Light");
            }
        }

        public String ImgFile
        {
            get { return System.IO.Path.Combine(TempPath, "Pic.jpg"); }
        }

        public String AttrPath
        {
            get { return System.IO.Path.Combine(TempPath, "Attr"); }
        }

        public ImageSource ImageSource
        {
            get { return imageSource; }
            set 
            {
                if (Equals(imageSource, value))
                {
                    return;
                }
                imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        public String SelectedRenderer
        {
            get { return selectedRenderer; }
            set
            {
                if (String.Equals(selectedRenderer, value, StringComparison.Ordinal))
                {
                    return;
                }
                selectedRenderer = value;
                // Change notices for both capture commands are raised along with the renderer
                // itself.
                OnPropertyChanged(nameof(ScreenShot));
                OnPropertyChanged(nameof(Render));
                OnPropertyChanged(nameof(SelectedRenderer));
            }
        }

        public RelayCommand OpenPreview
        {
            get
            {
                return openPreview ?? (openPreview = new RelayCommand((x) =>
                {
                    // Without an image, nothing is sent to Max.
                    if (File.Exists(ImgFile))
                    {
                        Amax.ScriptHelper.ExecuteMaxscriptCommand("display (openBitMap @\"" + ImgFile + "\")",MaxsCommandType.ExecuteMaxscriptCommand);
                    }
                }));
            }
        }

        public RelayCommand ScreenShot
        {
            get
            {
                return screenShot ?? (screenShot = new RelayCommand(x =>
                {
                    // The old image is deleted first, so the File.Exists check below only succeeds
                    // on a file this call wrote.
                    if (File.Exists(ImgFile))
                    {
                        File.Delete(ImgFile);
                    }
                    // Values use invariant culture so decimals keep a dot, e.g. 1.5 rather than
                    // 1,5 under a comma locale. Low mode with RenderWidthSmall gives the quick
                    // preview.
                    var result =
                            Amax.ScriptHelper.ExecuteMaxscriptCommand(
                                $"NorteZo.getSnapshotLight @\"{ImgFile}\" "
                                    + $" type:\"{SelectedRenderer}\" mode:\"Low\" cd:{View.wfnbIntensity.Value.ToString(CultureInfo.InvariantCulture)} dis:{View.wfnbDistance.Value.ToString(CultureInfo.InvariantCulture)} renderW:{Properties.Settings.Default.RenderWidthSmall}",
                                MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                    // Success needs both an empty script result and the new file. In any other
                    // case the result is shown, and it may be empty when only the file is missing.
                    if (String.IsNullOrEmpty(result) && File.Exists(ImgFile))
                    {
                        ImageSource = ImageHelper.GetImageSource(ImgFile);
                        return;
                    }
                    Amax.ShowMessage(result);
                }));
            }
        }

        public RelayCommand Render
        {
            get
            {
                return render ?? (render = new RelayCommand(x =>
                {
                    if (File.Exists(ImgFile))
                    {
                        File.Delete(ImgFile);
                    }
                    // Same request as ScreenShot but with mode Height and RenderWidthBig, for the
                    // full render.
                    var result =
                            Amax.ScriptHelper.ExecuteMaxscriptCommand(
                                $"NorteZo.getSnapshotLight @\"{ImgFile}\" "
                                    + $" type:\"{SelectedRenderer}\" mode:\"Height\" cd:{View.wfnbIntensity.Value.ToString(CultureInfo.InvariantCulture)} dis:{View.wfnbDistance.Value.ToString(CultureInfo.InvariantCulture)} renderW:{Properties.Settings.Default.RenderWidthBig}",
                                MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                    if (String.IsNullOrEmpty(result) && File.Exists(ImgFile))
                    {
                        ImageSource = ImageHelper.GetImageSource(ImgFile);
                        return;
                    }
                    Amax.ShowMessage(result);
                }));
            }
        }

        public RelayCommand Export
        {
            get
            {
                return export ?? (export = new RelayCommand(x =>
                {
                    // A null name, or one made only of invalid characters, filters to empty, so
                    // nothing is exported.
                    var filterName = Amax.FilterInvalidFileNameChars(Name);
                    if (String.IsNullOrEmpty(filterName))
                    {
                        Amax.ShowMessage("导出名称不能为空");
                        return;
                    }

                    // Exports with whatever Pic.jpg currently holds; if neither capture ran this
                    // session, the constructor has already removed it.
                    var result =
                            Amax.ScriptHelper.ExecuteMaxscriptCommand(
                                $"NorteZo.LightExport \"{filterName}\" @\"{ImgFile}\" @\"{AttrPath}\"",
                                MaxsCommandType.ExecuteStringMaxscriptQuery)?.ToString();
                    if (!String.IsNullOrEmpty(result))
                    {
                        Amax.ShowMessage(result);
                    }
                }));
            }
        }
    }
    /// <summary>
    /// ExportLight.xaml 的交互逻辑
    /// </summary>
    public partial class ExportLight : UserControl
    {
        public ExportLight()
        {
            InitializeComponent();
            this.DataContext = new ExportLightViewModel(this);
        }
    }
}
