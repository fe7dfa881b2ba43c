/*
 * Checks that DataBinder reads and writes values reached through dotted property paths, including
 * list indexes, on the small nested classes declared here.
 */
using System.Collections.Generic;
using Xunit;

namespace DALTEDOR.Core.Tests
{
    public class DataBinderTests
    {
        public class Customer
        {
            public string Name { get; set; }
            public List<string> Phones { get; set; }
        }

        public class Order
        {
            public Customer Customer { get; set; }
        }

        [Fact]
        public void Reads_and_writes_values_by_property_path()
        {
            var order = new Order { Customer = new Customer { Name = "Ann", Phones = new List<string> { "101", "102" } } };

            Assert.Equal("Ann", DataBinder.GetFinalPropertyValue(order, "Customer.Name"));
            // The index is zero-based, so "Phones[1]" reads the second number, "102".
            Assert.Equal("102", DataBinder.GetFinalPropertyValue(order, "Customer.Phones[1]"));
            // The third argument is a format string applied to the value read, so "<{0}>" turns
            // "Ann" into "<Ann>".
            Assert.Equal("<Ann>", DataBinder.GetFinalPropertyValue(order, "Customer.Name", "<{0}>"));

            DataBinder.SetFinalPropertyValue(order, "Customer.Name", "Bob");
            // Writing through an index replaces that element of the existing list, and the other
            // element stays as it was.
            DataBinder.SetFinalPropertyValue(order, "Customer.Phones[0]", "201");

            Assert.Equal("Bob", order.Customer.Name);
            Assert.Equal(new[] { "201", "102" }, order.Customer.Phones);
        }
    }
}
