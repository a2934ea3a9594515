using System;
using System.Runtime.InteropServices;
using System.Text;
using Dalsatec.VXIPnP.NET2;
using Xunit;

namespace Dalsatec.Tests
{
	public class Ke24xxTests
	{
		static string Query(Ke24xx k, string q)
		{
			k.WriteInstrData(q);
			StringBuilder sb = new StringBuilder(256);
			int n;
			k.ReadInstrData(256, sb, out n);
			return sb.ToString().TrimEnd('\n');
		}

		[Fact]
		public void Job1_OpensAndAnotherSessionFindsTheInstrumentAsLeft()
		{
			const string name = "GPIB1::24::INSTR";
			using (Ke24xx k = new Ke24xx(name, true, true))
			{
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 2400,", Query(k, "*IDN?"));
				k.WriteInstrData("SOUR:VOLT:LEV 2.5");
			}
			using (Ke24xx k = new Ke24xx(name, true, false))
				Assert.Equal("2.5", Query(k, "SOUR:VOLT:LEV?"));
		}

		[Fact]
		public void Job1_BadNamesAndCallsAfterDisposeThrowTheTextOfErrorMessage()
		{
			ExternalException e = Assert.Throws<ExternalException>(() => new Ke24xx("GPIB1::31::INSTR", true, true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system", e.Message);
			Ke24xx k = new Ke24xx("GPIB1::25::INSTR", true, true);
			k.Dispose();
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
			Assert.Equal("Invalid session handle", e.Message);
		}
	}
}
