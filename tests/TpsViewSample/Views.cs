namespace TpsViewSample
{
	using DRAVEVIO.Robotics.Taf.Base;
	using System;

	/// <summary>
	/// A view with its own texts, a flashing task-bar button and no close button.
	/// </summary>
	[Tac(ContainerType = TacContainerType.Standalone, TaskBarButtonText = "Title", TaskBarButtonImage = "view.gif")]
	[TacFlashButton(IsFlashButton = true)]
	[TacStartPanelInfo(AssemblyName = "TpsViewSample.dll", ControlType = "TpsViewSample.View", ResourceAssembly = "TpsViewSample.dll",
		ResourceBaseName = "TpsViewSample.Strings", Description = "Title", Closeable = false, ItemTag = "tag", EnabledInSysFail = true)]
	public class View
	{
	}

	/// <summary>
	/// A view whose text comes from the shared resource manager, without a task-bar button.
	/// </summary>
	[Tac]
	[TacStartPanelInfo(AssemblyName = "TpsViewSample.dll", ControlType = "TpsViewSample.Plain", Description = "Shared")]
	public class Plain
	{
	}

	/// <summary>
	/// A view made for another platform.
	/// </summary>
	[Tac(Platforms = new PlatformID[] { PlatformID.Xbox })]
	[TacStartPanelInfo(AssemblyName = "TpsViewSample.dll", ControlType = "TpsViewSample.Elsewhere")]
	public class Elsewhere
	{
	}

	/// <summary>
	/// A TAC with no start-panel entry.
	/// </summary>
	[Tac]
	public class NoEntry
	{
	}
}
