/*
 * Shows the shell's common open dialog through COM so the user can pick one or more files or
 * folders. ShowDialog uses Path to choose a starting folder, then clears Path and the
 * selected-path list. It builds option flags from the MultiSelect and PickFolders switches through
 * BuildOptions and shows the dialog. On success it fills the list with each item's parsing name
 * from GetItemPath and copies the first one back into Path. Callers set the switches and an
 * optional Path first, then read the results after ShowDialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ShellInterop;
using Editors;

namespace FileDialogs
{
    /// <summary>
    /// 提供一个Vista样式的选择文件对话框
    /// </summary>
    [Editor(typeof(FileDialogTypeEditor), typeof(UITypeEditor))]
    [Description("提供一个Vista样式的选择文件对话框")]
    public class VistaOpenFileDialog : Component
    {
        /// <summary>
        /// 是否允许多选
        /// </summary>
        private bool multiSelect;

        /// <summary>
        /// 是否选择文件夹
        /// </summary>
        private bool pickFolders;

        /// <summary>
        /// 当前第一个选定文件（夹）路径
        /// </summary>
        private string path;

        /// <summary>
        /// 当前选定所有文件（夹）的路径
        /// </summary>
        private List<string> selectedPaths;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VistaOpenFileDialog()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public bool GetMultiSelect()
        {
            return multiSelect;
        }

        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public void SetMultiSelect(bool value)
        {
            multiSelect = value;
        }

        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetPickFolders()
        {
            return pickFolders;
        }

        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPickFolders(bool value)
        {
            pickFolders = value;
        }

        /// <summary>
        /// 当前第一个选定文件（夹）路径
        /// </summary>
        public string Path
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return path;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                path = value;
            }
        }

        /// <summary>
        /// 当前选定所有文件（夹）的路径
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public List<string> GetSelectedPaths()
        {
            return selectedPaths;
        }

        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSelectedPaths(List<string> value)
        {
            selectedPaths = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ShellNative.FileDialogOptions BuildOptions()
        {
            // FOS_NOTESTFILECREATE is set every time; with MultiSelect and PickFolders both true
            // the result is 0x10000 | 0x200 | 0x20 = 0x10220.
            ShellNative.FileDialogOptions fos = ShellNative.FileDialogOptions.FOS_NOTESTFILECREATE;
            if (GetMultiSelect())
            {
                fos |= ShellNative.FileDialogOptions.FOS_ALLOWMULTISELECT;
            }
            if (GetPickFolders())
            {
                fos |= ShellNative.FileDialogOptions.FOS_PICKFOLDERS;
            }
            return fos;
        }

        /// <summary>
        /// 弹出Vista样式的选择文件对话框
        /// </summary>
        /// <param name="owner">用于显示对话框的顶级窗口</param>
        /// <returns>如果用户单击“打开”按钮则返回OK，取消则返回Cancel，出错则返回Abort</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult ShowDialog(IWin32Window owner = null)
        {
            // With no owner, the calling thread's active window becomes the parent, so the dialog
            // is modal to it.
            IntPtr ownerHandle = (owner != null) ? owner.Handle : ShellNative.GetActiveWindow();
            IFileDialogNative fileOpenDialog = (IFileDialogNative)new FileOpenDialogCoClass();
            try
            {
                // A path that cannot be turned into a shell item is ignored, and the dialog opens
                // on its default folder.
                if (!string.IsNullOrEmpty(Path))
                {
                    IntPtr pidl;
                    uint attributes = 0U;
                    if (ShellNative.SHILCreateFromPath(Path, out pidl, ref attributes) == 0)
                    {
                        IShellItemNative shellItem;
                        if (ShellNative.SHCreateShellItem(IntPtr.Zero, IntPtr.Zero, pidl, out shellItem) == 0)
                        {
                            fileOpenDialog.SetFolder(shellItem);
                        }
                        // The ID list from SHILCreateFromPath is COM task memory and is freed here
                        // whether or not the shell item was created.
                        Marshal.FreeCoTaskMem(pidl);
                    }
                }
                // Results are cleared before the dialog is shown, so after Cancel or Abort both
                // Path and GetSelectedPaths() are null rather than the previous selection.
                Path = null;
                SetSelectedPaths(null);
                ShellNative.FileDialogOptions options = BuildOptions();
                fileOpenDialog.SetOptions(options);
                uint hr = fileOpenDialog.Show(ownerHandle);
                // This HRESULT is the one the code maps to a user cancel; any other nonzero code
                // counts as a failure.
                if (hr == 2147943623U)
                {
                    return DialogResult.Cancel;
                }
                if (hr != 0U)
                {
                    return DialogResult.Abort;
                }
                IShellItemArray shellItemArray;
                fileOpenDialog.GetResults(out shellItemArray);
                uint count;
                shellItemArray.GetCount(out count);
                List<string> list = new List<string>();
                // An item whose display name cannot be read is added as null, so entries in the
                // list may be null.
                for (int i = 0; i < count; i++)
                {
                    IShellItemNative item;
                    shellItemArray.GetItemAt((uint)i, out item);
                    list.Add(VistaOpenFileDialog.GetItemPath(item));
                }
                SetSelectedPaths(list);
                // Path stays null when the result array is empty.
                if (GetSelectedPaths().Count > 0)
                {
                    Path = GetSelectedPaths()[0];
                }
                return DialogResult.OK;
            }
            finally
            {
                // The dialog COM object is released on every exit, including the early Cancel and
                // Abort returns.
                Marshal.ReleaseComObject(fileOpenDialog);
            }
        }

        /// <summary>
        /// Returns the item's desktop-absolute parsing name, or null when GetDisplayName fails or
        /// returns no pointer. The native string is copied into a managed string before its COM
        /// buffer is freed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetItemPath(IShellItemNative item)
        {
            string result = null;
            IntPtr namePtr = IntPtr.Zero;

            ShellNative.ShellItemDisplayType nameForParsing = ShellNative.ShellItemDisplayType.DesktopAbsoluteParsing;

            if (item.GetDisplayName(nameForParsing, out namePtr) == 0 && namePtr != IntPtr.Zero)
            {
                result = Marshal.PtrToStringAuto(namePtr);
                Marshal.FreeCoTaskMem(namePtr);
            }
            return result;
        }
    }
}
