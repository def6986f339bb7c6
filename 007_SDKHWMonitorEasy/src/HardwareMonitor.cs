/*
 * Loads the native monitoring API and builds one component object for each CPU, GPU, SQX board,
 * vision board and chassis that the API counts. The lists stay empty until Initialize is called.
 * Each component gets this monitor, the shared API wrapper, its own index and the shared parameter
 * factory. Dispose closes the components and then releases the API wrapper.
 */
namespace SDK.HWMonitorEasy
{
	#region Imports

	using System;
	using System.Collections.Generic;
	using SDK.HWMonitorManaged;
	using SDK.HWMonitorManaged.Native;

#endregion // Imports

	public class HardwareMonitor : IHardwareMonitor
	{
		#region Constructors

		public HardwareMonitor()
		{
			// The wrapper is only created here; the native library is loaded later by Initialize.
			HWMonitorAPI = new HardwareMonitorManaged(new NativeWrapper());
		}

		#endregion

		#region Properties

		public HardwareMonitorManaged HWMonitorAPI { get; }
		public bool IsInitialised => isInitialised;


		/// <summary>
		/// Asked of the API on every access; it needs the API loaded, so it is read in Initialize
		/// only after Load.
		/// </summary>
		public SupportedPlatform Platform => HWMonitorAPI.GetPlatformType();

		public HardwareMonitorSettings Settings { get; set; } = new HardwareMonitorSettings();
		public List<IHardwareMonitorCPU> CPUs {get; } = new List<IHardwareMonitorCPU>();
		public List<IHardwareMonitorGPU> GPUs {get; } = new List<IHardwareMonitorGPU>();
		public List<IHardwareMonitorSQX> SQX {get; } = new List<IHardwareMonitorSQX>();
		public List<IHardwareMonitorVision> Vision {get; } = new List<IHardwareMonitorVision>();
		public List<IHardwareMonitorChassis> Chassis {get; } = new List<IHardwareMonitorChassis>();

		#endregion

		#region IHardwareMonitor Members

		public void Initialize()
		{
			if (!isInitialised)
			{
				// Must come first, because every count below is read from the loaded API.
				HWMonitorAPI.Load();

				#region Setup CPUs

				int cpuCount = HWMonitorAPI.GetCpuCount();
				for (var cpuIndex = 0; cpuIndex < cpuCount; cpuIndex++)
				{
					CPUs.Add(new HardwareMonitorCPU(this, HWMonitorAPI, cpuIndex, paramFactory));
				}

				#endregion Setup CPUs

				#region Setup GPUs

				int gpuCount = HWMonitorAPI.GetGpuCount();
				for (var gpuIndex = 0; gpuIndex < gpuCount; gpuIndex++)
				{
					GPUs.Add(new HardwareMonitorGPU(this, HWMonitorAPI, gpuIndex, paramFactory));
				}

				#endregion Setup GPUs

				#region Setup SQX Boards

				int sqxCount = HWMonitorAPI.GetSqxCount();
				for (var sqxIndex = 0; sqxIndex < sqxCount; sqxIndex++)
					SQX.Add(new HardwareMonitorSQX(this, HWMonitorAPI, sqxIndex, paramFactory));

				#endregion Setup SQX Boards

				#region Setup Vision Boards

				int visionCount = HWMonitorAPI.GetVisionCount();
				for (var visionIndex = 0; visionIndex < visionCount; visionIndex++)
					Vision.Add(new HardwareMonitorVision(this, HWMonitorAPI, visionIndex, paramFactory));

				#endregion Setup Vision Boards

				#region Setup Chassis

				int chassisCount = HWMonitorAPI.GetChassisCount();
				for (var chassisIndex = 0; chassisIndex < chassisCount; chassisIndex++)
				{
					// Chassis also needs the platform, which it passes on when opening its handle.
					Chassis.Add(
						new HardwareMonitorChassis(this, HWMonitorAPI, Platform, chassisIndex, paramFactory));
				}

				#endregion Setup Chassis

				// Set only after every list is filled; if a step above throws, the flag stays
				// false and a later call loads again and appends to the partly filled lists.
				isInitialised = true;
			}
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposed)
				return;

			// Dispose closes the components' native handles while the API is still loaded, then
			// releases the native API wrapper. The disposed flag makes this run at most once,
			// whether from Dispose or the finalizer.
			if (disposing)
			{
				CPUs.ForEach(cpu => cpu.Dispose());
				GPUs.ForEach(gpu => gpu.Dispose());
				SQX.ForEach(sqx => sqx.Dispose());
				Vision.ForEach(vision => vision.Dispose());
				Chassis.ForEach(chassis => chassis.Dispose());
			}
			// Runs on both paths, so the finalizer also releases the wrapper, while the components
			// are disposed only on the explicit path.
			HWMonitorAPI.Dispose();


			disposed = true;
		}

		#endregion IDisposable Members

		#region Fields

		private bool disposed;

		private bool isInitialised;
		/// <summary>
		/// One factory instance serves every component built by Initialize.
		/// </summary>
		private readonly HardwareMonitorParameterFactory paramFactory = new HardwareMonitorParameterFactory();

		#endregion Fields

		#region Finalizer

		~HardwareMonitor()
		{
			Dispose(false);
		}

		#endregion Finalizer
	}
}
