// Stand-in for SharePoint's column default values: a new item takes the default of each column it was given no value
// for (a Boolean column's default "0"/"1" or "False"/"True", a number's, a text's, a date's "[today]"), as SharePoint does on creation.
using System.Globalization;

namespace Microsoft.SharePoint
{
    public partial class SPListItem
    {
        private void ApplyDefaultValues()
        {
            foreach (SPField field in ParentList.Fields)
            {
                var text = field.DefaultValue;
                if (string.IsNullOrEmpty(text) || values.ContainsKey(field.InternalName)) continue;
                if (field.Type == SPFieldType.Boolean) this[field.InternalName] = text == "1" || text.ToLowerInvariant() == "true";
                else if (field.Type == SPFieldType.Number || field.Type == SPFieldType.Currency) this[field.InternalName] = double.Parse(text, CultureInfo.InvariantCulture);
                else if (field.Type == SPFieldType.Text || field.Type == SPFieldType.Choice || field.Type == SPFieldType.Note) this[field.InternalName] = text;
                else if (field.Type == SPFieldType.DateTime && text == "[today]") this[field.InternalName] = System.DateTime.Today;
            }
        }
    }
}
