// Stand-in for an Outlook 2007 mail store on disk: a plain text file the stand-in Outlook starts with.
//
// Format: UTF-8 text, one item per line, fields separated by TAB. Empty lines and lines starting
// with # are skipped. Items are added in file order (later lines may refer to earlier contacts).
//   contact   FULL NAME   BUSINESS PHONE   [E-MAIL]   [MOBILE PHONE]   [HOME PHONE]
//   distlist  NAME        MEMBER           [MEMBER...]          (a member is a contact's name or an address)
//   mail      SENDER NAME SENDER ADDRESS   SUBJECT   [FIELD...]
//             FIELD is to=ADDRESS, cc=ADDRESS, bcc=ADDRESS, attach=FILE (relative to the store file's folder)
//             or Header-Name=value, e.g. X-Mailer=NS1000 or Caller-ID=201
//   exchange  LEGACY ADDRESS (/o=...)   NAME   SMTP ADDRESS   [list]
// Example:
//   contact	Alice Smith	201	alice@example.com
//   mail	Voice Mail	vm@pbx.example.com	Voice message from 201	to=bob@example.com	X-Mailer=NS1000	attach=msg.wav
using System;
using System.IO;
using System.Linq;

namespace OfficeStandIn
{
    /// <summary>Reads a store file into the stand-in Outlook.</summary>
    public static class StoreFile
    {
        /// <summary>Adds every item of the file to the application's store.</summary>
        public static void Load(OutlookApplication application, string path)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            int number = 0;
            foreach (string line in File.ReadAllLines(path))
            {
                number++;
                if (line.Trim().Length == 0 || line.StartsWith("#", StringComparison.Ordinal))
                {
                    continue;
                }
                string[] columns = line.Split('\t');
                string Field(int i) => i < columns.Length ? columns[i] : string.Empty;
                switch (columns[0])
                {
                    case "contact":
                        StandInContact contact = application.AddContact(Field(1), Field(2), Field(3));
                        contact.MobileTelephoneNumber = Field(4);
                        contact.HomeTelephoneNumber = Field(5);
                        break;
                    case "distlist":
                        application.AddDistList(Field(1), columns.Skip(2).ToArray());
                        break;
                    case "mail":
                        string[] fields = columns.Skip(4).Select(x => x.StartsWith("attach=", StringComparison.OrdinalIgnoreCase)
                            ? "attach=" + Path.Combine(folder, x.Substring(7)) : x).ToArray();
                        application.AddMail(Field(1), Field(2), Field(3), fields);
                        break;
                    case "exchange":
                        application.Store.AddExchangeEntry(Field(1), Field(2), Field(3), Field(4) == "list");
                        break;
                    default:
                        throw new FormatException(path + ":" + number + ": unknown item kind " + columns[0]);
                }
            }
        }
    }
}
