/*
 * Initialises a hardware monitor and walks its chassis, CPU, GPU, SQX and Vision collections,
 * printing a heading for each device followed by its readings. A chassis also prints its power
 * supply and EPROM details when those objects are present. Print finds readings by reflection
 * instead of naming them, so any property of the generic parameter interface type is printed
 * without changes here. PCI locations are formatted by Location, which prints a dash for any part
 * that has no value.
 */
using System;
using System.Linq;
using SDK.HWMonitorEasy;

// Prints every device the hardware monitor finds, with each reading and its range.
internal static class Program
{
    private static void Main()
    {
        using (var monitor = new HardwareMonitor())
        {
            monitor.Initialize();
            Console.WriteLine($"Platform: {monitor.Platform}");
            foreach (var chassis in monitor.Chassis)
            {
                Print($"Chassis {chassis.Index}", chassis);
                var psu = chassis.PSUInformation;
                if (psu != null)
                    Console.WriteLine($"  PSU: {psu.Temperature} mC, +12 {psu.VoltagePlus12} mV, +3.3 {psu.VoltagePlus3_3} mV, 5VSB {psu.Voltage5VSB} mV, +5 {psu.VoltagePlus5} mV, +1.8 {psu.VoltagePlus1_8} mV");
                var eprom = chassis.EPROMInformation;
                // The revision string is trimmed of trailing NUL characters so the printed line
                // ends at the revision text.
                if (eprom != null)
                    Console.WriteLine($"  EPROM: revision {eprom.PlxRomRevision.TrimEnd('\0')}, fans left/middle/right {eprom.IsLeftFanConnected}/{eprom.IsMiddleFanConnected}/{eprom.IsRightFanConnected}, rpm {eprom.MinRpm}-{eprom.MaxRpm}, pwm {eprom.MinPwm}/{eprom.DefaultPwm}");
            }
            foreach (var cpu in monitor.CPUs)
                Print($"CPU {cpu.Index}", cpu);
            foreach (var gpu in monitor.GPUs)
                Print($"GPU {gpu.Index} at {Location(gpu.GetLocation())}", gpu);
            foreach (var sqx in monitor.SQX)
                Print($"SQX {sqx.Index} '{sqx.Name}' at {Location(sqx.GetLocation())}", sqx);
            foreach (var vision in monitor.Vision)
                Print($"Vision {vision.Index} '{vision.Name}' at {Location(vision.GetLocation())}", vision);
        }
    }

    private static string Location(HardwareMonitorPCILocation location)
        => $"bus {location.Bus?.ToString() ?? "-"} device {location.Device?.ToString() ?? "-"} function {location.Function?.ToString() ?? "-"}";

    /// <summary>
    /// Prints the device's readings (its IHardwareMonitorParameter properties that are not null).
    /// </summary>
    private static void Print(string heading, object device)
    {
        Console.WriteLine(heading);
        // Only properties declared exactly as the generic interface IHardwareMonitorParameter<T>
        // match. A property typed as a concrete class that implements it is skipped.
        foreach (var property in device.GetType().GetProperties().Where(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(IHardwareMonitorParameter<>)))
        {
            var reading = property.GetValue(device);
            if (reading == null)
                continue;
            // Current, Minimum and Maximum are looked up by name on the reading's runtime type,
            // because T differs from one property to the next. A reading type without one of these
            // names gives a null PropertyInfo, and the GetValue call on it throws.
            object Read(string name) => reading.GetType().GetProperty(name).GetValue(reading);
            Console.WriteLine($"  {property.Name}: {Read("Current")} ({Read("Minimum")} to {Read("Maximum")})");
        }
    }
}
