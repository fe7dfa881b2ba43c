/*
 * Parses a field definition that is packed into one '$'-separated string.
 */
namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class CustomFieldDefinition
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Schema { get; set; }

        public CustomFieldDefinition(string fullString)
        {
            // "a$b$c" gives Name a, DisplayName b and Schema c. Fewer than three parts throws
            // IndexOutOfRangeException, and a '$' inside the schema cuts it short.
            var splittedArray = fullString.Split('$');
            Name = splittedArray[0];
            DisplayName = splittedArray[1];
            Schema = splittedArray[2];
        }
    }
}
