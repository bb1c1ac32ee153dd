using System;
using System.Configuration;

namespace CalreLor.CTMControlPanel
{
	/// <summary>
	/// Reads and writes appSettings in the running application's own configuration file; the
	/// file is opened at each call, so a value written before is seen.
	/// </summary>
	public class ConfigFileManager
	{
		private static Configuration OpenConfig()
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap();
			map.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			return ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
		}

		public static string ReadSetting(string key)
		{
			KeyValueConfigurationElement setting = OpenConfig().AppSettings.Settings[key];
			// A missing key throws; callers fall back to their defaults.
			if(setting == null)
			{
				throw new ConfigurationErrorsException("Setting not found: " + key);
			}
			return setting.Value;
		}

		public static void WriteSetting(string key, string value)
		{
			Configuration config = OpenConfig();
			KeyValueConfigurationElement setting = config.AppSettings.Settings[key];
			if(setting == null)
			{
				config.AppSettings.Settings.Add(key, value);
			}
			else
			{
				setting.Value = value;
			}
			config.Save(ConfigurationSaveMode.Modified);
		}
	}
}
