/*
 * Holds the application's user settings as an observable object that Json.NET reads and writes.
 * The constructor seeds a few fields and then calls ResetDefaults. A freshly built instance
 * therefore carries those defaults, and so does any instance Json.NET fills from JSON that lacks
 * some keys. Most scalar properties raise a change notification through NotifyExpressionChanged on
 * every assignment. IconOverlayPath, ApplyAnimation and the three collection or theme properties
 * only store the value. ResetDefaults can be called again later to restore a subset of the scalar
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using App.Keys;
using App.Lists;
using App.Theme;
using CommonUtil.Models;
using Localization;
using Newtonsoft.Json;

namespace ContextMenu.Settings
{
    /// <summary>
    /// OptIn means only members marked with JsonProperty are serialized; the backing fields below
    /// are never written directly, so a new setting needs its own attributed property to persist.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class AppSettings2 : Common2.ObservableObject
    {
        bool synchronizeRename;
        bool rightMenuFolder;
        bool rightMenuFile;
        bool rightMenuDrive;
        bool autoRun;
        bool checkUpdate;
        bool fileDefaultIcon;
        bool vipEffect;
        IconLocalType iconLocalType;
        CloseType closeType;
        String ownerIconCachePath;
        Boolean systemDefault;
        Boolean iconOverlay;
        String iconOverlayPath;
        Boolean applyAnimation;
        LanguageEntry selectLanguageItem;
        /// <summary>
        /// hotKeyList, fileIconList and colorsManager have no initializer and are set by neither
        /// the constructor nor ResetDefaults, so they stay null until assigned or read from JSON.
        /// </summary>
        List<HotKeySettings> hotKeyList;
        List<ListItem> fileIconList;
        ColorTheme2 colorsManager;

        /// <summary>
        /// Writes checkUpdate, closeType and applyAnimation straight to the fields, so no
        /// notification fires for them, and then runs ResetDefaults for the rest.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppSettings2()
        {
            this.checkUpdate = true;
            this.closeType = CloseType.Hide;
            this.applyAnimation = true;
            // CloseType.Hide and ApplyAnimation true are set only here, so a later call to
            // ResetDefaults leaves whatever values those two hold at that time.
            this.ResetDefaults();
        }

        /// <summary>
        /// Restores six settings through their property setters, which raises a notification for
        /// each, and clears iconOverlayPath and systemDefault through the fields, which raises
        /// none. RightMenuFolder, RightMenuFile, RightMenuDrive, FileDefaultIcon, CloseType,
        /// OwnerIconCachePath, SelectLanguageItem, ApplyAnimation and the collections keep their
        /// current values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetDefaults()
        {
            this.SynchronizeRename = false;
            this.VipEffect = true;
            this.IconOverlay = false;
            this.CheckUpdate = true;
            this.AutoRun = false;
            this.IconLocalType = IconLocalType.Cache;
            // These two writes skip the setters; IconOverlayPath never notifies anyway, but
            // SystemDefault listeners get no notification of this reset.
            this.iconOverlayPath = null;
            this.systemDefault = false;
        }

        /// <summary>
        /// Each notifying setter stores the value and then notifies with no equality check, so
        /// assigning the same value still raises an event; the lambda names the property whose
        /// change is reported.
        /// </summary>
        [JsonProperty(PropertyName = "RightMenuFolder")]
        public bool RightMenuFolder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.rightMenuFolder;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rightMenuFolder = value; this.NotifyExpressionChanged(()=> this.RightMenuFolder); }
        }

        [JsonProperty(PropertyName = "RightMenuFile")]
        public bool RightMenuFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.rightMenuFile;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rightMenuFile = value; this.NotifyExpressionChanged(() => this.RightMenuFile); }
        }

        [JsonProperty(PropertyName = "RightMenuDrive")]
        public bool RightMenuDrive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.rightMenuDrive;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.rightMenuDrive = value; this.NotifyExpressionChanged(() => this.RightMenuDrive); }
        }

        [JsonProperty(PropertyName = "AutoRun")]
        public bool AutoRun
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.autoRun;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.autoRun = value; this.NotifyExpressionChanged(() => this.AutoRun); }
        }

        [JsonProperty(PropertyName = "CheckUpdate")]
        public bool CheckUpdate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.checkUpdate;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.checkUpdate = value; this.NotifyExpressionChanged(() => this.CheckUpdate); }
        }

        [JsonProperty(PropertyName = "SynchronizeRename")]
        public bool SynchronizeRename
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.synchronizeRename;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.synchronizeRename = value; this.NotifyExpressionChanged(()=> this.SynchronizeRename); }
        }

        [JsonProperty(PropertyName = "FileDefaultIcon")]
        public bool FileDefaultIcon
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.fileDefaultIcon;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fileDefaultIcon = value; this.NotifyExpressionChanged(() => this.FileDefaultIcon); }
        }

        [JsonProperty(PropertyName = "VipEffect")]
        public bool VipEffect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.vipEffect;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.vipEffect = value; this.NotifyExpressionChanged(() => this.VipEffect); }
        }

        [JsonProperty(PropertyName = "IconLocalType")]
        public IconLocalType IconLocalType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.iconLocalType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.iconLocalType = value; this.NotifyExpressionChanged(() => this.IconLocalType); }
        }

        [JsonProperty(PropertyName = "CloseType")]
        public CloseType CloseType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.closeType;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.closeType = value; this.NotifyExpressionChanged(() => this.CloseType); }
        }

        /// <summary>
        /// Starts as null, since neither the constructor nor ResetDefaults assigns it; any string,
        /// including null, is stored as given.
        /// </summary>
        [JsonProperty(PropertyName = "OwnerIconCachePath")]
        public string OwnerIconCachePath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.ownerIconCachePath;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.ownerIconCachePath = value; this.NotifyExpressionChanged(() => this.OwnerIconCachePath); }
        }

        [JsonProperty(PropertyName = "SystemDefault")]
        public Boolean SystemDefault
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.systemDefault;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.systemDefault = value; this.NotifyExpressionChanged(() => this.SystemDefault); }
        }

        /// <summary>
        /// Stores the given LanguageEntry reference; it is null on a new instance because neither
        /// the constructor nor ResetDefaults assigns it.
        /// </summary>
        [JsonProperty(PropertyName = "SelectLanguageItem")]
        public LanguageEntry SelectLanguageItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.selectLanguageItem;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.selectLanguageItem = value; this.NotifyExpressionChanged(() => this.SelectLanguageItem); }
        }

        [JsonProperty(PropertyName = "IconOverlay")]
        public Boolean IconOverlay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.iconOverlay;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.iconOverlay = value; this.NotifyExpressionChanged(() => this.IconOverlay); }
        }

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        [JsonProperty(PropertyName = "IconOverlayPath")]
        public String IconOverlayPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.iconOverlayPath;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.iconOverlayPath = value;
        }

        /// <summary>
        /// This defaults to true, ResetDefaults does not touch it, and the setter raises no
        /// notification.
        /// </summary>
        [JsonProperty(PropertyName = "ApplyAnimation")]
        public Boolean ApplyAnimation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.applyAnimation;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.applyAnimation = value;
        }

        /// <summary>
        /// The list is stored by reference and the setter raises no notification; adding or
        /// removing items in place is also invisible to listeners, since List&lt;T&gt; does not
        /// report changes.
        /// </summary>
        [JsonProperty(PropertyName = "HotKeyList")]
        public List<HotKeySettings> HotKeyList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.hotKeyList;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.hotKeyList = value;
        }

        /// <summary>
        /// As with HotKeyList, the reference is kept as passed, and replacing it or editing it in
        /// place raises nothing.
        /// </summary>
        [JsonProperty(PropertyName = "FileIconList")]
        public List<ListItem> FileIconList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.fileIconList;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.fileIconList = value;
        }

        /// <summary>
        /// Holds the colour theme object by reference without notification; with OptIn it is still
        /// serialized under ColorsManager.
        /// </summary>
        [JsonProperty(PropertyName = "ColorsManager")]
        public ColorTheme2 ColorsManager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => this.colorsManager;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => this.colorsManager = value;
        }
    }
}
