using System;
using System.Text;
using LibPacket = Library.Packet;
using LibTableBasic = Library.TableBasic;
using ModuleData = DataNetModule.ModuleData;

namespace MelmeVex
{
	/// <summary> A pull service handler. </summary>
	public class TableService
	{
		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void Pull(
			LibPacket           p,
			LibTableBasic   t
			)
		{
			// Wraps the table as ModuleData so both overloads share one field mapping.
			TableService.Pull(p,ModuleData.FromTable(t));
		}

		/// <summary> Tables to packet translation. </summary>
		/// <param name="p"> The packet to save to. </param>
		/// <param name="t"> The table to load from. </param>
		public static void Pull(
			LibPacket          p,
			ModuleData t
			)
		{
			p["DateCreated"] = (System.DateTime)t.GetField("DateCreated");
			p["CreatedBy"] = (String)t.GetField("CreatedBy");

			// Approval and processing fields are copied only when their flags are set, so a packet
			// for an unapproved request has no DateApproved, ApprovedBy or DateTarget keys.
			if((bool)t.GetFieldAs("IsApproved",typeof(bool)))
			{
				p["IsApproved"] = true;
				p["DateApproved"] = (System.DateTime)t.GetField("DateApproved");
				p["ApprovedBy"] = (String)t.GetField("ApprovedBy");
				p["DateTarget"] = (System.DateTime)t.GetField("DateTarget");

				// Processing is only examined inside the approved branch; an unapproved row never
				// gets an IsProcessed key.
				if((bool)t.GetFieldAs("IsProcessed",typeof(bool)))
				{
					p["IsProcessed"] = true;
					p["DateProcessed"] = (System.DateTime)t.GetField("DateProcessed");
					p["ProcessedBy"] = (String)t.GetField("ProcessedBy");
				}
				else
				{
					p["IsProcessed"] = false;
				}
			}
			else
			{
				p["IsApproved"] = false;
			}
			p["FormName"] = (String)t.GetField("FormName");
			p["FormVersion"] = (String)t.GetField("FormVersion");
			p["FormTitle"] = (String)t.GetField("FormTitle");
			String form_data = (String)t.GetField("FormData");
			// An empty FormData string leaves the FormData key unset rather than storing a
			// zero-length byte array.
			if(form_data.Length > 0)
			{
				// The form text is stored as UTF-8 bytes, so a non-ASCII character takes more than
				// one byte.
				p["FormData"] = (new System.Text.UTF8Encoding()).GetBytes(form_data);
			}
			p["FormState"] = (bool)t.GetFieldAs("FormState",typeof(System.Boolean));
		}
	} // End of class.
} // End of namespace.
