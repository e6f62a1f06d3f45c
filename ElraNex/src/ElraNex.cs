/*
 * Sends SMS through an HTTP form-post gateway and reads back the account credit. ElraNex keeps the
 * credentials, sender, message, gateway options and a list of recipient numbers, and validates
 * each as it is set. Send posts the numbers in batches of up to six and writes one result string
 * per number into a list that stays index-aligned with the numbers. Every text field goes through
 * HTMLCodific before it is posted. SMS_Send_Type holds the selectable message type that Send posts
 * as smsTYPE.
 */
using System;
using System.Collections;
using System.Net;
using System.IO;
using System.Text.RegularExpressions;
using System.Text;

namespace com.ixrinix.NET
{
	/// <summary>
	/// State persists between calls: numbers, message and options stay set until changed, and
	/// ERR_CODE, ERR_DESCRIPTION and get_Responses describe only the most recent Send.
	/// </summary>
	public class ElraNex
	{
		/*gestione errori main functions*/
		const int FUNCT_DLL_OK		= 0;
		/// <summary>
		/// Result codes of the library's own functions: add_GSM returns 0 to 3, and Send stores 4
		/// to 6 in ERR_CODE.
		/// </summary>
		const int ERR_DLL_EMPTY		= 1;
		const int ERR_DLL_DUPLICATE = 2;
		const int ERR_DLL_WRONG_GSM = 3;
		const int ERR_DLL_CONNECTION = 4;
		const int ERR_DLL_ONE_GSM	= 5;
		const int ERR_DLL_NO_GSM	= 6;

		/*codici server*/
		const int ERR_LOGIN			= 1;
		/// <summary>
		/// Codes written into per-number response strings; Send maps the server's three-digit code
		/// after "-Err" to these, e.g. "002" to 2, and anything unlisted to 99.
		/// </summary>
		const int ERR_MONEY			= 2;
		const int ERR_RINGTONE_TOO_LONG = 3;
		const int	ERR_GSM_FORMAT	= 4;
		const int	ERR_EMPTY_GSM	= 5;
		const int ERR_EMPTY_MSG		= 6;
		const int ERR_DISABLED_MSG	= 7;
		const int ERR_SERVER_JOB	= 8;
		const int ERR_CLIENT_TIMEOUT = 9;
		const int ERR_MISSING_USER  = 11;
		const int ERR_MISSING_PASSWORD = 12;
		const int ERR_MISSING_GSM	= 13;
		const int ERR_SERVER_BUSY	= 90;
		const int ERR_UFO			= 99;
		
		/*const to set: sending URL*/
		const string SEND_URL = "http://post.smsgateway.example/smshurricane3.0.asp";
		/// <summary>
		/// Default endpoint; Secure_Send switches m_SendURL between this and SEND_URL.
		/// </summary>
		const string SECURE_SEND_URL = "https://secure.smsgateway.example/securesend_v1.aspx";

		/*variable declarations*/
		private ArrayList	GSM;
		/// <summary>
		/// Kept index-aligned with GSM: entry i holds -1 until Send writes "number --&gt; +Ok 0" or
		/// "number --&gt; -Err code" for number i.
		/// </summary>
		private ArrayList	GSM_Response;
		private string		m_SENDER;
		private int			m_GATE;
		private bool		m_QUALITY_HIGH;
		private bool		m_QUALITY_MEDIUM;
		private string		m_USER;
		private string		m_PASSWORD;
		private string		m_SMS_MESSAGE;
		private string		m_SMS_DELIVERY;
		private SMS_Send_Type m_TYPE;
		private int			m_ERR_CODE;
		private string		m_ERR_DESCRIPTION;
		private	bool		m_TEST;
		/// <summary>
		/// Exclusive upper bounds used by SetNumChar to pick the part count: below 160 units is one
		/// part, below 306 two, below 459 three, below 612 four.
		/// </summary>
		private int		[]	N_CAHR = {160,306,459,612};
		private string		m_SendURL = SECURE_SEND_URL;
		private int			m_SMS_NUM_CHAR		= 0;
		/// <summary>
		/// Part count and its unit limit start at 1 and 160, and SetNumChar updates them whenever
		/// SMS_Message is set.
		/// </summary>
		private int			m_SMS_NUM			= 1;
		private int			m_SMS_MAX_CAHR		= 160;
		
		/*constructor*/
		/*
		 * Constructor, initializes variables
		 */
		public ElraNex()
		{
			GSM = new ArrayList();
			GSM_Response = new ArrayList();
			GSM.Clear();
			GSM_Response.Clear();
			m_SENDER	= "";
			m_GATE		= 0;
			m_USER		= "";
			m_PASSWORD	= "";
			// Assigned through the property rather than the field, so SetNumChar runs and the
			// counters start at 0 units and 1 part.
			SMS_Message		= "";
			m_TYPE		= new SMS_Send_Type();
			m_ERR_DESCRIPTION	= "";
			m_ERR_CODE = 0;
			m_TEST	= false;
		}

		/*methods*/

		/// <summary>
		/// Set to true to receive the responses from an assigned number. NOT REAL
		/// SMS WILL BE SENT.
		/// </summary>
		public bool Test
		{
			// When true, Send posts a single request to a fixed placeholder number instead of the
			// list and copies that one outcome to every entry.
			set
			{
				this.m_TEST = value;
			}
			get
			{
				return m_TEST;
			}
		}

		/// <summary>
		/// to get the error code
		/// </summary>
		/// <returns>Specific error code. 99 for unknown error type.</returns>
		public int ERR_CODE
		{
			// Zero after a successful Send; otherwise the ERR_DLL code last written by Send.
			get {return m_ERR_CODE;}
		}
        
		/// <summary>
		/// to get the error description
		/// </summary>
		/// <returns>Specific error description.</returns>
		public string ERR_DESCRIPTION
		{
			get { return m_ERR_DESCRIPTION;}
		}

		/// <summary>
		/// to customize the SENDER
		/// </summary>
		public string Sender
		{
            set
            {
                // Trimmed, then cut to 16 characters if longer than 15, then filtered; only
                // results still longer than 11 go through the second check below.
                value = value.Trim();
                if (value.Length > 15)
                    value = value.Substring(0, 16);

                // Drops every character that is not a word character, dot, hyphen, underscore,
                // plus or space.
                Regex digit_only = new Regex("[^\\w\\.\\-_+ ]");
                value = digit_only.Replace(value, "");

                if (value.Length > 11)
                {
                    // Matches any character other than /, + or ? followed by a non-digit. Example:
                    // "MyCompanyName" (13) matches at "My" and becomes "MyCompanyNa", while
                    // "+391234567890" has only digits after the plus, does not match and is kept
                    // whole.
                    Regex digit_only_int = new Regex("[^/+?]{1}[^\\d]");
                    if (digit_only_int.IsMatch(value))
                        value = value.Trim().Substring(0, 11);

                    Regex digit_only_1 = new Regex("[^\\w\\.\\-_+ ]");
                    value = digit_only_1.Replace(value, "");
                }

                m_SENDER = value;
            }
			get { return m_SENDER;}
		}

		/// <summary>
		/// to customize the Gateway
		/// </summary>
		public int Gateway
		{
			set
			{
				// Out-of-range values fall back to gateway 0. The quality flags follow the
				// gateway: only 100 keeps QUALITY_MEDIUM and only 0 keeps QUALITY_HIGH.
				if (value<0 | value > 999)
					value=0;

				// Setting a flag to false does not call back into Gateway, so the property setters
				// do not recurse.
				if (value!=100)
					QUALITY_MEDIUM=false;

				if (value!=0)
					QUALITY_HIGH=false;
				
				m_GATE = value;
			}
			get { return m_GATE;}
		}
		/// <summary>
		/// to Set to get the QUALITY HIGH
		/// </summary>
		public bool QUALITY_HIGH
		{
			set
			{
				m_QUALITY_HIGH=value;
				
				// Turning high quality on forces gateway 0 and turns medium off, so at most one
				// flag is true; turning it off leaves the gateway as it is.
				if(value==true)
				{
					m_QUALITY_MEDIUM = false;
					this.Gateway = 0;
				}
			}
				
			get 
			{
				return m_QUALITY_HIGH;
			}
		}
		/// <summary>
		/// to Set to get the QUALITY MEDIUM
		/// </summary>
		public bool QUALITY_MEDIUM
		{
			set
			{
				m_QUALITY_MEDIUM=value;
				
				// Turning medium quality on forces gateway 100 and turns high off; turning it off
				// leaves the gateway unchanged.
				if(value==true)
				{
					m_QUALITY_HIGH = false;
					this.Gateway = 100;
				}
			}
				
			get 
			{
				return m_QUALITY_MEDIUM;
			}
		}
		/// <summary>
		/// to customize the USER
		/// </summary>
		public string User
		{
			set{
				// Leading and trailing spaces are removed before storing; Password below stores
				// its value untrimmed.
				value =value.Trim();
				if (value.Length>3 | value.Length<17)
					this.m_USER=value;
				else
					throw new ArgumentException(value + " is not a valid USER length.");
			}
			get { return m_USER;}
		}

		/// <summary>
		/// to customize the Password
		/// </summary>
		public string Password
		{
			set
			{
				if (value.Length>3 | value.Length<17)
					this.m_PASSWORD=value;
				else
					throw new ArgumentException(value + " is not a valid PASSWORD length.");

			}
			get { return m_PASSWORD;}
		}

		/// <summary>
		/// to edit the SMS message
		/// </summary>
		public string SMS_Message
		{
			set
			{
				int i=0;
				int num_char = 0;
				int double_size_chr = 0;
				// Characters counted as one unit each; alf_double lists the characters counted as
				// two units.
				string alf = "@£$¥èéùìòÇØøÅå\u0010_\u0012\u0013\u0014\u0015\u0016\u0017\u0018\u0019\u001A\u001B\r\nÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";
				string alf_double = "^{}\\[~]|€";
				
				for (i=0; i<value.Length; i++)
				{
					// Each character is checked in turn, and the first one found in neither set
					// ends the loop with an exception.
					string c = value.Substring(i, 1);
					if (alf.IndexOf(c)>-1)
					{
						num_char++;
					}
					else
					{ 
						if (alf_double.IndexOf(c)>-1)
						{
							num_char += 2;
							double_size_chr++;
                   
						}
						else
						{
							// On a rejected character the message keeps only the text before it
							// and the counters reflect that prefix. Example: "ciaoΩ" stores "ciao"
							// with 4 units, then throws.
							m_SMS_MESSAGE = value.Substring(0, i);
							this.SetNumChar(num_char);
							throw new ArgumentException("Char not allowed.");
						}
					}
				}
				// On this path value.Length plus the double-unit count equals num_char, because
				// every character passed the check; "a{b" gives 3 + 1 = 4 units.
				this.SetNumChar(value.Length+double_size_chr);

				// SetNumChar has already raised the limit to fit the count, so any total under 612
				// units is accepted; 200 units selects 2 parts and a limit of 306. At 612 or more
				// the limit keeps its previous value and the message is cut to that many
				// characters.
				if (value.Length+double_size_chr<=m_SMS_MAX_CAHR)
				{
					m_SMS_MESSAGE = value;
				}
				else
				{
					m_SMS_MESSAGE = value.Substring(0, Math.Min(value.Length, m_SMS_MAX_CAHR));
					throw new ArgumentException("Message length not allowed, type maximum 160 chracters.");
				}
			}

			get { return m_SMS_MESSAGE;}
		}

		/// <summary>
		/// Maps a unit count to the smallest part count whose bound exceeds it and sets both the
		/// count and the limit; for 612 or more only m_SMS_NUM_CHAR changes.
		/// </summary>
		private void SetNumChar(int w)
		{
			m_SMS_NUM_CHAR = w;
			
			if (w<N_CAHR[0])
			{
				m_SMS_NUM = 1;
				m_SMS_MAX_CAHR = N_CAHR[0];
				return;
			}
			
			if (w<N_CAHR[1])
			{
				m_SMS_NUM=2;
				m_SMS_MAX_CAHR = N_CAHR[1];
				return;
			}

			if (w<N_CAHR[2])
			{
				m_SMS_NUM=3;
				m_SMS_MAX_CAHR  = N_CAHR[2];
				return;
			}

			if (w<N_CAHR[3])
			{
				m_SMS_NUM=4;
				m_SMS_MAX_CAHR = N_CAHR[3];
				return;
			}
		}

		/// <summary>
		/// Part count computed by the last SMS_Message assignment, including one that threw.
		/// </summary>
		public int SMS_COUNT
		{
			get
			{
				return m_SMS_NUM;
			}
		}

		public int SMS_CHARS_COUNT
		{
			get
			{
				return m_SMS_NUM_CHAR;
			}
		}

		public int SMS_MAX_CAHRS
		{
			get
			{
				return m_SMS_MAX_CAHR;
			}
		}

		/// <summary>
		/// to edit the SMS delivery date
		/// </summary>
		public string SMS_DELIVERY
		{
			set{m_SMS_DELIVERY=value;}

			// A null delivery value reads back as empty, so Send always posts an smsDELIVERY
			// field.
			get {
				if(m_SMS_DELIVERY!=null)
					return m_SMS_DELIVERY;
				else
					return "";}
		}
		
		/// <summary>
		/// to get the respones on the each GSM data (it USE AFTER SEND function)
		/// </summary>
		/// <returns> Arraylis[i] where i means every number of i-GSM inserted in the database.  </returns>
		public ArrayList get_Responses
		{
			// Returns the live list, which Send clears and refills at its start, so entries always
			// refer to the last send.
			get {return this.GSM_Response;}
		}

		/// <summary>
		/// to get the message type to send
		/// </summary>
		/// <returns> SMS_Send_Type obj that contains all informations.  </returns>
		public SMS_Send_Type SMS_Type
		{
			// Returns the same instance each time: callers change the type through its
			// add_set_Type, and Send reads its current Type.
			get {return m_TYPE;}
		}

		/// <summary>
		/// to add a new GSM number
		/// </summary>
		/// <param name="new_GSM">Number string. Must start with a '+' symbol followed by at least 7 digits.</param>
		/// <returns>Operation result. 0 if success.</returns>
		public int add_GSM(string new_GSM)
		{
			// Returns 0 on success, 1 for an empty number, 2 if the trimmed number is already
			// listed, and 3 unless it is '+' followed by seven or more digits. The duplicate check
			// runs first, so " +3912345678 " is accepted after trimming and "+123456" returns 3.
			int state = 0;
			new_GSM=new_GSM.Trim();
			if (new_GSM.Length == 0)
			{
				return ERR_DLL_EMPTY;
			}
			else
			{
				/*verifica se il gsm è già presente*/
				for (int i=0;i<GSM.Count;i++)
				{
					if (GSM[i].ToString()==new_GSM)
					{
						return ERR_DLL_DUPLICATE;
					}
				}
				/*verifica se è di tipo numerico*/
				Regex rPB = new Regex(@"^\+{1}\d{7,}$");
								
				if (rPB.IsMatch(new_GSM) == false)
				{
					return ERR_DLL_WRONG_GSM;
				}
				else
				{
					GSM.Add(new_GSM);
					// A -1 placeholder keeps GSM_Response the same length as GSM until the next
					// Send rebuilds it.
					GSM_Response.Add(-1);
				}
			}
			return state;
		}

		/// <summary>
		/// to remove a GSM number
		/// </summary>
		/// <param name="value">Number string as it was added.</param>
		public void remove_GSM(string value)
		{
			// Removes only the first exact string match and leaves the list unchanged if there is
			// none; GSM_Response is left alone because Send rebuilds it from GSM.
			for (int i=0;i<GSM.Count;i++)
			{
				if (GSM[i].ToString() == value.ToString())
				{
					try
					{
						GSM.RemoveAt(i);
					}
					catch
					{
						throw new ArgumentException("Impossible remove item");
					}
					break;
				}
			}
		}

		/// <summary>
		/// to remove a GSM number
		/// </summary>
		/// <param name="value">GSM number in position "index".</param>
		public void remove_GSM(int value)
		{
			try
			{
				// Any failure from RemoveAt, such as an index outside 0..Count-1, is rethrown as
				// ArgumentException.
				GSM.RemoveAt(value);
			}
			catch
			{
				throw new ArgumentException("Item is locked or not found.");
			}
		}
		
		/// <summary>
		/// to clear the GSM array list
		/// </summary>
		public void clear_GSM()
		{
			// Clears only the numbers; the previous responses remain readable until the next Send.
			GSM.Clear();
		}
		
		/// <summary>
		/// to get the GSM array list
		/// </summary>
		/// <returns> Arraylist with GSM numbers.  </returns>
		public ArrayList get_GSM
		{
			get {return GSM;}
		}

		public bool Secure_Send
		{
			set
			{
				if (value)
					m_SendURL = SECURE_SEND_URL;
				else
					m_SendURL = SEND_URL;
			}

			get
			{
				// Reports true only while the secure URL is selected, which it is by default.
				if (m_SendURL == SECURE_SEND_URL)
					return true;
				else
					return false;
			}
		}

		public bool Send()
		{
			// Error state and responses are reset first; each number starts at -1, which remains
			// for any batch whose request fails.
			bool state=true;
			string response="";
			m_ERR_DESCRIPTION="";
			m_ERR_CODE = 0;
			GSM_Response.Clear();
			for (int i=0;i<GSM.Count;i++)
			{
				GSM_Response.Add(-1);
			}

			byte[] ByteArr;
			
			Encoding encoder = new ASCIIEncoding();
			string post;
			// User, password, sender, text and delivery are percent-encoded by HTMLCodific, while
			// gateway and type are appended as they are. Each batch puts its own smsNUMBER list
			// between head and tail.
			string head = "smsUSER=" + HTMLCodific(m_USER) + "&smsPASSWORD=" + HTMLCodific(m_PASSWORD) + "&smsSENDER=" + HTMLCodific(m_SENDER);
			string tail = "&smsTEXT=" + HTMLCodific(m_SMS_MESSAGE) + "&smsGATEWAY=" + m_GATE + "&smsTYPE=" + m_TYPE.Type + "&smsDELIVERY=" + HTMLCodific(this.SMS_DELIVERY);

            if (GSM.Count > 0)
            {
                if (m_TEST == false)
                {
                    // Each pass adds 5 and then 1, so batches start at 0, 6, 12 and so on; 14
                    // numbers give three requests covering 0–5, 6–11 and 12–13.
                    for (int i = 0; i < GSM.Count; i += 5, i++)
                    {
                        response = "";
                        post = head + "&smsNUMBER=";
                        for (int q = i; q < i + 6; q++)
                        {
                            if (q >= GSM.Count)
                                break;
                            else
                            {
                                // Numbers within a batch are joined by %3B, the percent-encoded
                                // semicolon.
                                if (q == i)
                                    post += GSM[q].ToString();
                                else
                                    post += "%3B" + GSM[q].ToString();
                            }
                        }
                        post += tail;

                        try
                        {
							// Each batch opens its own request with a 10-second timeout. The body
							// is sent as ASCII bytes, one byte per character, so ContentLength
							// equals the string length.
							HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.m_SendURL);
							req.Method = "POST";
							req.Timeout = 10000;
							req.Credentials = CredentialCache.DefaultCredentials;
							// Create POST data and convert it to a byte array.
							ByteArr = encoder.GetBytes(post);
							// Set the ContentType property of the WebRequest.
							req.Headers.Clear();
							req.ContentType = "application/x-www-form-urlencoded";
							// Set the ContentLength property of the WebRequest.
							req.Method="POST";
							req.KeepAlive=true;
							req.Headers.Add("Accept-Language: it");
							req.Headers.Add("Cache-Control: no-cache");
							req.ContentLength = post.Length;
							// Get the request stream.

							Stream dataStream = req.GetRequestStream();
							// Write the data to the request stream.
							dataStream.Write(ByteArr, 0, ByteArr.Length);

							// Get the response.
							HttpWebResponse myResponse = (HttpWebResponse)req.GetResponse();
							Stream myStream = myResponse.GetResponseStream();
							Encoding enc	= System.Text.Encoding.GetEncoding("utf-8");
							StreamReader sr	= new System.IO.StreamReader(myStream, enc);
							// A single Read of at most 512 characters is taken as the whole reply;
							// unfilled slots stay '\0' and are still appended to response.
							char[] _statusCode	= new char[512];
							sr.Read(_statusCode, 0, 512);
							dataStream.Close();
							dataStream.Dispose();
							sr.Close();
							sr.Dispose();
							myStream.Close();
							myStream.Dispose();
							req = null;

							for (int y = 0; y < _statusCode.Length; y ++)
							{
								response += _statusCode[y].ToString();
							}
                        
							// "+Ok" anywhere in the reply marks every number in this batch as
							// sent.
							Regex res = new Regex(@"\+Ok");
							if (res.IsMatch(response))
							{
								for (int w = i; w < i + 6; w++)
								{
									if (w >= GSM.Count)
										break;
									else
										GSM_Response[w] = GSM[w].ToString() + " --> +Ok " + FUNCT_DLL_OK;
								}
								
							}
							else
							{
								m_ERR_DESCRIPTION = "One or more numbers with an error response.";
								m_ERR_CODE = ERR_DLL_ONE_GSM;
								state = false;

								// The server code is taken from the first three characters after
								// the first "-Err", and the same code is written for every number
								// in the batch. A reply with neither marker splits into one
								// element, so arrayResult[1] throws and the catch records it as a
								// connection error.
								string[] arrayResult = Regex.Split(response, @"-Err");
								for (int g = i; g < i + 6; g++)
								{
									if (g >= GSM.Count)
										break;

									switch(arrayResult[1].Trim().Substring(0, 3))
									{
										case "001": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_LOGIN; break;
										case "002": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MONEY; break;
										case "003": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_RINGTONE_TOO_LONG; break;
										case "004": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_GSM_FORMAT; break;
										case "005": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_EMPTY_GSM; break;
										case "006": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_EMPTY_MSG; break;
										case "007": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_DISABLED_MSG; break;
										case "008": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_SERVER_JOB; break;
										case "009": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_CLIENT_TIMEOUT; break;
										case "011": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_USER; break;
										case "012": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_PASSWORD; break;
										case "013": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_GSM; break;
										case "090": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_SERVER_BUSY; break;
										default: GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_UFO; break;
									}

								}
							}
						}
						catch(Exception ex)
						{
							// A failed batch is recorded and the loop moves on, so later batches
							// are still sent and ERR_CODE ends up holding the last failure
							// written.
							state = false;
							m_ERR_CODE = ERR_DLL_CONNECTION;
							m_ERR_DESCRIPTION = "Connection failed." + ex.Message;
						}
                    }
                }
                else
                {
                    try
                    {
						// Test mode sends exactly one request to a fixed placeholder number,
						// whatever the list size, and copies its outcome to every entry.
						post = head + "&smsNUMBER=+11111111" +  tail;

						HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.m_SendURL);
						req.Method = "POST";
						req.Timeout = 10000;
						// Set credentials to use for this request.
						req.Credentials = CredentialCache.DefaultCredentials;
						// Create POST data and convert it to a byte array.
						ByteArr = encoder.GetBytes(post);
						// Set the ContentType property of the WebRequest.
						req.Headers.Clear();
						req.ContentType = "application/x-www-form-urlencoded";
						// Set the ContentLength property of the WebRequest.
						req.Method="POST";
						req.KeepAlive=true;
						req.Headers.Add("Accept-Language: it");
						req.Headers.Add("Cache-Control: no-cache");
						req.ContentLength = post.Length;
						// Get the request stream.
						Stream dataStream = req.GetRequestStream();
						// Write the data to the request stream.
						dataStream.Write(ByteArr, 0, ByteArr.Length);

						// Get the response.
						HttpWebResponse myResponse = (HttpWebResponse)req.GetResponse();
						Stream myStream = myResponse.GetResponseStream();

						Encoding enc	= System.Text.Encoding.GetEncoding("utf-8");
						StreamReader sr	= new System.IO.StreamReader(myStream, enc);
						char[] _statusCode	= new char[512];
						sr.Read(_statusCode, 0, 512);
						dataStream.Close();
						dataStream.Dispose();
						sr.Close();

						for (int y = 0; y < _statusCode.Length; y ++)
						{
							response += _statusCode[y].ToString();
						}
					
						Regex res = new Regex(@"\+Ok");
						if (res.IsMatch(response))
						{
							for (int w = 0; w < GSM.Count; w++)
							{
								GSM_Response[w] = GSM[w].ToString() + " --> +Ok " + FUNCT_DLL_OK;
							}
						}
						else
						{
							m_ERR_DESCRIPTION = "One or more numbers with an error response.";
							m_ERR_CODE = ERR_DLL_ONE_GSM;
							state = false;

							string[] arrayResult = Regex.Split(response, @"-Err");
							for (int g = 0; g < GSM.Count; g++)
							{

								switch(arrayResult[1].Trim().Substring(0, 3))
								{
									case "001": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_LOGIN; break;
									case "002": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MONEY; break;
									case "003": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_RINGTONE_TOO_LONG; break;
									case "004": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_GSM_FORMAT; break;
									case "005": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_EMPTY_GSM; break;
									case "006": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_EMPTY_MSG; break;
									case "007": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_DISABLED_MSG; break;
									case "008": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_SERVER_JOB; break;
									case "009": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_CLIENT_TIMEOUT; break;
									case "011": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_USER; break;
									case "012": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_PASSWORD; break;
									case "013": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_MISSING_GSM; break;
									case "090": GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_SERVER_BUSY; break;
									default: GSM_Response[g] = GSM[g].ToString() + " --> -Err " + ERR_UFO; break;
								}

							}
						}
					}
                    catch(Exception ex)
					{
						state = false;
						m_ERR_CODE = ERR_DLL_CONNECTION;
						m_ERR_DESCRIPTION = "Connection failed." + ex.Message;
					}
                }            
            }
            else
			{
				// An empty list sends nothing and reports code 6.
				state=false;
				m_ERR_CODE = ERR_DLL_NO_GSM;
				m_ERR_DESCRIPTION = "Please add a GSM number.";
			}
            
			return state;

		}
		/// <summary>
		/// to get the remaining SMS credit
		/// </summary>
        /// <returns> A string with the remained SMS credit.  </returns>
		public string get_Credit
		{
			get
			{
				string mCredit = "";
				try
				{
					byte[] ByteArr;
			
					Encoding encoder = new ASCIIEncoding();
					// Queries credit by posting a fixed test message to the placeholder number
					// with only the stored user and password, then reads the value from the reply.
					string post = "smsUSER=" + HTMLCodific(m_USER) + "&smsPASSWORD=" + HTMLCodific(m_PASSWORD) + "&smsSENDER=TEST" + "&smsNUMBER=+11111111";
					post += "&smsTEXT=TEST" + "&smsGATEWAY=0" + "&smsTYPE=file.sms";
		
					HttpWebRequest req = (HttpWebRequest)WebRequest.Create(this.m_SendURL);
					req.Method = "POST";
					// Set credentials to use for this request.
					req.Timeout = 10000;
					req.Credentials = CredentialCache.DefaultCredentials;
					// Create POST data and convert it to a byte array.
					ByteArr = encoder.GetBytes(post);
					// Set the ContentType property of the WebRequest.
					req.Headers.Clear();
					req.ContentType = "application/x-www-form-urlencoded";
					// Set the ContentLength property of the WebRequest.
					req.Method="POST";
					req.KeepAlive=true;
					req.Headers.Add("Accept-Language: it");
					req.Headers.Add("Cache-Control: no-cache");
					req.ContentLength = post.Length;
					// Get the request stream.
					Stream dataStream = req.GetRequestStream();
					// Write the data to the request stream.
					dataStream.Write(ByteArr, 0, ByteArr.Length);

					// Get the response.
					HttpWebResponse myResponse = (HttpWebResponse)req.GetResponse();
					Stream myStream = myResponse.GetResponseStream();

					Encoding enc	= System.Text.Encoding.GetEncoding("utf-8");
					StreamReader sr	= new System.IO.StreamReader(myStream, enc);
					char[] _statusCode	= new char[512];
					sr.Read(_statusCode, 0, 512);
					dataStream.Close();
					dataStream.Dispose();
					sr.Close();

					for (int y = 0; y < _statusCode.Length; y ++)
					{
						mCredit += _statusCode[y].ToString();
					}

					Regex thisMatch = new Regex(@"\+Ok");

					// A parse failure in here is ignored, leaving mCredit holding the raw text
					// before '<' or the whole reply.
					try
					{
						if (thisMatch.IsMatch(mCredit))
						{
							// Trace: a reply "+Ok 12500<..." yields "12500", which divided by 1000
							// is 12.5. Formatted with two decimals and parsed back to a double, it
							// returns "€ 12.5", with the decimal separator set by the current
							// culture.
							string[] mCreditResult = Regex.Split(mCredit, ("\\+Ok "));

							//get the response value
							string [] mCredit2 = Regex.Split(mCreditResult[1], "<");
							mCredit = mCredit2[0];
							double nCr = Convert.ToDouble(mCredit2[0]);
							nCr = nCr/1000;
							mCredit = "€ "+double.Parse(nCr.ToString("###########0.00"));

						}
						else
						{
							mCredit = "€ 0,00";
						}
					}
					catch
					{
					}
				}
                catch
                {
                    // Network or request failures return a zero balance instead of throwing.
                    mCredit = "€ 0,00";
                }
				return mCredit;
			}
		}

		/// <summary>
		/// Percent-encodes a form value by replacing characters one after another. The '%' step
		/// runs before any replacement that inserts '%', so those escapes are not encoded twice:
		/// "50%" becomes "50%25" and "a&amp;b" becomes "a%26b". Accented letters map to single-byte
		/// codes, for example é to %E9 and € to %80.
		/// </summary>
		public string HTMLCodific(string Value)
		{
			string reserved = Value;

			// An input that already holds the UTF-8 percent form of € becomes the word "euro"
			// before '%' is escaped.
			reserved = reserved.Replace(@"%E2%82%AC", "euro");
			reserved = reserved.Replace(@"%E2%82%AC", "€");
			reserved = reserved.Replace(@"%", "%25");
			reserved = reserved.Replace(@"&", "%26");
			reserved = reserved.Replace("\f", "%0A");
			reserved = reserved.Replace("\r", "%0D");
			reserved = reserved.Replace(@"<", "%3C");
			reserved = reserved.Replace(@">", "%3E");
			reserved = reserved.Replace(@"=", "%3D");
			reserved = reserved.Replace(@"+", "%2B");
			reserved = reserved.Replace(@";", "%3B");
			reserved = reserved.Replace(@"'", "%27");
			reserved = reserved.Replace(@":", "%3A");
			reserved = reserved.Replace(@"@", "%40");
			reserved = reserved.Replace(@"$", "%24");
			reserved = reserved.Replace(@"_", "%5F");
			reserved = reserved.Replace(@"*", "%2A");
			reserved = reserved.Replace(@"#", "%23");
			reserved = reserved.Replace(@",", "%2C");
			reserved = reserved.Replace(@".", "%2E");
			reserved = reserved.Replace(@"?", "%3F");
			reserved = reserved.Replace(@"§", "%A7");
			reserved = reserved.Replace(@"£", "%A3");
			reserved = reserved.Replace(@"¥", "%A5");
			reserved = reserved.Replace(@"¿", "%BF");
			reserved = reserved.Replace(@"Ã", "%C3");
			reserved = reserved.Replace(@"Ä", "%C4");
			reserved = reserved.Replace(@"Å", "%C5");
			reserved = reserved.Replace(@"Æ", "%C6");
			reserved = reserved.Replace(@"Ç", "%C7");
			reserved = reserved.Replace(@"È", "%C8");
			reserved = reserved.Replace(@"É", "%C9");
			reserved = reserved.Replace(@"Ë", "%CB");
			reserved = reserved.Replace(@"Ð", "%D0");
			reserved = reserved.Replace(@"Ñ", "%D1");
			reserved = reserved.Replace(@"Ó", "%D3");
			reserved = reserved.Replace(@"Ø", "%D8");
			reserved = reserved.Replace(@"Ù", "%D9");
			reserved = reserved.Replace(@"Ü", "%DC");
			reserved = reserved.Replace(@"ß", "%DF");
			reserved = reserved.Replace(@"à", "%E0");
			reserved = reserved.Replace(@"á", "%E1");
			reserved = reserved.Replace(@"â", "%E2");
			reserved = reserved.Replace(@"ã", "%E3");
			reserved = reserved.Replace(@"ä", "%E4");
			reserved = reserved.Replace(@"å", "%E5");
			reserved = reserved.Replace(@"æ", "%E6");
			reserved = reserved.Replace(@"ç", "%E7");
			reserved = reserved.Replace(@"è", "%E8");
			reserved = reserved.Replace(@"é", "%E9");
			reserved = reserved.Replace(@"ì", "%EC");
			reserved = reserved.Replace(@"ï", "%EF");
			reserved = reserved.Replace(@"ñ", "%F1");
			reserved = reserved.Replace(@"ò", "%F2");
			reserved = reserved.Replace(@"ö", "%F6");
			reserved = reserved.Replace(@"÷", "%F7");
			reserved = reserved.Replace(@"ø", "%F8");
			reserved = reserved.Replace(@"ù", "%F9");
			reserved = reserved.Replace(@"ü", "%FC");
			reserved = reserved.Replace(@"€", "%80");
			// Backslash and space are encoded last. Non-ASCII characters not listed here become
			// '?' when Send encodes the body with ASCIIEncoding.
			reserved = reserved.Replace(@"\", "%5C");
			reserved = reserved.Replace(@" ", "%20");

			return reserved;
		}
		
		
	}



	/// <summary>
	/// Holds the list of selectable message types and the current one; it starts with three
	/// built-in types and file.sms selected.
	/// </summary>
	public class SMS_Send_Type
    {
        private string m_Type ;

        private ArrayList m_TypeList = new ArrayList();
		
        /// <summary>
		/// to get an ArrayList on the SMS type
		/// </summary>
		/// <returns> ArrayList with the available types.  </returns>
		public ArrayList arrayList_Type
		{
			get {return m_TypeList;}
		}

		/// <summary>
		/// to add an SMS type
		/// </summary>
		/// <param name="Value">SMS type string to manage. valid formats: file.sms, file.flh, file.uni.</param>
		public void add_set_Type(string Value)
		{
			// Input is lowercased and must be "file." plus 3 to 5 word characters. A known type is
			// only selected, while an unknown valid one is appended and selected, so "FILE.WAP"
			// adds and selects "file.wap"; any other input throws.
			Value = Value.ToLower();
			Regex prova = new Regex(@"^file\.\w{3,5}$");
			if (prova.IsMatch(Value))
			{
				for (int o=0; o<m_TypeList.Count; o ++)
				{
					if (Value == m_TypeList[o].ToString())
					{
				
						m_Type = Value;
						return;
					}
				}
				if (m_Type != Value)
				{
					m_TypeList.Add(Value);
						m_Type = Value;
						return;

				}
			}
			else
				throw new Exception("Not valid type format. Must be \"file.***(**)\"");
		}

		public string Type
		{
			get {return m_Type;}
		}

		public SMS_Send_Type()
		{
			m_Type = "file.sms";
			m_TypeList.Add(m_Type);
			m_TypeList.Add("file.flh");
			m_TypeList.Add("file.uni");
		}

        /// <summary>
        /// The finalizer and both Dispose overloads only set m_disposed; no resource is released
        /// here.
        /// </summary>
        ~SMS_Send_Type()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.m_disposed = true;
        }
        private bool m_disposed =false;
    }
}
