/*
 * Each test drives the main window through its named controls the way a user would: it sets text
 * or check state, clicks with PerformClick, and then asserts what the list, text boxes and check
 * boxes hold. xUnit builds a new instance for each test, so every test gets its own shown Form1,
 * and Dispose closes it. No control state carries from one test to the next.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ElraNex_Csharp;
using Xunit;

namespace ElraNex.Tests
{
	public class Form1Tests : IDisposable
	{
		private Form1 form = new Form1();

		public Form1Tests()
		{
			form.Show();
		}

		public void Dispose()
		{
			form.Dispose();
		}

		/// <summary>
		/// The string indexer searches only the form's direct children by Name, so a control inside
		/// a container comes back null.
		/// </summary>
		private T Find<T>(string name) where T : Control
		{
			return (T)form.Controls[name];
		}

		private void TypeAndClick(string number, string button)
		{
			Find<TextBox>("txtNewGSM").Text = number;
			Find<Button>(button).PerformClick();
		}

		[Fact]
		public void WindowOpensWithItsIconAndHttpsOn()
		{
			Assert.True(form.Visible);
			Assert.Equal("Using ElraNex  DLL with C#", form.Text);
			Assert.NotNull(form.Icon);
			Assert.True(Find<CheckBox>("chkHTTPS").Checked);
		}

		[Fact]
		public void NumberListAddsRemovesDeletesAndClears()
		{
			ListBox list = Find<ListBox>("lstGSM");
			// The repeated number and the malformed "+39abc" are expected to be ignored, leaving
			// two entries in the order they were added.
			TypeAndClick("+393331234567", "cmdAddGSM");
			TypeAndClick("+393337654321", "cmdAddGSM");
			TypeAndClick("+393331234567", "cmdAddGSM");
			TypeAndClick("+39abc", "cmdAddGSM");
			Assert.Equal(new object[] { "+393331234567", "+393337654321" }, list.Items.Cast<object>());

			// Removal here works by the number typed in txtNewGSM, not by the list selection.
			TypeAndClick("+393331234567", "btnDelGSMNumber");
			Assert.Equal(new object[] { "+393337654321" }, list.Items.Cast<object>());

			TypeAndClick("+393331234567", "cmdAddGSM");
			list.SelectedIndex = 0;
			Find<Button>("btnGSMDeleteSelected").PerformClick();
			Assert.Equal(new object[] { "+393331234567" }, list.Items.Cast<object>());

			Find<Button>("btmClearGsm").PerformClick();
			Assert.Empty(list.Items);
		}

		[Fact]
		public void QualityBoxesSetTheGatewayAndClearEachOther()
		{
			CheckBox high = Find<CheckBox>("checkBoxHQ");
			CheckBox medium = Find<CheckBox>("checkBoxMQ");
			TextBox gateway = Find<TextBox>("txtGateway");
			// Checking one quality box is expected to write its gateway code ("0" for high, "100"
			// for medium) and uncheck the other box.
			high.Checked = true;
			Assert.Equal("0", gateway.Text);
			medium.Checked = true;
			Assert.Equal("100", gateway.Text);
			Assert.False(high.Checked);
			high.Checked = true;
			Assert.Equal("0", gateway.Text);
			Assert.False(medium.Checked);
		}

		[Fact]
		public void PickedSmsTypeStaysSelected()
		{
			ComboBox type = Find<ComboBox>("cboType");
			type.SelectedIndex = type.FindString("file.flh");
			Assert.Equal("file.flh", type.Text);
		}
	}
}
