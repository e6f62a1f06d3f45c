/*
 * Exercises the message and sender properties of ElraNex directly, with no network, covering
 * counting, refusal, cutting and sender cleaning.
 */
using System;
using Xunit;

namespace ElraNex.Tests
{
	public class MessageAndSenderTests
	{
		private com.ixrinix.NET.ElraNex mySMS = new com.ixrinix.NET.ElraNex();

		[Fact]
		public void MessageCountsDoubleSizeCharactersAndParts()
		{
			// "€" counts twice, so these 9 characters give 10, which fits in one part of 160.
			mySMS.SMS_Message = "Prezzo 5€";
			Assert.Equal(new[] { 10, 1, 160 }, new[] { mySMS.SMS_CHARS_COUNT, mySMS.SMS_COUNT, mySMS.SMS_MAX_CAHRS });
			// 200 characters exceed 160, so the text takes two parts of 153, and 2 × 153 gives
			// 306.
			mySMS.SMS_Message = new string('a', 200);
			Assert.Equal(new[] { 200, 2, 306 }, new[] { mySMS.SMS_CHARS_COUNT, mySMS.SMS_COUNT, mySMS.SMS_MAX_CAHRS });
		}

		[Theory]
		[InlineData("Ciao ☺ tutti", "Ciao ")]
		[InlineData("☺ tutti", "")]
		public void RefusedCharacterKeepsTheTextBeforeIt(string text, string kept)
		{
			ArgumentException error = Assert.Throws<ArgumentException>(() => mySMS.SMS_Message = text);
			Assert.Equal("Char not allowed.", error.Message);
			Assert.Equal(kept, mySMS.SMS_Message);
		}

		[Fact]
		public void TooLongMessageIsCut()
		{
			// The 700-character text throws, yet the property keeps its first 160 characters.
			Assert.Throws<ArgumentException>(() => mySMS.SMS_Message = new string('a', 700));
			Assert.Equal(new string('a', 160), mySMS.SMS_Message);
		}

		[Fact]
		public void SenderIsCutUnlessNumericAndLosesCharactersOutsideTheSet()
		{
			// An alphanumeric sender is cut to 11 characters, while a "+" number is kept whole.
			mySMS.Sender = "MyCompanyName";
			Assert.Equal("MyCompanyNa", mySMS.Sender);
			mySMS.Sender = "+393331234567";
			Assert.Equal("+393331234567", mySMS.Sender);
			mySMS.Sender = "My#Shop!";
			Assert.Equal("MyShop", mySMS.Sender);
			Assert.Equal("%C8lite%20%C9", mySMS.HTMLCodific("Èlite É"));
		}
	}
}
