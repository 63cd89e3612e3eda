/*
 * Static helpers for shell actions and file dialogs: ending the explorer process, showing a path
 * in Explorer with it selected, and showing single-file, multi-file, folder-picking and
 * folder-browser dialogs. Each dialog method returns null when the user cancels, otherwise the
 * chosen path or paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using FileDialogs;
using System.Windows.Forms;
using System.IO;

namespace SystemDialogs
{
	public class DialogHelper
	{
		/// <summary>
		/// 杀死窗口进程
		/// </summary>
		public static void KillNamedProcess()
		{
			// Matches the exact process name without ".exe" and ends only the first match; other
			// explorer instances keep running.
			var proc = Process.GetProcesses().FirstOrDefault(p => p.ProcessName == "explorer");
			if (proc != null)
			{
				proc.Kill();
			}
		}
		/// <summary>
		/// 打开指定文件所在路径，并选中
		/// </summary>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public static bool OpenPath(string filePath)
		{
			// 是否成功
			var isSuccess = File.Exists(filePath) || Directory.Exists(filePath);
			//打开文件或文件夹所在路径
			try
			{
				// Explorer is started only for an existing file or folder; otherwise false is
				// returned without launching anything.
				if (isSuccess)
				{
					// "/select," makes Explorer open the parent folder with the item highlighted;
					// the quotes keep a path with spaces as one argument.
					Process.Start("explorer", "/select,\"" + filePath + "\"");
				}
			}
			catch (Exception)
			{
				// A failed start becomes false instead of an exception.
				isSuccess = false;
			}
			return isSuccess;
		}
		/// <summary>
		/// 选择单个文件
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static string ShowOpenFileDialog(string fileName)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			// With DereferenceLinks off, picking a shortcut returns the shortcut's own path, not
			// its target.
			fileDialog.DereferenceLinks = false;
			fileDialog.FileName = fileName;
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				fileName = fileDialog.FileName;
			}
			else
			{
				fileName = null;
			}
			return fileName;
		}

		/// <summary>
		/// 选择文件
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		public static List<string> ShowMultiFileDialog(string fileName = null)
		{
			OpenFileDialog fileDialog = new OpenFileDialog();
			fileDialog.DereferenceLinks = false;
			fileDialog.FileName = fileName;
			fileDialog.Multiselect = true;
			var fResult = fileDialog.ShowDialog();
			List<string> fileNames = null;
			if (fResult == DialogResult.OK)
			{
				// The null-conditional yields a null list if FileNames is null.
				fileNames = fileDialog.FileNames?.ToList();
			}
			return fileNames;
		}

		/// <summary>
		/// 选择文件
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static List<string> ShowCommonOpenDialog(string path = null)
		{
			var fileDialog = new VistaOpenFileDialog();
			// Folder picking with multi-select lets the user return several folders in one list.
			fileDialog.SetPickFolders(true);
			fileDialog.SetMultiSelect(true);
			fileDialog.Path = path;
			var fResult = fileDialog.ShowDialog(null);
			List<string> fileNames = null;
			if (fResult == DialogResult.OK)
			{
				fileNames = fileDialog.GetSelectedPaths();
			}
			return fileNames;
		}

		/// <summary>
		/// 选择文件夹
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public static string ShowFolderDialog(string path = null)
		{
			FolderBrowserDialog folderDialog = new FolderBrowserDialog();//提示的文字
			folderDialog.Description = "请选择文件路径";
			folderDialog.SelectedPath = path;
			if (folderDialog.ShowDialog() == DialogResult.OK)
			{
				path = folderDialog.SelectedPath;
			}
			else
			{
				path = null;
			}
			return path;
		}
	}
}
