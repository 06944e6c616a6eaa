/*
 * Static helpers that each wrap one .NET Registry root key in a gtRegKey.
 */
namespace GpsToolsNET
{
	class gtRegistry
	{
		// generic wrappers for .net Registry class
		public static gtRegKey GetCurrentUser()
		{
			// Every call makes a new wrapper; nothing is cached.
			return(new gtRegKey(Microsoft.Win32.Registry.CurrentUser));
		}
		public static gtRegKey GetLocalMachine()
		{
			return(new gtRegKey(Microsoft.Win32.Registry.LocalMachine));
		}
		public static gtRegKey GetClassesRoot()
		{
			return(new gtRegKey(Microsoft.Win32.Registry.ClassesRoot));
		}
		public static gtRegKey GetUsers()
		{
			return(new gtRegKey(Microsoft.Win32.Registry.Users));
		}
		public static gtRegKey GetPerformanceData()
		{
			return(new gtRegKey(Microsoft.Win32.Registry.PerformanceData));
		}
		public static gtRegKey GetCurrentConfig()
		{
			return(new gtRegKey(Microsoft.Win32.Registry.CurrentConfig));
		}
		public static gtRegKey GetDynData()
		{
			return (new gtRegKey(Microsoft.Win32.Registry.DynData));
		}
	}
}
