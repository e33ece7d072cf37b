/*
 * Signs the user in through the embedded browser, reads the access token and user id from the
 * redirect fragment, then fills the friends list, audio table and album tabs through Brivaro.Api
 * calls and plays tracks with BASS through Brivaro.uBass. Worker threads (friends, online poller,
 * audio, init, download) do no work themselves: each one Invokes its method back onto the UI
 * thread. api.UserID picks whose friends and audio are shown. currentIndex, currentID, manualStop
 * and searchTrue link playback, the timer and the table's cell buttons. The order is Load (BASS
 * init, login page), then DocumentCompleted, then ThreadInit, then Init, which starts the loaders;
 * timerBass then polls the channel to move the slider and advance tracks.
 */
using System;
using System.Net;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Windows.Forms.VisualStyles;

using XPTable.Models;
using Un4seen.Bass;

namespace WinBird
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Set by Audio to the thread that loads the audio table and the album tabs for api.UserID.
        /// </summary>
        System.Threading.Thread threadAudio;

        #region MainForm

        #region MainForm.Параметры

        public static string[] AppVersionFull;
        public static string AppVersion;
        public static string AppName;
        public static string AppTitle;
        private Color shrink = Color.FromArgb(0x19, 0x23, 0x2C);
        /// <summary>
        /// Duration text of the track Play last started, taken from its duration cell; the timer
        /// shows it after the slash in audioTime.
        /// </summary>
        private string fullTime = "0:00";
        /// <summary>
        /// Set by the Stop button and cleared by Play. While it is true, timerBass_Tick does not
        /// call Next on a stalled or stopped channel, so a user's stop is not taken as the end of a
        /// track.
        /// </summary>
        private bool manualStop = false;
        /// <summary>
        /// currentIndex is the listAudio row Play last used, and Next, Back and the Play button
        /// move on from it. currentID is that row's aid from cell 1, or 0 after Stop; getAudio and
        /// the search use it to mark the playing track again after the table is refilled.
        /// </summary>
        private int currentIndex = 0, currentID = 0;
        /// <summary>
        /// True after a search has filled the table and false after getAudio.
        /// listAudio_CellButtonClicked reads it to choose between delete, add from search results
        /// (owner taken from the row), and add from a friend's list.
        /// </summary>
        private bool searchTrue = false;
        private string[] download;

        #endregion

        #region MainForm.Loader

        /// <summary>
        /// InitializeComponent declares the column fields but does not create them, so the column
        /// models are built here. Until then the two ClientSizeChanged handlers see null columns
        /// and skip their work.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();

            // AppTitle is already set here, because the static constructor runs before the first
            // instance is made.
            this.notifyIcon.Text = this.Text = AppTitle;

            // Friends cells are addressed by position elsewhere: 0 is the marker, 1 the name and 2
            // this hidden column. Despite its name, the hidden column holds the online flag ("0",
            // "1", or "2" for a pinned row); the user id lives in Row.Tag.
            this.friends_idColumn = new XPTable.Models.TextColumn("", 0);
            this.friends_idColumn.Editable = false;
            this.friends_idColumn.Visible = false;
            this.friends_idColumn.Enabled = false;
            this.friends_viewColumn = new XPTable.Models.TextColumn("", 30);
            this.friends_viewColumn.Editable = false;
            this.friends_viewColumn.Sortable = false;
            this.friends_titleColumn = new XPTable.Models.TextColumn("Пользователи", 200);
            this.friends_titleColumn.Editable = false;
            this.friends_titleColumn.Sortable = false;

            // The column order fixes the cell indices that getFriends, onlineFriends and
            // menuViewFriends write.
            this.listFriends.ColumnModel = new XPTable.Models.ColumnModel(new XPTable.Models.Column[] { this.friends_viewColumn, this.friends_titleColumn, this.friends_idColumn });
            this.listFriends.TableModel = new XPTable.Models.TableModel();
            this.listFriends.TableModel.RowHeight = 30;
            this.listFriends.ContextMenuStrip = this.menuListFriends;

            // Audio cells by position: 0 number, 1 aid (hidden), 2 playing marker, 3 title with
            // checkbox, 4 duration, 5 add/delete button, 6 download progress. Every handler below
            // uses these indices.
            this.audio_numColumn = new XPTable.Models.NumberColumn("#", 50);
            this.audio_numColumn.Editable = false;
            this.audio_numColumn.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.audio_aidColumn = new XPTable.Models.TextColumn("Id", 100);
            this.audio_aidColumn.Editable = false;
            this.audio_aidColumn.Visible = false;
            this.audio_playingColumn = new XPTable.Models.TextColumn("Playing", 70);
            this.audio_playingColumn.Editable = false;
            this.audio_playingColumn.Alignment = XPTable.Models.ColumnAlignment.Center;
            // A checkbox column, so Cells[3].Checked marks a row for download and "select all"
            // sets it.
            this.audio_titleColumn = new XPTable.Models.CheckBoxColumn("Название", 400);
            this.audio_durationColumn = new XPTable.Models.TextColumn("Длительность", 105);
            this.audio_durationColumn.Editable = false;
            this.audio_durationColumn.Alignment = XPTable.Models.ColumnAlignment.Right;
            this.audio_buttonColumn = new XPTable.Models.ButtonColumn("", 30);
            // Hidden until buttonDownload_Click starts a download.
            this.audio_progressColumn = new XPTable.Models.ProgressBarColumn("", 60);
            this.audio_progressColumn.Visible = false;

            this.listAudio.ColumnModel = new XPTable.Models.ColumnModel(new XPTable.Models.Column[] { this.audio_numColumn, this.audio_aidColumn, this.audio_playingColumn, this.audio_titleColumn, this.audio_durationColumn, this.audio_buttonColumn, this.audio_progressColumn });
            this.listAudio.TableModel = new XPTable.Models.TableModel();
            this.listAudio.GridColor = Color.Silver;
            this.listAudio.TableModel.RowHeight = 25;
        }

        #endregion

        #region MainForm.Init

        /// <summary>
        /// The two friends threads, kept so the poller can be aborted at logout and close. r
        /// supplies the shuffle draws in Next, Back and buttonPlay_Click.
        /// </summary>
        Thread threadOnlineFriends, threadFriends;
        Random r = new Random();
        /// <summary>
        /// Runs on the UI thread through ThreadInit's Invoke, once the token and user id are known.
        /// It sets the title from the profile, starts the friends and audio loaders, builds the
        /// album tabs and shows the main panel.
        /// </summary>
        private void Init()
        {
            #region MainForm.Init.login

            try
            {
                // getApi returns one string array per record, with fields in the order requested,
                // so item[1] is the first name and item[2] the last name.
                System.Array[] xml = api.getApi("getProfiles", "user", new string[] { "uid", "first_name", "last_name", "photo_medium" }, new string[,] { { "uid", api.UserID.ToString() } });

                // With several records the last one sets the title; with none the title stays as
                // it is.
                foreach (string[] item in xml)
                {
                    this.notifyIcon.Text = this.Text = item[1] + " " + item[2] + " - " + AppTitle;
                }
            }
            catch (Exception er)
            {
                // A failed profile call is reported, but Init goes on and still loads friends,
                // audio and albums.
                this.err.setError(er.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            #endregion

            #region MainForm.

            // Starts threads that Invoke back onto this UI thread. Because Init is still running
            // there, their work queues until Init returns.
            Friends();

            #endregion

            #region MainForm.Audio

            // ThreadAudio later calls getAlbums(api.UserID) as well, so the tabs made by the uid-0
            // call just below are rebuilt once that Invoke runs.
            Audio();

            #endregion

            #region MainForm.Albums

            getAlbums();

            #endregion

            // Отображение полей управления
            this.panelMain.Visible = true;
        }


        /// <summary>
        /// The poller loops forever, so it is aborted here. uBass is closed before the application
        /// exits.
        /// </summary>
        public void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // The field is null if the form closes before any sign-in; the empty catch takes
                // that exception.
                this.threadOnlineFriends.Abort();
            }
            catch { }

            this.uBass.Close();
            // Application.Exit closes the form again, with ApplicationExitCall; under Mono it
            // raises this event again, and calling Exit from there again never ends.
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                System.Windows.Forms.Application.Exit();
        }
        #endregion

        #region MainForm.Logout

        /// <summary>
        /// Clears the friend marker in every row, switches the viewed user back to the signed-in
        /// one, then reloads albums and audio. Because UserID equals homeUserID again, getAudio
        /// gives the rows delete buttons.
        /// </summary>
        private void buttonMyAudio_Click(object sender, EventArgs e)
        {
            foreach (XPTable.Models.Row r in this.listFriends.TableModel.Rows)
            {
                r.Cells[0].Text = "";
            }

            api.UserID = api.homeUserID;

            getAlbums(api.homeUserID);

            getAudio(api.homeUserID);
        }

        /// <summary>
        /// On Yes, playback is stopped through the Stop handler, which ignores its arguments and so
        /// accepts nulls, before the session is reset.
        /// </summary>
        private void buttonLogout_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DialogResult DR = this.err.setQuestion("Вы точно хотите выйти из профиля?", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (DR == System.Windows.Forms.DialogResult.Yes)
            {
                this.buttonStop_Click(null, null);
                Logout();
            }
        }

        #endregion

        #region MainForm.Friends

        /// <summary>
        /// Same call ThreadFriends makes at start: uid 0 with clear=true, which replaces the table
        /// and drops any pinned row.
        /// </summary>
        private void menuViewMyFriends_Click(object sender, EventArgs e)
        {
            getFriends(0, true);
        }

        private void buttonMyFriends_Click(object sender, EventArgs e)
        {
            getFriends(0, true);
        }

        #endregion

        #region MainForm.Search

        /// <summary>
        /// The placeholder text must match the designer's initial Text and the check in
        /// boxSearch_KeyPress; otherwise the placeholder would be searched or would not be cleared.
        /// </summary>
        private void boxSearch_Enter(object sender, EventArgs e)
        {
            if (this.boxSearch.Text == "Поиск музыки")
            {
                this.boxSearch.Text = "";
                this.boxSearch.ForeColor = Color.Black;
            }
        }

        /// <summary>
        /// An empty box gets the grey placeholder back when focus leaves.
        /// </summary>
        private void boxSearch_Leave(object sender, EventArgs e)
        {
            if (this.boxSearch.Text == "")
            {
                this.boxSearch.Text = "Поиск музыки";
                this.boxSearch.ForeColor = Color.Gray;
            }
        }

        #endregion
        #region MainForm.Resize

        /// <summary>
        /// The last window state that was not Minimized, recorded by MainForm_Resize and restored
        /// by a tray click.
        /// </summary>
        private FormWindowState lastForm;

        /// <summary>
        /// A minimized window leaves the taskbar and stays reachable through the tray icon.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
                ShowInTaskbar = false;
            else
                lastForm = WindowState;
        }
        /// <summary>
        /// A left click restores the saved state only when the window is minimized; other clicks do
        /// nothing.
        /// </summary>
        private void notifyIcon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.WindowState = this.lastForm;
                    this.ShowInTaskbar = true;
                }
            }
        }

        #endregion

        #endregion

        #region Дополнительные функции

        /// <summary>
        /// err shows the error and question boxes, api holds the token, UserID, homeUserID and the
        /// login URLs, and uBass holds the BASS stream handle that the Bass.* calls below use
        /// directly.
        /// </summary>
        private Brivaro.Error err = new Brivaro.Error();
        private Brivaro.Api api = new Brivaro.Api();
        private Brivaro.uBass uBass = new Brivaro.uBass();
        private Brivaro.Update update = new Brivaro.Update();
        private Color[] theme = new Color[] { Brivaro.Styles.HexToColor("#162029"), Brivaro.Styles.HexToColor("#19232C"), Brivaro.Styles.HexToColor("#131D26"), Brivaro.Styles.HexToColor("#344754"), Brivaro.Styles.HexToColor("#344754") };

        /// <summary>
        /// BASS is initialized before the login page loads, so it is ready before any Play.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            this.uBass.Init();
            this.Login();
        }

        #region MainForm.Friends

        /// <summary>
        /// The default parameter values do not apply through Invoke; the callers pass every
        /// argument explicitly in the object array.
        /// </summary>
        public delegate void delegateFriends(int uid = 0, bool clear = true);
        public delegate void delegateOnlineFriends();

        /// <summary>
        /// threadFriends makes a single Invoke and ends. The online poller is a background thread,
        /// so its endless loop does not keep the process alive after the forms close.
        /// </summary>
        private void Friends()
        {
            this.threadFriends = new Thread(new ThreadStart(ThreadFriends));
            this.threadOnlineFriends = new Thread(new ThreadStart(ThreadOnlineFriends));
            this.threadFriends.Priority = System.Threading.ThreadPriority.Lowest;
            this.threadOnlineFriends.Priority = System.Threading.ThreadPriority.Lowest;
            this.threadFriends.IsBackground = false;
            this.threadOnlineFriends.IsBackground = true;
            this.threadFriends.Start();
            this.threadOnlineFriends.Start();
        }

        /// <summary>
        /// Fills listFriends from friends.get. With clear=false the rows are appended after the
        /// existing ones, and menuViewFriends uses that to keep its pinned row. Record fields in
        /// order: item[0] uid, item[1] first name, item[2] last name, item[3] photo, item[4]
        /// online.
        /// </summary>
        private void getFriends(int uid = 0, bool clear = true)
        {
            if (clear)
                this.listFriends.TableModel.Rows.Clear();

            try
            {
                System.Array[] xml = api.getApi("friends.get", "user", new string[] { "uid", "first_name", "last_name", "photo_medium", "online" }, new string[,] { { "uid", uid.ToString() } });

                int i = 0;
                // i starts at the current row count, so Rows[i] below addresses the row just
                // added: with one pinned row, the first friend goes in at index 1.
                if (!clear)
                    i = this.listFriends.TableModel.Rows.Count;

                foreach (string[] item in xml)
                {
                    this.listFriends.TableModel.Rows.Add(new XPTable.Models.Row());
                    this.listFriends.TableModel.Rows[i].Tag = item[0];
                    this.listFriends.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(""));
                    // Names are shown surname first, as "item[2] item[1]".
                    this.listFriends.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[2] + " " + item[1]));
                    this.listFriends.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[4]));

                    // Any online value other than "1" is stored as "0", so the flag cell holds
                    // only "0" or "1" here.
                    if (item[4] == "1")
                    {
                        this.listFriends.TableModel.Rows[i].Cells[2].Text = "1";
                        this.listFriends.TableModel.Rows[i].Cells[1].ForeColor = Color.LightGreen;
                    }
                    else
                    {
                        this.listFriends.TableModel.Rows[i].Cells[2].Text = "0";
                        this.listFriends.TableModel.Rows[i].Cells[1].ForeColor = Color.Silver;
                    }

                    // A uid that does not parse throws into the catch below; the rows added up to
                    // then stay in the table.
                    if (api.UserID == int.Parse(item[0]))
                        this.listFriends.TableModel.Rows[i].Cells[0].Text = "4";

                    // The marker cell uses Webdings, so the "4" written into it is drawn as that
                    // font's glyph and not as a digit.
                    this.listFriends.TableModel.Rows[i].Cells[0].Font = new Font("Webdings", 20.25f, FontStyle.Regular ,GraphicsUnit.Point, 2);

                    i++;
                }

                // Sortable is switched on just for these calls and off again, so headers stay
                // unsortable by clicks. The third argument asks for a stable sort, so the second
                // sort (flag descending) keeps the name order within each group: the pinned "2"
                // row first, then online "1", then offline "0", each alphabetical.
                this.friends_titleColumn.Sortable = true;
                this.listFriends.Sort(1, SortOrder.Ascending, true);
                this.listFriends.Sort(2, SortOrder.Descending, true);
                this.friends_titleColumn.Sortable = false;

                // After sorting, the table scrolls to the row marked as the user being viewed.
                foreach (XPTable.Models.Row r in this.listFriends.TableModel.Rows)
                {
                    if (r.Cells[0].Text == "4")
                        this.listFriends.EnsureVisible(r.Index, 0);
                }
            }
            catch (Exception er)
            {
                this.err.setError(er.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs on the UI thread every 30 seconds from ThreadOnlineFriends. It resets the online
        /// flags, sets them again from friends.getOnline, and re-sorts so online friends move up.
        /// </summary>
        private void onlineFriends()
        {
            try
            {
                // Only uid is requested, so item[0] of each record is an online user's id.
                System.Array[] xml = api.getApi("friends.getOnline", "uid", new string[] { "uid" }, null);

                foreach (XPTable.Models.Row r in this.listFriends.TableModel.Rows)
                {
                    // Only "1" rows are reset to offline. "0" is already offline, and "2" marks
                    // the pinned owner row from menuViewFriends, which keeps its state. Friends in
                    // the online response, but for that row, are then set back to "1".
                    if (r.Cells[2].Text != "0" && r.Cells[2].Text != "2")
                    {
                        r.Cells[2].Text = "0";
                        r.Cells[1].ForeColor = Color.Silver;
                    }
                }

                // Compares every row with every online id. Row.Tag is a string for getFriends rows
                // and an int for the pinned row; ToString gives the same text for both.
                foreach (XPTable.Models.Row r in this.listFriends.TableModel.Rows)
                {
                    foreach (string[] item in xml)
                    {
                        if (r.Tag.ToString() == item[0] && r.Cells[2].Text != "2")
                        {
                            r.Cells[2].Text = "1";
                            r.Cells[1].ForeColor = Color.LightGreen;
                        }
                    }
                }

                // Same temporary Sortable switch and two-step stable sort as in getFriends.
                this.friends_titleColumn.Sortable = true;
                this.listFriends.Sort(1, SortOrder.Ascending, true);
                this.listFriends.Sort(2, SortOrder.Descending, true);
                this.friends_titleColumn.Sortable = false;
            }
            catch
            {
                // A failed poll shows a dialog, but the poller keeps running and tries again 30
                // seconds later.
                this.err.setError("Не удалось обновить список друзей!", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Invoke blocks until onlineFriends has finished on the UI thread, then the thread sleeps
        /// 30000 ms (30 s). The loop ends only when Logout or FormClosing aborts the thread.
        /// </summary>
        private void ThreadOnlineFriends()
        {
            while (true)
            {
                this.listFriends.Invoke(new delegateOnlineFriends(this.onlineFriends), null);
                Thread.Sleep(30000);
            }
        }

        private void ThreadFriends()
        {
            // One Invoke that loads the signed-in list (uid 0, clear=true); after it the thread
            // ends.
            this.listFriends.Invoke(new delegateFriends(this.getFriends), new object[] { 0, true });
        }

        /// <summary>
        /// Makes the clicked friend the viewed user, moves the marker to that row, then loads that
        /// user's audio and albums. The wait cursor set here is put back by getAudio when it
        /// completes.
        /// </summary>
        private void listFriends_CellClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            try
            {
                this.listFriends.Cursor = Cursors.WaitCursor;
                int rowID = e.Row;

                // The row Tag holds the friend's uid; for the pinned row it is an int, so ToString
                // is parsed in both cases.
                api.UserID = int.Parse(this.listFriends.TableModel.Rows[rowID].Tag.ToString());

                foreach (XPTable.Models.Row row in this.listFriends.TableModel.Rows)
                {
                    (row.Cells[0]).Text = "";
                }

                (this.listFriends.TableModel.Rows[rowID].Cells[0]).Text = "4";

                getAudio(api.UserID);
                getAlbums(api.UserID);
            }
            catch
            {
                this.err.setError("Не удалось загрузить список аудиозаписей", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns the list into the selected friend's friends. The friend is pinned as row 0 with
        /// flag "2" and a LemonChiffon foreground, then that friend's friends are appended. With
        /// nothing selected, SelectedItems[0] throws and the catch reports it.
        /// </summary>
        private void menuViewFriends_Click(object sender, EventArgs e)
        {
            try
            {
                int rowID = this.listFriends.TableModel.Table.SelectedItems[0].Index;
                int item_tag = int.Parse(this.listFriends.TableModel.Rows[rowID].Tag.ToString());
                string item_text = this.listFriends.TableModel.Rows[rowID].Cells[1].Text;

                // The id and name are read before Clear, because Clear removes the row they come
                // from.
                this.listFriends.TableModel.Rows.Clear();

                this.listFriends.TableModel.Rows.Add(new XPTable.Models.Row());
                this.listFriends.TableModel.Rows[0].Tag = item_tag;
                this.listFriends.TableModel.Rows[0].Cells.Add(new XPTable.Models.Cell(""));
                this.listFriends.TableModel.Rows[0].Cells.Add(new XPTable.Models.Cell(item_text));
                // Flag "2" keeps onlineFriends from changing this row and makes the descending
                // flag sort put it first.
                this.listFriends.TableModel.Rows[0].Cells.Add(new XPTable.Models.Cell("2"));

                if (api.UserID == item_tag)
                    this.listFriends.TableModel.Rows[0].Cells[0].Text = "4";

                this.listFriends.TableModel.Rows[0].Cells[0].Font = new Font("Webdings", 20.25f, FontStyle.Regular, GraphicsUnit.Point, 2);
                this.listFriends.TableModel.Rows[0].ForeColor = Color.LemonChiffon;

                // clear=false keeps the pinned row; getFriends starts filling at index 1.
                getFriends(item_tag, false);
            }
            catch
            {
                this.err.setError("Не удалось загрузить список друзей", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void listFriends_ClientSizeChanged(object sender, EventArgs e)
        {
            // At Width 250 the title column gets 250-0-30-25 = 195. Skipped while
            // InitializeComponent scales the form, before the columns are made.
            if (this.friends_titleColumn != null)
                this.friends_titleColumn.Width = this.listFriends.Width - friends_idColumn.Width - friends_viewColumn.Width - 25;
        }
        #endregion

        #region MainForm.Audio

        #region MainForm.ThreadAudio

        /// <summary>
        /// getAudio's second parameter is album_id; the delegate names it audio_id, but Invoke
        /// binds by position.
        /// </summary>
        public delegate void delegateAudio(int uid = 0, int audio_id = 0);

        /// <summary>
        /// The thread only Invokes getAudio and getAlbums back onto the UI thread for the current
        /// api.UserID.
        /// </summary>
        private void Audio()
        {
            this.threadAudio = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadAudio));
            this.threadAudio.Priority = ThreadPriority.Normal;
            this.threadAudio.Start();
        }

        /// <summary>
        /// Both Invokes block in turn, so the audio table is filled before the album tabs are
        /// rebuilt.
        /// </summary>
        private void ThreadAudio()
        {
            this.listFriends.Invoke(new delegateAudio(this.getAudio), new object[] { api.UserID, 0 });
            this.listFriends.Invoke(new delegateGetAlbums(this.getAlbums), new object[] { api.UserID });
        }

        #endregion

        /// <summary>
        /// Replaces the audio table with audio.get results for uid and, when album_id &gt; 0, that
        /// album only. It also clears searchTrue, so the cell buttons act on a user's list again.
        /// </summary>
        private void getAudio(int uid = 0, int album_id = 0)
        {
            this.listAudio.TableModel.Rows.Clear();
            this.searchTrue = false;
            try
            {
                // Parameter choice: uid 5 with album 12 sends uid=5 and album_id=12; uid 0 with
                // album 12 sends only album_id=12; album 0 sends only the uid, so Init's first
                // load sends uid=0.
                string[,] prefix = { { "uid", uid.ToString() } };
                if (album_id > 0 && uid > 0)
                    prefix = new string[,] { { "uid", uid.ToString() }, { "album_id", album_id.ToString() } };
                else if (album_id > 0)
                    prefix = new string[,] { { "album_id", album_id.ToString() } };

                // Requested fields map to item[0] aid, [1] owner_id, [2] artist, [3] title, [4]
                // duration in seconds, [5] url.
                System.Array[] xml = api.getApi("audio.get", "audio", new string[] { "aid", "owner_id", "artist", "title", "duration", "url" }, prefix);

                int i = 0;
                int num = 1;
                foreach (string[] item in xml)
                {
                    this.listAudio.TableModel.Rows.Add(new XPTable.Models.Row());
                    // Row.Tag keeps the stream URL; Play passes it to uBass and the download uses
                    // it as the source.
                    this.listAudio.TableModel.Rows[i].Tag = item[5];
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(num));
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[0]));
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(""));
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[2] + " - " + item[3]));
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(Duration(int.Parse(item[4]))));
                    // The signed-in user's own list gets a red "X" button and other lists a green
                    // "+". listAudio_CellButtonClicked makes the same UserID check to choose
                    // delete or add.
                    if (api.UserID == api.homeUserID)
                    {
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell("X"));
                        this.listAudio.TableModel.Rows[i].Cells[5].ForeColor = Color.Red;
                    }
                    else
                    {
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell("+"));
                        this.listAudio.TableModel.Rows[i].Cells[5].ForeColor = Color.Green;
                    }
                    // The button cell's Tag holds its 0-based row index, which the button handler
                    // reads to find its row.
                    this.listAudio.TableModel.Rows[i].Cells[5].Tag = i;
                    // The progress cell starts at 0.
                    this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(0));

                    // While a track is playing or paused, the row whose aid equals currentID gets
                    // the marker again, so the marker survives reloads and album switches.
                    if (Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PLAYING || Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PAUSED)
                    {
                        if (int.Parse(item[0]) == currentID)
                            this.listAudio.TableModel.Rows[i].Cells[2].Text = "4";
                    }
                    this.listAudio.TableModel.Rows[i].Cells[2].Font = new Font("Webdings", 20.25f, FontStyle.Regular, GraphicsUnit.Point, 2);

                    num++;
                    i++;
                }

                // Puts back the wait cursor that listFriends_CellClick sets on the friends table.
                this.listFriends.Cursor = Cursors.Default;
                this.listAudio.TableModel.Dispose();
            }
            catch
            {
                this.err.setError("Ошибка при получении данных", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public delegate void delegateGetAlbums(int uid = 0);

        /// <summary>
        /// Rebuilds the album tabs. The first tab, Tag "0", means all audio; each album tab's Tag
        /// holds its album_id (item[1]) and its text the title (item[2]). Tabs are cleared before
        /// the request, so a failed request leaves no tabs.
        /// </summary>
        private void getAlbums(int uid = 0)
        {
            try
            {
                this.tabControl.Controls.Clear();

                System.Array[] xml = this.api.getApi("audio.getAlbums", "album", new string[] {"owner_id", "album_id", "title"}, new string[,] { {"uid", uid.ToString()} });

                TabPage tp1 = new TabPage();
                tp1.Text = "Все аудиозаписи";
                tp1.Tag = "0";
                this.tabControl.Controls.Add(tp1);

                foreach (string[] item in xml)
                {
                    TabPage tp = new TabPage();
                    tp.Text = item[2];
                    tp.Tag = item[1];
                    this.tabControl.Controls.Add(tp);
                }
            }
            catch
            {
                this.err.setError("Не удалось загрузить список альбомов", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A left click reloads the audio for the selected tab: Tag "0" loads with album 0, which
        /// is the uid-only request, and any other Tag loads that album for api.UserID.
        /// </summary>
        private void tabControl_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this.tabControl.Cursor = Cursors.WaitCursor;
                try
                {
                   this.getAudio(api.UserID, int.Parse(this.tabControl.SelectedTab.Tag.ToString()));
                }
                catch
                {
                    this.err.setError("Произошла ошибка при открытии альбома", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                this.tabControl.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Formats seconds as [h:]m:ss, with seconds padded to two digits and minutes not padded.
        /// Examples: 65 gives "1:05"; 200 gives "3:20"; 3725 gives h=1 (integer division), 125
        /// left, m=2, 5 left, so "1:2:05".
        /// </summary>
        private string Duration(int time)
        {
            string hours = "";
            if (time >= 3600)
            {
                double h = time / 3600;
                time = time % 3600;
                hours = Math.Floor(h).ToString() + ":";
            }

            double m = time / 60;
            time = time % 60;
            return string.Format("{0}{1}{2}", hours, Math.Floor(m).ToString() + ":", Math.Floor((double)time) < 10 ? "0" + Math.Floor((double)time).ToString() : Math.Floor((double)time).ToString());
        }

        private void listAudio_ClientSizeChanged(object sender, EventArgs e)
        {
            // The title column takes the remaining width. At Width 758 this is
            // 758-50-70-105-30-60-50 = 393. Skipped while InitializeComponent scales the form,
            // before the columns are made.
            if (this.audio_titleColumn != null)
                this.audio_titleColumn.Width = this.listAudio.Width - audio_numColumn.Width - audio_playingColumn.Width - audio_durationColumn.Width - audio_buttonColumn.Width - audio_progressColumn.Width - 50;
        }

        /// <summary>
        /// A double click plays the row that was clicked.
        /// </summary>
        private void listAudio_CellDoubleClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            this.Play(e.Row);
        }

        /// <summary>
        /// Runs on the designer's enabled WinForms timer, so on the UI thread. It polls the channel
        /// state to move the position slider and the time text, and it advances to the next track
        /// when playback stalls or stops, unless the user pressed Stop.
        /// </summary>
        private void timerBass_Tick(object sender, EventArgs e)
        {
            switch (Bass.BASS_ChannelIsActive(this.uBass.stream))
            {
                case BASSActive.BASS_ACTIVE_PLAYING:
                    {
                        // Length and position in seconds are cut to whole seconds by splitting the
                        // text on ',' or '.', which works with both decimal separators: 215.73
                        // gives 215. Maximum is set before Value so the value stays in range.
                        this.trackBarPosition.Maximum = int.Parse(Bass.BASS_ChannelBytes2Seconds(this.uBass.stream, Bass.BASS_ChannelGetLength(this.uBass.stream)).ToString().Split(new char[] { ',', '.' })[0]);
                        this.trackBarPosition.Value = int.Parse(Bass.BASS_ChannelBytes2Seconds(this.uBass.stream, Bass.BASS_ChannelGetPosition(this.uBass.stream)).ToString().Split(new char[] { ',', '.' })[0]);

                        int current = (int)Bass.BASS_ChannelBytes2Seconds(this.uBass.stream, Bass.BASS_ChannelGetPosition(this.uBass.stream));
                        this.audioTime.Text = Duration(current) + " / " + this.fullTime;
                        break;
                    }
                // A stalled stream is stopped and freed, and playback moves on to the next row.
                case BASSActive.BASS_ACTIVE_STALLED:
                    {
                        if (!this.manualStop)
                        {
                            Bass.BASS_ChannelStop(this.uBass.stream);
                            Bass.BASS_StreamFree(this.uBass.stream);
                            this.Next();
                        }
                        break;
                    }
                // A stopped channel that the user did not stop means the track ended, so Next
                // plays the following row. A stream handle of 0 means nothing has been played yet,
                // so nothing advances.
                case BASSActive.BASS_ACTIVE_STOPPED:
                    {
                        if (!this.manualStop)
                        {
                            if (this.uBass.stream != 0)
                                this.Next();
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Starts the given row: swaps Play and Pause, moves the marker to it, records
        /// currentIndex, currentID and fullTime, shows the title in the label and the tray tooltip,
        /// scrolls to it and plays its URL. manualStop is cleared after the start so the timer can
        /// advance again.
        /// </summary>
        private void Play(int index)
        {
            this.buttonPause.Visible = true;
            this.buttonPlay.Visible = false;
            try
            {
                foreach (XPTable.Models.Row row in this.listAudio.TableModel.Rows)
                {
                    (row.Cells[2]).Text = "";
                }
                this.currentIndex = index;
                (this.listAudio.TableModel.Rows[index].Cells[2]).Text = "4";
                // currentID is the row's aid from hidden cell 1; getAudio and the search compare
                // it to mark this track after a reload.
                this.currentID = int.Parse(this.listAudio.TableModel.Rows[index].Cells[1].Text);

                string source = this.listAudio.TableModel.Rows[index].Tag.ToString();
                this.notifyIcon.Text = this.audioText.Text = this.listAudio.TableModel.Rows[index].Cells[3].Text;
                this.listAudio.EnsureVisible(index, 3);
                this.fullTime = (this.listAudio.TableModel.Rows[currentIndex].Cells[4]).Text;
                this.uBass.Play(source);
                this.manualStop = false;
            }
            catch
            {
                this.err.setError("Не удалось воспроизвести аудиозапись", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Does nothing on an empty table. Shuffle: r.Next(0, Count-1) draws from 0 to Count-2,
        /// since the upper bound is excluded, and a draw equal to the current row moves up by one;
        /// with 5 rows and current 2, a draw of 2 gives 3. In order: current 4 of 5 goes to 5,
        /// which wraps to 0.
        /// </summary>
        private void Next()
        {
            if (this.listAudio.TableModel.Rows.Count > 0)
            {
                if (this.checkShuffle.Checked)
                {
                    int drawn = r.Next(0, this.listAudio.TableModel.Rows.Count - 1);
                    this.currentIndex = drawn != this.currentIndex ? drawn : drawn + 1;
                }
                else
                {
                    this.currentIndex += 1;
                }

                if (this.currentIndex > this.listAudio.TableModel.Rows.Count - 1)
                    this.currentIndex = 0;

                this.Play(this.currentIndex);
            }
        }

        /// <summary>
        /// Like Next, but a shuffle draw equal to the current row moves down by one, and the index
        /// stops at 0 rather than wrapping: current 0 goes to -1, which is set back to 0, so row 0
        /// plays again.
        /// </summary>
        private void Back()
        {
            if (this.listAudio.TableModel.Rows.Count > 0)
            {
                if (this.checkShuffle.Checked)
                {
                    int drawn = r.Next(0, this.listAudio.TableModel.Rows.Count - 1);
                    this.currentIndex = drawn != this.currentIndex ? drawn : drawn - 1;
                }
                else
                {
                    this.currentIndex -= 1;
                }

                if (this.currentIndex < 0)
                    this.currentIndex = 0;

                this.Play(this.currentIndex);
            }
        }

        /// <summary>
        /// The slider holds whole seconds, and the double overload of BASS_ChannelSetPosition takes
        /// a position in seconds.
        /// </summary>
        private void trackBarPosition_Scroll(object sender, EventArgs e)
        {
            Bass.BASS_ChannelSetPosition(this.uBass.stream, (double)this.trackBarPosition.Value);
        }

        /// <summary>
        /// Seeks to where the bar was clicked, proportionally and in integer arithmetic with the
        /// multiplication first: Maximum 200, Width 718, X 359 gives 200*359/718 = 100 s.
        /// </summary>
        private void trackBarPosition_MouseDown(object sender, MouseEventArgs e)
        {
            this.trackBarPosition.Value = this.trackBarPosition.Maximum * e.X / this.trackBarPosition.Width;
            Bass.BASS_ChannelSetPosition(this.uBass.stream, (double)this.trackBarPosition.Value);
        }


        /// <summary>
        /// Sets BASS's global stream volume from the slider, whose designer range 0 to 10000
        /// matches that setting's scale; the starting value of 10000 is full volume.
        /// </summary>
        private void trackBarVolume_Scroll(object sender, EventArgs e)
        {
            Bass.BASS_SetConfig(BASSConfig.BASS_CONFIG_GVOL_STREAM, this.trackBarVolume.Value);
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        /// <summary>
        /// Resumes a paused channel in place. Otherwise it starts currentIndex, which is 0 before
        /// anything has played, or a shuffle draw made as in Next.
        /// </summary>
        private void buttonPlay_Click(object sender, EventArgs e)
        {
            if (Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PAUSED)
            {
                this.buttonPause.Visible = true;
                this.buttonPlay.Visible = false;
                Bass.BASS_ChannelPlay(this.uBass.stream, false);
            }
            else
            {
                // A draw needs two tracks at least: with none Next would throw, with one the bump
                // would pass the end.
                if (this.checkShuffle.Checked && this.listAudio.TableModel.Rows.Count > 1)
                {
                    int drawn = r.Next(0, this.listAudio.TableModel.Rows.Count - 1);
                    this.currentIndex = drawn != this.currentIndex ? drawn : drawn + 1;
                }
                this.Play(this.currentIndex);
            }
        }

        /// <summary>
        /// Acts only while the channel is playing: it pauses and swaps the buttons back.
        /// </summary>
        private void buttonPause_Click(object sender, EventArgs e)
        {
            if (Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PLAYING)
            {
                this.buttonPlay.Visible = true;
                this.buttonPause.Visible = false;
                Bass.BASS_ChannelPause(this.uBass.stream);
            }
        }

        /// <summary>
        /// Acts only while playing or paused. manualStop is set before the channel stops so that
        /// the timer's stopped branch does not start the next track. Markers, currentID, the slider
        /// and the labels are reset, then the stream is stopped and freed.
        /// </summary>
        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PLAYING || Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PAUSED)
            {
                this.manualStop = true;
                this.buttonPlay.Visible = true;
                this.buttonPause.Visible = false;

                foreach (XPTable.Models.Row row in this.listAudio.TableModel.Rows)
                {
                    (row.Cells[2]).Text = "";
                }
                currentID = 0;

                this.trackBarPosition.Value = 0;
                this.audioText.Text = "";
                this.audioTime.Text = "";

                Bass.BASS_ChannelStop(this.uBass.stream);
                Bass.BASS_StreamFree(this.uBass.stream);
            }
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            this.Next();
        }

        /// <summary>
        /// Finds the row through the button cell's Tag and its aid through cell 1, then deletes the
        /// track from the own list, adds a search result using the owner id kept in the row's cell
        /// 0 Tag, or adds from the viewed user's list with api.UserID as owner. A first response
        /// field of "1" counts as success.
        /// </summary>
        private void listAudio_CellButtonClicked(object sender, XPTable.Events.CellButtonEventArgs e)
        {
            try
            {
                int index = int.Parse(e.Cell.Tag.ToString());
                int audioid = int.Parse(this.listAudio.TableModel.Rows[index].Cells[1].Text);

                if (api.UserID == api.homeUserID && !searchTrue)
                {
                    System.Array[] xml = api.getApi("audio.delete", "response", null, new string[,] { { "aid", audioid.ToString() }, { "oid", api.UserID.ToString() } });

                    foreach (string[] item in xml)
                    {
                        if (item[0] == "1")
                        {
                            // After the deleted row is disposed, the loop renumbers the remaining
                            // rows: each button Tag becomes its 0-based position and each number
                            // its position plus one, which keeps the index lookup above valid.
                            this.listAudio.TableModel.Rows[index].Dispose();

                            int rowIndex = 0;
                            int number = 1;
                            foreach (XPTable.Models.Row r in this.listAudio.TableModel.Rows)
                            {
                                r.Cells[5].Tag = rowIndex;
                                r.Cells[0].Data = number;
                                rowIndex++;
                                number++;
                            }
                        }
                    }
                }
                else if (searchTrue)
                {
                    System.Array[] xml = api.getApi("audio.add", "response", null, new string[,] { { "aid", audioid.ToString() }, { "oid", this.listAudio.TableModel.Rows[index].Cells[0].Tag.ToString() } });

                    foreach (string[] item in xml)
                    {
                        if (item[0] == "1")
                        {
                            // A successful add is shown by giving the row the selection colours.
                            this.listAudio.TableModel.Rows[index].BackColor = Color.FromArgb(38, 53, 64);
                            this.listAudio.TableModel.Rows[index].ForeColor = Color.White;
                        }
                    }
                }

                else
                {
                    System.Array[] xml = api.getApi("audio.add", "response", null, new string[,] { { "aid", audioid.ToString() }, { "oid", this.api.UserID.ToString() } });

                    foreach (string[] item in xml)
                    {
                        if (item[0] == "1")
                        {
                            this.listAudio.TableModel.Rows[index].BackColor = Color.FromArgb(38, 53, 64);
                            this.listAudio.TableModel.Rows[index].ForeColor = Color.White;
                        }
                    }
                }
            }
            catch
            {
                this.err.setError("Ошибка при инициализации команды", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Enter with real text (not empty, not the placeholder) runs audio.search for up to 200
        /// results. Rows have the getAudio layout, but every button is "+" and each owner_id is
        /// kept in the cell 0 Tag for the add call; searchTrue is set once the table is filled.
        /// </summary>
        private void boxSearch_KeyPress(object sender, KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar.Equals('\r') && this.boxSearch.Text != "Поиск музыки" && this.boxSearch.Text != "")
                {
                    this.listFriends.Cursor = Cursors.WaitCursor;
                    this.listAudio.TableModel.Rows.Clear();

                    System.Array[] xml = api.getApi("audio.search", "audio", new string[] { "aid", "owner_id", "artist", "title", "duration", "url" }, new string[,] { { "q", this.boxSearch.Text }, {"auto_complete", "1"}, {"count", "200" } });

                    int i = 0;
                    int num = 1;
                    foreach (string[] item in xml)
                    {
                        this.listAudio.TableModel.Rows.Add(new XPTable.Models.Row());
                        this.listAudio.TableModel.Rows[i].Tag = item[5];
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(num));
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[0]));
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(""));
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(item[2] + " - " + item[3]));
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(Duration(int.Parse(item[4]))));
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell("+"));
                        this.listAudio.TableModel.Rows[i].Cells[5].ForeColor = Color.Green;
                        this.listAudio.TableModel.Rows[i].Cells[0].Tag = item[1];
                        this.listAudio.TableModel.Rows[i].Cells[5].Tag = i;
                        this.listAudio.TableModel.Rows[i].Cells.Add(new XPTable.Models.Cell(0));

                        if (Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PLAYING || Bass.BASS_ChannelIsActive(this.uBass.stream) == BASSActive.BASS_ACTIVE_PAUSED)
                        {
                            if (int.Parse(item[0]) == currentID)
                                this.listAudio.TableModel.Rows[i].Cells[2].Text = "4";
                        }
                        this.listAudio.TableModel.Rows[i].Cells[2].Font = new Font("Webdings", 20.25f, FontStyle.Regular, GraphicsUnit.Point, 2);

                        num++;
                        i++;
                    }

                    this.listFriends.Cursor = Cursors.Default;
                    this.searchTrue = true;

                    this.listAudio.TableModel.Dispose();
                }
            }
            catch
            {
                this.err.setError("Ошибка при получении данных", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sets the checkbox in the title cell of every row to match "select all".
        /// </summary>
        private void checkBoxSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxSelectAll.Checked)
            {
                foreach (XPTable.Models.Row r in this.listAudio.TableModel.Rows)
                {
                    r.Cells[3].Checked = true;
                }
            }
            else
            {
                foreach (XPTable.Models.Row r in this.listAudio.TableModel.Rows)
                {
                    r.Cells[3].Checked = false;
                }
            }
        }

        /// <summary>
        /// Counts the checked rows; with none it shows an error. Otherwise a non-empty folder from
        /// the dialog shows the progress column and starts the download thread.
        /// </summary>
        private void buttonDownload_Click(object sender, EventArgs e)
        {
            int ind = 0;
            foreach (XPTable.Models.Row r in this.listAudio.TableModel.Rows)
            {
                if (r.Cells[3].Checked)
                    ind++;
            }

            if (ind > 0)
            {
                this.saveDownload.ShowDialog();
                if (this.saveDownload.SelectedPath != "")
                {
                    this.audio_progressColumn.Visible = true;
                    Thread th = new Thread(new ThreadStart(downloadThread));
                    th.Priority = System.Threading.ThreadPriority.Lowest;
                    th.Start();
                }
            }
            else
            {
                this.err.setError("Вы не отметили ни одной аудиозаписи для скачивания", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public delegate void delegateThreadDownload();
        /// <summary>
        /// The thread only Invokes downloadFunc onto the UI thread, so the rows are read there.
        /// </summary>
        private void downloadThread()
        {
            this.listAudio.Invoke(new delegateThreadDownload(downloadFunc));
        }

        /// <summary>
        /// Each track is saved as "&lt;folder&gt;\&lt;aid&gt;.mp3". Files that already exist get
        /// 100% and are skipped. The others download asynchronously to "&lt;aid&gt;.mp3.tmp", with
        /// the row index as user state, and Completed renames them. Because the downloads start on
        /// the UI thread, the WebClient events come back on it.
        /// </summary>
        private void downloadFunc()
        {
            foreach (XPTable.Models.Row r in this.listAudio.TableModel.Rows)
            {
                if (System.IO.File.Exists(this.saveDownload.SelectedPath + "\\" + r.Cells[1].Text + ".mp3"))
                {
                    r.Cells[6].Data = 100;
                }

                if (r.Cells[3].Checked)
                {
                    try
                    {
                        if (!System.IO.File.Exists(this.saveDownload.SelectedPath + "\\" + r.Cells[1].Text + ".mp3"))
                        {
                            using (WebClient wc = new WebClient())
                            {
                                wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
                                wc.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
                                wc.DownloadFileAsync(new Uri(r.Tag.ToString()), this.saveDownload.SelectedPath + "\\" + r.Cells[1].Text + ".mp3.tmp", r.Index);
                            }
                        }
                    }
                    catch (WebException)
                    {
                        this.err.setError("Произошла ошибка при загрузке аудиозаписи", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// The user state is the row index given at start, so the percentage (0 to 100) goes into
        /// that row's progress cell.
        /// </summary>
        void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            this.listAudio.TableModel.Rows[int.Parse(e.UserState.ToString())].Cells[6].Data = e.ProgressPercentage;
        }

        void Completed(object sender, AsyncCompletedEventArgs e)
        {
            string fileTitle = this.listAudio.TableModel.Rows[int.Parse(e.UserState.ToString())].Cells[1].Text + ".mp3";
            System.IO.FileInfo fi = new System.IO.FileInfo(this.saveDownload.SelectedPath + "\\" + fileTitle + ".tmp");
            // The file is renamed only if the download ended without error or cancel and the
            // temporary file exists. Otherwise the progress is reset to 0.
            if (e.Error == null && !e.Cancelled && fi.Exists)
            {
                fi.MoveTo(this.saveDownload.SelectedPath + "\\" + fileTitle);
                this.listAudio.TableModel.Rows[int.Parse(e.UserState.ToString())].Cells[6].Data = 100;
            }
            else
            {
                this.listAudio.TableModel.Rows[int.Parse(e.UserState.ToString())].Cells[6].Data = 0;
            }
        }
        #endregion

        #region MainForm.Login

        /// <summary>
        /// Loads the login page; DocumentCompleted then reads the result from each page the browser
        /// finishes.
        /// </summary>
        private void Login()
        {
            this.webBrowser_Auth.Navigate(this.api.urlLogin);
            this.Text = "Авторизация - " + AppTitle;
        }

        /// <summary>
        /// Reads name=value pairs from the URL fragment.
        /// "#access_token=t&amp;expires_in=86400&amp;user_id=42" yields access_token t and user_id
        /// 42; expires_in matches no name and is skipped. Once a token and a positive user id are
        /// both held, the auth panel is hidden and Init runs.
        /// </summary>
        private void webBrowser_Auth_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            this.webBrowser_Auth.Visible = true;

            string str = this.webBrowser_Auth.Url.Fragment;
            Regex reg = new Regex(@"(access_token|error|code|user_id)=([^&]+)");

            MatchCollection mc = reg.Matches(str);

            // A body of "security breach" is taken as the user refusing access: they are asked to
            // retry, which reloads the login page, or the form closes.
            if (this.webBrowser_Auth.Document.Body.InnerText == "security breach")
            {
                this.webBrowser_Auth.Visible = false;
                DialogResult DR = this.err.setQuestion("Вы отказались от авторизации, повторить ввод?", "Ошибка авторизации", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (DR == System.Windows.Forms.DialogResult.Yes)
                {
                    this.webBrowser_Auth.Navigate(this.api.urlLogin);
                }
                else
                {
                    this.Close();
                }
            }


            foreach (Match m in mc)
            {
                if (m.Success)
                {
                    string name = m.Groups[1].Value;
                    string value = m.Groups[2].Value;

                    switch (name)
                    {
                        case "error":
                            {
                                this.webBrowser_Auth.Visible = false;
                                DialogResult DR = this.err.setQuestion("Попытка авторизации привела к ошибке, повторить попытку?", "Ошибка авторизации", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (DR == System.Windows.Forms.DialogResult.Yes)
                                {
                                    this.webBrowser_Auth.Navigate(this.api.urlLogin);
                                    break;
                                }
                                else
                                {
                                    this.Close();
                                    break;
                                }
                            }
                        // A code in the fragment is not used as a token; the login page is
                        // requested again with the browser hidden.
                        case "code":
                            {
                                this.webBrowser_Auth.Visible = false;
                                this.webBrowser_Auth.Navigate(this.api.urlLogin);
                                break;
                            }
                        case "access_token":
                            {
                                this.api.AccessToken = value;
                                break;
                            }
                        case "user_id":
                            {
                                // Both ids are set. homeUserID marks the signed-in account, and
                                // UserID changes as friends are viewed.
                                this.api.UserID = int.Parse(value);
                                this.api.homeUserID = int.Parse(value);
                                break;
                            }
                    }
                }
            }

            // Logout sets UserID to -1, so this stays false until a new user_id arrives. The
            // thread only Invokes Init onto the UI thread.
            if (api.AccessToken.Length > 0 && api.UserID > 0)
            {
                this.webBrowser_Auth.Visible = false;
                this.panelAuth.Visible = false;
                Thread thr = new Thread(new ThreadStart(ThreadInit));
                thr.Priority = System.Threading.ThreadPriority.Lowest;
                thr.Start();
            }
        }

        public delegate void delegateInit();

        private void ThreadInit()
        {
            try
            {
                // A failing Invoke, such as when the form has already closed, is swallowed.
                this.listFriends.Invoke(new delegateInit(Init), new object[] { });
            }
            catch { }
        }
        #endregion

        #region MainForm.Logout

        /// <summary>
        /// Shows the auth panel, clears the token and user id, stops the online poller and loads
        /// the logout page. Playback is stopped by the caller, buttonLogout_Click.
        /// </summary>
        private void Logout()
        {
            this.Text = "Авторизация - " + AppTitle;

            // Отображение полей управления
            this.panelAuth.Visible = true;
            this.panelMain.Visible = false;

            // Сброс настроек авторизации
            api.AccessToken = "";
            // -1 keeps the check in webBrowser_Auth_DocumentCompleted from passing until a new
            // user_id is read.
            api.UserID = -1;
            // The online poller ends with the session; Init starts a new one at the next sign-in.
            this.threadOnlineFriends.Abort();

            // Сброс настроек авторизации в Web-Документе
            this.webBrowser_Auth.Navigate(api.urlLogout);
        }

        #endregion

        #endregion

        static MainForm()
        {
            AppVersionFull = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString().Split(new char[] { ',', '.' });
            // Indexes four parts; an assembly version has four components, and the fourth is added
            // only when it is not "0".
            AppVersion = AppVersionFull[0] + "." + AppVersionFull[1] + "." + AppVersionFull[2] + (AppVersionFull[3] != "0" ? ("." + AppVersionFull[3]) : "");
            AppName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            AppTitle = AppName + " v" + AppVersion;
        }
    }
}
