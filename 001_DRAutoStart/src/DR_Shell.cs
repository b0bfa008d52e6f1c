/*
 * Runs a WPF window as a replacement Windows shell: started with arguments, it writes or restores
 * the Winlogon Shell registry value and exits with a code, and started without them, it shows a
 * launcher. The launcher reads label texts and a client command line from customSettings.config
 * beside the executable, shows a clock that ticks every second, and offers buttons to start the
 * client, log off, shut down or open the saved original shell. Log-off and shut-down enable the
 * shutdown privilege on the process token before calling ExitWindowsEx. ClosingWithCommand is
 * shared by all exit paths, so that closing the window any other way logs the user off.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Xml;
using System.Reflection;
using System.Windows.Controls;

namespace DR_AutoStart
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    /// 
    public partial class MainWindow : Window
    {
        [System.Runtime.InteropServices.DllImportAttribute("user32.dll", EntryPoint = "ExitWindowsEx", SetLastError = true)]
        [return:System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Bool)]
        private static extern bool ExitWindowsEx(
            [System.Runtime.InteropServices.InAttribute()] uint uFlags,
            [System.Runtime.InteropServices.InAttribute()] uint dwReason);

        [System.Runtime.InteropServices.DllImportAttribute("advapi32.dll", EntryPoint = "AdjustTokenPrivileges", SetLastError = true)]
        [return:System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Bool)]
        private static extern bool AdjustTokenPrivileges(
            [System.Runtime.InteropServices.InAttribute()] System.IntPtr TokenHandle,
            [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Bool)] bool DisableAllPrivileges,
            [System.Runtime.InteropServices.InAttribute()] ref TOKEN_PRIVILEGES NewState,
            [System.Runtime.InteropServices.InAttribute()] uint BufferLength,
            [System.Runtime.InteropServices.InAttribute()] System.IntPtr PreviousState,
            System.IntPtr ReturnLength);

        [System.Runtime.InteropServices.DllImportAttribute("advapi32.dll", EntryPoint = "OpenProcessToken", SetLastError = true)]
        [return:System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Bool)]
        private static extern bool OpenProcessToken(
            [System.Runtime.InteropServices.InAttribute()] System.IntPtr ProcessHandle,
            [System.Runtime.InteropServices.InAttribute()] uint DesiredAccess,
            [System.Runtime.InteropServices.OutAttribute()] out System.IntPtr TokenHandle);


        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "GetCurrentProcess")]
        private static extern System.IntPtr GetCurrentProcess();

        [System.Runtime.InteropServices.DllImportAttribute("advapi32.dll", EntryPoint = "LookupPrivilegeValue", SetLastError = true)]
        [return:System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Bool)]
        private static extern bool LookupPrivilegeValue(
            [System.Runtime.InteropServices.InAttribute()] string lpSystemName,
            [System.Runtime.InteropServices.InAttribute()] string lpName,
            [System.Runtime.InteropServices.OutAttribute()] out LUID lpLuid);

        /// <summary>
        /// Mirrors the native LUID, the 64-bit id that LookupPrivilegeValue returns for a privilege
        /// name, split into two 32-bit halves.
        /// </summary>
        private struct LUID
        {
            public int LowPart;
            public int HighPart;
        }

        private struct LUID_AND_ATTRIBUTES
        {
            public LUID Luid;
            public int Attributes;
        }

        /// <summary>
        /// Holds exactly one privilege inline, which matches the native layout when PrivilegeCount
        /// is 1, the only count ExitWindows sets.
        /// </summary>
        private struct TOKEN_PRIVILEGES
        {
            public int PrivilegeCount;
            public LUID_AND_ATTRIBUTES Privileges;
        }

        DispatcherTimer dispatcherTimer;
        /// <summary>
        /// Both command-line fields stay empty unless customSettings.config supplies the
        /// navclientcommandline keys.
        /// </summary>
        private string commandLine = "";
        private string commandLineParameters = "";

        /// <summary>
        /// Set before every deliberate exit, so that Window_Closing does not log off a second time.
        /// </summary>
        private bool ClosingWithCommand = false;

        public MainWindow()
		{
			// Check commands

			if (App.StartUpArguments.Args.GetLength (0) > 0) 
			{
				int exitCode = 0;

				bool silent = false;

				bool bInstallAsShell = false;

				bool bUnInstallAsShell = false;

				bool bError = false;

                foreach (string argument in App.StartUpArguments.Args)
				{
					// Matching ignores case and accepts each switch with or without a leading
					// slash; "/?" or any unknown word falls to default and shows the help text.
					switch(argument.ToLowerInvariant())
					{
					case "/installasshell":
					case "installasshell":
						bInstallAsShell = true;
						break;

					case "/uninstallasshell":
					case "uninstallasshell":
						bUnInstallAsShell = true;
						break;

					case "/silent":
					case "silent":
					case "/silentmode":
					case "silentmode":
						silent = true;
						break;

					default:
						bError = true;
						exitCode = 26;
						break;
					}
				}


				// Both switches at once count as an error with exit code 25, and nothing is
				// written to the registry.
				if (bInstallAsShell && bUnInstallAsShell)
				{
					bError = true;
					exitCode = 25;
				}


				if (bError)
				{
					if (silent == false)
                        MessageBox.Show("Command Line Parameters:\n\n/installAsShell\tInstalls the program as shell instead of Explorer.exe\n/uninstallAsShell\tRestores Explorer.exe as shell\n/?\t\tShows this message", "Dynamic Retail");
				}
				else
				{
					try
					{
						// A registry failure, such as uninstalling with nothing saved, is caught
						// below and gives exit code 17.
						if (bInstallAsShell)
							InstallAsShell (true);

						if (bUnInstallAsShell)
							InstallAsShell (false);
					}
					catch (Exception error) {
						if (silent == false)
                            MessageBox.Show (error.Message, "Dynamic Retail", MessageBoxButton.OK, MessageBoxImage.Error);

						exitCode = 17;
					}
				}



				if (silent == false)
				{
					// Success messages appear only when exit code is still 0 and silent was not
					// given.
					if (exitCode == 0) {
						if (bInstallAsShell)
                            MessageBox.Show("InstallAsShell succeeded", "Dynamic Retail");

						if (bUnInstallAsShell)
                            MessageBox.Show("UnInstallAsShell succeeded", "Dynamic Retail");
					}
				}


				ClosingWithCommand = true;
				Application.Current.Shutdown(exitCode);
			}
			else
			{
			    // Only the interactive launcher hooks Closing, so command mode can shut down
			    // without logging anyone off.
			    this.Closing += new System.ComponentModel.CancelEventHandler(Window_Closing);
            }

            // Actual program
            InitializeComponent ();

			try
			{
				// The Explorer button is hidden for anyone outside the Administrator, Power User
				// or System Operator roles.
				if (this.IsUserAdministrator == false)
					Explorer.Visibility = Visibility.Collapsed;




                // Read .config - XML direct
                XmlDocument doc = new XmlDocument();
                Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();

                // A missing file, or an element without a key attribute, throws into the catch
                // below, which leaves the XAML label texts in place and never starts the clock
                // timer.
                doc.Load(System.IO.Path.GetDirectoryName(entryAssembly.Location) + @"\customSettings.config");
                XmlElement root = doc.DocumentElement;
                foreach (XmlNode node in root.ChildNodes)
                {
                    if (node is XmlElement)
                    {
                        XmlElement setting = node as XmlElement;

                        // Keys are lowercased before matching; if a key appears twice, the later
                        // element wins, and unknown keys are ignored.
                        switch (setting.Attributes["key"].Value.ToLower())
                        {
                            case "startdynamicretailtext":
                                StartDynamicRetailLabel.Content = setting.Attributes["value"].Value;
                                break;
                            case "shutdowntext":
                                ShutDownLabel.Content = setting.Attributes["value"].Value;
                                break;
                            case "logofftext":
                                LogOffLabel.Content = setting.Attributes["value"].Value;
                                break;
                            case "explorertext":
                                ExplorerLabel.Content = setting.Attributes["value"].Value;
                                break;

                            case "navclientcommandline":
                                commandLine = setting.Attributes["value"].Value;
                                break;

                            case "navclientcommandlineparameters":
                                commandLineParameters = setting.Attributes["value"].Value;
                                break;
                        }

                    }

                }



                // Filling the clock once here shows the time at once instead of after the first
                // one-second tick.
                UpdateDateTimeTextBox();

                dispatcherTimer = new DispatcherTimer();
                dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
                dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
                dispatcherTimer.Start();
            }
            catch (Exception error) {
                // some error then shell doesn't load
                MessageBox.Show(error.Message);
            }

        }

        void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            UpdateDateTimeTextBox();
        }
        void UpdateDateTimeTextBox()
        {
            Date.Text = DateTime.Now.ToLongDateString();
            Time.Text = DateTime.Now.ToLongTimeString();
        }


        private void LogOff_Click(object sender, RoutedEventArgs e)
        {
            ClosingWithCommand = true;
            this.ExitWindows(0);
        }

        private void ShutDown_Click(object sender, RoutedEventArgs e)
        {
            ClosingWithCommand = true;
            // 0x18 combines EWX_POWEROFF (0x8) with EWX_FORCEIFHUNG (0x10); log-off passes 0,
            // which is EWX_LOGOFF.
            this.ExitWindows(0x18);
        }

        /// <summary>
        /// Enables SeShutdownPrivilege on this process's token and then asks Windows to end the
        /// session with the given flags. It returns false if the token cannot be opened or the
        /// privilege cannot be enabled; it throws, with the Win32 error code as the message, if the
        /// privilege lookup or ExitWindowsEx itself fails.
        /// </summary>
        private bool ExitWindows(uint flags)
        {
            System.IntPtr handle = System.IntPtr.Zero;
            TOKEN_PRIVILEGES tp = new TOKEN_PRIVILEGES();

            bool bRet = true;

            // Open Process Token for our Process
            if(!OpenProcessToken(
                GetCurrentProcess(),
                0x00000028,
                out handle))   // 28h = 40 = TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY
                {
					bRet = false;
                }
            else
			{

				// The LUID is written straight into the one privilege slot, and attribute 2 marks
				// it enabled.
				if (LookupPrivilegeValue (null, "SeShutdownPrivilege", out tp.Privileges.Luid)) 
				{
					tp.PrivilegeCount = 1;
					tp.Privileges.Attributes = 0x00000002; // SE_PRIVILEGE_ENABLED

					// Enable the shutdown privilege in the access token of this process.
					if(!AdjustTokenPrivileges(
						handle,
						false,
						ref tp,
						0,
						System.IntPtr.Zero,
						System.IntPtr.Zero))

						bRet = false;
                } else 
                    throw new System.SystemException (System.Runtime.InteropServices.Marshal.GetLastWin32Error ().ToString ());
    

				// ExitWindowsEx runs only when the privilege was enabled, because without it
				// Windows refuses shutdown and power-off.
				if (bRet == true)
				{
					if(!ExitWindowsEx(flags, 0))

						throw new System.SystemException(System.Runtime.InteropServices.Marshal.GetLastWin32Error().ToString());
				}
			}

            return bRet;
        }

        /// <summary>
        /// Starts the configured client with its parameters and blocks until it exits, so the
        /// launcher stays unresponsive while the client runs.
        /// </summary>
        private void StartDynamicRetail_Click(object sender, RoutedEventArgs e)
        {
            Process retailClient = new Process();
            retailClient.StartInfo.FileName = commandLine;
            retailClient.StartInfo.Arguments = commandLineParameters;

            try
            {
                retailClient.Start();
            }
            catch (Exception error)
            {
                // No or no such client in customSettings.config: say so, and the shell stays.
                MessageBox.Show(error.Message, "Dynamic Retail", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            // After the client exits, the window is shown, restored from minimized and activated
            // so the user lands back on the launcher.
            retailClient.WaitForExit();

			if(!this.IsVisible)
			{
				this.Show();
			}

			if(this.WindowState == WindowState.Minimized)
			{
				this.WindowState = WindowState.Normal;
			}

			this.Activate();
			// Setting Topmost on and off at once raises the window above others without leaving it
			// pinned on top.
			this.Topmost = true;
			this.Topmost = false;
			this.Focus ();

        }


        /// <summary>
        /// True when the current Windows user is in the Administrator, Power User or System
        /// Operator role; any error yields false, and errors other than access denial are also
        /// shown in a message box.
        /// </summary>
        public bool IsUserAdministrator
        {
            //see http://msdn.microsoft.com/library/default.asp?url=/library/en-us/dnclinic/html/runasuser.asp
            get
            {
                bool isAdmin;
                try
                {
                    //get the currently logged in user
                    WindowsIdentity user = WindowsIdentity.GetCurrent();
                    WindowsPrincipal principal = new WindowsPrincipal(user);
                    isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator) ||
                              principal.IsInRole(WindowsBuiltInRole.PowerUser) ||
                              principal.IsInRole(WindowsBuiltInRole.SystemOperator);
                }
                catch (UnauthorizedAccessException)
                {
                    isAdmin = false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    isAdmin = false;
                }

                return isAdmin;
            }
        }

        /// <summary>
        /// Points Shell at the saved original shell only while that process starts, waits until it
        /// is idle, and then puts this program's Shell value back, so the next logon again starts
        /// this launcher. The launcher then closes without logging off.
        /// </summary>
        private void Explorer_Click(object sender, RoutedEventArgs e)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon", true))
			{
				string strOldShell = key.GetValue ("Shell", "") as string;
				// If nothing was ever saved, the original shell is Windows' own, explorer.exe.
				string strOriginalShell = key.GetValue ("Shell.DynamicRetail.Save", "explorer.exe") as string;

				// Set Shell back to Explorer
				key.SetValue ("Shell", strOriginalShell);

				// Start Explorer
				Process explorerProcess = new Process();
				explorerProcess.StartInfo.FileName = strOriginalShell;

				explorerProcess.Start();
				explorerProcess.WaitForInputIdle();

				// Set Shell back to DynamicRetail Shell
				key.SetValue ("Shell", strOldShell);
			}

            ClosingWithCommand = true;
            Close();
        }

        /// <summary>
        /// A close that did not come from a button, such as Alt+F4, logs off the session, so users
        /// cannot drop to an empty desktop.
        /// </summary>
        void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!ClosingWithCommand)
                this.LogOff_Click(sender, new RoutedEventArgs());
        }

		/// <summary>
		/// With install true, Shell gets this executable's path, and the previous Shell is saved
		/// only when no save exists yet. For example, a first install over "explorer.exe" saves
		/// "explorer.exe", and a second install keeps that save instead of saving its own path.
		/// Uninstall restores the save and deletes it, so a second uninstall throws.
		/// </summary>
		private bool InstallAsShell(bool install)
		{

			using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows NT\\CurrentVersion\\Winlogon", true))
			{

				string strOldShell = key.GetValue ("Shell", "") as string;
				string strSavedShell = key.GetValue ("Shell.DynamicRetail.Save", "") as string;

                // Find the name of our executable
                Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
                // Install
                if (install == true) {
                    key.SetValue ("Shell", entryAssembly.Location);

                    if (string.IsNullOrEmpty (strSavedShell)) {
                        key.SetValue ("Shell.DynamicRetail.Save", strOldShell);
                    }
                } else {
                    if (!string.IsNullOrEmpty (strSavedShell)) {
                        key.SetValue ("Shell", strSavedShell);
                        key.DeleteValue ("Shell.DynamicRetail.Save");
                    } else
                        throw new Exception ("No Save of Shell found, uninstallation failed");
				}

			}

			return true;
        }


    }
	public partial class App : Application
	{
		public static StartupEventArgs StartUpArguments;

		/// <summary>
		/// Stores the startup arguments in a static field because MainWindow reads them in its
		/// constructor.
		/// </summary>
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			StartUpArguments = e;
		}
	}

}
