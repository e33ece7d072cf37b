/*
 * Fetches XML responses from the remote API whose host, client id and scopes sit in opt, and turns
 * the requested tags into arrays of strings. getApi builds the query from fields and param, then
 * appends AccessToken, Timestamp and Random, which are read at call time, so set AccessToken
 * first. It then loads the reply into the shared xmlDoc and reads values from it. Failures are
 * reported through Error.setError dialogs.
 */
using System;
using System.Xml;
using System.Windows.Forms;

namespace Brivaro
{
	public class Api
	{
		Random r = new Random();
		/// <summary>
		/// Reused by every getApi call; each Load replaces what it held.
		/// </summary>
		XmlDocument xmlDoc = new XmlDocument();
		private Error err = new Error();

		string accesstoken = "";
		int userid = -1;
		int homeuserid = -1;
		int timestamp;
		int random;
		Uri urllogin;
		Uri urllogout;

		public static string[] opt = { "VK_APP_ID", "api.vk.com", "audio,friends,message,offline", "blank.html", "page", "token" };

		public string AccessToken
		{
			get { return accesstoken; }
			set { accesstoken = value; }
		}
      
		public int UserID
		{
			get { return userid; }
			set { userid = value; }
		}
		public int homeUserID
		{
			get { return homeuserid; }
			set { homeuserid = value; }
		}
      
		public int Timestamp
		{
			// Seconds since the Unix epoch, recomputed on every read.
			get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds; }
			set { timestamp = value; }
		}

		public int Random
		{
			// A new value from 1000 to 9998 on every read, since Next excludes its upper bound.
			get { return r.Next(1000, 9999); }
			set { random = value; }
		}

		public Uri urlLogin {
			// Built from opt on each read: host opt[1], client opt[0], scopes opt[2], redirect
			// opt[3] on the same host, display opt[4], response type opt[5].
			get { return new Uri("https://" + opt[1] + "/oauth/authorize?client_id="+opt[0]+"&scope="+opt[2]+"&redirect_uri=https://"+opt[1]+"/"+opt[3]+"&display="+opt[4]+"&response_type="+opt[5]); }
			set { urllogin = value; }
		}

		public Uri urlLogout
		{
			get { return new Uri("https://" + opt[1] + "/oauth/logout/?success_url=client_id=" + opt[0] + "&scope=" + opt[2] + "&redirect_uri=https://" + opt[1] + "/" + opt[3] + "&display=" + opt[4] + "&response_type=" + opt[5]); }
			set { urllogout = value; }
		}
		public Array[] getApi(string method, string elem, string[] fields = null, string[,] param = null)
		{
			// Если есть поля-атрибуты было перечисленно
			// в аргументе fields, то формируем строку fld по порядку
			string fld = "";
			if (fields != null){
				fld = "fields=";
				for (int i = 0; i < fields.Length; i++){
					fld += fields[i] + ",";
				}
				// Drops the trailing comma, so {"artist","title"} gives "fields=artist,title&".
				fld = fld.Substring(0, fld.Length - 1) + "&";
			}

			// строка дополнительных параметров запроса
			string par = "";
			if (param != null ){
				// Length counts every cell of the two-column array, so half is the row count;
				// {{"count","5"}} gives "count=5&". Only values are escaped.
				for (int i = 0; i < param.Length/2; i++){
					par += param[i, 0] + "=" + Uri.EscapeDataString(param[i, 1]) + "&";
				}
			}

			// Подгружаем xml документ
			try
			{
				XmlReaderSettings settings = new XmlReaderSettings();
				settings.DtdProcessing = DtdProcessing.Ignore;
				using (XmlReader reader = XmlReader.Create("https://" + opt[1] + "/method/" + method + ".xml?" + fld + par + "access_token=" + AccessToken + "&timestamp=" + Timestamp + "&random=" + Random, settings))
				{
					xmlDoc.Load(reader);
				}
			}
			catch (Exception)
			{
				err.setError("Ошибка при получении данных", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// No answer: the previous call's document must not stand in for it.
				return new Array[0];
			}

			// Получаем список требуемых тегов
			XmlNodeList xnl = xmlDoc.GetElementsByTagName(elem);
			// One slot per element named elem.
			Array[] myArray = new Array[xnl.Count];

			// Если есть атрибуты в теге
			if (fields != null)
			{
				for (int i = 0; i < xnl.Count; i++)
				{
					string[] str = new string[fields.Length];
					for (int j = 0; j < fields.Length; j++)
					{
						try
						{
						// Matched by position: element i takes the i-th occurrence of each field
						// tag anywhere in the document.
						str[j] = xmlDoc.GetElementsByTagName(fields[j])[i].InnerText;
						}
						catch (Exception exc)
						{
							// The message is shown, str[j] stays null and the loop goes on.
							err.setError(exc.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						}
					}
					myArray[i] = str;

				}
				return myArray;
			}
            // Если атрибутов нет, то возвращаем значение элемента
			myArray[0] = new string[] { xmlDoc.GetElementsByTagName(elem)[0].InnerText };
			return myArray;
		}
    }
}
