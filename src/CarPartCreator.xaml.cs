/*
 * Builds a BeamNG engine-tuning .jbeam file for a car picked from the vehicles folder, using the
 * engine figures held in cLua. The constructor reads the vehicles path stored for the current user
 * in the registry, then lists each subfolder that holds a file whose path contains "engine".
 * Clicking create picks a free numbered file name and asks before overwriting a file already made
 * for the same engine name. It then writes the torque curve and engine values, plus an optional
 * gearbox block and optional differential rows. The differential choice lives in static fields set
 * by the radio-button handlers and read only when the file is written.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace EngineConverter
{
    /// <summary>
    /// Interaction logic for CarPartCreator.xaml
    /// </summary>
    public partial class CarPartCreator : Window
    {
        /// <summary>
        /// Set by rdoDiff and rdoLock and read by cmdCreate_Click; as static fields they keep their
        /// values across windows of this class until a radio button sets them again.
        /// </summary>
        static string Diff, DiffLock, state;
        static double DiffTorque;
        /// <summary>
        /// Set by _readBeamPath; every output path is built as
        /// BeamPath\car\car_enginetuning_N.jbeam.
        /// </summary>
        public static String BeamPath;
        Utility.ModifyRegistry.ModifyRegistry myRegistry = new Utility.ModifyRegistry.ModifyRegistry();

        public CarPartCreator()
        {
            InitializeComponent();
            // The differential checkbox and the taller window are used only when
            // MainWindow.Transmission is true.
            if (MainWindow.Transmission == true)
            {
                chbxDiff.Visibility     = Visibility.Visible;
                this.Height             = 130;
            }
            else
            {
                chbxDiff.Visibility     = Visibility.Collapsed;
                this.Height             = 100;
            }
            _readBeamPath();
        }
        /// <summary>
        /// Read BeamNG vehicles path
        /// </summary>
        void _readBeamPath()
        {
            myRegistry.BaseRegistryKey = Registry.CurrentUser;
            BeamPath = myRegistry.Read("BEAMPATH");
            // Accepts the stored path only if its last segment is exactly "vehicles"
            // (case-sensitive); otherwise the car list stays empty and an error is shown.
            if (BeamPath.Substring(BeamPath.LastIndexOf(@"\") + 1) == "vehicles")
            {
                fillData(BeamPath);
                return;
            }
            Message.error("There was a problem with your \"vehicles\" folder. Config file deleted. \r\n Please click on \"Create Tuning\" button again.", "BeamPath");
        }

        private void cmdCreate_Click(object sender, RoutedEventArgs e)
        {
            // An empty selection stops here, before any file is touched.
            if (cmbCars.Text == "")
            {
                MessageBox.Show("Please select a car first!", "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            int count = 1;

            // Starts at 1 and settles on the first number with no file. If a file holds another
            // engine name, "" comes back and the count goes up. A matching file is either deleted
            // ("delete"), which ends the loop and reuses that number, or the whole creation is
            // cancelled. Example: _1 and _2 exist, _2 holds this engine and the user confirms, so
            // _2 is deleted and written again.
            while (File.Exists(BeamPath + @"\" + cmbCars.Text + @"\" + cmbCars.Text + "_enginetuning_" + count + ".jbeam"))
            {
                var answer = _checkEngineName(BeamPath + @"\" + cmbCars.Text + @"\" + cmbCars.Text + "_enginetuning_" + count + ".jbeam");
                if (answer == "cancel")  return;
                if (answer == "") count++;
            }

            String path = BeamPath + @"\" + cmbCars.Text + @"\" + cmbCars.Text + "_enginetuning_" + count + ".jbeam";

            // Inertia falls as Responsiveness rises; its decimal comma, if the current culture
            // uses one, is turned into a dot when written.
            String inertia = ((100 - cLua.Responsiveness) / 1000).ToString();

            int cyl = Convert.ToInt32(cLua.Cylinders);

            using (StreamWriter writeFile = new StreamWriter(path))
            {
                writeFile.WriteLine("{");

                writeFile.WriteLine("\"" + cmbCars.Text + "_enginetuning_" + count + "\": {");

                writeFile.WriteLine("\t\"information\":{");
                writeFile.WriteLine("\t\t\"authors\":\"bravedor\",");
                writeFile.WriteLine("\t\t\"name\":\"" + cLua.EngineName + "\",");
                writeFile.WriteLine("\t}");

                writeFile.WriteLine("    \"slotType\" : \"" + cmbCars.Text + "_enginetuning\",");

                writeFile.WriteLine("\t\"flexbodies\": [");
                writeFile.WriteLine("\t\t [\"mesh\", \"[group]:\", \"nonFlexMaterials\"],");
                writeFile.WriteLine("\t],");

                writeFile.WriteLine("\t\"enginetorque\":[");
                writeFile.WriteLine("\t\t[\"rpm\", \"torque\"]");
                writeFile.WriteLine("\t\t[0, 0],");

                // Writes one [rpm, torque] row per rpmList entry, paired by index with torqueList,
                // so torqueList needs at least as many entries; a [0, 0] row is written before
                // them.
                for (int c = 0; c < cLua.rpmList.Count(); c++)
                {
                    writeFile.WriteLine("        [" + cLua.rpmList[c] + ", " + cLua.torqueList[c].ToString().Replace(",", ".") + "],");
                }
                Console.ReadLine();

                writeFile.WriteLine("\t],");
                writeFile.WriteLine("\t\"engine\":{");
                // idleRPM is the first rpmList entry, so the list must not be empty here.
                writeFile.WriteLine("\t\t\"idleRPM\":" + cLua.rpmList[0] + ",");
                // The down-shift point sits 2000 below PeakTorqueRPM, so 4500 gives 2500.
                writeFile.WriteLine("\t\t\"shiftDownRPM\":" + (Convert.ToInt32(cLua.PeakTorqueRPM) - 2000) + ",");
                // GetShiftRPM adds 2000 to the peak-torque rpm but stays at least 100 below
                // maxRPM.
                writeFile.WriteLine("\t\t\"shiftUpRPM\":" + GetShiftRPM() + ",");
                writeFile.WriteLine("\t\t\"maxRPM\":" + Convert.ToInt32(cLua.MaxRPM) + ",");
                writeFile.WriteLine("\t\t\"inertia\":" + inertia.Replace(",", ".") + ",");
                // Friction comes from the cylinder count converted above.
                writeFile.WriteLine("\t\t\"friction\":" + Get_Friction(cyl) + ",");
                // The gearbox, differential ratio and locking values are written only when
                // MainWindow.Transmission is true.
                if (MainWindow.Transmission == true)
                {
                    writeFile.WriteLine("\t\t\"transmissionType\":\"manual\",");
                    string gears = _calculateGears(cLua.RatioSpacing, cLua.RatioCount, cLua.TargetTopSpeedFraction);
                    // Reverse -2.9 and neutral 0 come first. Remove drops only the final character
                    // of the ", "-terminated list, the space.
                    writeFile.WriteLine("\t\t\"gears\":[-2.9, 0, " + gears.Remove(gears.Length - 1) + "]");
                    string diff = GetDiffRatio(cLua.TargetTopSpeedFraction);
                    writeFile.WriteLine("\t\t\"differential\":" + diff + ",");
                    writeFile.WriteLine("\t\t\"clutchDuration\":0.25");

                    writeFile.WriteLine("\t\t\"viscousCoupling\":3.5");
                    // lockingTorqueLimit is set one above MaxTorque.
                    writeFile.WriteLine("\t\t\"lockingTorqueLimit\":" + (cLua.MaxTorque + 1));
                    writeFile.WriteLine("\t\t\"enableLocking\":true");
                }
                writeFile.WriteLine("\t},");
                writeFile.WriteLine();
                writeFile.WriteLine("\t\"nodes\": [");
                writeFile.WriteLine("\t\t [\"id\", \"posX\", \"posY\", \"posZ\"],");
                writeFile.WriteLine("\t],");
                writeFile.WriteLine();
                writeFile.WriteLine("\t\"beams\": [");
                writeFile.WriteLine("\t\t  [\"id1:\", \"id2:\"],");
                writeFile.WriteLine("\t\t  {\"beamPrecompression\":1, \"beamType\":\"|NORMAL\", \"beamLongBound\":1.0, \"beamShortBound\":1.0},");
                writeFile.WriteLine("\t],");
                // Rows follow Diff: FWD writes the front pair, RWD the rear pair and AWD both. Any
                // other value leaves only the header row. The torque comes from the text box as
                // typed, so edits made after rdoLock filled it go straight into the file.
                if (chbxDiff.IsChecked == true)
                {
                    writeFile.WriteLine("\t\"differentials\": [");
                    writeFile.WriteLine("\t\t\t[\"wheelName1\", \t\"wheelName2\", \"type\", \"state\", \"closedTorque\", \"engineTorqueCoef\"],");
                    if (Diff == "FWD") writeFile.WriteLine("\t\t\t[\"FL\",\"FR\", \"" + DiffLock + "\", \"" + state + "\", " + txtDiffTorque.Text + ", 1]");
                    if (Diff == "RWD") writeFile.WriteLine("\t\t\t[\"RL\",\"RR\", \"" + DiffLock + "\", \"" + state + "\", " + txtDiffTorque.Text + ", 1]");
                    if (Diff == "AWD")
                    {
                        writeFile.WriteLine("\t\t\t[\"FL\",\"FR\", \"" + DiffLock + "\", \"" + state + "\", " + txtDiffTorque.Text + ", 1]");
                        writeFile.WriteLine("\t\t\t[\"RL\",\"RR\", \"" + DiffLock + "\", \"" + state + "\", " + txtDiffTorque.Text + ", 1]");
                    }
                    writeFile.WriteLine("\t],");
                }
                writeFile.WriteLine("}");
                writeFile.WriteLine("}");
            }
            // Reports the file name and folder, then closes the window.
            Message.info("\"" + cmbCars.Text + "_enginetuning_" + count + ".jbeam\" was created in: \r\n " + BeamPath + @"\" + cmbCars.Text + @"\", "Tuning");
            this.Close();
        }
        private string GetDiffRatio(double targetTopSpeedFraction)
        {
            // Linear from 10 at fraction 0 down to 2 at fraction 1; 0.5 gives 6.
            return mathlerp(10, 2, targetTopSpeedFraction).ToString().Replace(",", ".");
        }

        private String _calculateGears(double ratioSpacing, double ratioCount, double targetTopSpeedFraction)
        {
            StringBuilder stringSerie = new StringBuilder();

            // lowerBound is 0.75 for any spacing because both ends are equal; range grows from 1
            // to 6 as spacing goes from 0 to 1.
            double lowerBound = mathlerp(0.75, 0.75, ratioSpacing);
            double range = mathlerp(1, 6, ratioSpacing);

            //1/(3x+1) -0.25 / 0.75
            // With ratioCount 1 the step is 1/0, which is infinity in double arithmetic, so only
            // one ratio is produced.
            for (double x = 0; x <= 1; x += 1d / (ratioCount - 1))
            {
                // The curve (1/(3x+1) - 0.25)/0.75 is 1 at x=0 and 0 at x=1, so ratios fall from
                // lowerBound+range to lowerBound. Example with spacing 0 and count 3: x=0 gives
                // 1.75, x=0.5 gives 0.75+0.2=0.95, x=1 gives 0.75. Each value is dot-formatted and
                // followed by ", ".
                String str = (lowerBound + range * ((1 / (3 * x + 1) - 0.25) / 0.75)).ToString();
                stringSerie.Append(str.Replace(",", ".")).Append(", ");
            }

            return stringSerie.ToString();
        }

        private static double mathlerp(double p1, double p2, double fraction)
        {
            // A fraction of 0 returns p1 and 1 returns p2; fractions outside 0..1 extrapolate past
            // the ends.
            return p1 + (p2 - p1) * fraction;
        }

        /// <summary>
        /// The up-shift point is 2000 above PeakTorqueRPM, capped at 100 below MaxRPM. Example:
        /// PeakTorqueRPM 4500 with MaxRPM 6000 gives 5900, and with MaxRPM 7000 it gives 6500.
        /// </summary>
        private string GetShiftRPM()
        {
            String rpm;
            // The >= means an exact tie is also capped: peak 4000 with MaxRPM 6000 gives 5900.
            if ((Convert.ToInt32(cLua.PeakTorqueRPM) + 2000) >= cLua.MaxRPM) rpm = (cLua.MaxRPM - 100).ToString();
            else rpm = (Convert.ToInt32(cLua.PeakTorqueRPM) + 2000).ToString();

            return rpm;
        }

        private void fillData(string p)
        {
            // Only immediate subfolders are checked. The test runs on each file's full path and is
            // case-sensitive, and each folder is added once, at its first matching file.
            string[] dirs = Directory.GetDirectories(p);

            foreach (string dir in dirs)
            {
                DirectoryInfo dir_info = new DirectoryInfo(dir);

                String[] files = Directory.GetFiles(dir + @"\");

                foreach (string file in files)
                {
                    if (file.Contains("engine"))
                    {
                        cmbCars.Items.Add(dir_info.Name);
                        break;
                    }
                }
            }
        }

        private String _checkEngineName(string path)
        {
            string[] allFoundLines = File.ReadAllLines(path);

            foreach (string s in allFoundLines)
            {
                // Matches the name line exactly as cmdCreate_Click writes it. It returns "delete"
                // after deleting on OK, "cancel" on Cancel, and "" when no line matches.
                if (s.Contains("\"name\":\"" + cLua.EngineName + "\","))
                {
                    var answer = System.Windows.MessageBox.Show("File for: " + cLua.EngineName + " was already created! \n\r Overwrite file?", "EngineConverter", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
                    if (answer == MessageBoxResult.OK)
                    {
                        File.Delete(path);
                        return "delete";
                    }
                    else return "cancel";
                }
            }
            return "";
        }

        private double Get_Friction(int cylinders)
        {
            // The per-cylinder factor shrinks as the count grows: 3–4 use 4, 5–6 use 3.5, 7–8 use
            // 3, 9–12 use 2.5, 13 and up use 2; fewer than 3 gives 0. Example: 8 cylinders give
            // 24.
            if (cylinders >= 13) return (cylinders * 2);
            if (cylinders >= 9) return (cylinders * 2.5);
            if (cylinders >= 7) return (cylinders * 3);
            if (cylinders >= 5) return (cylinders * 3.5);
            if (cylinders >= 3) return (cylinders * 4);
            else return 0;
        }

        private void chbxDiff_Checked(object sender, RoutedEventArgs e)
        {
            // Shows the drive and lock groups; the torque box appears only after LSD is chosen.
            this.Height = 190;
            grpDiff.Visibility = Visibility.Visible;
            grpLock.Visibility = Visibility.Visible;
        }

        private void chbxDiff_Unchecked(object sender, RoutedEventArgs e)
        {
            // Clears every radio button and disables the lock group, so a drive must be chosen
            // again before a lock type; the static Diff, DiffLock and state values are not reset
            // here.
            this.Height         = 130;
            grpDiff.Visibility     = Visibility.Collapsed;
            grpDiffTrq.Visibility  = Visibility.Collapsed;
            grpLock.Visibility     = Visibility.Collapsed;
            rdoAWD.IsChecked      = false;
            rdoFWD.IsChecked      = false;
            rdoLSD.IsChecked      = false;
            rdoOpen.IsChecked     = false;
            rdoRWD.IsChecked      = false;
            rdoWelded.IsChecked   = false;
            grpLock.IsEnabled     = false;
        }

        private void rdoDiff(object sender, RoutedEventArgs e)
        {
            // Choosing any drive enables the lock group. Diff is picked by matching the button's
            // label text, so a label that is none of the three leaves Diff unchanged.
            this.grpLock.IsEnabled = true;
            RadioButton rb = sender as RadioButton;
            if (rb.Content.ToString() == "Add RWD") Diff = "RWD";
            if (rb.Content.ToString() == "Add FWD") Diff = "FWD";
            if (rb.Content.ToString() == "Add AWD") Diff = "AWD";

        }

        private void rdoLock(object sender, RoutedEventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            // Open writes torque 0 and hides the box. LSD shows the box prefilled with MaxTorque
            // for editing. Welded uses the lsd type, closed, with a fixed 2000 and the box hidden.
            if (rb.Content.ToString() == "Open") {
                DiffLock = "open";
                state    = "open";
                grpDiffTrq.Visibility = Visibility.Collapsed;
                DiffTorque = 0;
                txtDiffTorque.Text = DiffTorque.ToString();
            }
            if (rb.Content.ToString() == "LSD")
            {
                DiffLock = "lsd";
                state    = "closed";
                grpDiffTrq.Visibility = Visibility.Visible;
                DiffTorque = cLua.MaxTorque;
                txtDiffTorque.Text = DiffTorque.ToString();
            }
            if (rb.Content.ToString() == "Welded")
            {
                DiffLock = "lsd";
                state    = "closed";
                grpDiffTrq.Visibility = Visibility.Collapsed;
                DiffTorque = 2000;
                txtDiffTorque.Text = DiffTorque.ToString();
            }
        }

    }
}
