/*
 * Asks for a new name for one browser item, starting from its current name, and passes parent and
 * browser to the base dialog. On action, a root item has its account retitled and saved through
 * AccountsManager; any other item is renamed through its account's connection manager. The item's
 * displayed name is then updated.
 */
namespace BelriDor.ViewModels.Misc
{
    using Base;
    using Base.Browser;

    public class RenameItemViewModel : UniqueItemNamePromptDialogViewModel
    {
        private readonly BrowserItemViewModel _item;

        public RenameItemViewModel(BrowserItemViewModel item, BrowserItemViewModel parent, BrowserViewModel browser)
            : base(parent, browser)
        {
            _item = item;
            Text = item?.Name;
        }

        public override string Header => "Please enter a new name for the item";

        public override string DialogTitle => "Rename";

        #region Overrides of ActionableDialogViewModel

        protected override void OnAction()
        {
            // An unchanged name returns early, so no rename request is sent.
            if (_item.Name == Text) {
                return;
            }

            StatusMessage = "Renaming";

                var itemNewName = Text;

                if (_item.Type == StorageEntryType.Root) {
                    _item.Account.Title = itemNewName;
                    AccountsManager.Instance.Update(_item.Account);
                }
                else {
                    _item.Account.ConnectionManager.Rename(_item.Model, itemNewName);
                }

            // The local name changes only after the rename call returns; if that call throws, the
            // item keeps its old name.
            _item.Name = itemNewName;
        }

        #endregion
    }
}
