/*
 * Covers a set of small helpers: two string ciphers and an XOR codec, and byte size formatting. It
 * also covers Unix time conversion, ARGB hex and named colour equality, enum attribute lookup and
 * hot key index mapping. Further tests read and write app settings in the running config file, run
 * weak actions that stop after a reset or collection, and use attribute-driven ISerializable
 * support with a binder that refuses foreign types. The config test restores the file it writes,
 * and the weak action test checks only how much the shared static counter grows.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using App.Keys;
using Attributes;
using BinaryStorage;
using ColorTheme;
using Configuration;
using Cryptography2;
using DateTimeExtensions;
using EnumAttributes;
using ItemGroups;
using ColorFormatting;
using Placement;
using Serialization2;
using ShortcutTypes;
using SizeFormatting;
using StringEncoding;
using Strings2;
using TypedWeakActions;
using WeakActions;
using Xunit;

namespace CommonUtil.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void CiphersRoundTrip()
        {
            string text = "key;中文 1";
            string sealedText = StringCipher.Encrypt(text);
            Assert.Equal(text, StringCipher.Decrypt(sealedText));
            // internal: LicenseBase reads keys with it
            Type encryptor = typeof(StringCipher).Assembly.GetType("Encryption.StringEncryptor");
            var flags = BindingFlags.Static | BindingFlags.NonPublic;
            // Static non-public binding flags reach the internal encryptor's methods through
            // reflection, since they cannot be called directly.
            object sealed2 = encryptor.GetMethod("Encrypt", flags).Invoke(null, new object[] { text });
            Assert.Equal(text, encryptor.GetMethod("Decrypt", flags).Invoke(null, new[] { sealed2 }));
        }

        [Fact]
        public void XorCodecRoundTripsAndRefusesForeignText()
        {
            string coded = XorStringCodec.EncodeDefault("key 中");
            Assert.Equal(8, Convert.FromBase64String(coded).Last());
            Assert.Equal("key 中", XorStringCodec.Decode(coded));
            // Decode takes only the text, so output from the default encoding and from the
            // tick-keyed encoding both decode without being told which key was used.
            Assert.Equal("key 中", XorStringCodec.Decode(XorStringCodec.EncodeWithTickKey("key 中")));
            // The ?? chain reaches each later call only when the earlier ones gave null, so this
            // one Null check covers all three: empty text to EncodeDefault, null to
            // EncodeWithTickKey and empty text to Decode.
            Assert.Null(XorStringCodec.EncodeDefault("") ?? XorStringCodec.EncodeWithTickKey(null) ?? XorStringCodec.Decode(""));
            // Valid base64 whose bytes the codec doesn't accept decodes to null, while text that
            // isn't base64 at all throws FormatException.
            Assert.Null(XorStringCodec.Decode(Convert.ToBase64String(new byte[] { 65, 66, 2, 8 })));
            Assert.Throws<FormatException>(() => XorStringCodec.Decode("not base64!"));
        }

        [Theory]
        [InlineData(1023L, Alignment.Unspecified, 11574, "1023")]
        [InlineData(1024L, Alignment.KB, 11580, "1")]
        [InlineData(3L << 20, Alignment.MB, 11588, "3")]
        [InlineData(5L << 30, Alignment.GB, 11596, "5")]
        [InlineData(7L << 40, Alignment.TB, 11604, "7")]
        public void SizesTakeTheirUnit(long bytes, Alignment unit, int suffix, string number)
        {
            Assert.Equal(number + StringTable.GetString(suffix), ByteSizeFormatter.FormatSize(bytes));
            Assert.Equal(number + StringTable.GetString(suffix), ByteSizeFormatter.FormatSizeInUnit(bytes, unit));
        }

        [Fact]
        public void SizesRoundAndUnknownUnitsStayInBytes()
        {
            // With one decimal, 1100 bytes is 1100/1024 ≈ 1.074 KB, which shows as 1.1 with the KB
            // suffix.
            Assert.Equal(1.1m + StringTable.GetString(11580), ByteSizeFormatter.FormatSize(1100, 1));
            // The unknown unit 9 leaves 2048 in bytes with the bytes suffix.
            Assert.Equal(2048 + StringTable.GetString(11574), ByteSizeFormatter.FormatSizeInUnit(2048, (Alignment)9));
        }

        [Fact]
        public void UnixTimesRoundTrip()
        {
            long seconds = 1577836800;
            DateTime time = UnixTimeExtensions.FromUnixSeconds(seconds);
            Assert.Equal(seconds, time.ToUnixSeconds());
            Assert.Equal(time, UnixTimeExtensions.FromUnixMilliseconds(seconds * 1000));
            // The value is 1999 ms past a whole second. Milliseconds round-trip exactly, but
            // ToUnixSeconds gives seconds + 1, so the extra 1.999 seconds are not truncated.
            DateTime later = UnixTimeExtensions.FromUnixMilliseconds(seconds * 1000 + 1999);
            Assert.Equal(seconds * 1000 + 1999, later.ToUnixMilliseconds());
            Assert.Equal(seconds + 1, later.ToUnixSeconds());
            // FromUnixSeconds returns local time: 0 matches the epoch converted to local time.
            Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(0).LocalDateTime, UnixTimeExtensions.FromUnixSeconds(0));
        }

        static NamedColor Named(string name, Color color)
        {
            var named = new NamedColor { Name = name };
            named.SetColor(color);
            return named;
        }

        [Fact]
        public void ColoursGiveArgbHexAndCompareByNameOrRgb()
        {
            // The result is the string table prefix followed by AARRGGBB, two upper-case hex
            // digits per channel: (255, 0, 128, 10) gives FF00800A.
            Assert.Equal(StringTable.GetString(6594) + "FF00800A", ColorHelper.ToArgbHex(Color.FromArgb(255, 0, 128, 10)));
            Assert.Equal(StringTable.GetString(6594) + "000102FF", ColorHelper.ToArgbHex(Color.FromArgb(0, 1, 2, 255)));
            NamedColor red = Named("a", Color.Red), paleRed = Named("a", Color.FromArgb(10, Color.Red)), blue = Named("b", Color.Blue);
            // Equals and GetHashCode go by name, so two colours both named "a" are equal even
            // though their alpha differs. A non-NamedColor such as the string "a" is never equal.
            Assert.True(red.Equals(paleRed));
            Assert.Equal(red.GetHashCode(), paleRed.GetHashCode());
            Assert.False(red.Equals(blue) || red.Equals("a"));
            // ColorEquals ignores alpha, as red and pale red match. Two nulls are equal, while a
            // null and a colour are not.
            Assert.True(NamedColor.ColorEquals(red, paleRed) && NamedColor.ColorEquals(null, null));
            Assert.False(NamedColor.ColorEquals(red, null) || NamedColor.ColorEquals(null, red) || NamedColor.ColorEquals(red, blue));
        }

        [Fact]
        public void EnumAttributesAreFoundPerValue()
        {
            Assert.Equal("Network", ShortcutKind.Network.GetAttribute<DescriptionAttribute>().Description);
            // 99 is not a declared value, so it has no attribute.
            Assert.Null(((ShortcutKind)99).GetAttribute<DescriptionAttribute>());
            var all = typeof(ShortcutKind).GetValueAttributes<DescriptionAttribute>();
            // Five values carry descriptions, in declaration order, so index 4 is the last one. An
            // enum with no descriptions gives an empty list, and a type that is not an enum
            // throws.
            Assert.Equal(5, all.Count);
            Assert.Equal("Control Panel", all[4].Description);
            Assert.Empty(typeof(BitFlags).GetValueAttributes<DescriptionAttribute>());
            Assert.Throws<ArgumentException>(() => typeof(string).GetValueAttributes<DescriptionAttribute>());
        }

        [Fact]
        public void HotKeyIndexIsTheLetter()
        {
            // The index counts letters from 'A': index 0 is KeyId 65, and KeyId 90 is index 25,
            // the "Z" entry. A new instance has -1, and 26 is past the last letter.
            Assert.Equal(65, new HotKeySettings { SelectedKeyIndex = 0 }.KeyId);
            var z = new HotKeySettings { KeyId = 90 };
            Assert.Equal("Z", z.ListKeys[z.SelectedKeyIndex].Name);
            Assert.Equal(-1, new HotKeySettings().SelectedKeyIndex);
            Assert.Throws<ArgumentOutOfRangeException>(() => new HotKeySettings { SelectedKeyIndex = 26 });
        }

        [Fact]
        public void AppSettingsAreReadAndWrittenInTheRunningConfig()
        {
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile; // from App.config
            string before = File.ReadAllText(file);
            try
            {
                // The lowercase key finds the config entry "CuSample" by default, and the call
                // passing false finds it with the exact-case key.
                Assert.Equal("from app.config", AppSettingsHelper.GetAppSetting("cusample"));
                Assert.Equal("from app.config", AppSettingsHelper.GetAppSetting("CuSample", false));
                // A missing key and a null key both give null.
                Assert.Null(AppSettingsHelper.GetAppSetting("CuMissing") ?? AppSettingsHelper.GetAppSetting(null));
                AppSettingsHelper.SetAppSetting("cusample", "changed");
                AppSettingsHelper.SetAppSetting("CuKey", "new", false);
                // read back from the file: this process keeps the settings it read first
                var saved = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
                // Setting "cusample" updated the existing "CuSample" entry instead of adding a
                // second key, and "CuKey" was added as a new key.
                Assert.Equal("CuSample", Assert.Single(saved.AllKeys, k => k.ToLower() == "cusample"));
                Assert.Equal("changed", saved["CuSample"].Value);
                Assert.Equal("new", saved["CuKey"].Value);
            }
            finally
            {
                // The original config text is written back even on failure, so later runs read
                // "from app.config" again.
                File.WriteAllText(file, before);
            }
        }

        /// <summary>
        /// This is the instance target for the weak actions: Hit adds 1 and Add adds n.
        /// </summary>
        sealed class Counter
        {
            public int Sum;
            public void Add(int n) { Sum += n; }
            public void Hit() { Sum++; }
        }

        /// <summary>
        /// This is the static target. The test reads its starting value and checks only the
        /// increase.
        /// </summary>
        static int staticSum;
        static void StaticAdd(int n) { staticSum += n; }
        static void StaticHit() { staticSum++; }

        [Fact]
        public void WeakActionsRunUntilResetOrCollected()
        {
            var counter = new Counter();
            int sum = staticSum;
            var plain = new[] { new WeakAction(counter, counter.Hit), new WeakAction(null, StaticHit) };
            var typed = new[] { new TypedWeakAction<int>(counter, counter.Add), new TypedWeakAction<int>(null, StaticAdd) };
            foreach (var action in plain) action.Execute();
            // Each counter gets 1 from Hit, then 2 and 3 from the two typed calls, and 0 from
            // ExecuteWithDefault, which passes default(int): 1 + 2 + 3 + 0 = 6.
            foreach (var action in typed) { action.ExecuteWithParameter(2); action.Execute((object)3); action.ExecuteWithDefault(); }
            Assert.Equal(6, counter.Sum);
            Assert.Equal(sum + 6, staticSum);
            Assert.True(plain.Concat(typed).All(a => a.IsAlive()) && plain[1].IsStatic() && typed[1].IsStatic() && !typed[0].IsStatic());
            Assert.Same(counter, plain[0].Target);
            Assert.Equal("StaticAdd", typed[1].GetMethodName());
            // Passing a string to an action that takes an int throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => typed[0].Execute("4"));
            foreach (var action in plain) action.Reset();
            foreach (var action in typed) action.Invalidate();
            // After Reset or Invalidate, Execute does nothing: both sums stay at 6 and no action
            // reports itself alive.
            foreach (var action in plain) action.Execute();
            foreach (var action in typed) action.Execute(1);
            Assert.Equal(6, counter.Sum);
            Assert.Equal(sum + 6, staticSum);
            Assert.False(plain.Concat(typed).Any(a => a.IsAlive()));
            WeakAction[] lost = null; // their owner is made and dropped on another thread, then collected
            var thread = new Thread(() => { var c = new Counter(); lost = new[] { new WeakAction(c, c.Hit), new TypedWeakAction<int>(c, c.Add) }; });
            thread.Start();
            thread.Join();
            // Collecting and waiting for finalizers clears the weak references to the dropped
            // Counter before the actions run.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Executing with a collected target does not throw; the actions just report that they
            // are no longer alive.
            foreach (var action in lost) action.Execute();
            Assert.False(lost.Any(a => a.IsAlive()));
        }

        /// <summary>
        /// Both directions of ISerializable go through SerializationHelper, so only [SerializeAs]
        /// properties travel and Plain comes back null. The private constructor is the one
        /// deserialisation calls.
        /// </summary>
        [Serializable]
        sealed class Sample : ISerializable
        {
            [SerializeAs] public string Name { get; set; }
            [SerializeAs(typeof(int))] public int Count { get; set; }
            public string Plain { get; set; }
            public Sample() { }
            Sample(SerializationInfo info, StreamingContext context) { SerializationHelper.DeserializeProperties(info, this); }
            public void GetObjectData(SerializationInfo info, StreamingContext context) { SerializationHelper.SerializeProperties(info, this); }
        }

        [Fact]
        public void MarkedPropertiesRoundTripNullsAreLeftOutAndTheBinderRefusesForeignTypes()
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, new Sample { Name = "n", Count = 3, Plain = "p" });
            stream.Position = 0;
            var back = (Sample)new BinaryFormatter().Deserialize(stream);
            Assert.Equal("n", back.Name);
            Assert.Equal(3, back.Count);
            Assert.Null(back.Plain);
            var info = new SerializationInfo(typeof(Sample), new FormatterConverter());
            SerializationHelper.SerializeProperties(info, new Sample { Count = 2 });
            // The null Name is left out, so only Count is written and MemberCount is 1.
            Assert.Equal(1, info.MemberCount);
            Assert.Equal(2, info.GetInt32("Count"));
            stream.Position = 0; // BinarySerializer's binder takes only the library's own types
            Assert.Throws<SerializationException>(() => BinarySerializer.CreateFormatter().Deserialize(stream));
        }
    }
}
