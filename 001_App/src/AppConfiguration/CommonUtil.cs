/*
 * Defines plain data holders: a JSON application configuration with system and menu settings, a
 * selectable list item whose thumbnail bitmap is shown as a WPF image, update details, a language
 * entry, and two tag attributes. AppConfig and MenuSettings use opt-in serialization, so only
 * members marked JsonProperty are written or read, under the key names given there rather than the
 * property names. ImageItem keeps its display state out of JSON with JsonIgnore. Image is rebuilt
 * from Thumbnail on each read, and setting Thumbnail raises no notification, so a caller that
 * replaces the bitmap calls RaiseImageChanged afterwards to refresh bound views.
 */
using System;
using System.Drawing;
using System.Windows.Media;
using App.Lists;
using ContextMenu.Settings;
using Icons;
using Newtonsoft.Json;
using Records;
using UserPreferences;

namespace AppConfiguration
{
	/// <summary>
	/// With opt-in mode, a property added without JsonProperty is silently left out of saved
	/// configuration.
	/// </summary>
	[JsonObject(MemberSerialization.OptIn)]
	public class AppConfig
	{
		public AppConfig()
		{
		}

		[JsonProperty(PropertyName = "SystemSetting")]
		public AppSettings2 SystemSetting
		{
			get
			{
				return this.systemSetting;
			}
			set
			{
				this.systemSetting = value;
			}
		}

		[JsonProperty(PropertyName = "Other")]
		public MenuSettings OtherMenu
		{
			get
			{
				return this.otherMenu;
			}
			set
			{
				this.otherMenu = value;
			}
		}

		private AppSettings2 systemSetting;

		private MenuSettings otherMenu;
	}
}
namespace ViewModels2
{
	public class ImageItem : ListItem
	{
		[JsonIgnore]
		public bool Selected
		{
			get
			{
				return this.selected;
			}
			set
			{
				this.selected = value;
				// Notifies on every set, even when the value is unchanged, so bindings re-read
				// Selected each time.
				this.NotifyExpressionChanged(() => this.Selected);
			}
		}

		[JsonIgnore]
		public Bitmap Thumbnail
		{
			get
			{
				return this.thumbnail;
			}
			set
			{
				this.thumbnail = value;
			}
		}

		[JsonIgnore]
		public ImageSource Image
		{
			get
			{
				// Conversion runs on every get, so each read yields a new image source built from
				// the current Thumbnail.
				return ShellIcons2.BitmapToBitmapSource(this.Thumbnail);
			}
		}

		public void RaiseImageChanged()
		{
			// Image is derived from Thumbnail, whose setter notifies nothing, so this is the only
			// way bound views learn the bitmap changed.
			this.NotifyExpressionChanged(() => this.Image);
		}

		public ImageItem()
		{
		}

		private bool selected;

		private Bitmap thumbnail;
	}
}
namespace Updates
{
	public class UpdateInfo
	{
		public bool Special
		{
			get
			{
				return this.special;
			}
			set
			{
				this.special = value;
			}
		}

		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public string PublishDateTime
		{
			get
			{
				return this.publishDateTime;
			}
			set
			{
				this.publishDateTime = value;
			}
		}

		public UpdateInfo()
		{
		}

		private bool special;

		private string version;

		private string description;

		private string publishDateTime;
	}
}
namespace Localization
{
	public class LanguageEntry : IdNameRecord
	{
		[JsonProperty(PropertyName = "LanguageFilePath")]
		public string FilePath
		{
			get
			{
				return this.filePath;
			}
			set
			{
				this.filePath = value;
			}
		}

		public string GetDisplayName()
		{
			return this.displayName;
		}

		public void SetDisplayName(string value)
		{
			this.displayName = value;
		}

		/// <summary>
		/// Lists and combo boxes show the inherited Name here, not the value kept by
		/// SetDisplayName.
		/// </summary>
		public override string ToString()
		{
			return this.Name;
		}

		public LanguageEntry()
		{
		}

		private string filePath;

		private string displayName;
	}
}
namespace Annotations
{
	[AttributeUsage(AttributeTargets.Class)]
	public class ClassTagAttribute : Attribute
	{
		public ClassTagAttribute()
		{
		}

		public ClassTagAttribute(string tag)
		{
			this.tag = tag;
		}

		private string tag;
	}
}
namespace MethodAnnotations
{
	[AttributeUsage(AttributeTargets.Method)]
	public class MethodTagAttribute : Attribute
	{
		public MethodTagAttribute(string label)
		{
			this.SetLabel(label);
		}

		public string GetLabel()
		{
			return this.label;
		}

		public void SetLabel(string value)
		{
			this.label = value;
		}

		private string label;
	}
}
namespace UserPreferences
{
	[JsonObject(MemberSerialization.OptIn)]
	public class MenuSettings
	{
		[JsonProperty(PropertyName = "RightMenu")]
		public bool ShowRightMenu
		{
			get
			{
				return this.showRightMenu;
			}
			set
			{
				this.showRightMenu = value;
			}
		}

		/// <summary>
		/// The JSON key is "RunOne", so existing files must use that spelling for this value to
		/// load.
		/// </summary>
		[JsonProperty(PropertyName = "RunOne")]
		public bool RunOnce
		{
			get
			{
				return this.runOnce;
			}
			set
			{
				this.runOnce = value;
			}
		}

		public MenuSettings()
		{
		}

		private bool showRightMenu;

		private bool runOnce;
	}
}
