/*
 * Shows a modal dialog where the user enters column values for a file in a document library, one
 * control per field, and saves them into DocLibInfo. The constructors store the account, library,
 * file name and auto-input flag, then wire Load, OK and Cancel. On Load,
 * ControlCreateEditFieldForm builds the field controls inside the panel and owns the
 * reset-to-defaults button. On OK, the handler walks every control, turns each into a
 * FieldNameValue using its Name as the field name and its string Tag as the kind of field, and
 * picks the content type. It then validates the values, rewrites user and group names into
 * ID;#name form through user and group lookups, copies the values into DocLibInfo and closes with
 * OK.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;

using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using SPField = TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPPlugin.EditField;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using TORVIDEX.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.UI
{
    /// <summary>
    /// プラグインのファイルプロパティGUIクラス
    /// </summary>
    public class EditFieldForm : TorvidexBaseForm
    {
        #region コンポーネント
        private System.ComponentModel.IContainer components;
        private Button button_Cancel;
        private Button button_OK;
        private TableLayoutPanel tableLayoutPanel_Buttons;
        /// <summary>
        /// A 2-pixel high Fixed3D label, so it draws only a horizontal separator line between the
        /// field panel and the buttons.
        /// </summary>
        private Label label7;
        /// <summary>
        /// Its Click handler is attached in the Load handler to the ControlCreateEditFieldForm
        /// instance that built the fields, so resetting values is handled outside this class.
        /// </summary>
        private Button button_Init;
        /// <summary>
        /// Host for all generated field controls. It is filled during Load and set to AutoScroll
        /// there, because the number of fields is only known after the controls are created.
        /// </summary>
        private Panel panel_EditFieldForm;
        #endregion

        #region フィールド
        /// <summary>
        /// プロパティ設定選択が非表示かどうか
        /// </summary>
        private bool IsAutoInput { get; set; }

        /// <summary>
        /// Empty when the new-file constructor is used. Otherwise the name of the existing file,
        /// passed on unchanged to the control builder.
        /// </summary>
        private string FileName { get; set; }
        /// <summary>
        /// Passed to the control builder and used to create the user and group web service objects
        /// during validation.
        /// </summary>
        private LoginAccountInformation AccountInfo { get; set; }
        /// <summary>
        /// Supplies the content types and field definitions that validation uses, and receives the
        /// chosen content type and the entered values when OK succeeds.
        /// </summary>
        private DocLibInformation DocLibInfo { get; set; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// Constructor for an existing file. All setup is delegated to the private overload so that
        /// both constructors follow the same order of steps.
        /// </summary>
        public EditFieldForm(LoginAccountInformation accountInfo, DocLibInformation doclibInfo, string filename, bool isAutoInput)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            //フォームの初期化
            InitializeComponent(accountInfo, doclibInfo, filename, isAutoInput);
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// 新規ファイル用コンストラクタ
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <param name="doclibInfo"></param>
        public EditFieldForm(LoginAccountInformation accountInfo, DocLibInformation doclibInfo, bool isAutoInput)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Passes string.Empty as the file name, which is the only difference from the other
            // constructor.
            InitializeComponent(accountInfo, doclibInfo, string.Empty, isAutoInput);
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// The designer method must run first so that the controls exist before their texts are
        /// localized and handlers are attached. The four properties are set here, before Load can
        /// fire, because the Load handler reads all of them to build the field controls.
        /// </summary>
        private void InitializeComponent(LoginAccountInformation accountInfo, DocLibInformation doclibInfo, string filename, bool isAutoInput)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            this.InitializeComponent();
            this.InitializeControlsText();
            this.AccountInfo = accountInfo;
            this.DocLibInfo = doclibInfo;
            this.FileName = filename;
            this.IsAutoInput = isAutoInput;
            //フォームロード
            Load += new EventHandler(Event_EditFieldForm_Load);
            //OKボタン押下
            button_OK.Click += new EventHandler(Event_button_OK_Click);
            //キャンセルボタン押下
            button_Cancel.Click += new EventHandler(Event_button_Cancel_Click);
            SetR2LOrL2R(TorvidexLoc.localeID);
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// Overwrites the literal texts set by the designer method with localized strings, so it
        /// has to run after that method. The "&amp;" in "&amp;Default" marks the access key.
        /// </summary>
        private void InitializeControlsText()
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            this.Text = TorvidexLoc.Instance.Loc("Property settings of file");
            this.button_Init.Text = TorvidexLoc.Instance.Loc("&Default");
            this.button_OK.Text = TorvidexLoc.Instance.Loc("OK");
            this.button_Cancel.Text = TorvidexLoc.Instance.Loc("Cancel");
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        #region フォーム
        /// <summary>
        /// フォームロード
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_EditFieldForm_Load(object sender, EventArgs e)
        {
            // The font is set before the builder is created because the builder receives this.Font
            // and sizes the new controls with it. After creation, the form is brought to the front
            // and the first control named "Title" gets focus.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            //設定したフォント情報をセット
            this.Font = new Font(TorvidexLoc.FontStyle, (float)TorvidexLoc.FontSize);

            //コントロールの作成
            ControlCreateEditFieldForm cformedit = new ControlCreateEditFieldForm(this.Font, this.FileName, this.panel_EditFieldForm, this.DocLibInfo, this.AccountInfo, this.IsAutoInput);
            // Populates panel_EditFieldForm. It must come before the focus search below, because
            // the "Title" control only exists after this call.
            cformedit.CreateField();

            //パネルの自動スクロールを設定
            this.panel_EditFieldForm.AutoScroll = true;

            // Binds the reset button to this particular builder instance, which holds the controls
            // it created.
            button_Init.Click += new EventHandler(cformedit.Event_ButtonInit_Click);

            //フォームを最前面に持ってくる
            BringToFrontAndActivate.Execute(this);

            //最上位の Title にフォーカスを移動
            foreach (Control ctrl in this.GetAllControls(this))
            {
                // Search order is the depth-first order of GetAllControls, so the outermost and
                // earliest "Title" control wins. If none exists, focus is left unchanged.
                if (ctrl.Name != null)
                {
                    if (ctrl.Name == "Title")
                    {
                        this.ActiveControl = ctrl;
                        break;
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// [必須入力]または[一意設定]があるか
        /// </summary>
        /// <returns></returns>
        private bool IsContainsRequiredOrEnforceUniqueValues()
        {
            // Returns true at the first Label whose Tag text contains "Required" or
            // "EnforceUniqueValues". The exact type comparison ignores classes derived from Label,
            // and any non-null Tag on a Label is assumed to be a string because of the cast.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            foreach (Control ctrl in this.GetAllControls(this))
            {
                if (typeof(Label) == ctrl.GetType())
                {
                    Label lbl = (Label)ctrl;
                    if (lbl.Tag != null)
                    {
                        if (((string)lbl.Tag).Contains("Required"))
                        {
                            return true;
                        }
                        if (((string)lbl.Tag).Contains("EnforceUniqueValues"))
                        {
                            return true;
                        }
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return false;
        }

        private void Event_button_Cancel_Click(object sender, EventArgs e)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Starts as Cancel so that, with IsAutoInput true, no question is asked and the dialog
            // closes with Cancel. Otherwise the user's Yes or No answer replaces it.
            DialogResult dresult = DialogResult.Cancel;
            //入力自動リレーの場合は確認ウィンドウを表示しない
            if (this.IsAutoInput == false)
            {
                //確認ウィンドウ
                dresult = TorvidexMessageBox.Show(TorvidexLoc.Instance.Loc("If a file is checked out, the property settings must be input and the file must be checked in to allow other users to access the file.") + "\r\n\r\n" + TorvidexLoc.Instance.Loc("Do you want to return to file property settings?"), TorvidexLoc.Instance.Loc("Warning"), MessageBoxButtons.YesNo, MessageBoxIcon.Warning, TorvidexLoc.localeID);
            }
            if (dresult == DialogResult.Yes)
            {
                // button_Cancel has DialogResult.Cancel set in the designer, so the form's
                // DialogResult is already Cancel when this handler runs. Resetting it to None is
                // what keeps the dialog open after the user answers Yes ("return to settings").
                this.DialogResult = DialogResult.None;
                //ダイアログが閉じないように処理
            }
            else
            {
                // The caller gets No, not Cancel, when the user declines to return, and Cancel
                // when the question was skipped.
                this.DialogResult = dresult;
                this.Close();
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }
        #endregion

        #region ファイルプロパティ設定作成
        /// <summary>
        /// 全コントロールを取得する
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private Control[] GetAllControls(Control ctrl)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Builds a pre-order, depth-first list in which each control is followed by all of its
            // descendants. For example, form → panel → [label, textbox] gives panel, label,
            // textbox. Several lookups below take the first control with a given Name, so this
            // order decides which control wins.
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            foreach (Control c in ctrl.Controls)
            {
                list.Add(c);
                list.AddRange(GetAllControls(c));
            }

            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return (Control[])list.ToArray(typeof(Control));
        }

        /// <summary>
        /// コントロールから日付型項目の項目名に設定されている値を検索する
        /// </summary>
        /// <param name="date"></param>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindDateTimeFieldValue(string date, string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Starts with the date text from the date picker. It then scans every control that
            // shares the field name: a Custom-format picker adds the time part, and a checked
            // checkbox replaces the whole result and stops the scan.
            string datetime = date;
            foreach (Control ctrl in all)
            {
                if (ctrl.Name == fieldname)
                {
                    //日付型
                    if (typeof(DateTimePicker) == ctrl.GetType() && ((DateTimePicker)ctrl).Format == DateTimePickerFormat.Custom)
                    {
                        // Appends seconds to the time picker's text. For example, a time text of
                        // "09:30" gives "<date> 09:30:00". There is no break here, so a checked
                        // checkbox with the same name found later still overrides this result.
                        datetime = date + " " + ctrl.Text + ":00";
                    }
                    //今日の日付
                    else if (typeof(CheckBox) == ctrl.GetType() && ((CheckBox)ctrl).Checked == true)
                    {
                        //日付型チェックボックスの場合
                        if ((string)(ctrl.Tag) == SPField.FieldType.DateTime.ToString())
                        {
                            // A checked checkbox tagged with the plain DateTime type yields an
                            // empty value.
                            datetime = "";
                        }
                        //今日の日付チェックボックスの場合
                        else
                        {
                            // Any other checked checkbox with this name, such as the one tagged
                            // "DateTimeToday", yields the marker string "DateTimeToday" instead of
                            // a date.
                            datetime = "DateTimeToday";
                        }
                        break;
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return datetime;
        }

        /// <summary>
        /// コントロールから選択肢(ラジオボタン)項目の項目名に選択されているラジオボタンの値を検索する
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindRadioButtonFieldValue(string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Only the first checked RadioButton with the field's name and a Tag containing
            // "Choice" produces a value. Unchecked radios are passed over.
            string rbvalue = string.Empty;
            foreach (Control ctrl in all)
            {
                if (ctrl.Name == fieldname && typeof(RadioButton) == ctrl.GetType() && ctrl.Tag != null)
                {
                    //選択肢項目
                    if (((string)ctrl.Tag).Contains(SPField.FieldType.Choice.ToString()))
                    {
                        if (((RadioButton)ctrl).Checked)
                        {
                            // The fill-in radio ("ChoiceFC") takes its value from the control
                            // tagged "ChoiceTB" and can return an empty string when that control
                            // is missing or blank.
                            if ((string)(ctrl.Tag) == SPField.FieldType.Choice.ToString() + "FC")
                            {
                                rbvalue = this.FindFillInChoiceCheckBoxFieldValue(fieldname, all);
                            }
                            else
                            {
                                // For any other checked choice radio, a non-empty "ChoiceCB"
                                // control with the same name takes priority over the radio's own
                                // text. For example, a radio "A" with a dropdown showing "X" gives
                                // "X", and with an empty dropdown gives "A".
                                string fillinvalue = this.FindFillInChoiceComboBoxFieldValue(fieldname, all);
                                if (fillinvalue != string.Empty)
                                {
                                    rbvalue += fillinvalue;
                                    break;
                                }
                                else
                                {
                                    rbvalue += ctrl.Text;
                                }
                            }

                            break;
                        }
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return rbvalue;
        }

        /// <summary>
        /// コントロールから選択肢(1行テキスト入力)項目の項目名に選択されているチェックボックスの値を検索する
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindFillInChoiceCheckBoxFieldValue(string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Returns the text of the first control with the same name whose Tag is exactly
            // "ChoiceTB", or an empty string. Despite the name, the control's type is not checked.
            string fillinvalue = string.Empty;
            string typestr = SPField.FieldType.Choice.ToString();
            foreach (Control ctrl in all)
            {
                if (ctrl.Name == fieldname && ctrl.Tag != null)
                {
                    if ((string)(ctrl.Tag) == typestr + "TB")
                    {
                        fillinvalue = ctrl.Text;
                        break;
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return fillinvalue;
        }

        /// <summary>
        /// コントロールから選択肢(ドロップダウン)項目の項目名に選択されているドロップダウンの値を検索する
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindFillInChoiceComboBoxFieldValue(string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Same lookup as the previous method, but for the control tagged exactly "ChoiceCB".
            string fillinvalue = string.Empty;
            string typestr = SPField.FieldType.Choice.ToString();
            foreach (Control ctrl in all)
            {
                if (ctrl.Name == fieldname && ctrl.Tag != null)
                {
                    if ((string)(ctrl.Tag) == typestr + "CB")
                    {
                        fillinvalue = ctrl.Text;
                        break;
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return fillinvalue;
        }

        /// <summary>
        /// コントロールからチェックボックス項目の項目名に選択されているチェックボックばの値を検索する
        /// </summary>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindCheckBoxFieldValue(string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Gathers every checked CheckBox of a choice field, not just the first. Each value is
            // followed by ";#", and the whole result gets a leading ";#" when it is non-empty.
            string cbvalue = string.Empty;
            string typestr = SPField.FieldType.Choice.ToString();
            foreach (Control ctrl in all)
            {
                if (ctrl.Name == fieldname && typeof(CheckBox) == ctrl.GetType() && ctrl.Tag != null)
                {
                    if (((string)ctrl.Tag).Contains(typestr))
                    {
                        if (((CheckBox)ctrl).Checked)
                        {
                            if ((string)(ctrl.Tag) == typestr + "FC")
                            {
                                string fvalue = FindFillInChoiceCheckBoxFieldValue(fieldname, all);
                                if (fvalue != string.Empty)
                                {
                                    // A checked fill-in box adds the "ChoiceTB" text only if that
                                    // text is non-empty. A checked fill-in box with no text
                                    // therefore adds nothing.
                                    cbvalue += fvalue + ";#";
                                }
                            }
                            else
                            {
                                // For example, with boxes "A" and "B" checked, this loop builds
                                // "A;#B;#", which the step below turns into ";#A;#B;#".
                                cbvalue += ctrl.Text + ";#";
                            }
                        }
                    }
                }
            }
            if (cbvalue != string.Empty)
            {
                // When nothing is checked the result stays empty instead of becoming ";#".
                cbvalue = ";#" + cbvalue;
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return cbvalue;
        }

        /// <summary>
        /// コントロールからURL項目の項目名とリンク先に設定されている値を検索する
        /// </summary>
        /// <param name="url"></param>
        /// <param name="fieldname"></param>
        /// <param name="all"></param>
        /// <returns></returns>
        private string FindURLFieldValue(string url, string fieldname, Control[] all)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // An empty address is returned as is, and the description is not looked at.
            string urldesc = url;
            if (url != string.Empty)
            {
                foreach (Control ctrl in all)
                {
                    // The description is the first TextBox with the same field name and the Tag
                    // "Description".
                    if (ctrl.Name == fieldname && typeof(TextBox) == ctrl.GetType() && (string)ctrl.Tag == "Description")
                    {
                        if (ctrl.Text == null)
                        {
                            break;
                        }
                        // Produces "<address>, <description>", for example "U, D". A blank
                        // description still adds the ", " separator, because TextBox.Text returns
                        // an empty string rather than null.
                        urldesc = url + ", " + ctrl.Text;
                        break;
                    }
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return urldesc;
        }
        #endregion

        #region コンテンツタイプとProperty
        /// <summary>
        /// OKボタン押下時のイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Event_button_OK_Click(object sender, EventArgs e)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // The control list is built once and shared with every Find… helper below, so all
            // lookups see the same snapshot of the form.
            Control[] allctrl = this.GetAllControls(this);
            List<SPField.FieldNameValue> inputFieldNameValueList = new List<SPField.FieldNameValue>();

            foreach (Control ctrl in allctrl)
            {
                //項目名ではないコントロールは対象外
                if (typeof(SplitContainer) == ctrl.GetType() || typeof(Label) == ctrl.GetType() || typeof(Button) == ctrl.GetType()
                    || typeof(System.Windows.Forms.SplitterPanel) == ctrl.GetType() || typeof(System.Windows.Forms.TableLayoutPanel) == ctrl.GetType()
                    || typeof(System.Windows.Forms.SplitterPanel) == ctrl.GetType() || typeof(System.Windows.Forms.Panel) == ctrl.GetType())
                {
                    continue;
                }
                //編集ができないテキストボックスは対象外
                if (typeof(TextBox) == ctrl.GetType())
                {
                    // Disabled text boxes are left out of the list entirely, so their fields are
                    // neither validated nor saved.
                    if (ctrl.Enabled == false)
                    {
                        continue;
                    }
                }

                // One entry per remaining control, keyed by the control's Name. Branches that
                // assign nothing still add the entry, with FieldValue left as the type creates it.
                SPField.FieldNameValue fnvalue = new SPField.FieldNameValue();
                fnvalue.FieldName = ctrl.Name;

                if (typeof(RadioButton) == ctrl.GetType())
                {
                    RadioButton rb = (RadioButton)ctrl;
                    if (rb.Tag != null)
                    {
                        if (((string)rb.Tag).Contains(SPField.FieldType.Choice.ToString()))
                        {
                            //選択肢項目の場合
                            if (((string)rb.Tag).Replace(SPField.FieldType.Choice.ToString(), "") == "0")
                            {
                                // Choice fields are split across several controls that share the
                                // Name. Only the control whose Tag is "Choice" followed by "0"
                                // creates the entry, through FindRadioButtonFieldValue, so each
                                // choice field yields one entry. For example, "ChoiceFC" becomes
                                // "FC" after the replace and is skipped.
                                fnvalue.FieldValue = this.FindRadioButtonFieldValue(fnvalue.FieldName, allctrl);
                            }
                            else
                            {
                                // The other radios of the same choice field are skipped because
                                // their value was already read through the "0" control.
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // An untagged radio contributes its own text only when it is checked and
                        // the text is non-empty.
                        if (rb.Checked && ctrl.Text != string.Empty)
                        {
                            fnvalue.FieldValue = ctrl.Text;
                        }
                    }
                }
                else if (typeof(CheckBox) == ctrl.GetType())
                {
                    CheckBox cb = (CheckBox)ctrl;
                    if (cb.Tag != null)
                    {
                        if (((string)cb.Tag).Contains(SPField.FieldType.Choice.ToString()))
                        {
                            //選択肢項目の場合
                            if (((string)cb.Tag).Replace(SPField.FieldType.Choice.ToString(), "") == "0")
                            {
                                // As with radios, only the "Choice0" checkbox creates the entry,
                                // and it collects every checked box of the field in ";#…;#" form.
                                fnvalue.FieldValue = this.FindCheckBoxFieldValue(fnvalue.FieldName, allctrl);
                            }
                            else
                            {
                                // The remaining checkboxes of a multi-choice field are skipped
                                // here because FindCheckBoxFieldValue already read them.
                                continue;
                            }
                        }
                        //Yes/No項目の場合
                        else if ((string)cb.Tag == SPField.FieldType.Boolean.ToString())
                        {
                            // A Yes/No field is stored as "1" when checked and "0" when not.
                            fnvalue.FieldValue = (cb.Checked ? "1" : "0");
                        }
                        //日付項目の場合
                        else if ((string)cb.Tag == SPField.FieldType.DateTime.ToString())
                        {
                            //日付型チェックボックスの場合
                            continue;
                        }
                        //今日の日付チェックボックスの場合
                        else if ((string)cb.Tag == SPField.FieldType.DateTime.ToString() + "Today")
                        {
                            // Both kinds of date checkbox are skipped here because the DateTime
                            // picker branch reads them through FindDateTimeFieldValue.
                            continue;
                        }
                    }
                    else
                    {
                        if (cb.Checked && ctrl.Text != string.Empty)
                        {
                            fnvalue.FieldValue = ctrl.Text;
                        }
                    }
                }
                else if (typeof(ComboBox) == ctrl.GetType())
                {
                    ComboBox cb = (ComboBox)ctrl;
                    // Tag is cast and searched without a null check, so every ComboBox on the form
                    // must carry a string Tag.
                    if (((string)cb.Tag).Contains(SPField.FieldType.Choice.ToString()))
                    {
                        //選択肢項目の場合
                        if (((string)cb.Tag).Replace(SPField.FieldType.Choice.ToString(), "") == "0")
                        {
                            //選択項目がある場合
                            if (cb.SelectedItem != null)
                            {
                                fnvalue.FieldValue = (string)cb.SelectedItem;
                            }
                        }
                        else
                        {
                            // Choice combos other than "Choice0", such as "ChoiceCB", are read
                            // through the radio lookup and are skipped here.
                            continue;
                        }
                    }
                    else
                    {
                        //選択項目がある場合
                        if (cb.SelectedItem != null)
                        {
                            // If nothing is selected, no value is assigned, even if text was typed
                            // into the combo.
                            fnvalue.FieldValue = (string)cb.SelectedItem;
                        }
                    }
                }
                else if (typeof(DateTimePicker) == ctrl.GetType())
                {
                    DateTimePicker dtpicker = (DateTimePicker)ctrl;
                    // A picker tagged DateTime is the date half of a date-time field. Its time
                    // half is the Custom-format picker with the same name.
                    if (dtpicker.Tag != null && (string)dtpicker.Tag == SPField.FieldType.DateTime.ToString())
                    {
                        if (dtpicker.Format == DateTimePickerFormat.Custom)
                        {
                            // The time picker is skipped because FindDateTimeFieldValue appends
                            // its text to the date half.
                            continue;
                        }

                        // The entry gets the date text, that text plus the time, an empty value,
                        // or "DateTimeToday", depending on the sibling controls found.
                        fnvalue.FieldValue = this.FindDateTimeFieldValue(dtpicker.Text, fnvalue.FieldName, allctrl);
                    }
                    else
                    {
                        //空白かどうか
                        if (dtpicker.Text != null)
                        {
                            // Pickers without the DateTime tag store their displayed text
                            // unchanged.
                            fnvalue.FieldValue = dtpicker.Text;
                        }
                    }
                }
                else if (typeof(TextBox) == ctrl.GetType())
                {
                    //単数行テキストボックスの場合
                    TextBox txtbox = (TextBox)ctrl;
                    if (txtbox.Tag != null)
                    {
                        //選択肢(1行テキスト入力)または選択肢(ドロップダウン)項目の場合
                        if (((string)txtbox.Tag).Contains(SPField.FieldType.Choice.ToString()))
                        {
                            // Text boxes belonging to a choice field, such as the "ChoiceTB"
                            // fill-in box, are skipped because the choice lookups read them.
                            continue;
                        }
                        //URL項目の場合
                        if ((string)txtbox.Tag == "URL")
                        {
                            // The description box is combined into the address value, giving
                            // "<address>, <description>".
                            fnvalue.FieldValue = this.FindURLFieldValue(txtbox.Text, fnvalue.FieldName, allctrl);
                        }
                        //URL説明文の場合
                        else if ((string)txtbox.Tag == "Description")
                        {
                            // The description box is skipped because its text is already part of
                            // the URL entry.
                            continue;
                        }
                        //ユーザーの場合
                        else if ((string)txtbox.Tag == "User")
                        {
                            if (txtbox.Text != string.Empty)
                            {
                                // Splits on ';' only. For example, "a; b" becomes "a;#b;#" and a
                                // single "a" becomes "a;#". The one ';' per name is what the
                                // single-user check in CheckInputFieldValueFormat counts.
                                string[] usergrouparray = txtbox.Text.Split(';');
                                if (usergrouparray.Length == 1)
                                {
                                    fnvalue.FieldValue = txtbox.Text.Trim() + ";#";
                                }
                                else if (usergrouparray.Length > 1)
                                {
                                    //複数選択
                                    foreach (string usergroup in usergrouparray)
                                    {
                                        fnvalue.FieldValue = fnvalue.FieldValue + usergroup.Trim() + ";#";
                                    }
                                }
                            }
                        }
                        else
                        {
                            //複数行テキストの場合
                            if (((string)txtbox.Tag).Contains(SPField.FieldType.Note.ToString() + "\r\n"))
                            {
                                if (txtbox.Text != string.Empty)
                                {
                                    // Both the text and the Tag are reduced to '\n'-separated
                                    // lines. Any ";#" inside the text is first turned into ";;#".
                                    string[] notearray = txtbox.Text.Replace(";#", ";;#").Replace("\r\n", "\n").Trim('\n').Split('\n');
                                    string[] tagnotearray = ((string)txtbox.Tag).Replace("\r\n", "\n").Replace(SPField.FieldType.Note.ToString(), "\n").Trim('\n').Split('\n');

                                    // A value is assigned only when the text has the same number
                                    // of lines as the Tag describes; otherwise the entry keeps its
                                    // default value.
                                    if (notearray.Length > 0 && notearray.Length == tagnotearray.Length)
                                    {
                                        fnvalue.FieldValue = string.Empty;
                                        for (int ix = 0; ix < notearray.Length; ix++)
                                        {
                                            fnvalue.FieldValue += tagnotearray[ix];
                                            if (ix + 1 < notearray.Length)
                                            {
                                                fnvalue.FieldValue += ";#";
                                            }
                                        }
                                    }
                                }
                            }
                                //割合項目の場合
                            else if ((string)txtbox.Tag == "Percentage")
                            {
                                double perdouble = 0;
                                string perstr = "0";
                                if (Double.TryParse(txtbox.Text, out perdouble))
                                {
                                    // The typed number is stored as a fraction. For example, "25"
                                    // becomes "0.25", and IsBetweenMinMax later compares that
                                    // fraction with the field's Min and Max.
                                    perstr = (perdouble / 100).ToString();
                                    fnvalue.FieldValue = perstr;
                                }
                                else
                                {
                                    // Text that does not parse is kept as typed. When the field's
                                    // Type is Number, CheckInputFieldValueFormat then rejects it
                                    // with the "not a valid value" message.
                                    fnvalue.FieldValue = txtbox.Text;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A text box with no Tag stores its text unchanged, including an empty
                        // string.
                        fnvalue.FieldValue = ctrl.Text;
                    }
                }
                else
                {
                    // Any other control type, such as a NumericUpDown or RichTextBox, contributes
                    // its text only when that text is non-empty.
                    if (ctrl.Text != string.Empty)
                    {
                        fnvalue.FieldValue = ctrl.Text;
                    }
                }
                // Controls that reach this point always add an entry, even when no branch assigned
                // a value.
                inputFieldNameValueList.Add(fnvalue);
            }

            //最後にコンテンツタイプの値が入っているか
            ContentTypeInformation selectContentTypeInfo = null;
            // The entry named "ContentType" holds the content type chosen on the form. Its value
            // is resolved through DocLibInfo.FindContentTypeInfo.
            SPField.FieldNameValue contentfnvalue = inputFieldNameValueList.Find(fnvalue => fnvalue.FieldName == "ContentType");
            if (contentfnvalue != null)
            {
                // When no control is named "ContentType", the library's default content type is
                // used instead.
                selectContentTypeInfo = this.DocLibInfo.FindContentTypeInfo(contentfnvalue.FieldValue);
            }
            else
            {
                //未設定の場合は「文書」コンテンツタイプの値をセット
                selectContentTypeInfo = this.DocLibInfo.DefalutContentTypeInfo;
            }

            //選択したコンテンツが存在するか
            List<SPField.FieldInformation> fieldinfoList = this.DocLibInfo.FindFieldInfoListFromName(selectContentTypeInfo.Name);
            // Validation may rewrite user and group values in place into ID;#name form, so saving
            // has to happen after it. On failure the message has already been shown and the dialog
            // stays open.
            if (this.CheckInputFieldValue(inputFieldNameValueList, fieldinfoList, selectContentTypeInfo))
            {
                //入力したデータを保存する
                if (selectContentTypeInfo != null)
                {
                    // The content type is selected before the values are copied, and both calls
                    // use the same content type information.
                    this.DocLibInfo.SetSelectContentTypeInfo(selectContentTypeInfo);
                    this.DocLibInfo.SetSameFieldValueFromNameValueList(selectContentTypeInfo, inputFieldNameValueList);
                }
                // Closing with OK happens only on the success path.
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
        }

        #region // 入力チェック
        /// <summary>
        /// 値が適切かチェックする
        /// </summary>
        /// <param name="inputFieldNameValueList">コントロールのデータリスト</param>
        /// <param name="fieldinfoList"></param>
        /// <returns>チェックを通過したか</returns>
        private bool CheckInputFieldValue(List<SPField.FieldNameValue> inputFieldNameValueList, List<SPField.FieldInformation> fieldinfoList, ContentTypeInformation contenttypeInfo)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Without field definitions there is nothing to check against, so every value is
            // accepted unchanged.
            if (fieldinfoList == null)
            {
                return true;
            }

            foreach (SPField.FieldNameValue content_fnvalue in inputFieldNameValueList)
            {
                // Entries are matched to field definitions by exact internal name. Entries with no
                // matching definition are not checked and are not rewritten.
                SPField.FieldInformation fieldInfo =
                    fieldinfoList.Find(finfo => finfo.FieldName == content_fnvalue.FieldName);

                if (fieldInfo == null)
                {
                    continue;
                }

                // 必須入力設定
                if (fieldInfo.Required == "TRUE")
                {
                    // 未入力
                    if (content_fnvalue.FieldValue == string.Empty)
                    {
                        TorvidexMessageBox.Show(TorvidexLoc.Instance.Loc("Data has not been input in field that requires input."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                        return false;
                    }
                    // Catches values that are not empty but consist only of whitespace, such as "
                    // ".
                    if (content_fnvalue.FieldValue.TrimStart().Length == 0)
                    {
                        TorvidexMessageBox.Show(TorvidexLoc.Instance.Loc("Data has not been input in field that requires input."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                        return false;
                    }
                    // URLのみ「http://」入力
                    if (fieldInfo.Type == "URL" && content_fnvalue.FieldValue.Split(',')[0].Replace(" ", "") == "http://")
                    {
                        TorvidexMessageBox.Show(TorvidexLoc.Instance.Loc("Data has not been input in field that requires input."), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                        return false;
                    }
                }

                //入力された値の形式チェック
                if (this.CheckInputFieldValueFormat(fieldInfo, content_fnvalue.FieldValue) == false)
                {
                    return false;
                }

                // ユーザー系の処理
                if (fieldInfo.Type.ToString() == "User")
                {
                    // At this point the value of a single user field has the form "name;#", built
                    // by the OK handler.
                    if (content_fnvalue.FieldValue != string.Empty)
                    {
                        SPField.TypeUserInfo userinfo = (SPField.TypeUserInfo)fieldInfo;
                        string userstr = string.Empty;
                        if (userinfo.UserSelectionMode == "PeopleAndGroups")
                        {
                            // ";#" is removed to get the bare name. Users are looked up first and
                            // groups are the fallback.
                            userstr = this.GetUserAndGroupID(content_fnvalue.FieldValue.Trim().Replace(";#", ""), userinfo.UserSelectionScope);
                        }
                        else if (userinfo.UserSelectionMode == "PeopleOnly")
                        {
                            // People-only fields look up users only. With any other selection
                            // mode, userstr stays empty and the value is not changed.
                            userstr = this.GetUserID(content_fnvalue.FieldValue.Trim().Replace(";#", ""), userinfo.UserSelectionScope);
                        }
                        if (userstr != string.Empty)
                        {
                            // For example, "a;#" with user ID 7 becomes "7;#a;#". When no ID is
                            // found, the value stays "a;#".
                            content_fnvalue.FieldValue = userstr + ";#" + content_fnvalue.FieldValue;
                        }
                    }
                }
                else if (fieldInfo.Type.ToString() == "UserMulti")
                {
                    // Multi-user values arrive as "a;#b;#" from the OK handler, which split the
                    // input on ';'.
                    string usergroupstr = content_fnvalue.FieldValue;
                    if (usergroupstr.Length > 0)
                    {
                        // "a;#b;#" becomes the names ["a", "b"], because the outer newlines are
                        // trimmed before the split.
                        string[] usergroupa = usergroupstr.Replace(";#", "\n").Trim('\n').Split('\n');
                        SPField.TypeUserInfo userinfo = (SPField.TypeUserInfo)fieldInfo;
                        //ユーザーリスト
                        List<UserInformation> userinfolist = this.GetUserInfoList(userinfo.UserSelectionScope);

                        //グループリスト
                        List<GroupInformation> groupinfolist = new List<GroupInformation>();
                        if (userinfo.UserSelectionMode == "PeopleAndGroups")
                        {
                            // Groups are fetched only for PeopleAndGroups fields. Otherwise the
                            // list stays empty and only users can match.
                            groupinfolist = this.GetGroupInfoList(userinfo.UserSelectionScope);
                        }

                        if (usergroupa.Length > 0)
                        {
                            // The value is cleared before being rebuilt name by name in ID;#name;#
                            // pairs.
                            content_fnvalue.FieldValue = string.Empty;
                        }
                        foreach (string ugname in usergroupa)
                        {
                            // Users are searched before groups, so a user and a group with the
                            // same name resolve to the user's ID.
                            string usergroupid = FindUserID(ugname, userinfolist);
                            if (usergroupid == string.Empty && userinfo.UserSelectionMode == "PeopleAndGroups")
                            {
                                usergroupid = this.FindGroupID(ugname, groupinfolist);
                            }
                            // For example, user "a" with ID 3 and group "b" with ID 9 give
                            // "3;#a;#9;#b;#". An unmatched name gives ";#name;#" with an empty ID.
                            content_fnvalue.FieldValue += usergroupid + ";#" + ugname + ";#";
                        }
                    }
                }
            }

            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// フィールド値の形式が適切かチェックする
        /// </summary>
        /// <param name="fieldInfo"></param>
        /// <param name="fieldvalue"></param>
        /// <returns></returns>
        private bool CheckInputFieldValueFormat(SPField.FieldInformation fieldInfo, string fieldvalue)
        {
            // Only Number, Currency, User and UserMulti fields are checked here. Values of every
            // other type pass. Each failure shows its own message before returning false.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");

            // Number and Currency share the checks: parse, overall double range, then the field's
            // Min and Max.
            if (fieldInfo.Type.ToString() == "Number" || fieldInfo.Type.ToString() == "Currency")
            {
                // 入力がない場合
                if (fieldvalue == string.Empty)
                {
                    // An empty numeric value passes here. Whether it is required is decided
                    // earlier in CheckInputFieldValue.
                    return true;
                }

                // 数値があるか
                double dvalue;
                // Parsing uses the current culture, so the accepted decimal and group separators
                // depend on the user's locale.
                if (double.TryParse(fieldvalue, out dvalue) == false)
                {
                    // 入力不可
                    TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Value in the [{0}] field is not a valid value."), fieldInfo.DisplayName), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                    return false;
                }

                dvalue = double.Parse(fieldvalue);

                // Double値の範囲または範囲外か
                if (this.IsWithinLimit(fieldInfo.DisplayName, dvalue) == false)
                {
                    // Fails only for magnitudes beyond 1.79e+308, which includes positive and
                    // negative infinity.
                    return false;
                }

                // 最大値と最小値の間にあるか
                if (this.IsBetweenMinMax(fieldInfo, dvalue) == false)
                {
                    return false;
                }
            }
            else if (fieldInfo.Type.ToString() == "User"
                || fieldInfo.Type.ToString() == "UserMulti")
            {
                // 入力がある場合
                if (fieldvalue != string.Empty)
                {
                    if (fieldInfo.Type.ToString() == "User")
                    {
                        // Counts ';' characters in the value. "a;#" has one and passes, while
                        // "a;#b;#" has two and triggers the multiple-selection message.
                        if (fieldvalue.Length - fieldvalue.Replace(";", "").Length != 1)
                        {
                            TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Multiple selections are not allowed in the [{0}] field."), fieldInfo.DisplayName), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                            return false;
                        }
                    }

                    if (fieldvalue.Length > 0)
                    {
                        // For example, "a;#b;#" gives ["a", "b"]. Each name must match, ignoring
                        // case, a login name from the scoped user list or, for PeopleAndGroups, a
                        // site group name.
                        string[] usergrouparray = fieldvalue.Replace(";#", "\n").Trim('\n').Split('\n');

                        SPField.TypeUserInfo userinfo = (SPField.TypeUserInfo)fieldInfo;
                        // The user and group lists are fetched again for each field that is
                        // checked, and CheckInputFieldValue fetches them once more for the same
                        // field when it builds IDs.
                        List<UserInformation> userinfolist = this.GetUserInfoList(userinfo.UserSelectionScope);
                        //ユーザーリスト
                        List<string> usernamelist = new List<string>();
                        foreach (UserInformation uinfo in userinfolist)
                        {
                            usernamelist.Add(uinfo.LoginName);
                        }

                        //グループリスト
                        List<GroupInformation> groupinfolist = new List<GroupInformation>();
                        if (userinfo.UserSelectionMode == "PeopleAndGroups")
                        {
                            groupinfolist = this.GetGroupInfoList(userinfo.UserSelectionScope);
                        }
                        List<string> groupnamelist = new List<string>();
                        foreach (GroupInformation uinfo in groupinfolist)
                        {
                            groupnamelist.Add(uinfo.Name);
                        }

                        // The first name that cannot be found stops the check with a message
                        // naming both the value and the field. Selection modes other than the two
                        // handled here accept every name.
                        foreach (string ugname in usergrouparray)
                        {
                            if (userinfo.UserSelectionMode == "PeopleOnly")
                            {
                                if (this.IsFindUserFromSharePoint(ugname, usernamelist) == false)
                                {
                                    TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("There is no name registered on the Microsoft SharePoint site that perfectly matches the value [{0}] set in the [{1}] field."), ugname, fieldInfo.DisplayName), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                                    return false;
                                }
                            }
                            else if (userinfo.UserSelectionMode == "PeopleAndGroups")
                            {
                                if (this.IsFindUserAndGroupFromSharePoint(ugname, usernamelist, groupnamelist) == false)
                                {
                                    TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("There is no name registered on the Microsoft SharePoint site that perfectly matches the value [{0}] set in the [{1}] field."), ugname, fieldInfo.DisplayName), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                                    return false;
                                }
                            }
                        }
                    }

                    // Returns directly after a successful user check.
                    return true;
                }
            }

            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// 最大値と最小値を比較し、範囲内であれば真を返す,
        /// 範囲外の場合は項目名を使用したメッセージを表示し、偽を返す
        /// </summary>
        /// <param name="fieldInfo">項目情報</param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsBetweenMinMax(SPField.FieldInformation fieldInfo, double value)
        {
            // Reads Min and Max as strings from the number or currency field information. Anything
            // that is not TypeNumberInfo is cast to TypeCurrencyInfo, so callers must pass only
            // those two kinds. Non-empty bounds must parse as doubles.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            double imax, imin;

            string max = string.Empty;
            string min = string.Empty;
            if (typeof(SPField.TypeNumberInfo) == fieldInfo.GetType())
            {
                max = ((SPField.TypeNumberInfo)fieldInfo).Max;
                min = ((SPField.TypeNumberInfo)fieldInfo).Min;
            }
            else
            {
                max = ((SPField.TypeCurrencyInfo)fieldInfo).Max;
                min = ((SPField.TypeCurrencyInfo)fieldInfo).Min;
            }

            // With both bounds set, the range is inclusive. For example, Min "0" and Max "10"
            // accept 0 and 10 but reject 10.5.
            if (max != string.Empty && min != string.Empty)
            {
                imax = double.Parse(max);
                imin = double.Parse(min);

                if (value > imax || value < imin)
                {
                    if (typeof(SPField.TypeNumberInfo) == fieldInfo.GetType())
                    {
                        // Percentage bounds are stored as fractions and shown as percentages. For
                        // example, a typed "150" is stored as 1.5, exceeds Max "1", and the
                        // message says "between 0% and 100%".
                        if (((SPField.TypeNumberInfo)fieldInfo).Percentage == "TRUE")
                        {
                            //割合の場合は100分率に直す
                            max = (imax * 100).ToString() + "%";
                            min = (imin * 100).ToString() + "%";
                        }
                    }
                    TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Value in the [{0}] field must be between {1} and {2}."), fieldInfo.DisplayName, min, max), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                    return false;
                }
            }
            else
            {
                // With only one bound set, each bound is checked and reported with its own
                // message.
                if (max != string.Empty)
                {
                    imax = double.Parse(max);
                    if (value > imax)
                    {
                        if (typeof(SPField.TypeNumberInfo) == fieldInfo.GetType())
                        {
                            if (((SPField.TypeNumberInfo)fieldInfo).Percentage == "TRUE")
                            {
                                //割合の場合は100分率に直す
                                max = (imax * 100).ToString() + "%";
                            }
                        }
                        TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Value in the [{0}] field must be less than or equal to {1}."), fieldInfo.DisplayName, max), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                        return false;
                    }
                }

                // Like the upper bound: for example, Min "0.1" on a percentage field rejects 0.05
                // and is shown as "10%".
                if (min != string.Empty)
                {
                    imin = double.Parse(min);
                    if (value < imin)
                    {
                        if (typeof(SPField.TypeNumberInfo) == fieldInfo.GetType())
                        {
                            if (((SPField.TypeNumberInfo)fieldInfo).Percentage == "TRUE")
                            {
                                //割合の場合は100分率に直す
                                min = (imin * 100).ToString() + "%";
                            }
                        }
                        TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Value in the [{0}] field must be greater than or equal to {1}."), fieldInfo.DisplayName, min), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                        return false;
                    }
                }
            }

            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// グループのリストを取得する
        /// </summary>
        /// <param name="userselection_scope"></param>
        /// <returns></returns>
        private List<GroupInformation> GetGroupInfoList(string userselection_scope)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Only scope "0" (the whole site) loads groups. For any other scope the list stays
            // empty, so group names cannot match and group IDs cannot be found.
            List<GroupInformation> ginfolist = new List<GroupInformation>();
            //スコープがサイト全体か
            if (userselection_scope == "0")
            {
                //サイト内のすべてのグループ
                SPAccessLib.SPObject.SPAccessUserAndGroupWebService sauserws = new SPAccessLib.SPObject.SPAccessUserAndGroupWebService(this.AccountInfo);
                ginfolist = sauserws.GetGroupInfoListFromSite();
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return ginfolist;
        }

        /// <summary>
        /// グループリストからから名前を探し、IDを返す
        /// </summary>
        /// <param name="group_name"></param>
        /// <param name="groupinfo_list"></param>
        /// <returns></returns>
        private string FindGroupID(string group_name, List<GroupInformation> groupinfo_list)
        {
            // Compares case-insensitively by upper-casing both sides and returns the ID of the
            // first group with a matching name, or an empty string.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            group_name.ToUpper();
            foreach (GroupInformation ginfo in groupinfo_list)
            {
                string gname = ginfo.Name.ToUpper();
                //名称と一致した場合はIDを返す
                if (group_name.ToUpper() == gname)
                {
                    return ginfo.ID;
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return string.Empty;
        }

        /// <summary>
        /// ユーザーまたはグループ名からIDを返す
        /// </summary>
        /// <param name="usergroup_name">グループ名</param>
        /// <param name="userselection_scope">グループスコープ「0」ならば全てのグループ</param>
        /// <returns>グループID</returns>
        private string GetUserAndGroupID(string usergroup_name, string userselection_scope)
        {
            // Returns a user ID when the name matches a login name in the scoped user list.
            // Otherwise it returns a group ID, or an empty string when neither matches.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            //ユーザーリスト
            List<UserInformation> userinfolist = this.GetUserInfoList(userselection_scope);
            string usergroupid = FindUserID(usergroup_name, userinfolist);

            //見つからないとき
            if (usergroupid == string.Empty)
            {
                //グループリスト
                List<GroupInformation> groupinfolist = this.GetGroupInfoList(userselection_scope);
                // Falls back to groups only after the user search fails, so users take priority
                // when names collide.
                usergroupid = this.FindGroupID(usergroup_name, groupinfolist);
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return usergroupid;
        }

        /// <summary>
        /// スコープからグループの名前を取得する
        /// </summary>
        /// <param name="userselectionScope"></param>
        /// <returns></returns>
        private string GetGroupName(string userselectionScope)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Each call creates a new web service object and loads all site groups, then returns
            // the name of the group whose ID equals the scope, or an empty string.
            foreach (GroupInformation ginfo in new SPAccessLib.SPObject.SPAccessUserAndGroupWebService(this.AccountInfo).GetGroupInfoListFromSite())
            {
                if (ginfo.ID == userselectionScope)
                {
                    return ginfo.Name;
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return string.Empty;
        }

        /// <summary>
        /// ログイン者の情報リストを取得する
        /// </summary>
        /// <param name="userselectionScope"></param>
        /// <returns></returns>
        private List<UserInformation> GetUserInfoList(string userselectionScope)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            //ユーザーリスト
            SPAccessLib.SPObject.SPAccessUserAndGroupWebService sauserws =
                new SPAccessLib.SPObject.SPAccessUserAndGroupWebService(this.AccountInfo);

            // A scope other than "0" is treated as a group ID. It is converted to the group's
            // name, and the users of that group are returned.
            if (userselectionScope != "0")
            {
                //「所属するグループ」が選択された場合は、IDをグループ名に変換して使用する
                string groupname = this.GetGroupName(userselectionScope);
                return sauserws.GetUserInfoListFromGroupName(groupname);
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            // Scope "0" returns the users of the whole web.
            return sauserws.GetUserInfoListFromWeb(true);
        }

        /// <summary>
        /// ユーザー名からユーザーIDを探す
        /// </summary>
        /// <param name="username">キー：ユーザー名</param>
        /// <param name="userinfoList"></param>
        /// <returns>ユーザーID</returns>
        private string FindUserID(string username, List<UserInformation> userinfoList)
        {
            // Matches against LoginName, ignoring case, and returns the first matching user's ID,
            // or an empty string when no user matches.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            username.ToUpper();
            foreach (UserInformation uinfo in userinfoList)
            {
                string uname = uinfo.LoginName.ToUpper();
                //ユーザー名と一致した場合はIDを返す
                if (username.ToUpper() == uname)
                {
                    return uinfo.ID;
                }
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return string.Empty;
        }

        /// <summary>
        /// ユーザー名ユーザーIDを取り出す
        /// </summary>
        /// <param name="inputname"></param>
        /// <param name="userselectionScope"></param>
        /// <returns></returns>
        private string GetUserID(string inputname, string userselectionScope)
        {
            // Loads the scoped user list and searches it by login name. Groups are never
            // considered.
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            //ユーザーリスト
            List<UserInformation> userinfolist = this.GetUserInfoList(userselectionScope);
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return this.FindUserID(inputname, userinfolist);
        }

        /// <summary>
        /// 探しているユーザー名はあるか
        /// </summary>
        /// <param name="username">探しているユーザー名</param>
        /// <param name="usernameList">ユーザー名リスト</param>
        /// <returns></returns>
        private bool IsFindUserFromSharePoint(string username, List<string> usernameList)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Delegates with an empty group list, so only user names can match.
            List<string> groupnameList = new List<string>();
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return this.IsFindUserAndGroupFromSharePoint(username, usernameList, groupnameList);
        }

        /// <summary>
        /// 探しているユーザー名とグループはあるか
        /// </summary>
        /// <param name="usergroupname"></param>
        /// <param name="usernameList"></param>
        /// <param name="groupnameList"></param>
        /// <returns></returns>
        private bool IsFindUserAndGroupFromSharePoint(string usergroupname, List<string> usernameList, List<string> groupnameList)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            string findname = string.Empty;

            // The search name is upper-cased once, and each candidate is upper-cased before
            // comparing, so "ABC" and "abc" match.
            string upperusergroupname = usergroupname.ToUpper();
            foreach (string username in usernameList)
            {
                if (username.ToUpper() == upperusergroupname)
                {
                    if (findname == string.Empty)
                    {
                        findname = username;
                        break;
                    }
                }
            }

            // The group list is searched only to find a match that the user search did not find.
            // The result is true when either list contains the name.
            foreach (string username in groupnameList)
            {
                if (username.ToUpper() == upperusergroupname)
                {
                    if (findname == string.Empty)
                    {
                        findname = username;
                        break;
                    }
                }
            }

            //見つからない場合
            if (findname == string.Empty)
            {
                // Returns false when the name appears in neither list.
                return false;
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return true;
        }

        /// <summary>
        /// 数値が範囲内であれば真を返す,
        /// 範囲外は項目名を使用したメッセージを表示し、偽を返す
        /// </summary>
        /// <param name="fieldname">指定フィールド</param>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool IsWithinLimit(string fieldname, double value)
        {
            SPAccessLib.SPWriteLog.Instance.Debug("Start");
            // Any value below -1.79e+308 or above 1.79e+308, including either infinity, is
            // rejected with the "not a valid value" message for the named field.
            if (value < -1.79e+308 || value > 1.79e+308)
            {
                TorvidexMessageBox.Show(string.Format(TorvidexLoc.Instance.Loc("Value in the [{0}] field is not a valid value."), fieldname), string.Empty, MessageBoxButtons.OK, MessageBoxIcon.Hand, TorvidexLoc.localeID);
                return false;
            }
            SPAccessLib.SPWriteLog.Instance.Debug("End");
            return true;
        }
        #endregion
        #endregion
        #endregion

        #region Dispose
        /// <summary>
        /// The class style is read when the window is created, so this affects the form's window
        /// from the start. The LinkDemand is checked against the immediate caller of the getter
        /// under code access security.
        /// </summary>
        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                // The OR keeps every class style bit set by the base form and adds one more.
                var baseParams = base.CreateParams;
                //閉じるボタンを無効にする(CS_NOCLOSE)
                baseParams.ClassStyle = baseParams.ClassStyle | 0x200;
                return baseParams;
            }
        }

        /// <summary>
        /// The designer container is disposed only on an explicit Dispose call; the base form's
        /// cleanup runs in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows フォーム デザイナーで生成されたコード
        /// <summary>
        /// AcceptButton and CancelButton make Enter trigger OK and Escape trigger Cancel, through
        /// the same handlers as the buttons. The Japanese texts set here are replaced afterwards by
        /// InitializeControlsText.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditFieldForm));
            this.button_Init = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.tableLayoutPanel_Buttons = new System.Windows.Forms.TableLayoutPanel();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.panel_EditFieldForm = new System.Windows.Forms.Panel();
            this.tableLayoutPanel_Buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_Init
            // 
            this.button_Init.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button_Init.AutoSize = true;
            this.button_Init.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Init.Location = new System.Drawing.Point(12, 430);
            this.button_Init.MinimumSize = new System.Drawing.Size(75, 23);
            this.button_Init.Name = "button_Init";
            this.button_Init.Size = new System.Drawing.Size(98, 23);
            this.button_Init.TabIndex = 1;
            this.button_Init.Text = "初期値に戻す(&R)";
            this.button_Init.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label7.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.label7.Location = new System.Drawing.Point(12, 425);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(460, 2);
            this.label7.TabIndex = 0;
            // 
            // tableLayoutPanel_Buttons
            // 
            this.tableLayoutPanel_Buttons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel_Buttons.AutoSize = true;
            this.tableLayoutPanel_Buttons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel_Buttons.ColumnCount = 2;
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Buttons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel_Buttons.Controls.Add(this.button_OK, 0, 0);
            this.tableLayoutPanel_Buttons.Controls.Add(this.button_Cancel, 1, 0);
            this.tableLayoutPanel_Buttons.Location = new System.Drawing.Point(316, 430);
            this.tableLayoutPanel_Buttons.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.tableLayoutPanel_Buttons.Name = "tableLayoutPanel_Buttons";
            this.tableLayoutPanel_Buttons.RowCount = 1;
            this.tableLayoutPanel_Buttons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel_Buttons.Size = new System.Drawing.Size(156, 23);
            this.tableLayoutPanel_Buttons.TabIndex = 2;
            // 
            // button_OK
            // 
            this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OK.AutoSize = true;
            this.button_OK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_OK.Location = new System.Drawing.Point(0, 0);
            this.button_OK.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.button_OK.MinimumSize = new System.Drawing.Size(75, 23);
            this.button_OK.Name = "button_OK";
            this.button_OK.Padding = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 0;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.AutoSize = true;
            this.button_Cancel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(81, 0);
            this.button_Cancel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.button_Cancel.MinimumSize = new System.Drawing.Size(75, 23);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 1;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // panel_EditFieldForm
            // 
            this.panel_EditFieldForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel_EditFieldForm.Location = new System.Drawing.Point(0, 0);
            this.panel_EditFieldForm.Name = "panel_EditFieldForm";
            this.panel_EditFieldForm.Padding = new System.Windows.Forms.Padding(10, 10, 10, 0);
            this.panel_EditFieldForm.Size = new System.Drawing.Size(484, 422);
            this.panel_EditFieldForm.TabIndex = 3;
            // 
            // EditFieldForm
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(484, 462);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.panel_EditFieldForm);
            this.Controls.Add(this.button_Init);
            this.Controls.Add(this.tableLayoutPanel_Buttons);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(500, 500);
            this.Name = "EditFieldForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ファイルのプロパティ設定";
            this.tableLayoutPanel_Buttons.ResumeLayout(false);
            this.tableLayoutPanel_Buttons.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
