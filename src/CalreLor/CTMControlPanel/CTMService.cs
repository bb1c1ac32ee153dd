/*
 * Extends ServiceController with a display status (initially "NOT RUNNING"), a flag telling
 * whether the entry runs as a Windows service, an executable path, and a start delay that is never
 * negative.
 */
using System.ServiceProcess;

namespace CalreLor.CTMControlPanel
{
	public class CTMService : ServiceController
	{
		private int delay;
		private string status = "";
		private bool isService = true;
		public string ExePath;

		public CTMService()
		{
			status = "NOT RUNNING";
			ExePath = "";
		}

		public string CTMStatus
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
		public bool IsService
		{
			get
			{
				return isService;
			}
			set
			{
				isService = value;
			}
		}
		public int Delay
		{
			get
			{
				return delay;
			}
			set
			{
				// Negative values are clamped, so setting -5 stores 0.
				if(value < 0)
				{
					delay = 0;
					return;
				}
				else
				{
					delay = value;
				}
			}
		}
	}
}
