/*
 * Builds the property-entry form of a Windows Forms panel for one library item. The form has a
 * description header, a red-asterisk required notice and a content-type row on EditFormPanel, with
 * a child FieldSettingPanel below it that holds one title/input/description row for each editable
 * field of the chosen content type. CreateField must run first: it lays out the header and the
 * content-type row, remembers where FieldSettingPanel sits, then fills that panel. A committed
 * content-type change or the Init button later disposes FieldSettingPanel and rebuilds it at the
 * stored location. Rows stack vertically because each Add method returns the bottom Y of what it
 * added, and the caller passes that value on as the next start.
 */
using TORVIDEX.UI.Util;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField;
using TORVIDEX.SharePointPlugin.SPStandardLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORVIDEX.SharePointPlugin.SPPlugin.EditField
{
	/// <summary>
	/// One instance owns the FieldSettingPanel it creates, disposes and recreates. The combo box
	/// and label fields are filled during layout and read by the event handlers.
	/// </summary>
	class ControlCreateEditFieldForm
	{
		/// <summary>
		/// CreateEditFormField writes this value into every PlainText field. When it is null or
		/// empty, those fields get no row at all.
		/// </summary>
		string FileName { get; set; } //SPAccessManagerでバインドされたフォルダ名
		/// <summary>
		/// Selects the header text. When this is false, the text is prefixed with the localized
		/// "Upload completed." line.
		/// </summary>
		bool IsAutoInputFileProperty { get; set; } //文書自動振り分けのプロパティ入力から呼び出されたらTrue

		/// <summary>
		/// This stays null unless a choice-field creator exposes a combo box. Both event handlers
		/// check it before reading SelectedItem.
		/// </summary>
		ComboBox ContentTypeIDComboBox { get; set; }
		/// <summary>
		/// Captured in AddAreaTitleControls for the field named "ContentType". It is resized to the
		/// current title width whenever the field rows are rebuilt.
		/// </summary>
		Label ContentTypeIDLabel { get; set; }
		Font Font { get; set; }
		/// <summary>
		/// Parent of every control built here, including FieldSettingPanel. Its Padding is copied
		/// onto FieldSettingPanel so that both share the same margins.
		/// </summary>
		Panel EditFormPanel { get; set; } //ControlEditFormのpanelControl. this.Controls.Add(panel);されているテキストフィールドなどを保持
		DocLibInformation DocLibInfo { get; set; }
		/// <summary>
		/// Only the content-type-dependent rows live here, so a refresh can discard them without
		/// touching the header or the content-type row.
		/// </summary>
		Panel FieldSettingPanel { get; set; } //フィールド入力項目用入れ物
		/// <summary>
		/// Set once by CreateField to the Y just below the content-type row.
		/// RefreshEditFormFieldSettingPanel reuses it so the rebuilt panel lands in the same place.
		/// </summary>
		Point FieldSettingPanelLocation { get; set; }
        /// <summary>
        /// Handed to the lookup and user input creators before they build their controls.
        /// </summary>
        LoginAccountInformation AccountInfo { get; set; }

        //ヘッダークラスでこのクラスをインスタンス化する時にFontを指定する
        public ControlCreateEditFieldForm(Font font, string file_name, Panel panel, DocLibInformation doclibInfo, LoginAccountInformation accountInfo, bool is_autooindexinput)
		{
			// Only stores the arguments and makes an empty FieldSettingPanel. Nothing is added to
			// EditFormPanel until CreateField runs.
			SPWriteLog.Instance.Debug("Start");

			this.Font = font;
			this.FileName = file_name;
			this.EditFormPanel = panel;
			this.DocLibInfo = doclibInfo;
            this.AccountInfo = accountInfo;
            this.FieldSettingPanel = new Panel();
			this.IsAutoInputFileProperty = is_autooindexinput;

            SPWriteLog.Instance.Debug("End");
		}

		/// <summary>
		/// ファイルプロパティ入力エリアの表題部分
		/// </summary>
		/// <param name="fieldinfoList">プロパティ情報リスト</param>
		/// <returns>表題部分の幅</returns>
		int GetTitleAreaPreferredWidth(List<FieldInformation> fieldinfoList)
		{
			SPWriteLog.Instance.Debug("Start");
			// Measures each visible, editable, non-PlainText field by putting its DisplayName into
			// an unattached Label and keeping the largest PreferredWidth. For example, names
			// measuring 80 and 140 give 140 before clamping. PlainText rows are still drawn later
			// but do not affect this width.
			int title_width = 0;
			if (fieldinfoList != null)
			{
				foreach (FieldInformation wk_field_info in fieldinfoList)
				{
					if ((wk_field_info.ReadOnly != "TRUE") && (wk_field_info.Hidden != "TRUE"))
					{
						if (wk_field_info.Type != FieldType.PlainText.ToString())
						{
							Label wk_title_label = new Label();
							wk_title_label.Text = wk_field_info.DisplayName;
							int wk_width = wk_title_label.PreferredWidth;
							if (wk_width > title_width)
							{
								title_width = wk_width;
							}
						}
					}
				}
			}
			// Clamps the result into the configured range. A null or empty list leaves 0, which is
			// raised to the minimum width.
			if (title_width > SPPluginDefine.EditFieldFormLabelMaxWidth)
			{
				title_width = SPPluginDefine.EditFieldFormLabelMaxWidth;
			}
			else if (title_width < SPPluginDefine.EditFieldFormLabelMinWidth)
			{
				title_width = SPPluginDefine.EditFieldFormLabelMinWidth;
			}
			SPWriteLog.Instance.Trace("ret:" + title_width.ToString());
			SPWriteLog.Instance.Debug("End");
			return title_width;
		}

		/// <summary>
		/// SharePointのメッセージを参考に
		/// </summary>
		/// <param name="inputWidth">入力欄の幅</param>
		/// <param name="startDrawLocation">開始座標</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddEditFormDesriptionLabel(int inputWidth, Point startDrawLocation)
		{
			SPWriteLog.Instance.Debug("Start");

			string labeltext = string.Empty;
			// Both branches end with the same "press [OK]" sentence. Only the leading upload line
			// differs.
			if (this.IsAutoInputFileProperty == true)
			{
				//文書自動振り分けのプロパティの入力から呼び出された場合
                //"プロパティを入力して[%1]ボタンを押してください。"
				labeltext = string.Format(TorvidexLoc.Instance.Loc("Enter file property settings and then press the [{0}] button."), TorvidexLoc.Instance.Loc("OK"));
			}
			else
			{
                //"アップロードが完了しました。 → プロパティを入力して[%1]ボタンを押してください。"
				labeltext = TorvidexLoc.Instance.Loc("Upload completed.")
							  + "\r\n"
							   + string.Format(TorvidexLoc.Instance.Loc("Enter file property settings and then press the [{0}] button."), TorvidexLoc.Instance.Loc("OK"));
			}
			// Spans the whole inner width of the panel, starting at the top-left padding corner.
			InitializeLabelControlProperty wk_init_label = new InitializeLabelControlProperty(labeltext, inputWidth, startDrawLocation);

			// The bottom edge of this label becomes the start Y of the required-field notice.
			int ret_endlocationY = this.AddControl2Panel(new Label(), EditFormPanel, wk_init_label);

			SPWriteLog.Instance.Trace("ret:" + ret_endlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return ret_endlocationY;
		}
		/// <summary>
		/// 必須フィールドのメッセージラベルパネルのコントロール作成
		/// </summary>
		/// <param name="inputWidth">入力欄の幅</param>
		/// <param name="startDrawLocation">開始座標</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddEditFormRequiredMessageLabel(int inputWidth, Point startDrawLocation)
		{
			SPWriteLog.Instance.Debug("Start");

			// The red asterisk is a separate label so that it can be coloured independently of the
			// message text.
			Label label_1st = new Label();
			label_1st.ForeColor = Color.Red;
			label_1st.AutoSize = true;
			string wk_1stMessahe = @" * ";
			InitializeLabelControlProperty wk_init_label;
			// In a right-to-left locale the asterisk is given an explicit Top|Left anchor.
			// Otherwise the init class's default anchoring applies.
			if (Utility.isLayoutRightToLeftEnv(TorvidexLoc.localeID))
			{
				wk_init_label = new InitializeLabelControlProperty(AnchorStyles.Top | AnchorStyles.Left, wk_1stMessahe, inputWidth, startDrawLocation);
			}
			else
			{
				wk_init_label = new InitializeLabelControlProperty(wk_1stMessahe, inputWidth, startDrawLocation);
			}
			// The asterisk's bottom edge is ignored. The method returns only the message label's
			// bottom edge.
			AddControl2Panel(label_1st, EditFormPanel, wk_init_label);

			string wk_2ndMessahe = TorvidexLoc.Instance.Loc("is a file that needs to be input.");
			// The label's Width is read after it has been initialized and added, so the message
			// label starts immediately to the right of the asterisk.
			Point wk_2ndStartDrawLocation = new Point(startDrawLocation.X + label_1st.Width, startDrawLocation.Y);//横に並べるので、1stMessageの高さまで
			wk_init_label = new InitializeLabelControlProperty(wk_2ndMessahe, inputWidth, wk_2ndStartDrawLocation);
			Label label_2nd = new Label();
			int ret_endlocationY = this.AddControl2Panel(label_2nd, EditFormPanel, wk_init_label);
			// Where the two labels overlap, this makes the message draw on top of the asterisk
			// label.
			label_2nd.BringToFront();
			SPWriteLog.Instance.Trace("ret:" + ret_endlocationY.ToString());
			SPWriteLog.Instance.Debug("End");

			return ret_endlocationY;
		}

		/// <summary>
		/// SharePointのメッセージを参考に
		/// </summary>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddEditFieldFormDescription()
		{
			SPWriteLog.Instance.Debug("Start");
			// Usable width inside the padding. For example, width 500 with padding 10 on each side
			// gives 480.
			int inputWidth = EditFormPanel.Width - EditFormPanel.Padding.Right - EditFormPanel.Padding.Left;

			//SharePointのメッセージを参考に
			int wk_Y = this.AddEditFormDesriptionLabel(inputWidth, new Point(EditFormPanel.Padding.Left, EditFormPanel.Padding.Top));
			// Leaves a 3-pixel gap under the description before the required notice.
			wk_Y = this.AddEditFormRequiredMessageLabel(inputWidth, new Point(EditFormPanel.Padding.Left, wk_Y + 3));

			SPWriteLog.Instance.Trace("ret:" + wk_Y.ToString());
			SPWriteLog.Instance.Debug("End");
			return wk_Y;
		}

		/// <summary>
		/// controlを初期化して、panelに追加する。
		/// </summary>
		/// <param name="control">初期化して追加する対象のControl</param>
		/// <param name="panel">追加するpanel</param>
		/// <param name="init">Interface</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddControl2Panel(Control control, Control panel, InterfaceInitializeControlProperty init) //最小限、配置とサイズはプロパティにセットするようにinitクラスを作る
		{
			SPWriteLog.Instance.Debug("Start");
			// The font is assigned before initialization, so the init object works on a control
			// that already carries this form's font.
			control.Font = this.Font;
			// The control returned by the init object is the one that gets added and measured.
			control = init.ControlPropertyInitialize(control);
			panel.Controls.Add(control);

			// Bottom edge in the parent's coordinates. For example, Y 40 with height 23 returns
			// 63.
			int ret_endlocationY = control.Location.Y + control.Size.Height;
			SPWriteLog.Instance.Trace("ret:" + ret_endlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return ret_endlocationY;
		}

		/// <summary>
		/// 入力フォームの表題のコントロールを作成
		/// </summary>
		/// <param name="titleWidth">幅</param>
		/// <param name="startLocationY">Y軸の開始場所</param>
		/// <param name="fieldInfo">該当のFieldの情報</param>
		/// <param name="panel">追加するインプットパネル</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddAreaTitleControls(int titleWidth, int startLocationY, FieldInformation fieldInfo, Panel panel)
		{
			SPWriteLog.Instance.Debug("Start");
			// The required and unique markers are suppressed only when the runtime type is exactly
			// TypeFileInfo, because the comparison uses Equals on the Type and not an is-check.
			bool wk_required_check = ((fieldInfo.Required == "TRUE") && (!fieldInfo.GetType().Equals(typeof(TypeFileInfo))));
			bool wk_unique_check = (fieldInfo.EnforceUniqueValues == "TRUE" && (!fieldInfo.GetType().Equals(typeof(TypeFileInfo))));
			// The title text is pushed 3 pixels down from the row start.
			Point wk_startDrawLocation = new Point(panel.Padding.Left, startLocationY + 3);
			InitializeFieldTitleLabelControlProperty wk_init_label = new InitializeFieldTitleLabelControlProperty(fieldInfo.DisplayName, wk_required_check, wk_unique_check, titleWidth, wk_startDrawLocation);
			Label wk_fieldtitle_label = new Label();
			// Kept so CreateEditFormField can later resize this label to the title width of the
			// current field set.
			if (fieldInfo.FieldName == "ContentType")
			{
				ContentTypeIDLabel = wk_fieldtitle_label;
			}
			int ret_endlocationY = this.AddControl2Panel(wk_fieldtitle_label, panel, wk_init_label);
			SPWriteLog.Instance.Trace("ret:" + ret_endlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return ret_endlocationY;
		}
		/// <summary>
		/// 入力フォームの入力のコントロールを作成
		/// </summary>
		/// <param name="fieldInfo">該当のFieldの情報</param>
		/// <param name="startLocation">開始位置</param>
		/// <param name="panel">追加するインプットパネル</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddAreaInputControls(Point startLocation, FieldInformation fieldInfo, Panel panel)
		{
			SPWriteLog.Instance.Debug("Start");
			int startlocationX = startLocation.X;
			int startlocationY = startLocation.Y;
			int wk_lastlocationY = startlocationY;

			// Dispatch uses exact runtime types. A plain FieldInformation is built as a text
			// input, and any type not listed here, including subclasses of listed types, goes to
			// the unknown-type creator.
			Type type = fieldInfo.GetType();
			if (type == typeof(TypeTextInfo) || type == typeof(FieldInformation))
			{
				CreateTypeTextInputForm wk_create_typetext = new CreateTypeTextInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typetext.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeNoteInfo))
			{
				CreateTypeNoteInputForm wk_create_typenote = new CreateTypeNoteInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typenote.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeURLInfo))
			{
				CreateTypeURLInputForm wk_create_typeurl = new CreateTypeURLInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typeurl.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeNumberInfo))
			{
				CreateTypeNumberInputForm wk_create_typenum = new CreateTypeNumberInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typenum.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeBooleanInfo))
			{
				CreateTypeBooleanInputForm wk_create_typebool = new CreateTypeBooleanInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typebool.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeFileInfo))
			{
				CreateTypeFileInputForm wk_create_typefile = new CreateTypeFileInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typefile.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeCurrencyInfo))
			{
				CreateTypeCurrencyInputForm wk_create_typecurre = new CreateTypeCurrencyInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typecurre.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeCalculatedInfo))
			{
				CreateTypeCalculatedInputForm wk_create_typecalcu = new CreateTypeCalculatedInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typecalcu.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeDateTimeInfo))
			{
				CreateTypeDateTimeInputForm wk_create_typedatetime = new CreateTypeDateTimeInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typedatetime.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeLookupInfo))
			{
                //アカウント情報を渡す。
                CreateTypeLookupInputForm wk_create_typelookup = new CreateTypeLookupInputForm(fieldInfo);
                // Lookup and user inputs get the account before CreateFieldInputForm runs, since
                // the assignment comes first.
                wk_create_typelookup.AccountInfo = this.AccountInfo;
                wk_lastlocationY = wk_create_typelookup.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeUserInfo))
			{
                CreateTypeUserInputForm wk_create_typeuser = new CreateTypeUserInputForm(fieldInfo);
                wk_create_typeuser.AccountInfo = this.AccountInfo;
                wk_lastlocationY = wk_create_typeuser.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			else if (type == typeof(TypeChoiceInfo))
			{
				CreateTypeChoiceInputForm wk_create_typechoice = new CreateTypeChoiceInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typechoice.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
				// Overwrites the stored combo box only when this choice field exposes one.
				// Otherwise any earlier reference is kept.
				if (wk_create_typechoice.ContentTypeIDComboBox != null)
				{
					ContentTypeIDComboBox = wk_create_typechoice.ContentTypeIDComboBox;
				}
			}
			else
			{
				CreateTypeUnknownInputForm wk_create_typeunknown = new CreateTypeUnknownInputForm(fieldInfo);
				wk_lastlocationY = wk_create_typeunknown.CreateFieldInputForm(Font, startlocationX, startlocationY, panel);
			}
			SPWriteLog.Instance.Trace("ret:" + wk_lastlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return wk_lastlocationY;
		}

		/// <summary>
		/// 入力フォームの説明文のコントロールを追加
		/// </summary>
		/// <param name="startLocation">開始位置</param>
		/// <param name="description">説明文</param>
		/// <param name="panel">追加するインプットパネル</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int AddAreaDescriptionControls(Point startLocation, string description, Panel panel)
		{
			SPWriteLog.Instance.Debug("Start");
			int startlocationX = startLocation.X;
			int startlocationY = startLocation.Y;
			Point wk_startDrawLocation = new Point(startlocationX, startlocationY);
			// Width runs from the description's X to the panel's right padding, so the text stays
			// inside the input column.
			int wk_maxWidth = panel.Width - panel.Padding.Right - startlocationX;
			InitializeLabelControlProperty wk_init_label = new InitializeLabelControlProperty(description, wk_maxWidth, wk_startDrawLocation);
			Label desLabel = new Label();
			int wk_lastlocationY = this.AddControl2Panel(desLabel, panel, wk_init_label);
			SPWriteLog.Instance.Trace("ret:" + wk_lastlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return wk_lastlocationY;
		}
		/// <summary>
		/// 入力フォーム全体を作成し、指定パネルに追加する
		/// </summary>
		/// <param name="titleWidth">表題部分のコントロールの幅</param>
		/// <param name="fieldInfo">該当のFieldの情報</param>
		/// <param name="startLocationY">開始するY座標</param>
		/// <param name="panel">追加するインプットパネル</param>
		/// <returns>次に追加する開始Y座標</returns>
		int AddInputControls2EditFieldForm(int titleWidth, FieldInformation fieldInfo, int startLocationY, Panel panel)
		{
			SPWriteLog.Instance.Debug("Start");
			//表題部分
			int wk_title_lastlocationY = this.AddAreaTitleControls(titleWidth, startLocationY, fieldInfo, panel);

			//入力部分
			int wk_input_startlocation_x = panel.Padding.Left + titleWidth + 3;
			int wk_input_lastlocationY = this.AddAreaInputControls(new Point(wk_input_startlocation_x, startLocationY), fieldInfo, panel);

			//説明部分
			string wk_description = fieldInfo.Description;
			if (wk_description != null && wk_description != string.Empty)
			{
				string wk_sliced_description = wk_description;
				// Long descriptions are cut so that the result, including the ellipsis, equals the
				// maximum length. With a limit of 50, a 60-character text keeps 47 characters plus
				// "...".
				if (SPPluginDefine.EditFieldFormLabelMaxLength < wk_description.Length)
					wk_sliced_description = wk_description.Substring(0, SPPluginDefine.EditFieldFormLabelMaxLength - "...".Length) + "...";

				// The description goes under the input controls in the same column, and its bottom
				// replaces the input column's bottom.
				wk_input_lastlocationY = this.AddAreaDescriptionControls(new Point(wk_input_startlocation_x, wk_input_lastlocationY), wk_sliced_description, panel);
			}

			//比較した大きい方を返す
			int ret_endlocationY = (wk_title_lastlocationY > wk_input_lastlocationY) ? wk_title_lastlocationY : wk_input_lastlocationY;
			SPWriteLog.Instance.Trace("ret:" + ret_endlocationY.ToString());
			SPWriteLog.Instance.Debug("End");
			return ret_endlocationY;
		}

		/// <summary>
		/// 初期化の表示フォーム作成⇒あとでリフレッシュもここ
		/// </summary>
		/// <param name="titleWidth">表題部分の幅</param>
		/// <param name="fieldinfoList">プロパティ情報のリスト</param>
		/// <param name="filename">選択したフォルダ名</param>
		/// <returns>子コントロールがあるPanelの一番下の位置</returns>
		int CreateEditFormField(int titleWidth, List<FieldInformation> fieldinfoList, string filename)
		{
			SPWriteLog.Instance.Debug("Start");
			// Y is measured inside FieldSettingPanel, so the first row starts at 9, not below the
			// header.
			int last_location_Y = 0;
			if (fieldinfoList != null)
			{
				foreach (FieldInformation wk_field_info in fieldinfoList)
				{
					// ContentType is skipped because CreateField already drew it on EditFormPanel
					// above this panel.
					if ((wk_field_info.ReadOnly != "TRUE") && (wk_field_info.Hidden != "TRUE") && (wk_field_info.FieldName != "ContentType"))
					{
						if (wk_field_info.Type == FieldType.PlainText.ToString())
						{
							if (filename == null || filename == string.Empty)
							{
								continue;
							}
							// Writes the file name into the field's in-memory FieldValue, which
							// also changes the list entry passed in.
							wk_field_info.FieldValue = filename;
						}
						// Each row is separated from the previous one by 9 pixels.
						last_location_Y += 9;
						last_location_Y = this.AddInputControls2EditFieldForm(titleWidth, wk_field_info, last_location_Y, FieldSettingPanel);
					}
				}
			}
			// Re-aligns the content-type row above to the current title width. Its combo box's
			// parent is moved to the input-column X and stretched to the right padding, and its
			// title label is set to titleWidth.
			if (ContentTypeIDComboBox != null)
			{
				int wk_x = FieldSettingPanel.Padding.Left + titleWidth + 3;
				ContentTypeIDComboBox.Parent.Location = new Point(wk_x, ContentTypeIDComboBox.Parent.Location.Y);
				int wk_size = FieldSettingPanel.Width - FieldSettingPanel.Padding.Right - wk_x;
				ContentTypeIDComboBox.Parent.Size = new Size(wk_size, ContentTypeIDComboBox.Parent.Height);
				ContentTypeIDLabel.Size = new Size(titleWidth, ContentTypeIDLabel.Height);
			}

			SPWriteLog.Instance.Trace("ret:" + last_location_Y.ToString());
			SPWriteLog.Instance.Debug("End");
			return last_location_Y;
		}
		/// <summary>
		/// リフレッシュ
		/// </summary>
		void RefreshEditFormFieldSettingPanel(List<FieldInformation> fieldinfoList)
		{
			SPWriteLog.Instance.Debug("Start");
			//連動項目よる変化のあるFieldSettingPanelを処理する
			this.FieldSettingPanel.Dispose();
			this.FieldSettingPanel = new Panel();
			// Created at the location CreateField stored, with the full width of EditFormPanel.
			InitializePanelControlProperty wk_init = new InitializePanelControlProperty(EditFormPanel.Width, FieldSettingPanelLocation, new FieldInformation());
			this.AddControl2Panel(this.FieldSettingPanel, EditFormPanel, wk_init);
			FieldSettingPanel.Padding = EditFormPanel.Padding;
			// A temporary height. The real height is set after the rows are built.
			FieldSettingPanel.Size = new Size(FieldSettingPanel.Width, 100); //このままだとwidthが0でした。

			//表題部分のサイズを取得する
			int title_width = this.GetTitleAreaPreferredWidth(fieldinfoList);
			//入力エリアの作成
			int editform_lastlocation_Y = this.CreateEditFormField(title_width, fieldinfoList, this.FileName);
			// The panel height becomes the bottom of the last row, or 0 if no row was built.
			FieldSettingPanel.Size = new Size(FieldSettingPanel.Width, editform_lastlocation_Y);

			//パネルの子要素の右配置
			if (Utility.isLayoutRightToLeftEnv(TorvidexLoc.localeID))
			{
				//ここで右揃え
				Utility.SetR2LChildContainers(this.FieldSettingPanel, true);
			}
			SPWriteLog.Instance.Debug("End");
		}

		/// <summary>
		/// コンボボックスで表示コンテンツタイプを変更すると、そのフィールドの入力エリアを作り直す。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Event_ContentTypeIDComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
		{
			SPWriteLog.Instance.Debug("Start");

			List<FieldInformation> selectContentTypeALlFieldInfoList = null;
			if (this.ContentTypeIDComboBox != null)
			{
				// Finds the field list whose content type name matches the committed combo box
				// text.
				selectContentTypeALlFieldInfoList = this.DocLibInfo.FindFieldInfoListFromName(this.ContentTypeIDComboBox.SelectedItem.ToString());
			}
			//どうやってもだめだったら、選択中のコンテンツタイプで探してみる
			if (selectContentTypeALlFieldInfoList == null)
			{
				// Falls back to the library's currently selected content type. If that also yields
				// null, the panel is left as it was.
				selectContentTypeALlFieldInfoList = this.DocLibInfo.FindSelectContentTypeFieldInfoList();
			}

			if (selectContentTypeALlFieldInfoList != null)
			{
				RefreshEditFormFieldSettingPanel(selectContentTypeALlFieldInfoList);
			}

			SPWriteLog.Instance.Debug("End");
		}
		/// <summary>
		/// Removes from the combo box every content-type name that matches no entry in
		/// DocLibFieldInfoList. One name is removed per call, and then the method calls itself
		/// again. For items A, B, C where B and C are unknown: the first call removes B, the second
		/// removes C, and the third finds nothing and stops. Each removal happens after the scan
		/// has ended, so the Items collection is never changed while it is being enumerated.
		/// </summary>
		void UpdateContentTypeIDComboBox(ComboBox combobox)
		{
			SPWriteLog.Instance.Debug("Start");
			string not_suppoert_content_typename = null;
			foreach (string content_typename in combobox.Items)
			{
				bool is_support_content = false;
				foreach (DocLibFieldInformation wk_docLibFieldInfo in this.DocLibInfo.DocLibFieldInfoList)
				{
					if (wk_docLibFieldInfo.ContentTypeInfo.Name == content_typename)
					{
						is_support_content = true;
						break;
					}
				}
				if (is_support_content == false)
				{
					not_suppoert_content_typename = content_typename;
					break;
				}
			}

			if (not_suppoert_content_typename != null)
			{
				ContentTypeIDComboBox.Items.Remove(not_suppoert_content_typename);
				//他にもないか確認 再帰的にして表示要素がなくなるまで消す
				this.UpdateContentTypeIDComboBox(combobox);
			}

			SPWriteLog.Instance.Debug("End");
		}

		/// <summary>
		/// ButtonInitのEvent設定用
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void Event_ButtonInit_Click(object sender, System.EventArgs e)
		{
			SPWriteLog.Instance.Debug("Start");
			// Uses the same name lookup as the selection handler. The fallback here is the default
			// content type, not the selected one.
			List<FieldInformation> selectContentTypeALlFieldInfoList = null;
			if (this.ContentTypeIDComboBox != null)
			{
				selectContentTypeALlFieldInfoList = this.DocLibInfo.FindFieldInfoListFromName(this.ContentTypeIDComboBox.SelectedItem.ToString());
			}
			if (selectContentTypeALlFieldInfoList == null)
			{
				selectContentTypeALlFieldInfoList = this.DocLibInfo.FindDefaultContentTypeFieldInfoList();
			}
			if (selectContentTypeALlFieldInfoList == null)
			{
				// Neither content type gives a field list, so there is nothing to reset.
				SPWriteLog.Instance.Debug("End");
				return;
			}

			//更新前のリストとして引数に指定しているのにFindSelectContentTypeFieldInfoListを使ってはいけない
			//更新前の値を保持
			List<FieldNameValue> oldFieldValueList = new List<FieldNameValue>();
			// Each editable field's current value is saved and then replaced with its
			// DefaultValue, so the rebuilt controls show defaults.
			foreach (FieldInformation fieldInfo in selectContentTypeALlFieldInfoList)
			{
				if ((fieldInfo.ReadOnly != "TRUE") && (fieldInfo.Hidden != "TRUE") && (fieldInfo.FieldName != "ContentType"))
				{
					oldFieldValueList.Add(new FieldNameValue(System.Guid.Empty, fieldInfo.FieldName,
														 fieldInfo.FieldValue,
														 fieldInfo.DisplayName,
														 fieldInfo.DefaultValue));
					fieldInfo.FieldValue = fieldInfo.DefaultValue;
				}

			}

			if (selectContentTypeALlFieldInfoList != null)
			{
				RefreshEditFormFieldSettingPanel(selectContentTypeALlFieldInfoList);
			}

			//RefreshEditFormFieldSettingPanel中でフィールド値がデフォルトに置き換えられてしまうので、ボタンクリック前の値を出し直す。
			//そして、editfieldformへメモリ値を反映する
			foreach (FieldInformation fieldInfo in selectContentTypeALlFieldInfoList)
			{
				if ((fieldInfo.ReadOnly != "TRUE") && (fieldInfo.Hidden != "TRUE") && (fieldInfo.FieldName != "ContentType"))
				{
					// Saved values are matched by FieldName, and the first match wins. A PlainText
					// field whose value was overwritten with the file name during the rebuild
					// therefore gets its earlier value back here.
					FieldNameValue wk_OldFieldNameValue = oldFieldValueList.Find(fnvalue => fnvalue.FieldName == fieldInfo.FieldName);
					if (wk_OldFieldNameValue != null)
					{
						fieldInfo.FieldValue = wk_OldFieldNameValue.FieldValue;
					}
				}
			}
			SPWriteLog.Instance.Debug("End");
		}

		/// <summary>
		/// 初めてのメソッド作成
		/// </summary>
		public void CreateField() //ヘッダークラスで呼び出すだけとなります
		{
			// Entry point for the first layout. The header is drawn first, then the content-type
			// row, then the field panel below it.
			SPWriteLog.Instance.Debug("Start");
            //入力エリアの説明文
			int last_location_Y = this.AddEditFieldFormDescription();
            //選択されたコンテンツタイプを入力エリアに
            List<FieldInformation> selectContentTypeALlFieldInfoList = this.DocLibInfo.FindSelectContentTypeFieldInfoList();
            //万が一取り出せなかったらデフォルトのコンテンツタイプを入力エリアに表示する
            if (selectContentTypeALlFieldInfoList == null)
            {
                // If the selected content type yields no list, the default one is used. The list
                // may still be null, which leaves only the header and an empty field panel.
                selectContentTypeALlFieldInfoList = this.DocLibInfo.FindDefaultContentTypeFieldInfoList();
            }
			//表題部分のサイズ
			int titleWidth = this.GetTitleAreaPreferredWidth(selectContentTypeALlFieldInfoList);

			//ここではコンテンツタイプのFieldだけを追加する
			if (selectContentTypeALlFieldInfoList != null)
			{
                // Only the first visible, editable field named "ContentType" is drawn here,
                // directly on EditFormPanel. The loop stops right after it whether or not a combo
                // box came out of it.
                foreach (FieldInformation fieldInfo in selectContentTypeALlFieldInfoList)
                {
                    if ((fieldInfo.ReadOnly != "TRUE") && (fieldInfo.Hidden != "TRUE"))
                    {
                        if (fieldInfo.FieldName == "ContentType")
                        {
                            last_location_Y += 9;
                            last_location_Y = this.AddInputControls2EditFieldForm(titleWidth, fieldInfo, last_location_Y, EditFormPanel);
                            if (ContentTypeIDComboBox == null) break;
                            // Unsupported names are pruned before the handler is attached, so
                            // pruning raises no rebuild.
                            this.UpdateContentTypeIDComboBox(this.ContentTypeIDComboBox);
                            ContentTypeIDComboBox.SelectionChangeCommitted += Event_ContentTypeIDComboBox_SelectionChangeCommitted;
                            break;
                        }
					}
                }
			}
            
			// The Y just below the content-type row is stored for later rebuilds.
			FieldSettingPanelLocation = new Point(EditFormPanel.Location.X, last_location_Y);
			InitializePanelControlProperty wk_init = new InitializePanelControlProperty(EditFormPanel.Width, FieldSettingPanelLocation, new FieldInformation());
			this.AddControl2Panel(this.FieldSettingPanel, EditFormPanel, wk_init);
			FieldSettingPanel.Padding = EditFormPanel.Padding;
			// A temporary height, replaced once the field rows exist.
			FieldSettingPanel.Size = new Size(FieldSettingPanel.Width, 100); //このままだとwidthが0でした。

			//入力エリアの作成
			last_location_Y = this.CreateEditFormField(titleWidth, selectContentTypeALlFieldInfoList, this.FileName);
			// The panel is sized to the bottom of its last row.
			this.FieldSettingPanel.Size = new Size(FieldSettingPanel.Width, last_location_Y);

			//パネルの子要素の右配置
			if (Utility.isLayoutRightToLeftEnv(TorvidexLoc.localeID))
			{
				//ここで右揃え
				Utility.SetR2LChildContainers(EditFormPanel, true);
			}
			SPWriteLog.Instance.Debug("End");
		}
	}
}
