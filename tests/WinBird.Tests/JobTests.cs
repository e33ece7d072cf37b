/*
 * Each test builds a fresh App, signed in unless it says otherwise, and plays one user job by
 * calling the form's handlers with the arguments the designer's events would pass. It then checks
 * the form's tables, labels and message boxes and, where a change must reach the server, the
 * server's own data through App.Server. Tables are read one column at a time with App.Texts, so
 * the numbers passed with a table name are column indices of listFriends or listAudio. Runs are
 * serial because Api.opt and the open forms are shared by every App.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WinBird.Tests
{
    /// <summary>
    /// One test a job, driven through the handlers the designer wires, against the stand-ins.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The signed-in user's five tracks as listAudio shows them after sign-in, "artist -
        /// title".
        /// </summary>
        static readonly string[] Me = { "Aurora Lane - Morning Light", "Blue Harbor - Slow River", "Cedar Street - Open Road", "Delta Nine - Night Drive", "Echo Park - Quiet Rain" };
        /// <summary>
        /// Field order for audio.get rows: t[0] is aid, t[1] owner_id, t[2] artist.
        /// </summary>
        static readonly string[] AudioFields = { "aid", "owner_id", "artist", "title", "duration", "url" };

        [Fact]
        public void SignInShowsTheUserAndTheMainPanel()
        {
            using (App app = new App())
            {
                // The window title joins the user's name with the program name and version.
                Assert.Equal("Alex Morozov - WinBird v1.0.0", app.Form.Text);
                Assert.False(app.Get<Panel>("panelAuth").Visible);
                // The token came back over an encrypted connection.
                Assert.Equal("https", app.Get<WebBrowser>("webBrowser_Auth").Url.Scheme);
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void RefusedSignInAsksToRetryAndNoCloses()
        {
            // --deny makes the server refuse sign-in; signIn is false because the main panel never
            // appears.
            using (App app = new App(deny: true, signIn: false))
            {
                // The retry question has a No button, so AnswerBoxes answers No and the form
                // closes.
                App.Pump(() => app.Form.IsDisposed || !app.Form.Visible);
                Assert.Equal(new[] { "Попытка авторизации привела к ошибке, повторить попытку?" }, app.Boxes);
            }
        }

        [Fact]
        public void MyFriendsComeOnlineFirstAndTheRefreshRecolours()
        {
            using (App app = new App())
            {
                string[] names = { "Ivanov Boris", "Popova Elena", "Volkov Igor", "Kuznetsova Dina", "Lebedeva Galina", "Sokolov Fedor" };
                // Column 1 holds names: the three online friends come before the three offline
                // ones.
                Assert.Equal(names, app.Texts("listFriends", 1));
                XPTable.Models.RowCollection rows = app.Table("listFriends").TableModel.Rows;
                // Online names are LightGreen, offline ones Silver.
                Assert.Equal(new[] { Color.LightGreen, Color.LightGreen, Color.LightGreen, Color.Silver, Color.Silver, Color.Silver }, rows.Select(r => r.Cells[1].ForeColor));

                // A stale list: an online friend shown offline, an offline one shown online.
                rows[0].Cells[2].Text = "0";
                rows[0].Cells[1].ForeColor = Color.Silver;
                rows[3].Cells[2].Text = "1";
                rows[3].Cells[1].ForeColor = Color.LightGreen;
                // onlineFriends asks the server again and resets both the online flag in column 2
                // and the name colour.
                app.Call("onlineFriends");
                Assert.Equal(names, app.Texts("listFriends", 1));
                Assert.Equal(new[] { "1", "1", "1", "0", "0", "0" }, app.Texts("listFriends", 2));
                Assert.Equal(Color.LightGreen, rows[0].Cells[1].ForeColor);
                Assert.Equal(Color.Silver, rows[3].Cells[1].ForeColor);
            }
        }

        [Fact]
        public void AFriendsTracksAndAlbumsThenMineAgain()
        {
            using (App app = new App())
            {
                // A click on row 0, column 1 opens the first friend's tracks.
                app.Call("listFriends_CellClick", null, new XPTable.Events.CellMouseEventArgs(0, 1));
                Assert.Equal(new[] { "Frost Avenue - Winter Jazz", "Blue Harbor - Harbor Lights", "Golden Hill - Sunday Song" }, app.Texts("listAudio", 3));
                // Column 5 of another user's track is a green "+" button.
                Assert.All(app.Table("listAudio").TableModel.Rows, r => { Assert.Equal("+", r.Cells[5].Text); Assert.Equal(Color.Green, r.Cells[5].ForeColor); });
                // Column 0 of listFriends marks the friend being viewed ("4" on row 0); the rest
                // are empty.
                Assert.Equal(new[] { "4", "", "", "", "", "" }, app.Texts("listFriends", 0));
                // Tabs become the all-tracks tab followed by that friend's album names.
                Assert.Equal(new[] { "Все аудиозаписи", "Jazz" }, app.Get<TabControl>("tabControl").TabPages.Cast<TabPage>().Select(t => t.Text));

                app.Call("buttonMyAudio_Click", null, null);
                Assert.Equal(Me, app.Texts("listAudio", 3));
                // The user's own tracks get a red "X" button instead, and no friend stays marked.
                Assert.All(app.Table("listAudio").TableModel.Rows, r => { Assert.Equal("X", r.Cells[5].Text); Assert.Equal(Color.Red, r.Cells[5].ForeColor); });
                Assert.All(app.Texts("listFriends", 0), mark => Assert.Equal("", mark));
                Assert.Equal(new[] { "Все аудиозаписи", "Mornings", "On the road" }, app.Get<TabControl>("tabControl").TabPages.Cast<TabPage>().Select(t => t.Text));
            }
        }

        [Fact]
        public void AFriendsFriendsWithTheFriendPinnedThenMineAgain()
        {
            using (App app = new App())
            {
                // A right press selects row 0 for the context menu whose item is called next.
                app.Press("listFriends", 0, MouseButtons.Right);
                app.Call("menuViewFriends_Click", null, null);
                // The pressed friend is pinned at the top, followed by that friend's friends, the
                // signed-in user among them.
                Assert.Equal(new[] { "Ivanov Boris", "Morozov Alex", "Popova Elena", "Kuznetsova Dina", "Novikova Kira" }, app.Texts("listFriends", 1));
                Assert.Equal(new[] { "2", "1", "1", "0", "0" }, app.Texts("listFriends", 2));
                // The pinned row is drawn LemonChiffon.
                Assert.Equal(Color.LemonChiffon, app.Table("listFriends").TableModel.Rows[0].ForeColor);

                app.Call("buttonMyFriends_Click", null, null);
                Assert.Equal(new[] { "Ivanov Boris", "Popova Elena", "Volkov Igor", "Kuznetsova Dina", "Lebedeva Galina", "Sokolov Fedor" }, app.Texts("listFriends", 1));
            }
        }

        [Fact]
        public void AnAlbumTabShowsOnlyThatAlbum()
        {
            using (App app = new App())
            {
                TabControl tabs = app.Get<TabControl>("tabControl");
                // Index 2 is the second album tab, "On the road" (index 0 is all tracks, 1 is
                // "Mornings").
                tabs.SelectedIndex = 2;
                app.Call("tabControl_MouseClick", tabs, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                // Only the album's two tracks remain: aids 103 and 104 in RuleTests.
                Assert.Equal(new[] { "Cedar Street - Open Road", "Delta Nine - Night Drive" }, app.Texts("listAudio", 3));

                tabs.SelectedIndex = 0;
                app.Call("tabControl_MouseClick", tabs, new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal(Me, app.Texts("listAudio", 3));
            }
        }

        [Fact]
        public void SearchByEnterFindsEveryUsersTracks()
        {
            using (App app = new App())
            {
                // Upper case still finds "Blue ..." titles, so the match ignores case.
                app.Get<TextBox>("boxSearch").Text = "BLUE";
                app.Call("boxSearch_KeyPress", null, new KeyPressEventArgs('\r'));
                Assert.Equal(new[] { "Blue Harbor - Slow River", "Blue Harbor - Harbor Lights", "Blue & Grey - Evening Bells" }, app.Texts("listAudio", 3));
                // Column 0 tags are 1, 2 and 7: one result from the user's own list and others
                // from other users.
                Assert.Equal(new[] { "1", "2", "7" }, app.Table("listAudio").TableModel.Rows.Select(r => r.Cells[0].Tag.ToString()));
                // Every result offers "+", the user's own track too.
                Assert.All(app.Texts("listAudio", 5), button => Assert.Equal("+", button));

                // The query goes whole, "&" and all.
                app.Get<TextBox>("boxSearch").Text = "blue & grey";
                app.Call("boxSearch_KeyPress", null, new KeyPressEventArgs('\r'));
                // Only the exact phrase matches; had the query been cut at "&", "Blue Harbor"
                // tracks would appear as well.
                Assert.Equal(new[] { "Blue & Grey - Evening Bells" }, app.Texts("listAudio", 3));
            }
        }

        [Fact]
        public void PlaybackPlaysPausesStopsSkipsAndMovesOnAtTheEnd()
        {
            using (App app = new App())
            {
                Label time = app.Get<Label>("audioTime");
                // Double-clicking row 0 starts it; column 2 marks the playing row with "4".
                app.Call("listAudio_CellDoubleClick", null, new XPTable.Events.CellMouseEventArgs(0, 3));
                Assert.Equal(new[] { "4", "", "", "", "" }, app.Texts("listAudio", 2));
                Assert.Equal("Aurora Lane - Morning Light", app.Get<Label>("audioText").Text);
                // The time label reads "position / length" in Duration's format; the first track
                // lasts 12 s.
                App.Pump(() => time.Text == "0:01 / 0:12");
                Assert.True(app.Get<TrackBar>("trackBarPosition").Value >= 1);

                app.Call("buttonPause_Click", null, null);
                // Had the pause not held, 1.5 s would have moved the label past 0:01.
                app.Wait(1500);
                Assert.Equal("0:01 / 0:12", time.Text);
                app.Call("buttonPlay_Click", null, null);
                App.Pump(() => time.Text == "0:02 / 0:12");

                app.Call("buttonNext_Click", null, null);
                // Next moves to row 1; Back returns the mark to row 0.
                Assert.Equal("Blue Harbor - Slow River", app.Get<Label>("audioText").Text);
                app.Call("buttonBack_Click", null, null);
                Assert.Equal(new[] { "4", "", "", "", "" }, app.Texts("listAudio", 2));

                app.Call("buttonStop_Click", null, null);
                app.Wait(300);
                // Stop clears the title and every row mark.
                Assert.Equal("", app.Get<Label>("audioText").Text);
                Assert.All(app.Texts("listAudio", 2), mark => Assert.Equal("", mark));

                // The slider moved near the end of a 6 s track: the next one starts by itself.
                app.Call("listAudio_CellDoubleClick", null, new XPTable.Events.CellMouseEventArgs(3, 3));
                App.Pump(() => app.Get<TrackBar>("trackBarPosition").Maximum == 6);
                app.Get<TrackBar>("trackBarPosition").Value = 5;
                // Setting Value does not seek by itself; the Scroll handler moves playback to 5 s.
                app.Call("trackBarPosition_Scroll", null, null);
                App.Pump(() => app.Get<Label>("audioText").Text == "Echo Park - Quiet Rain");
                // Playback moved on to row 4, and its row is marked.
                Assert.Equal("4", app.Texts("listAudio", 2)[4]);
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void DeleteMineAddAFriendsAndASearchResult()
        {
            using (App app = new App())
            {
                XPTable.Models.RowCollection rows = app.Table("listAudio").TableModel.Rows;
                // Deletes row 1, "Blue Harbor - Slow River", aid 102.
                app.Call("listAudio_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(rows[1].Cells[5], 1, 5));
                Assert.Equal(Me.Where((t, i) => i != 1), app.Texts("listAudio", 3));
                // After the delete, column 0 data runs 1..4 and the button tags 0..3 again, so
                // each button still points at its own row.
                Assert.Equal(new[] { 1, 2, 3, 4 }, rows.Select(r => (int)r.Cells[0].Data));
                Assert.Equal(new[] { 0, 1, 2, 3 }, rows.Select(r => (int)r.Cells[5].Tag));
                // The server's list for uid 1 no longer holds aid 102.
                Assert.DoesNotContain(app.Server("audio.get", "audio", AudioFields, new[,] { { "uid", "1" } }), t => t[0] == "102");

                app.Call("listFriends_CellClick", null, new XPTable.Events.CellMouseEventArgs(0, 1));
                // Adds the friend's first track; the row's BackColor changes to show it was added.
                app.Call("listAudio_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(rows[0].Cells[5], 0, 5));
                Assert.Equal(Color.FromArgb(38, 53, 64), rows[0].BackColor);

                app.Get<TextBox>("boxSearch").Text = "piano";
                app.Call("boxSearch_KeyPress", null, new KeyPressEventArgs('\r'));
                // Adds the first "piano" search result; that row turns White.
                app.Call("listAudio_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(rows[0].Cells[5], 0, 5));
                Assert.Equal(Color.White, rows[0].ForeColor);

                string[][] mine = app.Server("audio.get", "audio", AudioFields, new[,] { { "uid", "1" } });
                // The four tracks left after the delete come first, then the two added ones, by
                // artist (t[2]).
                Assert.Equal(new[] { "Frost Avenue", "Harbor Keys" }, mine.Skip(4).Select(t => t[2]));
                // Added copies belong to uid 1 (owner_id, t[1]), not to their first owner.
                Assert.All(mine, t => Assert.Equal("1", t[1]));
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void DownloadSavesTheCheckedTracksOrSaysNoneIsChecked()
        {
            using (App app = new App())
            {
                app.Call("buttonDownload_Click", null, null);
                // With nothing checked, the only effect is this message.
                Assert.Equal(new[] { "Вы не отметили ни одной аудиозаписи для скачивания" }, app.Boxes);

                // A folder unique to this run, removed at the end.
                string dir = Path.Combine(Path.GetTempPath(), "winbird-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dir);
                // AnswerBoxes confirms the folder dialog with OK, so this path is kept.
                app.Get<FolderBrowserDialog>("saveDownload").SelectedPath = dir;
                app.Get<CheckBox>("checkBoxSelectAll").Checked = true;
                // A track deleted elsewhere meanwhile fails to download: it is not saved.
                app.Server("audio.delete", "response", null, new[,] { { "aid", "105" }, { "oid", "1" } });
                app.Call("buttonDownload_Click", null, null);
                XPTable.Models.RowCollection rows = app.Table("listAudio").TableModel.Rows;
                // Column 6 holds each row's download progress; the first four reach 100.
                App.Pump(() => rows.Take(4).All(r => Equals(r.Cells[6].Data, 100)));
                app.Wait(1000);
                // The deleted track's row stays at 0 after a further second.
                Assert.Equal(0, rows[4].Cells[6].Data);
                foreach (string aid in new[] { "101", "102", "103", "104" })
                    Assert.Equal(app.Download("/audio/" + aid + ".wav"), File.ReadAllBytes(Path.Combine(dir, aid + ".mp3")));
                Assert.False(File.Exists(Path.Combine(dir, "105.mp3")));
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void LogoutAfterYesShowsTheSignInAndDropsTheToken()
        {
            using (App app = new App())
            {
                // Kept to check below that the server no longer accepts it.
                string token = app.Get<Brivaro.Api>("api").AccessToken;
                Thread poller = app.Get<Thread>("threadOnlineFriends");
                // Answers the logout question Yes instead of the default No.
                app.Answers.Enqueue(DialogResult.Yes);
                app.Call("buttonLogout_Click", null, null);
                Assert.Equal("Вы точно хотите выйти из профиля?", app.Boxes.Single());
                Assert.Equal("Авторизация - WinBird v1.0.0", app.Form.Text);
                Assert.True(app.Get<Panel>("panelAuth").Visible);
                Assert.False(app.Get<Panel>("panelMain").Visible);
                // A refused token yields no user elements (see RuleTests), so the token was
                // revoked.
                App.Pump(() => app.Server("getProfiles", "user", new[] { "uid" }, null, token).Length == 0);
                // The poller thread taken before logout ends.
                App.Pump(() => !poller.IsAlive);

                // Signing in again on the page starts the online poller again.
                app.Get<WebBrowser>("webBrowser_Auth").Navigate(app.Get<Brivaro.Api>("api").urlLogin);
                App.Pump(() => app.Get<Panel>("panelMain").Visible);
                // A new thread object sits in threadOnlineFriends after the second sign-in.
                Assert.True(app.Get<Thread>("threadOnlineFriends").IsAlive);
            }
        }

        [Fact]
        public void MinimizingHidesTheWindowFromTheTaskbar()
        {
            // Minimizing is the window manager's work. (Under Mono, ShowInTaskbar remakes the
            // window, which comes back not minimized, so the tray click finds nothing to restore.)
            using (Process wm = Process.Start("openbox"))
            {
                // Gives the window manager a second to start before the form is shown.
                Thread.Sleep(1000);
                using (App app = new App())
                {
                    app.Form.WindowState = FormWindowState.Minimized;
                    // The form leaves the taskbar once it is minimized.
                    App.Pump(() => !app.Form.ShowInTaskbar);
                }
                // The window manager is killed only after App has closed the form.
                wm.Kill();
            }
        }

        [Fact]
        public void ClosingStopsThePollerAndFreesTheAudioLibrary()
        {
            using (App app = new App())
            {
                app.Call("listAudio_CellDoubleClick", null, new XPTable.Events.CellMouseEventArgs(0, 3));
                // The BASS handle of the playing track, read from uBass's private field.
                int stream = (int)typeof(Brivaro.uBass).GetField("stream", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Get<Brivaro.uBass>("uBass"));
                Assert.Equal(Un4seen.Bass.BASSActive.BASS_ACTIVE_PLAYING, Un4seen.Bass.Bass.BASS_ChannelIsActive(stream));
                Thread poller = app.Get<Thread>("threadOnlineFriends");
                app.Form.Close();
                // Closing the form ends the poller thread.
                App.Pump(() => !poller.IsAlive);
                Assert.Equal(Un4seen.Bass.BASSActive.BASS_ACTIVE_STOPPED, Un4seen.Bass.Bass.BASS_ChannelIsActive(stream));
                // -1 is BASS's error result: the handle no longer names a channel, so it was
                // freed.
                Assert.Equal(-1, Un4seen.Bass.Bass.BASS_ChannelGetLength(stream));
            }
        }
    }
}
