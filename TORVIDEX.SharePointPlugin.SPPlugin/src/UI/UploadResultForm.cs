/*
 * Fills a two-column list from the upload results given to the constructor and localizes its
 * texts. Sorting is handed to one sorter object that lives as long as the form. OK is both the
 * accept and the cancel button, so Enter and Esc both close the form with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// Lists the result of each file of an upload; failed files are shown in red. A click on a
    /// column header sorts by it, a second click reverses the order.
    /// </summary>
    public class UploadResultForm : TorvidexBaseForm
    {
        private ListView ListView_Result;
        private ColumnHeader ColumnHeader_File;
        private ColumnHeader ColumnHeader_Result;
        private Button Button_OK;
        /// <summary>
        /// Kept for the form's lifetime and reused on every header click, so whatever it remembers
        /// of the previous click carries over to the next.
        /// </summary>
        private ListViewColumnSorter ColumnSorter = new ListViewColumnSorter();

        public UploadResultForm(List<UploadResultInformation> uploadResultInfoList)
        {
            SPWriteLog.Instance.Debug("Start");
            InitializeComponent();
            this.Text = TorvidexLoc.Instance.Loc("Upload results");
            this.ColumnHeader_File.Text = TorvidexLoc.Instance.Loc("File");
            this.ColumnHeader_Result.Text = TorvidexLoc.Instance.Loc("Result");
            this.Button_OK.Text = TorvidexLoc.Instance.Loc("OK");
            foreach (UploadResultInformation info in uploadResultInfoList)
            {
                // The item text fills the File column and the one sub-item fills the Result
                // column. Rows keep the input order until a header is clicked.
                ListViewItem item = this.ListView_Result.Items.Add(info.UploadFileFullPath);
                item.SubItems.Add(info.ErrorMessage);
                if (!info.IsFileUploadCompleted)
                {
                    item.ForeColor = Color.Red;
                }
            }

            // Runs after the loop so that each column fits its longest path or message.
            this.ListView_Result.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);
            this.ListView_Result.ColumnClick += new ColumnClickEventHandler(Event_ListViewResult_ColumnClick);
            SetR2LOrL2R(TorvidexLoc.localeID);
            SPWriteLog.Instance.Debug("End");
        }

        private void Event_ListViewResult_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            SPWriteLog.Instance.Debug("Call");
            // The index comes from the event: 0 is File and 1 is Result.
            this.ColumnSorter.CurrentColumn = e.Column;
            // On the first click the setter sorts by itself, because the sorter changes from null.
            // On later clicks it is the same object, so the setter does nothing and only the
            // explicit Sort() reorders the rows.
            this.ListView_Result.ListViewItemSorter = this.ColumnSorter;
            this.ListView_Result.Sort();
        }

        #region Windows フォーム デザイナーで生成されたコード
        private void InitializeComponent()
        {
            this.ListView_Result = new ListView();
            this.ColumnHeader_File = new ColumnHeader();
            this.ColumnHeader_Result = new ColumnHeader();
            this.Button_OK = new Button();
            this.SuspendLayout();
            this.ListView_Result.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ListView_Result.Columns.AddRange(new ColumnHeader[] { this.ColumnHeader_File, this.ColumnHeader_Result });
            this.ListView_Result.FullRowSelect = true;
            this.ListView_Result.Location = new Point(12, 12);
            this.ListView_Result.Name = "ListView_Result";
            this.ListView_Result.Size = new Size(476, 240);
            this.ListView_Result.TabIndex = 1;
            this.ListView_Result.View = View.Details;
            this.Button_OK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Button_OK.DialogResult = DialogResult.OK;
            this.Button_OK.Location = new Point(413, 260);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new Size(75, 23);
            this.Button_OK.TabIndex = 0;
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_OK;
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(500, 295);
            this.Controls.Add(this.ListView_Result);
            this.Controls.Add(this.Button_OK);
            this.MinimizeBox = false;
            this.Name = "UploadResultForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
