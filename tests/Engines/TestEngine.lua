return {
{ Name = "Test I4", BlockConfig = {2}, Results = {3} },
{ Cylinders = 4 },
{ rpm = 1000, torque = 150.4, peakTorque = 800, PeakPower = 60.6, PeakPowerRPM = 1000, Responsiveness = 55.5, Curves = {4} },
{ {5}, {6}, {7}, {8}, {9}, {10} },
{ 500, 120, 6.3, 310, 0 },
{ 600, 130, 8.2, 305, 0 },
{ 700, 140, 10.3, 300, 0.1 },
{ 800, 150.4, 12.6, 298, 0.2 },
{ 900, 148, 13.9, 302, 0.3 },
{ 1000, 145, 15.2, 306, 0.3 },
}
