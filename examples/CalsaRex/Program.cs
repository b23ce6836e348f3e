/*
 * Round-trips objects through DataContractSerializer in memory. Write turns a value into an
 * indented XML string and Read parses such a string back as the requested type. Main prints the
 * values that come back, so a field lost on the way shows up in the output.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using CalsaRex;

namespace CalsaRexExample
{
    // Builds a user with two linked accounts and a scheduled task with its action, writes both as
    // data contracts, reads them back and prints what came back.
    class Program
    {
        /// <summary>
        /// T is the static type at the call site, not the runtime type. For the action it is
        /// TaskAction, so writing a TransferAction works only if that type is known to the
        /// serializer; otherwise a SerializationException is thrown. The using block disposes the
        /// writer, which flushes it before the builder is read.
        /// </summary>
        static string Write<T>(T value)
        {
            var builder = new StringBuilder();
            using (var writer = XmlWriter.Create(builder, new XmlWriterSettings { Indent = true }))
                new DataContractSerializer(typeof(T)).WriteObject(writer, value);
            return builder.ToString();
        }

        /// <summary>
        /// For the action the root carries a type attribute naming the derived type, so ReadObject
        /// can return a TransferAction through a TaskAction serializer.
        /// </summary>
        static T Read<T>(string xml)
        {
            using (var reader = XmlReader.Create(new StringReader(xml)))
                return (T)new DataContractSerializer(typeof(T)).ReadObject(reader);
        }

        static void Main()
        {
            // The ids link the records: UserID 1 matches the user, ScheduleID 5 matches the
            // schedule, and the action's TaskID 20 and account ids 10 and 11 match the task and
            // the two accounts. Role is never set, so the role printed is whatever User holds by
            // default.
            var user = new User { ID = 1, Email = "ann@example.org", Username = "ann" };
            user.DropboxDBAccounts.Add(new DropboxDBAccount { ID = 10, UserID = 1, Title = "Work files" });
            user.FtpDBAccounts.Add(new FtpDBAccount { ID = 11, UserID = 1, Title = "Home server", Server = "ftp.example.org", Port = 21 });
            user.Schedules.Add(new Schedule { ID = 5, UserID = 1, Interval = 60, Enabled = true });
            var task = new ScheduledTask { ID = 20, ScheduleID = 5, Title = "Nightly copy", Enabled = true, TaskType = "Transfer" };
            TaskAction action = new TransferAction { ID = 30, TaskID = 20, Name = "Copy", FromAccountID = 10, ToAccountID = 11, FromFolder = "/docs", ToFolder = "/backup" };

            string userXml = Write(user);
            Console.WriteLine(userXml);
            var userBack = Read<User>(userXml);
            var taskBack = Read<ScheduledTask>(Write(task));
            var actionBack = Read<TaskAction>(Write(action));

            Console.WriteLine();
            Console.WriteLine("User {0} <{1}>, role {2}", userBack.Username, userBack.Email, userBack.Role);
            foreach (var account in userBack.DropboxDBAccounts)
                Console.WriteLine("  Dropbox account {0}: {1}", account.ID, account.Title);
            foreach (var account in userBack.FtpDBAccounts)
                Console.WriteLine("  FTP account {0}: {1} ({2}:{3})", account.ID, account.Title, account.Server, account.Port);
            // Single() throws unless exactly one schedule comes back, so it also checks the list's
            // round trip.
            Console.WriteLine("  Schedule {0}: every {1} min", userBack.Schedules.Single().ID, userBack.Schedules.Single().Interval);
            Console.WriteLine("Task {0} '{1}' of schedule {2}", taskBack.ID, taskBack.Title, taskBack.ScheduleID);
            // The cast throws if ReadObject returned anything other than a TransferAction.
            var transfer = (TransferAction)actionBack;
            Console.WriteLine("  {0}: account {1} {2} -> account {3} {4}", actionBack.GetType().Name, transfer.FromAccountID, transfer.FromFolder, transfer.ToAccountID, transfer.ToFolder);
        }
    }
}
