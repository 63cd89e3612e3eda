/*
 * Private COM interface declarations that FolderPickerDialog uses to drive the shell's open dialog
 * and read the chosen item's name. Only a few methods are called, but every slot is declared in
 * order because COM dispatches by vtable position. Removing or reordering a line would send calls
 * to the wrong method.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ShellInterop;

namespace FolderPicker
{
    public partial class FolderPickerDialog
    {
        [ComImport]
        [Guid("42f85136-db7e-439c-85f1-e4075d135fc8")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileOpenDialog
        {
            /// <summary>
            /// PreserveSig returns the raw HRESULT, so ShowDialog can tell a cancel from a failure;
            /// the other methods turn a failing HRESULT into an exception.
            /// </summary>
            [MethodImpl(MethodImplOptions.PreserveSig)]
            uint Show([In] IntPtr parent);
            void SetFileTypes();
            void SetFileTypeIndex([In] uint index);
            void GetFileTypeIndex(out uint index);
            void Advise();
            void Unadvise();
            void SetOptions([In] ShellNative.FileDialogOptions options);
            void GetOptions(out ShellNative.FileDialogOptions options);
            void SetDefaultFolder(IShellItem item);
            void SetFolder(IShellItem item);
            void GetFolder(out IShellItem item);
            void GetCurrentSelection(out IShellItem item);
            void SetFileName([In][MarshalAs(UnmanagedType.LPWStr)] string name);
            void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string name);
            void SetTitle([In][MarshalAs(UnmanagedType.LPWStr)] string title);
            void SetOkButtonLabel([In][MarshalAs(UnmanagedType.LPWStr)] string text);
            void SetFileNameLabel([In][MarshalAs(UnmanagedType.LPWStr)] string label);
            void GetResult(out IShellItem item);
            void AddPlace(IShellItem item, int placement);
            void SetDefaultExtension([In][MarshalAs(UnmanagedType.LPWStr)] string extension);
            void Close(int hr);
            void SetClientGuid();
            void ClearClientData();
            void SetFilter([MarshalAs(UnmanagedType.Interface)] IntPtr filter);
            /// <summary>
            /// Results here come back as raw interface pointers; FolderPickerDialog calls only
            /// GetResult.
            /// </summary>
            void GetResults([MarshalAs(UnmanagedType.Interface)] out IntPtr items);
            void GetSelectedItems([MarshalAs(UnmanagedType.Interface)] out IntPtr items);
        }

        [ComImport]
        [Guid("43826D1E-E718-42EE-BC55-A1E261C37BFE")]
        [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItem
        {
            /// <summary>
            /// The parameterless declarations on this interface only hold vtable slots;
            /// FolderPickerDialog calls only GetDisplayName here.
            /// </summary>
            void BindToHandler();
            void GetParent();
            void GetDisplayName([In] ShellNative.ShellItemDisplayType nameForm, [MarshalAs(UnmanagedType.LPWStr)] out string name);
            void GetAttributes();
            void Compare();
        }
    }
}
