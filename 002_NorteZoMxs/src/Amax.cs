/*
 * Holds process-wide state shared by the plugin's windows and handles startup against 3ds Max.
 * Init must run first: it creates the ScriptHelper that every view model uses to send MAXScript,
 * reads the Max window handle and the supported version range, and resolves the install folder.
 * ShowMainWindow then parents the main window to that handle. ShowMessage forwards text to the
 * main view model once it exists, and the two filters strip characters that Windows rejects in
 * names and paths.
 */
using System;
using System.Collections.Generic;
using System.Windows.Interop;
using NorteZo.Mxs.Common;
using System.IO;
using System.Text;
using System.Windows;



namespace NorteZo.Mxs
{
    public class Amax
    {
        //安装目录
        public static String RootPath;
        //3dsMax最高版本
        public static Int32 MaxVersion;
        //3dsMax最低版本
        public static Int32 MinVersion;
        //3dsMax句柄
        public static IntPtr MaxHWND;
        //Max脚本帮助
        public static ScriptHelper ScriptHelper;
        //全局主窗口
        public static MainWindow MainW;
        public static MainWindowViewModel MainVM;

        //Max文件临时缓存目录
        public static String TempPath = Environment.GetEnvironmentVariable("TEMP");

        public static List<Boolean> BoolItems { get; set; } = new List<bool> { false, true };

        public void Init() {
            try {
                ScriptHelper = new ScriptHelper();
                // Under the debugger Init returns here, so MaxHWND, both versions and RootPath
                // keep their defaults.
                var isDebug = (bool) ScriptHelper.ExecuteMaxscriptCommand(
                    "systemTools.IsDebugging()",
                    MaxsCommandType.ExecuteBooleanMaxscriptQuery);
                if (isDebug)
                {
                    return;
                }
                MaxHWND = ScriptHelper.GetMaxHWND();
                // maxversion() reports a number in thousands; for 22000 this gives 22 + 1998 =
                // 2020.
                MaxVersion = (int)ScriptHelper.ExecuteMaxscriptCommand("(maxversion())[1] / 1000 + 1998", MaxsCommandType.ExecuteIntMaxscriptQuery);
                // Spans three versions back but never below 2010: 2020 gives 2017, and 2012 gives
                // 2010.
                MinVersion = MaxVersion - 3 > 2010 ? MaxVersion - 3 : 2010;
                // Path.Combine throws if the NorteZo environment variable is missing, and the
                // catch below then leaves RootPath null.
                RootPath = Path.Combine(Environment.GetEnvironmentVariable("NorteZo"), "Script\\3dsMax");
            }
            catch (Exception){ }
        }

        public void ShowMainWindow() {
            try {
                MainW = new MainWindow();
                MainVM = (MainWindowViewModel) MainW.DataContext;
                new WindowInteropHelper(MainW).Owner = MaxHWND;
                MainW.Show();
            }
            catch (Exception e) {
                MessageBox.Show(e.Message);
            }
        }

        public static void ShowMessage(String message)
        {
            // Before ShowMainWindow has run there is no view model, so the text is dropped.
            if (MainVM != null)
            {
                MainVM.Message = message;
            }
        }

        public static String FilterInvalidFileNameChars(String name)
        {
            // A null name yields an empty builder, so the result is an empty string; for
            // "a/b?.max" each invalid character is removed, giving "ab.max".
            var sb = new StringBuilder(name);
            foreach (var item in Path.GetInvalidFileNameChars())
            {
                sb = sb.Replace(item.ToString(), String.Empty);
            }
            return sb.ToString();
        }

        public static String FilterInvalidPathChars(String path)
        {
            var sb = new StringBuilder(path);
            foreach (var item in Path.GetInvalidPathChars())
            {
                sb = sb.Replace(item.ToString(), String.Empty);
            }
            return sb.ToString();
        }

    }
}
