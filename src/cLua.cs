/*
 * Reads an engine or car-model file written as Lua table data and keeps the extracted values in
 * static fields shared by the whole application. read runs an embedded Lua loader in a fresh NLua
 * state and picks the engine or model layout from the path. It copies scalar results into static
 * fields and fills five parallel curve lists. The properties expose those fields to the main
 * window, while the chart window reads the curve lists directly. Each call clears the curve lists
 * first, so consumers see only the file read last.
 */
using System;
using NLua;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;

namespace EngineConverter
{
    class cLua
    {
        #region Process Files
        /// <summary>
        /// Defines table.load inside the Lua state. If the argument's last three characters equal
        /// the marker string, the argument is used as source text; otherwise it is treated as a
        /// path and the file is read whole in binary mode. Source whose first byte is 27, the Lua
        /// precompiled-chunk signature, is refused. Text is compiled against an empty environment
        /// table (setfenv under Lua 5.1, load in text mode otherwise), so the file's code sees no
        /// globals. Running the chunk yields an array of tables. Table values or keys whose first
        /// element indexes that array are replaced by the referenced table, and the first table is
        /// returned.
        /// </summary>
        const string tableLoad= @"--// The Load Function 
function table.load( sfile )
   
   local source,chunkname
   if string.sub( sfile,-3,-1 ) == ""--|\\"" then
      source,chunkname = sfile,""=table""
   else
      local f,ferr = io.open( sfile,""rb"" )
      if not f then return _,ferr
      end
      source = f:read( ""*a"" )
      f:close()
      chunkname = ""@"" .. sfile
   end
   if string.byte( source,1 ) == 27 then return _,""binary chunks are not accepted""
   end
   local env = {}
   if setfenv then
      tables,err = loadstring( source,chunkname )
      if tables then setfenv( tables,env ) end
   else
      tables,err = load( source,chunkname,""t"",env )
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
        /// Five parallel curve lists: entry i of each belongs to the same curve row, and chart.Init
        /// depends on all five having equal length.
        /// </summary>
        public static List<Double> rpmList = new List<Double>();
        public static List<Double> torqueList = new List<Double>();
        public static List<Double> powerList = new List<Double>();
        public static List<Double> boostList = new List<Double>();
        public static List<Double> econList = new List<Double>();

        //Basic engine parameters
        static string engineName, modelName;
        /// <summary>
        /// These fields are set by both branches of read. modelName and the gearbox and weight
        /// fields below are written only by the model branch, so after an engine file they still
        /// hold values from any earlier model read.
        /// </summary>
        static double maxRPM, peakPower, peakTorqueRPM, peakPowerRPM, maxTorque, responsiveness, cylinders;
        //Model engine parameters
        static double targetTopSpeedFraction, diffRatio, ratioSpacing, engineWeight, ratioCount, carWeight;
        
        /// <summary>
        /// Returns "engine" or "model" for the layout it parsed, or an empty string when the path
        /// contains neither folder name. The test is a substring match and "Engines" is checked
        /// first, so a path containing both takes the engine branch.
        /// </summary>
        public static string read(string engineFileName)
        {
            // Clearing first means an unrecognised path leaves all five lists empty rather than
            // holding the previous file's curves.
            rpmList.Clear();
            torqueList.Clear();
            powerList.Clear();
            econList.Clear();
            boostList.Clear();
            
            if (engineFileName.Contains("Engines"))
            {
                using Lua lua = new Lua();
                lua.LoadCLRPackage();
                lua.DoString(tableLoad, "chunk");
                // table.load must already be defined when the next DoString calls it. The path is
                // handed over as a Lua global rather than spliced into the script text, so quotes
                // or backslashes in the path cannot change the script.
                lua["engineFileName"] = engineFileName;
                lua.DoString("engineInfo = table.load(engineFileName)", "chunk");
                LuaTable engineInfo = (LuaTable)lua["engineInfo"];
                LuaTable config = (LuaTable)engineInfo["BlockConfig"];
                LuaTable results = (LuaTable)engineInfo["Results"];
                // maxRPM has to be read before the loop because it decides how many curve rows are
                // copied.
                maxRPM = Convert.ToDouble(results["rpm"]);
                LuaTable curves = (LuaTable)results["Curves"];
                engineName = (string)engineInfo["Name"];
                cylinders = Convert.ToDouble(config["Cylinders"]);
                peakPower = Convert.ToDouble(results["PeakPower"]);
                peakTorqueRPM = Convert.ToDouble(results["peakTorque"]);
                peakPowerRPM = Convert.ToDouble(results["PeakPowerRPM"]);
                maxTorque = Convert.ToDouble(results["torque"]);
                responsiveness = Convert.ToDouble(results["Responsiveness"]);
                
                // The row count is (int)(maxRPM - 500), integer-divided by 100, plus one. For
                // example, 7000 gives 6500 / 100 + 1 = 66, and 7050 also gives 66 because the
                // division truncates. Indexes start at 1 because the rows form a Lua array.
                for (int i = 1; i <= (((int)(maxRPM - 500) / 100)) + 1; i++)
                {
                    // Each row holds rpm, torque, power, economy and boost at indexes 1 to 5.
                    // Every list gets exactly one entry per row, which keeps them aligned.
                    LuaTable curveValues = (LuaTable)curves[i];
                    rpmList.Add(Convert.ToDouble(curveValues[1]));
                    torqueList.Add(Convert.ToDouble(curveValues[2]));
                    powerList.Add(Convert.ToDouble(curveValues[3]));
                    econList.Add(Convert.ToDouble(curveValues[4]));
                    boostList.Add(Convert.ToDouble(curveValues[5]));
                }

                return "engine";
            }
            else if (engineFileName.Contains("Models")) 
            {
                using Lua lua = new Lua();
                lua.LoadCLRPackage();
                lua.DoString(tableLoad, "chunk");
                lua["engineFileName"] = engineFileName;
                lua.DoString("engineInfo = table.load(engineFileName)", "chunk");
                // A model file nests a whole engine record under ModelInfo.EngineInfo, so the
                // engine figures come from engineResults rather than from the car's own Results
                // table.
                LuaTable modelInfo = (LuaTable)lua["engineInfo"];
                LuaTable carInfo = (LuaTable)modelInfo["ModelInfo"];
                LuaTable tyres = (LuaTable)carInfo["TyreDetails"];
                LuaTable results = (LuaTable)carInfo["Results"];
                LuaTable engine = (LuaTable)carInfo["EngineInfo"];
                LuaTable gearbox = (LuaTable)carInfo["Gearbox"];
                LuaTable ratios = (LuaTable)gearbox["Ratios"];
                LuaTable diff = (LuaTable)gearbox["Differential"];
                LuaTable engineResults = (LuaTable)engine["Results"];
                LuaTable curves = (LuaTable)engineResults["Curves"];
                LuaTable config = (LuaTable)engine["BlockConfig"];
                //Car's properties
                modelName = (string)carInfo["Name"];
                engineName = (string)engine["Name"];
                cylinders = Convert.ToDouble(config["Cylinders"]);
                peakPower = Convert.ToDouble(engineResults["PeakPower"]);
                peakTorqueRPM = Convert.ToDouble(engineResults["peakTorque"]);
                peakPowerRPM = Convert.ToDouble(engineResults["PeakPowerRPM"]);
                maxTorque = Convert.ToDouble(engineResults["torque"]);
                responsiveness = Convert.ToDouble(engineResults["Responsiveness"]);
                maxRPM = Convert.ToDouble(engineResults["rpm"]);
                targetTopSpeedFraction = Convert.ToDouble(gearbox["TargetTopSpeedFraction"]);
                diffRatio = Convert.ToDouble(gearbox["DiffRatio"]);
                ratioSpacing = Convert.ToDouble(gearbox["RatioSpacing"]);
                ratioCount = Convert.ToDouble(ratios["RatioCount"]);
                engineWeight = Convert.ToDouble(engineResults["Weight"]);
                carWeight = Convert.ToDouble(results["Weight"]);
                // These car results are only written to the console; none of them is stored in a
                // field.
                Console.WriteLine("TopSpeed: " + Convert.ToDouble(results["TopSpeed"]));
                Console.WriteLine("HundredTime: " + Convert.ToDouble(results["HundredTime"]));
                Console.WriteLine("BrakingDistance: " + Convert.ToDouble(results["BrakingDistance"]));
                Console.WriteLine("WheelSpinFraction: " + Convert.ToDouble(results["WheelSpinFraction"]));
                Console.WriteLine("Capacity: " + Convert.ToDouble(engine["Capacity"]));
                Console.WriteLine("MaxAppliedPower: " + Convert.ToDouble(diff["MaxAppliedPower"]));
                Console.WriteLine("OverallDiameter: " + Convert.ToDouble(tyres["OverallDiameter"]));
                Console.WriteLine("Rim: " + Convert.ToDouble(tyres["Rim"]));
                
                for (int i = 1; i <= (((int)(maxRPM - 500) / 100)) + 1; i++)
                {
                    LuaTable curveValues = (LuaTable)curves[i];
                    rpmList.Add(Convert.ToDouble(curveValues[1]));
                    torqueList.Add(Convert.ToDouble(curveValues[2]));
                    powerList.Add(Convert.ToDouble(curveValues[3]));
                    econList.Add(Convert.ToDouble(curveValues[4]));
                    boostList.Add(Convert.ToDouble(curveValues[5]));
                }
                Console.Read();
                return "model";
            }
            return "";
        }
        #endregion
        #region Properties

       public static string EngineName
       {
          get { return engineName; }
          set { engineName = value; }
       }
       
       /// <summary>
       /// MaxPower, MaxTorque and Responsiveness round on read using Math.Round's default
       /// round-half-to-even rule, so 2.5 gives 2 and 3.5 gives 4. Their setters store the value
       /// unrounded.
       /// </summary>
       public static double MaxPower
       {
          get { return Math.Round( peakPower  ); }
          set { peakPower = value; }
       }

       public static double MaxRPM
       {
          get { return maxRPM; }
          set { maxRPM = value; }
       }

       public static double PeakTorqueRPM
       {
           get { return peakTorqueRPM; }
           set { peakTorqueRPM = value; }
       }

       public static double PeakPowerRPM
       {
           get { return peakPowerRPM; }
           set { peakPowerRPM = value; }
       }
      
       public static double MaxTorque
       {
          get { return Math.Round( maxTorque  ); }
          set { maxTorque = value; }
       }

       public static double Responsiveness
       {
          get { return Math.Round( responsiveness ); }
          set { responsiveness = value; }
       }

       public static double Cylinders
       {
          get { return cylinders; }
          set { cylinders = value; }
       }
        //Models

       public static string ModelName
       {
           get { return modelName; }
           set { modelName = value; }
       }

       public static double TargetTopSpeedFraction
       {
           get { return targetTopSpeedFraction; }
           set { targetTopSpeedFraction = value; }
       }

       public static double DiffRatio
       {
           get { return diffRatio; }
           set { diffRatio = value; }
       }

       public static double RatioSpacing
       {
           get { return ratioSpacing; }
           set { ratioSpacing = value; }
       }

       public static double RatioCount
       {
           get { return ratioCount; }
           set { ratioCount = value; }
       }

       public static double EngineWeight
       {
           get { return engineWeight; }
           set { engineWeight = value; }
       }

       public static double CarWeight
       {
           get { return carWeight; }
           set { carWeight = value; }
       }
        #endregion
    }
}
