/*
 * Describes one shell menu entry as a plain data object that Newtonsoft.Json reads and writes.
 * Serialization is opt-in, so only properties carrying JsonProperty take part, each under a fixed
 * name matching the property. Key has no attribute and is left out of the JSON entirely.
 */
using Newtonsoft.Json;
using OverlayKinds;
using Overlays;
using ShellEnums;
using System.Collections.Generic;

namespace ShellMenu
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ShellEntry
    {
        private string key;

        private IconTarget shellType;

        private bool showWindow;

        private OverlayKind menuCmd;

        private List<string> paths;

        private string iconColor;

        private string iconPath;

        private OverlayIconKind overlayIconType;

        private bool vipEffect;

        /// <summary>
        /// Because Key is not serialized, it is null after deserialization unless it is assigned
        /// separately.
        /// </summary>
        public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }
        }

        /// <summary>
        /// Explicit property names keep the JSON field names fixed even if the C# property is
        /// renamed.
        /// </summary>
        [JsonProperty(PropertyName = "ShellType")]
        public IconTarget ShellType
        {
            get
            {
                return shellType;
            }

            set
            {
                shellType = value;
            }
        }

        [JsonProperty(PropertyName = "ShowWindow")]
        public bool ShowWindow
        {
            get
            {
                return showWindow;
            }

            set
            {
                showWindow = value;
            }
        }

        [JsonProperty(PropertyName = "MenuCmd")]
        public OverlayKind MenuCmd
        {
            get
            {
                return menuCmd;
            }

            set
            {
                menuCmd = value;
            }
        }

        /// <summary>
        /// The getter hands out the stored list itself, so changes made through it alter this
        /// entry. The list stays null unless it is assigned or present in the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "Paths")]
        public List<string> Paths
        {
            get
            {
                return paths;
            }

            set
            {
                paths = value;
            }
        }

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
        /// Enum fields such as MenuCmd and OverlayIconType keep their zero value when absent from
        /// the JSON.
        /// </summary>
        [JsonProperty(PropertyName = "OverlayIconType")]
        public OverlayIconKind OverlayIconType
        {
            get
            {
                return overlayIconType;
            }

            set
            {
                overlayIconType = value;
            }
        }

        [JsonProperty(PropertyName = "VipEffect")]
        public bool VipEffect
        {
            get
            {
                return vipEffect;
            }

            set
            {
                vipEffect = value;
            }
        }
    }
}
