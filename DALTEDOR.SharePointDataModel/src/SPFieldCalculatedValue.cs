/*
 * Holds a calculated field value together with its SharePoint type name and formats them as one
 * string.
 */
namespace DALTEDOR.SharePointDataModel
{
    using System.Diagnostics.Contracts;

    /// <summary>
    /// Соответствует вычисляемому полю SharePoint,
    /// хранит в себе тип SharePoint-а и вычисленное значение.
    /// Например Value="0", Type="Number"
    /// </summary>
    public class SPFieldCalculatedValue
    {
        public SPFieldCalculatedValue()
        {            
        }

        public SPFieldCalculatedValue(string type, string value)
        {
            Type = type;
            Value = value;
        }

        public string Value
        {
            get;
            protected set;
        }

        public string Type
        {
            get;
            protected set;
        }

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            // Type and value are joined with ";#", so Type "Number" and Value "0" give
            // "Number;#0"; null parts concatenate as empty, which keeps the ensured result
            // non-null.
            string result = Type + ";#" + Value;
            return result;
        }
    }
}
