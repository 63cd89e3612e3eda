/*
 * Property-grid editor that opens a modal FolderPickerDialog. The current value, formatted through
 * a string-table entry, sets the starting folder, and the picked folder replaces the value only
 * when the user confirms.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using FolderPicker;

namespace Editors
{
    /// <summary>
    /// 在属性窗口中弹出选择文件夹对话框的编辑器
    /// </summary>
    public class FileDialogTypeEditor : UITypeEditor
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            FolderPickerDialog folderPicker = new FolderPickerDialog();

            // With a null value the picker gets no folder and opens on its default location.
            if (value != null)
            {
                folderPicker.SetSelectedFolder(string.Format(Strings2.StringTable.GetString(4232), value));
            }

            if (folderPicker.ShowDialog(null) == DialogResult.OK)
            {
                return folderPicker.GetSelectedFolder();
            }
            // On Cancel or Abort the old value is returned unchanged, so the property keeps what
            // it had.
            return value;
        }
    }
}
