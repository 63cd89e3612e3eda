/*
 * Extends FileEntries.FileItem with a serialized overlay kind and a display name that is looked up
 * from OverlayManager each time it is read.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using OverlayCatalog;
using OverlayIcons.Items;

namespace OverlayFiles
{
    public class OverlayFileItem : FileEntries.FileItem
    {
        OverlayKinds.OverlayIconKind overlayIconType;

        [JsonProperty(PropertyName = "OverlayIconType")]
        public OverlayKinds.OverlayIconKind OverlayIconType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.overlayIconType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.overlayIconType = value;
        }

        /// <summary>
        /// Not serialized; it calls OverlayManager.FindOverlay on every access, returns the
        /// overlay's OverlayName when one is found, and returns an empty string when the lookup
        /// yields null.
        /// </summary>
        [JsonIgnore]
        public string IconOverlayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                string name = "";
                OverlayIcon overlay = OverlayManager.FindOverlay(this.OverlayIconType);
                if (overlay != null)
                {
                    name = overlay.OverlayName;
                }
                return name;
            }
        }
    }
}
