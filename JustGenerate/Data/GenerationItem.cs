/*
 * Groups an item object with the name it goes by and a flag for whether it is active, all settable
 * after construction.
 */
using System.Windows.Forms;

namespace JustGenerate.Data
{
    public class GenerationItem
    {
        public object Item
        {
            get;
            set;
        }
        public object ObjectName
        {
            get;
            set;
        }
        public bool Active
        {
            get;
            set;
        }

        public GenerationItem(object item, object objectName, bool active)
        {
            Item = item;
            Active = active;
            ObjectName = objectName;
        }

    }
}
