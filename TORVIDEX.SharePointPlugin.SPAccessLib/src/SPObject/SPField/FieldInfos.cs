/*
 * Holds typed descriptions of list fields, built from field-definition XML nodes, and turns them
 * into log text. Each Type*Info class extends FieldInformation. Its XmlNode constructor runs the
 * base constructor first, then reads its own attributes through GetFieldValueFromXmlNode; the
 * choice, date/time and unknown types then rewrite FieldValue. Every ToString follows one pattern:
 * pass the base text through RemoveBracket, append each non-empty 'Label:value' part with ' / '
 * between parts, then apply AddBracket once to the whole. TypeUserInfo also calls the
 * user-and-group web service to resolve its selection scope, and ServerTemplateExt maps numeric
 * template codes to ServerTemplate.
 */
using System.Collections.Generic;
using System.Xml;
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField
{
    /// <summary>
    /// -
    /// </summary>
    public class FieldNameValue
    {
        /// <summary>
        /// フィールドGUID
        /// </summary>
        public System.Guid GUID { get; set; }

        /// <summary>
        /// フィールド名
        /// </summary>
        public string FieldName { get; set; }

        /// <summary>
        /// フィールド値
        /// </summary>
        public string FieldValue { get; set; }

        /// <summary>
        /// DisplayName
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// DefaultValue
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// DefaultFormulaValue
        /// </summary>
        public string DefaultFormulaValue { get; set; }

        /// <summary>
        /// isDefaultFormula
        /// </summary>
        public bool isDefaultFormula { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public FieldNameValue()
        {
            SPWriteLog.Instance.Debug("Start");

            // GUID starts as Guid.Empty and the four strings as empty strings, so ToString leaves
            // them out. DefaultFormulaValue is left null and isDefaultFormula false; ToString
            // treats the null like an empty string.
            GUID = System.Guid.Empty;
            FieldName = string.Empty;
            FieldValue = string.Empty;
            DisplayName = string.Empty;
            DefaultValue = string.Empty;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="fieldname"></param>
        /// <param name="fieldvalue"></param>
        /// <param name="displayname"></param>
        /// <param name="defaultvalue"></param>
        public FieldNameValue(System.Guid guid, string fieldname, string fieldvalue, string displayname, string defaultvalue)
        {
            SPWriteLog.Instance.Debug("Start");

            // Arguments are stored as given, null included. DefaultFormulaValue and
            // isDefaultFormula are not set by this constructor and keep null and false.
            GUID = guid;
            FieldName = fieldname;
            FieldValue = fieldvalue;
            DisplayName = displayname;
            DefaultValue = defaultvalue;

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each part is either 'Label:value' or empty when the value is unset. A part is joined
            // with ' / ' only when both the text so far and the new part are non-empty, so no
            // leading, trailing or doubled separators appear. Example: GUID empty, FieldName
            // 'Title' and every other string empty gives 'FieldName:Title /
            // isDefaultFormula:False'.
            string guidTxt = (GUID != System.Guid.Empty) ? "GUID:" + GUID.ToString() : string.Empty;
            string fieldNameTxt = string.IsNullOrEmpty(FieldName) == false ? "FieldName:" + FieldName.ToString() : string.Empty;
            string guidFieldName = guidTxt + ((guidTxt == string.Empty || fieldNameTxt == string.Empty) ? fieldNameTxt : (" / " + fieldNameTxt));

            string fieldValueTxt = string.IsNullOrEmpty(FieldValue) == false ? "FieldValue:" + FieldValue.ToString() : string.Empty;
            string guidFieldNameFieldValue = guidFieldName + ((guidFieldName == string.Empty || fieldValueTxt == string.Empty) ? fieldValueTxt : (" / " + fieldValueTxt));

            string displayNameTxt = string.IsNullOrEmpty(DisplayName) == false ? "DisplayName:" + DisplayName.ToString() : string.Empty;
            string guidFieldNameFieldValueDisplayName = guidFieldNameFieldValue + ((guidFieldNameFieldValue == string.Empty || displayNameTxt == string.Empty) ? displayNameTxt : (" / " + displayNameTxt));

            string defaultValueTxt = string.IsNullOrEmpty(DefaultValue) == false ? "DefaultValue:" + DefaultValue.ToString() : string.Empty;
            string guidFieldNameFieldValueDisplayNameDefaultValue = guidFieldNameFieldValueDisplayName + ((guidFieldNameFieldValueDisplayName == string.Empty || defaultValueTxt == string.Empty) ? defaultValueTxt : (" / " + defaultValueTxt));

            string defaultFormulaValueTxt = string.IsNullOrEmpty(DefaultFormulaValue) == false ? "DefaultFormulaValue:" + DefaultFormulaValue.ToString() : string.Empty;
            string guidFieldNameFieldValueDisplayNameDefaultValueDefaultFormulaValue = guidFieldNameFieldValueDisplayNameDefaultValue + ((guidFieldNameFieldValueDisplayNameDefaultValue == string.Empty || defaultFormulaValueTxt == string.Empty) ? defaultFormulaValueTxt : (" / " + defaultFormulaValueTxt));

            // Unlike the other parts, the isDefaultFormula part is always present, so the text
            // passed to AddBracket is never empty.
            string isDefaultFormulaTxt = "isDefaultFormula:" + isDefaultFormula.ToString();
            string result = guidFieldNameFieldValueDisplayNameDefaultValueDefaultFormulaValue + ((guidFieldNameFieldValueDisplayNameDefaultValueDefaultFormulaValue == string.Empty || isDefaultFormulaTxt == string.Empty) ? isDefaultFormulaTxt : (" / " + isDefaultFormulaTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// Web Serviceで使用するTemplate
    /// </summary>
    public static class ServerTemplateExt
    {
        /// <summary>
        /// -
        /// </summary>
        /// <param name="serverTemplateCode"></param>
        /// <returns></returns>
        public static ServerTemplate StringToEnum(string serverTemplateCode)
        {
            int tmpCode = -1;

            // int.TryParse with its default styles accepts surrounding whitespace and a sign, so '
            // 101 ' still maps to DocumentLibrary. Null, empty or non-numeric text fails here and
            // gives InvalidTemplate.
            if (int.TryParse(serverTemplateCode, out tmpCode) == false)
            {
                return ServerTemplate.InvalidTemplate;
            }

            // Each case value equals the number of the ServerTemplate member it returns, so a
            // member added to the enum needs a matching case here. Numbers in the gaps, such as
            // 121, 203 or 300, fall out of the switch.
            switch (tmpCode)
            {
                case 100: return ServerTemplate.GenericList;
                case 101: return ServerTemplate.DocumentLibrary;
                case 102: return ServerTemplate.Survey;
                case 103: return ServerTemplate.LinksList;
                case 104: return ServerTemplate.AnnouncementsList;
                case 105: return ServerTemplate.ContactsList;
                case 106: return ServerTemplate.EventsList;
                case 107: return ServerTemplate.TasksList;
                case 108: return ServerTemplate.DiscussionBoard;
                case 109: return ServerTemplate.PictureLibrary;
                case 110: return ServerTemplate.DataSources;
                case 111: return ServerTemplate.SiteTemplateGallery;
                case 112: return ServerTemplate.UserInformationList;
                case 113: return ServerTemplate.WebPartGallery;
                case 114: return ServerTemplate.ListTemplateGallery;
                case 115: return ServerTemplate.XMLFormLibrary;
                case 116: return ServerTemplate.MasterPagesGallery;
                case 117: return ServerTemplate.NoCodeWorkflows;
                case 118: return ServerTemplate.CustomWorkflowProcess;
                case 119: return ServerTemplate.WikiPageLibrary;
                case 120: return ServerTemplate.CustomGridForAList;

                case 130: return ServerTemplate.DataConnectionLibrary;

                case 140: return ServerTemplate.WorkflowHistory;

                case 150: return ServerTemplate.GanttTasksList;

                case 200: return ServerTemplate.MeetingSeriesList;
                case 201: return ServerTemplate.MeetingAgendaList;
                case 202: return ServerTemplate.MeetingAttendeesList;
                case 204: return ServerTemplate.MeetingDecisionsList;
                case 207: return ServerTemplate.MeetingObjectivesList;
                case 210: return ServerTemplate.MeetingtextBox;
                case 211: return ServerTemplate.MeetingThingsToBringList;
                case 212: return ServerTemplate.MeetingWorkspacePagesList;

                case 301: return ServerTemplate.BlogPostsList;
                case 302: return ServerTemplate.BlogCommentsList;
                case 303: return ServerTemplate.BlogCategoriesList;

                case 1100: return ServerTemplate.IssueTracking;

                case 1200: return ServerTemplate.AdministratorTasksList;
            }

            // Reached for any number that parsed but has no case above.
            return ServerTemplate.InvalidTemplate;
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeBooleanInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public TypeBooleanInfo()
        {
            // Adds no members to FieldInformation; only its type sets boolean fields apart.
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeBooleanInfo(XmlNode xn)
            : base(xn)
        {
            // Only forwards the node to the base constructor; nothing further is read.
            SPWriteLog.Instance.Debug("Call");
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeCalculatedInfo : FieldInformation
    {

        /// <summary>
        /// -
        /// </summary>
        public string ResultType { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeCalculatedInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeCalculatedInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // ResultType is read from the same node after the base constructor has run, and is
            // kept as raw text.
            ResultType = GetFieldValueFromXmlNode(xn, "ResultType");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The base text is passed through RemoveBracket, extended, and then AddBracket is
            // applied once to the whole. The same three steps recur in every subclass ToString
            // below.
            string rtn = SPAccessLib.SPWriteLog.RemoveBracket(base.ToString());

            string resultTypeTxt = string.IsNullOrEmpty(ResultType) == false ? "ResultType:" + ResultType.ToString() : string.Empty;
            // An empty ResultType leaves the base text unchanged. With base text 'X' and
            // ResultType 'Number' the result is 'X / ResultType:Number'; with empty base text it
            // is just 'ResultType:Number'.
            string result = rtn + ((rtn == string.Empty || resultTypeTxt == string.Empty) ? resultTypeTxt : (" / " + resultTypeTxt));

            return TORVIDEX.SharePointPlugin.SPAccessLib.SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeChoiceInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string FillInChoice { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public List<string> ChoiceValues { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public List<string> ChoiceMenuList { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeChoiceInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            // Only ChoiceMenuList is created. Format, FillInChoice and ChoiceValues stay null, so
            // ToString prints 'ChoiceMenuList:' with nothing after it.
            ChoiceMenuList = new List<string>();

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeChoiceInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Format and FillInChoice are kept as raw attribute text. After the menu list is
            // built, FieldValue is replaced by DefaultValue: an empty DefaultValue gives an empty
            // FieldValue and a null one stays null.
            Format = GetFieldValueFromXmlNode(xn, "Format");
            FillInChoice = GetFieldValueFromXmlNode(xn, "FillInChoice");

            ChoiceMenuList = new List<string>();

            // The node is reloaded from its OuterXml into a separate XmlDocument, and every CHOICE
            // element at any depth is collected in document order. The tag name match is
            // case-sensitive, duplicates are kept, and a node without CHOICE elements leaves the
            // list empty.
            if (xn.OuterXml != null && xn.OuterXml != "")
            {
                XmlDocument xd = new XmlDocument();
                xd.LoadXml(xn.OuterXml);
                XmlNodeList xnl = xd.GetElementsByTagName("CHOICE");

                foreach (XmlNode item in xnl)
                {
                    ChoiceMenuList.Add(item.InnerText);
                }
            }

            //通常はDefaultValueの値を初期値にする
            FieldValue = ((DefaultValue != string.Empty) ? DefaultValue : string.Empty);


            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string baseString = SPWriteLog.RemoveBracket(base.ToString());

            string formatTxt = string.IsNullOrEmpty(Format) == false ? "Format:" + Format.ToString() : string.Empty;
            string baseStringFormat = baseString + ((baseString == string.Empty || formatTxt == string.Empty) ? formatTxt : (" / " + formatTxt));

            string fillInChoiceTxt = string.IsNullOrEmpty(FillInChoice) == false ? "FillInChoice:" + FillInChoice.ToString() : string.Empty;
            string baseStringFormatFillInChoice = baseStringFormat + ((baseStringFormat == string.Empty || fillInChoiceTxt == string.Empty) ? fillInChoiceTxt : (" / " + fillInChoiceTxt));

            // Neither constructor fills ChoiceValues, so this part appears only after a caller
            // assigns the list. A non-null but empty list still prints its label.
            string choiceValuesTxt = (ChoiceValues != null) ? "ChoiceValues:" + string.Join(", ", ChoiceValues.ToArray()) : string.Empty;
            string baseStringFormatFillInChoiceChoiceValues = baseStringFormatFillInChoice + ((baseStringFormatFillInChoice == string.Empty || choiceValuesTxt == string.Empty) ? choiceValuesTxt : (" / " + choiceValuesTxt));

            // ChoiceMenuList is non-null after either constructor, so its label is printed even
            // when there are no choices, as 'ChoiceMenuList:'.
            string choiceMenuListTxt = (ChoiceMenuList != null) ? "ChoiceMenuList:" + string.Join(", ", ChoiceMenuList.ToArray()) : string.Empty;
            string result = baseStringFormatFillInChoiceChoiceValues + ((baseStringFormatFillInChoiceChoiceValues == string.Empty || choiceMenuListTxt == string.Empty) ? choiceMenuListTxt : (" / " + choiceMenuListTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeCurrencyInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Decimals { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string LCID { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeCurrencyInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeCurrencyInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Max, Min, Decimals and LCID are stored exactly as read. They are not parsed as
            // numbers and no range check is made here.
            Max = GetFieldValueFromXmlNode(xn, "Max");
            Min = GetFieldValueFromXmlNode(xn, "Min");
            Decimals = GetFieldValueFromXmlNode(xn, "Decimals");
            LCID = GetFieldValueFromXmlNode(xn, "LCID");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string baseString = SPWriteLog.RemoveBracket(base.ToString());

            // Parts are appended in the order Max, Min, Decimals, LCID. With empty base text and
            // only Min '0' and Decimals '2' set, the result is 'Min:0 / Decimals:2'.
            string maxTxt = string.IsNullOrEmpty(Max) == false ? "Max:" + Max.ToString() : string.Empty;
            string baseStringMax = baseString + ((baseString == string.Empty || maxTxt == string.Empty) ? maxTxt : (" / " + maxTxt));

            string minTxt = string.IsNullOrEmpty(Min) == false ? "Min:" + Min.ToString() : string.Empty;
            string baseStringMaxMin = baseStringMax + ((baseStringMax == string.Empty || minTxt == string.Empty) ? minTxt : (" / " + minTxt));

            string decimalsTxt = string.IsNullOrEmpty(Decimals) == false ? "Decimals:" + Decimals.ToString() : string.Empty;
            string baseStringMaxMinDecimals = baseStringMaxMin + ((baseStringMaxMin == string.Empty || decimalsTxt == string.Empty) ? decimalsTxt : (" / " + decimalsTxt));

            string lcidTxt = string.IsNullOrEmpty(LCID) == false ? "LCID:" + LCID.ToString() : string.Empty;
            string result = baseStringMaxMinDecimals + ((baseStringMaxMinDecimals == string.Empty || lcidTxt == string.Empty) ? lcidTxt : (" / " + lcidTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeDateTimeInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string Format { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeDateTimeInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeDateTimeInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Format is read first because both DateOnly steps below depend on it.
            Format = GetFieldValueFromXmlNode(xn, "Format");

            //今日だったら
            if (FieldValue == "[today]")
            {
                // The '[today]' token becomes the current local time in the current culture's
                // default format, so it goes through the same normalisation as a stored value.
                FieldValue = System.DateTime.Now.ToString();
            }

            //Format="DateOnly"の時、FieldValue末尾の"T00:00:00Z"を削除
            if (Format == "DateOnly")
            {
                // For DateOnly, everything from the first 'T' onward is cut, turning
                // 'yyyy-MM-ddThh:mm:ssZ' into 'yyyy-MM-dd'. Because the test is pos > 0, a value
                // with no 'T', or with 'T' at index 0, is left unchanged.
                int pos = FieldValue.IndexOf('T');

                if (pos > 0)
                {
                    FieldValue = FieldValue.Substring(0, pos);
                }
            }

            System.DateTime tmpDate;

            // If the text parses under the current culture, it is rewritten with
            // DateTime.ToString(). If it does not parse, FieldValue keeps the text left by the
            // steps above.
            if (System.DateTime.TryParse(FieldValue, out tmpDate))
            {
                FieldValue = tmpDate.ToString();

                //Format="DateOnly"の時、DateTimeは削除
                if (Format == "DateOnly")
                {
                    // For DateOnly, the reformatted value is cut at its first space, the space
                    // that separates date from time in the general format.
                    int pos = FieldValue.IndexOf(' ');

                    if (pos > 0)
                    {
                        FieldValue = FieldValue.Substring(0, pos);
                    }
                }
            }


            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string rtn = SPWriteLog.RemoveBracket(base.ToString());

            string formatTxt = string.IsNullOrEmpty(Format) == false ? "Format:" + Format.ToString() : string.Empty;
            string result = rtn + ((rtn == string.Empty || formatTxt == string.Empty) ? formatTxt : (" / " + formatTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeFileInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public TypeFileInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeFileInfo(XmlNode xn)
            : base(xn)
        {
            // Only forwards the node to the base constructor; nothing further is read.
            SPWriteLog.Instance.Debug("Call");
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeLookupInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string List { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string ShowField { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string UnlimitedLengthInDocumentLibrary { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Mult { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeLookupInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeLookupInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // List, ShowField, UnlimitedLengthInDocumentLibrary and Mult are stored as raw
            // attribute text. Mult is not turned into a flag here, unlike
            // TypeUserInfo.IsMultiSelect.
            List = GetFieldValueFromXmlNode(xn, "List");
            ShowField = GetFieldValueFromXmlNode(xn, "ShowField");
            UnlimitedLengthInDocumentLibrary = GetFieldValueFromXmlNode(xn, "UnlimitedLengthInDocumentLibrary");
            Mult = GetFieldValueFromXmlNode(xn, "Mult");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string baseString = SPWriteLog.RemoveBracket(base.ToString());

            // Parts follow the base text in the order List, ShowField,
            // UnlimitedLengthInDocumentLibrary, Mult, and each is skipped when null or empty.
            string listTxt = string.IsNullOrEmpty(List) == false ? "List:" + List.ToString() : string.Empty;
            string baseStringList = baseString + ((baseString == string.Empty || listTxt == string.Empty) ? listTxt : (" / " + listTxt));

            string showFieldTxt = string.IsNullOrEmpty(ShowField) == false ? "ShowField:" + ShowField.ToString() : string.Empty;
            string baseStringListShowField = baseStringList + ((baseStringList == string.Empty || showFieldTxt == string.Empty) ? showFieldTxt : (" / " + showFieldTxt));

            string unlimitedLengthTxt = string.IsNullOrEmpty(UnlimitedLengthInDocumentLibrary) == false ? "UnlimitedLengthInDocumentLibrary:" + UnlimitedLengthInDocumentLibrary.ToString() : string.Empty;
            string baseStringListShowFieldUnlimitedLength = baseStringListShowField + ((baseStringListShowField == string.Empty || unlimitedLengthTxt == string.Empty) ? unlimitedLengthTxt : (" / " + unlimitedLengthTxt));

            string multTxt = string.IsNullOrEmpty(Mult) == false ? "Mult:" + Mult.ToString() : string.Empty;
            string result = baseStringListShowFieldUnlimitedLength + ((baseStringListShowFieldUnlimitedLength == string.Empty || multTxt == string.Empty) ? multTxt : (" / " + multTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeNoteInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string NumLines { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string UnlimitedLengthInDocumentLibrary { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeNoteInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeNoteInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // NumLines is kept as text and is not parsed as a number.
            NumLines = GetFieldValueFromXmlNode(xn, "NumLines");
            UnlimitedLengthInDocumentLibrary = GetFieldValueFromXmlNode(xn, "UnlimitedLengthInDocumentLibrary");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string rtn = SPWriteLog.RemoveBracket(base.ToString());

            string numLinesTxt = string.IsNullOrEmpty(NumLines) == false ? "NumLines:" + NumLines.ToString() : string.Empty;
            // With empty base text and NumLines '6', the result is 'NumLines:6'. The
            // UnlimitedLengthInDocumentLibrary part is added after it only when that value is set.
            string baseStringNumLines = rtn + ((rtn == string.Empty || numLinesTxt == string.Empty) ? numLinesTxt : (" / " + numLinesTxt));

            string UnlimitedLengthInDocumentLibraryTxt = string.IsNullOrEmpty(UnlimitedLengthInDocumentLibrary) == false ? "UnlimitedLengthInDocumentLibrary:" + UnlimitedLengthInDocumentLibrary.ToString() : string.Empty;
            string result = baseStringNumLines + ((baseStringNumLines == string.Empty || UnlimitedLengthInDocumentLibraryTxt == string.Empty) ? UnlimitedLengthInDocumentLibraryTxt : (" / " + UnlimitedLengthInDocumentLibraryTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeNumberInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Percentage { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Decimals { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeNumberInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeNumberInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Values are read in the order Max, Min, Percentage, Decimals, but ToString prints
            // Decimals before Percentage.
            Max = GetFieldValueFromXmlNode(xn, "Max");
            Min = GetFieldValueFromXmlNode(xn, "Min");
            Percentage = GetFieldValueFromXmlNode(xn, "Percentage");
            Decimals = GetFieldValueFromXmlNode(xn, "Decimals");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string baseString = SPWriteLog.RemoveBracket(base.ToString());

            string maxTxt = string.IsNullOrEmpty(Max) == false ? "Max:" + Max.ToString() : string.Empty;
            string baseStringMax = baseString + ((baseString == string.Empty || maxTxt == string.Empty) ? maxTxt : (" / " + maxTxt));

            string minTxt = string.IsNullOrEmpty(Min) == false ? "Min:" + Min.ToString() : string.Empty;
            string baseStringMaxMin = baseStringMax + ((baseStringMax == string.Empty || minTxt == string.Empty) ? minTxt : (" / " + minTxt));

            string decimalsTxt = string.IsNullOrEmpty(Decimals) == false ? "Decimals:" + Decimals.ToString() : string.Empty;
            string baseStringMaxMinDecimals = baseStringMaxMin + ((baseStringMaxMin == string.Empty || decimalsTxt == string.Empty) ? decimalsTxt : (" / " + decimalsTxt));

            string percentageTxt = string.IsNullOrEmpty(Percentage) == false ? "Percentage:" + Percentage.ToString() : string.Empty;
            string result = baseStringMaxMinDecimals + ((baseStringMaxMinDecimals == string.Empty || percentageTxt == string.Empty) ? percentageTxt : (" / " + percentageTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeTextInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string MaxLength { get; set; }


        /// <summary>
        /// -
        /// </summary>
        public TypeTextInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeTextInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // MaxLength stays a string; no length check is applied to FieldValue here.
            MaxLength = GetFieldValueFromXmlNode(xn, "MaxLength");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string rtn = SPWriteLog.RemoveBracket(base.ToString());

            string maxLengthTxt = string.IsNullOrEmpty(MaxLength) == false ? "MaxLength:" + MaxLength.ToString() : string.Empty;
            string result = rtn + ((rtn == string.Empty || maxLengthTxt == string.Empty) ? maxLengthTxt : (" / " + maxLengthTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeURLInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string Format { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public TypeURLInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public TypeURLInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Format is kept as raw attribute text; this class reads nothing else from the node.
            Format = GetFieldValueFromXmlNode(xn, "Format");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string rtn = SPWriteLog.RemoveBracket(base.ToString());

            string formatTxt = string.IsNullOrEmpty(Format) == false ? "Format:" + Format.ToString() : string.Empty;
            string result = rtn + ((rtn == string.Empty || formatTxt == string.Empty) ? formatTxt : (" / " + formatTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class TypeUserInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public string ShowField { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string UserSelectionMode { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string UserSelectionScope { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public string Mult { get; set; }

        /// <summary>
        /// -
        /// </summary>
        public bool IsMultiSelect
        {
            get
            {
                // Only the exact, case-sensitive text 'TRUE' counts as multi-select. Null, empty,
                // 'true' or any other value gives false.
                if (string.IsNullOrEmpty(Mult)) { return false; }
                if (Mult != "TRUE") { return false; }
                return true;
            }
        }


        /// <summary>
        /// -
        /// </summary>
        public TypeUserInfo()
        {
            SPWriteLog.Instance.Debug("Call");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xmlNode"></param>
        public TypeUserInfo(XmlNode xmlNode)
            : base(xmlNode)
        {
            SPWriteLog.Instance.Debug("Start");

            // The four attributes are read after the base constructor. UserSelectionScope decides
            // which service lookups the methods below perform: '0' takes one path and every other
            // value, null included, takes the other.
            ShowField = GetFieldValueFromXmlNode(xmlNode, "ShowField");
            UserSelectionMode = GetFieldValueFromXmlNode(xmlNode, "UserSelectionMode");
            UserSelectionScope = GetFieldValueFromXmlNode(xmlNode, "UserSelectionScope");
            Mult = GetFieldValueFromXmlNode(xmlNode, "Mult");

            SPWriteLog.Instance.Debug("End");
        }


        /// <summary>
        /// -
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        private string GetGroupNameFromAccountInfo(LoginAccountInformation accountInfo)
        {
            SPWriteLog.Instance.Debug("Start");

            string groupName = string.Empty;

            // Builds a new web service client for the given account and fetches the site's group
            // list on each call; nothing is cached between calls.
            SPAccessUserAndGroupWebService UserAndGroupService = new SPAccessUserAndGroupWebService(accountInfo);
            List<GroupInformation> groupInfoList = UserAndGroupService.GetGroupInfoListFromSite();

            // The first group whose ID string equals UserSelectionScope wins. If none matches, the
            // empty string is returned, and callers pass it on as the group name.
            foreach (GroupInformation tmpGrpInfo in groupInfoList)
            {
                if (tmpGrpInfo.ID == UserSelectionScope)
                {
                    groupName = tmpGrpInfo.Name;
                    break;
                }
            }

            SPWriteLog.Instance.Trace("ret:" + ((groupName != null) ? groupName : "null"));

            SPWriteLog.Instance.Debug("End");
            return groupName;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        public bool IsUnauthorized(LoginAccountInformation accountInfo)
        {
            // A scope of '0' never contacts the service and returns false. Any other scope looks
            // up the group name and then its members; the member list itself is discarded, because
            // only whether the calls throw matters.
            if (UserSelectionScope != "0")
            {
                try
                {
                    SPAccessUserAndGroupWebService UserAndGroupService = new SPAccessUserAndGroupWebService(accountInfo);
                    // GetGroupNameFromAccountInfo runs inside the try, so a failure while listing
                    // site groups is also reported as unauthorized, not only a failure to list
                    // members.
                    UserAndGroupService.GetUserInfoListFromGroupName(GetGroupNameFromAccountInfo(accountInfo));
                }
                catch (System.Exception)
                {
                    //権限無しと判断。エラーは正常動作とする。
                    return true;
                }
            }

            // Reached when the scope is '0' or when both service calls returned without throwing.
            return false;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        public List<UserInformation> GetUserInfoListFromAccountInfo(LoginAccountInformation accountInfo)
        {
            SPWriteLog.Instance.Debug("Start");

            List<UserInformation> userInfoList;

            // Unlike IsUnauthorized, this method does not catch exceptions from the service calls,
            // so they reach the caller.
            SPAccessUserAndGroupWebService UserAndGroupService = new SPAccessUserAndGroupWebService(accountInfo);

            if (UserSelectionScope != "0")
            {
                // A scope other than '0' limits the result to members of the matching group. When
                // no group matches, the empty name is passed to the member lookup.
                string tmpGrpName = GetGroupNameFromAccountInfo(accountInfo);
                userInfoList = UserAndGroupService.GetUserInfoListFromGroupName(tmpGrpName);
            }
            else
            {
                // Scope '0' lists the users of the web, passing true to GetUserInfoListFromWeb.
                userInfoList = UserAndGroupService.GetUserInfoListFromWeb(true);
            }

            SPWriteLog.Instance.Debug("End");
            return userInfoList;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="accountInfo"></param>
        /// <returns></returns>
        public List<GroupInformation> GetGroupInfoListFromAccountInfo(LoginAccountInformation accountInfo)
        {
            SPWriteLog.Instance.Debug("Start");

            // Starts empty, so a scope other than '0' returns an empty list without any service
            // call.
            List<GroupInformation> groupInfoList = new List<GroupInformation>();

            if (UserSelectionScope == "0")
            {
                SPAccessUserAndGroupWebService userAndGroupService = new SPAccessUserAndGroupWebService(accountInfo);
                // Only scope '0' fetches every site group. This mirrors
                // GetUserInfoListFromAccountInfo, where any other scope instead narrows the users
                // to one group.
                groupInfoList = userAndGroupService.GetGroupInfoListFromSite();
            }

            SPWriteLog.Instance.Debug("End");
            return groupInfoList;
        }

        /// <summary>
        /// -
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ShowField, UserSelectionMode, UserSelectionScope and Mult follow the base text.
            // IsMultiSelect is derived from Mult and is not printed separately.
            string baseString = SPWriteLog.RemoveBracket(base.ToString());

            string showFieldTxt = string.IsNullOrEmpty(ShowField) == false ? "ShowField:" + ShowField.ToString() : string.Empty;
            string baseStringShowField = baseString + ((baseString == string.Empty || showFieldTxt == string.Empty) ? showFieldTxt : (" / " + showFieldTxt));

            string userSelectionModeTxt = string.IsNullOrEmpty(UserSelectionMode) == false ? "UserSelectionMode:" + UserSelectionMode.ToString() : string.Empty;
            string baseStringShowFieldUserSelectionMode = baseStringShowField + ((baseStringShowField == string.Empty || userSelectionModeTxt == string.Empty) ? userSelectionModeTxt : (" / " + userSelectionModeTxt));

            string userSelectionScopeTxt = string.IsNullOrEmpty(UserSelectionScope) == false ? "UserSelectionScope:" + UserSelectionScope.ToString() : string.Empty;
            string baseStringShowFieldUserSelectionModeUserSelectionScope = baseStringShowFieldUserSelectionMode + ((baseStringShowFieldUserSelectionMode == string.Empty || userSelectionScopeTxt == string.Empty) ? userSelectionScopeTxt : (" / " + userSelectionScopeTxt));

            string multTxt = string.IsNullOrEmpty(Mult) == false ? "Mult:" + Mult.ToString() : string.Empty;
            string result = baseStringShowFieldUserSelectionModeUserSelectionScope + ((baseStringShowFieldUserSelectionModeUserSelectionScope == string.Empty || multTxt == string.Empty) ? multTxt : (" / " + multTxt));

            return SPWriteLog.AddBracket(result);
        }
    }

    /// <summary>
    /// -
    /// </summary>
    public class UnknownTypeInfo : FieldInformation
    {
        /// <summary>
        /// -
        /// </summary>
        public UnknownTypeInfo()
        {
            SPWriteLog.Instance.Debug("Start");

            // The parameterless constructor and the XmlNode constructor both set FieldValue to a
            // localized notice, so this type never exposes a field's own value.
            FieldValue = TorvidexLoc.Instance.Loc("Editing of this field is not supported.");

            SPWriteLog.Instance.Debug("End");
        }

        /// <summary>
        /// -
        /// </summary>
        /// <param name="xn"></param>
        public UnknownTypeInfo(XmlNode xn)
            : base(xn)
        {
            SPWriteLog.Instance.Debug("Start");

            // Set after the base constructor, so it replaces any FieldValue the base constructor
            // left.
            FieldValue = TorvidexLoc.Instance.Loc("Editing of this field is not supported.");

            SPWriteLog.Instance.Debug("End");
        }
    }
}
