/*
 * Describes one icon assignment as a plain Json.NET data object: an extension, an icon path with
 * an index, and a default flag, with no validation or change notification of any kind.
 */
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using Newtonsoft.Json;

namespace FileIcons.Entries
{
    [JsonObject(MemberSerialization.OptIn)]
    public class FileIconEntry
    {
        string extension;
        string fullPath;
        int index;
        bool defaultIcon;

        [JsonProperty(PropertyName = "Extension")] public string Extension { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.extension; [MethodImpl(MethodImplOptions.NoInlining)] set => this.extension = value; }

        /// <summary>
        /// The JSON key IconPath maps to the field fullPath; any string, including null, is stored
        /// as given.
        /// </summary>
        [JsonProperty(PropertyName = "IconPath")] public string IconPath { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.fullPath; [MethodImpl(MethodImplOptions.NoInlining)] set => this.fullPath = value; }

        /// <summary>
        /// IconIndex accepts any int, negative values included; nothing here checks it against the
        /// file at IconPath.
        /// </summary>
        [JsonProperty(PropertyName = "IconIndex")] public int IconIndex { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.index; [MethodImpl(MethodImplOptions.NoInlining)] set => this.index = value; }

        [JsonProperty(PropertyName = "DefaultIcon")] public bool DefaultIcon { [MethodImpl(MethodImplOptions.NoInlining)] get=> this.defaultIcon; [MethodImpl(MethodImplOptions.NoInlining)] set => this.defaultIcon = value; }
    }
}
