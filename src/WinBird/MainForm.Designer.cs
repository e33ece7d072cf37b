using System.Windows.Forms;

namespace WinBird
{
    partial class MainForm
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region MainForm.Controller

        private Panel panelAuth;
        private WebBrowser webBrowser_Auth;

        private Panel panelMain;

        private TabControl tabControl;
        private Timer timerBass;
        private XPTable.Models.Table listAudio;
        private Panel panelTop;
        private TrackBar trackBarVolume;
        private TrackBar trackBarPosition;
        private Label audioTime;
        private CheckBox checkShuffle;
        private Button buttonPlay;
        private Button buttonStop;
        private Button buttonNext;
        private Button buttonPause;
        private Button buttonBack;
        private Button buttonLogout;
        private Button buttonMyAudio;
        private Label audioText;

        #endregion

        #region MainForm.Friends

        private XPTable.Models.Table listFriends;
        private XPTable.Models.TextColumn friends_viewColumn;
        private XPTable.Models.TextColumn friends_titleColumn;
        private XPTable.Models.TextColumn friends_idColumn;

        #endregion

        #region MainForm.Menu

        private ContextMenuStrip menuListFriends;
        private ToolStripMenuItem menuViewFriends;
        private ToolStripMenuItem menuViewMyFriends;

        #endregion

        #region MainForm.Audio

        private Button buttonMyFriends;
        private TextBox boxSearch;
        private XPTable.Models.NumberColumn audio_numColumn;
        private XPTable.Models.TextColumn audio_aidColumn;
        private XPTable.Models.TextColumn audio_playingColumn;
        private XPTable.Models.CheckBoxColumn audio_titleColumn;
        private XPTable.Models.TextColumn audio_durationColumn;
        private XPTable.Models.ButtonColumn audio_buttonColumn;
        private XPTable.Models.ProgressBarColumn audio_progressColumn;
        private CheckBox checkBoxSelectAll;
        private Button buttonDownload;
        private FolderBrowserDialog saveDownload;
        #endregion

        #region MainForm.Resize

        private NotifyIcon notifyIcon;

        #endregion

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.panelAuth = new System.Windows.Forms.Panel();
            this.webBrowser_Auth = new System.Windows.Forms.WebBrowser();
            this.panelMain = new System.Windows.Forms.Panel();
            this.listAudio = new XPTable.Models.Table();
            this.panelTop = new System.Windows.Forms.Panel();
            this.buttonDownload = new System.Windows.Forms.Button();
            this.checkBoxSelectAll = new System.Windows.Forms.CheckBox();
            this.buttonMyFriends = new System.Windows.Forms.Button();
            this.checkShuffle = new System.Windows.Forms.CheckBox();
            this.buttonPlay = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonPause = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonLogout = new System.Windows.Forms.Button();
            this.buttonMyAudio = new System.Windows.Forms.Button();
            this.audioText = new System.Windows.Forms.Label();
            this.audioTime = new System.Windows.Forms.Label();
            this.trackBarPosition = new System.Windows.Forms.TrackBar();
            this.trackBarVolume = new System.Windows.Forms.TrackBar();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.boxSearch = new System.Windows.Forms.TextBox();
            this.listFriends = new XPTable.Models.Table();
            this.timerBass = new System.Windows.Forms.Timer(this.components);
            this.menuListFriends = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuViewFriends = new System.Windows.Forms.ToolStripMenuItem();
            this.menuViewMyFriends = new System.Windows.Forms.ToolStripMenuItem();
            this.saveDownload = new System.Windows.Forms.FolderBrowserDialog();
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.panelAuth.SuspendLayout();
            this.panelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listAudio)).BeginInit();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFriends)).BeginInit();
            this.menuListFriends.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelAuth
            // 
            this.panelAuth.Controls.Add(this.webBrowser_Auth);
            this.panelAuth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAuth.Location = new System.Drawing.Point(0, 0);
            this.panelAuth.Name = "panelAuth";
            this.panelAuth.Size = new System.Drawing.Size(1008, 730);
            this.panelAuth.TabIndex = 0;
            // 
            // webBrowser_Auth
            // 
            this.webBrowser_Auth.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser_Auth.Location = new System.Drawing.Point(0, 0);
            this.webBrowser_Auth.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser_Auth.Name = "webBrowser_Auth";
            this.webBrowser_Auth.ScriptErrorsSuppressed = true;
            this.webBrowser_Auth.ScrollBarsEnabled = false;
            this.webBrowser_Auth.Size = new System.Drawing.Size(1008, 730);
            this.webBrowser_Auth.TabIndex = 0;
            this.webBrowser_Auth.Visible = false;
            this.webBrowser_Auth.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser_Auth_DocumentCompleted);
            // 
            // panelMain
            // 
            this.panelMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelMain.Controls.Add(this.listAudio);
            this.panelMain.Controls.Add(this.panelTop);
            this.panelMain.Controls.Add(this.tabControl);
            this.panelMain.Controls.Add(this.boxSearch);
            this.panelMain.Controls.Add(this.listFriends);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(1008, 730);
            this.panelMain.TabIndex = 1;
            this.panelMain.Visible = false;
            // 
            // listAudio
            // 
            this.listAudio.AlternatingRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(35)))), ((int)(((byte)(44)))));
            this.listAudio.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(29)))), ((int)(((byte)(38)))));
            this.listAudio.Cursor = System.Windows.Forms.Cursors.Default;
            this.listAudio.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listAudio.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listAudio.ForeColor = System.Drawing.Color.Silver;
            this.listAudio.FullRowSelect = true;
            this.listAudio.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(32)))), ((int)(((byte)(41)))));
            this.listAudio.HeaderFont = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listAudio.HideSelection = true;
            this.listAudio.Location = new System.Drawing.Point(0, 133);
            this.listAudio.Name = "listAudio";
            this.listAudio.NoItemsText = "Нет доступных аудиозаписей";
            this.listAudio.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(71)))), ((int)(((byte)(84)))));
            this.listAudio.Size = new System.Drawing.Size(758, 574);
            this.listAudio.SortedColumnBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(53)))), ((int)(((byte)(64)))));
            this.listAudio.TabIndex = 19;
            this.listAudio.UnfocusedSelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(53)))), ((int)(((byte)(64)))));
            this.listAudio.UnfocusedSelectionForeColor = System.Drawing.Color.White;
            this.listAudio.CellDoubleClick += new XPTable.Events.CellMouseEventHandler(this.listAudio_CellDoubleClick);
            this.listAudio.CellButtonClicked += new XPTable.Events.CellButtonEventHandler(this.listAudio_CellButtonClicked);
            this.listAudio.ClientSizeChanged += new System.EventHandler(this.listAudio_ClientSizeChanged);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.buttonDownload);
            this.panelTop.Controls.Add(this.checkBoxSelectAll);
            this.panelTop.Controls.Add(this.buttonMyFriends);
            this.panelTop.Controls.Add(this.checkShuffle);
            this.panelTop.Controls.Add(this.buttonPlay);
            this.panelTop.Controls.Add(this.buttonStop);
            this.panelTop.Controls.Add(this.buttonNext);
            this.panelTop.Controls.Add(this.buttonPause);
            this.panelTop.Controls.Add(this.buttonBack);
            this.panelTop.Controls.Add(this.buttonLogout);
            this.panelTop.Controls.Add(this.buttonMyAudio);
            this.panelTop.Controls.Add(this.audioText);
            this.panelTop.Controls.Add(this.audioTime);
            this.panelTop.Controls.Add(this.trackBarPosition);
            this.panelTop.Controls.Add(this.trackBarVolume);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 23);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(758, 110);
            this.panelTop.TabIndex = 18;
            // 
            // buttonDownload
            // 
            this.buttonDownload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonDownload.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonDownload.Location = new System.Drawing.Point(683, 46);
            this.buttonDownload.Name = "buttonDownload";
            this.buttonDownload.Size = new System.Drawing.Size(75, 30);
            this.buttonDownload.TabIndex = 50;
            this.buttonDownload.Text = "Скачать";
            this.buttonDownload.UseVisualStyleBackColor = true;
            this.buttonDownload.Click += new System.EventHandler(this.buttonDownload_Click);
            // 
            // checkBoxSelectAll
            // 
            this.checkBoxSelectAll.AutoSize = true;
            this.checkBoxSelectAll.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.checkBoxSelectAll.Location = new System.Drawing.Point(213, 90);
            this.checkBoxSelectAll.Name = "checkBoxSelectAll";
            this.checkBoxSelectAll.Size = new System.Drawing.Size(119, 20);
            this.checkBoxSelectAll.TabIndex = 49;
            this.checkBoxSelectAll.Text = "Отметить все";
            this.checkBoxSelectAll.UseVisualStyleBackColor = true;
            this.checkBoxSelectAll.CheckedChanged += new System.EventHandler(this.checkBoxSelectAll_CheckedChanged);
            // 
            // buttonMyFriends
            // 
            this.buttonMyFriends.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMyFriends.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonMyFriends.Location = new System.Drawing.Point(542, 46);
            this.buttonMyFriends.Name = "buttonMyFriends";
            this.buttonMyFriends.Size = new System.Drawing.Size(135, 30);
            this.buttonMyFriends.TabIndex = 48;
            this.buttonMyFriends.Text = "Мои друзья";
            this.buttonMyFriends.UseVisualStyleBackColor = true;
            this.buttonMyFriends.Click += new System.EventHandler(this.buttonMyFriends_Click);
            // 
            // checkShuffle
            // 
            this.checkShuffle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.checkShuffle.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.checkShuffle.Location = new System.Drawing.Point(212, 70);
            this.checkShuffle.Name = "checkShuffle";
            this.checkShuffle.Size = new System.Drawing.Size(77, 22);
            this.checkShuffle.TabIndex = 47;
            this.checkShuffle.Text = "Shuffle";
            this.checkShuffle.UseVisualStyleBackColor = true;
            // 
            // buttonPlay
            // 
            this.buttonPlay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPlay.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonPlay.Font = new System.Drawing.Font("Webdings", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonPlay.Location = new System.Drawing.Point(86, 70);
            this.buttonPlay.Name = "buttonPlay";
            this.buttonPlay.Size = new System.Drawing.Size(40, 40);
            this.buttonPlay.TabIndex = 46;
            this.buttonPlay.Text = "4";
            this.buttonPlay.UseVisualStyleBackColor = true;
            this.buttonPlay.Click += new System.EventHandler(this.buttonPlay_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonStop.Font = new System.Drawing.Font("Webdings", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonStop.Location = new System.Drawing.Point(126, 70);
            this.buttonStop.Name = "buttonStop";
            this.buttonStop.Size = new System.Drawing.Size(40, 40);
            this.buttonStop.TabIndex = 45;
            this.buttonStop.Text = "<";
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNext.Font = new System.Drawing.Font("Webdings", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonNext.Location = new System.Drawing.Point(166, 70);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(40, 40);
            this.buttonNext.TabIndex = 44;
            this.buttonNext.Text = ":";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonPause
            // 
            this.buttonPause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonPause.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonPause.Font = new System.Drawing.Font("Webdings", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonPause.Location = new System.Drawing.Point(86, 70);
            this.buttonPause.Name = "buttonPause";
            this.buttonPause.Size = new System.Drawing.Size(40, 40);
            this.buttonPause.TabIndex = 43;
            this.buttonPause.Text = ";";
            this.buttonPause.UseVisualStyleBackColor = true;
            this.buttonPause.Visible = false;
            this.buttonPause.Click += new System.EventHandler(this.buttonPause_Click);
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonBack.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonBack.Font = new System.Drawing.Font("Webdings", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.buttonBack.Location = new System.Drawing.Point(46, 70);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(40, 40);
            this.buttonBack.TabIndex = 42;
            this.buttonBack.Text = "9";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonLogout
            // 
            this.buttonLogout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonLogout.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonLogout.Location = new System.Drawing.Point(683, 78);
            this.buttonLogout.Name = "buttonLogout";
            this.buttonLogout.Size = new System.Drawing.Size(75, 30);
            this.buttonLogout.TabIndex = 41;
            this.buttonLogout.Text = "Выход";
            this.buttonLogout.UseVisualStyleBackColor = true;
            this.buttonLogout.Click += new System.EventHandler(this.buttonLogout_Click);
            // 
            // buttonMyAudio
            // 
            this.buttonMyAudio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonMyAudio.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.buttonMyAudio.Location = new System.Drawing.Point(542, 78);
            this.buttonMyAudio.Name = "buttonMyAudio";
            this.buttonMyAudio.Size = new System.Drawing.Size(135, 30);
            this.buttonMyAudio.TabIndex = 40;
            this.buttonMyAudio.Text = "Мои аудиозаписи";
            this.buttonMyAudio.UseVisualStyleBackColor = true;
            this.buttonMyAudio.Click += new System.EventHandler(this.buttonMyAudio_Click);
            // 
            // audioText
            // 
            this.audioText.Dock = System.Windows.Forms.DockStyle.Top;
            this.audioText.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.audioText.Location = new System.Drawing.Point(40, 40);
            this.audioText.Name = "audioText";
            this.audioText.Size = new System.Drawing.Size(718, 24);
            this.audioText.TabIndex = 39;
            this.audioText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // audioTime
            // 
            this.audioTime.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.audioTime.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.audioTime.Location = new System.Drawing.Point(40, 70);
            this.audioTime.Name = "audioTime";
            this.audioTime.Size = new System.Drawing.Size(718, 40);
            this.audioTime.TabIndex = 30;
            this.audioTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // trackBarPosition
            // 
            this.trackBarPosition.AutoSize = false;
            this.trackBarPosition.Dock = System.Windows.Forms.DockStyle.Top;
            this.trackBarPosition.Location = new System.Drawing.Point(40, 0);
            this.trackBarPosition.Margin = new System.Windows.Forms.Padding(300, 3, 3, 3);
            this.trackBarPosition.Maximum = 100;
            this.trackBarPosition.Name = "trackBarPosition";
            this.trackBarPosition.Size = new System.Drawing.Size(718, 40);
            this.trackBarPosition.TabIndex = 16;
            this.trackBarPosition.TickFrequency = 0;
            this.trackBarPosition.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBarPosition.Scroll += new System.EventHandler(this.trackBarPosition_Scroll);
            this.trackBarPosition.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBarPosition_MouseDown);
            // 
            // trackBarVolume
            // 
            this.trackBarVolume.AutoSize = false;
            this.trackBarVolume.Dock = System.Windows.Forms.DockStyle.Left;
            this.trackBarVolume.LargeChange = 1000;
            this.trackBarVolume.Location = new System.Drawing.Point(0, 0);
            this.trackBarVolume.Maximum = 10000;
            this.trackBarVolume.Name = "trackBarVolume";
            this.trackBarVolume.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.trackBarVolume.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.trackBarVolume.Size = new System.Drawing.Size(40, 110);
            this.trackBarVolume.SmallChange = 1000;
            this.trackBarVolume.TabIndex = 12;
            this.trackBarVolume.TickFrequency = 5000;
            this.trackBarVolume.TickStyle = System.Windows.Forms.TickStyle.Both;
            this.trackBarVolume.Value = 10000;
            this.trackBarVolume.Scroll += new System.EventHandler(this.trackBarVolume_Scroll);
            // 
            // tabControl
            // 
            this.tabControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl.Cursor = System.Windows.Forms.Cursors.Default;
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabControl.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.tabControl.Location = new System.Drawing.Point(0, 707);
            this.tabControl.Multiline = true;
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(758, 23);
            this.tabControl.TabIndex = 4;
            this.tabControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tabControl_MouseClick);
            // 
            // boxSearch
            // 
            this.boxSearch.Dock = System.Windows.Forms.DockStyle.Top;
            this.boxSearch.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.boxSearch.ForeColor = System.Drawing.Color.Gray;
            this.boxSearch.Location = new System.Drawing.Point(0, 0);
            this.boxSearch.Name = "boxSearch";
            this.boxSearch.Size = new System.Drawing.Size(758, 23);
            this.boxSearch.TabIndex = 21;
            this.boxSearch.Text = "Поиск музыки";
            this.boxSearch.Enter += new System.EventHandler(this.boxSearch_Enter);
            this.boxSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.boxSearch_KeyPress);
            this.boxSearch.Leave += new System.EventHandler(this.boxSearch_Leave);
            // 
            // listFriends
            // 
            this.listFriends.AlternatingRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(25)))), ((int)(((byte)(35)))), ((int)(((byte)(44)))));
            this.listFriends.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(19)))), ((int)(((byte)(29)))), ((int)(((byte)(38)))));
            this.listFriends.Cursor = System.Windows.Forms.Cursors.Default;
            this.listFriends.Dock = System.Windows.Forms.DockStyle.Right;
            this.listFriends.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listFriends.ForeColor = System.Drawing.Color.Silver;
            this.listFriends.FullRowSelect = true;
            this.listFriends.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(22)))), ((int)(((byte)(32)))), ((int)(((byte)(41)))));
            this.listFriends.HeaderFont = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.listFriends.Location = new System.Drawing.Point(758, 0);
            this.listFriends.Name = "listFriends";
            this.listFriends.NoItemsText = "У Вас нет друзей";
            this.listFriends.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(52)))), ((int)(((byte)(71)))), ((int)(((byte)(84)))));
            this.listFriends.Size = new System.Drawing.Size(250, 730);
            this.listFriends.SortedColumnBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(53)))), ((int)(((byte)(64)))));
            this.listFriends.TabIndex = 20;
            this.listFriends.UnfocusedSelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(53)))), ((int)(((byte)(64)))));
            this.listFriends.UnfocusedSelectionForeColor = System.Drawing.Color.White;
            this.listFriends.CellClick += new XPTable.Events.CellMouseEventHandler(this.listFriends_CellClick);
            this.listFriends.ClientSizeChanged += new System.EventHandler(this.listFriends_ClientSizeChanged);
            // 
            // timerBass
            // 
            this.timerBass.Enabled = true;
            this.timerBass.Tick += new System.EventHandler(this.timerBass_Tick);
            // 
            // menuListFriends
            // 
            this.menuListFriends.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuViewFriends,
            this.menuViewMyFriends});
            this.menuListFriends.Name = "menuListView";
            this.menuListFriends.ShowImageMargin = false;
            this.menuListFriends.Size = new System.Drawing.Size(140, 48);
            // 
            // menuViewFriends
            // 
            this.menuViewFriends.Name = "menuViewFriends";
            this.menuViewFriends.Size = new System.Drawing.Size(139, 22);
            this.menuViewFriends.Text = "Показать друзей";
            this.menuViewFriends.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.menuViewFriends.Click += new System.EventHandler(this.menuViewFriends_Click);
            // 
            // menuViewMyFriends
            // 
            this.menuViewMyFriends.Name = "menuViewMyFriends";
            this.menuViewMyFriends.Size = new System.Drawing.Size(139, 22);
            this.menuViewMyFriends.Text = "Мои друзья";
            this.menuViewMyFriends.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.menuViewMyFriends.Click += new System.EventHandler(this.menuViewMyFriends_Click);
            // 
            // notifyIcon
            // 
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "WinBird";
            this.notifyIcon.Visible = true;
            this.notifyIcon.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseClick);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 730);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelAuth);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "MainForm";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.Resize += new System.EventHandler(this.MainForm_Resize);
            this.panelAuth.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.panelMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.listAudio)).EndInit();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarVolume)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.listFriends)).EndInit();
            this.menuListFriends.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
