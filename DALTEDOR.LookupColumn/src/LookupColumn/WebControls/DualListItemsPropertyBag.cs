/*
 * Packs the picker's configuration into one semicolon-separated string and reads it back by
 * position. The slots hold the web ID, list ID and display field ID as GUIDs, comma-separated
 * search field names, the search limit, default rows, and comma-separated show field names. Every
 * getter parses its slot anew, so values read are only as valid as the stored text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SharePoint;

namespace DALTEDOR.LookupColumn.WebControls
{
    public class DualListItemsPropertyBag
    {
        #region Private members

        /// <summary>
        /// Slot positions in the string; default rows sits at 5, before show fields at 6.
        /// </summary>
        const int INDEX_WEB_ID = 0;
        const int INDEX_LIST_ID = 1;
        const int INDEX_FIELD_ID = 2;
        const int INDEX_SEARCH_FIELDS = 3;
        const int INDEX_SEARCH_LIMIT = 4;
        const int INDEX_SHOW_FIELDS = 6;
        const int INDEX_DEFAULT_ROWS = 5;
        /// <summary>
        /// Seven slots, all null until set, when built with the default constructor.
        /// </summary>
        private string[] _rawCustomProperties = new string[7];

        #endregion

        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public DualListItemsPropertyBag()
        {
        }
        /// <summary>
        /// Parameterized constructor
        /// </summary>
        public DualListItemsPropertyBag(string customProperties)
        {
            // Split gives as many slots as the text has parts; a string with fewer than seven
            // leaves a shorter array, and reading a missing slot throws IndexOutOfRangeException.
            _rawCustomProperties = customProperties.Split(';');
        }

        #endregion

        #region public methods

        public override string ToString()
        {
            return this.CustomProperties;
        }
        #endregion

        #region properties
        /// <summary>
        /// SearchFields
        /// </summary>
        public List<string> SearchFields
        {
            get
            {
                // An empty slot yields a list with one empty string; a null slot throws
                // NullReferenceException.
                return new List<string>(_rawCustomProperties[INDEX_SEARCH_FIELDS].Split(','));
            }
            set
            {
                // Names are joined with commas, a separator being added only once the builder
                // holds text.
                StringBuilder sbEncodedString = new StringBuilder();
                foreach (string item in value)
                {
                    if (sbEncodedString.Length > 0)
                        sbEncodedString.Append(",");
                    sbEncodedString.Append(item);
                }
                _rawCustomProperties[INDEX_SEARCH_FIELDS] = sbEncodedString.ToString();
            }
        }

        public List<string> ShowFields
        {
            get
            {
                return new List<string>(_rawCustomProperties[INDEX_SHOW_FIELDS].Split(','));
            }
            set
            {
                StringBuilder sbEncodedString = new StringBuilder();
                foreach (string item in value)
                {
                    if (sbEncodedString.Length > 0)
                        sbEncodedString.Append(",");
                    sbEncodedString.Append(item);
                }
                _rawCustomProperties[INDEX_SHOW_FIELDS] = sbEncodedString.ToString();
            }
        }

        /// <summary>
        /// CustomProperties
        /// </summary>
        public string CustomProperties
        {
            get {
                
                // Slots are joined with semicolons, a separator being added only once the builder
                // holds text; null slots add nothing.
                StringBuilder sbCustomProperties = new StringBuilder();
                foreach (string item in _rawCustomProperties)
                {
                    if (sbCustomProperties.Length > 0)
                        sbCustomProperties.Append(";");
                    sbCustomProperties.Append(item);
                }
                return sbCustomProperties.ToString();
            }
            set {
                // Replaces every slot at once with the parts of the new string.
                _rawCustomProperties = value.Split(';');
            }
        }

        /// <summary>
        /// WebId
        /// </summary>
        public Guid WebId
        {
            // new Guid throws FormatException for text that is not a GUID and
            // ArgumentNullException for a null slot.
            get { return new Guid(_rawCustomProperties[INDEX_WEB_ID]); }
            set { _rawCustomProperties[INDEX_WEB_ID] = value.ToString(); }
        }
        /// <summary>
        /// ListId
        /// </summary>
        public Guid ListId
        {
            get { return new Guid(_rawCustomProperties[INDEX_LIST_ID]); }
            set { _rawCustomProperties[INDEX_LIST_ID] = value.ToString(); }
        }
        /// <summary>
        /// FieldId
        /// </summary>
        public Guid FieldId
        {
            get { return new Guid(_rawCustomProperties[INDEX_FIELD_ID]); }
            set { _rawCustomProperties[INDEX_FIELD_ID] = value.ToString(); }
        }
        /// <summary>
        /// SearchLimit
        /// </summary>
        public int SearchLimit
        {
            // Convert.ToInt32 returns 0 for a null slot and throws FormatException for non-numeric
            // text.
            get { return Convert.ToInt32(_rawCustomProperties[INDEX_SEARCH_LIMIT]); }
            set { _rawCustomProperties[INDEX_SEARCH_LIMIT] = value.ToString(); }
        }
        /// <summary>
        /// DefaultRows
        /// </summary>
        public int DefaultRows
        {
            get { return Convert.ToInt32(_rawCustomProperties[INDEX_DEFAULT_ROWS]); }
            set { _rawCustomProperties[INDEX_DEFAULT_ROWS] = value.ToString(); }
        }

        #endregion
    }
}
