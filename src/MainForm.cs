/*
 * Runs the window where a language and a serial port are chosen and the address-book dialog is
 * opened, and moves that dialog's block write forward from the radio's answers. Each ACK received
 * while flgComState is 6 and WriteStep is 9 advances WriteAddr and calls FillGlobal, or sets
 * flgComState to 0 after the last block. ShowProcess then shows progress on the dialog's thread
 * and closes the port once the state is 0. On Mono a polling thread stands in for DataReceived.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace DM550_NOLCD
{

    public class MainForm : Form
    {
        private ComboBox cboxLanguage;
        private Label label1;
        private ComboBox cboxPort;
        private Button btnGlobal;

        // 0 is simplified Chinese, 1 traditional Chinese and 2 English.
        public int flgLanguage = 0;
        /// <summary>
        /// The one port for every write: btnGlobal_Click sets its name and ShowProcess closes it.
        /// </summary>
        public SerialPort Comm = new SerialPort();
        public byte[] bufSend = new byte[1028];
        // Command 0xA0, block 0, then the checksum of the three bytes before it.
        public byte[] bufCmdConnect = { 0xa0, 0x00, 0x00, 0xa0 };
        public int WriteAddr = 0;
        public int WriteStep = 0;
        public int flgComState = 0;
        /// <summary>
        /// True while the next ACK answers the connect command, so that ACK leaves WriteAddr
        /// unchanged.
        /// </summary>
        public bool flgConnect = false;
        public GlobalContacts frmGlobal = null;

        public MainForm()
        {
            InitializeComponent();
            // Mono's SerialPort raises no DataReceived, so a background thread hands on what arrives.
            if (Type.GetType("Mono.Runtime") != null)
            {
                Thread thrRecv = new Thread(CommPoll);
                thrRecv.IsBackground = true;
                thrRecv.Start();
            }
        }

        private void CommPoll()
        {
            while (true)
            {
                Thread.Sleep(5);
                try
                {
                    // The handler ignores its event arguments, so null is enough; any exception is
                    // swallowed and polling goes on.
                    if (Comm.IsOpen && Comm.BytesToRead > 0) Comm_DataReceived(Comm, null);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Returns the low byte of the sum of count bytes of buf from start.
        /// </summary>
        public byte ArraySum(byte[] buf, int start, int count)
        {
            int sum = 0;
            // Example: a0 00 00 sums to a0, the last byte of bufCmdConnect; ff plus 02 gives
            // 0x101, kept as 01.
            for (int i = start; i < start + count; i++) sum += buf[i];
            return (byte)(sum & 0xff);
        }

        /// <summary>
        /// The radio answers 0x06 to the connect command and to each block. The first ACK starts
        /// the Address Book's write at block 0, each later one sends the next block, and the ACK
        /// of the last block ends the write.
        /// </summary>
        public void Comm_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            byte[] bufRecv = new byte[Comm.BytesToRead];
            Comm.Read(bufRecv, 0, bufRecv.Length);
            // Only the last byte read is checked, so an ACK that arrives behind other bytes in the
            // same read still counts.
            if (flgComState != 6 || WriteStep != 9 || bufRecv.Length == 0 || bufRecv[bufRecv.Length - 1] != 0x06) return;
            if (flgConnect)
                flgConnect = false;
            else
                WriteAddr++;
            // With globalcnt 3 and WriteAddr 0, the connect ACK fills block 0, the next two fill
            // blocks 1 and 2, and the fourth raises WriteAddr to 3 and ends the write.
            if (WriteAddr < frmGlobal.globalcnt)
                frmGlobal.FillGlobal();
            else
                flgComState = 0;
            // The handler runs off the UI thread, so the dialog's controls are reached through
            // BeginInvoke, which does not wait.
            frmGlobal.BeginInvoke(new MethodInvoker(ShowProcess));
        }

        private void ShowProcess()
        {
            frmGlobal.labProcess.Text = WriteAddr.ToString("00000");
            if (flgComState == 0)
            {
                // The write button is enabled again only here, which marks the end of a write.
                Comm.DataReceived -= Comm_DataReceived;
                Comm.Close();
                frmGlobal.btnWriteGlobal.Enabled = true;
            }
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            cboxPort.Items.AddRange(SerialPort.GetPortNames());
            if (cboxPort.Items.Count > 0) cboxPort.SelectedIndex = 0;
            // Setting the index raises SelectedIndexChanged, which applies that language's texts.
            cboxLanguage.SelectedIndex = flgLanguage;
        }

        private void cboxLanguage_SelectedIndexChanged(object sender, EventArgs e)
        {
            flgLanguage = cboxLanguage.SelectedIndex;
            switch (flgLanguage)
            {
                case 0:
                    this.Text = "对讲机写频";
                    label1.Text = "串口:";
                    btnGlobal.Text = "通讯录";
                    break;
                case 1:
                    this.Text = "對講機寫頻";
                    label1.Text = "串口:";
                    btnGlobal.Text = "通訊録";
                    break;
                case 2:
                    this.Text = "Radio Programming";
                    label1.Text = "Port:";
                    btnGlobal.Text = "Address Book";
                    break;
            }
        }

        private void btnGlobal_Click(object sender, EventArgs e)
        {
            // The typed text may name a device that the list does not show.
            if (cboxPort.Text != "") Comm.PortName = cboxPort.Text;
            // Each click builds a new dialog that is given this form, and ShowDialog blocks until
            // it closes.
            frmGlobal = new GlobalContacts(this);
            frmGlobal.ShowDialog(this);
        }

        private void InitializeComponent()
        {
            this.cboxLanguage = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cboxPort = new System.Windows.Forms.ComboBox();
            this.btnGlobal = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // cboxLanguage
            // 
            this.cboxLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxLanguage.Items.AddRange(new object[] {
            "简体中文",
            "繁體中文",
            "English"});
            this.cboxLanguage.Location = new System.Drawing.Point(15, 15);
            this.cboxLanguage.Name = "cboxLanguage";
            this.cboxLanguage.Size = new System.Drawing.Size(120, 25);
            this.cboxLanguage.TabIndex = 0;
            this.cboxLanguage.SelectedIndexChanged += new System.EventHandler(this.cboxLanguage_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(150, 19);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "串口:";
            // 
            // cboxPort
            // 
            this.cboxPort.Location = new System.Drawing.Point(200, 15);
            this.cboxPort.Name = "cboxPort";
            this.cboxPort.Size = new System.Drawing.Size(160, 25);
            this.cboxPort.TabIndex = 2;
            // 
            // btnGlobal
            // 
            this.btnGlobal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGlobal.Location = new System.Drawing.Point(15, 55);
            this.btnGlobal.Name = "btnGlobal";
            this.btnGlobal.Size = new System.Drawing.Size(122, 37);
            this.btnGlobal.TabIndex = 3;
            this.btnGlobal.Text = "通讯录";
            this.btnGlobal.UseVisualStyleBackColor = true;
            this.btnGlobal.Click += new System.EventHandler(this.btnGlobal_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(380, 110);
            this.Controls.Add(this.btnGlobal);
            this.Controls.Add(this.cboxPort);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboxLanguage);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "对讲机写频";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
