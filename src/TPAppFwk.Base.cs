namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Base
{
	using DRAVEVIO.Robotics.Taf.Base;
	using System.Collections;
	using System.Drawing;

	/// <summary>
	/// What the runtime needs to launch a control: its library, its type and its texts.
	/// </summary>
	public class TacLaunchInfo
	{
		public string AssemblyName { get; set; }
		public string ControlType { get; set; }
		public string InitParam { get; set; }
		public string ResourceAssembly { get; set; }
		public string ResourceBaseName { get; set; }
		public bool NoCloseBtn { get; set; }
	}

	/// <summary>
	/// A start-panel entry: the launch info with the item's text, image and tag.
	/// </summary>
	public class TacStartPanelInfo : TacLaunchInfo
	{
		public string ItemDescription { get; set; }
		public Image ItemImage { get; set; }
		public string ItemTag { get; set; }
		public bool EnabledInSysFail { get; set; }
	}

	/// <summary>
	/// A control-panel entry.
	/// </summary>
	public class TacControlPanelInfo
	{
		public string AssemblyName { get; set; }
		public string ControlType { get; set; }
		public string ItemDescription { get; set; }
		public string Comment { get; set; }
		public Image ItemImage { get; set; }
		public bool EnabledInSysFail { get; set; }
		public bool ShowInCPListView { get; set; }
	}

	/// <summary>
	/// A collection of TacLaunchInfo.
	/// </summary>
	public class TacLaunchInfos : CollectionBase
	{
		public int Add(TacLaunchInfo info)
		{
			return List.Add(info);
		}
	}

	/// <summary>
	/// A collection of TacStartPanelInfo.
	/// </summary>
	public class TacStartPanelInfos : CollectionBase
	{
		public int Add(TacStartPanelInfo info)
		{
			return List.Add(info);
		}
	}

	/// <summary>
	/// A collection of TacControlPanelInfo.
	/// </summary>
	public class TacControlPanelInfos : CollectionBase
	{
		public int Add(TacControlPanelInfo info)
		{
			return List.Add(info);
		}
	}

	/// <summary>
	/// The task-bar button of a TAC: its text, its image and the text's resource name.
	/// </summary>
	public class TacTaskBarButtonInfo
	{
		public TacTaskBarButtonInfo(string text, string imagePath, string resourceName)
		{
			Text = text;
			ImagePath = imagePath;
			ResourceName = resourceName;
		}

		public string Text { get; private set; }
		public string ImagePath { get; private set; }
		public string ResourceName { get; private set; }
	}

	/// <summary>
	/// The context that a TAC container is built with.
	/// </summary>
	public class TacContext
	{
		public TacContext(TacContainerType containerType, bool hasTaskBarButton, TacTaskBarButtonInfo taskBarButtonInfo)
		{
			ContainerType = containerType;
			HasTaskBarButton = hasTaskBarButton;
			TaskBarButtonInfo = taskBarButtonInfo;
		}

		public TacContainerType ContainerType { get; private set; }
		public bool HasTaskBarButton { get; private set; }
		public TacTaskBarButtonInfo TaskBarButtonInfo { get; private set; }
		public bool IsFlashButton { get; set; }
	}

	/// <summary>
	/// The site of the view container: it hands the option libraries on.
	/// </summary>
	public interface ITafVCSite
	{
		/// <summary>
		/// Sets the option library files that the resource manager searches.
		/// </summary>
		void SetOptionSearchPaths(ArrayList arrList);
	}
}
