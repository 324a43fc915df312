/*
 * Builds the data for a performance chart window from the engine curves that cLua.read loaded most
 * recently. The constructor loads the XAML and makes the window its own DataContext. It then
 * copies each curve row into a Point, converting power and torque to the units chosen by
 * MainWindow's static HP and NM flags. The points go into an ObservableCollection exposed through
 * Data for binding. Closing the window sets the public Message field.
 */
namespace EngineConverter
{
    using System;  
    using System.Collections.ObjectModel;  
    using System.Windows;  
    using System.Windows.Controls;  
    using System.Windows.Controls.DataVisualization.Charting;

    /// <summary>
    /// Interaction logic for chart.xaml
    /// </summary>
    public partial class chart : Window
    {

        #region Public Properties
        /// <summary>
        /// Inside this class the name Message refers to this field, not to the Message helper
        /// class. It stays an empty string until the window's Closed event fires.
        /// </summary>
        public string Message = "";
        const string tableLoad = @"--// The Load Function 
function table.load( sfile )
   
   if string.sub( sfile,-3,-1 ) == ""--|\\"" then
      tables,err = loadstring( sfile )
   else
      tables,err = loadfile( sfile )
   end
   if err then return _,err
   end
   tables = tables()
   for idx = 1,#tables do
      local tolinkv,tolinki = {},{}
      for i,v in pairs( tables[idx] ) do
         if type( v ) == ""table"" and tables[v[1]] then
            table.insert( tolinkv,{ i,tables[v[1]] } )
         end
         if type( i ) == ""table"" and tables[i[1]] then
            table.insert( tolinki,{ i,tables[i[1]] } )
         end
      end
      
      for _,v in ipairs( tolinkv ) do
         tables[idx][v[1]] = v[2]
      end
      
      for _,v in ipairs( tolinki ) do
         tables[idx][v[2]],tables[idx][v[1]] =  tables[idx][v[1]],nil
      end
   end
   return tables[1]
end";
        /// <summary>
        /// Holds one chart sample. Deriving from DependencyObject and registering each value as a
        /// dependency property lets WPF bindings read Rpm, Torque, Power, Economy and Boost by
        /// name.
        /// </summary>
        public class Point : DependencyObject  
        {  
            public Point(double rpm, double torque, double power, double economy, double boost)  
            {  
                Rpm = rpm;  
                Torque = torque;  
                Power = power;  
                Economy = economy;
                Boost = boost;  
            }  
  
            /// <summary>
            /// Each registered name matches its CLR wrapper property and must be unique for the
            /// owner type Point, because Register throws on a duplicate name for the same owner.
            /// </summary>
            public static readonly DependencyProperty _rpm = DependencyProperty.Register("Rpm", typeof(double), typeof(Point));  
            public double Rpm  
            {  
                get  
                {  
                    return (double)GetValue(_rpm);  
                }  
                set  
                {  
                    SetValue(_rpm, value);  
                }  
            }  
  
            public static readonly DependencyProperty _torque = DependencyProperty.Register("Torque", typeof(double), typeof(Point));  
            public double Torque  
            {  
                get  
                {  
                    return (double)GetValue(_torque);  
                }  
                set  
                {  
                    SetValue(_torque, value);  
                }  
            }  
  
            public static readonly DependencyProperty _power = DependencyProperty.Register("Power", typeof(double), typeof(Point));  
            public double Power  
            {  
                get  
                {
                    return (double)GetValue(_power);  
                }  
                set  
                {  
                    SetValue(_power, value);  
                }  
            }

            public static readonly DependencyProperty _economy = DependencyProperty.Register("Economy", typeof(double), typeof(Point));
            public double Economy
            {
                get
                {
                    return (double)GetValue(_economy);
                }
                set
                {
                    SetValue(_economy, value);
                }
            }

            public static readonly DependencyProperty _boost = DependencyProperty.Register("Boost", typeof(double), typeof(Point));
            public double Boost
            {
                get
                {
                    return (double)GetValue(_boost);
                }
                set
                {
                    SetValue(_boost, value);
                }
            }
        } 
        #endregion

        #region Private Properties

        public double trq, pwr, nm;
        ObservableCollection<Point> _data = new ObservableCollection<Point>();
        #endregion

        #region Constructor/Init
        public chart()  
        {          
            InitializeComponent();          
            // DataContext is set before Init adds any points. Those later additions still reach
            // bound views because _data is an ObservableCollection, which raises a change
            // notification for each Add.
            DataContext = this;  
            // Init must come after InitializeComponent because it writes the Title of powerLine
            // and torqueLine, which are the named elements the XAML creates.
            Init();
            Closed += new EventHandler(chart_Closed);
        } 
        #endregion  
  
        #region Private Methods
        /// <summary>
        /// Walks rpmList by index and reads the same index from the other four lists, so it relies
        /// on cLua.read having filled all five lists to the same length. With empty lists no points
        /// are added and both series titles keep their XAML values.
        /// </summary>
        private void Init()
        {
            for (int i = 0; i < cLua.rpmList.Count; i++)  
            {
                double rpm = cLua.rpmList[i];
                double torque = cLua.torqueList[i];
                double power = cLua.powerList[i];
                double economy = cLua.econList[i];
                double boost = cLua.boostList[i];
                
                if (MainWindow.HP)
                {
                    // With HP set, kilowatts become horsepower: 100 kW times 1.341 gives 134.1 hp.
                    power = cLua.powerList[i] * MainWindow.kW2HP;
                    powerLine.Title = "Power (hp)";
                }
                if (!MainWindow.NM)
                {
                    // NM false selects lb-ft: 400 Nm times 0.7376 gives 295.04 lb-ft. Economy and
                    // boost pass through unchanged.
                    torque = cLua.torqueList[i] * MainWindow.NM2LB;
                    torqueLine.Title = "Torque (lb-ft)";
                }
                    _data.Add(new Point(rpm, torque, power, economy, boost));  
            }  
        }
        private void chart_Closed(object sender, EventArgs e)
        {
            Message = "closed";
        }
        #endregion  
  
        #region Public Methods 
        /// <summary>
        /// Returns the collection instance itself, so whoever reads Data sees the same points the
        /// window holds.
        /// </summary>
        public ObservableCollection<Point> Data  
        {  
            get  
            {  
                return _data;  
            }  
        }  
        #endregion  
    }
}
