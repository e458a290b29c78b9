/*
 * Tests the jobs that read attributes from the sample libraries in the test output folder. Each
 * manager has that folder as its app root, TpsResourceManager from Taf.ComponentManager.dll as its
 * resource manager, and TpsControlPanelSample.dll as its only option library. Expected values
 * follow the attributes in TpsViewSample and TpsControlPanelSample: texts come from the option
 * library's resources, entries with a banned library or another platform are dropped, and launch
 * infos and contexts are built from a view's start-panel entry.
 */
namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime.Tests
{
	using DRAVEVIO.Robotics.Taf.Base;
	using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
	using System;
	using System.Collections;
	using System.IO;
	using Xunit;

	/// <summary>
	/// The jobs that read the sample libraries beside the tests, with TpsControlPanelSample.dll as
	/// the option library that holds the shared texts.
	/// </summary>
	public class LibraryScanTests
	{
		/// <summary>
		/// The sample libraries sit beside the tests. This folder serves both as the app root and
		/// as the place of the option library.
		/// </summary>
		private static readonly string _root = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// Builds a fresh manager on each call and sets the option paths before any job is read.
		/// </summary>
		private static ITafComponentManager Manager()
		{
			ITafComponentManager manager = ConfigurationTests.Manager("<appRoot>" + _root + "</appRoot>"
				+ "<resourceManager assemblyName=\"Taf.ComponentManager.dll\">DRAVEVIO.Robotics.Taf.Base.TpsResourceManager</resourceManager>");
			ArrayList options = new ArrayList();
			options.Add(new FileInfo(Path.Combine(_root, "TpsControlPanelSample.dll")));
			((ITafVCSite)manager).SetOptionSearchPaths(options);
			return manager;
		}

		[Fact]
		public void OptionLibraryGivesTextsAndComesFirst()
		{
			ITafComponentManager manager = Manager();
			// TpsResourceManager returns the first match in the option library's .resources sets.
			// An unknown name gives null.
			Assert.Equal("Sample panel", manager.ResourceManager.GetString("PanelText"));
			Assert.Null(manager.ResourceManager.GetString("Missing"));
			// The option library's own view is expected first. Its Description key "OptionView" is
			// expected to resolve to "Option view".
			TacStartPanelInfo first = (TacStartPanelInfo)new ArrayList(manager.StartPanelInfos)[0];
			Assert.Equal("TpsControlPanelSample.OptionView", first.ControlType);
			Assert.Equal("Option view", first.ItemDescription);
		}

		[Fact]
		public void StartPanelEntriesWithoutBannedLibraryOrOtherPlatform()
		{
			// Writes a file that is no library into the app root. Both its name and its .gtpu.dll
			// form are expected in BannedViews. That list is static and lasts for the whole test
			// run.
			File.WriteAllText(Path.Combine(_root, "TpsViewBroken.dll"), "no library");
			Hashtable entries = new Hashtable();
			foreach(TacStartPanelInfo info in Manager().StartPanelInfos)
				entries[info.ControlType] = info;
			Assert.True(Dcl.BannedViews.IsBanned("TpsViewBroken.dll"));
			Assert.True(Dcl.BannedViews.IsBanned("TpsViewBroken.gtpu.dll"));
			// Only three entries are expected: View, Plain and OptionView. Elsewhere names only
			// Xbox in its Platforms, so IsValidForPlatform is false on the running platform.
			Assert.Equal(3, entries.Count);
			Assert.False(entries.ContainsKey("TpsViewSample.Elsewhere"));
			TacStartPanelInfo view = (TacStartPanelInfo)entries["TpsViewSample.View"];
			Assert.Equal("Sample view", view.ItemDescription);
			// Closeable = false on View is expected to become NoCloseBtn true. Plain keeps the
			// default Closeable = true, so it is expected false.
			Assert.True(view.NoCloseBtn);
			Assert.Equal("tag", view.ItemTag);
			Assert.True(view.EnabledInSysFail);
			TacStartPanelInfo plain = (TacStartPanelInfo)entries["TpsViewSample.Plain"];
			// Plain's Description key "Shared" is expected to resolve through the shared resources
			// to "Shared view".
			Assert.Equal("Shared view", plain.ItemDescription);
			Assert.False(plain.NoCloseBtn);
		}

		[Fact]
		public void ControlPanelEntriesWithSharedTexts()
		{
			Hashtable entries = new Hashtable();
			foreach(TacControlPanelInfo info in Manager().ControlPanelInfos)
				entries[info.ControlType] = info;
			// Panel and Hidden are expected. Hidden implements ITafValidate and returns false,
			// which sets ShowInCPListView false. Panel has no such method and is shown.
			Assert.Equal(2, entries.Count);
			TacControlPanelInfo panel = (TacControlPanelInfo)entries["TpsControlPanelSample.Panel"];
			Assert.Equal("Sample panel", panel.ItemDescription);
			// Comment key "PanelComment" is expected to resolve through the shared resources, like
			// the description.
			Assert.Equal("Sets the sample up", panel.Comment);
			Assert.True(panel.ShowInCPListView);
			Assert.False(((TacControlPanelInfo)entries["TpsControlPanelSample.Hidden"]).ShowInCPListView);
		}

		[Fact]
		public void LaunchInfoOnlyForStartPanelTypes()
		{
			ITafComponentManager manager = Manager();
			// Every field is expected to come from View's TacStartPanelInfoAttribute.
			TacLaunchInfo info = manager.GetTacLaunchInfo("TpsViewSample.dll", "TpsViewSample.View");
			Assert.Equal("TpsViewSample.dll", info.AssemblyName);
			Assert.Equal("TpsViewSample.View", info.ControlType);
			Assert.Equal("TpsViewSample.dll", info.ResourceAssembly);
			Assert.Equal("TpsViewSample.Strings", info.ResourceBaseName);
			Assert.True(info.NoCloseBtn);
			// NoEntry carries [Tac] but no start-panel attribute, so no launch info is expected.
			Assert.Null(manager.GetTacLaunchInfo("TpsViewSample.dll", "TpsViewSample.NoEntry"));
		}

		[Fact]
		public void TacContextWithAndWithoutTaskBarButton()
		{
			ITafComponentManager manager = Manager();
			// View's Tac gives Standalone and button text key "Title". Text is expected as the
			// resolved "Sample view", while ResourceName keeps the key "Title". Flashing comes
			// from TacFlashButtonAttribute.
			TacContext context = manager.BuildTacContext(manager.GetTacLaunchInfo("TpsViewSample.dll", "TpsViewSample.View"));
			Assert.Equal(TacContainerType.Standalone, context.ContainerType);
			Assert.True(context.HasTaskBarButton);
			Assert.Equal("Sample view", context.TaskBarButtonInfo.Text);
			Assert.Equal("view.gif", context.TaskBarButtonInfo.ImagePath);
			Assert.Equal("Title", context.TaskBarButtonInfo.ResourceName);
			Assert.True(context.IsFlashButton);

			// Plain's Tac has an empty button text and no flash attribute. It is therefore
			// expected to get Default, no button, a null button info and no flashing.
			TacContext plain = manager.BuildTacContext(manager.GetTacLaunchInfo("TpsViewSample.dll", "TpsViewSample.Plain"));
			Assert.Equal(TacContainerType.Default, plain.ContainerType);
			Assert.False(plain.HasTaskBarButton);
			Assert.Null(plain.TaskBarButtonInfo);
			Assert.False(plain.IsFlashButton);
		}
	}
}
