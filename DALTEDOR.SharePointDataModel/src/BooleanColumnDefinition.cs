/*
 * Describes a Boolean column. FieldType always reads Boolean and discards assignments, so the base
 * constructor's Text default has no effect and PropertyType resolves to bool or bool?.
 */
using System;
using Microsoft.SharePoint;

namespace DALTEDOR.SharePointDataModel
{
    public class BooleanColumnDefinition : ColumnDefinition
    {
        public override SPFieldType FieldType
        {
            get { return SPFieldType.Boolean; }
            set { }
        }

        public BooleanColumnDefinition()
        {
        }

        public BooleanColumnDefinition(string internalName, string displayName) : base(internalName, displayName)
        {
        }
    }
}
