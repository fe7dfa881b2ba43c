/*
 * Checks the CAML text that SimpleCamlBuilder.BuildCaml and Query.ToString produce from filter
 * trees. Filters combined with * become And, and filters combined with + become Or. The expected
 * strings show the element order, how chains and lists of operands nest, and how text values are
 * escaped.
 */
using System;
using System.Xml.Linq;
using Xunit;

namespace DALTEDOR.Caml.Tests
{
    public class SimpleCamlBuilderTests
    {
        [Fact]
        public void BuildCaml_renders_AND_OR_filters_with_order_and_group()
        {
            // (Dept = 5 AND Start <= today) OR Title begins with "R&D" OR current user's groups, as the repositories write them.
            var query = new Query
            {
                Where = new Filter(FilterType.Eq, "Dept", 5, FilterValueType.Lookup)
                        * new Filter(FilterType.Leq, "Start", new DateTimeValue(DateTimeValues.Today), FilterValueType.DateTime)
                        + new Filter(FilterType.BeginsWith, "Title", "R&D", FilterValueType.Text)
                        + new MembershipFilter(MembershipFilterType.CurrentUserGroups, "AssignedTo")
            };
            // A descending sort is written as Ascending="FALSE"; the expected output has no
            // attribute for ascending order.
            query.OrderBy.Add(new FieldReference("Modified") { SortOrder = SortOrder.Desc });
            query.GroupBy.Add(new FieldReference("Dept"));

            // In the expected output GroupBy comes first, then OrderBy, then Where. The operator
            // chain nests to the left, as ((Dept And Start) Or Title) Or Membership. A lookup
            // value adds LookupId="TRUE", and "R&D" is escaped to R&amp;D.
            var caml = new SimpleCamlBuilder().BuildCaml(query);

            Assert.Equal(
                "<GroupBy><FieldRef Name=\"Dept\" /></GroupBy>" +
                "<OrderBy><FieldRef Name=\"Modified\" Ascending=\"FALSE\" /></OrderBy>" +
                "<Where><Or><Or><And>" +
                "<Eq><FieldRef Name=\"Dept\" LookupId=\"TRUE\" /><Value Type=\"Lookup\">5</Value></Eq>" +
                "<Leq><FieldRef Name=\"Start\" /><Value Type=\"DateTime\"><Today /></Value></Leq>" +
                "</And>" +
                "<BeginsWith><FieldRef Name=\"Title\" /><Value Type=\"Text\">R&amp;D</Value></BeginsWith>" +
                "</Or>" +
                "<Membership Type=\"CurrentUserGroups\"><FieldRef Name=\"AssignedTo\" /></Membership>" +
                "</Or></Where>",
                caml);
            // XElement.Parse throws if the text is not well-formed XML, so this also checks the
            // escaping.
            XElement.Parse("<Query>" + caml + "</Query>");
        }

        [Fact]
        public void ComplexExpression_nests_more_than_two_filters_and_leaves_one_alone()
        {
            // Three filters in one Or ComplexExpression nest to the right, as 1 Or (2 Or 3),
            // because CAML operators take only two operands.
            var ids = new ComplexExpression { Operator = Operator.Or };
            foreach (var id in new[] { 1, 2, 3 })
                ids.Expressions.Add(new Filter(FilterType.Eq, "ID", id, FilterValueType.Integer));
            // A ComplexExpression with Operator.None and one filter renders just that filter, with
            // no wrapping element.
            var single = new ComplexExpression { Operator = Operator.None };
            single.Expressions.Add(new Filter(FilterType.IsNull, "Parent"));

            Assert.Equal(
                "<Where><Or><Eq><FieldRef Name=\"ID\" /><Value Type=\"Integer\">1</Value></Eq>" +
                "<Or><Eq><FieldRef Name=\"ID\" /><Value Type=\"Integer\">2</Value></Eq>" +
                "<Eq><FieldRef Name=\"ID\" /><Value Type=\"Integer\">3</Value></Eq></Or></Or></Where>",
                new Query { Where = ids }.ToString());
            Assert.Equal("<Where><IsNull><FieldRef Name=\"Parent\" /></IsNull></Where>", new Query { Where = single }.ToString());
        }
    }
}
