using System.Linq;

namespace DALTEDOR.XMLLoading.BL
{
    public class CompositeKey
    {
        readonly string[] values;

        public CompositeKey(string[] keyValues)
        {
            values = keyValues;
        }

        public override bool Equals(object obj)
        {
            // Compares two CompositeKey objects.

            var other = obj as CompositeKey;
            if (other == null) return false;

            // If the objects are different, check each internal value.
            if (this.values == null && other.values == null) return true;
            if (this.values == null || other.values == null) return false;

            // Different keys with different lengths can not be equal
            if (other.values.Length != this.values.Length) return false;

            for (int i = 0; i < this.values.Length; i++)
            {
                if (this.values[i] == null && other.values[i] == null)
                {
                    // Do nothing, two keys containing NULL match. This rule currently applies,
                    // since it is used during validation of object uniqueness, when loading
                    // values from the XML. That is, if the value in a table is not specified, then
                    // during such a load must be stored in the table NULL
                }
                else
                {
                    if (this.values[i] == null) return false;
                    if (other.values[i] == null) return false;

                    if (this.values[i] != other.values[i])
                        return false;
                }
            }

            return true;
        }

        public override int GetHashCode()
        {
            int hashCode = 0;

            foreach (string value in values)
                if (value != null)
                    hashCode ^= value.GetHashCode();

            return hashCode;
        }
    }
}
