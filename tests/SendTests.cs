/*
 * Sends through ElraNex to a Gateway that listens on a free loopback port and is set as the
 * default web proxy, so both HTTP posts and HTTPS CONNECT tunnels reach it. The gateway answers
 * the tunnels with TLS from stubs/cert.pfx. Each test starts its own gateway with a known credit
 * and password, and Dispose stops it.
 */
using System;
using System.IO;
using System.Net;
using SmsGateway;
using Xunit;

namespace ElraNex.Tests
{
	public class SendTests : IDisposable
	{
		private Gateway gateway;
		private com.ixrinix.NET.ElraNex mySMS = new com.ixrinix.NET.ElraNex();

		private void StartGateway(long credit, string password = "secret")
		{
			// Climbs four folders from the test output directory to reach the repository's stubs
			// folder.
			string cert = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "stubs", "cert.pfx");
			gateway = new Gateway("demo", password, credit, cert);
			// Port 0 lets the listener pick a free port, and Start returns that port for the
			// proxy.
			WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", gateway.Start(0));
			mySMS.User = "demo";
			mySMS.Password = password;
			mySMS.Sender = "ElraNex";
			mySMS.SMS_Message = "Ciao a tutti, 5€";
		}

		private void AddNumbers(int count)
		{
			for (int i = 0; i < count; i++)
				mySMS.add_GSM("+39333123456" + i);
		}

		public void Dispose()
		{
			if (gateway != null)
				gateway.Stop();
		}

		[Fact]
		public void SendGoesToEveryNumberInBatchesOfSix()
		{
			StartGateway(10000);
			AddNumbers(7);
			// "Ciao a tutti, 5€" is 16 characters plus 1 for "€", so 17, which is one part. Seven
			// numbers at 100 each cost 700, leaving 9300 thousandths, read as € 9.3 with either
			// decimal separator. The seventh number goes alone in the second batch.
			Assert.True(mySMS.Send(), mySMS.ERR_DESCRIPTION);
			Assert.Equal("+393331234566 --> +Ok 0", mySMS.get_Responses[6]);
			Assert.Matches("^€ 9[.,]3$", mySMS.get_Credit);
		}

		[Fact]
		public void TestSendAsksOnlyTheTestNumberAndAppliesItsReplyToEveryNumber()
		{
			StartGateway(10000);
			AddNumbers(2);
			// The gateway charges nothing for its test number, so after two sends the credit stays
			// at 10000.
			mySMS.Test = true;
			Assert.True(mySMS.Send(), mySMS.ERR_DESCRIPTION);
			Assert.True(mySMS.Send(), mySMS.ERR_DESCRIPTION);
			Assert.Equal("+393331234561 --> +Ok 0", mySMS.get_Responses[1]);
			Assert.Equal("€ 10", mySMS.get_Credit);
		}

		[Fact]
		public void SendGoesThroughHttpWhenSecureSendIsOff()
		{
			StartGateway(10000);
			AddNumbers(1);
			// A single number over plain HTTP costs 100, leaving 9900, which reads as € 9.9.
			mySMS.Secure_Send = false;
			Assert.True(mySMS.Send(), mySMS.ERR_DESCRIPTION);
			Assert.Matches("^€ 9[.,]9$", mySMS.get_Credit);
		}

		[Fact]
		public void CreditIsReadInEuro()
		{
			StartGateway(12000);
			for (int i = 0; i < 3; i++)
				Assert.Equal("€ 12", mySMS.get_Credit);
		}

		[Fact]
		public void PasswordWithFormCharactersLogsIn()
		{
			// The "&", "+", "=" and "%" characters would break or alter form fields unless
			// encoded, and the gateway decodes %XX before comparing.
			StartGateway(10000, "se&cret+1=%");
			AddNumbers(1);
			Assert.True(mySMS.Send(), mySMS.ERR_DESCRIPTION);
			Assert.Matches("^€ 9[.,]9$", mySMS.get_Credit);
		}

		[Fact]
		public void ErrorReplyIsMappedToItsCodeForItsOwnBatch()
		{
			// 650 pays for the first batch of six (600), leaving 50. The seventh number's 100 is
			// then refused with -Err 002, which maps to code 5.
			StartGateway(650);
			AddNumbers(7);
			Assert.False(mySMS.Send());
			Assert.Equal(5, mySMS.ERR_CODE);
			Assert.Equal("+393331234565 --> +Ok 0", mySMS.get_Responses[5]);
			Assert.Equal("+393331234566 --> -Err 2", mySMS.get_Responses[6]);
		}

		[Fact]
		public void EmptyListIsRefused()
		{
			Assert.False(mySMS.Send());
			Assert.Equal(6, mySMS.ERR_CODE);
			Assert.Equal("Please add a GSM number.", mySMS.ERR_DESCRIPTION);
		}

		[Fact]
		public void NoGatewayIsAConnectionFailure()
		{
			StartGateway(10000);
			// With the listener stopped, nothing answers on the proxy port, so the send fails to
			// connect.
			gateway.Stop();
			AddNumbers(1);
			Assert.False(mySMS.Send());
			Assert.Equal(4, mySMS.ERR_CODE);
			Assert.StartsWith("Connection failed.", mySMS.ERR_DESCRIPTION);
		}
	}
}
