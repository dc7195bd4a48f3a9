// Stand-in for Microsoft.WindowsMobile.PocketOutlook, the phone's mail accounts: their names are read, one a line,
// from the file that the environment variable POCKETOUTLOOK_ACCOUNTS names (none without it).
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class EmailAccount
    {
        public string Name { get; set; }
    }

    public class OutlookSession : IDisposable
    {
        // The device's session holds Outlook's store; this stand-in holds nothing to release.
        public void Dispose()
        {
        }

        public List<EmailAccount> EmailAccounts
        {
            get
            {
                List<EmailAccount> accounts = new List<EmailAccount>();
                string file = Environment.GetEnvironmentVariable("POCKETOUTLOOK_ACCOUNTS");
                if (!string.IsNullOrEmpty(file))
                    foreach (string name in File.ReadAllLines(file))
                        if (name.Trim() != "")
                            accounts.Add(new EmailAccount { Name = name.Trim() });
                return accounts;
            }
        }
    }
}
