/*
 * Uses the lower-level monitor API directly. After Load it reads the platform, changes the
 * watchdog away from its defaults and reads it back. It then opens chassis 0 with that platform
 * and registers one status callback per chassis parameter. Finally it sleeps for the first
 * argument's number of seconds (30 by default), so that callbacks can report changes while it
 * waits.
 */
using System;
using System.Threading;
using SDK.HWMonitorManaged;
using SDK.HWMonitorManaged.Native;

// Shows what the easy layer does not reach: the platform, the watchdog and a status callback,
// which fires while the program runs when a chassis reading changes.
internal static class Program
{
    private static void Main(string[] args)
    {
        var seconds = args.Length > 0 ? int.Parse(args[0]) : 30;
        using (var monitor = new HardwareMonitorManaged(new NativeWrapper()))
        {
            monitor.Load();
            var platform = monitor.GetPlatformType();
            Console.WriteLine($"Platform: {platform}");

            monitor.GetWatchdogDefaults(out var status, out var timeout);
            Console.WriteLine($"Watchdog defaults: enabled {status}, timeout {timeout}");
            // Both values move away from the defaults so the next read shows a visible change:
            // defaults false and 60 become true and 90.
            monitor.SetWatchdogStatus(!status, timeout + 30);
            monitor.GetWatchdogStatus(out status, out timeout);
            Console.WriteLine($"Watchdog now: enabled {status}, timeout {timeout}");

            if (monitor.GetChassisCount() == 0)
            {
                Console.WriteLine("No chassis to watch.");
                return;
            }
            using (var chassis = monitor.OpenChassis(0, platform))
            {
                var watched = (ChassisParameter[])Enum.GetValues(typeof(ChassisParameter));
                // This depends on the count member being the last value that Enum.GetValues
                // returns, which holds only while it has the highest underlying value.
                Array.Resize(ref watched, watched.Length - 1); // without CHASSIS_NUM_SUPPORTED_PARAMETERS
                // One callback is created for each watched parameter, in the same order, and the
                // two arrays are registered as matching lists. Each callback only prints and
                // reports NO_ERROR.
                var callbacks = Array.ConvertAll(watched, _ => new ChassisStatusUpdatedDelegate((handle, parameter, value, userData) =>
                {
                    Console.WriteLine($"Status callback: {parameter} is now {value}");
                    return HWMonitorErrorCode.NO_ERROR;
                }));
                monitor.RegisterChassisStatusCB(chassis, watched, callbacks);
                Console.WriteLine($"Watching chassis 0 for {seconds} s: change a reading in the machine file.");
                // The main thread does nothing during this wait; the callbacks print their
                // messages meanwhile, and the chassis is disposed only after the sleep ends.
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
            }
        }
    }
}
