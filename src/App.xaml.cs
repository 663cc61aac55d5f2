using System;
using System.Windows;
using System.Windows.Controls;


namespace _６分間Walker_WPF__20190317__
{
    public class App : Application
    {


        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            this.StartupUri =
                new System.Uri("MainWindow.xaml",
                    System.UriKind.Relative);

        }

        /// <summary>
        /// アプリケーションのエントリー ポイントです。
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            _６分間Walker_WPF__20190317__.App app = new _６分間Walker_WPF__20190317__.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
