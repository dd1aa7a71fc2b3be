/*
 * Groups FormItem objects under a ColNum value. ClearUp passes cleanup on to each item in list
 * order.
 */
using System.Collections.Generic;

namespace PriviZo.Form{

    public class VerticalContent
    {
        private int _colNum = 0;
        public int ColNum{
            get{
                return _colNum;
            }
            set{
                _colNum = value;
            }
        }
        public List<FormItem> FormItemList = new List<FormItem>();

        /// <summary>
        /// The items stay in FormItemList afterwards, and a null entry would throw.
        /// </summary>
        public void ClearUp(){
            for(int i = 0;i<FormItemList.Count;++i){
                FormItem formItem = FormItemList[i];
                formItem.ClearUp();
            }
        }
    }
}
