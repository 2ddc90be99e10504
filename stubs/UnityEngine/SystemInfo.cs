// Stand-in for the engine's SystemInfo: the machine the host runs on.
using System;
using System.IO;

namespace UnityEngine
{
	public static class SystemInfo
	{
		private const string ProductNameFile = "/sys/devices/virtual/dmi/id/product_name";

		public static string deviceModel
		{
			get { return File.Exists( ProductNameFile ) ? File.ReadAllText( ProductNameFile ).Trim() : Environment.MachineName; }
		}
	}
}
