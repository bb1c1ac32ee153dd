/*
 * Each test writes the running host's own configuration file and the Options registry key, builds
 * a ConfigData, and checks the values it loaded. All tests share that one file and key, so running
 * them in parallel is disabled. Every test instance gets a fresh temporary folder, which Load
 * always sets as ExecutablePath.
 */
using System;
using System.IO;

using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalreLor.CTMControlPanel.Tests
{
	/// <summary>
	/// Loads ConfigData from a config file and registry values that each test writes itself.
	/// </summary>
	public class ConfigDataTests
	{
		const string OptionsKey = "SOFTWARE\\CalreLor\\CTMService\\Options";

		private string folder;

		public ConfigDataTests()
		{
			// The "N" format gives 32 hex digits with no hyphens, so each test instance gets its
			// own folder name.
			folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
		}

		// Writes the settings as appSettings and the registry options, then loads them; the
		// executables folder always exists, so no folder dialog is shown.
		private ConfigData Load(string appSettings, string exePath, string startupLog)
		{
			// ExecutablePath comes first and points at the temp folder; the test's own settings
			// follow it.
			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>"
				+ Setting("ExecutablePath", folder) + appSettings
				+ "</appSettings></configuration>";
			// This replaces the whole file that ConfigFileManager opens on each call, so nothing
			// from an earlier test survives in it.
			File.WriteAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile, xml);
			using(RegistryKey rKey = Registry.LocalMachine.CreateSubKey(OptionsKey))
			{
				rKey.SetValue("ExePath", exePath);
				rKey.SetValue("ErrorLogDirectory", "");
				rKey.SetValue("StartupLogDirectory", startupLog);
			}
			return new ConfigData();
		}

		private static string Setting(string key, string value)
		{
			// Key and value go into the XML unescaped, so they must not contain quotes or angle
			// brackets.
			return "<add key=\"" + key + "\" value=\"" + value + "\" />";
		}

		[Fact]
		public void ServicesArePackedAndABadDelayDropsItsService()
		{
			// Service2 is missing and Delay3 is not a number, yet the test expects A and C in
			// slots 0 and 1. Skipped or rejected entries therefore leave no gap.
			ConfigData config = Load(Setting("Service1", "A") + Setting("Delay1", "100")
				+ Setting("Service3", "B") + Setting("Delay3", "x")
				+ Setting("Service4", "C") + Setting("Delay4", "300"), "", "");
			Assert.Equal(2, config.ServiceCount);
			Assert.Equal("A", config.ServiceName[0]);
			Assert.Equal(100, config.Delay[0]);
			Assert.Equal("C", config.ServiceName[1]);
			Assert.Equal(300, config.Delay[1]);
			Assert.True(config.AvailableService[1]);
			Assert.False(config.AvailableService[2]);
		}

		[Fact]
		public void ExecutablesTakeTheRegistryPathAndABadDelayDropsThem()
		{
			string regPath = folder + "\\";
			// Exe1 is expected to be dropped for its bad delay. The kept entry's path is expected
			// to be regPath, not "/two", so the registry value wins over the ExePath settings.
			ConfigData config = Load(Setting("Exe1", "bad.exe") + Setting("ExePath1", "/one") + Setting("ExeDelay1", "x")
				+ Setting("Exe2", "good.exe") + Setting("ExePath2", "/two") + Setting("ExeDelay2", "50"), regPath, "");
			Assert.Equal(1, config.ExeCount);
			Assert.Equal("good.exe", config.ExeName[0]);
			Assert.Equal(regPath, config.ExePath[0]);
			Assert.Equal(50, config.ExeDelay[0]);
			Assert.Equal(regPath, config.ExecutablePath);
		}

		[Fact]
		public void MissingOrZeroSettingsFallBack()
		{
			// A zero UpdateRate is expected to become 10. The keys that are absent are expected to
			// take their defaults.
			ConfigData config = Load(Setting("UpdateRate", "0"), "", "");
			Assert.Equal(10, config.UpdateRate);
			Assert.Equal(1000, config.DelayAfterAllStopped);
			Assert.Equal("CTMConfigurator.exe", config.ConfigApp);
			Assert.Equal("", ConfigData.ProductReleaseNumber);
		}

		[Fact]
		public void ExecutablePathGetsItsBackslashAndIsWrittenBack()
		{
			// The folder is written without a trailing backslash. The test expects one to be
			// added, both in memory and in the saved file.
			ConfigData config = Load("", "", "");
			Assert.Equal(folder + "\\", config.ExecutablePath);
			Assert.Equal(folder + "\\", config.Exe_Path);
			string written = File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
			Assert.Contains("value=\"" + folder + "\\\"", written);
		}

		[Fact]
		public void StartupLogDirectoryBecomesTheLogFolderOnce()
		{
			string logs = Path.Combine(folder, "logs");
			// The logs folder does not exist yet. It is expected to be created, and
			// StartupLogDirectory is expected to be cleared afterwards.
			ConfigData config = Load("", "", logs);
			Assert.Equal(logs, config.DestinationPath);
			Assert.True(Directory.Exists(logs));
			Assert.Equal(logs, config.LogFilePath);
			Assert.Equal("", config.StartupLogDirectory);
		}

		[Fact]
		public void NegativeServiceDelayIsStoredAsZero()
		{
			CTMService service = new CTMService();
			// Setting -5 is expected to read back as 0.
			service.Delay = -5;
			Assert.Equal(0, service.Delay);
		}
	}
}
