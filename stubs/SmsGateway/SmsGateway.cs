// Stand-in for the SMS gateway that ElraNex posts to (SEND_URL and SECURE_SEND_URL), which cannot be had here.
// It listens on 127.0.0.1 as the HTTP proxy that the program reaches through http_proxy, answers the POST of
// the form that ElraNex.Send() and get_Credit build, and answers "CONNECT host:443" with TLS on its own certificate.
// It holds one account and prints what would have gone out instead of sending it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SmsGateway
{
	public class Gateway
	{
		/*price of each SMS part to each number, in thousandths of a euro*/
		const int PRICE = 100;
		/*assigned test number: checked like any other, sends nothing and costs nothing*/
		const string TEST_GSM = "+11111111";
		static readonly string[] TYPES = { "file.sms", "file.flh", "file.uni" };

		private string m_USER;
		private string m_PASSWORD;
		private long m_CREDIT;
		private X509Certificate2 m_CERT;
		private TcpListener listener;

		public Gateway(string user, string password, long credit, string certFile)
		{
			m_USER = user;
			m_PASSWORD = password;
			m_CREDIT = credit;
			if (certFile != null)
				m_CERT = new X509Certificate2(certFile, "");
		}

		/// <summary>
		/// Usage: SmsGateway.exe port user password credit [cert.pfx]
		/// </summary>
		static void Main(string[] args)
		{
			Gateway gateway = new Gateway(args[1], args[2], Convert.ToInt64(args[3]), args.Length > 4 ? args[4] : null);
			Console.WriteLine("SMS gateway stand-in: proxy on 127.0.0.1:" + gateway.Start(Convert.ToInt32(args[0])));
			Thread.Sleep(Timeout.Infinite);
		}

		/// <returns>The port it listens on; port 0 takes a free one.</returns>
		public int Start(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}

		public void Stop()
		{
			listener.Stop();
		}

		private void Accept()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch
				{
					return;
				}
				ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
			}
		}

		private void Serve(TcpClient client)
		{
			try
			{
				using (client)
				{
					Stream stream = client.GetStream();
					string request = ReadHead(stream);
					if (request.StartsWith("CONNECT "))
					{
						Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
						SslStream ssl = new SslStream(stream);
						ssl.AuthenticateAsServer(m_CERT);
						stream = ssl;
						request = ReadHead(stream);
					}
					if (Regex.IsMatch(request, @"^Expect:\s*100-continue", RegexOptions.Multiline | RegexOptions.IgnoreCase))
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
					Match length = Regex.Match(request, @"^Content-Length:\s*(\d+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
					byte[] body = new byte[length.Success ? Convert.ToInt32(length.Groups[1].Value) : 0];
					for (int read = 0; read < body.Length; )
						read += stream.Read(body, read, body.Length - read);
					string answer = Answer(Encoding.ASCII.GetString(body));
					Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\nProxy-Connection: close\r\n\r\n" + answer);
					stream.Flush();
				}
			}
			catch (Exception ex)
			{
				Console.WriteLine("SMS gateway stand-in: " + ex.Message);
			}
		}

		/// <summary>
		/// Checks the posted form as the gateway does and answers "+Ok credit" or "-Err code".
		/// </summary>
		private string Answer(string post)
		{
			Dictionary<string, string> field = new Dictionary<string, string>();
			foreach (string pair in post.Split('&'))
			{
				int equal = pair.IndexOf('=');
				if (equal > 0)
					field[pair.Substring(0, equal)] = Regex.Replace(pair.Substring(equal + 1), "%([0-9A-Fa-f]{2})",
						m => Encoding.GetEncoding(1252).GetString(new byte[] { Convert.ToByte(m.Groups[1].Value, 16) }));
			}
			Func<string, string> get = name => field.ContainsKey(name) ? field[name] : "";
			string[] numbers = get("smsNUMBER").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
			string text = get("smsTEXT");

			if (get("smsUSER") == "") return "-Err 011<br>";
			if (get("smsPASSWORD") == "") return "-Err 012<br>";
			if (get("smsUSER") != m_USER || get("smsPASSWORD") != m_PASSWORD) return "-Err 001<br>";
			if (numbers.Length == 0) return "-Err 013<br>";
			if (numbers.Any(number => !Regex.IsMatch(number, @"^\+\d+$"))) return "-Err 004<br>";
			if (text == "") return "-Err 006<br>";
			if (!TYPES.Contains(get("smsTYPE"))) return "-Err 007<br>";

			int chars = text.Length + text.Count(c => "^{}\\[~]|€".IndexOf(c) > -1);
			int parts = chars <= 160 ? 1 : (chars + 152) / 153;
			string[] sent = numbers.Where(number => number != TEST_GSM).ToArray();
			long cost = PRICE * parts * sent.Length;
			lock (this)
			{
				if (cost > m_CREDIT) return "-Err 002<br>";
				m_CREDIT -= cost;
				if (sent.Length > 0)
					Console.WriteLine("SMS to " + string.Join(";", sent) + " from \"" + get("smsSENDER") + "\": \"" + text + "\" (gateway "
						+ get("smsGATEWAY") + ", type " + get("smsTYPE") + ", delivery code \"" + get("smsDELIVERY") + "\")");
				return "+Ok " + m_CREDIT + "<br>";
			}
		}

		/// <returns>The request line and the headers, read a byte at a time so that nothing after them is taken.</returns>
		private static string ReadHead(Stream stream)
		{
			StringBuilder head = new StringBuilder();
			while (!head.ToString().EndsWith("\r\n\r\n"))
			{
				int b = stream.ReadByte();
				if (b < 0) throw new IOException("Connection closed.");
				head.Append((char)b);
			}
			return head.ToString();
		}

		private static void Write(Stream stream, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}
}
