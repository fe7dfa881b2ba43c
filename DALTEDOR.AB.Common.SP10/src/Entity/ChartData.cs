/*
 * Holds one chart value: a name, an integer amount and a colour string.
 */
namespace DALTEDOR.AB.Common.SP10.Entity
{
    public class ChartData
    {
        public string Name { get; set; }
        public int IntValue { get; set; }
        public string Color { get; set; }

        public ChartData()
        {
            Name = string.Empty;
            IntValue = 0;
            // The default colour is white. The two-argument constructor chains here, so its
            // IntValue also stays 0.
            Color = "#FFFFFF";
        }

        public ChartData(string name, string color)
            : this()
        {
            Name = name;
            Color = color;
        }
    }
}
