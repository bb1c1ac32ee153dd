/*
 * Loads the control panel's settings: up to ten services and two executables with their start
 * delays, the update rate, the delay after all stops, the configurator name, the executables
 * folder and the log folder. The constructor sizes the fixed arrays and then calls ReadSettings.
 * ReadSettings reads numbered keys through ConfigFileManager and the registry properties below,
 * falls back to defaults, can prompt the user for a folder, and writes corrected paths back. Each
 * registry property opens or creates a key under HKEY_LOCAL_MACHINE and turns any failure into an
 * empty or false result, or a silently skipped write.
 */
using System;
using System.Windows.Forms;
using System.Configuration;
using System.IO;

using Microsoft.Win32;

namespace CalreLor.CTMControlPanel
{
	public class ConfigData
	{
		/// <summary>
		/// Fixed capacities; ReadSettings probes keys numbered from 1 up to these values, e.g.
		/// Service1..Service10 and Exe1..Exe2.
		/// </summary>
		const int MaxServices = 10;
		const int MaxExecutables = 2;

		public static string ProductReleaseNumber = "";

		private bool dataValid;
		/// <summary>
		/// Counts the filled leading entries of the service arrays; found entries are packed from
		/// index 0, so an index need not match its key number.
		/// </summary>
		public int ServiceCount;
		public string[] ServiceName;
		public int[] Delay;
		public bool[] AvailableService;
		public int UpdateRate;
		public int DelayAfterAllStopped;
		public string DatabasePath;
		public string ExecutablePath;
		public string ConfigApp;
		public string DestinationPath;

		public int ExeCount;
		public string[] ExeName;
		public string[] ExePath;
		public int[] ExeDelay;
		public bool[] AvailableExe;

		public ConfigData()
		{
			ServiceName = new string[MaxServices];
			Delay = new int[MaxServices];
			AvailableService = new bool[MaxServices];
			ServiceCount = 0;

			ExeName = new string[MaxExecutables];
			ExePath = new string[MaxExecutables];
			ExeDelay = new int[MaxExecutables];
			AvailableExe = new bool[MaxExecutables];
			ExeCount = 0;

			// Loading happens at construction, so creating an instance can show a folder dialog
			// and write to the configuration and the registry.
			ReadSettings();
		}

		public void ReadSettings()
		{
			int i = 0;
			int j = 0;
			string regVal;
			// Reset so that a repeated call refills the service arrays from index 0.
			ServiceCount = 0;
			bool usingDefaultPath = false;

			// read product version if present
			try
			{
				ProductReleaseNumber = Convert.ToString(ConfigFileManager.ReadSetting("ProductReleaseNumber"));
			}
			catch
			{
				ProductReleaseNumber = "";
			}
			
			//get services
			for(i = 0; i < MaxServices; i++)
			{
				try
				{
					j = (i+1);
					// Example: if Service1 and Service3 exist but Service2 does not, they fill
					// slots 0 and 1 with Delay1 and Delay3, and ServiceCount ends at 2.
					ServiceName[ServiceCount] = Convert.ToString(ConfigFileManager.ReadSetting("Service" + j.ToString()));
					if(ServiceName[ServiceCount] != null)
					{
						Delay[ServiceCount] = Convert.ToInt32(ConfigFileManager.ReadSetting("Delay" + j.ToString()));
						AvailableService[ServiceCount] = true;
						ServiceCount++;
					}
					else
					{
						// A missing key only marks the next free slot unavailable; that slot is
						// overwritten if a later key is found.
						AvailableService[ServiceCount] = false;
					}
				}
				catch
				{
					AvailableService[ServiceCount] = false;
				}
			}

			// get executable files
			for(i = 0; i < MaxExecutables; i++)
			{
				try
				{
					j = (i+1);
					ExeName[ExeCount] = Convert.ToString(ConfigFileManager.ReadSetting("Exe" + j.ToString()));
					if(ExeName[ExeCount] != null)
					{
						try
						{
							// A non-empty registry ExePath takes precedence over the
							// per-executable ExePathN setting and is used for both executables; if
							// reading throws, the slot's path is left as it was.
							regVal = Exe_Path;
							if(regVal.Length > 0)
							{
								ExePath[ExeCount] = regVal;
							}
							else
							{
								ExePath[ExeCount] = Convert.ToString(ConfigFileManager.ReadSetting("ExePath" + j.ToString()));
							}
						}
						catch
						{
						}
						ExeDelay[ExeCount] = Convert.ToInt32(ConfigFileManager.ReadSetting("ExeDelay" + j.ToString()));
						AvailableExe[ExeCount] = true;
						ExeCount++;
					}
					else
					{
						AvailableExe[ExeCount] = false;
					}
				}
				catch
				{
					AvailableExe[ExeCount] = false;
				}
			}

			//get update rate
			try
			{
				UpdateRate = Convert.ToInt32(ConfigFileManager.ReadSetting("UpdateRate"));
			}
			catch
			{
				// An unreadable or non-positive rate falls back to 10; DelayAfterAllStopped below
				// follows the same pattern with 1000.
				UpdateRate = 10;
			}
			if(UpdateRate <= 0)
			{
				UpdateRate = 10;
			}

			//get delay after all services are stopped
			try
			{
				DelayAfterAllStopped = Convert.ToInt32(ConfigFileManager.ReadSetting("DelayAfterAllStopped"));
			}
			catch
			{
				DelayAfterAllStopped = 1000;
			}
			if(DelayAfterAllStopped <= 0)
			{
				DelayAfterAllStopped = 1000;
			}

			//get configurator app path
			try
			{
				ConfigApp = Convert.ToString(ConfigFileManager.ReadSetting("ConfigApp"));
			}
			catch
			{
				ConfigApp = "CTMConfigurator.exe";
			}

			// get the executable path
			try
			{
				// Sources in order: the registry ExePath, then the ExecutablePath setting when
				// that folder does not exist, then the fixed default if a read throws; each
				// fallback sets usingDefaultPath.
				ExecutablePath = Exe_Path;
				if(!Directory.Exists(ExecutablePath))
				{
					usingDefaultPath = true;
					ExecutablePath = Convert.ToString(ConfigFileManager.ReadSetting("ExecutablePath"));
				}
			}
			catch
			{
				ExecutablePath = "C:\\Program Files\\CalreLor\\cTagMaster\\";
				usingDefaultPath = true;
			}
			if(!Directory.Exists(ExecutablePath))
			{
				// With still no existing folder, the user is asked; a chosen folder gets a
				// trailing backslash and is saved to the configuration, while on cancel
				// ExecutablePath keeps its non-existent value.
				FolderBrowserDialog folderDlg = new FolderBrowserDialog();
				folderDlg.Description = "Please select the folder where the CTM executables exist!";
				folderDlg.SelectedPath = "C:\\Program Files\\CalreLor\\cTagMaster";
				if(folderDlg.ShowDialog() == DialogResult.OK)
				{
					ExecutablePath = folderDlg.SelectedPath;
					if(ExecutablePath.Length > 0)
					{
						if(!ExecutablePath[ExecutablePath.Length - 1].Equals('\\'))
						{
							ExecutablePath += "\\";
						}
					}
					ConfigFileManager.WriteSetting("ExecutablePath", ExecutablePath);
				}
			}
			else
			{
				// Normalizes to a trailing backslash so file names can be appended directly; the
				// setting is rewritten only when the backslash had to be added.
				if(ExecutablePath.Length > 0)
				{
					if(!ExecutablePath[ExecutablePath.Length - 1].Equals('\\'))
					{
						ExecutablePath += "\\";
						ConfigFileManager.WriteSetting("ExecutablePath", ExecutablePath);
					}
				}
			}

			// write using default path to registry
			if(usingDefaultPath)
			{
				// When the registry was not the source, the resulting path is copied into it so
				// the next run reads it first.
				Exe_Path = ExecutablePath;
			}

			// get log file path
			try
			{
				string startupLog;
				// The registry ErrorLogDirectory is preferred; when it is empty, a non-empty
				// StartupLogDirectory is promoted into it, and StartupLogDirectory is cleared
				// afterwards.
				DestinationPath = LogFilePath;
				DestinationPath = DestinationPath.Trim();
				startupLog = StartupLogDirectory;
				startupLog = startupLog.Trim();
				if(DestinationPath == "")
				{
					if(startupLog.Length > 0)
					{
						LogFilePath = startupLog;
						DestinationPath = startupLog;
					}
					if(!Directory.Exists(DestinationPath))
					{
						try
						{
							// With both registry values empty, creating the directory fails and
							// DestinationPath is cleared, leaving it to the fallback after this
							// block.
							Directory.CreateDirectory(DestinationPath);
						}
						catch
						{
							DestinationPath = "";
						}
					}
				}
				if(startupLog.Length > 0)
				{
					StartupLogDirectory = "";
				}
			}
			catch
			{
				try
				{
					// Reached if anything in the block above throws; the LogFilePath entry of the
					// application configuration is used instead.
					DestinationPath = ConfigurationManager.AppSettings["LogFilePath"].ToString();
				}
				catch
				{
				}
				if(!Directory.Exists(DestinationPath))
				{
					try
					{
						Directory.CreateDirectory(DestinationPath);
					}
					catch
					{
						DestinationPath = "";
					}
				}
			}
			DestinationPath = DestinationPath.Trim();
			if(DestinationPath == "")
			{
				// Last resort is a Logs folder under the application base directory; if that
				// cannot be created, DestinationPath ends empty.
				DestinationPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "Logs";
			}
			if(!Directory.Exists(DestinationPath))
			{
				try
				{
					Directory.CreateDirectory(DestinationPath);
				}
				catch
				{
					DestinationPath = "";
				}
			}
			//done
			dataValid = true;
		}

		/// <summary>
		/// Every access opens the key anew; a missing value defaults to the integer 0, so the
		/// getter returns "0" rather than empty, and any failure returns empty.
		/// </summary>
		public string Database_Path
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("Software\\CalreLor\\CTMService"))
					{
						return Convert.ToString(rKey.GetValue("DatabasePath", 0));
					}
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("Software\\CalreLor\\CTMService"))
					{
						rKey.SetValue("DatabasePath", value);
					}
				}
				catch
				{
				}
			}

		}

		public bool RunAsService
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options\\"))
					{
						// A missing value defaults to 0, giving false; a stored nonzero integer
						// gives true, and any failure gives false.
						return Convert.ToBoolean(rKey.GetValue("RunAsService", 0));
					}
				}
				catch
				{
					return false;
				}
			}
		}

		/// <summary>
		/// ReadSettings reads this first for the executable paths and the executables folder, and
		/// writes it when a fallback folder was used.
		/// </summary>
		public string Exe_Path
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						return Convert.ToString(rKey.GetValue("ExePath", ""));
					}
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						rKey.SetValue("ExePath", value);
					}
				}
				catch
				{
				}
			}
		}

		public string LogFilePath
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						return Convert.ToString(rKey.GetValue("ErrorLogDirectory", ""));
					}
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						rKey.SetValue("ErrorLogDirectory", value);
					}
				}
				catch
				{
				}
			}
		}

		public string CurrentLogFile
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						return Convert.ToString(rKey.GetValue("CurrentLogFile", ""));
					}
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						rKey.SetValue("CurrentLogFile", value);
					}
				}
				catch
				{
				}
			}
		}

		public string StartupLogDirectory
		{
			get
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						return Convert.ToString(rKey.GetValue("StartupLogDirectory", ""));
					}
				}
				catch
				{
					return "";
				}
			}
			set
			{
				try
				{
					using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\CalreLor\\CTMService\\Options"))
					{
						rKey.SetValue("StartupLogDirectory", value);
					}
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// Set true at the end of ReadSettings and never reset, so it only reports that loading ran
		/// to completion.
		/// </summary>
		public bool IsDataValid()
		{
			return dataValid;
		}
	}
}
