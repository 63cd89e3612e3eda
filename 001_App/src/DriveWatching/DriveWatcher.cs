/*
 * Turns device-change window messages into drive events. Each message given to HandleWindowMessage
 * is filtered by message number and wParam, then OnDeviceChange checks the broadcast header in
 * lParam. It builds one DriveChangedEventArgs holding a drive string formatted from the volume
 * unit mask, and raises DriveChanged followed by DriveArrived or DriveRemoved. The nested structs
 * give the native layouts that lParam is read through.
 */
namespace DriveWatching {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using DriveEvents;
    using DriveNotifications;

    public class DriveWatcher {
        public event EventHandler<DriveChangedEventArgs> DriveArrived;

        public event EventHandler<DriveChangedEventArgs> DriveRemoved;

        /// <summary>
        /// Raised first for every accepted message, arrival or removal, with the same args object
        /// that DriveArrived or DriveRemoved then receives.
        /// </summary>
        public event EventHandler<DriveChangedEventArgs> DriveChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntPtr HandleWindowMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            // Only message 537 is examined: wParam 32768 maps to Arrived, 32772 to Removed, and
            // other values are ignored. The method always returns zero and leaves handled
            // untouched.
            if (msg == 537) {
                switch (wParam.ToInt32()) {
                    case 32768:
                        OnDeviceChange(lParam, DriveChange.Arrived);
                        break;
                    case 32772:
                        OnDeviceChange(lParam, DriveChange.Removed);
                        break;
                }
            }

            return IntPtr.Zero;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDeviceChange(IntPtr lParam, DriveChange change) {
            // Reads the uint at byte offset 4, which lines up with DeviceType in
            // DeviceBroadcastVolume. Messages whose type is not 2 raise no event, so GetDrive only
            // reads lParam as a volume record after this check passes.
            if (Marshal.ReadInt32(lParam, 4) == 2) {
                DriveChangedEventArgs args = new DriveChangedEventArgs(GetDrive(lParam), change);
                if (DriveChanged != null) {
                    DriveChanged(this, args);
                }

                switch (change) {
                    // HandleWindowMessage only passes Arrived or Removed, so None is never reached
                    // from there.
                    case DriveChange.None:
                        break;
                    case DriveChange.Arrived:
                        if (DriveArrived != null) {
                            DriveArrived(this, args);
                        }

                        break;
                    case DriveChange.Removed:
                        if (DriveRemoved != null) {
                            DriveRemoved(this, args);
                        }

                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDrive(IntPtr lParam) {
            // The whole volume record is copied out of lParam and only UnitMask is kept. A format
            // string from the string table decides how the letter is presented.
            char letter = DriveLetterFromMask(((DeviceBroadcastVolume)Marshal.PtrToStructure(lParam, typeof(DeviceBroadcastVolume))).UnitMask);
            return string.Format(Strings2.StringTable.GetString(10834), letter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static char DriveLetterFromMask(uint mask) {
            if (mask == 0) {
                return '?';
            }

            // Shifts until the mask is empty, which gives the index of the highest set bit. Mask 4
            // (binary 100) becomes 2, then 1, then 0, giving index 2, while mask 1 gives index 0.
            // When several bits are set, only the highest counts.
            int index = 0;
            uint rest = mask >> 1;
            while (rest != 0) {
                rest >>= 1;
                index++;
            }

            // The index picks a character from a string-table entry, and an index past its end
            // falls back to '?'.
            if (index < Strings2.StringTable.GetString(10848).Length) {
                return Strings2.StringTable.GetString(10848)[index];
            }

            return '?';
        }

        public class WatcherHelper {
        }

        public struct NativeIconInfo {
            public uint Size;
            public IntPtr Handle;
            [MarshalAs(UnmanagedType.Bool)]
            public bool Active;
        }

        /// <summary>
        /// Pair and Pointer share offset zero, so the same bytes read either as two 32-bit values
        /// or as one pointer-sized value.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct PointerOrOffset {
            [FieldOffset(0)]
            public OffsetPair Pair;
            [FieldOffset(0)]
            public IntPtr Pointer;
        }

        public struct OffsetPair {
            public uint Offset;
            public uint OffsetHigh;
        }

        /// <summary>
        /// Field order matters: OnDeviceChange reads DeviceType directly at offset 4, and GetDrive
        /// marshals this struct to get UnitMask.
        /// </summary>
        public struct DeviceBroadcastVolume {
            public uint Size;
            public uint DeviceType;
            public uint Reserved;
            public uint UnitMask;
            public ushort Flags;
        }

        public struct DeviceBroadcastMessage {
            public uint Size;
            public uint DeviceType;
            public PointerOrOffset Payload;
            public IntPtr Extra;
        }
    }
}
