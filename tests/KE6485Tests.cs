using System;
using System.Runtime.InteropServices;
using System.Text;
using Dalsatec.IVI.NET2;
using Xunit;

namespace Dalsatec.Tests
{
	public class KE6485Tests
	{
		static string Query(KE6485 k, string q)
		{
			k.WriteInstrData(q);
			StringBuilder sb = new StringBuilder(256);
			int n;
			k.ReadInstrData(256, sb, out n);
			return sb.ToString().TrimEnd('\n');
		}

		[Fact]
		public void Job1_OpensEveryWayAndReconnectFindsTheInstrumentAsLeft()
		{
			const string name = "TCPIP0::picoammeter::INSTR";
			using (KE6485 k = new KE6485(name, true, true))
			{
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 6485,", Query(k, "*IDN?"));
				k.WriteInstrData("SENS:CURR:RANG 2e-6");
			}
			using (KE6485 k = new KE6485(name, true))
				Assert.Equal("2e-6", Query(k, "SENS:CURR:RANG?"));
			using (KE6485 k = new KE6485("tcpip::picoammeter", true, false, "RangeCheck=0,DriverSetup=Model:6485"))
				Assert.Equal("2e-6", Query(k, "SENS:CURR:RANG?"));
			using (KE6485 k = new KE6485(name, true, true))
			{
				k.WriteInstrData("SENS:CURR:RANG?");
				Assert.Equal("-113,\"Undefined header\"", Query(k, "SYST:ERR?"));
			}
		}

		[Fact]
		public void Job1_BadNamesAndCallsAfterDisposeThrowTheDriversTextAndCode()
		{
			ExternalException e = Assert.Throws<ExternalException>(() => new KE6485("ASRL::INSTR", true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system: ASRL::INSTR", e.Message);
			e = Assert.Throws<ExternalException>(() => new KE6485("ASRL3::INSTR", true, true, "Cache=maybe"));
			Assert.Equal("Invalid option value in the option string: Cache=maybe", e.Message);
			KE6485 k = new KE6485("ASRL3::INSTR", false, true);
			k.Dispose();
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
		}
	}
}
