/*
 * Abstract list item built on ValidatedModel, with a sort position carrying a minimum rule, a
 * selection flag that notifies listeners, and a Tag link to another item. Callers can read or
 * write any public property by name through reflection, and subclasses override the default
 * display text and search terms.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Common2;
using PropertyAccess;
using ViewModels;
using Display;
using System.Reflection;
using System.Windows;
using Newtonsoft.Json;
using Validation.Range;
namespace Selection
{
    public abstract class SelectableItem : ViewModels.ValidatedModel, PropertyAccess.IPropertyAccessor, Display.IDisplayItem
    {
        private int sortIndex;

        private SelectableItem tag;

        private bool selected;

        /// <summary>
        /// The setter stores any value; the attribute only carries the &gt;=1 rule and its message
        /// for validation.
        /// </summary>
        [MinimumValue(1, ErrorMessage = "当前值必须>=1")]
        [JsonProperty(PropertyName = "SortIndex")]
        public int SortIndex
        {
            get
            {
                return sortIndex;
            }
            set
            {
                sortIndex = value;
                RaisePropertyChanged(() => SortIndex);
            }
        }

        public object GetPropertyValue(string propertyName)
        {
            object result = null;
            // propertyName must name a public property of the runtime type; otherwise GetProperty
            // returns null and the CanRead check throws.
            PropertyInfo property = GetType().GetProperty(propertyName);
            // A write-only property gives null rather than an error.
            if (property.CanRead)
            {
                result = property.GetValue(this, null);
            }
            return result;
        }

        public void SetPropertyValue(string propertyName, object data)
        {
            PropertyInfo property = GetType().GetProperty(propertyName);
            // A read-only property is left unchanged without error, but data of the wrong type
            // makes SetValue throw.
            if (property.CanWrite)
            {
                property.SetValue(this, data, null);
            }
        }

        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public SelectableItem Tag
        {
            get
            {
                return tag;
            }
            set
            {
                // Stored without a change notification, unlike Selected and SortIndex.
                tag = value;
            }
        }

        public virtual string GetDisplayName()
        {
            return "";
        }

        public virtual List<string> GetSearchTerms()
        {
            // Every call builds a new list, so a caller can change it without touching other
            // items.
            return new List<string>
                        {
                            "机构名称"
                        };
        }

        protected SelectableItem()
        {
        }
    }
}
