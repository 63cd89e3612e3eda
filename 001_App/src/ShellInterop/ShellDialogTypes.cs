using System;
using System.Runtime.InteropServices;

namespace ShellInterop
{
    /// <summary>
    /// CLSID_FileOpenDialog; creating it gives the shell's Vista-style open dialog.
    /// </summary>
    [ComImport]
    [Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7")]
    [ClassInterface(ClassInterfaceType.None)]
    internal class FileOpenDialogCoClass
    {
    }

    /// <summary>
    /// IFileOpenDialog: IModalWindow, then IFileDialog, then its own two methods, in the SDK's
    /// vtable order, which calls depend on. Show keeps its HRESULT so a cancel can be told apart.
    /// </summary>
    [ComImport]
    [Guid("d57c7288-d4ad-4768-be02-9d969532d960")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileDialogNative
    {
        [PreserveSig]
        uint Show([In] IntPtr parent);
        void SetFileTypes([In] uint count, [In] IntPtr filterSpec);
        void SetFileTypeIndex([In] uint index);
        void GetFileTypeIndex(out uint index);
        void Advise([In] IntPtr events, out uint cookie);
        void Unadvise([In] uint cookie);
        void SetOptions([In] ShellNative.FileDialogOptions options);
        void GetOptions(out ShellNative.FileDialogOptions options);
        void SetDefaultFolder([In] IShellItemNative item);
        void SetFolder([In] IShellItemNative item);
        void GetFolder(out IShellItemNative item);
        void GetCurrentSelection(out IShellItemNative item);
        void SetFileName([In, MarshalAs(UnmanagedType.LPWStr)] string name);
        void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string name);
        void SetTitle([In, MarshalAs(UnmanagedType.LPWStr)] string title);
        void SetOkButtonLabel([In, MarshalAs(UnmanagedType.LPWStr)] string text);
        void SetFileNameLabel([In, MarshalAs(UnmanagedType.LPWStr)] string label);
        void GetResult(out IShellItemNative item);
        void AddPlace([In] IShellItemNative item, [In] int placement);
        void SetDefaultExtension([In, MarshalAs(UnmanagedType.LPWStr)] string extension);
        void Close([In] int hr);
        void SetClientGuid([In] ref Guid guid);
        void ClearClientData();
        void SetFilter([In] IntPtr filter);
        void GetResults(out IShellItemArray items);
        void GetSelectedItems(out IShellItemArray items);
    }

    /// <summary>
    /// IShellItem in the SDK's vtable order. GetDisplayName keeps its HRESULT; the string it
    /// gives is allocated with CoTaskMemAlloc and freed by the caller.
    /// </summary>
    [ComImport]
    [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IShellItemNative
    {
        void BindToHandler([In] IntPtr bindContext, [In] ref Guid handler, [In] ref Guid riid, out IntPtr result);
        void GetParent(out IShellItemNative parent);
        [PreserveSig]
        int GetDisplayName([In] ShellNative.ShellItemDisplayType nameForm, out IntPtr name);
        void GetAttributes([In] uint mask, out uint attributes);
        void Compare([In] IShellItemNative other, [In] uint hint, out int order);
    }

    /// <summary>
    /// IShellItemArray in the SDK's vtable order.
    /// </summary>
    [ComImport]
    [Guid("B63EA76D-1F85-456F-A19C-48159EFA858B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellItemArray
    {
        void BindToHandler([In] IntPtr bindContext, [In] ref Guid handler, [In] ref Guid riid, out IntPtr result);
        void GetPropertyStore([In] int flags, [In] ref Guid riid, out IntPtr result);
        void GetPropertyDescriptionList([In] IntPtr keyType, [In] ref Guid riid, out IntPtr result);
        void GetAttributes([In] int attributeFlags, [In] uint mask, out uint attributes);
        void GetCount(out uint count);
        void GetItemAt([In] uint index, out IShellItemNative item);
        void EnumItems(out IntPtr items);
    }
}
