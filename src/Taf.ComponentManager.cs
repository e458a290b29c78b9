/*
 * Implements the component-manager and site interfaces by reading an XML run-time configuration
 * file and by reflecting over plug-in assemblies loaded through Taf.TafAssembly. The root path,
 * root control, images and system items are read by a fresh forward-only scan of the configuration
 * file on every access. The resource manager and the two fonts are built once and cached in
 * fields. The resource manager is itself created from the "resourceManager" configuration element,
 * and the start-panel, control-panel and task-bar text lookups all resolve strings and images
 * through it. Option search paths handed in through SetOptionSearchPaths are pushed to that
 * resource manager and also added to the assemblies scanned for start-panel entries.
 */
namespace DRAVEVIO.Robotics.WinCore.TPAppFwk.Runtime 
{
	using Taf = DRAVEVIO.Robotics.Taf.Base;
	using DRAVEVIO.Robotics.WinCore.TPAppFwk.Base;
	using System;
	using System.IO;
	using System.Drawing;
	using System.Reflection;
	using System.Collections;
	using System.Resources;
	using System.Xml;

	/// <summary>
	/// TafComponentManager include code to build target TAC for tac container.
	/// <p>
	/// Implement the interface ITafComponentManager.
	/// </p>
	/// </summary>
	public class TafComponentManager : ITafComponentManager, ITafVCSite
	{
		/// <summary>
		/// The applications's run-time configuration file.
		/// </summary>
		private string _appConfigFilePath=string.Empty;
		/// <summary>
		/// Cached resource manager; stays null until a ResourceManager read succeeds in creating
		/// one.
		/// </summary>
		private ResourceManager _tpsRM=null;
		private Font        _taskBarFont=null;
		private Font        _messageFont=null;
		private string      _tempDir=string.Empty;
		/// <summary>
		/// Stays null until SetOptionSearchPaths is called. StartPanelInfos skips it while it is
		/// null, and GetStartPanelInfos passes it back to the resource manager as it is, null
		/// included.
		/// </summary>
		private ArrayList   _optionSearchPaths;
		private PlatformID _platformID;

		public TafComponentManager(string appConfigFilePath)
		{
			// Only stores the path; the file is not opened until a property needs it, so a missing
			// file shows up later, in the handled exceptions of those getters.
			_appConfigFilePath = appConfigFilePath;
			// The platform is sampled once here. In the panel scans it decides whether AppRoot or
			// the executing assembly's directory is searched, and whether option search paths are
			// used.
			_platformID = Environment.OSVersion.Platform;
		}

		#region ITafVCSite members

		/// <summary>
		/// Sets search paths used by the resource manager
		/// </summary>
		/// <param name="arrList">file names</param>
		void ITafVCSite.SetOptionSearchPaths(ArrayList arrList)
		{
			try
			{
				// The list is kept by reference, not copied, so StartPanelInfos and
				// GetStartPanelInfos see later changes the caller makes to it. Reading
				// ResourceManager here may create the manager on first use. The cast throws if
				// that object does not implement ITpsResourceManager, and a null manager fails on
				// the call; both end in the catch below.
				_optionSearchPaths =  arrList;
				Taf.ITpsResourceManager tpsRM = (Taf.ITpsResourceManager)((ITafComponentManager)this).ResourceManager;
				tpsRM.SetOptionSearchPaths(_optionSearchPaths);
			}
			catch(Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "SetOptionSearchPaths", exp);
			}
		}

		#endregion

		#region ITafComponentManager members

		/// <summary>
		/// Create a instance of ResourceManager type.
		/// </summary>
		ResourceManager ITafComponentManager.ResourceManager
		{
			get
			{
				try
				{
					// The manager is created lazily from the "resourceManager" element of the
					// configuration file and then cached. If GetTacLaunchInfo or CreateType yields
					// null, nothing is cached, and the next access tries again and rereads the
					// file.
					if(null == _tpsRM)
					{
						TacLaunchInfo tacInfo = GetTacLaunchInfo("resourceManager");
						_tpsRM = (ResourceManager)CreateType(tacInfo);
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.ResourceManager", exp);
				}
				return _tpsRM;
			}
		}

		/// <summary>
		/// Create a instance of Font type.
		/// </summary>
		Font ITafComponentManager.TaskBarFont
		{
			get
			{
				try
				{
					if(null == _taskBarFont)
					{
						// A font named by the configuration file takes precedence. When the
						// element is absent, or its factory method cannot be resolved or fails,
						// the 8-point Tahoma default is used. Either way the result is cached, so
						// the file is consulted once per instance.
						_taskBarFont = CreateFontUsingXMLconfigurationFile("taskBarFont");
						if(null == _taskBarFont)
						{
							_taskBarFont = new Font("Tahoma",8,FontStyle.Regular);
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.TaskBarFont", exp);
				}
				return _taskBarFont;
			}
		}

		/// <summary>
		/// Create a instance of Font type.
		/// </summary>
		Font ITafComponentManager.MessageFont
		{
			get
			{
				try
				{
					if(null == _messageFont)
					{
						// Same lazy pattern as TaskBarFont, with a 15-point Tahoma fallback for
						// message windows.
						_messageFont = CreateFontUsingXMLconfigurationFile("messageFont");
						if(null == _messageFont)
						{
							_messageFont = new Font("Tahoma",15,FontStyle.Regular);
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.MessageFont", exp);
				}
				return _messageFont;
			}
		}

		/// <summary>
		/// Get the string of application root path.
		/// </summary>
		string ITafComponentManager.AppRoot
		{
			get
			{
				string appRoot=null;
				XmlTextReader textReader = null;
				try
				{
					// Setting XmlResolver to null stops the reader from resolving external
					// references such as a DTD. The loop does not stop at the first match, so when
					// several appRoot elements exist the last one wins; with none, null is
					// returned.
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "appRoot")
						{
							appRoot = textReader.ReadElementString("appRoot");
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.AppRoot", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return appRoot;
			}
		}

		/// <summary>
		/// Get the type string of application root main-window control.
		/// </summary>
		TacLaunchInfo ITafComponentManager.AppRootCtrl
		{
			get
			{
				TacLaunchInfo tacInfo =null;
				XmlTextReader textReader=null;
				try
				{
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "appRootControl")
						{
							// Both attributes must be read before ReadElementString, because that
							// call consumes the element and leaves the reader on the following
							// node. As in AppRoot, a later appRootControl element replaces an
							// earlier one, and the result is null when there is none.
							tacInfo = new TacLaunchInfo();
							tacInfo.AssemblyName = textReader.GetAttribute("assemblyName");
							tacInfo.InitParam = textReader.GetAttribute("initParam");
							tacInfo.ControlType = textReader.ReadElementString("appRootControl");
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.AppRootCtrl", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return tacInfo;
			}
		}


		/// <summary>
		/// Get the image used as background by the app root.
		/// </summary>
		string ITafComponentManager.BackgroundImagePath
		{
			get
			{
				// Unlike AppRoot, the default here is string.Empty, so a missing backgroundImage
				// element yields an empty path rather than null.
				string backgroundImage=string.Empty;
				XmlTextReader textReader=null;
				try
				{
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "backgroundImage")
						{
							backgroundImage = textReader.ReadElementString("backgroundImage");
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.BackgroundImagePath", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return backgroundImage;
			}
		}

		/// <summary>
		/// Get the image used as background by the app root for WarmStart.
		/// </summary>
		string ITafComponentManager.WarmStartImagePath
		{
			get
			{
				// Scans for warmStartImage with the same last-match-wins rule and empty-string
				// default as BackgroundImagePath.
				string backgroundImage=string.Empty;
				XmlTextReader textReader=null;
				try
				{
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "warmStartImage")
						{
							backgroundImage = textReader.ReadElementString("warmStartImage");
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.LogOffImagePath", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return backgroundImage;
			}
		}
		
		/// <summary>
		/// Get the image used as background by the app root for Startup.
		/// </summary>
		string ITafComponentManager.StartupImagePath
		{
			get
			{
				// The element name is matched case-sensitively, so only an element spelled
				// startUpImage with exactly that capitalisation is found; the last one wins, and
				// the default is empty.
				string backgroundImage=string.Empty;
				XmlTextReader textReader=null;
				try
				{
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "startUpImage")
						{
							backgroundImage = textReader.ReadElementString("startUpImage");
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.LogOffImagePath", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return backgroundImage;
			}
		}

		TacLaunchInfos ITafComponentManager.SystemItems
		{
			get
			{
				// An empty collection, not null, is returned when no startupSysItems element
				// exists.
				TacLaunchInfos infos = new TacLaunchInfos();
				XmlTextReader textReader=null;
				try
				{
					textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
					textReader.XmlResolver = null;
					while(textReader.Read())
					{
						XmlNodeType nType = textReader.NodeType;
						if(nType == XmlNodeType.Element && textReader.Name == "startupSysItems")
						{
							// This inner loop reads on to the end of the document, not just to the
							// closing startupSysItems tag. Every sysItem element after the first
							// startupSysItems start tag is therefore collected, in document order.
							// Its attributes are read before ReadElementString consumes the
							// element.
							while(textReader.Read())
							{
								if(textReader.NodeType == XmlNodeType.Element && textReader.Name == "sysItem")
								{
									TacLaunchInfo tacInfo = new TacLaunchInfo();
									tacInfo.AssemblyName = textReader.GetAttribute("assemblyName");
									tacInfo.InitParam = textReader.GetAttribute("initParam");
									tacInfo.ControlType = textReader.ReadElementString("sysItem");
									infos.Add(tacInfo);
								}
							}
						}
					}
				}
				catch(Exception exp)
				{
					Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.SystemItems", exp);
				}
				finally
				{
					if(null != textReader)
						textReader.Close();
				}
				return infos;
			}
		}

		/// <summary>
		/// Builds TAC context from tac launch info.
		/// </summary>
		/// <param name="li">tac launch info</param>
		/// <returns>TAC context</returns>
		TacContext ITafComponentManager.BuildTacContext(TacLaunchInfo li)
		{
			// Returns null unless the assembly loads and one of its types both matches ControlType
			// and carries a TacAttribute. Load failures and type-enumeration failures have
			// separate catches, but they use the same handler and label.
			TacContext tac = null;
			
			try
			{
				Assembly assem = Taf.TafAssembly.Load(li.AssemblyName);
				if(null != assem)
				{
					try
					{
						foreach (Module m in assem.GetModules())
						{
							foreach (Type t in m.GetTypes())
							{
								// Type.ToString gives the namespace-qualified name for ordinary
								// types, so ControlType must be the full name, for example
								// "Ns.MyView", not just the class name. Enumeration continues
								// after a match.
								if (t.ToString() == li.ControlType)
								{
									// Only the first TacFlashButtonAttribute counts; without one,
									// the flag stays false.
									bool isFlashButton=false;
									//search the TacFlashButtonAttribute
									object[] atts = t.GetCustomAttributes(typeof(Taf.TacFlashButtonAttribute), false); 
									foreach (object attb in atts)
									{
										Taf.TacFlashButtonAttribute attbFlashButton = attb as Taf.TacFlashButtonAttribute;
										if(null != attbFlashButton)
										{
											isFlashButton = attbFlashButton.IsFlashButton;
											break;
										}
									}
									
									//search the TacAttribute 
									object[] atts2 = t.GetCustomAttributes(typeof(Taf.TacAttribute), false);
									foreach (object o in atts2)
									{
										if (o is Taf.TacAttribute)
										{
											Taf.TacAttribute attb = (Taf.TacAttribute)o;
											Taf.TacContainerType ct = attb.ContainerType;
											string text=string.Empty, resourceBaseName=string.Empty;
											string buttonImagePath=string.Empty; 
											//TaskBar button
											if(string.Empty != attb.TaskBarButtonText)
											{
												// The text is resolved through GetText, using the
												// launch info's resource assembly and base name. The
												// raw attribute value is also kept as
												// resourceBaseName, which is what the condition
												// below tests.
												text = GetText(attb.TaskBarButtonText, li.ResourceAssembly,li.ResourceBaseName);
												resourceBaseName = attb.TaskBarButtonText;
											}
											buttonImagePath = attb.TaskBarButtonImage;

											// A task-bar button is requested when the attribute
											// supplies text or an image. For example, text "TXT_X"
											// with no image yields a context with a button, while
											// empty text and an empty image yield a context
											// without one.
											if(resourceBaseName != string.Empty || buttonImagePath != string.Empty)
											{
												tac = new TacContext(ct, true, new TacTaskBarButtonInfo(text,buttonImagePath,resourceBaseName));
											}
											else
											{
												tac = new TacContext(ct,false,null);
											}
											tac.IsFlashButton = isFlashButton;
											// Only the first TacAttribute on the matching type is
											// used.
											break;
										}
									}
								}
							}
						}
					}
					catch (System.Exception exp)
					{
						Dcl.ExceptionHelp.GenerateException(this, "ITafComponentManager.BuildTacContext", exp);
					}
				}
			}
			catch (System.Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "ITafComponentManager.BuildTacContext", exp);
			}
			return tac;
		}

		/// <summary>
		/// Get control panel information
		/// </summary>
		TacControlPanelInfos ITafComponentManager.ControlPanelInfos
		{
			get
			{
				TacControlPanelInfos infos = new TacControlPanelInfos();
				
				// On WinCE, the AppRoot value is replaced by the directory of the executing
				// assembly's code base. The DirectoryInfo construction and GetFiles call sit
				// outside any try, so an unusable root path makes this getter throw instead of
				// returning a list.
				string strRoot = ((ITafComponentManager)this).AppRoot;
				if (_platformID == PlatformID.WinCE)
					strRoot = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
				DirectoryInfo dirRoot = new DirectoryInfo(strRoot);
				
				// Only files named TpsControlPanel*.dll in that directory are inspected. Unlike
				// StartPanelInfos, neither option search paths nor banned-view filtering apply
				// here.
				FileInfo[]  fileInfos = dirRoot.GetFiles("TpsControlPanel*.dll");
				Assembly assem=null;

				foreach(FileInfo fileInfo in fileInfos)
				{
					// Each file has its own try, so a load or reflection error in one assembly
					// goes to the exception helper, and the loop moves on to the next file as long
					// as the helper returns.
					try
					{
						assem = Taf.TafAssembly.Load(fileInfo.Name);
                        if (assem != null)
                        {
                            foreach (Module m in assem.GetModules())
                            {
                                foreach (Type t in m.GetTypes())
                                {
                                    object[] atts = t.GetCustomAttributes(typeof(Taf.TacAttribute), false);
                                    // A type must carry TacAttribute to be considered. Each
                                    // TacControlPanelInfoAttribute on it then adds one entry, so a
                                    // type with two such attributes gives two panel items.
                                    if (atts.Length > 0)
                                    {
                                        object[] attsPanel = t.GetCustomAttributes(typeof(Taf.TacControlPanelInfoAttribute), false);


                                        foreach (Taf.TacControlPanelInfoAttribute attb in attsPanel)
                                        {
                                            TacControlPanelInfo controlInfo = new TacControlPanelInfo();
                                            controlInfo.AssemblyName = attb.AssemblyName;
                                            controlInfo.ControlType = attb.ControlType;
                                            // Description and Comment on the attribute are
                                            // resource keys, resolved through the shared resource
                                            // manager.
                                            controlInfo.ItemDescription = ((ITafComponentManager)this).ResourceManager.GetString(attb.Description);
                                            controlInfo.Comment = ((ITafComponentManager)this).ResourceManager.GetString(attb.Comment);
                                            if (attb.ImagePath != string.Empty)
                                            {
                                                // The image path is cut down to a bare file name
                                                // before it is passed to GetObject as the resource
                                                // name: first after the last backslash, then after
                                                // the last forward slash. For "img\cp/icon.png" this
                                                // gives "cp/icon.png" and then "icon.png". A
                                                // separator at position 0 is kept, because the test
                                                // is index > 0. The trimmed value is written back
                                                // into the attribute object.
                                                int index = attb.ImagePath.LastIndexOf("\\");
                                                if (index > 0)
                                                {
                                                    attb.ImagePath = attb.ImagePath.Substring(index + 1, attb.ImagePath.Length - index - 1);

                                                }
                                                index = attb.ImagePath.LastIndexOf("/");
                                                if (index > 0)
                                                {
                                                    attb.ImagePath = attb.ImagePath.Substring(index + 1, attb.ImagePath.Length - index - 1);

                                                }

                                                controlInfo.ItemImage = (Image)((ITafComponentManager)this).ResourceManager.GetObject(attb.ImagePath);
                                            }
                                            controlInfo.EnabledInSysFail = attb.EnabledInSysFail;
                                            // Items are listed by default. A type that implements
                                            // ITafValidate, matched by the interface's full name,
                                            // is asked instead.
                                            controlInfo.ShowInCPListView = true;

                                            //search the ITafValidate
                                            foreach (Type interfaceType in t.GetInterfaces())
                                            {
                                                if (interfaceType.FullName == "DRAVEVIO.Robotics.Taf.Base.ITafValidate")
                                                {
                                                    // A new instance is created with the type's
                                                    // parameterless constructor just for this check and
                                                    // is not kept.
                                                    object obj = assem.CreateInstance(t.FullName);
                                                    controlInfo.ShowInCPListView = ((Taf.ITafValidate)obj).ShowInCPListView();
                                                }
                                            }
                                            infos.Add(controlInfo);
                                        }
                                    }
                                }
                            }
                        }
					}
					catch (System.Exception exp)
					{
						Dcl.ExceptionHelp.GenerateException(this, "ITafComponentManager.ControlPanelInfos", exp);
					}
				}
				return infos;
			}
		}

		/// <summary>
		/// Removes, in place, every FileInfo whose Name Dcl.BannedViews reports as banned; other
		/// items are kept. The index advances only when nothing is removed, because RemoveAt shifts
		/// the next item into the current slot. For [a, b(banned), c], the loop checks a at 0,
		/// removes b at 1, then checks c at 1.
		/// </summary>
		private void RemoveBannedAssemblies(ArrayList list)
		{
			int i = 0;
			while (i < list.Count)
			{
				if((list[i] is FileInfo) && Dcl.BannedViews.IsBanned(((FileInfo)list[i]).Name))
				{
					list.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
		}

		/// <summary>
		/// Get all the launch info.
		/// </summary>
		/// <param name="assemblyName">The assembly which contains the control</param>
		/// <param name="controlType">The type of controller</param>
		/// <returns>The lanuchInfo class</returns>
		TacLaunchInfo ITafComponentManager.GetTacLaunchInfo(string assemblyName, string controlType)
		{
			// The returned info comes entirely from the type's TacStartPanelInfoAttribute, not
			// from the arguments, so its assembly and control type may differ from those passed
			// in. Null is returned when the assembly does not load or no type has FullName equal
			// to controlType. It is also null when that type lacks exactly one TacAttribute, the
			// attribute rejects the current platform, or there is not exactly one
			// TacStartPanelInfoAttribute.
			TacLaunchInfo tacInfo = null;
			
			try
			{
				Assembly assem = Taf.TafAssembly.Load(assemblyName);
				if (null != assem)
				{
					foreach (Module m in assem.GetModules())
					{
						foreach (Type t in m.GetTypes())
						{
							if (t.FullName == controlType)
							{
								object[] atts = t.GetCustomAttributes(typeof(Taf.TacAttribute), false);
								if (atts.Length == 1)
								{
									Taf.TacAttribute att = (Taf.TacAttribute)atts[0];
									if (att.IsValidForPlatform())
									{
										object[] attStartPanelInfo = t.GetCustomAttributes(typeof(Taf.TacStartPanelInfoAttribute), false);
										if (attStartPanelInfo.Length == 1)
										{
											Taf.TacStartPanelInfoAttribute att2 = (Taf.TacStartPanelInfoAttribute)attStartPanelInfo[0];
											
											tacInfo = new TacLaunchInfo();
											tacInfo.AssemblyName = att2.AssemblyName;
											tacInfo.ControlType = att2.ControlType;
											tacInfo.ResourceAssembly = att2.ResourceAssembly;
											tacInfo.ResourceBaseName = att2.ResourceBaseName;
											// Closeable is inverted into NoCloseBtn.
											tacInfo.NoCloseBtn = !att2.Closeable;
										}
									}
								}
							}
							// Both loops stop once a launch info has been built. A type that
							// matches by name but fails a check does not stop the search.
							if (null != tacInfo)
								break;
						}
						if (null != tacInfo)
							break;
					}
				}
			}
			catch(Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "ITafComponentManager.GetTacLaunchInfo", exp);
			}
			
			return tacInfo;
		}

		/// <summary>
		/// Get tool entry panel information
		/// </summary>
		TacStartPanelInfos ITafComponentManager.StartPanelInfos
		{
			get
			{
				TacStartPanelInfos infos = new TacStartPanelInfos();
				
				//search the assemblies in the appRoot
				string strRoot = ((ITafComponentManager)this).AppRoot;
				if (_platformID == PlatformID.WinCE)
					strRoot = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

				//get the option file names
				ArrayList fileInfoArrayList = new ArrayList();
				// Option search paths are added only off WinCE, and they go first, so their
				// entries come before the root directory's TpsView*.dll files. AddRange copies the
				// items into this new list.
				if(_platformID != PlatformID.WinCE && null != _optionSearchPaths)
				{
					fileInfoArrayList.AddRange(_optionSearchPaths);
				}

				DirectoryInfo dirRoot = new DirectoryInfo(strRoot);
				FileInfo[]  fileInfos = dirRoot.GetFiles("TpsView*.dll");
				fileInfoArrayList.AddRange(fileInfos);
				
				Assembly assem=null;
				
				// Views that are already banned are dropped before any loading.
				RemoveBannedAssemblies(fileInfoArrayList);

				// This pass only loads each assembly and reads the TacAttribute of every type,
				// discarding the result; only the exceptions it raises are acted on. Items that
				// are not FileInfo, which can come from the option search paths, are ignored here
				// and in GetStartPanelInfos.
				foreach(object o in fileInfoArrayList)
				{
					if (o is FileInfo)
					{
						FileInfo fileInfo = o as FileInfo;
						try
						{
							assem = Taf.TafAssembly.Load(fileInfo.Name);
							
							if(null != assem)
							{
								foreach (Module m in assem.GetModules())
								{
									foreach (Type t in m.GetTypes())
									{
										object[] atts = t.GetCustomAttributes(typeof(Taf.TacAttribute), false);
									}
								}
							}
						}
						catch(Exception exp)
						{
							// A failing view is banned together with a companion file name, formed
							// by replacing the last extension with ".gtpu.dll"; for
							// "TpsViewFoo.dll" that is "TpsViewFoo.gtpu.dll". The failure is
							// logged through Dcl.FPLog, using resource keys for the title and
							// labels, and is traced. It is not passed to GenerateException, so the
							// scan continues with the next file.
							string gTPUFileName = fileInfo.Name.Substring(0,fileInfo.Name.LastIndexOf('.')) + ".gtpu.dll";
							Dcl.BannedViews.Add(fileInfo.Name);
							Dcl.BannedViews.Add(gTPUFileName);
							Dcl.FPLogMsg log = new Dcl.FPLogMsg();
							log.TitleResource ="STBEVT_TXT_STARTPRBLM";//"Startup Problem!";
							log.Title = null;
							log.DescriptionInfoResource = "STBEVT_TXT_ERRORLOADFILE";//"Loading options error: ";
							log.DescriptionInfo = fileInfo.FullName;
							log.ExtendedInfoResource = "STBEVT_TXT_ADDTNFO";//"Additional Information:";
							log.ExtendedInfo = exp.ToString();
							Dcl.FPLog.Add(log);
							Dcl.ExceptionHelp.TraceHandledSystemExceptions(this, "ITafComponentManager.StartPanelInfos", exp);
						}
					}
				}
				
				// The second filter drops the views banned by the pass above, so
				// GetStartPanelInfos only sees assemblies that loaded.
				RemoveBannedAssemblies(fileInfoArrayList);
				
				try
				{
					GetStartPanelInfos(ref infos, fileInfoArrayList);
				}
				catch (System.Exception exp) 
				{
					Dcl.ExceptionHelp.GenerateException(this, "ITafComponentManager.StartPanelInfos", exp);
				}
				finally
				{
					// The list is cleared even when building the entries fails. Clearing never
					// touches _optionSearchPaths, because its items were copied in with AddRange.
					fileInfoArrayList.Clear();
				}
				return infos;
			}
		}

		private void GetStartPanelInfos(ref TacStartPanelInfos infos, ArrayList arrList)
		{
			// Appends one TacStartPanelInfo for each TacStartPanelInfoAttribute on each type whose
			// first TacAttribute accepts the current platform. Nothing is cleared here, so the
			// entries add to whatever infos already holds. Each file has its own try, so one
			// failing assembly does not stop the rest if the handler returns.
			Assembly assem=null;
			foreach(object o in arrList)
			{
				if (o is FileInfo)
				{
					FileInfo fileInfo = o as FileInfo;
					try
					{
						assem = Taf.TafAssembly.Load(fileInfo.Name);
						
						if(null != assem)
						{
							foreach (Module m in assem.GetModules())
							{
								foreach (Type t in m.GetTypes())
								{
									object[] atts = t.GetCustomAttributes(typeof(Taf.TacAttribute), false);

									if (atts.Length > 0)
									{
										Taf.TacAttribute att = (Taf.TacAttribute)atts[0];
										if ( att.IsValidForPlatform())
										{
											object[] attStartPanelInfos  = t.GetCustomAttributes(typeof(Taf.TacStartPanelInfoAttribute), false);
											foreach (Taf.TacStartPanelInfoAttribute attStartPanelInfo in attStartPanelInfos)
											{
												TacStartPanelInfo tacInfo = new TacStartPanelInfo();
												tacInfo.AssemblyName = attStartPanelInfo.AssemblyName;
												tacInfo.ControlType = attStartPanelInfo.ControlType;
												tacInfo.ResourceAssembly = attStartPanelInfo.ResourceAssembly;
												tacInfo.ResourceBaseName = attStartPanelInfo.ResourceBaseName;
												tacInfo.NoCloseBtn = !attStartPanelInfo.Closeable;
												tacInfo.ItemDescription = attStartPanelInfo.Description;
												// Description is a resource key. When a
												// ResourceAssembly is given, a dedicated manager
												// built from that assembly and ResourceBaseName is
												// tried first and released right after the lookup.
												ResourceManager resourceManager = ((ITafComponentManager)this).ResourceManager;
												//try to get the Description from the itemresource dll
												if(null != tacInfo.ResourceAssembly)
												{
													ResourceManager tpsResourceManager =null;
													try
													{
															tpsResourceManager =
																((Taf.ITpsResourceManager)resourceManager).CreateTpsResourceManager(
																tacInfo.ResourceBaseName,
																Taf.TafAssembly.Load(tacInfo.ResourceAssembly));
															tacInfo.ItemDescription = tpsResourceManager.GetString(attStartPanelInfo.Description);
															tpsResourceManager.ReleaseAllResources();
															tpsResourceManager = null;
													}
													catch
													{
														// Any failure of the dedicated lookup leaves the raw
														// key as the description.
														tacInfo.ItemDescription = attStartPanelInfo.Description;
													}
													finally
													{
														//relase the memory
														if(null != tpsResourceManager)
															tpsResourceManager.ReleaseAllResources();
														tpsResourceManager = null;
														// If the description still equals the key, the
														// shared resource manager is asked instead. That
														// happens when the dedicated lookup failed or
														// returned the key itself. A null from the dedicated
														// manager does not match the key and is kept.
														if(tacInfo.ItemDescription == attStartPanelInfo.Description)
														{
															tacInfo.ItemDescription = resourceManager.GetString(attStartPanelInfo.Description);
														}
													}
												}
												else
												{
													// Without a ResourceAssembly, the shared manager
													// resolves the key directly.
													tacInfo.ItemDescription = resourceManager.GetString(attStartPanelInfo.Description);
												}
												
												//have to set again to take care of subsequent calls to GetString(..) after this initial
												//call (which occurs in this function).
                                                ((Taf.ITpsResourceManager)resourceManager).SetOptionSearchPaths(_optionSearchPaths);
												if (attStartPanelInfo.ImagePath != string.Empty)
												{
													// Same file-name trimming as in ControlPanelInfos,
													// written back into the attribute object. For
													// "a/b\icon.png", the backslash step yields
													// "icon.png" and the slash step leaves it unchanged.
													int index = attStartPanelInfo.ImagePath.LastIndexOf("\\");
													if (index > 0)
													{
														attStartPanelInfo.ImagePath = attStartPanelInfo.ImagePath.Substring(index + 1, attStartPanelInfo.ImagePath.Length - index - 1);
													}
													index = attStartPanelInfo.ImagePath.LastIndexOf("/");
													if (index > 0)
													{
														attStartPanelInfo.ImagePath = attStartPanelInfo.ImagePath.Substring(index + 1, attStartPanelInfo.ImagePath.Length - index - 1);
													}

													tacInfo.ItemImage = (Image)((ITafComponentManager)this).ResourceManager.GetObject(attStartPanelInfo.ImagePath);
												}
												tacInfo.ItemTag = attStartPanelInfo.ItemTag;		
												tacInfo.EnabledInSysFail = attStartPanelInfo.EnabledInSysFail;
												infos.Add(tacInfo);
											}
										}
									}	
								}
							}
						}
					}
					catch (System.Exception exp)
					{
						Dcl.ExceptionHelp.GenerateException(this, "GetStartPanelInfos", exp);
					}
				}
			}
		}

		private string GetText(string textId, string ResourceAssembly, string ResourceBaseName)
		{
			// Resolves textId with the same two-stage rule as the descriptions in
			// GetStartPanelInfos: a dedicated manager for ResourceAssembly first, then the shared
			// manager when the result still equals the key. With no ResourceAssembly, only the
			// shared manager is used. Only SystemException is caught at this level; after the
			// handler returns, the value held at that point is returned, string.Empty if none was
			// set.
			string retVal = string.Empty;
			try
			{
                ResourceManager resourceManager = ((ITafComponentManager)this).ResourceManager;
                
				if (null != ResourceAssembly)
				{
					ResourceManager tpsResourceManager = null;
					try
					{
						tpsResourceManager =
							((Taf.ITpsResourceManager)resourceManager).CreateTpsResourceManager(
							ResourceBaseName,
							Taf.TafAssembly.Load(ResourceAssembly));
						retVal = tpsResourceManager.GetString(textId);
						tpsResourceManager.ReleaseAllResources();
						tpsResourceManager = null;
					}
					catch
					{
						// The key itself serves as the marker that makes the finally block below
						// fall back to the shared manager.
						retVal = textId;
					}
					finally
					{
						//relase the memory
						if(null != tpsResourceManager)
							tpsResourceManager.ReleaseAllResources();
						tpsResourceManager = null;
						if(retVal == textId)
						{
							retVal = resourceManager.GetString(textId);
						}
					}
				}
				else
				{
					retVal = resourceManager.GetString(textId);
				}
			}
			catch(SystemException exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "GetText", exp);
			}
			return retVal;
		}

		

		/// <summary>
		/// Construct the TacLaunchInfo. This method is private.
		/// AssemblyName is a dll file.
		/// ControlType is namespace + class name.
		/// </summary>
		/// <param name="nodeName">Name of the configuration node.</param>
		private TacLaunchInfo GetTacLaunchInfo(string nodeName)
		{
			// Attributes are read before ReadElementString, which consumes the element. A later
			// element with the same name replaces an earlier one, and null is returned when none
			// exists or the file cannot be read.
			TacLaunchInfo tacInfo = null;
			XmlTextReader textReader = null;
			try
			{
				textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
				textReader.XmlResolver = null;
				while(textReader.Read())
				{
					XmlNodeType nType = textReader.NodeType;
					//Search the start element of the tacInfo.
					if(nType == XmlNodeType.Element && textReader.Name == nodeName)
					{
						tacInfo = new TacLaunchInfo();
						tacInfo.AssemblyName = textReader.GetAttribute("assemblyName");
						tacInfo.InitParam = textReader.GetAttribute("initParam");
						tacInfo.ControlType = textReader.ReadElementString(nodeName);
					}
				}
			}
			catch (System.Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "getTacLaunchInfo", exp);
			}
			finally
			{
				if(null != textReader)
					textReader.Close();
			}
			return tacInfo;
		}

		/// <summary>
		/// Creates an instance of the type described by the launch info.
		/// </summary>
		/// <param name="tacInfo">Tac's launch info.</param>
		private object CreateType(TacLaunchInfo tacInfo)
		{
			// When the assembly or the type is missing, null is returned without an exception. A
			// null tacInfo fails on its first use and goes to the exception helper.
			object retVal = null;
			try
			{
				Assembly assem = Taf.TafAssembly.Load(tacInfo.AssemblyName);
				Type type=null;
				if(null != assem)
				{
					//Get the type specified by the ControlType.
					type = assem.GetType(tacInfo.ControlType);
				}
				if(null != type)
				{
					//Create an instance of the type using its parameterless constructor.
					retVal = assem.CreateInstance(type.FullName);
				}
			}		
			catch (System.Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "createType", exp);
			}
			return retVal;
		}

		/// <summary>
		/// Finds the first element named fontTypeName and stops there, unlike the other readers,
		/// which keep the last match. The element text is a type name, assemblyName names its
		/// assembly, and method names a public static parameterless method that returns the Font.
		/// For &lt;taskBarFont assemblyName="A" method="Get"&gt;N.Fonts&lt;/taskBarFont&gt;, this
		/// resolves "N.Fonts, A" and calls N.Fonts.Get().
		/// </summary>
		private Font CreateFontUsingXMLconfigurationFile(string fontTypeName)
		{
			XmlTextReader textReader = null;
			Font retFont=null;
			try
			{
				textReader = new XmlTextReader(new StreamReader(_appConfigFilePath));
				textReader.XmlResolver = null;
				bool stop=false;
				while(!stop && textReader.Read())
				{
					XmlNodeType nType = textReader.NodeType;
					//Search the start element of  nodeName.
					if(nType == XmlNodeType.Element && textReader.Name == fontTypeName)
					{
						string assemblyName = textReader.GetAttribute("assemblyName");
						string method = textReader.GetAttribute("method");
						string fullname = textReader.ReadElementString(fontTypeName);
						stop = true;
						// With throwOnError set to true, a type that cannot be resolved throws
						// instead of returning null. That ends in the general catch with a null
						// result, so the callers fall back to their Tahoma defaults. A method that
						// is not found leaves the result null without any exception.
						Type type = Type.GetType(string.Format("{0}, {1}", fullname,assemblyName), true);
						MethodInfo methodinfo = type.GetMethod(method);
						if(null != methodinfo)
							retFont = (Font)methodinfo.Invoke(null, null);

					}
				}
			}
			catch(System.Xml.XmlException exp)
			{
				// Malformed XML is only traced, while other failures go to GenerateException; both
				// leave the result null.
				Dcl.ExceptionHelp.TraceHandledSystemExceptions(this, "get ITafComponentManager.CreateFontUsingXMLconfigurationFile", exp);
			}		
			catch (System.Exception exp)
			{
				Dcl.ExceptionHelp.GenerateException(this, "get ITafComponentManager.CreateFontUsingXMLconfigurationFile", exp);
			}
			finally
			{
				if(null != textReader)
					textReader.Close();
			}
			return retFont;
		}

		#endregion
	}

	/// <summary>
	/// Interface for component manager
	/// </summary>
	public interface ITafComponentManager
	{
		/// <summary>
		/// Get the string of application root path.
		/// </summary>
		string AppRoot			{get;}

		/// <summary>
		/// Get the type string of application root main-window control.
		/// </summary>
		TacLaunchInfo AppRootCtrl	{get;}

		/// <summary>
		/// Gets the resource manager in use by this component manager.
		/// </summary>
		ResourceManager ResourceManager {get;}

		/// <summary>
		/// Gets the font used in TaskBar.
		/// </summary>
		Font TaskBarFont		{get;}

		/// <summary>
		/// Gets the font used in MessageWindows.
		/// </summary>
		Font MessageFont		{get;}

		/// <summary>
		/// Get the image used as background by the app root control.
		/// </summary>
		string BackgroundImagePath	{get;}

		/// <summary>
		/// Get the image used as background by the app root control.
		/// </summary>
		string WarmStartImagePath	{get;}

		/// <summary>
		/// Get the image used as background by the app root control.
		/// </summary>
		string StartupImagePath	{get;}

		/// <summary>
		/// Lists the system items configured under startupSysItems; each access rereads the
		/// configuration file.
		/// </summary>
		TacLaunchInfos SystemItems {get;}

		/// <summary>
		/// Builds TAC context from tac launch info.
		/// </summary>
		/// <param name="li">tac launch info</param>
		/// <returns>TAC context</returns>
		TacContext BuildTacContext(TacLaunchInfo li);

		/// <summary>
		/// Get control panel information
		/// </summary>
		TacControlPanelInfos  ControlPanelInfos	{get;}

		/// <summary>
		/// Get tools entry panel information
		/// </summary>
		TacStartPanelInfos  StartPanelInfos		{get;}

		/// <summary>
		/// Get all launch info related to background image, tacPageInfo, tacControlPanelInfo and toolsEntryPanelInfo.
		/// </summary>
		/// <param name="assemblyName">The assembly which contains the control.</param>
		/// <param name="controlType">The controller's type.</param>
		TacLaunchInfo GetTacLaunchInfo(string assemblyName, string controlType);

	}
}
