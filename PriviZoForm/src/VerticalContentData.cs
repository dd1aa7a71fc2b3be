/*
 * Holds a list of CellData and makes deep copies of it through ICloneable.
 */
using System;
using System.Collections.Generic;

namespace PriviZo.Form{
    public class VerticalContentData : ICloneable
    {
        public List<CellData> FormCellDataList  { get; set; }

        public VerticalContentData(){
            FormCellDataList = new List<CellData>();
        }

        /// <summary>
        /// Each cell is copied through its own Clone and cast with as, so a result that is not a
        /// CellData becomes a null entry. A null source list leaves the copy with its
        /// constructor-made empty list.
        /// </summary>
        public object Clone()
        {
            VerticalContentData verticalContentData = new VerticalContentData();
            if(FormCellDataList!=null){
                verticalContentData.FormCellDataList = new List<CellData>();
                for(int i = 0;i<FormCellDataList.Count;++i){
                    verticalContentData.FormCellDataList.Add(FormCellDataList[i].Clone() as CellData);
                }
            }

            return verticalContentData;
        }
    }
}
