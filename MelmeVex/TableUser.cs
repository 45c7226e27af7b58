/*
 * Static helpers copy fields from a data record into a Packet under prefixed keys: agent and
 * broker keys for a user, sponsor keys for a sponsor, card keys for a credit card, and "My" keys
 * chosen by the source table. Each Pull overload that takes a TableBasic converts it with
 * ModuleData.FromTable and hands it to the ModuleData overload, so both overloads write the same
 * keys. ToTemplate and ToHash read keys that Pull writes, so Pull should fill the Packet first.
 * They then put a subset of those keys into a template's $ tokens or into a SortedList.
 */
namespace MelmeVex {
	using System;
	using System.Collections;
	using System.Windows.Forms;

	using Library;
	using DataNetModule;

	public class TableUser {
		public static void Pull(Packet p, TableBasic t, int locale_form) {
			TableUser.Pull(p, ModuleData.FromTable(t), locale_form);
		}

		public static void Pull(Packet p, ModuleData d, int locale_form) {
			// AgentLicense is always written, but each of the next six keys is set only when its
			// field is not null. A Packet that already holds such a key keeps its earlier value.
			p["AgentLicense"]		= (string)d.GetField("LicenseNumber");
			if (!d.IsNull("CompanyNumber")) {
				p["AgentNumber"]	= (string)d.GetField("CompanyNumber");
			}
			if (!d.IsNull("ProducerNumber")) {
				p["ProducerNumber"]	= (string)d.GetField("ProducerNumber");
			}
			if (!d.IsNull("CompanyList")) {
				// The list fields are copied as the stored strings and are not parsed here.
				p["AgentCompanyList"]	= (string)d.GetField("CompanyList");
			}
			if (!d.IsNull("LicenseList")) {
				p["AgentLicenseList"]	= (string)d.GetField("LicenseList");
			}
			if (!d.IsNull("CertifyList")) {
				p["AgentCertifyList"]	= (string)d.GetField("CertifyList");
			}
			if (!d.IsNull("ServiceList")) {
				p["AgentServiceList"]	= (string)d.GetField("ServiceList");
			}
			// The name keys come from ComposeData with an empty string. The address helpers below
			// are passed "Office" for the Agent keys and "Company" for the Broker keys, matching
			// the fields read beside them.
			p["AgentName"]			= ComposeData.NameFull(d, string.Empty);
			p["AgentNameReverse"]	= ComposeData.NameFullReverse(d, string.Empty);
			p["AgentNameFormal"]	= ComposeData.NameFormal(d, string.Empty);
			p["AgentAgency"]		= (string)d.GetField("OfficeName");
			p["AgentAddLine1"]		= (string)d.GetField("OfficeAddress");
			p["AgentAddLine2"]		= (string)d.GetField("OfficeAddress2");
			p["AgentAddress"]		= ComposeData.Address(d, "Office");
			p["AgentCity"]			= (string)d.GetField("OfficeCity");
			p["AgentStateCode"]		= (string)d.GetField("OfficeStateCode");
			p["AgentStateName"]		= (string)d.GetField("OfficeStateName");
			p["AgentCountry"]		= (string)d.GetField("OfficeCountry");
			p["AgentZip"]			= (string)d.GetField("OfficeZip");
			// locale_form reaches only the Locale and AddFull helpers; the other keys do not
			// depend on it.
			p["AgentLocale"]		= ComposeData.Locale(d, "Office", locale_form);
			p["AgentAddFull"]		= ComposeData.AddFull(d, "Office", locale_form);
			p["AgentPhone"]			= (string)d.GetField("OfficePhone");
			p["AgentEMail"]			= (string)d.GetField("OfficeEMail");
			// Broker keys come from the Company fields of the same record that supplies the Agent
			// keys from its Office fields.
			p["BrokerName"]			= (string)d.GetField("CompanyName");
			p["BrokerAddLine1"]		= (string)d.GetField("CompanyAddress");
			p["BrokerAddLine2"]		= (string)d.GetField("CompanyAddress2");
			p["BrokerAddress"]		= ComposeData.Address(d, "Company");
			p["BrokerCity"]			= (string)d.GetField("CompanyCity");
			p["BrokerStateCode"]	= (string)d.GetField("CompanyStateCode");
			p["BrokerStateName"]	= (string)d.GetField("CompanyStateName");
			p["BrokerCountry"]		= (string)d.GetField("CompanyCountry");
			p["BrokerZip"]			= (string)d.GetField("CompanyZip");
			p["BrokerLocale"]		= ComposeData.Locale(d, "Company", locale_form);
			p["BrokerAddFull"]		= ComposeData.AddFull(d, "Company", locale_form);
			p["BrokerPhone"]		= (string)d.GetField("CompanyPhone");
			p["BrokerEMail"]		= (string)d.GetField("CompanyEMail");
		}

		public static void ToTemplate(Template layout, Packet p) {
			// Only four of the agent keys reach the template; broker keys and the other agent keys
			// stay in the Packet only.
			layout.SubToken("$AgentName",			p.GetString("AgentName"));
			layout.SubToken("$AgentNameReverse",	p.GetString("AgentNameReverse"));
			layout.SubToken("$AgentAgency",			p.GetString("AgentAgency"));
			layout.SubToken("$AgentAddFull",		p.GetString("AgentAddFull"));
		}

		public static void ToHash(SortedList h, Packet p) {
			// The SortedList indexer adds each key or replaces its value, with the same four names
			// the template uses.
			h["$AgentName"]			= p.GetString("AgentName");
			h["$AgentNameReverse"]	= p.GetString("AgentNameReverse");
			h["$AgentAgency"]		= p.GetString("AgentAgency");
			h["$AgentAddFull"]		= p.GetString("AgentAddFull");
		}
	}
	
	public class TableSponsor {
		public static void Pull(Packet p, TableBasic t, int locale_form) {
			TableSponsor.Pull(p, ModuleData.FromTable(t), locale_form);
		}

		public static void Pull(Packet p, ModuleData d, int locale_form) {
			// This is an unboxing cast, so the field must hold a boxed long exactly; a boxed int
			// would throw InvalidCastException.
			p["SponsorIdentity"]	= (long)d.GetField("SponsorIdentity");
			p["SponsorNumber"]		= (string)d.GetField("SponsorNumber");
			// Sponsor keys read the unprefixed fields and pass an empty group name to ComposeData,
			// because the record is the sponsor's own.
			p["SponsorName"]		= ComposeData.NameFull(d, string.Empty);
			p["SponsorNameReverse"]	= ComposeData.NameFullReverse(d, string.Empty);
			p["SponsorNameFormal"]	= ComposeData.NameFormal(d, string.Empty);
			p["SponsorAddLine1"]	= (string)d.GetField("Address");
			p["SponsorAddLine2"]	= (string)d.GetField("Address2");
			p["SponsorAddress"]		= ComposeData.Address(d, string.Empty);
			p["SponsorCity"]		= (string)d.GetField("City");
			p["SponsorStateCode"]	= (string)d.GetField("StateCode");
			p["SponsorStateName"]	= (string)d.GetField("StateName");
			p["SponsorCountry"]		= (string)d.GetField("Country");
			p["SponsorZip"]			= (string)d.GetField("Zip");
			p["SponsorLocale"]		= ComposeData.Locale(d, string.Empty, locale_form);
			p["SponsorAddFull"]		= ComposeData.AddFull(d, string.Empty, locale_form);
			p["SponsorPhone"]		= (string)d.GetField("Phone");
			p["SponsorEMail"]		= (string)d.GetField("EMail");
		}

		public static void ToTemplate(Template layout, Packet p) {
			// Every sponsor key that Pull writes is substituted except SponsorIdentity.
			layout.SubToken("$SponsorNumber",		p.GetString("SponsorNumber"));
			layout.SubToken("$SponsorName",			p.GetString("SponsorName"));
			layout.SubToken("$SponsorNameReverse",	p.GetString("SponsorNameReverse"));
			layout.SubToken("$SponsorNameFormal",	p.GetString("SponsorNameFormal"));
			layout.SubToken("$SponsorAddLine1",		p.GetString("SponsorAddLine1"));
			layout.SubToken("$SponsorAddLine2",		p.GetString("SponsorAddLine2"));
			layout.SubToken("$SponsorAddress",		p.GetString("SponsorAddress"));
			layout.SubToken("$SponsorCity",			p.GetString("SponsorCity"));
			layout.SubToken("$SponsorStateCode",	p.GetString("SponsorStateCode"));
			layout.SubToken("$SponsorStateName",	p.GetString("SponsorStateName"));
			layout.SubToken("$SponsorCountry",		p.GetString("SponsorCountry"));
			layout.SubToken("$SponsorZip",			p.GetString("SponsorZip"));
			layout.SubToken("$SponsorLocale",		p.GetString("SponsorLocale"));
			layout.SubToken("$SponsorAddFull",		p.GetString("SponsorAddFull"));
			layout.SubToken("$SponsorPhone",		p.GetString("SponsorPhone"));
			layout.SubToken("$SponsorEMail",		p.GetString("SponsorEMail"));
		}

		public static void ToHash(SortedList h, Packet p) {
			// The same tokens as ToTemplate, key for key.
			h["$SponsorNumber"]			= p.GetString("SponsorNumber");
			h["$SponsorName"]			= p.GetString("SponsorName");
			h["$SponsorNameReverse"]	= p.GetString("SponsorNameReverse");
			h["$SponsorNameFormal"]		= p.GetString("SponsorNameFormal");
			h["$SponsorAddLine1"]		= p.GetString("SponsorAddLine1");
			h["$SponsorAddLine2"]		= p.GetString("SponsorAddLine2");
			h["$SponsorAddress"]		= p.GetString("SponsorAddress");
			h["$SponsorCity"]			= p.GetString("SponsorCity");
			h["$SponsorStateCode"]		= p.GetString("SponsorStateCode");
			h["$SponsorStateName"]		= p.GetString("SponsorStateName");
			h["$SponsorCountry"]		= p.GetString("SponsorCountry");
			h["$SponsorZip"]			= p.GetString("SponsorZip");
			h["$SponsorLocale"]			= p.GetString("SponsorLocale");
			h["$SponsorAddFull"]		= p.GetString("SponsorAddFull");
			h["$SponsorPhone"]			= p.GetString("SponsorPhone");
			h["$SponsorEMail"]			= p.GetString("SponsorEMail");
		}
	}

	public class TableCreditCard {
		public static void Pull(Packet p, TableBasic t) {
			TableCreditCard.Pull(p, ModuleData.FromTable(t));
		}

		public static void Pull(Packet p, ModuleData d) {
			p["CardType"]			= (string)d.GetField("CardType");
			p["CardNumber"]			= (string)d.GetField("CardNumber");
			// An unboxing cast: the field must hold a DateTime value.
			p["CardDateExpire"]		= (DateTime)d.GetField("CardDateExpire");
			p["CardName"]			= (string)d.GetField("CardName");
			p["CardSecurity"]		= (string)d.GetField("CardSecurity");

			Packet holder = new Packet();
			// The DataCardholder string is read into a new Packet, which is stored as an object
			// under DataCardholder rather than as text.
			holder.MarkupIn((string)d.GetField("DataCardholder"), "Packet");
			p["DataCardholder"]		= holder;
		}
	}

	public class TableMe {
		public static void Pull(Packet p, TableBasic t, int locale_form) {
			TableMe.Pull(p, ModuleData.FromTable(t), locale_form);
		}

		public static void Pull(Packet p, ModuleData d, int locale_form) {
			// The table name is trimmed and upper-cased before matching, so " Provider" matches
			// PROVIDER; any other table writes no keys.
			switch (d.Table.Trim().ToUpper()) {
				case "USERPROFILE":
					// MyTable keeps the table name as stored, not the normalised form used by the
					// switch.
					p["MyTable"]			= d.Table;
					p["MyGuid"]				= d.ID;
					p["MySignature"]		= (string)d.GetField("Node");
					p["MyName"]				= ComposeData.NameFull(d, string.Empty);
					p["MyNameReverse"]		= ComposeData.NameFullReverse(d, string.Empty);
					p["MyNameFormal"]		= ComposeData.NameFormal(d, string.Empty);
					p["MyOfficeName"]		= (string)d.GetField("OfficeName");
					p["MyOfficeAddress"]	= ComposeData.Address(d, "Office");
					p["MyOfficeAddLine1"]	= (string)d.GetField("OfficeAddress");
					p["MyOfficeAddLine2"]	= (string)d.GetField("OfficeAddress2");
					p["MyOfficeCity"]		= (string)d.GetField("OfficeCity");
					p["MyOfficeStateCode"]	= (string)d.GetField("OfficeStateCode");
					p["MyOfficeStateName"]	= (string)d.GetField("OfficeStateName");
					p["MyOfficeCountry"]	= (string)d.GetField("OfficeCountry");
					p["MyOfficeZip"]		= (string)d.GetField("OfficeZip");
					p["MyOfficeLocale"]		= ComposeData.Locale(d, "Office", locale_form);
					p["MyOfficeAddFull"]	= ComposeData.AddFull(d, "Office", locale_form);
					p["MyOfficePhone"]		= (string)d.GetField("OfficePhone");
					p["MyOfficeEMail"]		= (string)d.GetField("OfficeEMail");
					p["MyNumber"]			= (string)d.GetField("CompanyNumber");
					break;
				case "PROVIDER":
					p["MyTable"]			= d.Table;
					p["MyGuid"]				= d.ID;
					p["MySignature"]		= (string)d.GetField("Node");
					p["MyName"]				= ComposeData.NameFull(d, string.Empty);
					p["MyNameReverse"]		= ComposeData.NameFullReverse(d, string.Empty);
					p["MyNameFormal"]		= ComposeData.NameFormal(d, string.Empty);
					// Provider records fill the same MyOffice keys from their Company fields, so
					// readers of the Packet see one set of keys whichever table supplied them.
					p["MyOfficeName"]		= (string)d.GetField("CompanyName");
					p["MyOfficeAddLine1"]	= (string)d.GetField("CompanyAddress");
					p["MyOfficeAddLine2"]	= (string)d.GetField("CompanyAddress2");
					p["MyOfficeAddress"]	= ComposeData.Address(d, "Company");
					p["MyOfficeCity"]		= (string)d.GetField("CompanyCity");
					p["MyOfficeStateCode"]	= (string)d.GetField("CompanyStateCode");
					p["MyOfficeStateName"]	= (string)d.GetField("CompanyStateName");
					p["MyOfficeCountry"]	= (string)d.GetField("CompanyCountry");
					p["MyOfficeZip"]		= (string)d.GetField("CompanyZip");
					p["MyOfficeLocale"]		= ComposeData.Locale(d, "Company", locale_form);
					p["MyOfficeAddFull"]	= ComposeData.AddFull(d, "Company", locale_form);
					p["MyOfficePhone"]		= (string)d.GetField("CompanyPhone");
					p["MyOfficeEMail"]		= (string)d.GetField("CompanyEMail");
					p["MyNumber"]			= (string)d.GetField("CompanyNumber");
					break;
				// Alias records write only identity, names, phone and e-mail. The other MyOffice
				// keys and MyNumber are not touched and keep any earlier values.
				case "ALIAS":
					p["MyTable"]			= d.Table;
					p["MyGuid"]				= d.ID;
					p["MySignature"]		= (string)d.GetField("Node");
					p["MyName"]				= ComposeData.NameFull(d, string.Empty);
					p["MyNameReverse"]		= ComposeData.NameFullReverse(d, string.Empty);
					p["MyNameFormal"]		= ComposeData.NameFormal(d, string.Empty);
					p["MyOfficePhone"]		= (string)d.GetField("OfficePhone");
					p["MyOfficeEMail"]		= (string)d.GetField("OfficeEMail");
					break;
			}
		}
	}
}
