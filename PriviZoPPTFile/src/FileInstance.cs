/*
 * Holds a presentation file's pages in an ordered list and exposes the file's settings, which live
 * in a FileData object that is also assigned to the base Data. Pages are reached by index, by
 * reference, by PageID or by an item they contain. Page access is guarded by a lock on the page
 * list. InsertPage gives a page with no PageID a new GUID. RemovePage destroys the pages it takes
 * out. SyncData and HidePageExcept collect pages under the lock and then call into each page after
 * releasing it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using PriviZo.DataProvider.BaseData;
using PriviZo.PPTPage;

using Object = UnityEngine.Object;

namespace PriviZo.PPTFile
{
    #region FileInstance Declaration
    /// <summary>
    /// Contain the data infomation of the current PPT file.
	/// Operate the PPT File.
    /// </summary>
    public class FileInstance : BaseInstance
    {
		#region Private Variable
        /// <summary>
        /// Backing store for the file settings properties below; the constructors assign this same
        /// object to Data.
        /// </summary>
        private FileData m_filedata = null;

		private PageInstance currentPage = null;

        private List<PageInstance> listPages = new List<PageInstance>();

        private string fileName = string.Empty;
        
		private string filePath = string.Empty;
		#endregion

		#region MonoMethod

		/// <summary>
		/// Initializes a new instance of the <see cref="PriviZo.PPTFile.FileInstance"/> class.
		/// </summary>
        public FileInstance()
            : base()
        {
            // A fresh FileData is made so that the settings properties never read through a null
            // m_filedata.
            m_filedata = new FileData();
            this.Data = m_filedata;
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="PriviZo.PPTFile.FileInstance"/> class.
		/// </summary>
		/// <param name="filedata">Filedata.</param>
		public FileInstance(FileData filedata)
			: base()
		{
			// The caller's FileData is used as it is, without copying, so later changes through
			// this instance show up in that object. The fileData setter below replaces only
			// m_filedata and leaves Data unchanged.
			m_filedata = filedata;
			this.Data = m_filedata;
		}

		#endregion

		#region property
		public FileData fileData
		{
			get
			{
				return m_filedata;
			}
			set
			{
				m_filedata = value;
			}
		}


		public int PageCount
		{
			get
			{
				int pageCount = 0;

				// The page list is read under its lock, as every other page accessor does, so a
				// count taken during an insert or remove is consistent.
				lock (listPages)
				{
					if (null != listPages)
					{
						pageCount = listPages.Count;
					}
				}

				return pageCount;
			}
		}


		public PageInstance CurrentPage
		{
			get
			{
				return currentPage;
			}
			set
			{
				currentPage = value;
			}
		}

		public int CurrentPageIndex
		{
			get
			{
				// Yields -1 when no current page is set or when the current page is no longer in
				// the list.
				return GetPageIndex(currentPage);
			}
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		public string FilePath
		{
			get
			{
				return filePath;
			}
			set
			{
				filePath = value;
			}
		}

        public string SceneThemeId
        {
            get
            {
                return m_filedata.sceneThemeId;
            }
            set
            {
                // Writes only on a real change, so assigning the same id leaves the stored value
                // untouched.
                if (m_filedata.sceneThemeId != value)
                {
                    m_filedata.sceneThemeId = value;
                }
            }
        }

        public string ImageScenePath
        {
            get
            {
                return m_filedata.imageScenePath;
            }
            set
            {
                m_filedata.imageScenePath = value;
            }
        }

        public List<Color32> HistoryColors
        {
            get
            {
                // Returns the live list, so callers that change it change the saved file data;
                // RecordHistoryColor is the method that keeps it ordered and capped.
                return m_filedata.historyColors;
            }
        }

        public string VoiceSetting
        {
            get
            {
                return m_filedata.voiceSetting;
            }
            set
            {
                m_filedata.voiceSetting = value;
            }
        }
		#endregion

		#region PublicMethod

		/// <summary>
		/// Creates the blank page without media item.
		/// </summary>
		/// <returns>The blank page.</returns>
		/// <param name="index">Index.</param>
		public PageInstance CreateBlankPage(int index)
		{
			// The new page is returned even when the index is out of range and InsertPage does not
			// add it.
			PageInstance pageInstance = new PageInstance();

			InsertPage(pageInstance, index);

			return pageInstance;
		}

		/// <summary>
		/// Inserts the page.
		/// </summary>
		/// <returns><c>true</c>, if page was inserted, <c>false</c> otherwise.</returns>
		/// <param name="pageInstance">Page instance.</param>
		/// <param name="index">Index.</param>
		public bool InsertPage(PageInstance pageInstance, int index)
		{
			bool isInsert = false;

			if (null != pageInstance)
			{
				try
				{
					lock (listPages)
					{
						// Index may equal Count, which appends; for a list of 3 the valid indexes
						// are 0 through 3.
						if ((0 <= index) && (index <= listPages.Count))
						{
							if (!listPages.Contains(pageInstance))
							{
								listPages.Insert(index, pageInstance);
								isInsert = true;
							}

							// A valid index yields true even when the page is already present, in
							// which case the list is left unchanged.
							isInsert = true;
						}
					}

					// The PageID is filled in whether or not the page was inserted. Any exception
					// in this block is swallowed and the current result is returned.
					if (string.IsNullOrEmpty(pageInstance.PageID))
					{
						pageInstance.PageID = System.Guid.NewGuid().ToString();
					}
				}
				catch
				{
				}
			}

			return isInsert;
		}


        /// <summary>
        /// The out lists are created when null and otherwise appended to. Indexes that are out of
        /// range are skipped. Every index is read against the list before any removal, so indexes 1
        /// and 3 name the pages that were at those places at the start.
        /// </summary>
        public void RemovePage(List<int> listPageIndexs, ref List<PageInstance> listDeletePages, ref List<int> listDeletePageIndexs)
        {
            if ((null != listPageIndexs) && (listPageIndexs.Count > 0))
            {
                if (null == listDeletePages)
                {
                    listDeletePages = new List<PageInstance>();
                }

                if (null == listDeletePageIndexs)
                {
                    listDeletePageIndexs = new List<int>();
                }

                lock (listPages)
                {
                    for (int i = 0; i < listPageIndexs.Count; i++)
                    {
                        if ((listPageIndexs[i] >= 0) && (listPageIndexs[i] < listPages.Count))
                        {
                            PageInstance pageInstance = listPages[listPageIndexs[i]];
                            listDeletePageIndexs.Add(listPageIndexs[i]);
                            listDeletePages.Add(pageInstance);
                        }
                    }

                    for (int i = 0; i < listDeletePages.Count; i++)
                    {
                        PageInstance pageInstance = listDeletePages[i];
                        // Removal is by reference, after all lookups are done, so removing one
                        // page cannot shift the indexes still to be read.
                        listPages.Remove(pageInstance);
                    }
                }

                // Destroy now
                try
                {
                    // Pages are destroyed after the lock is released. An exception stops the
                    // remaining destroys and is swallowed.
                    for (int i = 0; i < listDeletePages.Count; i++)
                    {
                        PageInstance pageInstance = listDeletePages[i];
                        if (null != pageInstance)
                        {
                            pageInstance.Destroy();
                        }
                    }
                }
                catch
                {
                }
            }
        }

		public bool MovePage(List<PageInstance> listMovePages, List<int> listTargetIndexs)
		{
			bool isMove = false;

			// Each page is paired with the target index at the same position, so the two lists
			// must be non-empty and of equal length; otherwise the method returns false.
			if ((null != listMovePages) && (listMovePages.Count > 0) && (null != listTargetIndexs) && (listTargetIndexs.Count > 0) &&
				(listMovePages.Count == listTargetIndexs.Count))
			{
				#region Remove pages.
				List<PageInstance> listTempPages = new List<PageInstance>();
				List<int> listTempIndexs = new List<int>();
				int index = -1;
				for (int i = 0; i < listMovePages.Count; i++)
				{
					PageInstance pageInstance = listMovePages[i];
					int originIndex = listPages.IndexOf(pageInstance);
					index = listTargetIndexs[i];
					// A page already at its target index is left out of the move.
					if (originIndex != index)
					{
						listTempPages.Add(pageInstance);
						listTempIndexs.Add(index);
					}
				}

				if (listTempPages.Count > 0)
				{
					// All moving pages are taken out first, then inserted in ascending order of
					// target index, so each page ends at its target index.
					// Example: moving pages at 0 and 1 to 2 and 0 in a list of three removes both,
					// then inserts them at 0 and 2.
					for (int i = 0; i < listTempPages.Count; i++)
					{
						PageInstance pageInstance = listTempPages[i];
						listPages.Remove(pageInstance);
					}
					#endregion

					#region Insert pages
					// Positions are sorted rather than the pages themselves, so each page stays
					// tied to its own target index.
					List<int> listOrder = new List<int>();
					for (int i = 0; i < listTempPages.Count; i++)
					{
						listOrder.Add(i);
					}
					listOrder.Sort((a, b) => listTempIndexs[a].CompareTo(listTempIndexs[b]));

					for (int i = 0; i < listOrder.Count; i++)
					{
						PageInstance pageInstance = listTempPages[listOrder[i]];
						index = listTempIndexs[listOrder[i]];
						// A target index outside the valid page range makes Insert throw.
						listPages.Insert(index, pageInstance);
					}
					#endregion

					isMove = true;
				}
			}
			// Also false when every page was already at its target.
			return isMove;
		}

		public int GetPageIndex(PageInstance pageInstance)
		{
			int index = -1;

			if (null != pageInstance)
			{
				lock (listPages)
				{
					if (listPages.Contains(pageInstance))
					{
						// Compares by reference through the list's equality check and returns the
						// first position found.
						index = listPages.IndexOf(pageInstance);
					}
				}
			}

			return index;
		}

		public PageInstance GetPage(int index)
		{
			PageInstance pageInstance = null;

			lock (listPages)
			{
				// Out-of-range indexes, negative ones included, give null instead of throwing.
				if ((0 <= index) && (index < listPages.Count))
				{
					pageInstance = listPages[index];
				}
			}

			return pageInstance;
		}

        public PageInstance GetPageById(string pageId)
        {
            PageInstance pageInstance = null;

            lock (listPages)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    // Exact string comparison; the first page with a matching PageID wins, and
                    // null comes back when none matches.
                    if (listPages[i].PageID == pageId)
                    {
                        pageInstance = listPages[i];
                        break;
                    }
                }
            }

            return pageInstance;
        }

		public PageInstance GetPageByItem(BaseInstance item)
		{
			PageInstance pageInstance = null;

			if (null != item)
			{
				lock (listPages)
				{
					for (int i = 0; i < listPages.Count; i++)
					{
						// Returns the first page, in list order, whose ContainItem accepts the
						// item.
						if (listPages[i].ContainItem(item))
						{
							pageInstance = listPages[i];
							break;
						}
					}
				}
			}

			return pageInstance;
		}

		public bool ContainPage(PageInstance page)
		{
			bool bContain = false;
			if (null != page)
			{
				lock (listPages)
				{
					bContain = listPages.Contains(page);
				}
			}
			return bContain;
		}

		/// <summary>
		/// Hide the page except specified index.
		/// </summary>
		/// <param name="index">Index.</param>
		public void HidePageExcept(int index)
		{
			List<PageInstance> listActivePages = new List<PageInstance>();
			PageInstance currentPage = null;
			lock (listPages)
			{
				for (int i = 0; i < listPages.Count; i++)
				{
					PageInstance page = listPages[i];
					if (null != page)
					{
						// An index outside the list puts every page into the hidden group, so all
						// pages are deactivated and none is shown.
						if (i != index)
						{
							listActivePages.Add(page);
						}
						else if (i == index)
						{
							currentPage = page;
						}
					}
				}
			}

			for (int i = 0; i < listActivePages.Count; i++)
			{
				PageInstance pageInstance = listActivePages[i];
				if (null != pageInstance)
				{
					// Pages are hidden first and the chosen page is activated last.
					pageInstance.SetActive(false);
				}
			}

			if (null != currentPage)
			{
				currentPage.SetActive(true);
			}
		}

        public override void SyncData()
		{
			base.SyncData();

			try
			{
				// Pages are copied out under the lock and synced after it is released. An
				// exception from one page stops the pages after it, and it is swallowed.
				List<PageInstance> listpages = new List<PageInstance>();

				lock (listPages)
				{
					for (int i = 0; i < listPages.Count; i++)
					{
						PageInstance pageInstance = listPages[i];
						if (null != pageInstance)
						{
							listpages.Add(pageInstance);
						}
					}
				}

				for (int i = 0; i < listpages.Count; i++)
				{
					PageInstance pageInstance = listpages[i];
					if (null != pageInstance)
					{
						pageInstance.SyncData();
					}
				}
			}
			catch
			{
			}
		}

		#endregion

		#region RunTime
		public override void Create(GameObject parent)
		{
			// Runs only once, while Root is null. Root is created and named before base.Create
			// receives the parent, and later calls do nothing.
			if (null == this.Root)
			{
				this.Root = new GameObject();
				this.Root.name = "FileRoot";
				base.Create(parent);
			}
		}

		public override void Destroy()
		{
			base.Destroy();
		}

		public void RecordHistoryColor(Color32 color)
		{
			// Alpha is forced to opaque, and colors are matched on red, green and blue only.
			color.a = 255;

			for (int i = 0; i < fileData.historyColors.Count; i++)
			{
				Color32 col = fileData.historyColors[i];

				// A matching color is removed from its old place so that it moves to the front
				// instead of appearing twice.
				if ((col.r == color.r) && (col.g == color.g) && (col.b == color.b))
				{
					fileData.historyColors.RemoveAt(i);
					break;
				}
			}

			fileData.historyColors.Insert(0, color);

			// The list is capped at 10 entries, and the oldest is dropped from the end. For
			// example, with 10 colors stored, recording a new one inserts it at index 0, making
			// 11, and then removes the entry now at index 10.
			if (fileData.historyColors.Count > 10)
			{
				fileData.historyColors.RemoveAt(10);
			}
		}

		public List<string> GetResourceNames()
		{
			List<string> items = new List<string>();

			lock (listPages)
			{
				for (int i = 0; i < listPages.Count; i++)
				{
				}
			}

			return items;
		}
		#endregion
	}
	#endregion

}
