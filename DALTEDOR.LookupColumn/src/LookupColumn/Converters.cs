/*
 * Supplies a Converter delegate, backed by a static method, that turns an SPFieldLookupValue into
 * the integer id of the list item it refers to.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.LookupColumn
{
    public sealed class Converters
    {
        public static Converter<SPFieldLookupValue, int> SPFieldLookupValueToItemIdConverter
        {
            get { return ConvertersMethods.SPFieldLookupValueToItemId; }
        }
    }

    public sealed class ConvertersMethods
    {
        public static int SPFieldLookupValueToItemId(SPFieldLookupValue lookupValue)
        {
            return lookupValue.LookupId;
        }
    }
}
