/*
 * Extends FileItem with icon path and icon color strings, both written to JSON under their own
 * names; their setters raise no change notification.
 */
using Newtonsoft.Json;
using EntryViews;
namespace FileIcons2
{
    public class IconFileItem : FileEntries.FileItem
    {
        private string iconPath;

        private string iconColor;

        [JsonProperty(PropertyName = "IconPath")]
        public string IconPath
        {
            get
            {
                return iconPath;
            }
            set
            {
                iconPath = value;
            }
        }

        /// <summary>
        /// Kept as a plain string, and no color format is checked here.
        /// </summary>
        [JsonProperty(PropertyName = "IconColor")]
        public string IconColor
        {
            get
            {
                return iconColor;
            }
            set
            {
                iconColor = value;
            }
        }
    }
}
