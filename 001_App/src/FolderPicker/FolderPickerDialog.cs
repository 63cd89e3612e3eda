/*
 * Component that shows the shell's folder picker through the COM interfaces declared in its
 * interop partial. ShowDialog starts in the folder held by selectedFolder when that path resolves,
 * and it limits the dialog to file-system folders. On OK it replaces selectedFolder with the
 * picked item's file-system path; Cancel and Abort leave the field unchanged. FileDialogTypeEditor
 * sets and reads it this way from the property grid.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Editors;
using ShellInterop;

namespace FolderPicker
{
    /// <summary>
    /// 提供一个Vista样式的选择文件夹对话框
    /// </summary>
    [Editor(typeof(FileDialogTypeEditor), typeof(UITypeEditor))]
    [Description("提供一个Vista样式的选择文件对话框")]
    public partial class FolderPickerDialog : Component
    {
        /// <summary>
        /// 当前选定文件夹路径
        /// </summary>
        private string selectedFolder;

        /// <summary>
        /// These private imports mirror ShellNative's but return this class's own IShellItem type,
        /// which the interop partial declares.
        /// </summary>
        [DllImport("shell32.dll", EntryPoint = "SHILCreateFromPath")]
        private static extern int SHILCreateFromPath([MarshalAs(UnmanagedType.LPWStr)] string path, out IntPtr pidl, ref uint attributes);

        [DllImport("shell32.dll", EntryPoint = "SHCreateShellItem")]
        private static extern int SHCreateShellItem(IntPtr parentPidl, IntPtr parentFolder, IntPtr pidl, out IShellItem item);

        [DllImport("User32.dll", EntryPoint = "GetActiveWindow")]
        private static extern IntPtr GetActiveWindow();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FolderPickerDialog()
        {
        }

        /// <summary>
        /// 当前选定文件夹路径
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public string GetSelectedFolder()
        {
            return selectedFolder;
        }

        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public void SetSelectedFolder(string value)
        {
            selectedFolder = value;
        }

        /// <summary>
        /// 弹出Vista样式的选择文件夹对话框
        /// </summary>
        /// <param name="owner">用于显示对话框的顶级窗口</param>
        /// <returns>如果用户单击“打开”按钮则返回OK，取消则返回Cancel，出错则返回Abort</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DialogResult ShowDialog(IWin32Window owner = null)
        {
            IntPtr ownerHandle = (owner != null) ? owner.Handle : GetActiveWindow();
            IFileOpenDialog fileOpenDialog = (IFileOpenDialog)new FileOpenDialogCoClass();
            try
            {
                IShellItem shellItem;
                // An empty or unresolvable folder is skipped, and the dialog opens on its default
                // location.
                if (!string.IsNullOrEmpty(this.GetSelectedFolder()))
                {
                    IntPtr pidl;
                    uint attributes = 0U;
                    if (FolderPickerDialog.SHILCreateFromPath(this.GetSelectedFolder(), out pidl, ref attributes) == 0)
                    {
                        if (FolderPickerDialog.SHCreateShellItem(IntPtr.Zero, IntPtr.Zero, pidl, out shellItem) == 0)
                        {
                            fileOpenDialog.SetFolder(shellItem);
                        }
                        // The ID list is COM task memory and is freed whether or not the shell
                        // item was created.
                        Marshal.FreeCoTaskMem(pidl);
                    }
                }
                // FOS_FORCEFILESYSTEM limits the choice to file-system items, which matches the
                // FileSystemPath name read after OK.
                fileOpenDialog.SetOptions(ShellNative.FileDialogOptions.FOS_PICKFOLDERS | ShellNative.FileDialogOptions.FOS_FORCEFILESYSTEM);
                uint hr = fileOpenDialog.Show(ownerHandle);
                // Same cancel HRESULT as in VistaOpenFileDialog; any other nonzero code maps to
                // Abort.
                if (hr == 2147943623U)
                {
                    return DialogResult.Cancel;
                }
                if (hr != 0U)
                {
                    return DialogResult.Abort;
                }
                string path;
                // shellItem is reused for the chosen result; without PreserveSig, a failing
                // GetResult or GetDisplayName throws instead of returning a code.
                fileOpenDialog.GetResult(out shellItem);
                shellItem.GetDisplayName(ShellNative.ShellItemDisplayType.FileSystemPath, out path);
                this.SetSelectedFolder(path);
                return DialogResult.OK;
            }
            finally
            {
                // The release runs on every return, including Cancel and Abort.
                Marshal.ReleaseComObject(fileOpenDialog);
            }
        }
    }
}
