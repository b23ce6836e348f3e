namespace TORVIDEX.SharePointPlugin.SPAccessLib.WSS3_Lists
{
    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void AddAttachmentCompletedEventHandler(object sender, AddAttachmentCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void AddDiscussionBoardItemCompletedEventHandler(object sender, AddDiscussionBoardItemCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void AddListCompletedEventHandler(object sender, AddListCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void AddListFromFeatureCompletedEventHandler(object sender, AddListFromFeatureCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void ApplyContentTypeToListCompletedEventHandler(object sender, ApplyContentTypeToListCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void CheckInFileCompletedEventHandler(object sender, CheckInFileCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void CheckOutFileCompletedEventHandler(object sender, CheckOutFileCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void CreateContentTypeCompletedEventHandler(object sender, CreateContentTypeCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void DeleteAttachmentCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void DeleteContentTypeCompletedEventHandler(object sender, DeleteContentTypeCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void DeleteContentTypeXmlDocumentCompletedEventHandler(object sender, DeleteContentTypeXmlDocumentCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void DeleteListCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void GetAttachmentCollectionCompletedEventHandler(object sender, GetAttachmentCollectionCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void GetListAndViewCompletedEventHandler(object sender, GetListAndViewCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void GetListCollectionCompletedEventHandler(object sender, GetListCollectionCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void GetListCompletedEventHandler(object sender, GetListCompletedEventArgs e);

    /// <summary>
    /// -
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.3761.0")]
    public delegate void GetListContentTypeCompletedEventHandler(object sender, GetListContentTypeCompletedEventArgs e);
}
