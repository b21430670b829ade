/*
 * Fills a checkable list once from the folder's training files and, after the dialog closes, hands
 * back the checked names, the folder and the typed name through GetFiles; the buttons'
 * DialogResult values end the dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace XTAutoScan
{
	/// <summary>
	/// Lists the training sets (*.pxp base names) of a folder for multi-selection and asks for the
	/// name of the combined set.
	/// </summary>
	public class AutoScanCombineTrainingFiles : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckedListBox checkedListBoxFiles;
		private System.Windows.Forms.TextBox textBoxNewName;
		private System.Windows.Forms.Label labelNewName;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Kept as given, with no trailing separator; GetFiles adds the backslash.
		/// </summary>
		private string TrainingPath;

		public AutoScanCombineTrainingFiles(string trainingPath)
		{
			InitializeComponent();
			TrainingPath = trainingPath;
			// A missing folder leaves the list empty, so GetFiles can then only return false.
			if (Directory.Exists(trainingPath))
			{
				foreach (string f in Directory.GetFiles(trainingPath, "*" + XTAutoScanSetting.PIXEXT))
				{
					checkedListBoxFiles.Items.Add(Path.GetFileNameWithoutExtension(f));
				}
			}
		}

		private void InitializeComponent()
		{
			this.checkedListBoxFiles = new System.Windows.Forms.CheckedListBox();
			this.textBoxNewName = new System.Windows.Forms.TextBox();
			this.labelNewName = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.checkedListBoxFiles.CheckOnClick = true;
			this.checkedListBoxFiles.Location = new System.Drawing.Point(8, 8);
			this.checkedListBoxFiles.Name = "checkedListBoxFiles";
			this.checkedListBoxFiles.Size = new System.Drawing.Size(264, 154);
			this.labelNewName.Location = new System.Drawing.Point(8, 172);
			this.labelNewName.Name = "labelNewName";
			this.labelNewName.Size = new System.Drawing.Size(96, 20);
			this.labelNewName.Text = "New file name:";
			this.textBoxNewName.Location = new System.Drawing.Point(104, 170);
			this.textBoxNewName.Name = "textBoxNewName";
			this.textBoxNewName.Size = new System.Drawing.Size(168, 20);
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(116, 200);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Text = "Combine";
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(197, 200);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Text = "Cancel";
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(280, 232);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.checkedListBoxFiles, this.labelNewName, this.textBoxNewName, this.buttonOK, this.buttonCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "AutoScanCombineTrainingFiles";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Combine Training Files";
		}

		/// <summary>
		/// True when the dialog was confirmed with at least two training sets checked and a new
		/// name. The names carry no extension and the folder ends in a backslash.
		/// </summary>
		public bool GetFiles(out string newName, out string folder, out string[] names)
		{
			// An extension typed with the name is dropped: "mix.pxp" gives "mix"; a blank entry
			// gives "".
			newName = Path.GetFileNameWithoutExtension(textBoxNewName.Text.Trim());
			folder = TrainingPath + "\\";
			names = new string[checkedListBoxFiles.CheckedItems.Count];
			checkedListBoxFiles.CheckedItems.CopyTo(names, 0);
			return DialogResult == DialogResult.OK && names.Length >= 2 && newName.Length > 0;
		}
	}
}
