/*
 * Plays audio from URLs through the BASS library. Init must run before Play. Play keeps one stream
 * handle and replaces any earlier one. Close releases the device.
 */
using System.Windows.Forms;
using Un4seen.Bass;

namespace Brivaro
{
	public class uBass
	{
		Error err = new Error();
		internal int stream;
		public void Init()
		{
			BassNet.Registration("bass-user@mail.example", "BASS_REGISTRATION_KEY");
			// -1 selects the default output device, at 44100 Hz.
			Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, System.IntPtr.Zero);
		}

		// Освобождение ресурсов
		public void Close()
		{
			Bass.BASS_Free();
		}

		// Воспроизведение по ссылке "url"
		public void Play(string url)
		{
			// Проверка на активный поток
			if (Bass.BASS_ChannelIsActive(stream) == BASSActive.BASS_ACTIVE_STOPPED)
			{
				// A stopped stream is freed before its handle is overwritten.
				Bass.BASS_StreamFree(stream);
			}
			// Проверка на проигрование
			else if ((Bass.BASS_ChannelIsActive(stream) == BASSActive.BASS_ACTIVE_PLAYING) || (Bass.BASS_ChannelIsActive(stream) == BASSActive.BASS_ACTIVE_PAUSED))
			{
				// Если есть активный поток, то останавливаем
				Bass.BASS_ChannelStop(stream);
				Bass.BASS_StreamFree(stream);
			}

			// Returns 0 on failure; then nothing plays and no message appears.
			stream = Bass.BASS_StreamCreateURL(url, 0, BASSFlag.BASS_DEFAULT, null, System.IntPtr.Zero);
			if (stream != 0)
			{
				// Начинаем проигрывание
				if (!Bass.BASS_ChannelPlay(stream, true))
				{
					// Shows the numeric BASS error code.
					err.setError(string.Format("{0}", Bass.BASS_ErrorGetCode()), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
			}
		}
	}
}
