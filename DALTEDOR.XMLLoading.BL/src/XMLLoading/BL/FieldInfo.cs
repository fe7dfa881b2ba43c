/*
 * Describes one mapped column. Name is the DataTable column and list field name, Selector locates
 * the value in XML or directory sources, IsKey makes the column unique, and IsFilter places the
 * field in FilterFields.
 */
using System;

namespace DALTEDOR.XMLLoading.BL
{
    [Serializable]
    public class FieldInfo
    {
        public bool IsFilter { get; set; }
        public bool IsKey { get; set; }
        public string Name { get; set; }
        public string Selector { get; set; }

        
        public FieldInfo()
        {
            Name = null;
            IsFilter = false;
            IsKey = false;
            Selector = null;
        }

        public FieldInfo(string Name, string Selector = null, bool IsFilter = false, bool IsKey = false)
        {
            this.Name = Name;
            this.IsFilter = IsFilter;
            this.IsKey = IsKey;
            this.Selector = Selector;
        }
    }
}
