// Stand-in for the modules of a product (outside code) that a profile names as ObjCalc, ObjGraph
// and ObjPrint: ProdCalcLoad, ProdGraphLoad and ProdPrintLoad run its Invoke overloads. It reads
// the product's values within the profile's Root: Name, Load and Interest (fractions a year), and
// COI(), the cost of insurance a year per 1000 of face by age.
using System;
using System.Globalization;
using DataNetWeb;
using Library;

public class ProductModule
{
	/// <summary>
	/// "Values": the account value at the end of each of DataIn's Years, from the client's age:
	/// the premium less its load, less the cost of insurance on the face, with a year's interest;
	/// as the arrays Age and Value of DataOut.
	/// </summary>
	public static void Invoke(ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, string action)
	{
		if (action != "Values")
		{
			throw new Exception("Unknown action \"" + action + "\"");
		}
		int age = DataPerson.GetInt32("ClientAge");
		decimal face = DataIn.GetDecimal("Face");
		decimal premium = DataIn.GetDecimal("Premium") * (1 - MyConvert.ToDecimal(p.GetData("Load")));
		decimal value = 0;
		for (int y = 0; y < DataIn.GetInt32("Years"); y++)
		{
			object coi = p.GetData("COI()." + (age + y));
			if (coi == null)
			{
				throw new Exception("Product \"" + p.Root + "\" has no cost of insurance for age " + (age + y));
			}
			value = Math.Round((value + premium - face / 1000 * MyConvert.ToDecimal(coi)) * (1 + MyConvert.ToDecimal(p.GetData("Interest"))), 2);
			DataOut["Age", y] = age + y;
			DataOut["Value", y] = value;
		}
	}

	/// <summary>
	/// The graph of DataOut's array that DataOption's Series names, by age: its Title, its
	/// Points (X the age, Y the value) and Top, the highest value.
	/// </summary>
	public static void Invoke(ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, Packet DataOption, Graph g)
	{
		string series = DataOption.GetString("Series");
		decimal top = 0;
		for (int i = 0; i < DataOut.SizeArray(series); i++)
		{
			Packet point = new Packet();
			point["X"] = DataOut["Age", i];
			point["Y"] = DataOut[series, i];
			g["Points", i] = point;
			top = Math.Max(top, MyConvert.ToDecimal(DataOut[series, i]));
		}
		g["Title"] = p.GetString("Name") + ": " + series;
		g["Top"] = top;
	}

	/// <summary>
	/// Prints the illustration: the product, the client, face and premium, then the value at the
	/// end of every DataOption Every'th year (each year without it).
	/// </summary>
	public static void Invoke(ProdProfile p, Packet DataPerson, Packet DataIn, Packet DataOut, Packet DataOption, Canvas c)
	{
		CultureInfo en = CultureInfo.InvariantCulture;
		c.PutText("{FontBold,true} " + p.GetString("Name") + " {FontBold,false} {NewParagraph}");
		c.PutText("Prepared for " + DataPerson.GetString("ClientNameFirst") + " " + DataPerson.GetString("ClientNameLast") +
			", age " + DataPerson.GetInt32("ClientAge") + " {NewParagraph}");
		c.PutText("Face " + DataIn.GetDecimal("Face").ToString("N2", en) + ", premium " + DataIn.GetDecimal("Premium").ToString("N2", en) +
			" a year {NewParagraph}");
		int every = Math.Max(1, DataOption.GetInt32("Every"));
		for (int i = every - 1; i < DataOut.SizeArray("Value"); i += every)
		{
			c.PutText("Age " + DataOut["Age", i] + ": " + MyConvert.ToDecimal(DataOut["Value", i]).ToString("N2", en) + " {NewParagraph}");
		}
	}
}
