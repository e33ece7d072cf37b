/*
 * Runs the whole program for a test against a local server. The constructor asks the OS for a free
 * loopback port, runs stubs/vk/start on it and reads the server's host from the script's output,
 * then points Api.opt[1] there and builds MainForm, pumping messages until sign-in has settled. A
 * WinForms timer answers every dialog the form opens, so modal calls return while a test waits.
 * Tests read and drive the form by reflection (Get, Call, Press) and check the server through a
 * separate Api object (Server, Download). Dispose closes the form and kills the server by the pid
 * file the script leaves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WinBird;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinBird.Tests
{
    /// <summary>
    /// The program as a user runs it: the stand-in server on a free port, Api.opt[1] pointed at it
    /// as Program does, and a MainForm shown and signed in. Message boxes are answered from a
    /// timer (from Answers, else OK/No) and their texts kept in Boxes; the folder dialog is accepted.
    /// </summary>
    sealed class App : IDisposable
    {
        public readonly MainForm Form;
        public readonly string Host;
        /// <summary>
        /// Text of each message box, in the order answered; tests assert it empty where no box is
        /// expected.
        /// </summary>
        public readonly List<string> Boxes = new List<string>();
        /// <summary>
        /// Consumed one per message box, first in first out; once empty, AnswerBoxes falls back to
        /// its default.
        /// </summary>
        public readonly Queue<DialogResult> Answers = new Queue<DialogResult>();
        readonly int port;
        /// <summary>
        /// A WinForms timer ticks on the UI thread, including inside the loop a modal dialog runs,
        /// so boxes opened by a blocking handler still get answered every 50 ms.
        /// </summary>
        readonly System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer { Interval = 50 };

        public static readonly string Root = FindRoot();

        static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "WinBird.slnx")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        public App(bool deny = false, bool signIn = true)
        {
            // Port 0 makes the OS pick a free port; the listener is stopped at once so the script
            // can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Process start = Process.Start(new ProcessStartInfo("bash", Path.Combine(Root, "stubs/vk/start") + " " + port + (deny ? " --deny" : "")) { RedirectStandardOutput = true, UseShellExecute = false });
            // Reading all output before WaitForExit keeps the script from blocking on a full pipe;
            // the trimmed output is the server's host.
            Host = start.StandardOutput.ReadToEnd().Trim();
            start.WaitForExit();
            Assert.Equal(0, start.ExitCode);

            // Set before MainForm is built, so its WebBrowser is created with this engine under
            // Mono.
            Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
            Brivaro.Api.opt[1] = Host;
            boxes.Tick += delegate { AnswerBoxes(); };
            // Started before the form is built, so a box raised during construction or sign-in is
            // answered too.
            boxes.Start();
            Form = new MainForm();
            try
            {
                Form.Show();
                if (signIn)
                {
                    // Sign-in counts as done once the main panel shows and both loading threads
                    // have ended.
                    Pump(() => Get<Panel>("panelMain").Visible && !Get<Thread>("threadAudio").IsAlive && !Get<Thread>("threadFriends").IsAlive);
                    Assert.Empty(Boxes);
                }
            }
            catch
            {
                // A throwing constructor never reaches the using block's Dispose, so the server
                // process is killed here.
                Dispose();
                throw;
            }
        }

        void AnswerBoxes()
        {
            // ToList copies the forms first, because setting DialogResult closes a form and would
            // change OpenForms mid-loop.
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => !(f is MainForm)).ToList())
            {
                // The folder dialog: OK keeps the folder set before it opened.
                if (box.GetType().Name != "MessageBoxForm")
                {
                    box.DialogResult = DialogResult.OK;
                    continue;
                }
                // Read from the private msgbox_text field of Mono's MessageBoxForm.
                Boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                // With Answers empty, a box with a No button gets No (a Yes/No question is
                // declined), any other gets OK.
                box.DialogResult = Answers.Count > 0 ? Answers.Dequeue() : box.Controls.OfType<Button>().Any(b => b.DialogResult == DialogResult.No) ? DialogResult.No : DialogResult.OK;
            }
        }

        // Runs the message loop until the condition holds; fails after the timeout.
        public static void Pump(Func<bool> until, int ms = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until())
            {
                // Checked before each pump, so a condition that never holds fails after ms
                // milliseconds instead of hanging.
                Assert.True(watch.ElapsedMilliseconds < ms, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public void Wait(int ms)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // The timeout is ms + 5000 so the wait itself never trips it: Wait(1500) allows 6500
            // ms.
            Pump(() => watch.ElapsedMilliseconds >= ms, ms + 5000);
        }

        public T Get<T>(string field)
        {
            // The cast throws if T does not match the field's value.
            return (T)typeof(MainForm).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        // Calls a private handler or method of the form, as the designer's wiring would.
        public object Call(string method, params object[] args)
        {
            try
            {
                return typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(Form, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the form's own exception so tests see it instead of the reflection
                // wrapper.
                throw e.InnerException;
            }
        }

        public XPTable.Models.Table Table(string name)
        {
            return Get<XPTable.Models.Table>(name);
        }

        public string[] Texts(string table, int cell)
        {
            return Table(table).TableModel.Rows.Select(r => r.Cells[cell].Text).ToArray();
        }

        // A right or left press on a table row, at the middle of its visible column.
        public void Press(string table, int row, MouseButtons button)
        {
            XPTable.Models.Table t = Table(table);
            // Example: a header font 13 px high and rows 20 px high give, for row 2, y = 13 + 8 +
            // 40 + 10 = 71.
            int y = t.HeaderFont.Height + 8 + row * t.TableModel.RowHeight + t.TableModel.RowHeight / 2;
            // OnMouseDown is protected, so it is invoked by reflection, at x = 40.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { new MouseEventArgs(button, 1, 40, y, 0) });
        }

        // What the server holds now, read through the program's own API class.
        public string[][] Server(string method, string elem, string[] fields, string[,] param, string token = null)
        {
            Brivaro.Api api = new Brivaro.Api();
            // A separate Api object leaves the form's own api untouched; the form's current token
            // is used unless one is given.
            api.AccessToken = token ?? Get<Brivaro.Api>("api").AccessToken;
            // Each element of the answer becomes one string[] row.
            return api.getApi(method, elem, fields, param).Cast<string[]>().ToArray();
        }

        public byte[] Download(string path)
        {
            using (WebClient wc = new WebClient())
                return wc.DownloadData("http://" + Host + path);
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Form.Close();
            // Lets the close run its handlers before the timer and server go away.
            Application.DoEvents();
            boxes.Dispose();
            string pid = Path.Combine(Root, "stubs/vk/server." + port + ".pid");
            // The start script writes the server's pid to server.<port>.pid; the process is
            // killed, then its pid and log files are deleted.
            Process.GetProcessById(int.Parse(File.ReadAllText(pid).Trim())).Kill();
            File.Delete(pid);
            File.Delete(Path.Combine(Root, "stubs/vk/server." + port + ".log"));
        }
    }
}
