/*
 * Checks the rules the jobs rely on, each against a fresh signed-in App: Brivaro.Api.getApi
 * through App.Server, its result on a refused token or an unreachable host, MainForm's Duration
 * text, and shuffled Next and Back.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WinBird.Tests
{
    /// <summary>
    /// The rules the jobs rest on: the API call's query and answer, time formatting, shuffle.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void GetApiSendsEveryParameterAndAnswersInFieldOrder()
        {
            using (App app = new App())
            {
                // Fields come back in the order asked: last_name, then uid.
                Assert.Equal(new[] { new[] { "Popova", "4" } }, app.Server("getProfiles", "user", new[] { "last_name", "uid" }, new[,] { { "uid", "4" } }));
                // Both parameters are sent: album_id 2 narrows uid 1's tracks to 103 and 104.
                Assert.Equal(new[] { "103", "104" }, app.Server("audio.get", "aid", new[] { "aid" }, new[,] { { "uid", "1" }, { "album_id", "2" } }).Select(t => t[0]));
                Assert.Equal("1", app.Server("audio.delete", "response", null, new[,] { { "aid", "105" }, { "oid", "1" } })[0][0]);
            }
        }

        [Fact]
        public void GetApiOnAnErrorReplyOrNoServer()
        {
            using (App app = new App())
            {
                // A refused token: no elements; the error's own tags can be read.
                Assert.Empty(app.Server("getProfiles", "user", new[] { "uid" }, null, "forged"));
                // Reading the tag "error_code" gives the refusal's code, 5.
                Assert.Equal("5", app.Server("getProfiles", "error_code", null, null, "forged")[0][0]);

                // A command refused makes the list say so and keep its rows.
                Brivaro.Api api = app.Get<Brivaro.Api>("api");
                string token = api.AccessToken;
                api.AccessToken = "forged";
                XPTable.Models.RowCollection rows = app.Table("listAudio").TableModel.Rows;
                Action pressFirstButton = () => app.Call("listAudio_CellButtonClicked", null, new XPTable.Events.CellButtonEventArgs(rows[0].Cells[5], 0, 5));
                // Row 0 is the user's own track, so its button deletes; the refused command leaves
                // all five rows.
                pressFirstButton();
                Assert.Equal(new[] { "Ошибка при инициализации команды" }, app.Boxes);
                Assert.Equal(5, rows.Count);

                // No server, right after a deletion: the call says so and the row stays.
                api.AccessToken = token;
                pressFirstButton();
                // With the real token back, the delete goes through.
                Assert.Equal(4, rows.Count);
                // A host with no server behind it; the next App sets Api.opt[1] again.
                Brivaro.Api.opt[1] = "127.0.0.1:1";
                pressFirstButton();
                Assert.Equal("Ошибка при получении данных", app.Boxes.Last());
                Assert.Equal(4, rows.Count);
            }
        }

        [Fact]
        public void DurationShowsSecondsMinutesAndHours()
        {
            using (App app = new App())
            {
                // Under an hour: m:ss; from an hour: h:m:ss, minutes unpadded, e.g. 3725 s = 1 h 2
                // min 5 s gives "1:2:05".
                Assert.Equal(new[] { "0:07", "0:59", "3:05", "1:0:00", "1:2:05" }, new[] { 7, 59, 185, 3600, 3725 }.Select(s => app.Call("Duration", s)));
            }
        }

        [Fact]
        public void ShuffleNextAndBackStayInTheList()
        {
            using (App app = new App())
            {
                app.Get<CheckBox>("checkShuffle").Checked = true;
                // Twelve presses alternate Next and Back.
                for (int i = 0; i < 12; i++)
                {
                    app.Call(i % 2 == 0 ? "buttonNext_Click" : "buttonBack_Click", null, null);
                    int index = app.Get<int>("currentIndex");
                    // The index stays inside the five tracks, 0..4.
                    Assert.InRange(index, 0, 4);
                    // The playing mark sits on the row at currentIndex.
                    Assert.Equal("4", app.Texts("listAudio", 2)[index]);
                }
                Assert.Empty(app.Boxes);
            }
        }
    }
}
