/*
 * Builds a fan menu of file system entries from the configured source folders, and opens, shows
 * shell context menus for, or records as favorites the entries the user picks. LoadConfiguration
 * clears the menu and adds one top-level item per source folder, or, for a lone folder, puts its
 * contents directly at the top. AddRecursiveFolders fills folder items at once, or, under dynamic
 * loading, later on activation through CheckChildrenDevelopment. The scan options (filter, sort
 * order, item limit, more entry) are shared fields that SetTopFolderOptions rewrites, so they have
 * to be set before a scan runs. Watcher events queue changed parent folders under a lock, and a
 * 5-second UI timer drains that queue and rebuilds the whole menu.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using DockFolders.Properties;
using System.Drawing;
using System.Resources;
using System.Globalization;

namespace DockFolders
{
	public class FileMenu : FanMenu
	{
		/// <summary>
		/// Search pattern passed to DirectoryInfo.GetFiles; it filters files only, never
		/// subfolders.
		/// </summary>
		public string sFilter;

		/// <summary>
		/// Sort key read by AddRecursiveFolders. Any value it does not test for leaves entries in
		/// ascending name order.
		/// </summary>
		public string sOrder;

		/// <summary>
		/// Per-level cap on entries. The entry that reaches it is replaced by a "More..." item or
		/// ends the list, so a cap of 10 shows at most 9 entries.
		/// </summary>
		public int iVerticalLitems;

		public bool bShowMore;

		public string sKnownExtensions;

		/// <summary>
		/// Used for "More..." items, for folders at the depth limit and for folders found empty.
		/// </summary>
		public Icon MoreIcon;

		public bool bSendPerformance;

		public bool bDragInProgress;

		public bool bBuildingMenu;

		/// <summary>
		/// Watchers kept so DeleteFolderSubscription can stop and dispose them.
		/// </summary>
		private List<FileSystemWatcher> MonitorFolders;

		/// <summary>
		/// Shared between watcher threads, which enqueue, and the UI timer, which dequeues. Both
		/// lock on the queue itself.
		/// </summary>
		private Queue<string> FoldersToReparse;

		/// <summary>
		/// Time of the latest watcher event. ReparseTimer measures quiet time from it.
		/// </summary>
		private DateTime LastFolderUpdate;

		/// <summary>
		/// Upper-cased path prefixes that IsValidFileName rejects.
		/// </summary>
		private List<string> InvalidPaths;

		/// <summary>
		/// Folder icons keyed by resource name, in key order after LoadIcons. LoadConfiguration
		/// picks them by position.
		/// </summary>
		public Dictionary<string, Icon> FolderIconList;

		public int iDefaultFolderIcon;

		private Suggest Sugestions;

		/// <summary>
		/// Errors counted across all timer ticks and never reset. More than 10 restarts the
		/// application.
		/// </summary>
		private int iReparseErrors;

		public FileMenu(System.Windows.Forms.Form ParentForm) :
			base(ParentForm)
		{
			// The defaults here match those SetTopFolderOptions uses when a folder has no options.
			this.sFilter = "*.*";
			this.sOrder = "name";
			this.iVerticalLitems = this.iMaxVerticalItems;
			base.FolderIcon = Resources.folder3;
			this.iReparseErrors = 0;
			WinAPI.SetProcessDPIAware();
			this.bDragInProgress = false;
			this.FolderIconList = new Dictionary<string, Icon>();
			// Overwritten by LoadIcons on the next line with the position of the "folder1" icon.
			this.iDefaultFolderIcon = 4;
			this.LoadIcons();
			this.Sugestions = new Suggest();
			this.bShowMore = true;
			this.bSendPerformance = true;
			this.bBuildingMenu = false;
			this.sKnownExtensions = ".LNK,.RDP,.URL";
			this.MoreIcon = new Icon(new MemoryStream(Convert.FromBase64String(FileMenu.FileMenuIcons.MoreIcon)));
			this.MonitorFolders = new List<FileSystemWatcher>();
			this.FoldersToReparse = new Queue<string>();
			this.LastFolderUpdate = DateTime.Now;
			// The timer runs on the form's message loop, so its ticks never overlap the menu code
			// on the UI thread.
			this.CreateReparseTimer();
			this.FillInvalidPaths();
			// With dynamic loading the menu is usable at once. Otherwise bReady is first set at
			// the end of LoadConfiguration.
			if (CFG.DynamicLoad)
			{
				base.bReady = true;
			}
		}

		public int AddFileItem(string sPathFileName, string sLabel, int iParent)
		{
			Icon icon = GFuncs.GetIconForFile(sPathFileName, base.FolderIcon);
			// A substring search in the comma-separated list. For "report.lnk" the extension
			// ".LNK" is found and the label becomes "report". A name without an extension yields
			// "", which IndexOf finds at 0, but stripping it leaves the label unchanged.
			if (this.sKnownExtensions.IndexOf(Path.GetExtension(sLabel).ToUpper()) > -1)
			{
				sLabel = Path.GetFileNameWithoutExtension(sLabel);
			}
			return this.AddMenuItem(sPathFileName, sLabel, icon, iParent);
		}

		/// <summary>
		/// iDeep counts levels below the root. Scanning stops past iMaxLevels, and folders at
		/// iMaxLevels - 1 become leaves.
		/// </summary>
		private void AddRecursiveFolders(string sFolder, int iParent = -1, int iDeep = 0)
		{
			int iCount = 0;
			bool bIsFolder;
			// The parent's children are being filled now, so a later activation must not add them
			// again.
			if (iParent != -1)
			{
				(base.MenuItems[iParent]as GRItem).bDevelopChildrenPending = false;
			}
			if (iDeep > this.iMaxLevels)
			{
				return;
			}
			try
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(sFolder);
				FileSystemInfo[] Entries = directoryInfo.GetDirectories();
				// Files are read only when the subfolders alone stay under the limit, which saves
				// the file listing in large folders.
				if (Entries.Length < this.iVerticalLitems)
				{
					List<FileSystemInfo> EntryList = Entries.ToList();
					EntryList.AddRange(directoryInfo.GetFiles(this.sFilter));
					Entries = EntryList.ToArray();
				}
				IOrderedEnumerable<FileSystemInfo> SortedEntries = from f in Entries
				orderby f.Name
				select f;
				// "dateasc" and "date" sort newest first, "datedes" oldest first, and "name" and
				// "nameasc" by descending name.
				if (this.sOrder != null)
				{
					if (this.sOrder != "dateasc" && this.sOrder != "date")
					{
						if (this.sOrder == "datedes")
						{
							SortedEntries = from f in Entries
							orderby f.LastWriteTime
							select f;
						}
						else
						{
							if (this.sOrder == "nameasc" || this.sOrder == "name")
							{
								SortedEntries = from f in Entries
								orderby f.Name descending
								select f;
							}
						}
					}
					else
					{
						SortedEntries = from f in Entries
						orderby f.LastWriteTime descending
						select f;
					}
				}
				// LINQ ordering is stable, so this puts folders before files and keeps the chosen
				// order inside each group.
				SortedEntries = from f in SortedEntries
				orderby f.Attributes & FileAttributes.Directory descending
				select f;
				foreach (FileSystemInfo Entry in SortedEntries)
				{
					if (!this.IsValidFileName(Entry.FullName) && CFG.IgnoreSystemFolders)
					{
						continue;
					}
					if ((Entry.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden && !CFG.ShowHidden)
					{
						continue;
					}
					if ((Entry.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
					{
						bIsFolder = true;
					}
					else
					{
						bIsFolder = false;
					}
					// Counted after the hidden and system filters but before the dot-name check,
					// so dot-named entries skipped below still use up the limit.
					iCount++;
					if (iCount >= this.iVerticalLitems)
					{
						if (!this.bShowMore)
						{
							break;
						}
						else
						{
							// The "More..." item carries the scanned folder's own path, so
							// activating it refers to the whole folder.
							this.AddMenuItem(sFolder, "More...", this.MoreIcon, iParent);
							break;
						}
					}
					else if (bIsFolder)
					{
						if (!CFG.IgnoreInfoFiles || Entry.Name.Substring(0, 1) != ".")
						{
							// At the last allowed level the folder is added with MoreIcon and no
							// children.
							if (iDeep >= this.iMaxLevels - 1)
							{
								this.AddMenuItem(Entry.FullName, Entry.Name, this.MoreIcon, iParent);
							}
							else
							{
								int iMenuItem = this.AddMenuItem(Entry.FullName, Entry.Name, base.FolderIcon, iParent);
								// Without dynamic loading the whole tree is scanned now, depth
								// first. Only the two upper levels log their time.
								if (!CFG.DynamicLoad)
								{
									System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
									stopwatch.Restart();
									stopwatch.Start();
									this.AddRecursiveFolders(Entry.FullName, iMenuItem, iDeep + 1);
									if (iDeep < 2)
									{
										stopwatch.Stop();
										TimeSpan elapsed = stopwatch.Elapsed;
										Log.logInfo(string.Format("--{0:00}:{1:00}:{2:00}.{3:00}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds / 10) + " spend in folder " + Entry.FullName);
									}
								}
								else
								{
									(base.MenuItems[iMenuItem] as GRItem).bDevelopChildrenPending = true;
									// Under dynamic loading, children are filled on first
									// activation. Empty folders get MoreIcon right away.
									if (GFuncs.IsEmptyFolder(Entry.FullName))
									{
										(base.MenuItems[iMenuItem] as GRItem).iItemIcon = this.MoreIcon;
									}
								}
							}
						}
					}
					else if (!CFG.IgnoreInfoFiles || Entry.Name.Substring(0, 1) != ".")
					{
						this.AddFileItem(Entry.FullName, Entry.Name, iParent);
					}
				}
				// Applies only when entries were scanned on the spot: a folder with nothing shown
				// gets MoreIcon and is passed to Undress.
				if (iCount == 0 && iParent != -1 && !CFG.DynamicLoad)
				{
					GRItem ParentItem = (GRItem)base.MenuItems[iParent];
					ParentItem.iItemIcon = this.MoreIcon;
					ParentItem.Undress();
				}
			}
			catch (Exception exception)
			{
				// Unreadable folders, such as those denied access, are logged, and whatever items
				// were already added stay in the menu.
				Log.logWarning("Problem processing folder [" + sFolder + "] -> " + exception.Message);
			}
		}

		public override void Signal_ActivateItem(int iItemIndex)
		{
			if (iItemIndex == -1)
			{
				return;
			}
			// Options go first so that a pending expansion below uses this top folder's filter,
			// order and limit.
			this.SetFolderOptions(iItemIndex);
			this.CheckChildrenDevelopment(iItemIndex);
		}

		/// <summary>
		/// Expands a pending folder item using its stored path and level as the depth, then lays
		/// out the whole menu again.
		/// </summary>
		private void CheckChildrenDevelopment(int iItemIndex)
		{
			GRItem menuItem = (GRItem)base.MenuItems[iItemIndex];
			if (menuItem.bDevelopChildrenPending)
			{
				this.AddRecursiveFolders(menuItem.sItemInfo, iItemIndex, menuItem.iLevel);
				base.CalculatePositions(0);
			}
		}

		public void CreateReparseTimer()
		{
			Log.logInfo("Creating reparse timer...");
			// The timer is not kept in a field. Its Tick subscription is what keeps it running.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer()
			{
				Interval = 5000
			};
			timer.Tick += new EventHandler(this.ReparseTimer);
			timer.Start();
		}

		public void DeleteAllSubscriptions()
		{
			// An empty folder name matches every watcher, so all of them are stopped and removed.
			this.DeleteFolderSubscription("");
			this.MonitorFolders.Clear();
			lock (this.FoldersToReparse)
			{
				this.FoldersToReparse.Clear();
			}
		}

		public void DeleteFolderSubscription(string sFolder)
		{
			// Walks backwards so RemoveAt does not shift the watchers still to be visited.
			for (int i = this.MonitorFolders.Count() - 1; i >= 0; i--)
			{
				FileSystemWatcher Watcher = this.MonitorFolders[i];
				if (Watcher.Path == sFolder || sFolder.Length == 0)
				{
					// Events are disabled before the handlers are removed and the watcher is
					// disposed.
					Watcher.EnableRaisingEvents = false;
					Watcher.Changed -= new FileSystemEventHandler(this.OnFolderChange);
					Watcher.Created -= new FileSystemEventHandler(this.OnFolderChange);
					Watcher.Changed -= new FileSystemEventHandler(this.OnFolderChange);
					Watcher.Deleted -= new FileSystemEventHandler(this.OnFolderChange);
					Watcher.Dispose();
					this.MonitorFolders.RemoveAt(i);
				}
			}
		}

		private void FillInvalidPaths()
		{
			this.InvalidPaths = new List<string>();
			// The values are upper-cased so IsValidFileName can compare them with upper-cased
			// paths.
			this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%ProgramData%").ToUpper());
			this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%UserProfile%\\AppData").ToUpper());
			this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%SystemRoot%").ToUpper());
			if (Environment.ExpandEnvironmentVariables("%TEMP%").Length > 0)
			{
				this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%TEMP%").ToUpper());
			}
			if (Environment.ExpandEnvironmentVariables("%TMP%").Length > 0)
			{
				this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%TMP%").ToUpper());
			}
			// Empty where the system has no such folder, as under Mono, and an empty prefix would
			// ignore every path.
			if (Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).Length > 0)
			{
				this.InvalidPaths.Add(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86).ToUpper());
			}
			// When this variable expands to a non-empty value, the hard-coded path below is not
			// added.
			if (Environment.ExpandEnvironmentVariables("%ProgramW6432%").Length > 0)
			{
				this.InvalidPaths.Add(Environment.ExpandEnvironmentVariables("%ProgramW6432%").ToUpper());
				return;
			}
			this.InvalidPaths.Add("C:\\PROGRAM FILES");
		}

		/// <summary>
		/// Returns false for system files when info files are ignored, or for paths under any
		/// prefix in InvalidPaths. The prefix test is plain text, so "C:\WINDOWS" also excludes any
		/// path that starts with those characters.
		/// </summary>
		private bool IsValidFileName(string sFullPathName)
		{
			if (CFG.IgnoreInfoFiles && GFuncs.IsSystemFile(sFullPathName))
			{
				return false;
			}
			sFullPathName = sFullPathName.ToUpper();
			foreach (string invalidPath in this.InvalidPaths)
			{
				if (sFullPathName.Length < invalidPath.Length || sFullPathName.Substring(0, invalidPath.Length) != invalidPath)
				{
					continue;
				}
				Log.logText("Item ignored cause is in ignore list [" + sFullPathName + "]");
				return false;
			}
			return true;
		}

		public bool LoadConfiguration()
		{
			// bReady stays false while the menu is cleared and refilled, so watcher events are
			// dropped for that time.
			this.bBuildingMenu = true;
			base.bReady = false;
			Log.logInfo("Loading configuration and reescaning folders...");
			Stats.IncreaseCounter("CONFIGLOAD", 1);
			base.ClearMenu();
			this.iVerticalLitems = this.iMaxVerticalItems;
			if (!CFG.EnableFavorites)
			{
				this.Sugestions.Clear();
			}
			// DeleteAllSubscriptions also empties the reparse queue, under its lock.
			this.DeleteAllSubscriptions();
			int iFolderIcon = this.iDefaultFolderIcon;
			bool bRC = false;
			try
			{
				for (int i = 0; i < CFG.SourceFolders.Length; i++)
				{
					try
					{
						// Each entry has the form path|label|options, and only the path is
						// required.
						string[] FolderParts = CFG.SourceFolders[i].Split(new Char[] { '|' });
						bool bContentsOnTop = false;
						// A single folder with no label, and no favorites to show, has its
						// contents placed at the top level. If that adds nothing, the normal
						// single item follows.
						if (FolderParts.Length == 1 && CFG.SourceFolders.Length == 1 && this.Sugestions.GetTopEntries().Count == 0)
						{
							this.AddTopFolderItem(Environment.ExpandEnvironmentVariables(FolderParts[0]), -1, "");
							if (base.MenuItems.Count > 0)
							{
								bContentsOnTop = true;
							}
						}
						if (!bContentsOnTop)
						{
							string sLabel = "";
							string sOptions = "";
							if (FolderParts.Length > 1)
							{
								sLabel = FolderParts[1];
							}
							else
							{
								// With no label the last path part is used, less any extension:
								// "C:\Work\Data.old" gives "Data".
								sLabel = Path.GetFileNameWithoutExtension(FolderParts[0]);
							}
							if (FolderParts.Length > 2)
							{
								sOptions = FolderParts[2];
							}
							// Wraps into the icon list. If the list is empty, the modulo throws,
							// and the catch below skips this folder.
							int iIcon = int.Parse(CFG.GetFolderOption(sOptions, "icon", iFolderIcon.ToString())) % this.FolderIconList.Count();
							// Top items are only marked pending here. Their contents are scanned
							// on first activation.
							int iMenuItem = this.AddMenuItem(Environment.ExpandEnvironmentVariables(FolderParts[0]), sLabel, this.FolderIconList.ElementAt(iIcon).Value, -1);
							(base.MenuItems[iMenuItem] as GRItem).bDevelopChildrenPending = true;
							if (CFG.UseSourceColors)
							{
								// Cycles the default icon through 0-9, so from 4 the next folders
								// get 5, 6 and so on up to 9, then 0. The modulo above still wraps
								// to the actual icon count.
								iFolderIcon++;
								iFolderIcon = iFolderIcon % 10;
							}
						}
					}
					catch (Exception exception)
					{
						Log.logError(exception, "FolderIndex=" + i.ToString());
					}
				}
				// Favorite entries are added as top-level file items after the folders.
				foreach (string topEntry in this.Sugestions.GetTopEntries())
				{
					this.AddFileItem(topEntry, Path.GetFileNameWithoutExtension(topEntry), -1);
				}
				base.CalculatePositions(0);
			}
			catch (Exception exception)
			{
				Log.logError(exception, "");
			}
			base.bReady = true;
			this.bBuildingMenu = false;
			Log.logInfo("End loading. Ready to user interactions...");
			// After the first load, AddTopFolderItem sends no more performance telemetry.
			this.bSendPerformance = false;
			// bRC is never set, so callers always receive false.
			return bRC;
		}

		private void LoadIcons()
		{
			int iCount = 0;
			ResourceManager resourceManager = new ResourceManager("DockFolders.Properties.Resources", Assembly.GetExecutingAssembly());
			resourceManager.GetObject("dummy");
			ResourceSet resourceSet = resourceManager.GetResourceSet(CultureInfo.CurrentUICulture, true, true);
			foreach (DictionaryEntry dictionaryEntry in resourceSet)
			{
				// Keeps only icon resources whose names begin with "folder".
				if (dictionaryEntry.Value.GetType() != typeof(Icon) || dictionaryEntry.Key.ToString().Length <= 5 || !(dictionaryEntry.Key.ToString().Substring(0, 6) == "folder"))
				{
					continue;
				}
				if (dictionaryEntry.Key.ToString() == "folder1")
				{
					this.iDefaultFolderIcon = this.FolderIconList.Count();
				}
				Icon icon = GFuncs.ResizeIcon((Icon)dictionaryEntry.Value, base.DPIRatio);
				this.FolderIconList.Add(dictionaryEntry.Key.ToString(), icon);
				iCount++;
			}
			// Rebuilds the dictionary from the entries sorted by key. String order puts "folder10"
			// before "folder2".
			this.FolderIconList = (
				from x in this.FolderIconList
				orderby x.Key
				select x).ToDictionary(x => x.Key, x => x.Value);
			// Finds the default's position in the sorted list. This is -1 when there is no
			// "folder1" icon.
			this.iDefaultFolderIcon = this.FolderIconList.Keys.ToList().IndexOf("folder1");
			resourceSet.Close();
			resourceManager.ReleaseAllResources();
			Log.logText("icons found=" + iCount.ToString());
		}

		private void OnFolderChange(object sender, FileSystemEventArgs e)
		{
			FileSystemWatcher Watcher = (FileSystemWatcher)sender;
			this.LastFolderUpdate = DateTime.Now;
			// LastFolderUpdate is recorded even while not ready, so a rebuild keeps waiting while
			// changes continue.
			if (!base.bReady)
			{
				return;
			}
			// Counts separators below the watched root: for root "C:\Docs", "C:\Docs\a\b\x.txt"
			// gives "\a\b\x.txt", which has 3 separators. Deeper changes and excluded paths are
			// ignored.
			if (e.FullPath.Substring(Watcher.Path.Length).Count(f => f == '\\') > this.iMaxLevels || !this.IsValidFileName(e.FullPath))
			{
				return;
			}
			string directoryName = Path.GetDirectoryName(e.FullPath);
			// Only the parent directory is queued, once, so a burst of changes in one folder
			// causes a single check. Watcher events come on worker threads, so the queue is locked.
			lock (this.FoldersToReparse)
			{
				if (!this.FoldersToReparse.Contains(directoryName))
				{
					Log.logText("Folder change detected in file [" + e.FullPath + "]");
					this.FoldersToReparse.Enqueue(directoryName);
				}
			}
		}

		private void ReparseTimer(object sender, EventArgs e)
		{
			int iStep = 0;
			int iLoop = 0;
			if (this.FoldersToReparse.Count == 0)
			{
				return;
			}
			// Changes wait while the menu is on screen, so it is not rebuilt under the user.
			if (base.bMenuVisible)
			{
				return;
			}
			string sFolder;
			lock (this.FoldersToReparse)
			{
				sFolder = this.FoldersToReparse.Dequeue();
			}
			if (!base.bReady)
			{
				return;
			}
			try
			{
				iStep = 1;
				bool bFound = false;
				iLoop = 0;
				// Step 1: looks for a menu item whose path is exactly the changed folder. The
				// comparison is case-sensitive.
				while (iLoop < base.MenuItems.Count)
				{
					if ((base.MenuItems[iLoop] as GRItem).sItemInfo != sFolder)
					{
						iLoop++;
					}
					else
					{
						bFound = true;
						break;
					}
				}
				iStep = 2;
				if (!bFound)
				{
					iLoop = 0;
					// Step 2: the change also counts if a raw source entry starts with the folder
					// path. "C:\Docs" matches "C:\Docs|Docs", and so does any source below
					// C:\Docs.
					while (iLoop < CFG.SourceFolders.Length)
					{
						if (CFG.SourceFolders[iLoop].Length < sFolder.Length ||
							CFG.SourceFolders[iLoop].Substring(0, sFolder.Length) != sFolder)
						{
							iLoop++;
						}
						else
						{
							bFound = true;
							iLoop++;
						}
					}
				}
				iStep = 3;
				if (!bFound)
				{
					Log.logText("Ignoring change in folder [" + sFolder + "]");
				}
				else
				{
					iStep = 4;
					// After 5 quiet seconds the menu stops taking input. It is rebuilt only after
					// 10 quiet seconds; until then the folder goes back in the queue for a later
					// tick.
					if ((DateTime.Now - this.LastFolderUpdate).TotalSeconds > 5)
					{
						base.bReady = false;
					}
					if ((DateTime.Now - this.LastFolderUpdate).TotalSeconds > 10)
					{
						Stats.IncreaseCounter("FOLDERCHANGES", 1);
						Log.logText("Rebuilding folders...");
						this.LoadConfiguration();
					}
					else
					{
						lock (this.FoldersToReparse)
						{
							this.FoldersToReparse.Enqueue(sFolder);
						}
					}
				}
			}
			catch (Exception exception)
			{
				// iStep and iLoop show in the log which step failed.
				Log.logError(exception, "ErrInfo=" + iStep.ToString() + " loop=" + iLoop.ToString());
				this.iReparseErrors++;
				if (this.iReparseErrors > 10)
				{
					// The log is flushed and the mutex released before Application.Restart starts
					// the new process and this one exits.
					Log.logError("too many errors. Restarting");
					Log.FlushAndExit();
					Program.mutex.ReleaseMutex();
					Application.Restart();
					Environment.Exit(0);
				}
			}
		}

		public override void Signal_MouseClickItem(int iItemIndex, Point pMousePos)
		{
			// Without auto-navigation clicks are left to the other handlers. With it, a folder is
			// opened in the shell and the menu closes for any clicked item.
			if (CFG.AutoNavigate)
			{
				GRItem menuItem = (GRItem)base.MenuItems[iItemIndex];
				if (menuItem.isFolder)
				{
					GFuncs.Execute(menuItem.sItemInfo, "");
				}
				base.Collapse();
			}
		}

		public override void Signal_MouseOverItem(int iItemIndex, Point pMousePos)
		{
			// Hovering activates items during a drag as well, so folders open while something is
			// dragged over them.
			if (CFG.AutoNavigate || this.bDragInProgress)
			{
				base.ActivateItem(iItemIndex, pMousePos, true);
			}
		}

		public override void Signal_ProcessLeftClick(GRItem Item, Point p)
		{
			try
			{
				Stats.IncreaseCounter("LEFTCLICK", 1);
				Log.logInfo("Executing item [" + Item.sItemInfo + "]");
				// The menu closes before the item runs, so it does not stay on screen while the
				// item opens.
				base.Collapse();
				if (!GFuncs.Execute(Item.sItemInfo, ""))
				{
					if (base.sndError != null && CFG.Sound)
					{
						base.sndError.Play();
					}
				}
				else if (base.sndOpen != null && CFG.Sound)
				{
					base.sndOpen.Play();
				}
				// Recorded whether or not the item opened.
				if (CFG.EnableFavorites)
				{
					this.Sugestions.AddEntry(Item.sItemInfo);
				}
			}
			catch (Exception exception)
			{
				if (base.sndError != null && CFG.Sound)
				{
					base.sndError.Play();
				}
				Log.logError(exception, "");
			}
		}

		public override void Signal_ProcessRightClick(GRItem Item, Point p)
		{
			if (!CFG.EnableContextMenu)
			{
				return;
			}
			Stats.IncreaseCounter("RIGHTCLICK", 1);
			try
			{
				// Shows the shell's own context menu for this single item at the click point.
				ShellContextMenu shellContextMenu = new ShellContextMenu();
				FileInfo[] fileInfoArray = new FileInfo[1];
				fileInfoArray[0] = new FileInfo(Item.sItemInfo);
				shellContextMenu.ShowContextMenu(fileInfoArray, p);
			}
			catch (Exception exception)
			{
				Log.logError(exception, "ItemInfo=[" + Item.sItemInfo + "]");
			}
		}

		/// <summary>
		/// Reads the options part of a source entry. Missing options fall back to defaults. The
		/// limit is capped, so a limit of 50 with a maximum of 30 gives 30. A limit that is not a
		/// number makes int.Parse throw.
		/// </summary>
		public void SetTopFolderOptions(string sFolderConfig)
		{
			string[] FolderParts = sFolderConfig.Split(new Char[] { '|' });
			string sOptions = "";
			if (FolderParts.Length > 2)
			{
				sOptions = FolderParts[2];
			}
			// A folder without options gets the defaults, not the last folder's options.
			this.sFilter = CFG.GetFolderOption(sOptions, "filter", "*.*");
			this.sOrder = CFG.GetFolderOption(sOptions, "sortby", "name");
			this.iVerticalLitems = Math.Min(int.Parse(CFG.GetFolderOption(sOptions, "limit", this.iMaxVerticalItems.ToString())), this.iMaxVerticalItems);
			this.bShowMore = CFG.GetFolderOption(sOptions, "showmore", "true") == "true";
		}

		/// <summary>
		/// Relies on LoadConfiguration adding the top items first and in CFG.SourceFolders order,
		/// so the item index is also the config index.
		/// </summary>
		private void SetFolderOptions(int iItemIndex)
		{
			if (iItemIndex >= CFG.SourceFolders.Length)
			{
				return;
			}
			if ((base.MenuItems[iItemIndex] as GRItem).iParent != -1)
			{
				return;
			}
			this.SetTopFolderOptions(CFG.SourceFolders[iItemIndex]);
		}

		public void AddTopFolderItem(string sFolder, int iParent = -1, string sOptions = "")
		{
			int iItemsBefore = base.MenuItems.Count;
			Log.logInfo("-Starting scan of folder [" + sFolder + "]");
			// The expanded path is passed in, usually without '|' parts, so this resets the
			// options to defaults. The lines below then apply sOptions. The sort order falls back
			// to the current value instead of "name".
			this.SetTopFolderOptions(sFolder);
			this.sFilter = CFG.GetFolderOption(sOptions, "filter", "*.*");
			this.sOrder = CFG.GetFolderOption(sOptions, "sortby", this.sOrder);
			this.iVerticalLitems = Math.Min(int.Parse(CFG.GetFolderOption(sOptions, "limit", this.iMaxVerticalItems.ToString())), this.iMaxVerticalItems);
			this.bShowMore = CFG.GetFolderOption(sOptions, "showmore", "true") == "true";
			System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
			stopwatch.Restart();
			stopwatch.Start();
			// Starts at depth 1 because the top level counts as the first level.
			this.AddRecursiveFolders(sFolder, iParent, 1);
			stopwatch.Stop();
			TimeSpan elapsed = stopwatch.Elapsed;
			string sElapsed = string.Format("{0:00}:{1:00}:{2:00}.{3:00}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds, elapsed.Milliseconds / 10);
			if (!CFG.DynamicLoad)
			{
				Log.logInfo("-Total scanning time: " + sElapsed + "(" + (base.MenuItems.Count - iItemsBefore).ToString() + " items added)");
			}
			if (this.bSendPerformance && !CFG.DynamicLoad)
			{
				Program.Tele.SendTelemetry("Performance", "NumItems=" + (base.MenuItems.Count - iItemsBefore).ToString() + " LoadTime=" + sElapsed);
			}
			// A scan slower than 15 s cuts both limits by a fifth for all later scans: 30 items
			// become 24. With integer division any limit of 4 or less stays unchanged.
			if (elapsed.TotalSeconds > 15)
			{
				this.iMaxVerticalItems = this.iMaxVerticalItems - this.iMaxVerticalItems / 5;
				this.iMaxLevels = this.iMaxLevels - this.iMaxLevels / 5;
				Log.logInfo("Folder parsing too slow. Reducing items to " + this.iMaxVerticalItems.ToString() + " and levels to " + this.iMaxLevels.ToString());
			}
			base.CalculatePositions(0);
			if (!CFG.DynamicLoad)
			{
				// The watcher is created after the scan, so changes made during the scan are not
				// reported.
				this.SubscribeToFolder(sFolder);
			}
		}

		private void SubscribeToFolder(string sFolder)
		{
			Log.logInfo("Enabling folder watch for folder [" + sFolder + "]...");
			// LastWrite and Size are not watched, so editing a file's contents raises no event.
			// Adding, removing, renaming or changing attributes does.
			FileSystemWatcher fileSystemWatcher = new FileSystemWatcher(sFolder)
			{
				NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes | NotifyFilters.CreationTime | NotifyFilters.Security
			};
			fileSystemWatcher.Changed += new FileSystemEventHandler(this.OnFolderChange);
			fileSystemWatcher.Created += new FileSystemEventHandler(this.OnFolderChange);
			fileSystemWatcher.Changed += new FileSystemEventHandler(this.OnFolderChange);
			fileSystemWatcher.Deleted += new FileSystemEventHandler(this.OnFolderChange);
			// RenamedEventArgs derives from FileSystemEventArgs, so the same handler takes rename
			// events.
			fileSystemWatcher.Renamed += new RenamedEventHandler(this.OnFolderChange);
			fileSystemWatcher.IncludeSubdirectories = true;
			fileSystemWatcher.EnableRaisingEvents = true;
			// Kept so the watcher stays alive and can later be removed by
			// DeleteFolderSubscription.
			this.MonitorFolders.Add(fileSystemWatcher);
		}

		private static class FileMenuIcons
		{
			/// <summary>
			/// Base64 icon data that the constructor decodes through a MemoryStream into MoreIcon.
			/// </summary>
			public static string MoreIcon = "AAABAAEAICAAAAEAIACoEAAAFgAAACgAAAAgAAAAQAAAAAEAIAAAAAAAgBAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAXaG7Hmuzyq9trsSRKlVVBgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAABVVaoDSJG2BwAAVQMAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAF6nvSNrts+wdMLc+26uwsUUISEmAAAAAgAAAAAAAAAAAAAAAAAAAAAAAAAAAP//AVyiuQtgnrolYKG9UmSnwoxlpr+oJTpFYAgMDDsAAAAMAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAFjp8ApbLjRuXTE3fx2xt//bq/DyQsTF0EAAAAaAAAAAQAAAABIkbYHW5q2HF+jvkNjpcB7ZanGtGety95osMz2ZrHH/mqxzvtal7HZVIqgvSpCS1UAAAAPAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA//8BZKrEMG681MF1x9/9dsjg/3fI4P9wscTIDxoeRBYhKEVDcINEYqPAamWpxaRnrcrUaLDO8Wqy0P1rtNL/arTQ/02xmP89rnj/abXP/2y11P9vt9L5SXKAbwAAABcAAAACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA////AV+owzhrvNTKdsrh/nfL4/93yuL/eMri/26xxOJEcoawS32T1ViVru5psM77a7TS/2y11P9sttX/bLfW/2q30/9OtJz/KblT/zGzY/9puNH/bbnZ/3K71/hQgI9lAAAAIwAAABIAAAADAAAAAAAAAAAAAAAAAAAAAAAAAABpwNMpaLzW0G/H4P55zuX/eM3k/3jM4/95zOP/cLTJ/1SNpf9Vjqb/Xp65/2y11P9st9f/bbjY/2252f9rudf/ULeg/y69XP8nv0//MrRk/2q61f9uvN3/c77b+FuSo1kAAAAWAAAAEgAAAAsAAAACAAAAAAAAAAAAAAAAAAAAAHHG20hrxuD3cMrj/3rQ5v95z+X/ec7k/3rO5P9xtsv/VpGp/1eSq/9for3/bbjZ/2262/9uu93/bLza/1G6pP8xwWP/LMRZ/ye/T/8ytWX/a73Z/2+/4v90wd73Z6S3TwAAAAgAAAAFAAAAAwAAAAEAAAAAAAAAAAAAAAAAAAAAdMnfSG3J4fdxzOT/etLn/3rR5v950Ob/e9Dm/3O4zf9Yla//WJex/2Gmw/9uu93/br3f/22+3f9SvKf/M8Ro/zDIYf8sxFn/J79P/ym0Vf9TuKr/ab/X/3TD4fd0tMlIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB0zd9Ibcvj93LO5f971Oj/e9Po/3rS5/980uf/dLrP/1qZtP9am7b/Y6rI/26+4P9tv9//U76p/zXFav8zy2b/MMhh/yzEWf8nv0//IblE/x6xPf8srVr/Vbej92iutUkAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHTN30huzOT3ctDm/3zV6f971On/e9To/33U6P91u9H/XJ25/12fvP9krs3/bcDg/1O/q/81xmv/M8tn/zPLZv8wyGH/LMRZ/ye/T/8hukT/G7M3/xSsKf8ToyX8EJgcjgCIAA8AAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAdM3iSG7O5fdz0uf/fdfr/3zW6v981ur/ftbp/3a90/9dor7/XqTB/2Oty/9YwK//NcZs/zPLZ/8zy2f/M8tm/zDIYf8sxFn/J79P/yG6RP8bszf/FK0p/wylGv8Emwr2AZIDhgB/AAoAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB0zeJIb8/m93TT6P992ez/fdjr/33Y6/9+2Ov/eMDV/1+lw/9gqMb/YK+9/3vWof9AznD/M8tn/zPLZ/8zy2b/MMhh/yzEWf8nv0//IbpE/xuzN/8UrSn/DKUa/wSdCv8AlgHwAI8CVwD/AAEAAAAAAAAAAAAAAAAAAAAAAAAAAHTN4khw0ef3ddXq/37b7f9+2u3/ftrs/37Z7P9+0uT/b7bP/2Gryv9iscX/kdy8/5Plrf8/znD/M8tn/zPLZv8wyGH/LMRZ/ye/T/8hukT/G7M3/xStKf8MpRr/BJ0K/wCZAf8AkwC+AIYAEwAAAAAAAAAAAAAAAAAAAAAAAAAAdNDiSHDS6Pd11+v/f93u/3/c7v9/2+3/ftvt/37b7f9/zeD/ZK/O/2Sx0v9lucn/lODA/5LlrP8/znD/M8tm/zDIYf8sxFn/J79P/yG5Q/8bszf/FK0p/wylGv8EnQr/AJkB/wCVAO4AiQA9AAAAAAAAAAAAAAAAAAAAAAAAAAB00OJIcdTp93bZ7P+A3+//gN7v/3/d7/9/3e7/f93u/4DQ4/9mstL/ZbTX/2a32f9rx9n/leXF/5HlrP8/zm//MMhh/yzEWf8nv0//NLxN/07GX/8rtz3/DaYb/wSdCv8AmQH/AJcA/ACMAGsAAAAAAAAAAAAAAAAAAAAAAAAAAHjQ4khx1er3d9rt/4Hg8f+A4PD/gN/w/4Df8P+A3+//gdLk/2e11v9nuNv/aLrd/27H7f9x0ub/k+XF/4/lqf88y2r/LMRZ/ye/T/8vuFr/a9Wj/n3klPpCwU//CJ8O/wCZAf8AmAD/AI4AjQB/AAIAAAAAAAAAAAAAAAAAAAAAeNDmSHLX6/d43O7/geLy/4Hi8f+B4fH/geHx/4Hg8f+C0+X/abja/2i73/9pveH/cMnw/3TR+v9x1On/kObD/4nkpP84yGL/J79P/zO6bf91z+X5atGnknLmjdE6ukH+AZoC/wCZAP8AkAChAJkABQAAAAAAAAAAAAAAAAAAAAB41OZIc9ns93je7/+C5PP/guPz/4Lj8v+C4/L/geLy/4PV5/9qu93/ar7j/2rA5f9wy/P/dNP8/3TT/P9x1er/iubA/4Him/8yw1j/M7pt/3jR6/d6vM5JTNt4OVrSbNgSoxP/AJkA/wCQAKQAmQAFAAAAAAAAAAAAAAAAAAAAAHjU5khz2u33eeDx/4Pl9P+D5fT/guTz/4Lk8/+C5PP/hNbo/2u+4f9rwef/bMPp/3HN9f911P3/ddT+/3XU/v9x1uz/g+a9/3bgkP8+vnb/eNHr93u70Eh//38CTctfdh6oIPwAmQD/AI8AkwCqAAMAAAAAAAAAAAAAAAAAAAAAeNTmSHPb7vd64fL/hOf1/4Pm9f+D5vX/g+b0/4Pm9P+F2On/bcDk/2zE6v9txuz/cs73/3XU/v911f//ddX//3XV//9w1u3/d+W2/2XSof960u33e7vQSAAAAAA7tkJNF6QY+ACXAPwAjABtAAAAAAAAAAAAAAAAAAAAAAAAAAB41OZIdN3v93rj8/+E6Pb/hOj2/4To9v+E6PX/hOf1/4bZ6v9uwub/bsft/27I7/9yz/j/ddX//3XV//911f//ddX//3XV//9w1fD/btTq/33U9Pd7u9BIAAAAACioK2QMngz7AJUA6QCIADYAAAAAAAAAAAAAAAAAAAAAAAAAAHjU5kh03vD3e+T0/4Xq9/+F6vf/hen3/4Xp9/+E6fb/h9vr/2/E6f9vyfD/b8ry/3LR+v911f//ddX//3XV//911f//ddX//3XV//911f//ftT293u70EgAfwAEEqAVlwOaBP4AkwCmAIsACwAAAAAAAAAAAAAAAAAAAAAAAAAAeNjmSHXg8fd85vX/huz4/4Xr+P+F6/j/hev4/4Xr+P+I3Oz/cMfr/3DL8/9wzPT/c9H7/3XV//911f//ddX//3XV//911f//ddX//3XV//+A1fb3f7/USACYByMDmgXWAJcB3QCRADgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB42OZIdeLy93zo9v+G7fn/hu35/4bt+f+G7Pn/huz5/4nd7f9xyO7/cc31/3HO9/9z0vz/ddX//3XV//911f//ddX//3XV//911f//ddX//4HW9/d4wMdOA5wJggOaB+IAlgJaAKoAAwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHjY6Uh24/P3fen3/4fv+v+H7vr/h+76/4bu+v+G7vr/it/u/3LK8P9yz/j/c9H6/3TU/v911f//ddX//3XV//911f//ddX//3XV//911f//gNb3+EWvdJAInQ6+BpYJUwCZAAUAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAeNjpSHfk8/d96vj/h/D7/4fw+/+H7/v/h+/7/4fv+v+L4O//c83z/3TT/f911f//ddX//3XV//911f//ddX//3XV//911f//ddX//3XV//+A1vT7Qq5vngWYEC0AfwACAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB42OlId+b0937s+f+I8fz/iPH8/4jx+/+I8Pv/iPD7/4zi8f910Pf/ddX//3XV//911f//ddX//3XV//911f//ddX//3XV//911f//ddX//4PY+feGy9xKAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHjY6Uh45/X3fu36/4jy/f+I8vz/iPL8/4jy/P+L8fz/jeHy/3bS+v911f//ddX//3XV//911f//ddX//3XV//911f//ddX//3XV//911f//g9j594rN4kgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAeNvpSHjo9vd/7vr/ifP9/4nz/f+L8/z/ju75/4nh9v971ff/ddX+/3XV//911f//ddX//3XV//911f//ddX//3XV//911f//dtX//3jW//+K2/n0jNHkQwAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAB42+lIeOn293/v+/+M9P3/ju35/4jg9f981fb/ddP7/3XU/f911f//dtb//3jW//972P//fdj+/4DY/P6D2vv6h9r59Irb+OmO3Pbcj9rzypTZ7JR/xdwWAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAHvb6Uh96fb3iOn2/4vg8/+B1fL/ftT2/4HV9/2E2Pn4iNn38Yzb9+WO2/XWkdrzw5DY7q2Q2O2SkNTpeJHT6V2O0uhEjMrfMYPN3h94u9YTf9TUBgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAfdLiP4rZ6O6S2Onmj9Xqx4/U6amP1OiLj9Xnbo7R5lSO0eU9i87gKnrG2Rt3u90PbbbaB1WqqgMAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA/h/4f/wPgD/wBAAf4AAAD8AAAAfAAAADwAAAA8AAAD/AAAA/wAAAH8AAAA/AAAAHwAAAB8AAAAfAAAAHwAAAA8AAAAPAAAADwAAAA8AAAIfAAACHwAAAB8AAAA/AAAAPwAAAH8AAAD/AAAD/wAAA/8AAAP/AAAD/wAAB/8AA//8=";
		}
	}
}
