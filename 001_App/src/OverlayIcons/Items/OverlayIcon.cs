/*
 * Represents one overlay icon for both display and JSON: its kind and name are saved, and its
 * bitmaps are turned into WPF image sources on demand for binding. Callers that replace Bitmap
 * must call NotifyImageChanged so that views bound to Image reload it.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using IconCacheApp;
using Icons;


namespace OverlayIcons.Items
{
    /// <summary>
    /// OptOut serializes every public property not marked JsonIgnore, so OverlayIconKey is written
    /// as well; because it is get-only, it is skipped when JSON is read back.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class OverlayIcon : Common2.ObservableObject
    {
        string overlayName;
        OverlayKinds.OverlayIconKind overlayIconType;
        bool selected;
        Bitmap bitmap;
        Bitmap normalBitmap;

        [JsonProperty(PropertyName = "OverlayIconType")]
        public OverlayKinds.OverlayIconKind OverlayIconType { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.overlayIconType; [MethodImpl(MethodImplOptions.NoInlining)] set => this.overlayIconType = value; }

        [JsonProperty(PropertyName = "OverlayName")]
        public string OverlayName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.overlayName;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.overlayName = value; this.NotifyExpressionChanged(()=> this.OverlayName); }
        }

        /// <summary>
        /// Recomputed from OverlayIconType through IconCache.GetIconName on each read; changing
        /// OverlayIconType raises no notification for it.
        /// </summary>
        [JsonProperty(PropertyName = "OverlayIconKey")]
        public String OverlayIconKey { [MethodImpl(MethodImplOptions.NoInlining)] get => IconCache.GetIconName(this.OverlayIconType); }

        [JsonIgnore]
        public Boolean Selected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.selected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.selected = value; this.NotifyExpressionChanged(() => this.Selected); }
        }

        [JsonIgnore]
        public Bitmap Bitmap { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.bitmap; [MethodImpl(MethodImplOptions.NoInlining)] set => this.bitmap = value; }

        /// <summary>
        /// Bitmap's setter stays silent, so this raises the change for Image after a new bitmap is
        /// assigned; NormalBitmap has no such hook.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NotifyImageChanged()
        {
            this.NotifyExpressionChanged(()=> this.Image);
        }

        [JsonIgnore]
        public Bitmap NormalBitmap { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.normalBitmap; [MethodImpl(MethodImplOptions.NoInlining)] set => this.normalBitmap = value; }

        /// <summary>
        /// Converts the current Bitmap through ShellIcons2.BitmapToBitmapSource on every get, so
        /// each read runs the conversion again.
        /// </summary>
        [JsonIgnore]
        public ImageSource Image { [MethodImpl(MethodImplOptions.NoInlining)] get => ShellIcons2.BitmapToBitmapSource(this.Bitmap); }

        [JsonIgnore]
        public ImageSource NormalImage { [MethodImpl(MethodImplOptions.NoInlining)] get => ShellIcons2.BitmapToBitmapSource(this.NormalBitmap); }
    }
}
