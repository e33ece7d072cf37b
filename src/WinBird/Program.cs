using System;
using System.Windows.Forms;

namespace WinBird
{
    static class Program
    {
        /// <summary>
        /// WINBIRD_API_HOST (host or host:port), when set, replaces the API and sign-in host.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string host = Environment.GetEnvironmentVariable("WINBIRD_API_HOST");
            if (!string.IsNullOrEmpty(host))
                Brivaro.Api.opt[1] = host;

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
