/*
 * Runs the main window: the user picks or drops a Lua engine or model file, cLua.read parses it,
 * and the window shows the extracted figures and enables the chart and part buttons. Static HP and
 * NM flags hold the chosen power and torque units. They are read here when filling the text boxes
 * and by the chart window when it builds its points. The current path lives only in the drop
 * button's Content, which the unit handlers and the convert button read back. Registry values
 * supply the folders used by the file dialog, the reset and the tuning cleanup.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using MessageBox = System.Windows.MessageBox;

namespace EngineConverter
{
    public partial class MainWindow : Window
   {
        #region properties
        Utility.ModifyRegistry.ModifyRegistry myRegistry = new Utility.ModifyRegistry.ModifyRegistry();

        /// <summary>
        /// Both flags default to false, so until a radio button fires, power shows in kW and torque
        /// in lb-ft.
        /// </summary>
        public static bool HP, NM;
        /// <summary>
        /// True after a model file was read and false after an engine file; it is exposed through
        /// the Transmission property.
        /// </summary>
        static bool transmission = false;
        public static double NM2LB = 0.7376;
        public static double kW2HP = 1.341;
        public static string Version = "Engine Converter - V2.1.1";
        #endregion
       public MainWindow()
        {
          InitializeComponent();
          this.Title = Version;
        }

        #region generalevents

        private void cmdExit_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Selects hp when the radio button's Content is exactly "hp", and kW otherwise. The text
        /// boxes are refreshed only once a .lua path sits in the drop button, because _fillGUI
        /// formats cLua's fields from the last read.
        /// </summary>
        private void PwrRdoCheck(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton myControl = sender as  System.Windows.Controls.RadioButton;
            if (myControl.Content.ToString() == "hp")
                HP = true;
            else HP = false;
            string path = cmdDrop.Content.ToString();
            if (path != "Drop Automation Game Engine here" && path.Contains(".lua"))
            {
                _fillGUI();
            }
        }
        /// <summary>
        /// Same pattern for torque: Content "Nm" selects newton-metres and anything else selects
        /// lb-ft.
        /// </summary>
        private void TrqRdoCheck(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton myControl = sender as System.Windows.Controls.RadioButton;
            if (myControl.Content.ToString() == "Nm")
                NM = true;
            else NM = false;
            string path = cmdDrop.Content.ToString();
            if (path != "Drop Automation Game Engine here" && path.Contains(".lua"))
            {
                _fillGUI();
            }
        }
        private void cmdDrop_Click(object sender, RoutedEventArgs e)
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            OpenFileDialog ofd = new OpenFileDialog();
            // Opens the dialog in the folder stored under AUTOMATIONPATH for the current user.
            ofd.InitialDirectory = myRegistry.Read("AUTOMATIONPATH");
            ofd.Filter = "Automation engine files (*.lua)|*.lua";
            if (ofd.ShowDialog() == true)
            {
                // The path goes into Content before parsing so that later unit changes and the
                // convert button can find it.
                cmdDrop.Content = ofd.FileName;
                _ReadLua(cmdDrop.Content.ToString());
            }
        }
        private void cmdDrop_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Any exception from parsing the dropped file is shown in an error box instead of
                // escaping the drag-and-drop handler.
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Note that you can have more than one file.
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Assuming you have one file that you care about, pass it off to whatever
                    // handling code you have defined.
                    cmdDrop.Content = files[0];
                    _ReadLua(files[0]);
                }
            }
            catch (Exception ex)
            {
                Message.error(ex.Message, "cmdDrop_Drop()");
            }
        }
        private void _ReadLua(string p)
        {
            // The placeholder check and the .lua substring test stop the parser from running
            // before a file is chosen. Every read result other than "engine", including the empty
            // string for a path in neither folder, takes the model layout below.
            if (p != "Drop Automation Game Engine here" && p.Contains(".lua"))
            {
                if (cLua.read(p) == "engine")
                {
                    transmission = false;
                    ModelName.Visibility = Visibility.Hidden;
                    txtModelName.Visibility = Visibility.Hidden;
                    // The engine layout hides the model-name row and sets the window to 380 units
                    // high; the model layout shows that row at 415.
                    this.Height = 380;
                    _fillGUI();
                    cmdChart.IsEnabled = true;
                    cmdPart.IsEnabled = true;
                }
                else
                {
                    transmission = true;
                    ModelName.Visibility = Visibility.Visible;
                    txtModelName.Visibility = Visibility.Visible;
                    _fillGUI();
                    this.Height = 415;
                    cmdChart.IsEnabled = true;
                    cmdPart.IsEnabled = true;
                }
            }
            else Message.info("Unknown file", "");
        }
        /// <summary>
        /// Writes cLua's values with unit suffixes, then overwrites torque and power when lb-ft or
        /// hp are selected. MaxPower is already rounded, so 150 kW becomes 150 times 1.341 =
        /// 201.15, shown as 201 hp. Likewise 400 Nm becomes 295.04, shown as 295 lb-ft.
        /// </summary>
        private void _fillGUI()
        {
            txtModelName.Text = cLua.ModelName; txtEngineName.Text = cLua.EngineName;
            txtMaxPower.Text = cLua.MaxPower.ToString() + " kW";
            txtMaxRPM.Text = cLua.MaxRPM.ToString() + " rpm";
            txtRPMTorque.Text = cLua.PeakTorqueRPM.ToString() + " rpm";
            txtRPMPower.Text = cLua.PeakPowerRPM.ToString() + " rpm";
            txtMaxTorque.Text = cLua.MaxTorque.ToString() + " Nm";
            if (NM == false)
                txtMaxTorque.Text = Math.Round(cLua.MaxTorque * MainWindow.NM2LB).ToString() + " lb-ft";
            if (HP == true)
                txtMaxPower.Text = Math.Round(cLua.MaxPower * MainWindow.kW2HP).ToString() + " hp";
        }

        #endregion

        private void cmdChart_Click(object sender, RoutedEventArgs e)
        {
            lblStatus.Text = "Please wait: Generating Performance Chart";
            // The chart copies cLua's curve lists in its constructor, so it reflects whichever
            // file was read last.
            chart tw = new chart();
            tw.Show();
            lblStatus.Text = "";
        }

        private void cmdPart_Click(object sender, RoutedEventArgs e)
        {
            CarPartCreator tw = new CarPartCreator();
            tw.Show();
        }
        private void reset_Click(object sender, RoutedEventArgs e)
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            MessageBoxResult r = System.Windows.MessageBox.Show("This will reset your BeamNG Path. Do you want to proceed?", "Reset config?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
            // Both stored paths are deleted only after Yes. The setup window then opens and this
            // window closes.
            if (r == MessageBoxResult.Yes)
            {
                myRegistry.DeleteKey("BEAMPATH");
                myRegistry.DeleteKey("AUTOMATIONPATH");
                StartUp tw = new StartUp();
                tw.Show();
                this.Close();
            }
        }
        public static bool Transmission
        {
            get { return MainWindow.transmission; }
            set { MainWindow.transmission = value; }
        }

        private void TuningsDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            //List where deleted files will be stored
            System.Collections.Generic.List<string> remove = new System.Collections.Generic.List<string>();
            string p = myRegistry.Read("BEAMPATH");
            // Collects every matching tuning file under the BEAMPATH folder and all its subfolders
            // first. This way confirmation is asked only when there is something to delete, and
            // the number of deleted files can be reported.
            foreach (string files in System.IO.Directory.GetFiles(p, "*_enginetuning_*.jbeam", System.IO.SearchOption.AllDirectories))
            { remove.Add(files); }
            if (remove.Count() != 0)
            {
                MessageBoxResult result = System.Windows.MessageBox.Show("This will delete all previous created Tunings. Do you want to proceed?", "Delete tunings?", MessageBoxButton.YesNo, MessageBoxImage.Warning);
                if (result == MessageBoxResult.Yes)          
                {
                    foreach (string files in remove)
                    {
                        System.IO.File.Delete(files);
                    } //Deletes all tunings
                    Message.info("Deleted " + remove.Count() + " files.", "Delete tunings");
                    remove.Clear(); //Clear list
                }
            }
            else Message.error("There are no tunings to delete", "Delete tunings");
        }

        private void cmdConvert_Click(object sender, RoutedEventArgs e)
        {
            // Re-parses the path held in the drop button, which refreshes every field from the
            // file as it is now on disk.
            _ReadLua(cmdDrop.Content.ToString());
        }
   }
}
