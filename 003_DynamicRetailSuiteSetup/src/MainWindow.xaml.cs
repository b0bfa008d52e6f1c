/*
 * Acts as a setup launcher that finds installers in folders next to its own executable and runs
 * the one the user picks. The constructor shows the mobile and demo database buttons only if their
 * installer files exist. Each click handler builds a path and passes it to RunProgram, which
 * starts the installer, waits for it to exit, then brings this window back to the front.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Resources;
using System.Diagnostics;


namespace Dynamic_Retail_Suite_Setup
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Holds the directory of this executable, set by the constructor; every installer path
        /// appends a backslash-prefixed relative path to it.
        /// </summary>
        private string LocalPath = "";
        public MainWindow()
        {          
            InitializeComponent();
            LocalPath = System.Reflection.Assembly.GetExecutingAssembly().Location;
            LocalPath = System.IO.Path.GetDirectoryName(LocalPath);

            // Collapsed hides the button and also removes it from layout, so missing installers
            // leave no gap.
            if (File.Exists(LocalPath + @"\Dynamic Mobile\setup.exe"))
            {
                MobileSetup.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                MobileSetup.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (File.Exists(LocalPath + @"\SQLDemoDatabase\Microsoft_Dynamics_NAV_SQL_DemoDatabase.msi"))
            {
                DemoSetup.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                DemoSetup.Visibility = System.Windows.Visibility.Collapsed;
            }

        }

        private void DynamicRetailClientSetup_Click(object sender, RoutedEventArgs e)
        {
            RunProgram(LocalPath + @"\Dynamic Retail Client Components\Setup.exe", "");
        }

        private void DynamicRetailServerSetup_Click(object sender, RoutedEventArgs e)
        {
            RunProgram(LocalPath + @"\Dynamic Retail Server Components\Setup.exe", "");
        }

        private void DemoSetup_Click(object sender, RoutedEventArgs e)
        {
            // msiexec is taken from the system folder and given /i with the package path in
            // quotes, since the path can contain spaces.
            RunProgram(System.Environment.GetFolderPath(Environment.SpecialFolder.System) + @"\msiexec.exe", @"/i """ + LocalPath + @"\SQLDemoDatabase\Microsoft_Dynamics_NAV_SQL_DemoDatabase.msi""");
        }

        private void MobileSetup_Click(object sender, RoutedEventArgs e)
        {
            RunProgram(LocalPath + @"\Dynamic Mobile\Setup.exe", "");
        }

        void RunProgram(string path, string parameters)
        {
            Process process = new Process();
            process.StartInfo.FileName = path;
            process.StartInfo.Arguments = parameters;
            process.Start();
            // WaitForExit blocks the UI thread, so this window stays unresponsive until the
            // installer closes.
            process.WaitForExit();
            process.Dispose();
            // is window hidden? show. 
            if(this.IsVisible ==false)
            {
                this.Show();
            }
            if (this.WindowState == WindowState.Minimized)
            {
                this.WindowState = WindowState.Normal;
            }

            this.Activate();
            // Setting Topmost to true and then false raises the window above the others without
            // leaving it pinned on top.
            this.Topmost = true;
            this.Topmost = false;
            this.Focus();
        }

        private void MainPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {

        }

    }

}
