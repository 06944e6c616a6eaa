/*
 * Wraps a list row around any object so a handler can get that object back from the selected row.
 */
using System.Windows.Forms;

namespace TellaRex.Extension
{
    public class ObjectListViewItem : ListViewItem
    {
        private object mObj;

        public ObjectListViewItem(object pObj)
        {
            mObj = pObj;
        }

        public object GetObject()
        {
            return mObj;
	    }
    }
}
