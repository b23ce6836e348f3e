/*
 * Defines the numeric codes for field kinds and list templates. FieldType runs from 0 to 20 with
 * no gaps. ServerTemplate members use the template numbers that ServerTemplateExt.StringToEnum
 * parses from text, with -1 for anything it cannot map. Those numbers skip values, so casting an
 * arbitrary int can yield a ServerTemplate with no named member.
 */
using TORVIDEX.SharePointPlugin.SPStandardLib;

namespace TORVIDEX.SharePointPlugin.SPAccessLib.SPObject.SPField
{
    /// <summary>
    /// -
    /// </summary>
    public enum FieldType
    {
        /// <summary>
        /// File is 0, so any FieldType field or variable left unassigned reads as File.
        /// </summary>
        File = 0,
        Text = 1,
        Note = 2,
        Choice = 3,
        MultiChoice = 4,
        Number = 5,
        Currency = 6,
        DateTime = 7,
        Lookup = 8,
        LookupMulti = 9,
        Boolean = 10,
        User = 11,
        UserMulti = 12,
        URL = 13,
        Calculated = 14,
        HTML = 15,
        Image = 16,
        Link = 17,
        SummaryLinks = 18,
        // Names the plug-in compares with FieldInformation.Type.
        PlainText = 19,
        Computed = 20
    };

    /// <summary>
    /// Web Serviceで使用するTemplate
    /// </summary>
    public enum ServerTemplate
    {
        /// <summary>
        /// StringToEnum returns this value for unparsable text and for numbers without a case, so
        /// callers test for it instead of catching an exception.
        /// </summary>
        InvalidTemplate = -1,

        //モジュールを使用する場合、ServerTemplateExt::StringToEnumを編集すること

        GenericList = 100,

        DocumentLibrary = 101,
        Survey = 102,
        LinksList = 103,
        AnnouncementsList = 104,
        ContactsList = 105,
        EventsList = 106,
        TasksList = 107,
        DiscussionBoard = 108,
        PictureLibrary = 109,
        DataSources = 110,
        SiteTemplateGallery = 111,
        UserInformationList = 112,
        WebPartGallery = 113,
        ListTemplateGallery = 114,
        XMLFormLibrary = 115,
        MasterPagesGallery = 116,
        NoCodeWorkflows = 117,
        CustomWorkflowProcess = 118,
        WikiPageLibrary = 119,
        CustomGridForAList = 120,

        DataConnectionLibrary = 130,

        WorkflowHistory = 140,

        GanttTasksList = 150,

        MeetingSeriesList = 200,
        MeetingAgendaList = 201,
        MeetingAttendeesList = 202,
        MeetingDecisionsList = 204,
        MeetingObjectivesList = 207,
        MeetingtextBox = 210,
        MeetingThingsToBringList = 211,
        MeetingWorkspacePagesList = 212,
        BlogPostsList = 301,
        BlogCommentsList = 302,
        BlogCategoriesList = 303,
        IssueTracking = 1100,
        AdministratorTasksList = 1200,
    }
}
