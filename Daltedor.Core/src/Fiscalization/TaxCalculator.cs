/*
 * Splits a rate group's rates into three buckets by category type, then for each invoice line
 * backs out tax-exclusive bases and adds one rounded tax amount per label to a shared result list.
 * Total taxes and per-quantity amounts are worked from the line's gross amount first, and net
 * taxes from what remains after that. Amounts for one label are summed across all lines into a
 * single entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daltedor.Core.Fiscalization
{
    public static class TaxCalculator
    {
        // Dictionary<char, DaltedorTaxRate>[] => { typedTaxes, totalTaxes, perQuantityTaxes }
        public static Dictionary<char, DaltedorTaxRate>[] GetAllTaxItems(DaltedorTaxRateGroup group)
        {
            Dictionary<char, DaltedorTaxRate> typedTaxes = [];
            Dictionary<char, DaltedorTaxRate> totalTaxes = [];
            Dictionary<char, DaltedorTaxRate> perQuantityTaxes = [];

            foreach (DaltedorTaxCategory category in group.TaxCategories)
            {
                foreach (DaltedorTaxRate rate in category.TaxRates)
                {
                    rate.Category = category;
                    Dictionary<char, DaltedorTaxRate>? dict = category.CategoryType switch
                    {
                        DaltedorCategoryType.TaxOnTotal => totalTaxes,
                        DaltedorCategoryType.TaxOnNet => typedTaxes,
                        DaltedorCategoryType.AmountPerQuantity => perQuantityTaxes,
                        _ => null,
                    };
                    if (dict != null && !dict.ContainsKey(rate.Label))
                        dict.Add(rate.Label, rate);
                }
            }

            return [typedTaxes, totalTaxes, perQuantityTaxes];
        }

        public static List<ComputedTaxItem> ComputeTaxItems(IReadOnlyList<InvoiceLineItem> items, DaltedorTaxRateGroup group)
        {
            // This call must run before AddTax, because it sets the Category that AddTax reads.
            Dictionary<char, DaltedorTaxRate>[] taxTypes = GetAllTaxItems(group);
            Dictionary<char, DaltedorTaxRate> typedTaxes = taxTypes[0];      // taxed on net
            Dictionary<char, DaltedorTaxRate> totalTaxes = taxTypes[1];      // taxed on total
            Dictionary<char, DaltedorTaxRate> perQuantityTaxes = taxTypes[2]; // amount per quantity

            // Always empty, so the second Net call subtracts nothing and only divides out the
            // typed rates.
            var unusedTaxRates = new Dictionary<char, DaltedorTaxRate>();
            var list = new List<ComputedTaxItem>();

            foreach (InvoiceLineItem item in items)
            {
                decimal totalAmount = item.TotalAmount;
                decimal quantity = item.Quantity;

                // Base for the total taxes: per-quantity amounts taken off, total-tax rates divided out.
                decimal totalBase = Net(item.Labels, totalAmount, quantity,
                    totalTaxes, perQuantityTaxes);
                // Example: a total of 123, quantity 2, a 20% total tax and a per-quantity rate of
                // 1.5 give a base of (123 - 3) / 1.2 = 100, a total tax of 20 and a per-quantity
                // tax of 3.
                AddTax(list, totalTaxes, item, totalBase, Percentage);
                AddTax(list, perQuantityTaxes, item, totalBase, PerQuantity);

                // Base for the typed taxes: the typed-tax rates divided out of the total-tax base.
                decimal typedBase = Net(item.Labels, totalBase, quantity,
                    typedTaxes, unusedTaxRates);
                // Continuing with a base of 100 and a 10% typed rate, typedBase is 100 / 1.1 =
                // 90.9090..., which gives a tax of 9.0909.
                AddTax(list, typedTaxes, item, typedBase, Percentage);
            }

            return list;
        }

        /// <summary>
        /// Only the sum is rounded, half away from zero, to four places.
        /// </summary>
        public static decimal ComputeTotalAmount(IReadOnlyList<InvoiceLineItem> items) =>
            Math.Round(items.Sum(i => i.TotalAmount), 4, MidpointRounding.AwayFromZero);

        /// <summary>
        /// Subtracts the per-quantity amounts, each rounded to four places, and divides the rest by
        /// 1 + (sum of matching rates) / 100. Labels found in neither dictionary change nothing.
        /// The result itself is not rounded.
        /// </summary>
        private static decimal Net(
            IReadOnlyList<char> labels,
            decimal baseAmount,
            decimal quantity,
            Dictionary<char, DaltedorTaxRate> rates,
            Dictionary<char, DaltedorTaxRate> perQuantity)
        {
            decimal rateSum = 0, subtract = 0;
            foreach (char label in labels)
            {
                if (perQuantity.TryGetValue(label, out DaltedorTaxRate? r))
                    subtract += (r.Rate * quantity).HalfRoundUp4();
                if (rates.TryGetValue(label, out DaltedorTaxRate? rate))
                    rateSum += rate.Rate;
            }
            return (baseAmount - subtract) / (1 + rateSum / 100);
        }

        private static void AddTax(List<ComputedTaxItem> list,
            Dictionary<char, DaltedorTaxRate> dict, InvoiceLineItem item, decimal baseAmount,
            Func<decimal, decimal, decimal, decimal> taxFunc)
        {
            foreach (char label in item.Labels.Intersect(dict.Keys))
            {
                DaltedorTaxRate taxRate = dict[label];
                decimal taxAmount = taxFunc(taxRate.Rate, baseAmount, item.Quantity);

                // At most one entry per label can exist, because an entry is added only when none
                // is found; the += goes through the rounding Amount setter.
                ComputedTaxItem? existing = list.SingleOrDefault(t => t.Label == label);
                if (existing != null)
                {
                    existing.Amount += taxAmount;
                }
                else
                {
                    list.Add(new ComputedTaxItem
                    {
                        Label = label,
                        Amount = taxAmount,
                        CategoryOrderId = taxRate.Category.OrderId,
                        CategoryId = taxRate.Category.CategoryId,
                        CategoryName = taxRate.Category.Name,
                        CategoryType = (int)taxRate.Category.CategoryType,
                        Rate = taxRate.Rate,
                    });
                }
            }
        }

        /// <summary>
        /// Percentage ignores quantity and PerQuantity ignores baseAmount; they share one signature
        /// so AddTax can take either.
        /// </summary>
        private static decimal Percentage(decimal rate, decimal baseAmount, decimal quantity) =>
            (baseAmount * rate / 100).HalfRoundUp4();

        private static decimal PerQuantity(decimal rate, decimal baseAmount, decimal quantity) =>
            (quantity * rate).HalfRoundUp4();
    }

    internal static class DecimalRounding
    {
        public static decimal HalfRoundUp4(this decimal value) =>
            Math.Round(value, 4, MidpointRounding.AwayFromZero);
    }
}
