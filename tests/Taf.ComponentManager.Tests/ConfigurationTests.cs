/*
 * Each test writes its elements into a fresh temporary file inside a <taf> root and builds a
 * TafComponentManager over it. It then checks what the manager's properties give back: app root
 * and root control, fonts, image paths and system items. Calls with an empty element string check
 * what the manager falls back to when an element is absent.
 */
namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.Tests
{
	using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
	using System.Collections;
	using System.Drawing;
	using System.IO;
	using Xunit;

	/// <summary>
	/// The jobs that read the configuration file alone.
	/// </summary>
	public class ConfigurationTests
	{
		/// <summary>
		/// A component manager over a configuration file that holds the given elements.
		/// </summary>
		internal static ITafComponentManager Manager(string elements)
		{
			// GetTempFileName makes a new, uniquely named file on every call, so no two managers
			// share a configuration.
			string path = Path.GetTempFileName();
			File.WriteAllText(path, "<taf>" + elements + "</taf>");
			return new TafComponentManager(path);
		}

		[Fact]
		public void AppRootAndRootControl()
		{
			ITafComponentManager manager = Manager("<appRoot>/opt/app</appRoot>"
				+ "<appRootControl assemblyName=\"Root.dll\" initParam=\"full\">Root.MainWindow</appRootControl>");
			Assert.Equal("/opt/app", manager.AppRoot);
			TacLaunchInfo root = manager.AppRootCtrl;
			Assert.Equal("Root.dll", root.AssemblyName);
			Assert.Equal("full", root.InitParam);
			Assert.Equal("Root.MainWindow", root.ControlType);
		}

		[Fact]
		public void FontsFromConfiguredMethodElseTahoma()
		{
			// The font element names a library, a method and a type. get_DefaultFont is the getter
			// of SystemFonts.DefaultFont, so the expected font is the system default. Only the
			// size is compared.
			string font = " assemblyName=\"System.Drawing\" method=\"get_DefaultFont\">System.Drawing.SystemFonts";
			ITafComponentManager manager = Manager("<taskBarFont" + font + "</taskBarFont><messageFont" + font + "</messageFont>");
			Assert.Equal(SystemFonts.DefaultFont.Size, manager.TaskBarFont.Size);
			Assert.Equal(SystemFonts.DefaultFont.Size, manager.MessageFont.Size);

			// Without font elements the expected sizes are 8 for the task bar and 15 for messages.
			ITafComponentManager missing = Manager("");
			Assert.Equal(8, missing.TaskBarFont.Size);
			Assert.Equal(15, missing.MessageFont.Size);
		}

		[Fact]
		public void ImagePathsElseEmpty()
		{
			ITafComponentManager manager = Manager("<backgroundImage>back.png</backgroundImage>"
				+ "<warmStartImage>warm.png</warmStartImage><startUpImage>start.png</startUpImage>");
			Assert.Equal("back.png", manager.BackgroundImagePath);
			Assert.Equal("warm.png", manager.WarmStartImagePath);
			Assert.Equal("start.png", manager.StartupImagePath);

			// Absent image elements are expected to give empty strings, not null.
			ITafComponentManager missing = Manager("");
			Assert.Equal(string.Empty, missing.BackgroundImagePath);
			Assert.Equal(string.Empty, missing.WarmStartImagePath);
			Assert.Equal(string.Empty, missing.StartupImagePath);
		}

		[Fact]
		public void SystemItemsWithTheirInitParams()
		{
			// Newlines between the sysItem elements check that whitespace does not become an item.
			// Exactly two items are expected, in file order.
			ArrayList items = new ArrayList(Manager("<startupSysItems>"
				+ "\n<sysItem assemblyName=\"Sys.dll\" initParam=\"a\">Sys.Alarm</sysItem>"
				+ "\n<sysItem assemblyName=\"Log.dll\" initParam=\"b\">Log.Viewer</sysItem>"
				+ "\n</startupSysItems>").SystemItems);
			Assert.Equal(2, items.Count);
			TacLaunchInfo first = (TacLaunchInfo)items[0], second = (TacLaunchInfo)items[1];
			// All three fields are compared as one array, so a failure shows every field of the
			// item at once.
			Assert.Equal(new string[] { "Sys.dll", "Sys.Alarm", "a" }, new string[] { first.AssemblyName, first.ControlType, first.InitParam });
			Assert.Equal(new string[] { "Log.dll", "Log.Viewer", "b" }, new string[] { second.AssemblyName, second.ControlType, second.InitParam });
		}
	}
}
