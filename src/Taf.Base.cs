namespace DRAVEVIO.Robotics.Taf.Base
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	/// Loads the framework's libraries by file name.
	/// </summary>
	public class TafAssembly
	{
		/// <summary>
		/// Loads the library from the program's own folder, else as given (a path, or a name in the
		/// current folder). Returns null where neither holds it; a file that is no library throws.
		/// </summary>
		/// <param name="fileName">The library's file name.</param>
		public static Assembly Load(string fileName)
		{
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			if(!File.Exists(path))
				path = fileName;
			if(!File.Exists(path))
				return null;
			return Assembly.LoadFrom(path);
		}
	}

	/// <summary>
	/// The shared resource manager of the framework.
	/// </summary>
	public interface ITpsResourceManager
	{
		/// <summary>
		/// Sets the option library files whose resources are searched.
		/// </summary>
		void SetOptionSearchPaths(ArrayList arrList);

		/// <summary>
		/// Creates a resource manager over an item's own resources.
		/// </summary>
		ResourceManager CreateTpsResourceManager(string baseName, Assembly assembly);
	}

	/// <summary>
	/// The kind of container that a TAC is shown in.
	/// </summary>
	public enum TacContainerType
	{
		Default,
		Standalone
	}

	/// <summary>
	/// Marks a class as a TAC, with its container and task-bar button.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TacAttribute : Attribute
	{
		public TacContainerType ContainerType { get; set; }
		public string TaskBarButtonText { get; set; } = string.Empty;
		public string TaskBarButtonImage { get; set; } = string.Empty;

		/// <summary>
		/// The platforms that the view is made for; null for all.
		/// </summary>
		public PlatformID[] Platforms { get; set; }

		/// <summary>
		/// True unless the platforms are named and the one that the program runs on is not among them.
		/// </summary>
		public bool IsValidForPlatform()
		{
			return null == Platforms || Array.IndexOf(Platforms, Environment.OSVersion.Platform) >= 0;
		}
	}

	/// <summary>
	/// Makes the task-bar button of a TAC flash.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TacFlashButtonAttribute : Attribute
	{
		public bool IsFlashButton { get; set; }
	}

	/// <summary>
	/// An entry of the control panel.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TacControlPanelInfoAttribute : Attribute
	{
		public string AssemblyName { get; set; } = string.Empty;
		public string ControlType { get; set; } = string.Empty;
		public string Description { get; set; } = string.Empty;
		public string Comment { get; set; } = string.Empty;
		public string ImagePath { get; set; } = string.Empty;
		public bool EnabledInSysFail { get; set; }
	}

	/// <summary>
	/// An entry of the start panel.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class TacStartPanelInfoAttribute : Attribute
	{
		public string AssemblyName { get; set; } = string.Empty;
		public string ControlType { get; set; } = string.Empty;
		public string ResourceAssembly { get; set; }
		public string ResourceBaseName { get; set; } = string.Empty;
		public bool Closeable { get; set; } = true;
		public string Description { get; set; } = string.Empty;
		public string ImagePath { get; set; } = string.Empty;
		public string ItemTag { get; set; } = string.Empty;
		public bool EnabledInSysFail { get; set; }
	}

	/// <summary>
	/// Lets a control-panel entry say whether it is shown in the list view.
	/// </summary>
	public interface ITafValidate
	{
		bool ShowInCPListView();
	}
}
