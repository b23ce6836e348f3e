/*
 * Base class for the wizard panels. It holds the owning SettingWizardForm for its subclasses and
 * fills a metadata ListView from a list of SharePoint field information. It also rebuilds that
 * list from the file-upload setting saved for the form's GUID:
 * GetFieldInfoListFromFileUploadSetting picks the saved or default content type, marks it selected
 * and copies saved values into its fields, and RefreshListViewFromFieldInfoList then shows one row
 * per visible field. ChangeDisplayWizard fixes the order in which subclasses update on every page
 * switch, while initialization, saving and button checks are left to each subclass.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using System.Collections.Generic;
using TORVIDEX.SharePointPlugin.SPPlugin.ApplicationSetting;
using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    internal abstract class AbstractChangeWizardDisplay : IChangeWizardDisplay
    {
        /// <summary>
        /// Nothing in this class sets it, so subclasses must set it before a User field is listed
        /// or GetFieldInfoListFromFileUploadSetting runs, since both read it.
        /// </summary>
        protected SettingWizardForm Form { get; set; }

        /// <summary>
        /// ListViewに設定する文字列をエスケープします
        /// </summary>
        /// <param name="input">エスケープ対象の文字列</param>
        /// <returns>エスケープした文字列</returns>
        private string EscapeListViewItemText(string input)
        {
            SPWriteLog.Instance.Debug("Start");
            // Input must not be null. Text over 255 characters is cut to its first 255 and gets
            // '...' appended, so a 300-character value becomes 258 characters long.
            string result = input;

            // ListView に設定できる文字列の長さが255文字らしいので、それを超える場合は...にしちゃいます
            if (input.Length > 255)
            {
                result = input.Substring(0, 255) + "...";
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        /// <summary>
        /// 指定されたフィールド情報リストからListView項目を生成します
        /// </summary>
        /// <param name="listView">項目を生成するメタデータListView</param>
        /// <param name="fieldinfoList">項目を作成するFieldInfoリスト</param>
        protected void RefreshListViewFromFieldInfoList(ListView listView,
            List<FieldInformation> fieldinfoList)
        {
            SPWriteLog.Instance.Debug("Start");
            // A null list returns before clearing, so the rows already shown stay; an empty list
            // clears the view.
            if (null == fieldinfoList)
            {
                SPWriteLog.Instance.Debug("fieldinfoList is null");
                SPWriteLog.Instance.Debug("End");
                return;
            }

            listView.Items.Clear();
            foreach (FieldInformation info in fieldinfoList)
            {
                // RO、非表示の項目は表示しない
                if (info.ReadOnly == "TRUE" || info.Hidden == "TRUE")
                {
                    continue;
                }

                // The content type field is never listed, even when it is visible and editable.
                if (info.FieldName == "ContentType")
                {
                    continue;
                }

                // Each row has four columns: display name, required Yes/No, value formatted by
                // type, and description; each branch below adds exactly one value sub-item.
                ListViewItem item = listView.Items.Add(EscapeListViewItemText(info.DisplayName));

                // Flags match only the exact string "TRUE"; "True" or anything else counts as
                // false.
                bool required = (info.Required == "TRUE");
                item.SubItems.Add((required) ? TorvidexLoc.Instance.Loc("Yes") : TorvidexLoc.Instance.Loc("No"));

                if (info.Type == FieldType.Boolean.ToString())
                {
                    item.SubItems.Add((info.FieldValue == "1")
                        ? TorvidexLoc.Instance.Loc("Yes")
                        : TorvidexLoc.Instance.Loc("No"));
                }
                else if (info.Type == FieldType.Choice.ToString())
                {
                    string choiceValue = string.Empty;
                    // Example: ';#Red;#Blue;#' becomes 'Red\nBlue' after the replace and trim, and
                    // is shown as 'Red; Blue'.
                    choiceValue = info.FieldValue.Replace(";#", "\n").Trim(new char[] { '\n' }).Replace("\n", "; ");

                    item.SubItems.Add(EscapeListViewItemText(choiceValue));
                }
                else if (info.Type == FieldType.Computed.ToString())
                {
                    item.SubItems.Add(EscapeListViewItemText(info.FieldValue));
                }
                else if (info.Type == FieldType.Number.ToString())
                {
                    // Assumes every field of type Number is a TypeNumberInfo.
                    if (((TypeNumberInfo)info).Percentage == "TRUE")
                    {
                        double fraction = 0;
                        string display =
                            info.FieldValue; // パースに失敗した場合を考えて、ここでいったんfieldvalueで初期化

                        // Parsing uses the current culture: '0.25' shows as '25%', and a value
                        // that does not parse is shown as stored, without '%'.
                        if (Double.TryParse(info.FieldValue, out fraction))
                        {
                            display = (fraction * 100).ToString() + "%";
                        }

                        item.SubItems.Add(EscapeListViewItemText(display));
                    }
                    else
                    {
                        item.SubItems.Add(EscapeListViewItemText(info.FieldValue));
                    }
                }
                else if (info.Type == FieldType.UserMulti.ToString() ||
                         info.Type == FieldType.User.ToString())
                {
                    string token = string.Empty;
                    if (((TypeUserInfo)info).IsUnauthorized(
                        Form.GetAccountInformationFromSettingWizardForm()))
                    {
                        token = TorvidexLoc.Instance.Loc("Setting cannot be changed without appropriate privileges.");
                        item.SubItems.Add(EscapeListViewItemText(token), Color.Red, item.BackColor, item.Font);

                        // The last item is the one just added; turning off item-wide styling lets
                        // the red cell show and keeps the required-field yellow below from
                        // applying.
                        listView.Items[listView.Items.Count - 1].UseItemStyleForSubItems = false;
                    }
                    else
                    {
                        string[] tokens =
                            info.FieldValue.Replace(";#", "\n")
                                .Trim(new char[] { '\n' })
                                .Split(new char[] { '\n' });
                        // The toggle skips the first token of each pair and keeps the second:
                        // '1;#Alice;#2;#Bob' yields 'Alice;Bob;', which becomes 'Alice, Bob'.
                        bool first = true;
                        foreach (string unitToken in tokens)
                        {
                            if (first)
                            {
                                first = false;
                            }
                            else
                            {
                                first = true;
                                token += unitToken + ";";
                            }
                        }

                        token = token.Trim(new char[] { ';' }).Replace(";", ", ");

                        item.SubItems.Add(EscapeListViewItemText(token));
                    }
                }
                else if (info.Type == FieldType.Lookup.ToString() ||
                         info.Type == FieldType.LookupMulti.ToString())
                {
                    // ';;#' is swapped for '\r' so the split ignores it, then put back:
                    // '1;#A;;#B;#2;#C' splits into '1', 'A;;#B', '2', 'C', shown as 'A;;#B, C'.
                    string[] tokens =
                        info.FieldValue.Replace(";;#", "\r")
                            .Replace(";#", "\n")
                            .Trim(new char[] { '\n' })
                            .Replace("\r", ";;#").Split(new char[] { '\n' });
                    bool first = true;
                    string token = string.Empty;
                    foreach (string unitToken in tokens)
                    {
                        if (first)
                        {
                            first = false;
                        }
                        else
                        {
                            first = true;
                            token += unitToken + "\n";
                        }
                    }

                    token = token.Trim(new char[] { '\n' }).Replace("\n", ", ");

                    item.SubItems.Add(EscapeListViewItemText(token));
                }
                else if (info.Type == FieldType.DateTime.ToString() &&
                         (info.FieldValue == "DateTimeToday"))
                {
                    // 今日の日付だった場合はうまく整形できないので、固定文言を設定する。
                    item.SubItems.Add(TorvidexLoc.Instance.Loc("Date file is sent"));
                }
                else
                {
                    Color cellColor = item.ForeColor;
                    // Only an exact UnknownTypeInfo, not a subclass, is drawn in red.
                    if (typeof(UnknownTypeInfo) == info.GetType())
                    {
                        item.UseItemStyleForSubItems = false;
                        cellColor = Color.Red;
                    }

                    item.SubItems.Add(EscapeListViewItemText(info.FieldValue), cellColor, item.BackColor, item.Font);
                }

                item.SubItems.Add(EscapeListViewItemText(info.Description));
                // A required field whose value is empty gets a yellow row, unless the row already
                // uses per-cell colors.
                if (required && (info.FieldValue == string.Empty))
                {
                    if (listView.Items[listView.Items.Count - 1].UseItemStyleForSubItems)
                    {
                        listView.Items[listView.Items.Count - 1].BackColor = Color.Yellow;
                    }
                }
            }

            listView.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Returns null when no setting is saved for Form.GUID, or when neither the saved nor the
        /// default content type is found; whichever is chosen also becomes the selected content
        /// type in Form.DocLibInfo.
        /// </summary>
        protected List<FieldInformation> GetFieldInfoListFromFileUploadSetting()
        {
            SPWriteLog.Instance.Debug("Start");
            FileUploadSetting keepSetting = ControlApplicationSetting.GetFileUploadSetting(Form.GUID);
            List<FieldInformation> result = null;
            if (keepSetting != null)
            {
                // A null or empty saved ID goes straight to the default content type.
                string keepContentTypeID = keepSetting.DocLibFieldInfo.ContentTypeInfo.ID;
                if (keepContentTypeID != null && keepContentTypeID != string.Empty)
                {
                    DocLibFieldInformation keepDocLibFieldInfo =
                        Form.DocLibInfo.FindDocLibFieldInfoFromID(keepContentTypeID);
                    if (keepDocLibFieldInfo != null)
                    {
                        result = keepDocLibFieldInfo.FieldInfoList;
                        Form.DocLibInfo.SetSelectContentTypeInfo(keepDocLibFieldInfo.ContentTypeInfo);
                        if (result != null)
                        {
                            // Saved values are written into the returned list's fields by matching
                            // FieldName; the first match wins and unmatched fields keep their
                            // values.
                            foreach (FieldInformation newInfo in result)
                            {
                                if (keepSetting.DocLibFieldInfo.FieldInfoList.Count == 0)
                                {
                                    break;
                                }

                                foreach (FieldInformation oldInfo in keepSetting.DocLibFieldInfo.FieldInfoList)
                                {
                                    if (newInfo.FieldName == oldInfo.FieldName)
                                    {
                                        // If the form's selected folder path differs from the
                                        // saved one, no field gets a saved value.
                                        if (Form.SelectedTreeNodeInfo.FullPath !=
                                            keepSetting.SelectedFileUploadTreeNodeInfo.FullPath)
                                        {
                                            break;
                                        }

                                        if (string.IsNullOrEmpty(oldInfo.FieldValue) &&
                                            newInfo.FieldName == "ContentType")
                                        {
                                            // 公開済みメジャーバージョン、フォルダのみのローカル保存場合は選択コンテンツタイプが空で来る
                                            // その場合はここでリセットしてもらう
                                            break;
                                        }

                                        newInfo.FieldValue = oldInfo.FieldValue;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Also reached when the saved content type was found but its FieldInfoList is
                // null.
                if (result == null)
                {
                    DocLibFieldInformation keepDocLibFieldInfo =
                        Form.DocLibInfo.FindDefaultContentTypeDocLibFieldInfo();
                    if (keepDocLibFieldInfo != null)
                    {
                        result = keepDocLibFieldInfo.FieldInfoList;
                        Form.DocLibInfo.SetSelectContentTypeInfo(keepDocLibFieldInfo.ContentTypeInfo);
                    }
                }
            }

            SPWriteLog.Instance.Debug("End");
            return result;
        }

        /// <summary>
        /// パネルの有効/無効、リストの表示・非表示を切り替えます
        /// </summary>
        public void ChangeDisplayWizard(WizardType wizType)
        {
            // Components are updated first, then panels, then buttons, and focus is set last, once
            // the target controls are visible and enabled.
            SPWriteLog.Instance.Debug("Start");
            UpdateWizardComponentBeforeChangeDisplay(wizType);
            UpdatePanelVisible(wizType);
            UpdateButtonEnable(wizType);
            SetFoucus(wizType);
            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Called for each display before the first page switch; the setting is null when none is
        /// saved for the form.
        /// </summary>
        public abstract void InitializeWizardComponent(SettingWizardForm form,
            FileUploadSetting fileUploadSetting);

        /// <summary>
        /// Called on Finish for each display in turn, each writing its part into the same setting
        /// before it is stored.
        /// </summary>
        public abstract void SetFileUploadSettingFromWizardComponent(SettingWizardForm form,
            FileUploadSetting fileUploadSetting);

        protected abstract void UpdateWizardComponentBeforeChangeDisplay(WizardType wizType);

        protected abstract void UpdatePanelVisible(WizardType wizType);

        protected abstract void UpdateButtonEnable(WizardType wizType);

        protected abstract void SetFoucus(WizardType wizType);

        /// <summary>
        /// The controller asks every display and stops at the first false, so any one display can
        /// block the move.
        /// </summary>
        public abstract bool CheckPreConditionButtonBackClick(WizardType wizType);

        public abstract bool CheckPreConditionButtonNextClick(WizardType wizType);

        public abstract bool CheckPreConditionButtonFinishClick(WizardType wizType);

        public abstract bool CheckPreConditionButtonCancelClick(WizardType wizType);
    }
}
