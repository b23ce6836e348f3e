using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TORVIDEX.SharePointPlugin.SPAccessLib;
using TORVIDEX.SharePointPlugin.SPAccessLib.SPObject;
using TORVIDEX.SharePointPlugin.SPPlugin.UI;
using Xunit;

namespace Enterprise.Tests.SharePoint
{
    /// <summary>The plug-in's property dialog for the stand-in's "Report" content type, driven as a
    /// user would: find the open form, fill its inputs, press its buttons.</summary>
    [Collection(PluginJobsTests.SharedState)]
    public class EditFieldFormTests : IClassFixture<SharePointServerFixture>
    {
        readonly SharePointServerFixture site;

        public EditFieldFormTests(SharePointServerFixture site) { this.site = site; }

        static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        internal static T Input<T>(Form form, string name) where T : Control => All(form).OfType<T>().First(c => c.Name == name);

        [Fact]
        public void LaysOutAnInputPerFieldRefusesAnEmptyRequiredFieldAndStoresTheValues()
        {
            var account = new LoginAccountInformation(site.SiteUrl, "alice", "alice-pass", "", LoginAccountInformation.AuthenticationMethod.NON);
            var service = new SPAccessFieldInformationService(account);
            service.SetSelectedFileUploadTreeNodeInfo(new TreeNodeInformation("Documents", 1, site.SiteUrl + "\\Documents", false, false));
            DocLibInformation docLib = service.GetDocLibInfo();
            Assert.True(docLib.SetSelectContentTypeInfo("Report"));
            var fields = docLib.FindSelectContentTypeFieldInfoList();
            string Value(string name) => fields.First(f => f.FieldName == name).FieldValue;
            // As a stored setting brings it (ControlFileUpload copies the saved values in): the
            // content type row names the chosen type.
            fields.First(f => f.FieldName == "ContentType").FieldValue = "Report";
            // A link whose description holds a comma.
            fields.First(f => f.FieldName == "SourceLink").FieldValue = "http://127.0.0.1/spec, Q1,Q2";
            string[] link = null;

            var layout = new Dictionary<string, string>();
            var boxes = new List<string>();   // message box text, with PageCount as stored then
            int ticks = 0;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                Form form = Application.OpenForms.OfType<EditFieldForm>().FirstOrDefault();
                Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is EditFieldForm));
                if (box != null)
                {
                    // Mono's message box keeps its text in this field.
                    var text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    boxes.Add(text?.GetValue(box) + " / " + Value("PageCount"));
                    box.Close();
                }
                else if (form != null && ++ticks == 1)
                {
                    foreach (Control c in All(form).Where(c => c.Name != "" && !layout.ContainsKey(c.Name)))
                        layout[c.Name] = c.GetType().Name;
                    link = All(form).Where(c => c.Name == "SourceLink").Select(c => c.Text).ToArray();
                    Input<TextBox>(form, "PageCount").Text = "42";
                    form.BeginInvoke((Action)(() => Input<Button>(form, "button_OK").PerformClick()));
                }
                else if (form != null && boxes.Count == 1 && ticks < 100)
                {
                    ticks = 100;
                    Input<TextBox>(form, "Reference").Text = "RPT-2024-009";
                    Input<TextBox>(form, "Reviewer").Text = @"spdemo\alice";
                    form.BeginInvoke((Action)(() => Input<Button>(form, "button_OK").PerformClick()));
                }
                else if (form != null && ++ticks > 200) form.Close();   // never hang
            };
            timer.Start();
            DialogResult result;
            using (var dialog = new EditFieldForm(account, docLib, "new.txt", false)) result = dialog.ShowDialog();
            timer.Dispose();

            // One input per field the user may edit, of the field type's kind.
            Assert.All(fields.Where(f => f.ReadOnly != "TRUE" && f.Hidden != "TRUE"), f => Assert.True(layout.ContainsKey(f.FieldName), f.FieldName));
            Assert.Equal(new[] { "TextBox", "TextBox", "ComboBox", "DateTimePicker", "TextBox", "TextBox" },
                new[] { "Reference", "PageCount", "Department", "ReportDate", "Reviewer", "RelatedDocument" }.Select(n => layout[n]));
            // The empty required field is refused before anything is stored.
            Assert.Equal(new[] { "Data has not been input in field that requires input. / " }, boxes);
            Assert.Equal(DialogResult.OK, result);
            // The user's login name gets its site ID; the link keeps its address and description.
            Assert.Equal(new[] { "http://127.0.0.1/spec", "Q1,Q2" }, link);
            Assert.Equal(new[] { "RPT-2024-009", "42", @"1;#spdemo\alice;#", "Engineering", "http://127.0.0.1/spec, Q1,Q2" },
                new[] { Value("Reference"), Value("PageCount"), Value("Reviewer"), Value("Department"), Value("SourceLink") });
        }
    }
}
