using System;
using System.Runtime.InteropServices;
using System.Text;
using Dalsatec.IVI.NET;
using Xunit;

namespace Dalsatec.Tests
{
	public class KE622XTests
	{
		static string Query(KE622X k, string q)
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
			const string name = "GPIB0::12::INSTR";
			using (KE622X k = new KE622X(name, true, true))
			{
				Assert.StartsWith("SIMULATED INSTRUMENTS,MODEL 6221,", Query(k, "*IDN?"));
				k.WriteInstrData("SOUR:CURR 0.001");
			}
			using (KE622X k = new KE622X(name, true))
				Assert.Equal("0.001", Query(k, "SOUR:CURR?"));
			using (KE622X k = new KE622X("gpib0::12", true, false, "RangeCheck=false, Simulate=true"))
			{
				Assert.False(k.GetBoolean(KE622XProperties.RangeCheck, ""));
				Assert.Equal("0.001", Query(k, "SOUR:CURR?"));
			}
			using (KE622X k = new KE622X(name, false))
			{
				k.WriteInstrData("SOUR:CURR?");
				Assert.Equal("-113,\"Undefined header\"", Query(k, "SYST:ERR?"));
			}
		}

		[Theory]
		[InlineData("GPIB0::99::INSTR")]
		[InlineData("COM1")]
		[InlineData("USB0::0x05E6::INSTR")]
		public void Job1_ABadResourceNameThrowsTheDriversTextAndCode(string name)
		{
			ExternalException e = Assert.Throws<ExternalException>(() => new KE622X(name, true, true));
			Assert.Equal(unchecked((int)0xBFFF0011), e.ErrorCode);
			Assert.Equal("Insufficient location information or resource not present in the system: " + name, e.Message);
		}

		[Fact]
		public void Job1_AnUnknownOptionOrACallAfterDisposeThrows()
		{
			ExternalException e = Assert.Throws<ExternalException>(() => new KE622X("GPIB0::13", true, true, "Cache=true, Speed=1"));
			Assert.Equal("Unknown option name in the option string: Speed", e.Message);
			KE622X k = new KE622X("GPIB0::13", true, true, "");
			k.Dispose();
			e = Assert.Throws<ExternalException>(() => k.WriteInstrData("*RST"));
			Assert.Equal(unchecked((int)0xBFFF000E), e.ErrorCode);
			Assert.StartsWith("Invalid session handle", e.Message);
		}
	}
}
