using TORVIDEX.SharePointPlugin.SPPlugin.FileUpload;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;

namespace TORVIDEX.SharePointPlugin.SPPlugin.ChangeWizardDisplay
{
    /// <summary>
    /// Pages of the settings wizard. Initialize is the default of a request that names no page.
    /// </summary>
    public enum WizardType
    {
        Initialize,
        Login,
        Upload,
        Checkin
    }

    /// <summary>
    /// One page of the settings wizard; every page gets every call and acts on its own type.
    /// </summary>
    internal interface IChangeWizardDisplay
    {
        void InitializeWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting);

        void SetFileUploadSettingFromWizardComponent(SettingWizardForm form, FileUploadSetting fileUploadSetting);

        void ChangeDisplayWizard(WizardType wizType);

        bool CheckPreConditionButtonBackClick(WizardType wizType);

        bool CheckPreConditionButtonNextClick(WizardType wizType);

        bool CheckPreConditionButtonFinishClick(WizardType wizType);

        bool CheckPreConditionButtonCancelClick(WizardType wizType);
    }
}
