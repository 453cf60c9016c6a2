/*
 * A Windows Forms dialog that turns a contact CSV file into a byte image and sends it to a radio
 * over the parent form's serial port, plus a small class of bitmap helpers. Importing keeps the
 * first six fields of each data line, encodes them as GBK, puts a 4-byte big-endian total length
 * in front, and works out how many 1024-byte frames the image needs. Writing opens the parent's
 * port at the chosen baud rate, sets the parent's write state to start at frame 0, and sends the
 * connect command. FillGlobal then builds and sends one checksummed frame for the parent's current
 * WriteAddr. FillGlobal reads globalbytes and allglobal, so an import has to come before any
 * write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace DM550_NOLCD
{

    /// <summary>
    /// Shares its state with the MainForm passed to the constructor: its port, send buffer, write
    /// counters and flags are read and changed here.
    /// </summary>
    public class GlobalContacts : Form
    {
        private TextBox txtGlobalContact;
        private Button btnImporCSV;
        private Label labGlobalCnt;
        public Label labProcess;
        public Button btnWriteGlobal;
        private Label label1;
        private ComboBox cboxBaud;
        private Label label2;
        private Label label3;

        public string[] Country = {
            "Canada",
            "United States",  
            "Greece",
            "Netherlands",
            "Belgium",
            "France",
            "Monaco",
            "Andorra",
            "Spain",
            "Hungary",
            "Bosnia and Hercegovina",
            "Croatia",
            "Serbia",
            "Kosovo",
            "Italy",
            "Romania",     
            "Switzerland",
            "Czech Republic",
            "Slovakia",
            "Austria",
            "United Kingdom",
            "Denmark",
            "Sweden",
            "Norway",
            "Finland",
            "Lithuania",
            "Latvia",
            "Estonia",
            "Russia",
            "Ukraine",
            "Belarus",
            "Moldova",
            "Poland",
            "Germany",
            "Gibraltar",
            "Portugal",    
            "Luxemburg",
            "Ireland",
            "Albania",
            "Malta",
            "Cyprus",
            "Georgia",
            "Armenia",
            "Bulgaria",
            "Turkey",
            "Faroe Islands",
            "Greenland",
            "San Marino",
            "Slovenia",
            "Macedonia",
            "Liechtenstein",
            "Montenegro",
            "Puerto Rico",
            "Mexico",
            "Jamaica",
            "Martinique/Guadeloupe/French Guiana",
            "Barbados",
            "Antigua and Barbuda",
            "Cayman Islands",
            "British Virgin Islands",
            "Bermuda",
            "Grenada",
            "Montserrat",
            "Saint Kitts and Nevis",
            "Saint Lucia",
            "St. Vincent and Grenada",
            "Bonaire/Curacao",
            "Aruba",
            "Bahamas",
            "Anguilla",
            "Dominica",
            "Cuba",
            "Dominican Republic",
            "Haiti",
            "Trinidad and Tobago",
            "U.S. Virgin Islands",
            "Azerbaijan",
            "Kazakhstan",
            "India",
            "Pakistan",
            "Sri Lanka",
            "Lebanon",
            "Jordan",
            "Iraq",
            "Kuwait",
            "Saudi Arabia",
            "Oman",
            "Israel",
            "Bahrain",
            "Qatar",
            "Mongolia",
            "Nepal",
            "United Arab Emirates",
            "Iran",
            "Uzbekistan",
            "Kyrgyzstan",
            "Japan",
            "Korea Republic of",
            "Vietnam",
            "China",
            "Bangladesh",
            "Maldives",
            "Malaysia",
            "Australia",
            "Indonesia",
            "Philippines",
            "Thailand",
            "Singapore",
            "Brunei Darussalam",
            "New Zealand",
            "Guam",
            "Papua New Guinea",
            "Vanuatu",
            "American Samoa",
            "New Caledonia",
            "Cook Islands",
            "Samoa",
            "Micronesia",
            "Palau",
            "Egypt",
            "Algeria",
            "Morocco",
            "Senegal",
            "Mauretania",
            "Ivory Coast",
            "Burkina Faso",
            "Togo",
            "Mauritius",
            "Liberia",
            "Ghana",
            "Nigeria",
            "Chad",
            "Central African Republic",
            "Cameroon",
            "Cape Verde",
            "Equatorial Guinea",
            "Seychelles",
            "Sudan",
            "Djibouti",
            "Kenya",
            "Tanzania",
            "Mozambique",
            "Zambia",
            "Madagascar",
            "Reunion",
            "Zimbabwe",
            "Namibia",
            "Malawi",
            "Lesotho",
            "Swasiland",
            "South Africa",
            "Ascension Island",
            "Belize",
            "Guatemala",
            "El Salvador",
            "Honduras",
            "Nicaragua",
            "Costa Rica",
            "Panama",
            "Peru",
            "Argentina Republic",
            "Brazil",
            "Chile",
            "Colombia",
            "Venezuela",
            "Bolivia",
            "Guyana",
            "Ecuador",
            "Paraguay",
            "Suriname",
            "Uruguay",
            "Falkland Islands"};

        /// <summary>
        /// Holds the trimmed text of the last import, with one record per line ending in a single
        /// LF.
        /// </summary>
        public string importstr = "";
        /// <summary>
        /// Replaced on each import by the GBK bytes of importstr, so its length tells FillGlobal
        /// where the real image ends.
        /// </summary>
        public Byte[] globalbytes = new Byte[200000000];
        /// <summary>
        /// The image sent to the radio, kept in a fixed buffer. Bytes 0 to 3 hold the total length
        /// (data plus these 4 bytes) in big-endian order, and the data starts at byte 4.
        /// </summary>
        public Byte[] allglobal = new Byte[200000000];
        private MainForm pParentWin = null;

        /// <summary>
        /// Number of 1024-byte frames the image fills, rounded up. It is shown after the slash in
        /// labGlobalCnt.
        /// </summary>
        public int globalcnt = 0;
        /// <summary>
        /// The bytes sent to the radio use GBK, while the imported CSV file is read as UTF-8.
        /// </summary>
        public Encoding gbk = Encoding.GetEncoding("gbk");
        public Encoding utf8 = Encoding.GetEncoding("utf-8");

        private IContainer components = null;

        public GlobalContacts(MainForm WinMain)
        {
            InitializeComponent();
            pParentWin = WinMain;
        }
        /// <summary>
        /// Returns one entry per line of the file, read as GBK. Each line is split on every comma,
        /// with no handling of quotes, and columnNumber counts from 1. For "7,Bob,NY", column 2
        /// gives "Bob", while column 0 or column 4 gives an empty string.
        /// </summary>
        static string[] ReadGlobalCsvColumn(string filePath, int columnNumber)
        {
            // 读取csv文件的所有行  
            string[] lines = System.IO.File.ReadAllLines(filePath, Encoding.GetEncoding("gbk"));
            List<string> columnData = new List<string>();

            // 逐行解析  
            foreach (var line in lines)
            {
                string[] values = line.Split(',');
                // 获取指定列的值  
                if (columnNumber > 0 && columnNumber <= values.Length)
                {
                    columnData.Add(values[columnNumber - 1]);
                }
                else
                {
                    // 如果列号超出范围，则添加空字符串  
                    columnData.Add(string.Empty);
                }
            }

            // 返回指定列的所有数据  
            return columnData.ToArray();
        }

        /// <summary>
        /// Defaults the baud rate to index 0 (115200). flgLanguage 0, 1 and 2 each pick a set of
        /// texts, and any other value leaves the texts set in InitializeComponent.
        /// </summary>
        private void GlobalContacts_Load(object sender, EventArgs e)
        {
            cboxBaud.SelectedIndex = 0;
            
            switch (pParentWin.flgLanguage)
            {
                case 0:
                    this.Text = "通讯录";
                    btnImporCSV.Text = "导入CSV文件";
                    btnWriteGlobal.Text = "写入对讲机";
                    label1.Text = "写入速率:";
                    label2.Text = "注意：使用256000速率通信，请将对讲机按住#键后开机，完成开机后再进行写入";
                    label3.Text = "注意：自行导入的CSV文件，请先在CSV文件中将ID按从小到大排好序，否则可能查询不到ID";
                    break;
                case 1:
                    this.Text = "通訊録";
                    btnImporCSV.Text = "導入CSV文件";
                    btnWriteGlobal.Text = "寫入對講機";
                    label1.Text = "寫入速率:";
                    label2.Text = "注意：使用256000速率通信，請將對講機按住#鍵后開機，完成開機后再進行寫入";
                    label3.Text = "注意：自行導入的CSV文件，請先CSV文件中將ID按從小到大排好序，否則可能查詢不到ID";
                    break;
                case 2:
                    this.Text = "Address Book";
                    btnImporCSV.Text = "Import CSV File";
                    btnWriteGlobal.Text = "Write";
                    label1.Text = "Baudrate :";
                    label2.Text = "Notice:When using 256000 baudrate, please hold down the # key on the radio and turn it on";
                    label3.Text = "Notice:Please sort the CSV file imported by ID in the CSV file, otherwise the ID may not be queried";
                    break;
            }
        }

        /// <summary>
        /// The loop starts at index 1, so the first line (a header row) is never imported. sb1
        /// keeps each full line ending in CRLF for display, and sb keeps only the trimmed records.
        /// </summary>
        private void btnImporCSV_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Untitled(*.csv)|*.csv";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    int count = 0;
                    string[] lAllLines = System.IO.File.ReadAllLines(openFileDialog.FileName, utf8);
                    StringBuilder sb1 = new StringBuilder();
                    StringBuilder sb = new StringBuilder();
                    for (int i = 1; i < lAllLines.Length; i++)
                    {
                        sb1.Append(lAllLines[i] + "\r\n"); //带UID

                        count = 0;
                        // Cuts the line just before its sixth comma, so only the first six fields
                        // go into the image; a line with fewer than six commas, such as a blank
                        // row, is left out. Each record ends with a single LF (0x0a) rather than
                        // CRLF.
                        for (int j = 0; j < lAllLines[i].Length; j++)
                        {
                            if (lAllLines[i][j] == ',') count++;
                            if (count == 6)
                            {
                                sb.Append(lAllLines[i].Substring(0, j) + (char)0x0a);   //带UID
                                break;
                            }
                        }
                    }
                    importstr = sb.ToString();
                    // Encoding happens after trimming, so the size limit and frame count below are
                    // measured in GBK bytes, not in characters.
                    globalbytes = gbk.GetBytes(importstr);
                    int globallen = globalbytes.Length;
                    // Caps the data so that data plus the 4-byte header is at most 0x01C00000
                    // bytes, which is 28672 frames of 1024 bytes.
                    if (globallen > 0x01BFFFFC) globallen = 0x01BFFFFC;
                    // In C#, + binds tighter than >>, so these lines shift globallen + 4 as a
                    // whole. For 1000 data bytes the total is 1004 = 0x03EC, and the header
                    // becomes 00 00 03 EC.
                    allglobal[0] = (byte)((globallen + 4 >> 24) & 0xff);
                    allglobal[1] = (byte)((globallen + 4 >> 16) & 0xff);
                    allglobal[2] = (byte)((globallen + 4 >> 8) & 0xff);
                    allglobal[3] = (byte)((globallen + 4) & 0xff);
                    for (int i = 0; i < globallen; i++)
                    {
                        allglobal[4 + i] = globalbytes[i];
                    }
                    txtGlobalContact.Text = sb1.ToString();
                    // Rounds up: a total of 1004 bytes gives 0 and then 1 for the remainder. A
                    // total of exactly 2048 bytes gives 2 with no extra frame.
                    globalcnt = (globallen + 4) / 1024;
                    if ((globallen + 4) % 1024 != 0) globalcnt++;
                    labGlobalCnt.Text = "/" + globalcnt.ToString();
                }
                catch (Exception)
                {
                    if (pParentWin.flgLanguage == 0)
                    {
                        MessageBox.Show("CSV文件内容有误，请检查CSV文件!");
                    }
                    else if (pParentWin.flgLanguage == 1)
                    {
                        MessageBox.Show("CSV文件內容有誤，請檢查CSV文件!");
                    }
                    else
                    {
                        MessageBox.Show("CSV File Invalid!");
                    }
                }
            }
            openFileDialog.Dispose();
        }
        /// <summary>
        /// Builds a 1028-byte frame in the parent's bufSend. Byte 0 is 0xa4, bytes 1 and 2 are
        /// WriteAddr in big-endian order, bytes 3 to 1026 are allglobal[WriteAddr*1024 ...], and
        /// byte 1027 is the checksum. For example, WriteAddr 2 sends image bytes 2048 to 3071.
        /// </summary>
        public void FillGlobal()
        {
            try
            {
                pParentWin.bufSend[0] = 0xa4;
                pParentWin.bufSend[1] = (byte)(pParentWin.WriteAddr >> 8);
                pParentWin.bufSend[2] = (byte)(pParentWin.WriteAddr & 0xff);
                for (int i = 0; i < 1024; i++)
                {
                    // Positions at or past globalbytes.Length + 4, the end of the image, are
                    // padded with 0xff, so the last frame is always a full 1024 bytes.
                    if ((pParentWin.WriteAddr * 1024 + i) < (globalbytes.Length + 4)) pParentWin.bufSend[3 + i] = allglobal[pParentWin.WriteAddr * 1024 + i]; else pParentWin.bufSend[3 + i] = 0xff;
                }
            }
            catch (Exception lEx)
            {
                // A frame that can't be filled is not sent, and the write ends; the caller then
                // closes the port.
                MessageBox.Show(lEx.Message);
                pParentWin.flgComState = 0;
                return;
            }
            try
            {
                // The checksum is taken over bytes 0 to 1026 only after every data byte is in
                // place, so it covers the whole header and payload.
                pParentWin.bufSend[1027] = pParentWin.ArraySum(pParentWin.bufSend, 0, 1027);
                pParentWin.Comm.Write(pParentWin.bufSend, 0, 1028);
            }
            catch (Exception lEx)
            {
                MessageBox.Show(lEx.Message);
                // A failed send clears flgComState but does not close the port or re-enable the
                // button here.
                pParentWin.flgComState = 0;
            }
        }
        /// <summary>
        /// Starts a write. On a failed connect or a port error, it puts back the button and
        /// flgComState and closes the port.
        /// </summary>
        private void btnWriteGlobal_Click(object sender, EventArgs e)
        {
            try
            {
                if (cboxBaud.SelectedIndex == 0)
                    pParentWin.Comm.BaudRate = 115200;
                else
                    pParentWin.Comm.BaudRate = 256000;
                pParentWin.Comm.Open();
                // Removing the handler before adding it means repeated clicks never attach
                // Comm_DataReceived more than once.
                pParentWin.Comm.DataReceived -= pParentWin.Comm_DataReceived;
                pParentWin.Comm.DataReceived += pParentWin.Comm_DataReceived;

                // The write state is set before the connect command is written, because replies
                // can reach the DataReceived handler, which runs on its own thread, as soon as the
                // command goes out.
                pParentWin.WriteStep = 9;
                pParentWin.WriteAddr = 0;
                btnWriteGlobal.Enabled = false;
                pParentWin.flgComState = 6;
                pParentWin.flgConnect = true;
                // flgConnect is set just above, so the first command is always sent. The second is
                // sent only if flgConnect has been cleared elsewhere during the 200 ms wait.
                if (pParentWin.flgConnect) pParentWin.Comm.Write(pParentWin.bufCmdConnect, 0, pParentWin.bufCmdConnect.Length);
                System.Threading.Thread.Sleep(200);
                if (pParentWin.flgConnect) pParentWin.Comm.Write(pParentWin.bufCmdConnect, 0, pParentWin.bufCmdConnect.Length);
                System.Threading.Thread.Sleep(200);
                // A flag still true after both 200 ms waits counts as no answer from the radio.
                // The handler is detached before the port closes.
                if (pParentWin.flgConnect)
                {
                    if (pParentWin.flgLanguage == 0)
                        MessageBox.Show("通信错误！");
                    else if (pParentWin.flgLanguage == 1)
                        MessageBox.Show("通信錯誤！");
                    else
                        MessageBox.Show("Communication Error!");

                    btnWriteGlobal.Enabled = true;
                    pParentWin.flgComState = 0;
                    pParentWin.Comm.DataReceived -= pParentWin.Comm_DataReceived;
                    pParentWin.Comm.Close();
                }
            }
            catch (Exception)
            {
                // Any exception while setting up, opening or writing to the port closes it, puts
                // back the button and the state, and reports a port error.
                pParentWin.Comm.Close();
                btnWriteGlobal.Enabled = true;
                pParentWin.flgComState = 0;
                if (pParentWin.flgLanguage == 0)
                    MessageBox.Show("串口错误！");
                else if (pParentWin.flgLanguage == 1)
                    MessageBox.Show("串口錯誤！");
                else
                    MessageBox.Show("Port Error!");
            }
        }

        /// <summary>
        /// Disposes the designer container when it exists, then lets the base Form release its own
        /// resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls: a read-only, no-wrap text box for the imported lines, the two
        /// buttons, the progress labels and the baud list, whose order matches the index test in
        /// btnWriteGlobal_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtGlobalContact = new System.Windows.Forms.TextBox();
            this.btnImporCSV = new System.Windows.Forms.Button();
            this.btnWriteGlobal = new System.Windows.Forms.Button();
            this.labProcess = new System.Windows.Forms.Label();
            this.labGlobalCnt = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboxBaud = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtGlobalContact
            // 
            this.txtGlobalContact.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtGlobalContact.Location = new System.Drawing.Point(10, 10);
            this.txtGlobalContact.MaxLength = 160000000;
            this.txtGlobalContact.Multiline = true;
            this.txtGlobalContact.Name = "txtGlobalContact";
            this.txtGlobalContact.ReadOnly = true;
            this.txtGlobalContact.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txtGlobalContact.Size = new System.Drawing.Size(888, 500);
            this.txtGlobalContact.TabIndex = 0;
            this.txtGlobalContact.WordWrap = false;
            // 
            // btnImporCSV
            // 
            this.btnImporCSV.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnImporCSV.Location = new System.Drawing.Point(15, 530);
            this.btnImporCSV.Name = "btnImporCSV";
            this.btnImporCSV.Size = new System.Drawing.Size(122, 37);
            this.btnImporCSV.TabIndex = 1;
            this.btnImporCSV.Text = "导入CSV文件";
            this.btnImporCSV.UseVisualStyleBackColor = true;
            this.btnImporCSV.Click += new System.EventHandler(this.btnImporCSV_Click);
            // 
            // btnWriteGlobal
            // 
            this.btnWriteGlobal.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnWriteGlobal.Location = new System.Drawing.Point(15, 580);
            this.btnWriteGlobal.Name = "btnWriteGlobal";
            this.btnWriteGlobal.Size = new System.Drawing.Size(122, 37);
            this.btnWriteGlobal.TabIndex = 5;
            this.btnWriteGlobal.Text = "写入对讲机";
            this.btnWriteGlobal.UseVisualStyleBackColor = true;
            this.btnWriteGlobal.Click += new System.EventHandler(this.btnWriteGlobal_Click);
            // 
            // labProcess
            // 
            this.labProcess.AutoSize = true;
            this.labProcess.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labProcess.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.labProcess.Location = new System.Drawing.Point(682, 530);
            this.labProcess.Name = "labProcess";
            this.labProcess.Size = new System.Drawing.Size(53, 17);
            this.labProcess.TabIndex = 8;
            this.labProcess.Text = "00000";
            // 
            // labGlobalCnt
            // 
            this.labGlobalCnt.AutoSize = true;
            this.labGlobalCnt.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labGlobalCnt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.labGlobalCnt.Location = new System.Drawing.Point(732, 530);
            this.labGlobalCnt.Name = "labGlobalCnt";
            this.labGlobalCnt.Size = new System.Drawing.Size(58, 17);
            this.labGlobalCnt.TabIndex = 10;
            this.labGlobalCnt.Text = "/12288";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Black;
            this.label1.Location = new System.Drawing.Point(154, 534);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 17);
            this.label1.TabIndex = 11;
            this.label1.Text = "写入速率：";
            // 
            // cboxBaud
            // 
            this.cboxBaud.BackColor = System.Drawing.Color.White;
            this.cboxBaud.DropDownHeight = 100;
            this.cboxBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboxBaud.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cboxBaud.FormattingEnabled = true;
            this.cboxBaud.IntegralHeight = false;
            this.cboxBaud.Items.AddRange(new object[] {
            "115200",
            "256000"});
            this.cboxBaud.Location = new System.Drawing.Point(240, 530);
            this.cboxBaud.Name = "cboxBaud";
            this.cboxBaud.Size = new System.Drawing.Size(110, 25);
            this.cboxBaud.TabIndex = 564;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.Red;
            this.label2.Location = new System.Drawing.Point(150, 570);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(551, 17);
            this.label2.TabIndex = 565;
            this.label2.Text = "注意：使用256000速率通信，请将对讲机按住#键后开机，完成开机后再进行写入";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.Red;
            this.label3.Location = new System.Drawing.Point(150, 600);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(663, 17);
            this.label3.TabIndex = 566;
            this.label3.Text = "注意：自行导入的CSV文件，请先在CSV文件中将ID按从小到大排好序再导入, 否则可能查询不到ID";
            // 
            // GlobalContacts
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(910, 645);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cboxBaud);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labGlobalCnt);
            this.Controls.Add(this.labProcess);
            this.Controls.Add(this.btnWriteGlobal);
            this.Controls.Add(this.txtGlobalContact);
            this.Controls.Add(this.btnImporCSV);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.Name = "GlobalContacts";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "通讯录";
            this.Load += new System.EventHandler(this.GlobalContacts_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
    /// <summary>
    /// Inside this namespace the simple name Image means this class, not System.Drawing.Image,
    /// because namespace members take precedence over using directives.
    /// </summary>
    internal class Image
    {
        /// <summary>
        /// Stretches the whole source bitmap onto a new newW by newH bitmap with bicubic sampling.
        /// Any exception, such as a zero or negative size from the Bitmap constructor, returns null
        /// instead of throwing.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap bmp, int newW, int newH, int Mode)
        {
            try
            {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return b;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Copies a rectangle out of b into a new 24-bit RGB bitmap, so any alpha channel is lost.
        /// Returns null for a null bitmap, a start point outside it, or a failed copy.
        /// </summary>
        public static Bitmap Cut(Bitmap b, int StartX, int StartY, int iWidth, int iHeight)
        {
            if (b == null)
            {
                return null;
            }

            int w = b.Width;
            int h = b.Height;

            if (StartX >= w || StartY >= h)
            {
                return null;
            }

            // Clips the rectangle to the source. For a 100-pixel-wide bitmap, StartX 90 with
            // iWidth 30 becomes a width of 10.
            if (StartX + iWidth > w)
            {
                iWidth = w - StartX;
            }

            if (StartY + iHeight > h)
            {
                iHeight = h - StartY;
            }

            try
            {
                Bitmap bmpOut = new Bitmap(iWidth, iHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics g = Graphics.FromImage(bmpOut);
                g.DrawImage(b, new Rectangle(0, 0, iWidth, iHeight), new Rectangle(StartX, StartY, iWidth, iHeight), GraphicsUnit.Pixel);
                g.Dispose();

                return bmpOut;
            }
            catch
            {
                return null;
            }
        }
    }
}
