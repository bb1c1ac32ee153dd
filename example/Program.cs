using System;

using CalreLor.CTMControlPanel;

namespace Example
{
	/// <summary>
	/// Loads the panel settings and lists the services and executables they name.
	/// </summary>
	class Program
	{
		static void Main()
		{
			ConfigData config = new ConfigData();
			Console.WriteLine("ProductReleaseNumber: " + ConfigData.ProductReleaseNumber);
			Console.WriteLine("ExecutablePath: " + config.ExecutablePath);
			Console.WriteLine("DestinationPath: " + config.DestinationPath);
			Console.WriteLine("UpdateRate: " + config.UpdateRate);
			Console.WriteLine("DelayAfterAllStopped: " + config.DelayAfterAllStopped);
			Console.WriteLine("ConfigApp: " + config.ConfigApp);
			// ServiceName is left unset: the Windows service manager is not there on Linux.
			for(int i = 0; i < config.ServiceCount; i++)
			{
				CTMService service = new CTMService();
				service.Delay = config.Delay[i];
				Console.WriteLine("Service " + config.ServiceName[i] + ": delay " + service.Delay + ", " + service.CTMStatus);
			}
			for(int i = 0; i < config.ExeCount; i++)
			{
				CTMService exe = new CTMService();
				exe.IsService = false;
				exe.ExePath = config.ExePath[i];
				exe.Delay = config.ExeDelay[i];
				Console.WriteLine("Exe " + config.ExeName[i] + " (" + exe.ExePath + "): delay " + exe.Delay + ", " + exe.CTMStatus);
			}
		}
	}
}
