/*
 * Runs a setup wizard that asks for the BeamNG "vehicles" folder and then the Automation "Engines"
 * folder, storing each under the current user's registry through ModifyRegistry. Success on each
 * step moves to the next panel: BeamNG, then Automation, then a success panel. A reset button
 * deletes both stored values and returns to the first panel, and another button opens MainWindow
 * and closes the wizard.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using Microsoft.WindowsAPICodePack.Dialogs;
using EngineConverter.Utility.ModifyRegistry;


namespace EngineConverter
{
    /// <summary>
    /// Interaction logic for StartUp.xaml
    /// </summary>
    public partial class StartUp : Window
    {

        ModifyRegistry myRegistry = new ModifyRegistry();
        public StartUp()
        {
            InitializeComponent();

        }

        private void cmdBeamPath_Click(object sender, RoutedEventArgs e)
        {
            // name is used both as the registry value name and as the caption of error messages.
            string path = @"C:\", title = "Please select the 'vehicles' folder inside your BeamNG directory:", check = "vehicles",name = "BeamPath";

            if ( _openDialog(path, name, title, check) == true)
            {
                nOK_beamNG.Visibility      = Visibility.Hidden;
                OK_beamNG.Visibility       = Visibility.Visible;

                stkBeamNG.Visibility       = Visibility.Hidden;
                stkAutomation.Visibility   = Visibility.Visible;
            }
        }

        private bool _openDialog(string path,string name,string title,string check)
        {
            CommonOpenFileDialog dialog = new CommonOpenFileDialog
            {
                Title                    = title,
                IsFolderPicker           = true,
                InitialDirectory         = path,
                AddToMostRecentlyUsedList = false,
                AllowNonFileSystemItems  = false,
                DefaultDirectory         = path,
                EnsureFileExists         = true,
                EnsurePathExists         = true,
                EnsureReadOnly           = false,
                EnsureValidNames         = true,
                Multiselect              = false,
                ShowPlacesList           = true
            };

            if (dialog.ShowDialog() == CommonFileDialogResult.Ok)
            {
                var folder = dialog.FileName;
                // The chosen folder's last segment must equal check exactly (case-sensitive). A
                // mismatch returns false without writing, so the panel stays up for another try.
                String folderName = folder.Substring(folder.LastIndexOf(@"\") + 1);
                if (folderName != check)
                {
                    Message.error("You need to select the \"" + check + "\" folder inside " + name + " path. \r\n Let's try this again!", name);
                    return false;
                }
                try
                {
                    myRegistry.BaseRegistryKey = Registry.CurrentUser;
                    myRegistry.Write(name, folder);
                    return true;
                }
                catch (Exception ex)
                {
                    Message.error(ex.Message, name);
                }
            }
            return false;
        }

        private void cmdAutomationPath_Click(object sender, RoutedEventArgs e)
        {
            // The dialog starts in Documents\Automation.
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Automation", title = "Please select the 'Engines' folder inside your Automation documents directory:", check = "Engines", name = "AutomationPath";

            if (_openDialog(path, name, title, check) == true)
            {
                nOK_automation.Visibility = Visibility.Hidden;
                OK_automation.Visibility = Visibility.Visible;
                // Switches to the success panel; _checkRegPath reads nothing back from the
                // registry.
                _checkRegPath();
            }
        }

        private void _checkRegPath()
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            stkAutomation.Visibility   = Visibility.Hidden;
            stkSuccess.Visibility      = Visibility.Visible;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            var msg = MessageBox.Show("This will restart Configuration Wizard. Do you want to proceed?", "Reset config?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            if (msg == MessageBoxResult.Yes)
            {
                // Both stored paths are removed, and every panel and status icon returns to the
                // first-step state.
                myRegistry.DeleteKey("BEAMPATH");
                myRegistry.DeleteKey("AUTOMATIONPATH");

                stkBeamNG.Visibility     = Visibility.Visible;
                stkAutomation.Visibility = Visibility.Hidden;
                stkSuccess.Visibility    = Visibility.Hidden;

                nOK_automation.Visibility = Visibility.Visible;
                OK_automation.Visibility = Visibility.Hidden;

                nOK_beamNG.Visibility    = Visibility.Visible;
                OK_beamNG.Visibility     = Visibility.Hidden;
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            // Opens the main window before closing this one.
            MainWindow mw = new MainWindow();
            mw.Show();
            this.Close();
        }
    }
}
