using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using NorteZo.Mxs.Common;
using NorteZo.Mxs.Models;
using NorteZo.Mxs.Properties;
using WFsoft.AsyncCommand;

namespace NorteZo.Mxs.Views
{
    /// <summary>
    /// This holds only the name, the renderer choice and the temporary attribute path; it defines
    /// no commands.
    /// </summary>
    public class ExportMaterialViewModel : ViewModelBase<ExportMaterial>
    {
        private String name = "未命名";
        private String selectedRenderer = "VR";

        public ExportMaterialViewModel(ExportMaterial view) : base(view)
        {
        }

        public List<String> Renderers { get; } = new List<string> { "VR" };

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
                OnPropertyChanged(nameof(Export));
                OnPropertyChanged(nameof(Name));
            }
        }

        public String TempPath
        {
            get
            {
                // This folder is separate from the light's folder, so temporary files from the two
                // panels do not collide.
                return System.IO.Path.Combine(Amax.TempPath, "NorteZo_Material");
            }
            
        }

        public String AttrPath
        {
            get { return System.IO.Path.Combine(TempPath, "Attr"); }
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
                OnPropertyChanged(nameof(SelectedRenderer));
            }
        }

    }
    /// <summary>
    /// ExportMaterial.xaml 的交互逻辑
    /// </summary>
    public partial class ExportMaterial : UserControl
    {
        public ExportMaterial()
        {
            InitializeComponent();
            this.DataContext = new ExportMaterialViewModel(this);
        }
    }
}
