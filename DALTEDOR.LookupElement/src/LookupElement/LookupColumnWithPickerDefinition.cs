/*
 * Extends LookupColumnDefinition with two ColumnDefinition lists, ShowFields and SearchFields.
 * Both constructors only forward their arguments to the base class.
 */
using System;
using System.Collections.Generic;
using DALTEDOR.SharePointDataModel;
using Microsoft.SharePoint;

namespace DALTEDOR.LookupElement
{
    public class LookupColumnWithPickerDefinition : LookupColumnDefinition
    {
        /// <summary>
        /// Neither constructor assigns these lists, so both stay null until a caller sets them.
        /// </summary>
        public List<ColumnDefinition> ShowFields { get; set; }
        public List<ColumnDefinition> SearchFields { get; set; }

        public LookupColumnWithPickerDefinition
            (
                 String internalName
                , String displayName
            )
            : base(internalName, displayName)
        {

        }

        public LookupColumnWithPickerDefinition
            (
                ListDefinition list
                , ColumnDefinition column
            )
            : base(list, column)
        {

        }
    }
}
