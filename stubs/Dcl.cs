// Stand-in for the pendant's diagnostics library: error reports and the event log go to
// System.Diagnostics.Trace, and the banned views are kept for the life of the program.
namespace DRAVEVIO.Robotics.Dcl
{
	using System;
	using System.Collections;
	using System.Diagnostics;

	/// <summary>
	/// Reports exceptions that the caller has handled.
	/// </summary>
	public class ExceptionHelp
	{
		public static void GenerateException(object sender, string method, Exception exp)
		{
			Trace.WriteLine(string.Format("{0}.{1}: {2}", sender, method, exp));
		}

		public static void TraceHandledSystemExceptions(object sender, string method, Exception exp)
		{
			GenerateException(sender, method, exp);
		}
	}

	/// <summary>
	/// The library file names that are not loaded again.
	/// </summary>
	public class BannedViews
	{
		private static ArrayList _banned = new ArrayList();

		public static void Add(string fileName)
		{
			if(!_banned.Contains(fileName))
				_banned.Add(fileName);
		}

		public static bool IsBanned(string fileName)
		{
			return _banned.Contains(fileName);
		}
	}

	/// <summary>
	/// A message of the event log.
	/// </summary>
	public class FPLogMsg
	{
		public string TitleResource { get; set; }
		public string Title { get; set; }
		public string DescriptionInfoResource { get; set; }
		public string DescriptionInfo { get; set; }
		public string ExtendedInfoResource { get; set; }
		public string ExtendedInfo { get; set; }
	}

	/// <summary>
	/// The event log.
	/// </summary>
	public class FPLog
	{
		public static void Add(FPLogMsg msg)
		{
			Trace.WriteLine(string.Format("Event log: {0} {1} {2} {3} {4} {5}", msg.TitleResource, msg.Title,
				msg.DescriptionInfoResource, msg.DescriptionInfo, msg.ExtendedInfoResource, msg.ExtendedInfo));
		}
	}
}
