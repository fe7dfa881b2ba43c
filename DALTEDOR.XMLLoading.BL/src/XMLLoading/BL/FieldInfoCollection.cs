/*
 * Holds the configured fields in insertion order, together with key and filter sublists and a name
 * index. Every property builds a new array on each call, so changes to a returned array never
 * reach the collection.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.SharePoint;

namespace DALTEDOR.XMLLoading.BL
{
    public class FieldInfoCollection
    {
        private List<FieldInfo> fields = new List<FieldInfo>();
        private List<FieldInfo> filter = new List<FieldInfo>();
        private List<FieldInfo> keys = new List<FieldInfo>();
        private Dictionary<string, FieldInfo> nameToFieldInfoDict = new Dictionary<string, FieldInfo>();

        public void Add(FieldInfo fieldInfo)
        {
            fields.Add(fieldInfo);
            if (fieldInfo.IsFilter)
                filter.Add(fieldInfo);
            if (fieldInfo.IsKey)
                keys.Add(fieldInfo);

            // A repeated name replaces the indexed entry, so GetByName returns the latest field
            // while All and Names still list both.
            nameToFieldInfoDict[fieldInfo.Name] = fieldInfo;
        }

        public FieldInfo[] KeyFields
        {
            get { return keys.ToArray(); }
        }

        public FieldInfo[] FilterFields
        {
            get { return filter.ToArray(); }
        }

        public FieldInfo GetByName(string fieldName)
        {
            // An unknown name throws KeyNotFoundException; ContainsName can be used to check
            // first.
            return nameToFieldInfoDict[fieldName];
        }

        public FieldInfo[] All
        {
            get { return fields.ToArray(); ; }
        }

        public string[] Names
        {
            get { return fields.Select(field => field.Name).ToArray(); }
        }

        public bool ContainsName(string name)
        {
            return nameToFieldInfoDict.ContainsKey(name);
        }
    }

}
