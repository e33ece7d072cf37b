using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace WinBird.Tests
{
    /// <summary>
    /// One test a job, driven through the handlers the designer wires, against the stand-ins.
    /// </summary>
    public class JobTests
    {
        static readonly string[] Me = { "Aurora Lane - Morning Light", "Blue Harbor - Slow River", "Cedar Street - Open Road", "Delta Nine - Night Drive", "Echo Park - Quiet Rain" };
        static readonly string[] AudioFields = { "aid", "owner_id", "artist", "title", "duration", "url" };

        [Fact]
        public void SignInShowsTheUserAndTheMainPanel()
        {
            using (App app = new App())
            {
                Assert.Equal("Alex Morozov - WinBird v1.0.0", app.Form.Text);
                Assert.False(app.Get<Panel>("panelAuth").Visible);
                Assert.Empty(app.Boxes);
            }
        }

        [Fact]
        public void RefusedSignInAsksToRetryAndNoCloses()
        {
            using (App app = new App(deny: true, signIn: false))
            {
                App.Pump(() => app.Form.IsDisposed || !app.Form.Visible);
                Assert.Equal(new[] { "Попытка авторизации привела к ошибке, повторить попытку?" }, app.Boxes);
            }
        }
    }
}
