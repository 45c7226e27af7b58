using System;
using Library;
using MelmeVex;
using Xunit;

namespace Tests.MelmeVex
{
	/// <summary>
	/// The module's calls to the contract plug-ins installed beside it (stubs/ContractPlan in the bin folder).
	/// </summary>
	public class PlugInTests
	{
		private static TableBasic Closed(UtilityStore store, string type, long code, DateTime closed)
		{
			return Stores.Add(store, "Contract", null, "Type", type, "IsIssued", true, "DateIssued", closed.AddYears(-3),
				"IsClosed", true, "DateClosed", closed, "ClosedCode", code,
				"DataPerson", "<Packet/>", "DataBeneficiary", "<Packet/>", "DataContract", "<Packet/>");
		}

		[Fact]
		public void GetStatusAsksThePlugInOfTheContractsTypeWhetherALapseMayStillBeReinstated()
		{
			UtilityStore store = Stores.New();
			DateTime edge = DateTime.Today.AddYears(-2);
			Assert.Equal(ContractStatus.Lapsed, UtilityContract.GetStatus(Temp.Bin, Closed(store, "Plan", 1, edge.AddHours(15))));
			Assert.Equal(ContractStatus.ReinstatePeriod, UtilityContract.GetStatus(Temp.Bin, Closed(store, "Plan", 1, edge.AddDays(-1))));
			// Only a lapse asks the plug-in; a lapse of a type with none installed fails.
			Assert.Equal(ContractStatus.Closed, UtilityContract.GetStatus(Temp.Bin, Closed(store, "Term", 2, edge)));
			Exception e = Assert.ThrowsAny<Exception>(() => UtilityContract.GetStatus(Temp.Bin, Closed(store, "Term", 1, edge)));
			Assert.Contains("ContractTerm.DLL", e.Message);
		}
	}
}
