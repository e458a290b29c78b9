/*
 * Prints what a component manager reads from a configuration file, with any option libraries given
 * after it. A TafComponentManager is built over the file, and the option libraries are passed in
 * through its ITafVCSite side before anything is read. Every result is then read through
 * ITafComponentManager and printed on one line. Each start-panel entry also prints its launch info
 * and the context built from it, indented beneath the entry. Print writes "none" for a launch info
 * that is null.
 */
namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.Example
{
	using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
	using System;
	using System.Collections;
	using System.Diagnostics;
	using System.IO;

	/// <summary>
	/// Runs every job of the component manager on a configuration file and prints the results.
	/// </summary>
	public class Program
	{
		public static int Main(string[] args)
		{
			// With no configuration file named, it prints the usage line and exits with 1; success
			// returns 0.
			if(args.Length < 1)
			{
				Console.WriteLine("usage: mono Example.exe <configuration file> [option library ...]");
				return 1;
			}
			// Anything written to Trace now appears on the console beside the printed results.
			Trace.Listeners.Add(new ConsoleTraceListener());
			TafComponentManager manager = new TafComponentManager(args[0]);
			ITafComponentManager cm = manager;
			// Each further argument becomes a FileInfo, kept in argument order. The list is handed
			// over before any result is read.
			ArrayList options = new ArrayList();
			for(int i = 1; i < args.Length; i++)
				options.Add(new FileInfo(args[i]));
			((ITafVCSite)manager).SetOptionSearchPaths(options);

			Console.WriteLine("AppRoot: {0}", cm.AppRoot);
			Print("AppRootCtrl", cm.AppRootCtrl);
			Console.WriteLine("ResourceManager: {0}", cm.ResourceManager);
			Console.WriteLine("TaskBarFont: {0}", cm.TaskBarFont);
			Console.WriteLine("MessageFont: {0}", cm.MessageFont);
			Console.WriteLine("BackgroundImagePath: {0}", cm.BackgroundImagePath);
			Console.WriteLine("WarmStartImagePath: {0}", cm.WarmStartImagePath);
			Console.WriteLine("StartupImagePath: {0}", cm.StartupImagePath);
			foreach(TacLaunchInfo info in cm.SystemItems)
				Print("SystemItem", info);
			foreach(TacControlPanelInfo info in cm.ControlPanelInfos)
				Console.WriteLine("ControlPanel: {0} {1} \"{2}\" \"{3}\" image={4} enabledInSysFail={5} showInCPListView={6}",
					info.AssemblyName, info.ControlType, info.ItemDescription, info.Comment, info.ItemImage, info.EnabledInSysFail, info.ShowInCPListView);
			foreach(TacStartPanelInfo info in cm.StartPanelInfos)
			{
				Console.WriteLine("StartPanel: {0} {1} \"{2}\" tag={3} noCloseBtn={4} image={5} enabledInSysFail={6}",
					info.AssemblyName, info.ControlType, info.ItemDescription, info.ItemTag, info.NoCloseBtn, info.ItemImage, info.EnabledInSysFail);
				// The launch info is looked up by the entry's own library and type. Print handles
				// a null result.
				Print("  LaunchInfo", cm.GetTacLaunchInfo(info.AssemblyName, info.ControlType));
				TacContext tac = cm.BuildTacContext(info);
				// A null context is printed as "none" instead of being dereferenced.
				if(null == tac)
					Console.WriteLine("  TacContext: none");
				else if(tac.HasTaskBarButton)
					Console.WriteLine("  TacContext: {0} button \"{1}\" ({2}) image={3} flash={4}", tac.ContainerType,
						tac.TaskBarButtonInfo.Text, tac.TaskBarButtonInfo.ResourceName, tac.TaskBarButtonInfo.ImagePath, tac.IsFlashButton);
				else
					Console.WriteLine("  TacContext: {0} no button flash={1}", tac.ContainerType, tac.IsFlashButton);
			}
			return 0;
		}

		/// <summary>
		/// Writes "label: none" for null; otherwise it writes the library, type, init parameter,
		/// resource library, base name and close-button flag.
		/// </summary>
		private static void Print(string label, TacLaunchInfo info)
		{
			if(null == info)
				Console.WriteLine("{0}: none", label);
			else
				Console.WriteLine("{0}: {1} {2} initParam={3} resources={4} {5} noCloseBtn={6}", label, info.AssemblyName,
					info.ControlType, info.InitParam, info.ResourceAssembly, info.ResourceBaseName, info.NoCloseBtn);
		}
	}
}
