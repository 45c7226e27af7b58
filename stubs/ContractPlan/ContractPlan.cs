// Stand-in for a contract plug-in of the product (outside code), for contracts of type "Plan":
// ExternalLoad runs it with a packet and an action, and it works on the packet it is handed.
using System;
using System.Xml;
using Library;
using DataNetCommon;
using MelmeVex;

public class ContractPlan
{
	/// <summary>
	/// A lapsed contract may be reinstated within two years of its closing.
	/// </summary>
	public const int ReinstateYears = 2;

	/// <summary>
	/// An unpaid contract lapses when this many days have passed since its paid-to date.
	/// </summary>
	public const int GraceDays = 31;

	/// <summary>
	/// The months of a bill period, by bill mode: yearly, half-yearly, quarterly, monthly.
	/// </summary>
	private static readonly int[] Months = new int[] { 12, 6, 3, 1 };

	public static void Invoke(Packet data, string action, CallbackExternalAction callback)
	{
		switch (action)
		{
			case "ReportInfoCurrent":
				Client(data);
				data["ReportBenefitAmount"] = data.GetPacket("DataContract").GetDecimal("Face");
				data["ReportPremiumMode"] = data.GetInt32("BillMode");
				data["ReportPremiumAmount"] = data.GetDecimal("BillAmount");
				break;
			case "ReportInfoIssue":
				Client(data);
				XmlDocument form = new XmlDocument();
				if (data.GetString("FormData").Length > 0)
				{
					form.LoadXml(data.GetString("FormData"));
				}
				data["ReportBenefitAmount"] = IFormsDoc.GetDecimal(form, "Face|Value");
				data["ReportPremiumMode"] = IFormsDoc.GetInt32(form, "PremiumMode|Value");
				data["ReportPremiumAmount"] = IFormsDoc.GetDecimal(form, "PremiumAmount|Value");
				break;
			case "CanReinstate":
				DateTime last = data.GetDateTime("DateClosed").Date.AddYears(ReinstateYears);
				data["DateReinstate"] = last;
				data["CanReinstate"] = DateTime.Today <= last;
				break;
			case "CanLapse":
				DateTime lapse = data.GetDateTime("DatePaidTo").Date.AddDays(GraceDays);
				data["DateLapse"] = lapse;
				data["CanLapse"] = DateTime.Today > lapse;
				break;
			case "GetPayFee Agent":
				data["PayFee"] = new PayFee(AgentRate(data) / 100);
				break;
			case "Statement":
				data["StatementList"] = Statement(data);
				break;
			default:
				throw new Exception("Unknown action \"" + action + "\"");
		}
	}

	/// <summary>
	/// The insured person's name (last name first), sex and date of birth.
	/// </summary>
	private static void Client(Packet data)
	{
		Packet person = data.GetPacket("DataPerson");
		data["ReportClientName"] = person.GetString("ClientNameReverse");
		data["ReportClientSex"] = person.GetInt32("ClientSex");
		data["ReportClientDOB"] = person.GetDateTime("ClientDOB");
	}

	/// <summary>
	/// The agents' commission in percent for the contract's policy year (counted from its issue,
	/// else its opening): the CommissionList's total for that year.
	/// </summary>
	private static decimal AgentRate(Packet data)
	{
		DateTime start = data.GetBoolean("IsIssued") ? data.GetDateTime("DateIssued") : data.GetDateTime("DateOpened");
		CommList list = new CommList();
		list.MarkupIn(data.GetString("CommissionList"));
		return list.Total[PersonAge.CalcAgeLast(start)];
	}

	/// <summary>
	/// The statement list of the accounts handed in, with a day each month from DateStart while
	/// before DateStop. Each day the universal account takes in the month's premium (BillAmount
	/// over the months of BillMode) less the "Load" band (percent) as PNet, and pays the "Risk"
	/// band (a year, per 1000 of the contract's Face) as MNet; then every account adds a month of
	/// its "Interest" band (percent a year) on its balance (starting at its Total) as IAmount.
	/// The bands are those in force on the day in the account's own rates, else the product's
	/// rates for its type.
	/// </summary>
	private static string Statement(Packet data)
	{
		DateTime start = data.GetDateTime("DateStart").Date;
		DateTime stop = data.GetDateTime("DateStop");
		decimal premium = Math.Round(data.GetDecimal("BillAmount") / Months[data.GetInt32("BillMode")], 2);
		decimal face = data.GetPacket("DataContract").GetDecimal("Face");
		XmlDocument product = new XmlDocument();
		product.LoadXml(data.GetString("Rate"));
		string s = "<StatementList>";
		for (int i = 0; i < data.SizeArray("DataAccount"); i++)
		{
			Packet account = data.GetPacket("DataAccount", i);
			long type = account.GetInt64("Type");
			XmlElement e = (XmlElement)product.DocumentElement.SelectSingleNode("RateAccount[@Type='" + type + "']");
			if (account.TestValue("Rate"))
			{
				XmlDocument own = new XmlDocument();
				own.LoadXml(account.GetString("Rate"));
				e = own.DocumentElement;
			}
			RateAccount rates = new RateAccount();
			if (e != null) rates.MarkupIn(e);
			decimal balance = account.GetDecimal("Total");
			Packet item = new Packet();
			for (int k = 0; start.AddMonths(k) < stop; k++)
			{
				DateTime date = start.AddMonths(k);
				RateEntry bands = rates.GetEntry(date);
				Packet day = new Packet();
				day["Date"] = date;
				if (type == 1)
				{
					decimal net = premium - Math.Round(premium * bands.GetRate(0M, "Load") / 100, 2);
					decimal risk = Math.Round(face * bands.GetRate(0M, "Risk") / 1000 / 12, 2);
					day["PGross"] = premium;
					day["PNet"] = net;
					day["MNet"] = risk;
					balance += net - risk;
				}
				decimal interest = Math.Round(balance * bands.GetRate(0M, "Interest") / 100 / 12, 2);
				day["IAmount"] = interest;
				balance += interest;
				item["Day", k] = day;
			}
			s += "<StatementItem Guid=\"" + MyXMLEscape.Out(account.GetString("MyGuid")) + "\" Type=\"" + type
				+ "\" Name=\"" + MyXMLEscape.Out(account.GetString("Name")) + "\" DateOpened=\""
				+ MyConvert.ToString(data.GetDateTime("DateOpened")) + "\">" + item.MarkupOut(false) + "</StatementItem>";
		}
		return s + "</StatementList>";
	}
}
