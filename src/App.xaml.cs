/*
 * Picks the first window at startup: if reading BEAMPATH from the current user's registry returns
 * null, StartUp opens, otherwise MainWindow.
 */
using System.Windows;

namespace EngineConverter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        Utility.ModifyRegistry.ModifyRegistry myRegistry = new Utility.ModifyRegistry.ModifyRegistry();
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Set before the Read below, so BEAMPATH is looked up under the current-user hive.
            myRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            if (myRegistry.Read("BEAMPATH") == null)
            {


                StartUp sp = new StartUp();
                sp.Show();

            }
            else
            {
                MainWindow mw = new MainWindow();
                mw.Show();
            }
        }
    }
}
