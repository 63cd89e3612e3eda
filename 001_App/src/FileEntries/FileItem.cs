/*
 * Observable record of a file path and its set time, and only those two values are written to
 * JSON. The checked flag, the derived display name and the run state stay out of JSON, and only
 * IsChecked notifies listeners when it changes.
 */
using Newtonsoft.Json;
using FileIcons2;
using Modes;
namespace FileEntries
{
    public class FileItem : Common2.ObservableObject
    {
        private string setTime;

        private string path;

        private bool isChecked;

        private Modes.RunMode statue;

        [JsonProperty(PropertyName = "SetTime")]
        public string SetTime
        {
            get
            {
                return setTime;
            }
            set
            {
                setTime = value;
            }
        }

        [JsonProperty(PropertyName = "Path")]
        public string Path
        {
            get
            {
                return path;
            }
            set
            {
                path = value;
            }
        }

        [JsonIgnore]
        public bool IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                isChecked = value;
                // Raises PropertyChanged named "IsChecked" through the expression overload in
                // ObservableObject.
                NotifyExpressionChanged(() => IsChecked);
            }
        }

        [JsonIgnore]
        public string Name
        {
            get
            {
                // "C:\dir\a.txt" gives "a.txt", but "C:\dir\" gives an empty string, so the full
                // path is used; a null Path yields null.
                string name = System.IO.Path.GetFileName(Path);
                if (string.IsNullOrEmpty(name))
                {
                    name = Path;
                }
                return name;
            }
        }

        [JsonIgnore]
        public Modes.RunMode Statue
        {
            get
            {
                return statue;
            }
            set
            {
                statue = value;
            }
        }

        public FileItem()
        {
            // New items start as RunMode.Unknown until a caller assigns Statue.
            statue = Modes.RunMode.Unknown;
        }
    }
}
