/*
 * Checks that CalsaRex model types survive serialization. RoundTrip writes a value with
 * DataContractSerializer to a memory stream and reads it back; XmlRoundTrip does the same through
 * XmlSerializer and a string. The tests cover a user with a licence and linked accounts,
 * TaskAction subclasses read back through the base type, and action settings whose values,
 * defaults and filters must be kept.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CalsaRex;
using Xunit;

namespace Enterprise.Tests.CalsaRex
{
    public class DataContractTests
    {
        static T RoundTrip<T>(T value)
        {
            var serializer = new DataContractSerializer(typeof(T));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, value);
                // Rewinds the stream, which sits at its end after writing; without this,
                // ReadObject would find nothing to read.
                stream.Position = 0;
                return (T)serializer.ReadObject(stream);
            }
        }

        /// <summary>
        /// Serializes to a string and parses that string back, so the value passes through XML
        /// text.
        /// </summary>
        static T XmlRoundTrip<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                using (var reader = new StringReader(writer.ToString()))
                    return (T)serializer.Deserialize(reader);
            }
        }

        [Fact]
        public void UserWithLinkedAccountsAndLicenceComesBackEqual()
        {
            var user = new User { ID = 7, Email = "ann@example.org", Username = "ann", SignUpDate = new DateTime(2020, 5, 1) };
            user.License = new License { ID = 3, UserID = 7, AccountsCountInLite = 2, ExpirationDate = new DateTime(2030, 1, 1) };
            user.DropboxDBAccounts.Add(new DropboxDBAccount { ID = 1, UserID = 7, Title = "Work", AccessToken = "t1" });
            user.FtpDBAccounts.Add(new FtpDBAccount { ID = 2, UserID = 7, Server = "ftp.local", Port = 21, UserName = "ann", SecurityMode = "None" });
            user.Accounts = new global::CalsaRex.ServiceClasses.AccountList();
            // The FTP account also goes into the Accounts list, so the round trip is checked
            // through both FtpDBAccounts and Accounts.FTP.
            user.Accounts.FTP.Add(user.FtpDBAccounts.First());

            var back = RoundTrip(user);

            Assert.Equal("ann@example.org", back.Email);
            // Role is never set above, yet the test expects User back.
            Assert.Equal("User", back.Role);
            Assert.Equal(new DateTime(2030, 1, 1), back.License.ExpirationDate);
            Assert.Equal(2, back.License.AccountsCountInLite);
            Assert.Equal("Work", back.DropboxDBAccounts.Single().Title);
            Assert.Equal(21, back.FtpDBAccounts.Single().Port);
            Assert.Equal("ftp.local", back.Accounts.FTP.Single().Server);
            // A collection that was never filled comes back empty, not null.
            Assert.Empty(back.BoxDBAccounts);
        }

        [Fact]
        public void TaskActionComesBackAsItsSubclass()
        {
            // Declared as the base type, so the serializer is built for TaskAction and must record
            // which subclass it wrote.
            TaskAction action = new TransferAction { ID = 4, TaskID = 9, Name = "copy", FromAccountID = 1, ToAccountID = 2, ToFolder = "/backup" };

            var back = RoundTrip(action);

            var transfer = Assert.IsType<TransferAction>(back);
            Assert.Equal(9, transfer.TaskID);
            Assert.Equal("/backup", transfer.ToFolder);
            // The other two subclasses are checked the same way.
            Assert.IsType<SynchronizeAction>(RoundTrip<TaskAction>(new SynchronizeAction()));
            Assert.IsType<BackupAction>(RoundTrip<TaskAction>(new BackupAction()));
        }

        [Fact]
        public void ActionSettingsKeepValuesAndDefaultsThroughXmlSerializer()
        {
            var sync = new SyncSetting { DeleteNonExist = true, SyncCompareOption = CompareOption.Both };
            sync.Filter.Conditions.Add(new FilterCondition(FilterType.FileExtension, ".tmp"));
            // An empty dictionary is set here, but the test expects null after the round trip, so
            // this property does not pass through the XML.
            sync.MappingInfoList = new System.Collections.Generic.Dictionary<string, global::CalsaRex.Model.Extension.MappingInfo>();
            var transfer = new TransferSetting();
            transfer.Filter.Conditions.Add(new FilterCondition(FilterType.FileSize, "1024"));

            var syncBack = XmlRoundTrip(sync);
            var transferBack = XmlRoundTrip(transfer);
            var backupBack = XmlRoundTrip(new BackupSetting());

            // IncludeSubfolders was never set, so true here is the default the type supplies.
            Assert.True(syncBack.IncludeSubfolders);
            Assert.True(syncBack.DeleteNonExist);
            Assert.Equal(CompareOption.Both, syncBack.SyncCompareOption);
            Assert.Equal(".tmp", syncBack.Filter.Conditions.Single().Condition);
            Assert.Null(syncBack.MappingInfoList);
            Assert.Equal(FilterType.FileSize, transferBack.Filter.Conditions.Single().FilterType);
            Assert.Empty(backupBack.Filter.Conditions);
        }
    }
}
