using System;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// The editor's view of ValsaRo.BaseUIManager: the same dialog list, typed as the editor's
    /// DlgBase.
    /// </summary>
    public class BaseUIManager : ValsaRo.BaseUIManager
    {
        private static BaseUIManager instance = null;

        public static new BaseUIManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BaseUIManager();
                }
                return instance;
            }
        }

        private BaseUIManager()
        {
        }

        public new DlgBase Open(Type type)
        {
            return base.Open(type) as DlgBase;
        }

        public new DlgBase GetExistDlg(Type type)
        {
            return base.GetExistDlg(type) as DlgBase;
        }

        public new List<DlgBase> GetExistDlgs(Type type)
        {
            return base.GetExistDlgs(type).ConvertAll(dlg => dlg as DlgBase).FindAll(dlg => dlg != null);
        }

        public new List<DlgBase> GetExistDlgs()
        {
            return base.GetExistDlgs().ConvertAll(dlg => dlg as DlgBase).FindAll(dlg => dlg != null);
        }
    }
}
