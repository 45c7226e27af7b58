using System;
using System.Windows.Forms;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The approval dialog: one ApprovalItem edited, its result, reason and notes. Run in a folder
	/// of its own, where the dialogs keep their places.
	/// </summary>
	public class DialogApprovalTests : Dialogs
	{
		[Fact]
		public void EditsTheItemRefusingDeniedWithoutReasonAndEditsNotesFromThePeek()
		{
			ApprovalItem given = new ApprovalItem();
			given.DateRequested = new DateTime(2024, 3, 1, 17, 0, 0);
			given.DateResolved = new DateTime(2024, 3, 3, 9, 0, 0);
			given.Signature = "Ann";
			given.Reason = "Missing form";
			given.Notes = "Called twice";
			given.ReviewGuid = "R1";
			FormApprovalItem dialog = new FormApprovalItem(1f);
			dialog.TheItem = given;
			string shown = null;
			string cleared = null;
			string peeked = null;
			Ui ui = new Ui(f =>
			{
				if (f is FormApprovalItem)
				{
					shown = Find(f, "TextDays").Text + " " + Find(f, "TextReason").Text + " " + Find(f, "PeekNotes").Visible;
					f.BeginInvoke((Action)delegate
					{
						// Approving clears the reason; denied again, OK wants one.
						((RadioButton)Find(f, "RadioApproved")).PerformClick();
						cleared = Find(f, "TextReason").Text + Find(f, "TextReason").Enabled;
						((RadioButton)Find(f, "RadioDenied")).PerformClick();
						Click(f, "PushOK");
						Find(f, "TextReason").Text = "No ID";
						// A click on the notes glyph peeks at the notes; a click on those edits them.
						Raise(Find(f, "PeekNotes"), "OnClick", EventArgs.Empty);
						Click(f, "PushOK");
					});
					return DialogResult.None;
				}
				if (f is FormPeekNotes)
				{
					peeked = Ui.TextOf(f);
					return DialogResult.OK;
				}
				if (f is FormEditNotes)
				{
					Find(f, "TextNotes").Text += ", then wrote";
				}
				return DialogResult.OK;
			});
			DialogResult r = DialogResult.None;
			ui.Run(() => r = dialog.ShowDialog());
			Assert.Equal(DialogResult.OK, r);
			Assert.Equal("2 Missing form True", shown);
			Assert.Equal("False", cleared);
			Assert.Equal("Notes | Called twice", peeked);
			Assert.Contains("FormMessageBox:  | Enter the reason | OK", ui.Seen[1]);
			ApprovalItem item = dialog.TheItem;
			Assert.Equal(given.DateRequested, item.DateRequested);
			Assert.Equal(given.DateResolved, item.DateResolved);
			Assert.False(item.IsApproved);
			Assert.Equal("Ann No ID R1 Called twice, then wrote", item.Signature + " " + item.Reason + " " + item.ReviewGuid + " " + item.Notes);
		}
	}
}
