/*
 * Drives the real forms end to end. Each test starts MainForm, opens the address-book dialog and
 * acts on modal windows through WinForms timers, because ShowDialog blocks the test thread while
 * its nested message loop still fires them. Import writes a CSV to a temp folder and answers the
 * file dialog. Write imports, picks a baud rate, starts the write and pumps messages until the
 * write button is enabled again. A python stub plays the radio, and its output file must equal
 * Records. Message boxes are captured and closed, and parallel runs are off because the tests
 * share forms and files.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DM550_NOLCD.Tests
{
    public class AddressBookTests
    {
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "addressbook-tests");
        /// <summary>
        /// Forty rows with ids 4600000 to 4600039, in the header's seven fields; the CJK names make
        /// the GBK bytes differ from the characters.
        /// </summary>
        static readonly string[] Rows = Enumerable.Range(0, 40).Select(i => (4600000 + i) + ",BG" + i + ",张三" + i + ",北京,Beijing,China,note " + i).ToArray();

        static Control Find(Control form, string name) { return form.Controls.Find(name, true)[0]; }

        /// <summary>
        /// Depth first over every descendant, without c itself.
        /// </summary>
        static IEnumerable<Control> All(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x))); }

        static void Click(Control form, string name) { ((Button)Find(form, name)).PerformClick(); }

        // Runs act on the first shown form that matches, from a timer of this thread's message loops.
        static System.Windows.Forms.Timer When(Func<Form, bool> match, Action<Form> act, bool again = false)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                // Ticks run in whichever message loop is pumping, including a ShowDialog loop,
                // which is how act reaches modal forms.
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f));
                if (form == null) return;
                // Stopped before act, since act may open a modal dialog whose loop would tick this
                // timer again; with again set, it restarts to catch later forms too.
                timer.Stop();
                act(form);
                if (again) timer.Start();
            };
            timer.Start();
            // Disposing the returned timer, as the using blocks do, ends the watch.
            return timer;
        }

        static System.Windows.Forms.Timer WhenMessage(List<string> messages)
        {
            return When(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                // The text is read from the message box form's private msgbox_text field.
                messages.Add((string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f));
                f.Close();
            }, true);
        }

        /// <summary>
        /// Shown first so Load fills the port list; the port text set here is what btnGlobal_Click
        /// copies into Comm.PortName.
        /// </summary>
        static MainForm Start(int language, string port)
        {
            MainForm main = new MainForm();
            main.Show();
            ((ComboBox)Find(main, "cboxLanguage")).SelectedIndex = language;
            Find(main, "cboxPort").Text = port;
            return main;
        }

        static void OpenAddressBook(MainForm main, Action<GlobalContacts> act)
        {
            // Armed before the click because ShowDialog blocks; closing the form after act lets
            // the click return.
            When(f => f is GlobalContacts, f => { act((GlobalContacts)f); f.Close(); });
            Click(main, "btnGlobal");
        }

        static void Import(GlobalContacts gc, params string[] lines)
        {
            Directory.CreateDirectory(Dir);
            string csv = Path.Combine(Dir, "contacts.csv");
            File.WriteAllLines(csv, new[] { "Radio ID,Callsign,Name,City,State,Country,Remarks" }.Concat(lines));
            // Finds the file dialog by its Open button and types the path into its first empty
            // combo box.
            When(f => All(f).OfType<Button>().Any(b => b.Text == "Open"), f =>
            {
                All(f).OfType<ComboBox>().First(c => c.Text == "").Text = csv;
                All(f).OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            Click(gc, "btnImporCSV");
        }

        static byte[] Records()
        {
            // Each row is cut before its last comma, which drops the remarks, and ends with a
            // newline; for example the row ending ",China,note 0" keeps everything up to ",China".
            return Encoding.GetEncoding("gbk").GetBytes(string.Concat(Rows.Select(r => r.Substring(0, r.LastIndexOf(',')) + "\n")));
        }

        [Fact]
        public void AddressBookOpensInEachLanguage()
        {
            string[][] texts = {
                new[] { "通讯录", "导入CSV文件", "写入对讲机", "写入速率:", "115200" },
                new[] { "通訊録", "導入CSV文件", "寫入對講機", "寫入速率:", "115200" },
                new[] { "Address Book", "Import CSV File", "Write", "Baudrate :", "115200" } };
            for (int language = 0; language < 3; language++)
            {
                MainForm main = Start(language, "");
                string[] seen = null;
                OpenAddressBook(main, gc => seen = new[] { gc.Text }.Concat(new[] { "btnImporCSV", "btnWriteGlobal", "label1", "cboxBaud" }.Select(n => Find(gc, n).Text)).ToArray());
                main.Close();
                Assert.Equal(texts[language], seen);
            }
        }

        [Fact]
        public void ImportBuildsTheImageAndSkipsShortRows()
        {
            // A blank row and a row of four fields are left out; a row whose sixth comma lies past 200 characters is kept.
            string longRow = "4600098,BG98," + new string('李', 250) + ",Beijing,Beijing,China,note";
            string[] lines = Rows.Concat(new[] { "", "4600099,BG99,Short,Beijing", longRow }).ToArray();
            List<string> messages = new List<string>();
            MainForm main = Start(2, "");
            using (WhenMessage(messages))
                OpenAddressBook(main, gc =>
                {
                    Import(gc, lines);
                    // The blank and four-field rows are absent from the expected bytes; length
                    // adds the four prefix bytes.
                    byte[] records = Records().Concat(Encoding.GetEncoding("gbk").GetBytes(longRow.Substring(0, longRow.LastIndexOf(',')) + "\n")).ToArray();
                    int length = records.Length + 4;
                    // The text box keeps every input line, rejected ones too, each ending in CRLF.
                    Assert.Equal(string.Concat(lines.Select(r => r + "\r\n")), Find(gc, "txtGlobalContact").Text);
                    // The block count rounds up: a length of 2500 gives (2500+1023)/1024 = 3,
                    // shown as "/3".
                    Assert.Equal("/" + (length + 1023) / 1024, Find(gc, "labGlobalCnt").Text);
                    // A big-endian length prefix comes first, so 2500 becomes 00 00 09 C4,
                    // followed by the records.
                    Assert.Equal(new byte[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length }.Concat(records), gc.allglobal.Take(length));
                });
            main.Close();
            Assert.Empty(messages);
        }

        [Fact]
        public void ImageHelpersResizeAndCut()
        {
            Bitmap bmp = new Bitmap(100, 50);
            // Cutting at (80,40) for 50x50 is clipped to the 20x10 that remain; a null bitmap or
            // an origin at the edge gives null.
            Assert.Equal(new Size(30, 20), Image.ResizeImage(bmp, 30, 20, 0).Size);
            Bitmap cut = Image.Cut(bmp, 80, 40, 50, 50);
            Assert.Equal(new Size(20, 10), cut.Size);
            Assert.Equal(System.Drawing.Imaging.PixelFormat.Format24bppRgb, cut.PixelFormat);
            Assert.Null(Image.Cut(null, 0, 0, 10, 10));
            Assert.Null(Image.Cut(bmp, 100, 0, 10, 10));
            Assert.Null(Image.Cut(bmp, 0, 50, 10, 10));
        }

        static List<string> Write(string port, int baud, Action<MainForm, GlobalContacts> check)
        {
            List<string> messages = new List<string>();
            MainForm main = Start(2, port);
            using (WhenMessage(messages))
                OpenAddressBook(main, gc =>
                {
                    Import(gc, Rows);
                    ((ComboBox)Find(gc, "cboxBaud")).SelectedIndex = baud;
                    Click(gc, "btnWriteGlobal");
                    // Pumps for at most 400 × 50 ms = 20 s so that callbacks queued with
                    // BeginInvoke run.
                    for (int i = 0; i < 400 && !gc.btnWriteGlobal.Enabled; i++) { Application.DoEvents(); Thread.Sleep(50); }
                    check(main, gc);
                });
            main.Close();
            return messages;
        }

        [Fact]
        public void WritesTheImportedContactsToTheRadio()
        {
            for (int baud = 0; baud < 2; baud++)
            {
                Directory.CreateDirectory(Dir);
                string link = Path.Combine(Dir, "radio"), output = Path.Combine(Dir, "image" + baud);
                File.Delete(output);
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/radio.py");
                // Waits for the stub's first output line before the write starts.
                Process radio = Process.Start(new ProcessStartInfo("python3", script + " " + link + " " + output) { UseShellExecute = false, RedirectStandardOutput = true });
                radio.StandardOutput.ReadLine();
                string label = null;
                List<string> messages = Write(link, baud, (main, gc) => { label = gc.labProcess.Text + " " + gc.btnWriteGlobal.Enabled + " " + main.Comm.IsOpen; });
                radio.Kill();
                Assert.Empty(messages);
                // The file holds the records without the four-byte length prefix.
                Assert.Equal(Records(), File.ReadAllBytes(output));
                // Expected: the final block count in five digits, the button enabled and the port
                // closed.
                Assert.Equal(((Records().Length + 4 + 1023) / 1024).ToString("00000") + " True False", label);
            }
        }

        [Fact]
        public void WriteReportsPortAndCommunicationErrors()
        {
            bool enabled = false, open = true;
            Assert.Equal(new[] { "Port Error!" }, Write(Path.Combine(Dir, "none"), 0, (main, gc) => { }));
            // A pseudo-terminal's master that nobody answers.
            Assert.Equal(new[] { "Communication Error!" }, Write("/dev/ptmx", 0, (main, gc) => { enabled = gc.btnWriteGlobal.Enabled; open = main.Comm.IsOpen; }));
            // After a communication failure the button is usable again and the port is closed.
            Assert.True(enabled);
            Assert.False(open);
        }
    }
}
