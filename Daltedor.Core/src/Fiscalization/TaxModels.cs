/*
 * Holds the group, category and rate tree that TaxCalculator reads, and the per-label result items
 * it produces.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Daltedor.Core.Fiscalization
{
    public sealed class DaltedorTaxRate
    {
        public char Label { get; set; }
        public decimal Rate { get; set; }

        /// <summary>
        /// TaxCalculator.GetAllTaxItems fills this property; it is kept out of JSON because it
        /// points back to the category that lists this rate.
        /// </summary>
        [JsonIgnore]
        public DaltedorTaxCategory? Category { get; set; }
    }

    public sealed class DaltedorTaxCategory
    {
        public int CategoryId { get; set; }
        public string Name { get; set; } = string.Empty;
        public DaltedorCategoryType CategoryType { get; set; }
        public int OrderId { get; set; }
        public List<DaltedorTaxRate> TaxRates { get; set; } = [];
    }

    public sealed class DaltedorTaxRateGroup
    {
        public int GroupId { get; set; }
        public DateTime ValidFrom { get; set; }
        public List<DaltedorTaxCategory> TaxCategories { get; set; } = [];
    }

    public sealed class ComputedTaxItem
    {
        private decimal _amount;

        public char Label { get; set; }
        public decimal Amount
        {
            get => _amount;
            // decimal.Round rounds midpoints to even, so 0.12345 becomes 0.1234 here, unlike
            // HalfRoundUp4; amounts already at four places pass through unchanged.
            set => _amount = decimal.Round(value, 4);
        }
        public int CategoryOrderId { get; set; }
        public int CategoryId { get; set; }
        public string CategoryName { get; set; } = string.Empty;
        public int CategoryType { get; set; }
        public decimal Rate { get; set; }
    }
}
