namespace TpsControlPanelSample
{
	using DRAVEVIO.Robotics.Taf.Base;

	/// <summary>
	/// A control-panel entry with its texts in the shared resources.
	/// </summary>
	[Tac]
	[TacControlPanelInfo(AssemblyName = "TpsControlPanelSample.dll", ControlType = "TpsControlPanelSample.Panel",
		Description = "PanelText", Comment = "PanelComment")]
	public class Panel
	{
	}

	/// <summary>
	/// A control-panel entry that is not shown in the list view.
	/// </summary>
	[Tac]
	[TacControlPanelInfo(AssemblyName = "TpsControlPanelSample.dll", ControlType = "TpsControlPanelSample.Hidden")]
	public class Hidden : ITafValidate
	{
		public bool ShowInCPListView()
		{
			return false;
		}
	}

	/// <summary>
	/// A view of this option library.
	/// </summary>
	[Tac]
	[TacStartPanelInfo(AssemblyName = "TpsControlPanelSample.dll", ControlType = "TpsControlPanelSample.OptionView", Description = "OptionView")]
	public class OptionView
	{
	}
}
