namespace DRAVEVIO.Robotics.Taf.Base
{
	using System.Collections;
	using System.IO;
	using System.Reflection;
	using System.Resources;

	/// <summary>
	/// The shared resource manager: finds texts and images in the resources embedded in the
	/// option libraries.
	/// </summary>
	public class TpsResourceManager : ResourceManager, ITpsResourceManager
	{
		private ArrayList _optionFiles=null;

		/// <summary>
		/// Keeps the option library files (FileInfo items) that are searched, in list order.
		/// </summary>
		public void SetOptionSearchPaths(ArrayList arrList)
		{
			_optionFiles = arrList;
		}

		/// <summary>
		/// Creates a resource manager over an item's own resources.
		/// </summary>
		public ResourceManager CreateTpsResourceManager(string baseName, Assembly assembly)
		{
			return new ResourceManager(baseName, assembly);
		}

		public override string GetString(string name)
		{
			return GetObject(name) as string;
		}

		/// <summary>
		/// Gets the first resource of that name in the option libraries; null where none holds it.
		/// </summary>
		public override object GetObject(string name)
		{
			if(null == _optionFiles)
				return null;
			foreach(object o in _optionFiles)
			{
				FileInfo fileInfo = o as FileInfo;
				if(null == fileInfo)
					continue;
				Assembly assem = Assembly.LoadFrom(fileInfo.FullName);
				foreach(string resourceName in assem.GetManifestResourceNames())
				{
					if(!resourceName.EndsWith(".resources"))
						continue;
					using(ResourceSet resourceSet = new ResourceSet(assem.GetManifestResourceStream(resourceName)))
					{
						object value = resourceSet.GetObject(name);
						if(null != value)
							return value;
					}
				}
			}
			return null;
		}
	}
}
